/*
 * Registers three platform service interfaces with Xamarin.Forms DependencyService; Register must
 * run before code resolves them through DependencyService.
 */
using Xamarin.Forms;
using Gartetro.Core.Interfaces;

namespace Gartetro.Core
{
    public static class Dependencies
    {
        public static void Register()
        {
            DependencyService.Register<IPlatformConstants>();
            DependencyService.Register<IAppInfo>();
            DependencyService.Register<ILocalAuthenticationService>();
        }
    }
}

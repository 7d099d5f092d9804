/*
 * Exposes platform constants from an IPlatformConstants service resolved once via
 * DependencyService. Each property is null when no service was resolved.
 */
using Gartetro.Core.Interfaces;

using Xamarin.Forms;

namespace Gartetro.Utils
{
    public static class PlatformConstantsUtility
    {
        private static readonly IPlatformConstants platform = DependencyService.Get<IPlatformConstants>();

        public static string AppCenterSecret { get => platform?.AppCenterSecret; }
        public static string DomainPrefix { get => platform?.DomainPrefix; }
    }
}

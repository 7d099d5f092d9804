/*
 * Exposes fixed platform values through IPlatformConstants, registered with the Xamarin.Forms
 * DependencyService so shared code can resolve them.
 */
using Gartetro.Core.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(SyteDex.Droid.PlatformConstants))]

namespace SyteDex.Droid
{
    public struct PlatformConstants : IPlatformConstants
    {
        public const string _appCenterSecret = "<APP_CENTER_SECRET>";
        public const string _domainPrefix = "sample-store";

        public string AppCenterSecret => _appCenterSecret;
        public string DomainPrefix => _domainPrefix;
    }
}

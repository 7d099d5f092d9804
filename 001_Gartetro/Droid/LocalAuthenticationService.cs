using Android.App;
using Android.Content;
using Gartetro.Core.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Gartetro.Droid.LocalAuthenticationService))]

namespace Gartetro.Droid
{
    /// <summary>
    /// The device counts as secure when its lock screen has a PIN, pattern or password.
    /// </summary>
    public class LocalAuthenticationService : ILocalAuthenticationService
    {
        public bool IsDeviceSecure()
        {
            var keyguardManager = (KeyguardManager)Application.Context.GetSystemService(Context.KeyguardService);
            return keyguardManager.IsDeviceSecure;
        }
    }
}

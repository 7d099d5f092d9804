using Gartetro.Core.Interfaces;
using Gartetro.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(Gartetro.Droid.AppVisuals))]

namespace Gartetro.Droid
{
    /// <summary>
    /// Colours the running activity's status bar. Dark content asks for dark status bar icons.
    /// Transparent, a colour the page gave unreadably, gives the configured background.
    /// </summary>
    public class AppVisuals : IAppVisuals
    {
        public void SetStatusBarBackground(Color color, ApplicationConfiguration applicationConfiguration)
        {
            Color background = color == Color.Transparent ? applicationConfiguration.StatusBarBackgroundColor : color;
            GartetroMainActivity.Instance.Window.SetStatusBarColor(background.ToAndroid());
        }

        public void SetStatusBarText(Color color, ApplicationConfiguration applicationConfiguration)
        {
            Android.Views.View decorView = GartetroMainActivity.Instance.Window.DecorView;
            if (ColorUtility.GetStatusBarContentStyle(color, applicationConfiguration.StatusBarContentStyle) == StatusBarContentStyle.Dark)
            {
                decorView.SystemUiVisibility |= Android.Views.SystemUiFlags.LightStatusBar;
            }
            else
            {
                decorView.SystemUiVisibility &= ~Android.Views.SystemUiFlags.LightStatusBar;
            }
        }
    }
}

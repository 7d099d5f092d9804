/*
 * Declares the launcher activity, which also opens http and https links for one host, and
 * overrides two icon getters from its base class.
 */
using Android.App;
using Android.Content.PM;
using Gartetro.Droid;

namespace SyteDex.Droid
{
    /// <summary>
    /// Declaring screen-size and orientation changes stops Android recreating the activity on
    /// rotation, and SingleInstance keeps one instance for launches and links.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        MainLauncher = true,
        Theme = "@style/MyTheme",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
        LaunchMode = LaunchMode.SingleInstance)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault },
        DataHosts = new[] { "sample-store.example" },
        DataSchemes = new[] { "http", "https" },
        AutoVerify = true)]
    public class MainActivity : GartetroMainActivity
    {
        // Drawable resource used as the notification icon.
        public override int GetNotificationIconId()
        {
            return Resource.Drawable.white_notification_icon;
        }

        public override int GetLauncherIconId()
        {
            return Resource.Drawable.ic_stat_launcher;
        }
    }
}

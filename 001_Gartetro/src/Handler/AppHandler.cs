/*
 * Saves and reads back the last app version string in the settings store. GetLastAppVersion
 * returns null when nothing has been saved.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Gartetro.Handler
{
    public static class AppHandler
    {
        public static ISettings AppSettings => CrossSettings.Current;

        private static string _LastAppVersionKey = "App_LastAppVersion";

        public static string GetLastAppVersion()
        {
            return AppSettings.GetValueOrDefault(_LastAppVersionKey, null);
        }

        public static void SaveLastAppVersion(string appVersion)
        {
            // Saving null deletes the key. Any exception from the settings store is reported to
            // App Center Crashes and is not rethrown.
            try
            {
                if (appVersion != null)
                {
                    AppSettings.AddOrUpdateValue(_LastAppVersionKey, appVersion);
                    return;
                }

                AppSettings.Remove(_LastAppVersionKey);
            }
            catch (System.Exception ex) { Crashes.TrackError(ex); }
        }
    }
}

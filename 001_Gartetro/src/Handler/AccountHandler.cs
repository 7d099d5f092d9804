/*
 * Keeps a custom account URI in the settings store and mirrors it into
 * GartetroApplication.Current.ConfigurationInfo.Uri. Updating with a URI writes both places.
 * Updating with null, or removing, deletes the stored key and resets the config to its DefaultUri.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Gartetro.Handler
{
    public static class AccountHandler
    {
        private static string _AccountUriKey = "AccountUriKey";
        public static ISettings AppSettings => CrossSettings.Current;

        public static Uri GetAccountUri(Uri defaultUri)
        {
            // Reads only the stored string and falls back to defaultUri. It does not touch
            // ConfigurationInfo.
            return new Uri(AppSettings.GetValueOrDefault(_AccountUriKey, defaultUri.ToString()));
        }

        public static void UpdateAccountUri(Uri uri)
        {
            if (uri != null)
            {
                GartetroApplication.Current.ConfigurationInfo.Uri = uri;
                AppSettings.AddOrUpdateValue(_AccountUriKey, uri.ToString());

                return;
            }

            RemoveAccountUri();
        }

        public static void RemoveAccountUri()
        {
            var appConfig = GartetroApplication.Current.ConfigurationInfo;
            appConfig.Uri = appConfig.DefaultUri;

            AppSettings.Remove(_AccountUriKey);
        }
    }
}

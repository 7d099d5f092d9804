/*
 * Keeps the user's login flag, push preference and display language in the settings store, with
 * defaults of not logged in, push allowed and no language. Login writes all three values, and
 * LogOut removes all three keys so the defaults apply again.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Gartetro.Handler
{
    public static class UserHandler
    {
        private static readonly string _isLoggedInKey = "IsUserLoggedIn";
        private static readonly string _allowPushKey = "AllowPushNotification";
        private static readonly string _userDisplayLanguage = "UserDisplayLanguage";

        public static ISettings AppSettings => CrossSettings.Current;
        public static bool IsLoggedIn => AppSettings.GetValueOrDefault(_isLoggedInKey, false);
        public static bool AllowPush => AppSettings.GetValueOrDefault(_allowPushKey, true);
        public static string UserDisplayLanguage => AppSettings.GetValueOrDefault(_userDisplayLanguage, null);

        public static void Login(bool allowPush, string displayLanguage = null)
        {
            AppSettings.AddOrUpdateValue(_isLoggedInKey, true);
            AppSettings.AddOrUpdateValue(_userDisplayLanguage, displayLanguage);
            // Writes the push key as well, so a login always overrides any earlier push choice.
            TogglePush(allowPush);
        }

        public static void LogOut()
        {
            AppSettings.Remove(_isLoggedInKey);
            // Removing this key makes AllowPush fall back to true, not false.
            AppSettings.Remove(_allowPushKey);
            AppSettings.Remove(_userDisplayLanguage);
        }

        /// <summary>
        /// Changes only the push preference and leaves the login flag as it is.
        /// </summary>
        public static void TogglePush(bool enabled)
        {
            AppSettings.AddOrUpdateValue(_allowPushKey, enabled);
        }
    }
}

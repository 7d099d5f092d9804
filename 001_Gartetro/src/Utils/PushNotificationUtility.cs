/*
 * Sets or clears the app icon badge and forwards local notifications to the platform's
 * ILocalNotificationUtility. Notifications are sent only while a user is logged in and has push
 * allowed. A badge count of zero or less clears the badge.
 */
using Gartetro.Models;
using Gartetro.Handler;
using Plugin.Badge;
using Xamarin.Forms;

namespace Gartetro.Utils
{
    public static class PushNotificationUtility
    {
        public static bool PushNotificationsAllowed { get => UserHandler.IsLoggedIn && UserHandler.AllowPush; }

        public static void SetBadge(int badge)
        {
            if (badge > 0)
            {
                CrossBadge.Current.SetBadge(badge);
            }
            else
            {
	            CrossBadge.Current.ClearBadge();
            }
        }

        public static void SendLocalPush(LocalPushNotificationMessageModel message)
        {
            if (PushNotificationsAllowed)
            {
                DependencyService.Get<ILocalNotificationUtility>().SendLocalPush(message);
            }
        }

    }
}

/*
 * Shows a local push as an Android notification. Tapping it reopens the main activity with the
 * message as JSON, which HandleIntent there reads back.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Gartetro.Models;
using Gartetro.Utils;
using Newtonsoft.Json;

[assembly: Xamarin.Forms.Dependency(typeof(Gartetro.Droid.LocalNotificationUtility))]

namespace Gartetro.Droid
{
    /// <summary>
    /// Posts a notification with the app's notification icon. Tapping it opens the running
    /// activity with the message, which hands it on as clicked.
    /// </summary>
    public class LocalNotificationUtility : ILocalNotificationUtility
    {
        public const string ChannelId = "gartetro_push";
        public const string MessageExtra = "gartetro_push_message";
        public const string NotificationIdExtra = "gartetro_push_notification_id";

        /// <summary>
        /// A static counter that starts again in each process; the first notification gets id 1.
        /// The same number serves as the notification id and as the pending intent's request code.
        /// </summary>
        private static int _lastNotificationId;

        public void SendLocalPush(LocalPushNotificationMessageModel message)
        {
            GartetroMainActivity activity = GartetroMainActivity.Instance;
            int notificationId = ++_lastNotificationId;

            var intent = new Intent(activity, activity.GetType())
                .AddFlags(ActivityFlags.ClearTop)
                .PutExtra(MessageExtra, JsonConvert.SerializeObject(message))
                .PutExtra(NotificationIdExtra, notificationId.ToString());
            // A distinct request code per notification keeps UpdateCurrent from overwriting an
            // earlier notification's extras. Intents that differ only in their extras would
            // otherwise match the same pending intent.
            PendingIntent pendingIntent = PendingIntent.GetActivity(activity, notificationId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            var notification = new NotificationCompat.Builder(activity, ChannelId)
                .SetSmallIcon(activity.GetNotificationIconId())
                .SetContentTitle(message.Title)
                .SetContentText(message.Body)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .Build();

            // Posting again with an existing id would replace that notification, and the counter
            // keeps ids distinct within a process.
            NotificationManagerCompat.From(activity).Notify(notificationId, notification);
        }
    }
}

// Stand-in for Xamarin.Firebase.Messaging and Xamarin.Firebase.Iid, AndroidX's NotificationCompat
// and Android's PendingIntent: the device stand-in delivers messages and tokens to the app's
// services and keeps the posted notifications.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Host;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage
    {
        private readonly Notification _notification;

        public RemoteMessage(string messageId, IDictionary<string, string> data, string title, string body)
        {
            MessageId = messageId;
            Data = data;
            _notification = title == null && body == null ? null : new Notification { Title = title, Body = body };
        }

        public string MessageId { get; }
        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// Null for a data-only message.
        /// </summary>
        public Notification GetNotification() => _notification;

        public class Notification
        {
            public string Title { get; set; }
            public string Body { get; set; }
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }

    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>
        /// The token Firebase last issued to this device.
        /// </summary>
        public string Token => AndroidDevice.Current.FirebaseToken;
    }
}

namespace Android.App
{
    [System.Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
    }

    public class PendingIntent
    {
        private readonly Context _context;

        private PendingIntent(Context context, Intent intent)
        {
            _context = context;
            Intent = intent;
        }

        public Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored and each call makes a new object, unlike Android,
        /// where the same intent and request code give back the existing PendingIntent and
        /// UpdateCurrent replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, intent);
        }

        public void Send()
        {
            _context.StartActivity(Intent);
        }
    }

    public class Notification
    {
        public int SmallIcon { get; set; }
        public string ContentTitle { get; set; }
        public string ContentText { get; set; }
        public bool AutoCancel { get; set; }
        public PendingIntent ContentIntent { get; set; }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification _notification = new Notification();

            /// <summary>
            /// The channel id is dropped in this stub, unlike AndroidX, which gives the built
            /// notification that channel.
            /// </summary>
            public Builder(Context context, string channelId)
            {
            }

            public Builder SetSmallIcon(int icon) { _notification.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { _notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _notification.ContentText = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Notification Build() => _notification;
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification)
        {
            AndroidDevice.Current.Notifications[id] = notification;
        }
    }
}

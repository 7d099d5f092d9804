using System.Collections.Generic;
using System.Linq;
using Firebase.Messaging;
using Gartetro.Models;
using Gartetro.Utils;

namespace Gartetro.Droid
{
    /// <summary>
    /// Hands each Firebase message to the application events, and shows it as a notification
    /// when the app is not in the foreground or the message forces it.
    /// </summary>
    public class BaseFcmMessagingService : FirebaseMessagingService
    {
        private static readonly string[] _reservedKeys = { "title", "body", "badge", "forceVisibility" };

        public override void OnMessageReceived(RemoteMessage message)
        {
            PushNotificationMessageModel model = CreateMessageModel(message);
            var applicationEvents = GartetroApplication.Current.ApplicationEvents;

            applicationEvents.PushMessageRecieved(model);

            if (applicationEvents.IsAppInBackground || model.ForceVisibility)
            {
                PushNotificationUtility.SendLocalPush(new LocalPushNotificationMessageModel(model.Title, model.Body)
                {
                    Badge = model.Badge,
                    Payload = model.Payload
                });
            }
        }

        /// <summary>
        /// Title and body come from the notification part, else from the data; the other data
        /// entries become the payload.
        /// </summary>
        private static PushNotificationMessageModel CreateMessageModel(RemoteMessage message)
        {
            IDictionary<string, string> data = message.Data ?? new Dictionary<string, string>();
            RemoteMessage.Notification notification = message.GetNotification();

            var model = new PushNotificationMessageModel(message.MessageId)
            {
                Title = notification?.Title ?? GetValue(data, "title"),
                Body = notification?.Body ?? GetValue(data, "body"),
                ForceVisibility = bool.TryParse(GetValue(data, "forceVisibility"), out bool forceVisibility) && forceVisibility
            };
            if (int.TryParse(GetValue(data, "badge"), out int badge))
            {
                model.Badge = badge;
            }
            foreach (var entry in data.Where(x => !_reservedKeys.Contains(x.Key)))
            {
                model.Payload[entry.Key] = entry.Value;
            }
            return model;
        }

        private static string GetValue(IDictionary<string, string> data, string key)
        {
            return data.TryGetValue(key, out string value) ? value : null;
        }
    }
}

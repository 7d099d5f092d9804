using System.Collections.Generic;

namespace Gartetro.Models
{
    /// <summary>
    /// Notification raised by the app itself. Unlike PushNotificationMessageModel it has no id,
    /// click state or visibility flag.
    /// </summary>
    public class LocalPushNotificationMessageModel
    {
        /// <summary>
        /// Push notification title
        /// </summary>

        public string Title { get; set; }

        /// <summary>
        /// Push notification body
        /// </summary>

        public string Body { get; set; }

        /// <summary>
        /// Possible values: 0-99
        /// <br/>
        /// Controls the value that is displayed as badge on the App icon.
        /// </summary>

        public int? Badge { get; set; }

        /// <summary>
        /// Contains custom arguments to parse once the notification is clicked 
        /// </summary>

        public Dictionary<string, string> Payload { get; set; }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="title">Push notification title</param>
        /// <param name="body">Push notification body</param>

        public LocalPushNotificationMessageModel(string title, string body)
        {
            // Payload starts empty rather than null, so callers can add entries directly.
            Payload = new Dictionary<string, string>();
            // Null means no badge value. The 0-99 range is not checked here.
            Badge = null;

            Title = title;
            Body = body;
        }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Gartetro.Models
{
    /// <summary>
    /// Push message passed between the platform and the web page. Only the constructor sets
    /// Payload, the id and both flags.
    /// </summary>
    public class PushNotificationMessageModel
    {
        /// <summary>
        /// Unique id
        /// </summary>

        public string Id { get; set; }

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
        /// Gartetro Internal: False to hide the notification when the App is in foreground. True to show the notification anyway.
        /// </summary>
        
        public bool ForceVisibility { get; set; }

        /// <summary>
        /// Contains custom arguments to parse once the notification is clicked 
        /// </summary>

        public Dictionary<string, string> Payload { get; set; }

        /// <summary>
        /// Gartetro Internal: True when the notification was clicked by the user.
        /// </summary>
        
        public bool WasClicked { get; set; }

        /// <summary>
        /// Creates a new Instance
        /// </summary>
        /// <param name="id">Unique id</param>

        public PushNotificationMessageModel(string id)
        {
            // Never null after construction, so readers need no null check unless a caller
            // replaces it.
            Payload = new Dictionary<string, string>();

            Id = id;
            // Both flags start false: a new message counts as not clicked and hidden in
            // foreground.
            WasClicked = false;
            ForceVisibility = false;
        }
    }

    public static class PushNotificationMessageModelExtension
    {
        /// <summary>
        /// Property names go out camelCase. Sample: WasClicked becomes "wasClicked". A null Badge
        /// is written as null, not left out.
        /// </summary>
        public static string ToJson(this PushNotificationMessageModel model)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            return JsonConvert.SerializeObject(model, settings);
        }
    }
}

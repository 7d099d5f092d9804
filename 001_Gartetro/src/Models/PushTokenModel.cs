/*
 * Holds a push token and its project id and serializes them to camel-cased JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Gartetro.Models
{
    public class PushTokenModel
    {
        public string Token{ get; set; }
        public string FirebaseProjectId { get; set; }

        public PushTokenModel(string token, string firebaseProjectId)
        {
            Token = token;
            FirebaseProjectId = firebaseProjectId;
        }

        public string ToJson()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            // Serializes an anonymous object with just these two properties, so the JSON has only
            // the keys token and firebaseProjectId.
            return JsonConvert.SerializeObject(new { Token = Token, FirebaseProjectId = FirebaseProjectId }, settings);
        }
    }
}

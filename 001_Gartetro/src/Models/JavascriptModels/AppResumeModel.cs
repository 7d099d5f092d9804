/*
 * Resume payload made of a device id and a date. ToJson serializes it with camel-case names, so
 * the JSON keys are deviceId and date.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Gartetro.Models.JavascriptModels
{
    public class AppResumeModel
    {
        public string DeviceId { get; set; }
        /// <summary>
        /// Json.NET writes a DateTimeOffset with its offset included.
        /// </summary>
        public DateTimeOffset Date { get; set; }
    }

    public static class AppResumeModelExtension
    {
        public static string ToJson(this AppResumeModel model)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            return JsonConvert.SerializeObject(model, settings);
        }
    }
}

using System.Linq;
using System.Reflection;
using Android.Webkit;
using Gartetro.Core;
using Java.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Gartetro.Droid
{
    /// <summary>
    /// The one interface the page calls: GartetroNative.invoke(area, method, jsonArguments) finds
    /// the SharedJavascriptInterface method by its [JSMethod] name and area, and returns its
    /// result as JSON. The arguments are a JSON array, or a single JSON value.
    /// </summary>
    public class JavascriptBridge : Java.Lang.Object
    {
        public const string Name = "GartetroNative";

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        private readonly SharedJavascriptInterface _sharedInterface;

        public JavascriptBridge(SharedJavascriptInterface sharedInterface)
        {
            _sharedInterface = sharedInterface;
        }

        [JavascriptInterface]
        [Export("invoke")]
        public string Invoke(string area, string method, string jsonArguments)
        {
            MethodInfo methodInfo = JSInterfaceReflection.GetMethod(typeof(SharedJavascriptInterface), method, area);
            if (methodInfo == null)
            {
                return null;
            }

            JToken token = string.IsNullOrWhiteSpace(jsonArguments) ? new JArray() : JToken.Parse(jsonArguments);
            JArray arguments = token as JArray ?? new JArray(token);
            object[] values = methodInfo.GetParameters()
                .Select((parameter, i) => i < arguments.Count ? arguments[i].ToObject(parameter.ParameterType) : (parameter.HasDefaultValue ? parameter.DefaultValue : null))
                .ToArray();

            object result = methodInfo.Invoke(_sharedInterface, values);
            return methodInfo.ReturnType == typeof(void) ? null : JsonConvert.SerializeObject(result, _settings);
        }
    }
}

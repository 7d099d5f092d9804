/*
 * Applies the app's UI culture, trying the user's saved display language first. If no culture can
 * be built from it, the device culture is used when its language is "en" or "da", and the
 * configured default otherwise. The chosen culture is set on AppResources and pushed to the native
 * platform through ILocalize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Gartetro.Handler;
using Gartetro.Core.Interfaces;
using Gartetro.Resources;

using Xamarin.Forms;

namespace Gartetro.Utils
{
    public static class LocaleUtility
    {
        private static readonly List<string> _allowedLanguages = new List<string> { "en", "da" };

        public static void Initialize()
        {
            var displayLanguage = UserHandler.UserDisplayLanguage;
            TrySetCulture(displayLanguage);
        }

        public static void TrySetCulture(string cultureName)
        {
            CultureInfo cultureInfo;
            try
            {
                cultureInfo = new CultureInfo(cultureName);
            }
            catch
            {
                // Any constructor failure, such as a null or unknown name, lands here. The
                // configured fallback is not checked against the allowed list.
                var currentDevice = DependencyService.Get<ILocalize>();
                var deviceCultureInfo = currentDevice.GetCurrentCultureInfo();
                if (_allowedLanguages.Contains(deviceCultureInfo.TwoLetterISOLanguageName))
                {
                    cultureInfo = deviceCultureInfo;
                }
                else
                {
                    cultureInfo = new CultureInfo(GartetroApplication.Current.ConfigurationInfo.DisplayLanguage);
                }
            }

            if (cultureInfo != null)
            {
                AppResources.Culture = cultureInfo; // set the RESX for our resource manager to select the right .resx file
                DependencyService.Get<ILocalize>().SetLocale(cultureInfo); // set the thread's locale on native platforms
            }
        }

        /// <summary>
        /// Parses a resource string holding a JSON array of strings, such as ["One","Two"].
        /// Malformed input is logged and gives an empty list.
        /// </summary>
        public static IEnumerable<string> GetListValue(string value)
        {
            try {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(value);
            } catch (Exception ex) {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return new List<string>();
        }
    }
}

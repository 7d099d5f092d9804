/*
 * Builds an AppInfo snapshot from the platform IAppInfo service, the runtime platform name and
 * this assembly's version. From it, the class derives a partial user-agent string and compares app
 * versions. The AppInfo getter builds a new object on every read, so each use queries the
 * dependency service again.
 */
using System.Linq;
using System.Collections.Generic;
using Gartetro.Core.Interfaces;
using Gartetro.Models;
using Gartetro.Models.Enums;
using Xamarin.Forms;
using System.Reflection;

namespace Gartetro.Utils
{
    public static class AppUtility
    {
        private static readonly string _userAgentDefault = "gartetro_web_client";

        public static AppInfo AppInfo
        {
            get
            {
                var gartetroNativeVersion = typeof(AppUtility).GetTypeInfo().Assembly.GetName().Version.ToString();
                var deviceInfo = DependencyService.Get<IAppInfo>();

                return new Models.AppInfo
                {
                    AppVersion = deviceInfo.AppVersion,
                    AppBuild = deviceInfo.AppBuild,
                    AppIdentifier = deviceInfo.AppIdentifier,
                    OsName = Device.RuntimePlatform,
                    OsVersion = deviceInfo.OsVersion,
                    DeviceName = deviceInfo.DeviceName,
                    DeviceModel = deviceInfo.DeviceModel,
                    DeviceManufacturer = deviceInfo.DeviceManufacturer,
                    GartetroNativeVersion = gartetroNativeVersion
                };
            }
        }

        public static string PartialUserAgent
        {
            get
            {
                var info = AppInfo;

                return $"{_userAgentDefault}/{info.GartetroNativeVersion} (GartetroApp/{info.AppVersion}; {info.AppIdentifier})";
            }
        }

        /// <summary>
        /// Compares the dotted parts numerically, left to right. The shorter version is padded with
        /// zeros, and any part that is not an integer counts as 0.
        /// </summary>
        public static AppVersionCompareState CompareWithAppVersion(string version)
        {
            var currentVersionParts = AppInfo.AppVersion.Split('.');
            var givenVersionParts = version.Split('.');

            var maxLength = Enumerable.Max(new List<int>() {
                currentVersionParts.Length,
                givenVersionParts.Length
            });

            for (int i = 0; i < maxLength; i++)
            {
                // For 1.2 against 1.2.0, the missing third part becomes "0", so the result is
                // Same.
                var currentVersionPart = currentVersionParts.Length > i ? currentVersionParts[i] : "0";
                var givenVersionPart = givenVersionParts.Length > i ? givenVersionParts[i] : "0";

                int.TryParse(currentVersionPart, out int convertedCurrentVersionPart);
                int.TryParse(givenVersionPart, out int convertedGivenVersionPart);

                // Installed 2.0 against given 1.9: the first parts compare as 2 > 1, so Behind is
                // returned at once and the later parts are never read.
                if (convertedCurrentVersionPart > convertedGivenVersionPart)
                {
                    return AppVersionCompareState.Behind;
                }
                else if(convertedCurrentVersionPart < convertedGivenVersionPart)
                {
                    return AppVersionCompareState.Ahead;
                }
            }

            return AppVersionCompareState.Same;
        }
    }
}

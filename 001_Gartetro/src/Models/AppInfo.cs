using System;

namespace Gartetro.Models
{
    /// <summary>
    /// Snapshot of app and device details, rebuilt by AppUtility.AppInfo on every read. OsName
    /// comes from Device.RuntimePlatform. GartetroNativeVersion is the assembly version of this
    /// library, not the store version. AppVersion feeds the user agent and CompareWithAppVersion.
    /// </summary>
    public class AppInfo
    {
        /// <summary>
        /// The application version used after the App is installed on the device
        /// <br/>
        /// e.g. 1.0.0
        /// </summary>

        public string AppVersion { get; set; }

        /// <summary>
        /// The application build
        /// <br/>
        /// e.g. 2
        /// </summary>

        public string AppBuild { get; set; }

        /// <summary>
        /// The App Package Name on which the App will be installed
        /// </summary>

        public string AppIdentifier { get; set; }

        /// <summary>
        /// The OS Name of the device
        /// <br/>
        /// e.g. iOS, Android, UWP
        /// </summary>

        public string OsName { get; set; }

        /// <summary>
        /// The OS Version of the device
        /// </summary>

        public Version OsVersion { get; set; }

        /// <summary>
        /// The Device's name
        /// </summary>

        public string DeviceName { get; set; }

        /// <summary>
        /// The Device's model
        /// </summary>

        public string DeviceModel { get; set; }

        /// <summary>
        /// The Device's manufacturer
        /// </summary>

        public string DeviceManufacturer { get; set; }

        /// <summary>
        /// The App's Gartetro Native Version
        /// <br/>
        /// e.g. 1.0.0
        /// </summary>

        public string GartetroNativeVersion { get; set; }
    }
}

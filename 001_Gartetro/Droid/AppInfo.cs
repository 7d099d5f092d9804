/*
 * Reports the app's package details and the device's details to shared code through IAppInfo,
 * registered as a Xamarin.Forms dependency. Version name, version code and package name come from
 * the installed package, and device name, model and manufacturer come from Build.
 */
using System;
using Android.Content.PM;
using Android.OS;
using Gartetro.Core.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Gartetro.Droid.AppInfo))]

namespace Gartetro.Droid
{
    /// <summary>
    /// Version details from the installed package, device details from Build.
    /// </summary>
    public class AppInfo : IAppInfo
    {
        /// <summary>
        /// Looked up again on every access, so AppVersion and AppBuild each make their own package
        /// manager call.
        /// </summary>
        private static PackageInfo PackageInfo
        {
            get
            {
                var context = Android.App.Application.Context;
                // Flags None asks only for the basic package info, which includes the version name
                // and version code.
                return context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.None);
            }
        }

        public string AppVersion => PackageInfo.VersionName;

        public string AppBuild => PackageInfo.LongVersionCode.ToString();

        public string AppIdentifier => Android.App.Application.Context.PackageName;

        /// <summary>
        /// A release such as "13" reads as 13.0.
        /// </summary>
        public Version OsVersion => Version.TryParse(Build.VERSION.Release, out Version version) ? version : new Version(int.Parse(Build.VERSION.Release), 0);

        public string DeviceName => Build.Device;

        public string DeviceModel => Build.Model;

        public string DeviceManufacturer => Build.Manufacturer;
    }
}

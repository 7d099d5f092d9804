// Stand-in for Mono.Android: the Android API members the project calls, acting on the device
// stand-in (Android.Host.AndroidDevice) instead of a phone.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataSchemes { get; set; }
        public bool AutoVerify { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void NewIntent(Intent intent) => OnNewIntent(intent);
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
    }

    public class Service : Context
    {
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public class KeyguardManager
    {
        public bool IsDeviceSecure => AndroidDevice.Current.IsDeviceSecure;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string KeyguardService = "keyguard";

        public string PackageName => AndroidDevice.Current.PackageName;
        public AssetManager Assets { get; } = new AssetManager();
        public PackageManager PackageManager { get; } = new PackageManager();
        public Java.IO.File CacheDir => new Java.IO.File(Path.Combine(AndroidDevice.Current.DataDirectory, "cache"));

        public virtual void StartActivity(Intent intent)
        {
            AndroidDevice.Current.StartActivity(intent);
        }

        public object GetSystemService(string name)
        {
            // Any other service name gives null in this stub, unlike Android, which returns the
            // matching system service.
            return name == KeyguardService ? new Android.App.KeyguardManager() : null;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        GrantReadUriPermission = 0x00000001,
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent() { }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The context is ignored, and the component is just the type. In Android the component is
        /// built from the context's package and the class name.
        /// </summary>
        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Type Component { get; set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return _extras.TryGetValue(name, out string value) ? value : null;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        FullSensor = 10,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public long LongVersionCode { get; set; }
    }

    /// <summary>
    /// Answers from the installed app's manifest.
    /// </summary>
    public class PackageManager
    {
        /// <summary>
        /// The package name and flags are ignored here. Android throws NameNotFoundException for a
        /// package that isn't installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            AndroidDevice device = AndroidDevice.Current;
            return new PackageInfo { PackageName = device.PackageName, VersionName = device.VersionName, LongVersionCode = device.VersionCode };
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(AndroidDevice.Current.AssetsDirectory, fileName));
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        /// <summary>
        /// Fixed strings in this stub, where Android reports the real device's values.
        /// </summary>
        public static string Manufacturer => "Gartetro";
        public static string Model => "Stand-in device";
        public static string Device => "standin";

        public static class VERSION
        {
            /// <summary>
            /// Always "13" here, unlike Android, which gives the device's OS release.
            /// </summary>
            public static string Release => "13";
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _uriString;

        private Uri(string uriString)
        {
            _uriString = uriString;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        }

        public override string ToString() => _uriString;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public int Argb { get; }

        public override string ToString() => $"#{Argb:X8}";
    }
}

namespace Android.Views
{
    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LightStatusBar = 0x2000,
    }

    public class View
    {
        public SystemUiFlags SystemUiVisibility { get; set; }
    }

    /// <summary>
    /// Holds the status bar as the app left it.
    /// </summary>
    public class Window
    {
        public View DecorView { get; } = new View();
        public Android.Graphics.Color StatusBarColor { get; private set; }

        /// <summary>
        /// This stub only stores the colour, while Android recolours the status bar.
        /// </summary>
        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            StatusBarColor = color;
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public File(File parent, string name) : this(System.IO.Path.Combine(parent.AbsolutePath, name))
        {
        }

        public string AbsolutePath { get; }
    }
}

namespace Java.Util
{
    public class Locale
    {
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        /// <summary>
        /// The device's language setting.
        /// </summary>
        public static Locale Default => AndroidDevice.Current.Locale;

        public string Language { get; }
        public string Country { get; }

        public override string ToString() => $"{Language}_{Country}";
    }
}

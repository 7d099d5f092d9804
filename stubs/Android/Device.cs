// Stand-in for the Android device: it installs one app (its manifest, assets and data folder),
// runs the main thread's queue and records what the app asks of the device.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Host
{
    public class AndroidDevice
    {
        public static AndroidDevice Current { get; private set; }

        public string PackageName { get; }
        public string VersionName { get; }
        public long VersionCode { get; }
        public string AssetsDirectory { get; }
        public string DataDirectory { get; }
        public Assembly AppAssembly { get; }

        public MainLooper MainLooper { get; } = new MainLooper();
        public Activity Activity { get; private set; }

        /// <summary>
        /// The device's settings: a secure lock screen, and the language the user chose.
        /// </summary>
        public bool IsDeviceSecure { get; set; }
        public Java.Util.Locale Locale { get; set; } = new Java.Util.Locale("en", "US");

        public List<Intent> StartedIntents { get; } = new List<Intent>();
        public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();
        public string FirebaseToken { get; set; }

        /// <summary>
        /// Installs the app whose assembly holds the launcher activity, with the manifest found
        /// beside it and the assets of assetsDirectory (or its own Assets folder).
        /// </summary>
        public AndroidDevice(Assembly appAssembly, string assetsDirectory = null)
        {
            string appDirectory = Path.GetDirectoryName(appAssembly.Location);
            XElement manifest = XElement.Load(Path.Combine(appDirectory, "AndroidManifest.xml"));
            XNamespace android = "http://schemas.android.com/apk/res/android";

            AppAssembly = appAssembly;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(android + "versionName");
            VersionCode = (long)manifest.Attribute(android + "versionCode");
            AssetsDirectory = assetsDirectory ?? Path.Combine(appDirectory, "Assets");
            DataDirectory = Path.Combine(appDirectory, "data", PackageName);
            Directory.CreateDirectory(Path.Combine(DataDirectory, "cache"));

            Current = this;
            MainLooper.Attach();
        }

        public Type FindActivity(Func<ActivityAttribute, bool> match)
        {
            return AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<ActivityAttribute>().Any(match));
        }

        public Type FindService(string action)
        {
            return AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ServiceAttribute>() != null &&
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
        }

        /// <summary>
        /// Starts the activity the intent names, or hands the intent to it when it runs already
        /// (single instance). An intent without a component goes to another app: the device
        /// browser or a file viewer, recorded in StartedIntents.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            StartedIntents.Add(intent);
            if (intent.Component == null)
            {
                return;
            }

            if (Activity == null)
            {
                Activity = (Activity)Activator.CreateInstance(intent.Component);
                Activity.Intent = intent;
                Activity.Create(null);
            }
            else
            {
                Activity.Pause();
                Activity.NewIntent(intent);
            }
            Activity.Resume();
        }

        /// <summary>
        /// Firebase delivers a message, or a new token, to the app's service for that event.
        /// </summary>
        public void DeliverFirebaseMessage(Firebase.Messaging.RemoteMessage message)
        {
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(FindService("com.google.firebase.MESSAGING_EVENT"));
            service.OnMessageReceived(message);
        }

        public void IssueFirebaseToken(string token)
        {
            FirebaseToken = token;
            var service = (Firebase.Iid.FirebaseInstanceIdService)Activator.CreateInstance(FindService("com.google.firebase.INSTANCE_ID_EVENT"));
            service.OnTokenRefresh();
        }

        /// <summary>
        /// The user taps the newest notification, which goes away as it opens its intent.
        /// </summary>
        public void TapNotification()
        {
            int id = Notifications.Keys.Max();
            Notification notification = Notifications[id];
            Notifications.Remove(id);
            notification.ContentIntent.Send();
        }

        /// <summary>
        /// The user leaves the app for the home screen, or comes back to it.
        /// </summary>
        public void Pause() => Activity.Pause();

        public void Resume() => Activity.Resume();

        /// <summary>
        /// Opens the launcher activity, with an address when a link opens the app, and runs the
        /// main thread until the app has laid itself out.
        /// </summary>
        public void Launch(string link = null)
        {
            StartActivity(new Intent(link == null ? Intent.ActionMain : Intent.ActionView, link == null ? null : Android.Net.Uri.Parse(link)) { Component = FindActivity(a => a.MainLauncher) });
            MainLooper.RunPending();
        }
    }

    /// <summary>
    /// The main thread's message queue. Posts from any thread wait until the device runs them on
    /// the thread that attached the looper.
    /// </summary>
    public class MainLooper : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private Thread _thread;

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Attach()
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        public void Post(Action action)
        {
            _queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        /// <summary>
        /// Runs what is queued, and what that queues, until nothing more arrives for idle.
        /// </summary>
        public void RunPending(int idleMilliseconds = 100)
        {
            while (_queue.TryTake(out Action action, idleMilliseconds))
            {
                action();
            }
        }
    }
}

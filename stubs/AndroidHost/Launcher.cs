// Stand-in for the phone's launcher and screen: installs the app found beside this program,
// launches it as Android does from the manifest, takes one typed command a job and tells what the
// screen shows. The tests drive the app through this class too.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Host;
using GarbeVia;
using Plugin.Badge;
using Gartetro;
using Xamarin.Forms;

namespace AndroidHost
{
    public class Launcher
    {
        public AndroidDevice Device { get; }

        /// <summary>
        /// Installs the app: the assembly beside this program that holds the launcher activity.
        /// </summary>
        public Launcher(string assetsDirectory = null)
        {
            Assembly app = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
                .Select(LoadOrNull)
                .First(a => a != null && a.GetReferencedAssemblies().Any(r => r.Name == "Android") &&
                            SafeTypes(a).Any(t => t.GetCustomAttributes<ActivityAttribute>().Any(x => x.MainLauncher)));
            Device = new AndroidDevice(app, assetsDirectory);
        }

        public WebPage Page => GartetroApplication.Current?.MainPage as WebPage;

        public FastWebView WebView => Page?.FindByName<FastWebView>("WebView");

        public Android.Webkit.WebView NativeWebView => WebView?.GetNativeControl?.Invoke() as Android.Webkit.WebView;

        public void Launch(string link = null)
        {
            Device.Launch(link);
        }

        /// <summary>
        /// Runs one command and returns what it prints; "quit" returns null.
        /// </summary>
        public string Run(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts.FirstOrDefault())
            {
                case null:
                case "screen":
                    break;
                case "link":
                    Device.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(argument)) { Component = Device.Activity.GetType() });
                    break;
                case "tap":
                    NativeWebView.Tap(argument);
                    break;
                case "js":
                    string[] call = argument.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    string result = (string)NativeWebView.CallJavascriptInterface(NativeWebView.JavascriptInterfaces.Keys.Single(), "invoke", call[0], call[1], call.Length > 2 ? call[2] : null);
                    Device.MainLooper.RunPending();
                    return $"result: {result ?? "undefined"}\n{Screen()}";
                case "back":
                    // The top modal page, such as full screen video, takes the back button first.
                    if (!(Page.Navigation.ModalStack.LastOrDefault() ?? Page).SendBackButtonPressed())
                    {
                        Device.Pause();
                    }
                    break;
                case "button":
                    ((IButtonController)Descendants(Page).OfType<Button>().First(b => b.Text == argument)).SendClicked();
                    break;
                case "fullscreen":
                    NativeWebView.ShowCustomView();
                    break;
                case "exitfullscreen":
                    NativeWebView.HideCustomView();
                    break;
                case "push":
                    var data = Regex.Matches(argument, "(\\w+)=(\"[^\"]*\"|\\S+)").Cast<Match>()
                        .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Trim('"'));
                    string Take(string key)
                    {
                        data.Remove(key, out string value);
                        return value;
                    }
                    Device.DeliverFirebaseMessage(new Firebase.Messaging.RemoteMessage(Take("id") ?? Guid.NewGuid().ToString(), data, Take("title"), Take("body")));
                    break;
                case "token":
                    Device.IssueFirebaseToken(argument);
                    break;
                case "tapnotification":
                    Device.TapNotification();
                    break;
                case "pause":
                    Device.Pause();
                    break;
                case "resume":
                    Device.Resume();
                    break;
                case "quit":
                    return null;
                default:
                    return $"unknown command: {parts[0]}";
            }
            Device.MainLooper.RunPending();
            return Screen();
        }

        /// <summary>
        /// What the screen shows now.
        /// </summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            WebPage page = Page;
            FastWebView webView = WebView;
            Activity activity = Device.Activity;

            if (page.Navigation.ModalStack.Any())
            {
                screen.AppendLine($"modal: {page.Navigation.ModalStack.Last().GetType().Name}");
            }
            if (page.IsWebviewVisible)
            {
                Android.Webkit.WebView nativeWebView = NativeWebView;
                screen.AppendLine($"web view: {nativeWebView?.Url ?? webView.Uri.AbsoluteUri}");
                string title = Regex.Match(nativeWebView?.Content ?? "", "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
                screen.AppendLine($"content: {(webView.HasContent ? $"shown {title}".TrimEnd() : "hidden")}");
                if (!webView.HasContent && webView.IsLoading)
                {
                    screen.AppendLine($"loading: {(webView.ShowLoadingMessage ? webView.LoadingMessage : "")}");
                }
                if (!webView.HasContent && webView.Error != null)
                {
                    screen.AppendLine($"error: {webView.Error} [try to reload]");
                }
            }
            else
            {
                screen.AppendLine($"maintenance: {page.PageMessage}{(page.IsPageLoading ? " (loading)" : "")}");
            }
            // The loading panel and the overlay show both labels; the error panel shows the version.
            bool loadingPanel = !page.IsWebviewVisible || (!webView.HasContent && webView.IsLoading);
            if (page.ShowPoweredBy && loadingPanel)
            {
                screen.AppendLine("label: Powered by Gartetro");
            }
            if (page.VersionNumber != null && (loadingPanel || (!webView.HasContent && webView.Error != null)))
            {
                screen.AppendLine($"label: {page.VersionNumber}");
            }
            foreach (string script in NativeWebView?.Scripts ?? Enumerable.Empty<string>())
            {
                screen.AppendLine($"page script: {script}");
            }
            foreach (var intent in Device.StartedIntents.Where(i => i.Component == null))
            {
                screen.AppendLine(intent.Type == null ? $"browser: {intent.DataString}" : $"opened file: {intent.DataString} ({intent.Type})");
            }
            foreach (var notification in Device.Notifications.OrderBy(n => n.Key).Select(n => n.Value))
            {
                screen.AppendLine($"notification: {notification.ContentTitle}: {notification.ContentText} (icon {notification.SmallIcon})");
            }
            if (CrossBadge.Current.Count > 0)
            {
                screen.AppendLine($"badge: {CrossBadge.Current.Count}");
            }
            screen.AppendLine($"status bar: {activity.Window.StatusBarColor}, {((activity.Window.DecorView.SystemUiVisibility & Android.Views.SystemUiFlags.LightStatusBar) != 0 ? "dark" : "light")} content");
            screen.AppendLine($"orientation: {activity.RequestedOrientation}");
            return screen.ToString().TrimEnd();
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            return ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static Assembly LoadOrNull(string path)
        {
            try
            {
                return Assembly.LoadFrom(path);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }

        private static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException)
            {
                return new Type[0];
            }
        }
    }
}

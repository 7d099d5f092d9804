/*
 * Renders the FastWebView as an Android WebView and keeps the two in step. OnElementChanged builds
 * the native view once, with a web client, a chrome client, a download listener and the JavaScript
 * bridge, and subscribes to the application events; every element it receives gets the reload and
 * back-navigation handlers. The web view client reports loading, errors and page addresses to the
 * element and to ApplicationNavigation, and sends links judged external to the device browser.
 * Push messages and tokens reach the page as JSON, through a callback name read from the same
 * SharedJavascriptInterface instance that the bridge calls into.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Webkit;
using GarbeVia;
using Gartetro.Core;
using Gartetro.Droid;
using Gartetro.Models;
using Gartetro.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FastWebView), typeof(FastWebViewRenderer))]

namespace Gartetro.Droid
{
    /// <summary>
    /// Joins the FastWebView to Android's web view: loading state, link policy, back navigation,
    /// downloads, full screen video, the JavaScript bridge and the push callbacks to the page.
    /// </summary>
    public class FastWebViewRenderer : ViewRenderer<FastWebView, Android.Webkit.WebView>
    {
        /// <summary>
        /// There is one instance per renderer, shared by the bridge and CallPage, so the page's
        /// bridge calls and the callback name act on the same object.
        /// </summary>
        private readonly SharedJavascriptInterface _sharedInterface = new SharedJavascriptInterface();

        public FastWebViewRenderer(Context context) : base(context)
        {
        }

        private ApplicationEvents ApplicationEvents => GartetroApplication.Current.ApplicationEvents;

        protected override void OnElementChanged(ElementChangedEventArgs<FastWebView> e)
        {
            base.OnElementChanged(e);

            // Detaching the old element's handlers stops its requests from reaching this
            // renderer's view.
            if (e.OldElement != null)
            {
                e.OldElement.ReloadRequested -= OnReloadRequested;
                e.OldElement.BackNavigationChecking -= OnBackNavigationChecking;
                e.OldElement.BackNavigationRequested -= OnBackNavigationRequested;
            }

            if (e.NewElement == null)
            {
                return;
            }

            // The native view and the application event subscriptions are created only once per
            // renderer. A later element reuses them, so those handlers are never added twice.
            if (Control == null)
            {
                var webView = new Android.Webkit.WebView(Context);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                // Appends the app's marker to the default user agent instead of replacing it.
                webView.Settings.UserAgentString = $"{webView.Settings.UserAgentString} {AppUtility.PartialUserAgent}";
                webView.SetWebViewClient(new GartetroWebViewClient(this));
                webView.SetWebChromeClient(new GartetroWebChromeClient(this));
                webView.SetDownloadListener(new DownloadListener());
                // The page sees the bridge as a global object named GartetroNative.
                webView.AddJavascriptInterface(new JavascriptBridge(_sharedInterface), JavascriptBridge.Name);
                SetNativeControl(webView);

                ApplicationEvents.OnPushMessageRecieved += OnPushMessageRecieved;
                ApplicationEvents.OnPushTokenRefreshed += OnPushTokenRefreshed;
                ApplicationEvents.OnAppOpenedFromUrl += OnAppOpenedFromUrl;
                ApplicationEvents.OnReloadWebView += OnReloadRequested;
            }

            e.NewElement.ReloadRequested += OnReloadRequested;
            e.NewElement.BackNavigationChecking += OnBackNavigationChecking;
            e.NewElement.BackNavigationRequested += OnBackNavigationRequested;
            // Lets the element fetch the native view on demand, including after it has been
            // replaced.
            e.NewElement.GetNativeControl = () => Control;

            // The view is announced before the first load. Every new element then loads the
            // address that GetStartupUri derives from the element's Uri.
            ApplicationEvents.WebViewIsReady(Control);
            Control.LoadUrl(ApplicationEvents.GetStartupUri(e.NewElement.Uri).AbsoluteUri);
        }

        #region "Element requests"

        private void OnReloadRequested(object sender, EventArgs e)
        {
            Control.Reload();
        }

        private void OnBackNavigationChecking(object sender, NavigationCheckingEventArgs e)
        {
            // Combines the web view's own history check, the current address and the previous
            // address known to ApplicationNavigation, which may be null.
            e.NavigationAllowed = WebViewNavigationUtility.BackNavigationAllowed(Control.CanGoBack(), Control.Url, ApplicationNavigation.Instance.PreviousUri?.AbsoluteUri);
        }

        private void OnBackNavigationRequested(object sender, EventArgs e)
        {
            Control.GoBack();
        }

        #endregion

        #region "Application events"

        private void OnPushMessageRecieved(object sender, PushNotificationMessageModel message)
        {
            CallPage(message.ToJson());
        }

        private void OnPushTokenRefreshed(object sender, string token)
        {
            CallPage(new PushTokenModel(token, GartetroApplication.Current.ConfigurationInfo.FirebaseProjectId).ToJson());
        }

        private void OnAppOpenedFromUrl(object sender, Uri uri)
        {
            Control.LoadUrl(uri.AbsoluteUri);
        }

        /// <summary>
        /// Hands the JSON to the page's callback function on the main thread.
        /// </summary>
        private void CallPage(string json)
        {
            // EvaluateJavascript must run on the UI thread, while these events can come from other
            // threads, such as the messaging service's. With a callback name cb and JSON {"a":1},
            // the page runs cb({"a":1});.
            Device.BeginInvokeOnMainThread(() => Control.EvaluateJavascript($"{_sharedInterface.CallbackName}({json});", null));
        }

        #endregion

        private class GartetroWebViewClient : WebViewClient
        {
            private readonly FastWebViewRenderer _renderer;
            /// <summary>
            /// Set by OnReceivedError and cleared at each page start, so OnPageFinished marks
            /// content as loaded only when that load reported no error.
            /// </summary>
            private bool _hasError;

            public GartetroWebViewClient(FastWebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            /// <summary>
            /// Stay loads in the view; External opens the device browser.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
            {
                string url = request.Url.ToString();
                // The choice depends on the target, the current address, whether a user gesture
                // started it, and the element's parent domain. Returning true cancels the view's
                // own load after handing the address to another app; returning false lets the view
                // load it.
                if (WebViewNavigationUtility.GetNavigationType(url, view.Url, request.HasGesture, _renderer.Element.ParentDomain) == WebViewNavigationType.External)
                {
                    _renderer.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
                    return true;
                }
                return false;
            }

            public override void OnPageStarted(Android.Webkit.WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                // Clears the previous load's failure, so the new page can count as loaded.
                _hasError = false;
                _renderer.Element.Error = null;
                _renderer.Element.SetIsLoading(true);
                ApplicationNavigation.Instance.OnPageRequested(url);
            }

            public override void OnReceivedError(Android.Webkit.WebView view, IWebResourceRequest request, WebResourceError error)
            {
                _hasError = true;
                // Android calls this for any failed resource of the page, not only the main
                // document, so one failing resource marks the whole page as unloaded.
                _renderer.Element.Error = error.Description;
                _renderer.Element.SetContentAsUnloaded();
            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                // Loading ends whether or not an error occurred. Only an error-free page is marked
                // loaded and reported to ApplicationNavigation.
                _renderer.Element.SetIsLoading(false);
                if (!_hasError)
                {
                    _renderer.Element.SetContentAsLoaded();
                    ApplicationNavigation.Instance.OnPageLoaded(url);
                }
            }
        }

        private class GartetroWebChromeClient : WebChromeClient
        {
            private readonly FastWebViewRenderer _renderer;

            public GartetroWebChromeClient(FastWebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            public override void OnShowCustomView(Android.Views.View view, ICustomViewCallback callback)
            {
                // The web view's full-screen video view is wrapped as a Forms view and passed to
                // the element's command. The callback is not kept.
                _renderer.Element.EnterFullScreenCommand.Execute(view.ToView());
            }

            public override void OnHideCustomView()
            {
                _renderer.Element.ExitFullScreenCommand.Execute(null);
            }
        }

        /// <summary>
        /// A file the page links to is downloaded with the cookies of its address and opened.
        /// </summary>
        private class DownloadListener : Java.Lang.Object, IDownloadListener
        {
            public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
            {
                var headers = new Dictionary<string, string> { { "Content-Disposition", contentDisposition } };
                // Without a Content-Disposition header no file name is parsed, and null is passed
                // on.
                string fileName = contentDisposition == null ? null : HttpUtility.GetContentDisposition(headers)?.FileName;
                // A negative content length is passed on as null, meaning the size is unknown.
                Utils.FileUtility.OpenExternalFile(url, fileName, Utils.FileUtility.GetCookiesForUrl(url), mimetype, contentLength >= 0 ? contentLength : (long?)null);
            }
        }
    }
}

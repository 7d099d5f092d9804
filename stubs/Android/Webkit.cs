// Stand-in for Android.Webkit: a web view with no JavaScript engine. It fetches each page with
// HttpClient, keeps its history and cookies, calls its clients as Android does, records the
// scripts the app runs and holds the JavaScript interfaces the app adds, which the device calls
// as the page would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Android.Content;
using Android.Host;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings
    {
        /// <summary>
        /// A fixed string in this stub, whereas Android builds the default from the device's own
        /// version and model.
        /// </summary>
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13; Stand-in device) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Mobile Safari/537.36";
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        bool HasGesture { get; }
        bool IsForMainFrame { get; }
    }

    public class WebResourceError
    {
        public WebResourceError(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IDownloadListener
    {
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public interface ICustomViewCallback
        {
            void OnCustomViewHidden();
        }

        public virtual void OnShowCustomView(Android.Views.View view, ICustomViewCallback callback) { }
        public virtual void OnHideCustomView() { }
    }

    /// <summary>
    /// Cookies per host, as the pages set them.
    /// </summary>
    public class CookieManager
    {
        private readonly Dictionary<string, Dictionary<string, string>> _cookies = new Dictionary<string, Dictionary<string, string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        public string GetCookie(string url)
        {
            return _cookies.TryGetValue(new Uri(url).Host, out var cookies) && cookies.Any()
                ? string.Join("; ", cookies.Select(c => $"{c.Key}={c.Value}"))
                : null;
        }

        public void SetCookie(string url, string value)
        {
            string host = new Uri(url).Host;
            if (!_cookies.ContainsKey(host))
            {
                _cookies[host] = new Dictionary<string, string>();
            }
            // Only the name=value pair before the first semicolon is kept, and Path, Domain,
            // Expires and Max-Age are dropped, so cookies never expire and match by exact host
            // alone, unlike Android's CookieManager, which honours these attributes.
            string[] pair = value.Split(';')[0].Split(new[] { '=' }, 2);
            _cookies[host][pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : "";
        }
    }

    public class WebView : Android.Views.View
    {
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false });
        private readonly List<string> _history = new List<string>();
        private WebViewClient _webViewClient = new WebViewClient();
        private WebChromeClient _chromeClient = new WebChromeClient();
        private IDownloadListener _downloadListener;

        public WebView(Context context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => _history.LastOrDefault();
        public string Content { get; private set; }
        public List<string> Scripts { get; } = new List<string>();
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        public void SetWebViewClient(WebViewClient client) => _webViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;
        public void SetDownloadListener(IDownloadListener listener) => _downloadListener = listener;
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => JavascriptInterfaces[name] = obj;

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Scripts.Add(script);
            // No script runs in this stub and the callback gets null, whereas Android passes the
            // result as a JSON string, which is "null" for an undefined result.
            resultCallback?.OnReceiveValue(null);
        }

        public void LoadUrl(string url) => AndroidDevice.Current.MainLooper.Post(() => Navigate(url, false, true));

        public void Reload() => AndroidDevice.Current.MainLooper.Post(() => Navigate(Url, false, false));

        public bool CanGoBack() => _history.Count > 1;

        public void GoBack()
        {
            _history.RemoveAt(_history.Count - 1);
            string url = _history[_history.Count - 1];
            AndroidDevice.Current.MainLooper.Post(() => Navigate(url, false, false));
        }

        #region "What the page does"

        /// <summary>
        /// The user taps a link: the client may take the navigation over.
        /// </summary>
        public void Tap(string url)
        {
            AndroidDevice.Current.MainLooper.Post(() => Navigate(url, true, true));
        }

        /// <summary>
        /// The page calls a method of an added interface, as JavaScript does with the name given
        /// in its [Export] attribute.
        /// </summary>
        public object CallJavascriptInterface(string interfaceName, string methodName, params object[] args)
        {
            Java.Lang.Object target = JavascriptInterfaces[interfaceName];
            MethodInfo method = target.GetType().GetMethods().First(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null &&
                (m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? m.Name) == methodName);
            return method.Invoke(target, args);
        }

        /// <summary>
        /// The page's video enters or leaves full screen.
        /// </summary>
        public void ShowCustomView() => _chromeClient.OnShowCustomView(new Android.Views.View(), null);

        public void HideCustomView() => _chromeClient.OnHideCustomView();

        #endregion

        private void Navigate(string url, bool hasGesture, bool addToHistory)
        {
            var request = new WebResourceRequest(url, hasGesture);
            if (hasGesture && _webViewClient.ShouldOverrideUrlLoading(this, request))
            {
                return;
            }

            _webViewClient.OnPageStarted(this, url, null);
            var message = new HttpRequestMessage(HttpMethod.Get, url);
            message.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
            string cookie = CookieManager.Instance.GetCookie(url);
            if (cookie != null)
            {
                message.Headers.Add("Cookie", cookie);
            }

            HttpResponseMessage response;
            try
            {
                // HttpClient follows redirects itself, so ShouldOverrideUrlLoading is not asked
                // about them and Url keeps the first address, unlike Android, which reports the
                // redirected address.
                response = _client.SendAsync(message).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                AddToHistory(url, addToHistory);
                Content = null;
                _webViewClient.OnReceivedError(this, request, new WebResourceError(ex.Message));
                _webViewClient.OnPageFinished(this, url);
                return;
            }

            if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
            {
                foreach (string setCookie in setCookies)
                {
                    CookieManager.Instance.SetCookie(url, setCookie);
                }
            }

            var contentHeaders = response.Content.Headers;
            string mimetype = contentHeaders.ContentType?.MediaType ?? "text/html";
            // Any type outside text/, images included, goes to the download listener and leaves
            // the page unchanged, unlike Android, which shows images and other types it can
            // render.
            if (contentHeaders.ContentDisposition?.DispositionType == "attachment" || !mimetype.StartsWith("text/"))
            {
                _downloadListener?.OnDownloadStart(url, Settings.UserAgentString, contentHeaders.ContentDisposition?.ToString(), mimetype, contentHeaders.ContentLength ?? -1);
                return;
            }

            AddToHistory(url, addToHistory);
            Content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            _webViewClient.OnPageFinished(this, url);
        }

        private void AddToHistory(string url, bool addToHistory)
        {
            if (addToHistory || _history.Count == 0)
            {
                _history.Add(url);
            }
        }

        private class WebResourceRequest : IWebResourceRequest
        {
            public WebResourceRequest(string url, bool hasGesture)
            {
                Url = Android.Net.Uri.Parse(url);
                HasGesture = hasGesture;
            }

            public Android.Net.Uri Url { get; }
            public bool HasGesture { get; }
            public bool IsForMainFrame => true;
        }
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

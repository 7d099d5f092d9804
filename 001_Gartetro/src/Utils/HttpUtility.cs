/*
 * Wraps HttpClient for file downloads, GET requests that deserialize the body into T, and HEAD
 * requests whose headers are flattened into a dictionary. It also parses and builds query strings
 * as an ordered list of key/value pairs. Callers pass extra headers and cookies in an
 * HttpUtilityRequest: headers go on the client's default headers, and cookies are joined into one
 * Cookie header on the request. GetHeadersAsync feeds the readers that pull Content-Disposition,
 * Content-Type and Content-Length from that dictionary. Several paths log failures to App Center
 * Crashes and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Gartetro.Utils
{
    public sealed class HttpUtility
    {
        /// <summary>
        /// <see cref="System.Web.HttpUtility"/>'s <c>ParseQueryString(string query)</c> method is not available on Xamarin.Forms,
        /// so this class provides a workalike.
        /// </summary>
        public static HttpValueCollection ParseQueryString(string query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            // Only a single leading '?' is stripped, so "?a=1" and "a=1" give the same result. An
            // empty query yields an empty collection, and pairs are always URL-unescaped.
            if ((query.Length > 0 && query[0] == '?'))
            {
                query = query.Substring(1);
            }
            return new HttpValueCollection(query, true);
        }

        /// <summary>
        /// Returns null rather than throwing when url is null or not a valid absolute URI, after
        /// logging the exception, so callers must check for null.
        /// </summary>
        public static Uri GetUri(string url)
        {
            try {
                return new Uri(url);
            } catch (Exception ex) {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        public static async Task<byte[]> DownloadFileAsync(string url, Dictionary<string, string> cookies = null)
        {
            // UseCookies = false keeps the handler from applying its own cookie container, so the
            // Cookie header built below is the only cookie sent. The handler and client live only
            // for this one download.
            using (var messagehandler = new ProgressMessageHandler(new HttpClientHandler { UseCookies = false }))
            {
                using (var client = new HttpClient(messagehandler))
                {
                    // We want to create the request and send it in the same call.
                    var request = new HttpRequestMessage(HttpMethod.Get, url);

                    if (cookies != null && cookies.Keys.Any())
                    {
                        var cookieString = "";
                        foreach (KeyValuePair<string, string> kvp in cookies)
                        {
                            cookieString += " " + kvp.Key + "=" + kvp.Value + ";";
                        }
                        // For cookies {a:1, b:2} the loop builds " a=1; b=2;". These two lines
                        // drop the leading space and the final semicolon, so the header becomes
                        // "a=1; b=2".
                        cookieString = cookieString.Remove(0, 1);
                        cookieString = cookieString.Remove(cookieString.Length - 1, 1);
                        request.Headers.Add("Cookie", cookieString);
                    }

                    // Most HTTP client methods support CancellationToken so you always have the option to cancel the task.
                    HttpResponseMessage response;
                    try {
                        response = await client.SendAsync(request);
                    } catch (Exception ex) {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        return null;
                    }

                    // Only status 200 returns bytes. Other success codes such as 204 or 206, and
                    // every error status, give null.
                    if (response?.Content != null && response?.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsByteArrayAsync();
                    }
                }
            }
            return null;
        }

        public static async Task<T> GetAsync<T>(Uri uri, HttpUtilityRequest request)
        {
            // Each call gets its own client, so headers added here affect only this request. Names
            // that TryAddWithoutValidation rejects, such as content headers, are skipped silently.
            var client = GetClient();
            if (request != null)
            {
                if (request.Headers != null && request.Headers.Any())
                {
                    foreach (var kvp in request.Headers)
                    {
                        client.DefaultRequestHeaders.TryAddWithoutValidation(kvp.Key, kvp.Value);
                    }
                }
            }

            using (client)
            using (HttpResponseMessage response = await client.GetAsync(uri))
            {
                // A non-success status gives default(T), which is null for reference types and
                // zero for numbers. Exceptions from sending or reading the body are not caught
                // here.
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsAsync<T>();
                }
                return default(T);
            }
        }

        public static T Get<T>(Uri uri, HttpUtilityRequest request)
        {
            int statusCode;
            return Get<T>(uri, request, out statusCode);
        }

        public static T Get<T>(Uri uri, HttpUtilityRequest request, out int statusCode)
        {
            var client = GetClient();
            if (request != null)
            {
                if (request.Headers != null && request.Headers.Any())
                {
                    foreach (var kvp in request.Headers)
                    {
                        client.DefaultRequestHeaders.TryAddWithoutValidation(kvp.Key, kvp.Value);
                    }
                }
            }

            // Blocks on Result for both the send and the body read, so failures surface wrapped in
            // an AggregateException.
            using (client)
            using (HttpResponseMessage response = client.GetAsync(uri).Result)
            {
                // The status is captured before the success check, so callers see codes such as
                // 404 even when the returned value is default(T).
                statusCode = (int)response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    return response.Content.ReadAsAsync<T>().Result;
                }
                return default(T);
            }
        }

        public static async Task<Dictionary<string, string>> GetHeadersAsync(Uri uri, HttpUtilityRequest request)
        {
            var headers = new Dictionary<string, string>();
            // We want to create the request and send it in the same call.
            HttpResponseMessage response = await GetResponse(uri, HttpMethod.Head, request);
            // GetResponse returns null on failure, so this check covers both errors and
            // non-success codes. In either case the result is an empty dictionary, never null.
            if (response?.IsSuccessStatusCode == true)
            {
                // Response and content headers are merged, keeping only the first value of each.
                // The dictionary is case-sensitive, so the readers below match keys such as
                // "Content-Type" exactly.
                foreach (var kvp in response.Headers.Concat(response.Content.Headers))
                {
                    headers.Add(kvp.Key, kvp.Value.FirstOrDefault());
                }
            }
            return headers;
        }

        public static HttpUtilityContentDisposition GetContentDisposition(Dictionary<string, string> headers)
        {
            try
            {
                if (headers?.ContainsKey("Content-Disposition") == true)
                {
                    var contentDispositionString = headers["Content-Disposition"];
                    // Parse throws on a malformed value, and the catch logs it and returns null.
                    // For example, "attachment; filename=a.pdf" yields DispositionType
                    // "attachment" and FileName "a.pdf".
                    var contentDisposition = ContentDispositionHeaderValue.Parse(contentDispositionString);
                    // A parsed header with neither a type nor a file name is treated like a
                    // missing one and gives null.
                    if (
                        contentDisposition != null &&
                        (contentDisposition?.DispositionType?.Length > 0 || contentDisposition?.FileName?.Length > 0)
                    )
                    {
                        return new HttpUtilityContentDisposition { FileName = contentDisposition.FileName, DispositionType = contentDisposition.DispositionType };
                    }
                }
            } catch (Exception ex) {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        public static string GetContentType(Dictionary<string, string> headers)
        {
            try
            {
                // The full header value is returned with its parameters, for example "text/html;
                // charset=utf-8" rather than only the media type.
                if (headers?.ContainsKey("Content-Type") == true)
                {
                    return headers["Content-Type"];
                }
            } catch (Exception ex) {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        public static long? GetContentLength(Dictionary<string, string> headers)
        {
            try
            {
                if (headers?.ContainsKey("Content-Length") == true)
                {
                    // A value such as "1024" returns 1024. Non-numeric text makes Convert throw,
                    // and the catch logs it and returns null.
                    return Convert.ToInt64(headers["Content-Length"]);
                }
            }
            catch (Exception ex) {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Sends a request with the given method, adding headers to the client and cookies as one
        /// Cookie header. It returns null after logging if anything throws.
        /// </summary>
        private static async Task<HttpResponseMessage> GetResponse(Uri uri, HttpMethod method, HttpUtilityRequest request)
        {
            try {
                using (var messagehandler = new ProgressMessageHandler(new HttpClientHandler { UseCookies = false })) {
                    using (var client = new HttpClient(messagehandler)) {
                        // We want to create the request and send it in the same call.
                        var requestMessage = new HttpRequestMessage(method, uri);

                        if (request != null) {
                            if (request.Headers != null && request.Headers.Any()) {
                                foreach (var kvp in request.Headers) {
                                    client.DefaultRequestHeaders.TryAddWithoutValidation(kvp.Key, kvp.Value);
                                }
                            }
                            if (request?.Cookies?.Keys.Any() == true) {
                                var cookieString = "";
                                foreach (KeyValuePair<string, string> kvp in request.Cookies){
                                    cookieString += " " + kvp.Key + "=" + kvp.Value + ";";
                                }
                                cookieString = cookieString.Remove(0, 1);
                                cookieString = cookieString.Remove(cookieString.Length - 1, 1);
                                requestMessage.Headers.Add("Cookie", cookieString);
                            }
                        }
                        // Most HTTP client methods support CancellationToken so you always have the option to cancel the task.
                        return await client.SendAsync(requestMessage);
                    }
                }
            } catch (Exception ex) {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns a new client with no base address, so callers must pass absolute URIs. Each
        /// caller disposes it through a using block.
        /// </summary>
        private static HttpClient GetClient()
        {
            var client = new HttpClient();
            client.BaseAddress = null;
            client.DefaultRequestHeaders.Clear();
            return client;
        }
    }

    /// <summary>
    /// One query-string pair; Key is null for a segment that has no '='.
    /// </summary>
    public sealed class HttpValue
    {
        public HttpValue() { }

        public HttpValue(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }

    public sealed class HttpUtilityContentDisposition
    {
        public string FileName { get; set; }
        public string DispositionType { get; set; }
    }

    /// <summary>
    /// Stores pairs as an ordered list rather than a dictionary, so duplicate and null keys are
    /// kept. Lookups by key compare ordinally and ignore case.
    /// </summary>
    public class HttpValueCollection : System.Collections.ObjectModel.Collection<HttpValue>
    {
        public HttpValueCollection()
        { }

        public HttpValueCollection(string query)
            : this(query, true)
        { }

        public HttpValueCollection(string query, bool urlencoded)
        {
            if (!string.IsNullOrEmpty(query))
                FillFromString(query, urlencoded);
        }

        /// <summary>
        /// Gets or sets the first pair whose key matches. First throws InvalidOperationException
        /// when none does, so check ContainsKey first. With "a=1&amp;A=2", this["a"] returns "1".
        /// </summary>
        public string this[string key]
        {
            get { return this.First(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).Value; }
            set { this.First(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).Value = value; }
        }

        public void Add(string key, string value)
        {
            this.Add(new HttpValue(key, value));
        }

        public bool ContainsKey(string key)
        {
            return this.Any(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public string[] GetValues(string key)
        {
            return this.Where(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase))
                .Select(x => x.Value)
                .ToArray();
        }

        public void Remove(string key)
        {
            // ToList takes a snapshot first because removing from the collection while enumerating
            // it would throw.
            this.Where(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase))
                .ToList()
                .ForEach(x => this.Remove(x));
        }

        public override string ToString()
        {
            return ToString(true);
        }

        public virtual string ToString(bool urlencoded)
        {
            return ToString(urlencoded, null);
        }

        /// <summary>
        /// Keys are encoded with WebUtility.UrlEncode and values with Uri.EscapeDataString, so the
        /// pair ("a b", "c d") becomes "a+b=c%20d". excludeKeys is matched against the raw key
        /// before encoding.
        /// </summary>
        public virtual string ToString(bool urlencoded, System.Collections.IDictionary excludeKeys)
        {
            if (this.Count == 0) { return String.Empty; }

            var sb = new StringBuilder();

            foreach (var item in this)
            {
                string key = item.Key;

                if (excludeKeys != null && excludeKeys.Contains(key)) { continue; }

                string value = item.Value;

                if (urlencoded)
                {
                    key = System.Net.WebUtility.UrlEncode(key);
                }
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(key != null ? (key + "=") : string.Empty);

                if (!string.IsNullOrEmpty(value))
                {
                    if (urlencoded)
                    {
                        value = Uri.EscapeDataString(value);
                    }
                    sb.Append(value);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Walks the string once. The inner loop scans a segment up to the next '&amp;' or the end,
        /// noting only the first '=', and the outer loop's i++ steps past the '&amp;'. For example,
        /// "a=1&amp;b=x=y&amp;c" gives (a, 1), (b, x=y) and (null, c).
        /// </summary>
        private void FillFromString(string query, bool urlencoded)
        {
            int length = (query != null) ? query.Length : 0;
            for (int i = 0; i < length; i++)
            {
                int startIndex = i;
                int separatorIndex = -1;
                while (i < length)
                {
                    char ch = query[i];
                    if (ch == '=')
                    {
                        if (separatorIndex < 0)
                        {
                            separatorIndex = i;
                        }
                    }
                    else if (ch == '&')
                    {
                        break;
                    }
                    i++;
                }
                string name = null;
                string value = null;
                if (separatorIndex >= 0)
                {
                    name = query.Substring(startIndex, separatorIndex - startIndex);
                    value = query.Substring(separatorIndex + 1, (i - separatorIndex) - 1);
                }
                else
                {
                    value = query.Substring(startIndex, i - startIndex);
                }
                if (urlencoded)
                {
                    // Uri.UnescapeDataString decodes %XX sequences but leaves '+' unchanged, so
                    // "q=a+b" keeps the value "a+b".
                    this.Add(name != null ? Uri.UnescapeDataString(name) : null, Uri.UnescapeDataString(value));
                }
                else
                {
                    this.Add(name, value);
                }
                // When the last character is '&', no further segment follows, so an empty pair
                // records the trailing segment. For example, "a=1&" gives (a, 1) and (null, "").
                if ((i == (length - 1)) && (query[i] == '&'))
                {
                    this.Add(null, string.Empty);
                }
            }
        }
    }

}

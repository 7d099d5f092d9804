/*
 * Watches web view navigation in a shared-login app and keeps the current account in step with it.
 * A singleton receives page-requested and page-loaded notifications, each given as a string passed
 * through HttpUtility.GetUri or as a Uri. While the app is pristine, a request to the callback
 * path on the login host carries an account address in a query parameter. That address is cut down
 * to scheme and host and handed to AccountHandler. Once the app is no longer pristine, loading a
 * page on the callback host but outside the callback path clears the account and zeroes the badge.
 */
using System;
using Gartetro.Utils;
using Gartetro.Handler;

namespace Gartetro
{
    public sealed class ApplicationNavigation
    {
        #region "Singleton implementation"

        /// <summary>
        /// Filled on the first read of Instance and then kept. The private constructor leaves
        /// Instance as the only way to obtain one.
        /// </summary>
        private static ApplicationNavigation _instance;

        private ApplicationNavigation()
        {

        }

        public static ApplicationNavigation Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ApplicationNavigation();
                }
                return _instance;
            }
        }

        #endregion

        // FIELDS & PROPERTIES ------------------------------------------------
        public Uri PreviousUri { get; set; }

        // METHODS ------------------------------------------------------------
        public void OnPageRequested(string requestedUrl, bool saveAsPreviousUri = false)
        {
            OnPageRequested(HttpUtility.GetUri(requestedUrl), saveAsPreviousUri);
        }

        public void OnPageRequested(Uri requestedUri, bool saveAsPreviousUri = false)
        {
            ApplicationConfiguration config = GartetroApplication.Current.ConfigurationInfo;

            // Three conditions must all hold: shared app, still pristine, and the request on the
            // callback host. Otherwise only the PreviousUri step below runs.
            if (config.IsSharedApp && config.IsSharedAppPristine && requestedUri.Host == config.SharedCallbackUri.Host)
            {
                string requestedAbsolutePath = requestedUri.AbsolutePath.ToLower();
                // Both paths are lowercased so the prefix test ignores case. For example, a
                // request path of /Auth/Return/step matches a callback path of /auth/return.
                string callbackAbsolutePath = config.SharedCallbackUri.AbsolutePath.ToLower();

                if (WebViewNavigationUtility.IsGartetroLoginDomain(requestedUri) && requestedAbsolutePath.StartsWith(callbackAbsolutePath))
                {
                    string query = requestedUri.Query;

                    if (!string.IsNullOrWhiteSpace(query))
                    {
                        string paramName = config.SharedCallbackUriParam;
                        var queryString = HttpUtility.ParseQueryString(query);

                        if (queryString.ContainsKey(paramName))
                        {
                            Uri gartetroAccountUri = HttpUtility.GetUri(queryString[paramName]);
                            if (gartetroAccountUri != null)
                            {
                                gartetroAccountUri = new Uri(string.Format("{0}://{1}", gartetroAccountUri.Scheme, gartetroAccountUri.Host));
                                AccountHandler.UpdateAccountUri(gartetroAccountUri);
                            }
                        }
                    }
                }
            }

            // The save happens whether or not an account was captured above.
            if (saveAsPreviousUri)
            {
                this.PreviousUri = requestedUri;
            }
        }

        public void OnPageLoaded(string loadedUrl)
        {
            OnPageLoaded(HttpUtility.GetUri(loadedUrl));
        }

        public void OnPageLoaded(Uri loadedUri)
        {
            // Every loaded page becomes PreviousUri, overwriting any value saved by
            // OnPageRequested.
            this.PreviousUri = loadedUri;

            ApplicationConfiguration config = GartetroApplication.Current.ConfigurationInfo;

            // For 'pristine' Shared Logins, the Account is pointing to the Login also. It can't be cleared until a Gartetro Account is chosen.
            // For 'busy' Shared Logins, the Account points to some Gartetro Account domain and this needs to be cleared if that domain is ever left
            if (config.IsSharedApp && !config.IsSharedAppPristine)
            {
                if (config.SharedCallbackUri.Host == loadedUri.Host)
                {
                    string loadedAbsolutePath = loadedUri.AbsolutePath.ToLower();
                    string callbackAbsolutePath = config.SharedCallbackUri.AbsolutePath.ToLower();

                    // Leaving the callback path while staying on its host, such as loading
                    // /settings when the callback is /auth/return, drops the account and zeroes
                    // the badge. Pages on other hosts leave both untouched.
                    if (!loadedAbsolutePath.StartsWith(callbackAbsolutePath))
                    {
                        AccountHandler.UpdateAccountUri(null);
                        PushNotificationUtility.SetBadge(0);
                    }
                }
            }
            else if (config.IsSharedApp && config.IsSharedAppPristine)
            {
                // A pristine shared app zeroes the badge on every load, whatever the page.
                PushNotificationUtility.SetBadge(0);
            }
        }
    }
}

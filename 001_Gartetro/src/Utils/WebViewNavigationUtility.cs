/*
 * Classifies URLs for the app's WebView: whether a host is the configured app, a login or logout
 * page, a media or allowed external domain, and whether a requested URL stays in the WebView or
 * opens outside it. String overloads parse with HttpUtility.GetUri and pass the result to the Uri
 * overloads, which return false for null. The domain checks catch exceptions, report them to App
 * Center Crashes and return false. IsGartetroAppDomain, and each method calling it, reads
 * GartetroApplication.Current.ConfigurationInfo, so the application must be set up first.
 */
using System;
using System.Linq;
using Gartetro.Models;
using Microsoft.AppCenter.Crashes;

namespace Gartetro.Utils
{
    /// <summary>
    /// Values start at 1, so an unset default of 0 matches neither member.
    /// </summary>
    public enum WebViewNavigationType
    {
        Stay = 1, // Inside WebView
        External = 2 // SharedApp in device browser
    }

    public static class WebViewNavigationUtility
    {
        /// <summary>
        /// These are base domains of the form "name.tld". IsGartetroDomain compares only the last
        /// two labels of a host against this list.
        /// </summary>
        private static readonly string[] _gartetroDomains = { "gartetrodev.net", "gartetrotest.net", "gartetroapp.net" };
		/// <summary>
		/// Matched by IsHostInDomain, so a host counts if it equals an entry or ends in a dot plus
		/// it: "x.blob.core.windows.net" matches the first.
		/// </summary>
		private static readonly string[] _mediaDomains = { "blob.core.windows.net", "media.gartetroapp.net", "media.gartetrotest.net", "media.gartetrodev.net" };
		/// <summary>
		/// Also suffix-matched: "login.onmicrosoft.com" and "a.login.onmicrosoft.com" match,
		/// "xlogin.onmicrosoft.com" does not.
		/// </summary>
		private static readonly string[] _allowedExternalDomains = { "login.onmicrosoft.com", "sts.customer-one.example", "sts.customer-two.example" };
        private static readonly string[] _localIps = { "192.168.", "127.0.0.1" };
        public static readonly string[] AllowedSchemes = { "http", "https", "ftp", "ftps" };

        /// <summary>
        /// Matched as a substring of the query, so "?id=3&amp;external=true" forces external
        /// navigation.
        /// </summary>
        private const string ExternalLinkAttribute = "external=true";

        /// <summary>
        /// True for an app-domain URI whose lower-cased fragment contains "#/login", or for any
        /// host exactly "login." plus one of the base domains.
        /// </summary>
        public static bool IsLoginPage(Uri uri)
        {
            // Old standard method of signing out on iFrame
            return (uri.Fragment.ToLower().Contains("#/login") &&
                   IsGartetroAppDomain(uri)) ||
                   IsGartetroLoginDomain(uri); // New method of signing out
        }

		/// <summary>
		/// An unparsable URL gives null and therefore false.
		/// </summary>
		public static bool IsLogoutPage(string url)
		{
			Uri uri = HttpUtility.GetUri(url);
            return (uri != null && IsLogoutPage(uri));
		}

        public static bool IsLogoutPage(Uri uri)
        {
            return IsGartetroLoginDomain(uri) && uri.AbsolutePath.StartsWith("/account/logout");
        }

        /// <summary>
        /// Both branches need the configured app host. With the path and fragment lower-cased,
        /// "/startpage" with no fragment or "#/" is the start page; any path whose fragment ends in
        /// "#/" or contains "#/?", such as "/x#/?tab=2", is the home page.
        /// </summary>
        public static bool IsHomePage(Uri uri)
        {
            bool onAppDomain = IsGartetroAppDomain(uri);

            string path = uri.AbsolutePath.ToLower();
            string fragment = uri.Fragment.ToLower();

            bool onStartpage = onAppDomain &&
                               path.EndsWith("/startpage") &&
                               (string.IsNullOrWhiteSpace(fragment) || fragment.EndsWith("#/"));

            bool onHomepage = onAppDomain &&
                              (fragment.EndsWith("#/") || fragment.Contains("#/?"));

            return onStartpage || onHomepage;
        }

        /// <summary>
        /// Only an exact host match counts: "login.gartetrotest.net" is true,
        /// "eu.login.gartetrotest.net" is false.
        /// </summary>
        public static bool IsGartetroLoginDomain(Uri uri)
        {
            if (uri != null)
            {
                try
                {
                    foreach (string domain in _gartetroDomains)
                    {
                        if (uri.Host == $"login.{domain}")
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            }
            return false;
        }

		public static bool IsGartetroDomain(string url)
		{
			Uri uri = HttpUtility.GetUri(url);
            return IsGartetroDomain(uri);
		}

        public static bool IsGartetroDomain(Uri uri)
        {
            if (uri != null)
            {
                try
                {
                    string[] domainParts = uri.Host.Split('.');
                    // A host needs at least three labels, so a bare "gartetroapp.net" is never
                    // matched, while "x.gartetroapp.net" is.
                    if (domainParts.Length > 2)
                    {
                        string domain = $"{domainParts[domainParts.Length - 2]}.{domainParts.Last()}";
                        foreach (string gartetroDomain in _gartetroDomains)
                        {
                            if (domain == gartetroDomain)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            }
            return false;
        }

		public static bool IsGartetroAppDomain(string url)
		{
			Uri uri = HttpUtility.GetUri(url);
            return IsGartetroAppDomain(uri);
		}

        /// <summary>
        /// Checks run in order: a development app first accepts local IP hosts, a shared app
        /// rejects its default host, and otherwise the host must be a base-domain host equal to the
        /// configured Uri host. With a configured host "acme.gartetroapp.net",
        /// "other.gartetroapp.net" is false.
        /// </summary>
        public static bool IsGartetroAppDomain(Uri uri)
        {
            if (uri != null)
            {
                try
                {
                    if (GartetroApplication.Current.ConfigurationInfo.IsDevelopmentApp)
                    {
                        foreach (string ip in _localIps)
                        {
                            if (uri.Host.StartsWith(ip))
                            {
                                return true;
                            }
                        }
                    }

                    // This rejection comes before the domain test, so the shared default host is
                    // never the app domain, even when it is a base-domain host.
                    if (GartetroApplication.Current.ConfigurationInfo.IsSharedApp &&
                        GartetroApplication.Current.ConfigurationInfo.DefaultUri.Host == uri.Host)
                    {
                        return false;
                    }

                    if (IsGartetroDomain(uri))
                    {
                        return GartetroApplication.Current.ConfigurationInfo.Uri.Host == uri.Host;
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            }
            return false;
        }

		public static bool IsAllowedExternalDomain(string url)
		{
			Uri uri = HttpUtility.GetUri(url);
            return IsAllowedExternalDomain(uri);
		}

		/// <summary>
		/// Stops at the first list entry that IsHostInDomain matches.
		/// </summary>
		public static bool IsAllowedExternalDomain(Uri uri)
		{
			if (uri != null)
			{
                try
                {
                    foreach (string domain in _allowedExternalDomains)
                    {
                        if (IsHostInDomain(uri.Host, domain))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            }
            return false;
		}

		public static bool IsMediaDomain(Uri uri)
		{
			if (uri != null)
			{
                try 
                {
                    foreach (string domain in _mediaDomains)
                    {
                        if (IsHostInDomain(uri.Host, domain))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
			}
			return false;
		}

        public static bool IsUriEqual(Uri a, Uri b)
        {
            return a != null && b != null && a.Host == b.Host && a.PathAndQuery.ToLower() == b.PathAndQuery.ToLower();
        }

        /// <summary>
        /// Only the host is compared: a change of scheme, port or path alone gives false, as does a
        /// null argument.
        /// </summary>
        public static bool IsNavigationDomainChange(Uri previousUri, Uri targetUri)
        {
            if (previousUri != null && targetUri != null)
            {
                try
                {
                    if (previousUri.Host != targetUri.Host)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }
            }

            return false;
        }

        /// <summary>
        /// True only when moving from a non-app host to the app host; both URIs must be non-null.
        /// </summary>
        public static bool IsNavigationToApp(Uri previousUri, Uri targetUri)
        {
            return previousUri != null &&
                   targetUri != null &&
                   !IsGartetroAppDomain(previousUri) &&
                   IsGartetroAppDomain(targetUri);
        }
        
        public static bool IsNavigationAwayFromApp(Uri previousUri, Uri targetUri)
        {
            return previousUri != null &&
                   targetUri != null &&
                   IsGartetroAppDomain(previousUri) &&
                   !IsGartetroAppDomain(targetUri);
        }

        /// <summary>
        /// targetUri must not be null, since its path is read before any check. Root means an empty
        /// or "/" path on the app host; query and fragment are ignored.
        /// </summary>
        public static bool IsAppRootNavigation(Uri targetUri)
        {
            string absolutePath = targetUri.AbsolutePath;
            return IsGartetroAppDomain(targetUri) && (absolutePath == "" || absolutePath == "/");
        }

        public static bool BackNavigationAllowed(bool canGoBack, string currentUrl, string previousUrl)
        {
            bool isLoginDomain = false;
            bool isHomePage = false;
            if (canGoBack)
            {
                Uri currentUri = HttpUtility.GetUri(currentUrl);
                if (currentUri != null)
                {
                    isHomePage = WebViewNavigationUtility.IsHomePage(currentUri);
                    if (!isHomePage)
                    {
                        // We dont want to navigate back to the "login domain" (happens in iOS)
                        isLoginDomain = WebViewNavigationUtility.IsLoginPage(currentUri);

                        // Was host changed to login domain before this navigation?
                        if (!isLoginDomain)
                        {
                            Uri previousUri = HttpUtility.GetUri(previousUrl);
                            if (previousUri != null &&
                                previousUri.Host != currentUri.Host &&
                                !isLoginDomain &&
                                IsLoginPage(previousUri))
                            {
                                isLoginDomain = true;
                            }
                        }
                    }
                }
            }

            return canGoBack && !isHomePage && !isLoginDomain;
        }

		/// <summary>
		/// Determines where the native wrapper should navigate to when a request from the webview is initiated
		/// </summary>
		/// <param name="requestUrl">Request url from WebView</param>
		/// <param name="currentUrl">The last page requested in WebView</param>
		/// <param name="isUserAction">Based on user action</param>
		/// <param name="parentDomain">The app's parent domain</param>
		/// <returns>Navigation flags</returns>
        public static WebViewNavigationType GetNavigationType(string requestUrl, string currentUrl, bool? isUserAction, string parentDomain)
		{
            // requestUrl must parse, since the scheme of the result is read without a null check.
            // The rules run in order and the first match wins, so an "external=true" query
            // overrides every Stay rule below it.
            Uri requestUri = HttpUtility.GetUri(requestUrl);

            // If scheme if not supported, open it externally
            if (!AllowedSchemes.Contains(requestUri.Scheme))
            {
                return WebViewNavigationType.External;
            }

            // Url has a query with "external=true" - ignore everything and override navigation
            string query = requestUri.Query;
            if (!string.IsNullOrWhiteSpace(query) && query.Contains(ExternalLinkAttribute))
			{
				return WebViewNavigationType.External;
			}

			// Url navigation is NOT user based - ignore anything else and keep navigation in WebView
            if (isUserAction.HasValue && !isUserAction.Value)
			{
				return WebViewNavigationType.Stay;
			}

			// No parent domain set
			if (string.IsNullOrWhiteSpace(parentDomain))
			{
				return WebViewNavigationType.Stay;
			}

            // Ajax calls
            Uri currentUri = HttpUtility.GetUri(currentUrl);
            // A request to the current page's host stays. If currentUrl does not parse, the null
            // host never equals the request host and the checks below decide.
            if (currentUri?.Host == requestUri.Host)
            {
                return WebViewNavigationType.Stay;
            }

            // Gartetro link, tel, mail, sms etc.
            if (requestUri.Host == null ||
				IsHostInDomain(requestUri.Host, parentDomain) ||
                IsGartetroDomain(requestUri) ||
				IsAllowedExternalDomain(requestUri))
			{
				return WebViewNavigationType.Stay;
			}

			// Anything else
			return WebViewNavigationType.External;
		}

        /// <summary>
        /// Surrounding spaces and leading dots are trimmed from domain; the host must then equal it
        /// or end with "." plus it, ignoring case. With ".example.com", "A.example.com" is true and
        /// "badexample.com" false; an empty host or blank domain gives false.
        /// </summary>
        private static bool IsHostInDomain(string host, string domain)
        {
            if (string.IsNullOrEmpty(host) || string.IsNullOrWhiteSpace(domain))
            {
                return false;
            }

            string baseDomain = domain.Trim().TrimStart('.');
            return string.Equals(host, baseDomain, StringComparison.OrdinalIgnoreCase) ||
                   host.EndsWith("." + baseDomain, StringComparison.OrdinalIgnoreCase);
        }
    }
}

/*
 * Holds the settings one app build runs with: display options, the start Uri and its default, the
 * API domain, and the callback Uri, query parameter, tokens and status bar look used by
 * shared-login apps. Whether the app counts as shared, and whether it is still pristine, is worked
 * out from these fields rather than stored.
 */
using System;
using Xamarin.Forms;

namespace Gartetro
{
    public class ApplicationConfiguration
    {
        // Default properties
        public string DisplayedName;
        public string DisplayLanguage;
        public bool ShowLoadingMessage;
        public bool ShowVersionNumber;
        public bool ShowPoweredBy;
        public bool IsDevelopmentApp;
        public Uri Uri;
        public Uri DefaultUri;
        public Uri ApiDomain;

        // Properties specific to Shared Login / 'IsEnterpriseApp' apps only
        public Uri SharedCallbackUri;
        public string SharedCallbackUriParam;
        public Guid? AccountToken;
        public Guid? AppToken;
        public string FirebaseProjectId;
        public LaunchIndicatorStyle LaunchIndicatorStyle;
        public Color StatusBarBackgroundColor;
        public StatusBarContentStyle StatusBarContentStyle;

        /// <summary>
        /// Shared mode depends only on a callback Uri being set. When it is null,
        /// SharedCallbackUriParam and the other shared fields have no effect here.
        /// </summary>
        public bool IsSharedApp { get => SharedCallbackUri != null; }
        /// <summary>
        /// Pristine means Uri still equals DefaultUri under Uri's == operator.
        /// ApplicationNavigation uses this to choose between capturing an account from the callback
        /// and clearing one.
        /// </summary>
        public bool IsSharedAppPristine { get => Uri == DefaultUri;  }

        public bool IsEnterprise { get; set; }

        public bool FacebookSharingEnabled { get; set; }
    }
}

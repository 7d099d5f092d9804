/*
 * Hosts a web view in a Xamarin.Forms page and keeps the status bar colors in step with whether
 * web content is loaded and shown. The constructor takes default colors and flags from the view
 * model and application configuration, then subscribes to application events for status bar color
 * changes and web view toggling, and to the web view's content load and unload events. Requested
 * colors are remembered in the CurrentStatusbar properties and applied only while content is
 * present; otherwise the constructor-time defaults are applied. SetStatusBarColors does the
 * applying on the main thread, and the back button walks web history before leaving the page.
 */
#pragma warning disable 1591

namespace Gartetro {
    using System;
    using Gartetro.Utils;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class WebPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Created in the constructor and also used as the page's BindingContext, so XAML bindings
        /// resolve against it.
        /// </summary>
        private WebViewModel viewModel;
        
        /// <summary>
        /// Snapshot of the starting colors, applied again whenever content unloads or the web view
        /// is hidden.
        /// </summary>
        private Color _defaultStatusBarBackground;
        
        private Color _defaultStatusBarText;
        
        /// <summary>
        /// Last colors received through OnStatusBarColorChange, kept even when they cannot be shown
        /// yet so a later load or toggle can apply them.
        /// </summary>
        public Color CurrentStatusbarBackground { get; private set; }

        public Color CurrentStatusbarText { get; private set; }

        public WebPage() {

            this.InitializeComponent();

            // Overrides the bindable default of false, so the web view starts visible with no
            // loader.
            IsWebviewVisible = true;
            IsPageLoading = false;

            viewModel = new WebViewModel();
            BindingContext = viewModel;

            ApplicationConfiguration configuration = GartetroApplication.Current.ConfigurationInfo;

            StatusBarBackground = viewModel.StatusBarAreaColor;
            ShowPoweredBy = configuration.ShowPoweredBy;

            // Read after StatusBarBackground was assigned, so the default background equals the
            // view model's StatusBarAreaColor.
            _defaultStatusBarBackground = StatusBarBackground;
            _defaultStatusBarText = configuration.StatusBarContentStyle.GetColorFromStatusBarContentStyle();

            CurrentStatusbarBackground = _defaultStatusBarBackground;
            CurrentStatusbarText = _defaultStatusBarText;

            // Produces "version (build)", for example "1.4 (27)"; when disabled VersionNumber
            // stays null.
            if (configuration.ShowVersionNumber) {
                VersionNumber = $"{(global::Gartetro.Utils.AppUtility.AppInfo.AppVersion)} ({(global::Gartetro.Utils.AppUtility.AppInfo.AppBuild)})";
            }

            global::Gartetro.Core.ApplicationEvents applicationEvents = GartetroApplication.Current.ApplicationEvents;
            applicationEvents.OnStatusBarColorChange += OnStatusBarColorChange;
            applicationEvents.OnWebviewToggle += OnWebviewToggle;

            WebView.ContentIsLoaded += OnContentIsLoaded;
            WebView.ContentIsUnloaded += OnContentIsUnloaded;
            
        }
        
        public Thickness SafeAreaPadding {
            get {
                return ((Thickness)(GetValue(SafeAreaPaddingProperty)));
            }
            set {
                SetValue(SafeAreaPaddingProperty, value);
            }
        }
        
        public Color StatusBarBackground {
            get {
                return ((Color)(GetValue(StatusBarBackgroundProperty)));
            }
            set {
                SetValue(StatusBarBackgroundProperty, value);
            }
        }
        
        public bool IsWebviewVisible {
            get {
                return ((bool)(GetValue(IsWebviewVisibleProperty)));
            }
            set {
                SetValue(IsWebviewVisibleProperty, value);
            }
        }
        
        public bool ShowPoweredBy {
            get {
                return ((bool)(GetValue(ShowPoweredByProperty)));
            }
            set {
                SetValue(ShowPoweredByProperty, value);
            }
        }
        
        public bool IsPageLoading {
            get {
                return ((bool)(GetValue(IsPageLoadingProperty)));
            }
            set {
                SetValue(IsPageLoadingProperty, value);
            }
        }
        
        public string PageMessage {
            get {
                return ((string)(GetValue(PageMessageProperty)));
            }
            set {
                SetValue(PageMessageProperty, value);
            }
        }
        
        public string VersionNumber {
            get {
                return ((string)(GetValue(VersionNumberProperty)));
            }
            set {
                SetValue(VersionNumberProperty, value);
            }
        }

        /// <summary>
        /// Returning true consumes the press while the web view has history; only with no history
        /// does the page fall back to the default behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed() {
            if (WebView.CanGoBack()) {
                this.WebView.GoBack();
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private void OnReload(object sender, EventArgs args) {
            WebView.Reload();
        }

        public void OnStatusBarColorChange(object sender, global::Gartetro.Models.JavascriptModels.StatusBarColorsModel model) {
            // Unparseable or missing hex values fall back to Transparent, which SetStatusBarColors
            // treats as the configured background.
            Color colorBackground = model.Background.GetColorFromHex(Color.Transparent);
            Color colorText = model.Text.GetColorFromHex(Color.Transparent);

            CurrentStatusbarBackground = colorBackground;
            CurrentStatusbarText = colorText;

            // Without loaded content the colors are only stored; OnContentIsLoaded or
            // OnWebviewToggle applies them later. Visibility is not checked here.
            if (WebView != null && WebView.HasContent) {
                SetStatusBarColors(colorBackground, colorText);
            }
        }

        public void OnWebviewToggle(object sender, global::Gartetro.Core.ApplicationWebviewToggle toggleEvent) {
            // Runs on the main thread because these bindable properties drive bound UI.
            Device.BeginInvokeOnMainThread(() => {
                IsWebviewVisible = toggleEvent.Enable;
                // A hidden web view shows the event's message and optional loader; showing it
                // again clears both.
                if (!IsWebviewVisible) {
                    PageMessage = toggleEvent.Message;
                    IsPageLoading = toggleEvent.ShowLoader;
                } else {
                    PageMessage = null;
                    IsPageLoading = false;
                }
                // If WebView is null the null-conditional yields null, not true, so the defaults
                // are applied.
                if (IsWebviewVisible && WebView?.HasContent == true) {
                    SetStatusBarColors(CurrentStatusbarBackground, CurrentStatusbarText);
                } else {
                    SetStatusBarColors(_defaultStatusBarBackground, _defaultStatusBarText);
                }
            });
        }

        private void OnContentIsLoaded(object sender, EventArgs args) {
            // A hidden web view keeps the defaults; the stored colors wait for OnWebviewToggle to
            // show it.
            if (IsWebviewVisible) {
                SetStatusBarColors(CurrentStatusbarBackground, CurrentStatusbarText);
            }
        }

        private void OnContentIsUnloaded(object sender, EventArgs args) {
            SetStatusBarColors(_defaultStatusBarBackground, _defaultStatusBarText);
        }

        private void SetStatusBarColors(Color background, Color text) {
            Device.BeginInvokeOnMainThread(() => {
                // Transparent stands for "no color": the page area gets the configured
                // StatusBarBackgroundColor, while the original transparent value is still passed
                // to SetStatusBarBackground below.
                if (background == Color.Transparent) {
                    StatusBarBackground = GartetroApplication.Current.ConfigurationInfo.StatusBarBackgroundColor;
                } else {
                    StatusBarBackground = background;
                }
                background.SetStatusBarBackground(GartetroApplication.Current.ConfigurationInfo);
                text.SetStatusBarText(GartetroApplication.Current.ConfigurationInfo);
            });
        }
        
        public static readonly BindableProperty SafeAreaPaddingProperty = BindableProperty.Create("SafeAreaPadding", typeof(Thickness), typeof(WebPage), default(Thickness));
        
        public static readonly BindableProperty StatusBarBackgroundProperty = BindableProperty.Create("StatusBarBackground", typeof(Color), typeof(WebPage), default(Color));
        
        /// <summary>
        /// The default false is replaced with true in the constructor.
        /// </summary>
        public static readonly BindableProperty IsWebviewVisibleProperty = BindableProperty.Create("IsWebviewVisible", typeof(bool), typeof(WebPage), false);
        
        public static readonly BindableProperty ShowPoweredByProperty = BindableProperty.Create("ShowPoweredBy", typeof(bool), typeof(WebPage), false);
        
        public static readonly BindableProperty IsPageLoadingProperty = BindableProperty.Create("IsPageLoading", typeof(bool), typeof(WebPage), false);
        
        public static readonly BindableProperty PageMessageProperty = BindableProperty.Create("PageMessage", typeof(string), typeof(WebPage), null);
        
        public static readonly BindableProperty VersionNumberProperty = BindableProperty.Create("VersionNumber", typeof(string), typeof(WebPage), null);
    }
}
#pragma warning restore 1591

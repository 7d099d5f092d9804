/*
 * Builds the start-up values for the main web view from the application configuration. These are
 * the start Uri with a trailing slash, its host as the parent domain, the status bar colour, and a
 * loading indicator colour taken from the launch style.
 */
using System;
using Xamarin.Forms;
using Gartetro;

namespace Gartetro
{
    public class WebViewModel : BaseViewModel
    {
        public WebViewModel()
        {
            ApplicationConfiguration config = GartetroApplication.Current.ConfigurationInfo;

            Uri = config.Uri;

            // Ensure the launched Uri has a trailing '/'
            string uriString = Uri.ToString();
            if (uriString.Substring(uriString.Length - 1) != "/")
            {
                uriString += "/";
                Uri = new Uri(uriString);
            }
            
            // The host is read after the slash step; adding the slash never changes it.
            ParentDomain = Uri.Host;

            StatusBarAreaColor = config.StatusBarBackgroundColor;
            LoadingIndicatorColor = this.InterpretLoadingIndicatorStyle(config.LaunchIndicatorStyle);
        }

        public string ParentDomain { get; }

        public Uri Uri { get; }

        public Color StatusBarAreaColor { get; }

        public Color LoadingIndicatorColor { get; }
        public Color ErrorTextColor { get { return Color.OrangeRed; } }


        private Color InterpretLoadingIndicatorStyle(LaunchIndicatorStyle style)
        {
            switch (style)
            {
                case LaunchIndicatorStyle.Light:
                    return Color.White;
                case LaunchIndicatorStyle.Dark:
                    return Color.Black;
                default:
                    // Any LaunchIndicatorStyle other than Light or Dark throws here, which makes
                    // construction of the view model fail.
                    throw new ArgumentOutOfRangeException(nameof(style), "The argument must be one of LaunchIndicatorStyle values");
            }
        }
    }
}

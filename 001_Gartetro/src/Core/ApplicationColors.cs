using Xamarin.Forms;
using Gartetro.Utils;

namespace Gartetro.Core
{
    /// <summary>
    /// Helper class for quick access to commonly used application colors
    /// </summary>
    public class ApplicationColors
    {
        public Color StatusBarBackgroundColor { get; set; }

        public Color StatusBarTextColor { get; set; }

        /// <summary>
        /// The text colour comes from the content style: Light or Dark maps to a colour through
        /// ColorUtility.
        /// </summary>
        public ApplicationColors(ApplicationConfiguration config)
        {
            StatusBarBackgroundColor = config.StatusBarBackgroundColor;
            StatusBarTextColor = ColorUtility.GetColorFromStatusBarContentStyle(config.StatusBarContentStyle);
        }
    }
}

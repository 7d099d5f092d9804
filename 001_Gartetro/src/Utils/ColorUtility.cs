/*
 * Converts between hex strings and Xamarin.Forms colours and maps status bar content styles to
 * text colours. It also applies status bar colours through the platform IAppVisuals service and
 * records the applied colour in GartetroApplication.Current.ApplicationColors. The text colour
 * that SetStatusBarText records comes from the colour's luminosity, not from the platform.
 */
using Microsoft.AppCenter.Crashes;
using Gartetro.Core.Interfaces;
using Xamarin.Forms;

namespace Gartetro.Utils
{
    public static class ColorUtility
    {
        /// <summary>
        /// Returns defaultColor for null or blank input, any length other than 3, 6 or 8 digits, or a
        /// parse failure.
        /// </summary>
        public static Color GetColorFromHex(this string hexColor, Color defaultColor)
        {
            if (!string.IsNullOrWhiteSpace(hexColor))
            {
                try
                {
                    // Spaces are removed before the length checks, so "# 1 2 3" is handled as
                    // "123".
                    hexColor = hexColor.Replace(" ", "");

                    if (hexColor.StartsWith("#"))
                    {
                        hexColor = hexColor.Substring(1);
                    }

                    if (hexColor.Length == 3)
                    {
                        // Three digits are doubled one channel at a time: "1a3" becomes "11aa33".
                        hexColor = string.Format("{0}{0}{1}{1}{2}{2}", hexColor[0], hexColor[1], hexColor[2]);
                    }

                    // Six digits are RGB, eight are ARGB. Sample: "FF123456" is opaque 123456.
                    if (hexColor.Length == 6 || hexColor.Length == 8)
                    {
                        return Color.FromHex(hexColor);
                    }
                }
                catch { } // Color.FromHex fails if invalid hex string given ... so just swallow it
            }

            return defaultColor;
        }

        public static string GetHexFromColor(Color color)
        {
            // Each channel in the range 0..1 is scaled to 0..255 and truncated. The output is
            // #AARRGGBB with alpha first, so opaque red gives "#FFFF0000".
            int red = (int)(color.R * 255);
            int green = (int)(color.G * 255);
            int blue = (int)(color.B * 255);
            int alpha = (int)(color.A * 255);

            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", alpha, red, green, blue);
        }

        public static Color GetColorFromStatusBarContentStyle(this StatusBarContentStyle statusBarContentStyle)
        {
            switch (statusBarContentStyle)
            {
                // Default and Light both map to white text.
                case StatusBarContentStyle.Default:
                case StatusBarContentStyle.Light:

                    return Color.White;
                case StatusBarContentStyle.Dark:

                    return Color.Black;
                default:

                    return Color.White;
            }
        }

        public static void SetStatusBarBackground(this Color color, ApplicationConfiguration config)
        {
            // If the platform call throws, the error goes to App Center Crashes and the next line
            // is skipped. StatusBarBackgroundColor then keeps its old value.
            try
            {
                DependencyService.Get<IAppVisuals>().SetStatusBarBackground(color, config);
                GartetroApplication.Current.ApplicationColors.StatusBarBackgroundColor = color;
            }
            catch (System.Exception ex) { Crashes.TrackError(ex); }
        }

        public static void SetStatusBarText(this Color color, ApplicationConfiguration config)
        {
            // Unlike SetStatusBarBackground, this method does not catch exceptions, so they reach
            // the caller.
            DependencyService.Get<IAppVisuals>().SetStatusBarText(color, config);
            var statusBarContentStyle = GetStatusBarContentStyle(color, config.StatusBarContentStyle);
            GartetroApplication.Current.ApplicationColors.StatusBarTextColor = statusBarContentStyle == StatusBarContentStyle.Dark ? Color.Black : Color.White;
        }

        public static StatusBarContentStyle GetStatusBarContentStyle(Color color, StatusBarContentStyle defaultStyle)
        {
            // A transparent colour returns the given default style unchanged.
            if (color == Color.Transparent)
            {
                return defaultStyle;
            }

            // Luminosity at or below 0.5 gives Dark, and above 0.5 gives Light. A colour at
            // exactly 0.5 counts as Dark.
            if (color.Luminosity <= 0.5)
            {
                return StatusBarContentStyle.Dark;
            }

            return StatusBarContentStyle.Light;
        }
    }
}

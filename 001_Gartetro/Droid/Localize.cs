using System.Globalization;
using System.Threading;
using Gartetro.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(Gartetro.Droid.Localize))]

namespace Gartetro.Droid
{
    /// <summary>
    /// Maps the device's Java locale to a .NET culture, falling back to the language alone and
    /// then to English when .NET does not know the combination.
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            Java.Util.Locale locale = Java.Util.Locale.Default;
            foreach (string name in new[] { $"{locale.Language}-{locale.Country}", locale.Language })
            {
                try
                {
                    return new CultureInfo(name);
                }
                catch (CultureNotFoundException) { }
            }
            return new CultureInfo("en");
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}

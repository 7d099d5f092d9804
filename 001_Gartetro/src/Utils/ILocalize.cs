/*
 * Declares platform hooks that read the current culture and set the app's locale.
 */
using System.Globalization;

namespace Gartetro.Utils
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}

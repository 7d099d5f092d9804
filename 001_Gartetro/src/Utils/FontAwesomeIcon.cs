/*
 * Provides the solid icon font family name and the Times glyph as an XML numeric character
 * reference.
 */
namespace Gartetro.Utils
{
    public static class FontAwesomeIcon
    {
        public static string FontFamilySolid { get { return "FontAwesomeSolid"; } }
        public static string Times { get { return "&#xf00d;"; } }
    }
}

/*
 * Enums for status bar content style and launch indicator style.
 */
namespace Gartetro
{
    public enum StatusBarContentStyle
    {
        Light,
        Dark,
        Default
    }

    public enum LaunchIndicatorStyle
    {
        Light,
        Dark
    }
}

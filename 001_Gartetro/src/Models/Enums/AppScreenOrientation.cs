/*
 * Allowed screen orientations; values start at 1, so a default of 0 matches no member.
 */
namespace Gartetro.Models.Enums
{
    public enum AppScreenOrientation
    {
        Undefined = 1,
        All = 2,
        Portrait = 3,
        Landscape = 4,
    }
}

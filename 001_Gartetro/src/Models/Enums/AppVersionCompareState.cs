/*
 * Result of a version comparison; values start at 1, so a default of 0 matches no member.
 */
namespace Gartetro.Models.Enums
{
    public enum AppVersionCompareState
    {
        Same = 1,
        Ahead = 2,
        Behind = 3
    }
}

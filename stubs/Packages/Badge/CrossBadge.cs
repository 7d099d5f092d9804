// Stand-in for Xam.Plugin.Badge (not served by any registry here): holds the launcher's badge
// count, as the device's launcher would show it.
using System;

namespace Plugin.Badge
{
    public static class CrossBadge
    {
        static readonly Lazy<LauncherBadge> implementation = new Lazy<LauncherBadge>(() => new LauncherBadge());

        public static LauncherBadge Current => implementation.Value;
    }

    public class LauncherBadge
    {
        /// <summary>
        /// The number the launcher shows on the app icon; 0 shows none.
        /// </summary>
        public int Count { get; private set; }

        public void SetBadge(int badgeNumber)
        {
            Count = badgeNumber;
        }

        public void ClearBadge()
        {
            Count = 0;
        }
    }
}

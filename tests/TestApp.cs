using System;
using System.IO;
using AndroidHost;
using Plugin.Badge;

namespace Gartetro.Tests
{
    /// <summary>
    /// Installs the app on a fresh device stand-in, with empty settings and badge, as the start
    /// does.
    /// </summary>
    public static class TestApp
    {
        public static Launcher Install(string assetsDirectory = null)
        {
            File.Delete(Path.Combine(AppContext.BaseDirectory, "Settings.json"));
            CrossBadge.Current.ClearBadge();
            return new Launcher(assetsDirectory);
        }

        public static Launcher Launch(string link = null, string assetsDirectory = null)
        {
            Launcher launcher = Install(assetsDirectory);
            launcher.Launch(link);
            return launcher;
        }
    }
}

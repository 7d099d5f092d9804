// Stand-in for Microsoft.AppCenter.Crashes (not served by any registry here): the crash service
// can't be had, so a tracked error is written to standard error.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Reports a handled exception. Here it goes to standard error instead of App Center.
        /// </summary>
        public static void TrackError(Exception exception)
        {
            Console.Error.WriteLine($"[Crashes] {exception?.GetType().Name}: {exception?.Message}");
        }
    }
}

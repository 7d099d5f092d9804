/*
 * Holds string constants for event names and event parameter keys; each value equals its
 * constant's name, so callers avoid repeating string literals.
 */
namespace Gartetro.Core
{
    public static class Event
    {
        public const string Launch = "Launch";
        public const string Logout = "Logout";
        public const string Login = "Login";
        public const string LoginError = "LoginError";
        public const string UrlNavigated = "UrlNavigated";
    }

    public static class Parameters
    {
        public const string Area = "Area";
        public const string Number = "Number";
        public const string Label = "Label";
        public const string ScreenName = "ScreenName";
    }
}

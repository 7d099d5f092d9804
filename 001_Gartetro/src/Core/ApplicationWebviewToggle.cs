/*
 * Carries the enable flag, message and loader flag passed with OnWebviewToggle.
 */
namespace Gartetro.Core
{
    public class ApplicationWebviewToggle
    {
        public bool Enable { get; set; }
        public string Message { get; set; }
        public bool ShowLoader { get; set; }
    }
}

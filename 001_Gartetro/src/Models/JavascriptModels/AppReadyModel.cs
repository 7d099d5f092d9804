/*
 * Payload that holds the status bar colours as a nested model.
 */
namespace Gartetro.Models.JavascriptModels
{
    public class AppReadyModel
    {
        public StatusBarColorsModel StatusBar { get; set; }
    }
}

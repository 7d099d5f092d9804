using Xamarin.Forms;

namespace Gartetro.Utils
{
    /// <summary>
    /// Page that can accompany a file download. Every caller passes null for it today.
    /// </summary>
    public class DownloadPopupPage : ContentPage
    {
    }
}

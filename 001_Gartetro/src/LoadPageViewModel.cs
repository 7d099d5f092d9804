/*
 * View model for a loading page that copies the current WebPage's status bar text and background
 * colours once, at construction. MainPage must be a WebPage, or the cast throws.
 */
using Xamarin.Forms;
using Gartetro;

namespace Gartetro
{
    public class LoadPageViewModel : BaseViewModel
    {
        public LoadPageViewModel()
        {
            WebPage webPage = (WebPage)GartetroApplication.Current.MainPage;
            this.LoadingColor = webPage.CurrentStatusbarText;
            this.BackgroundColor = webPage.CurrentStatusbarBackground;
        }

        public Color LoadingColor { get; }
        public Color BackgroundColor { get; }
    }
}

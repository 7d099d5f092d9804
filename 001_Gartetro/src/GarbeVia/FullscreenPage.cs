/*
 * Modal page that hosts a view shown full screen by FastWebView's default command. While visible
 * it allows every screen orientation, and when it disappears it sets the orientation back to
 * Undefined.
 */
using Gartetro;
using Gartetro.Models.Enums;
using Xamarin.Forms;

namespace GarbeVia
{
    public class FullscreenPage : ContentPage
    {
        public FullscreenPage(View content)
        {
            this.Content = content;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GartetroApplication.Current.ApplicationEvents.ChangeAllowedScreenOrientation(AppScreenOrientation.All);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GartetroApplication.Current.ApplicationEvents.ChangeAllowedScreenOrientation(AppScreenOrientation.Undefined);
        }
    }
}

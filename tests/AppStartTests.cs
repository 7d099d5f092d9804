/*
 * Starts the app through TestApp and checks its start-up behaviour: the first address and the
 * version label, deep links given at launch, the locale fallback, the maintenance overlay, the
 * barcode scanner page, the secure device token and version comparison. Most checks read the text
 * that Launcher.Screen builds after a Run command has let queued main-thread work finish. Some
 * call the app's utilities directly once the app is up.
 */
using System;
using System.Globalization;
using System.Linq;
using Gartetro.Handler;
using Gartetro.Models.Enums;
using Gartetro.Resources;
using Gartetro.Utils;
using Gartetro.XamlExtensions;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace Gartetro.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void LaunchShowsTheWebPageAtTheConfiguredAddressWithTheManifestVersion()
        {
            var launcher = TestApp.Launch();

            // "screen" changes nothing. It only lets pending main-looper work run before the
            // screen text is built.
            string screen = launcher.Run("screen");

            Assert.Contains("web view: https://sample-store.gartetroapp.net/", screen);
            // The version line is printed only while the loading panel or the error panel is up,
            // so this passes only if the page is still in one of them.
            Assert.Contains("label: 1.0.0 (1)", screen);

            // Setting the view to loading with no content adds the single "loading: " line;
            // Substring(9) removes that nine-character prefix, leaving the message, which must be
            // one of the localised loading messages.
            launcher.WebView.SetIsLoading(true);
            string message = launcher.Screen().Split('\n').Single(l => l.StartsWith("loading: ")).Substring(9);
            Assert.Contains(message, LocaleUtility.GetListValue(AppResources.LOADING_MESSAGES));
            Assert.Contains("label: Powered by Gartetro", launcher.Screen());
        }

        [Fact]
        public void StartupDeepLinkIsTheFirstAddressOnlyOnTheAppDomain()
        {
            // A launch link on the app's own host becomes the first address. A later "link"
            // command sends a view intent to the same activity, which moves the web view. A link
            // on another host is not followed, and the configured start address loads instead.
            var launcher = TestApp.Launch("https://sample-store.gartetroapp.net/orders/7");
            Assert.Equal("https://sample-store.gartetroapp.net/orders/7", launcher.NativeWebView.Url);

            launcher.Run("link https://sample-store.gartetroapp.net/cart");
            Assert.Equal("https://sample-store.gartetroapp.net/cart", launcher.NativeWebView.Url);

            launcher = TestApp.Launch("https://elsewhere.example/orders/7");
            Assert.Equal("https://sample-store.gartetroapp.net/", launcher.NativeWebView.Url);
        }

        [Fact]
        public void LocaleFallsBackToTheConfiguredLanguage()
        {
            var launcher = TestApp.Install();
            // The locale is set after install and before launch, so that start-up reads it.
            launcher.Device.Locale = new Java.Util.Locale("de", "DE");
            launcher.Launch();

            // de-DE falls back to English. A known key then translates to its English text, and an
            // unknown key comes back unchanged.
            Assert.Equal("en", AppResources.Culture.Name);
            Assert.Equal("Cancel", new TranslateExtension { Text = "BARCODE_CANCEL" }.ProvideValue(null));
            Assert.Equal("NO_SUCH_KEY", new TranslateExtension { Text = "NO_SUCH_KEY" }.ProvideValue(null));

            launcher = TestApp.Install();
            launcher.Device.Locale = new Java.Util.Locale("da", "DK");
            launcher.Launch();
            // da-DK keeps its full culture name, and it also becomes the current UI culture.
            Assert.Equal("da-DK", AppResources.Culture.Name);
            Assert.Equal("da-DK", CultureInfo.CurrentUICulture.Name);
        }

        [Fact]
        public void MaintenanceOverlaySwitchesInAndOut()
        {
            var launcher = TestApp.Launch();

            // The arguments hide the web view, set the page message and mark the page as loading,
            // which gives the "(loading)" suffix. A hidden web view counts as the loading panel,
            // so the powered-by label shows too.
            GartetroApplication.Current.ApplicationEvents.ToogleWebview(false, "Down for maintenance", true);
            string overlay = launcher.Run("screen");
            Assert.Contains("maintenance: Down for maintenance (loading)", overlay);
            Assert.Contains("label: Powered by Gartetro", overlay);

            GartetroApplication.Current.ApplicationEvents.ToogleWebview(true, null, false);
            string screen = launcher.Run("screen");
            Assert.DoesNotContain("maintenance", screen);
            Assert.Contains("web view:", screen);
        }

        [Fact]
        public void ScannerDecodesAnAllowedFormatAndCancelCloses()
        {
            var launcher = TestApp.Launch();
            // A modal is pushed first so the test can check that closing the scanner pops only the
            // scanner's own modal.
            var callerModal = new ContentPage();
            launcher.Page.Navigation.PushModalAsync(callerModal);
            // Only Code 128 is allowed, so the QR frame below decodes to null.
            var scanner = ScannerUtility.CreateBarcodeScanner(new[] { "code_128_reader" });
            var scanned = new System.Collections.Generic.List<string>();
            scanner.OnScanResult += (s, result) => scanned.Add(result.Text);
            scanner.Show();
            launcher.Run("screen");

            // The scanner is shown as a NavigationPage on top of the modal stack, with the scanner
            // page as its current page.
            var scannerPage = (ZXingScannerPage)((NavigationPage)launcher.Page.Navigation.ModalStack.Last()).CurrentPage;
            Assert.Null(scannerPage.ProcessFrame(Frame(BarcodeFormat.QR_CODE, "not allowed"), 300, 300));
            // The camera sees the code again before the page has closed: one result, one pop.
            Assert.NotNull(scannerPage.ProcessFrame(Frame(BarcodeFormat.CODE_128, "SKU-42"), 300, 300));
            scannerPage.ProcessFrame(Frame(BarcodeFormat.CODE_128, "SKU-42"), 300, 300);
            launcher.Run("screen");

            Assert.Equal(new[] { "SKU-42" }, scanned);
            // Only the caller's modal is left. It is popped so the next scanner is the only modal.
            Assert.Same(callerModal, launcher.Page.Navigation.ModalStack.Single());
            launcher.Page.Navigation.PopModalAsync();

            var cancelled = ScannerUtility.CreateBarcodeScanner();
            bool wasCancelled = false;
            cancelled.OnCancelled += (s, e) => wasCancelled = true;
            cancelled.Show();
            launcher.Run("screen");
            var page = (NavigationPage)launcher.Page.Navigation.ModalStack.Single();
            ((IMenuItemController)page.ToolbarItems.Single(i => i.Text == "Cancel")).Activate();
            launcher.Run("screen");

            Assert.True(wasCancelled);
            Assert.Empty(launcher.Page.Navigation.ModalStack);
        }

        [Fact]
        public void SecureDeviceTokenNeedsASecuredDevice()
        {
            var launcher = TestApp.Launch();

            // There is no token until the device reports itself secured.
            Assert.Null(LocalAuthenticationService.GetSecureDeviceToken());
            launcher.Device.IsDeviceSecure = true;
            Assert.NotEmpty(LocalAuthenticationService.GetSecureDeviceToken());
        }

        [Fact]
        public void VersionComparesAgainstTheManifestVersion()
        {
            var launcher = TestApp.Launch();

            // The manifest version is 1.0.0. "1.0" counts as the same version, "1.0.1" as ahead,
            // and "0.10.5" as behind.
            Assert.Equal(AppVersionCompareState.Same, AppUtility.CompareWithAppVersion("1.0"));
            Assert.Equal(AppVersionCompareState.Ahead, AppUtility.CompareWithAppVersion("1.0.1"));
            Assert.Equal(AppVersionCompareState.Behind, AppUtility.CompareWithAppVersion("0.10.5"));
            Assert.Contains("GartetroApp/1.0.0; net.gartetroapp.sytedex", AppUtility.PartialUserAgent);
            // The web view's user agent must end with the app's partial user agent.
            Assert.EndsWith(AppUtility.PartialUserAgent, launcher.NativeWebView.Settings.UserAgentString);

            Assert.Null(AppHandler.GetLastAppVersion());
            AppHandler.SaveLastAppVersion("1.0.0");
            Assert.Equal("1.0.0", AppHandler.GetLastAppVersion());
            // Saving null makes the stored last version read back as null again.
            AppHandler.SaveLastAppVersion(null);
            Assert.Null(AppHandler.GetLastAppVersion());
        }

        /// <summary>
        /// Draws the text as a barcode with ZXing's pixel writer. The 300 by 300 here is the size
        /// passed to ProcessFrame along with these pixels.
        /// </summary>
        private static byte[] Frame(BarcodeFormat format, string text)
        {
            var writer = new BarcodeWriterPixelData { Format = format, Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300 } };
            return writer.Write(text).Pixels;
        }
    }
}

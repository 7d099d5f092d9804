using System;
using System.Collections.Generic;
using Gartetro.Resources;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace Gartetro.Utils
{
    /// <summary>
    /// Wraps a ZXing scanner in a modal navigation page pushed over the caller, raising either
    /// OnCancelled or OnScanResult once the page is taken down.
    /// </summary>
    public class BarcodeScannerPage
    {
        private ZXingScannerPage _scannerPage;
        private NavigationPage _navigationPage;

        private bool _isCancelling;
        /// <summary>
        /// Held weakly so an open scanner does not keep the calling page alive; if the caller has
        /// been collected, Show and Remove do nothing.
        /// </summary>
        private WeakReference<Page> _caller;

        // EVENTS
        public EventHandler OnCancelled;
		public EventHandler<ZXing.Result> OnScanResult;

        /// <summary>
        /// Create a new BarcodeScannerPage
        /// </summary>
        public BarcodeScannerPage(Page caller, List<BarcodeFormat> possibleFormats)
        {
            _caller = new WeakReference<Page>(caller);

            var options = new MobileBarcodeScanningOptions
            {
                UseNativeScanning = true,
                AutoRotate = true,
                PossibleFormats = possibleFormats
            };

            // Create Page
            _scannerPage = new ZXingScannerPage(options);

            // Create and bind Toolbaritem
            var button = new ToolbarItem { Text = AppResources.BARCODE_CANCEL };
            button.Clicked += (s, e) =>
            {
                // The guard stops a second tap from popping the modal stack twice or raising
                // OnCancelled twice.
                if (!_isCancelling)
                {
                    _isCancelling = true;

                    Remove();
                    OnCancelled?.Invoke(this, EventArgs.Empty);
                }
            };

            // Bind to result event
            _scannerPage.OnScanResult += (result) =>
            {
                // Once cancel or a first result has started closing the page, any scan result
                // that arrives late is dropped, so callers see one event and the page is popped once.
                if (!_isCancelling)
                {
                    _isCancelling = true;

                    // Remove only queues work on the main thread, so the event below can fire
                    // before the page has actually been popped.
                    Remove();
                    OnScanResult?.Invoke(this, result);
                }
            };

            // Create navigation page
            _navigationPage = new NavigationPage(_scannerPage);
            _navigationPage.BackgroundColor = GartetroApplication.Current.ApplicationColors.StatusBarBackgroundColor;
            _navigationPage.BarBackgroundColor = GartetroApplication.Current.ApplicationColors.StatusBarBackgroundColor;
            _navigationPage.BarTextColor = GartetroApplication.Current.ApplicationColors.StatusBarTextColor;
            _navigationPage.ToolbarItems.Add(button);
        }

        /// <summary>
        /// Show scanner page
        /// </summary>
        public void Show()
        {
            // Use BeginInvokeOnMainThread to prevent app from freezing
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (_caller.TryGetTarget(out Page caller))
                {
                    await caller.Navigation.PushModalAsync(_navigationPage);
                }
            });
        }

        /// <summary>
        /// Remove scanner page and revert to original page
        /// </summary>
        public void Remove()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (_scannerPage != null)
                {
                    // Scanning is stopped before the pop so no further results arrive while the
                    // page is closing.
                    _scannerPage.IsScanning = false;
                }

                if (_caller.TryGetTarget(out Page caller))
                {
                    // Without this check, PopModalAsync would throw if the modal had already been
                    // dismissed by some other path.
                    if (caller.Navigation.ModalStack.Count > 0)
                    {
                        await caller.Navigation.PopModalAsync();
                    }
                }
            });
        }
    }
}

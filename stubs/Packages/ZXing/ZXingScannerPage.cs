// Stand-in for ZXing.Net.Mobile and ZXing.Net.Mobile.Forms (not served by any registry here): the
// page plays the camera. A camera frame (BGRA32 pixels) handed to ProcessFrame is decoded with
// ZXing.Net, limited to the options' PossibleFormats, and raises OnScanResult while IsScanning.
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool UseNativeScanning { get; set; }
        public bool AutoRotate { get; set; }
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        private readonly MobileBarcodeScanningOptions _options;

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null)
        {
            _options = options ?? new MobileBarcodeScanningOptions();
            IsScanning = true;
        }

        /// <summary>
        /// Decodes one camera frame. Returns the result, or null when the frame holds no barcode
        /// of an allowed format or scanning has stopped.
        /// </summary>
        public Result ProcessFrame(byte[] bgraPixels, int width, int height)
        {
            if (!IsScanning)
            {
                return null;
            }

            var reader = new BarcodeReaderGeneric
            {
                AutoRotate = _options.AutoRotate,
                Options = new DecodingOptions { PossibleFormats = _options.PossibleFormats, TryHarder = true }
            };
            Result result = reader.Decode(new RGBLuminanceSource(bgraPixels, width, height, RGBLuminanceSource.BitmapFormat.BGRA32));
            if (result != null)
            {
                OnScanResult?.Invoke(result);
            }
            return result;
        }
    }
}

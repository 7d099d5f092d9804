/*
 * Builds a BarcodeScannerPage restricted to the barcode formats a caller names, accepting either
 * reader names from BarcodeFormatStrings or ZXing BarcodeFormat enum names. Unknown names are
 * dropped, and when none survive, every BarcodeFormat value is allowed. The page is attached to
 * the given caller or, by default, the application's main page.
 */
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using ZXing;

namespace Gartetro.Utils
{
    public static class ScannerUtility
    {
        /// <summary>
        /// Both code_39 reader names map to CODE_39, so listing both adds that format twice.
        /// </summary>
        public static Dictionary<string, BarcodeFormat> BarcodeFormatStrings = new Dictionary<string, BarcodeFormat> {
            { "code_128_reader", BarcodeFormat.CODE_128 },
            { "ean_reader", BarcodeFormat.EAN_13 },
            { "ean_8_reader", BarcodeFormat.EAN_8 },
            { "code_39_reader", BarcodeFormat.CODE_39 },
            { "code_39_vin_reader", BarcodeFormat.CODE_39 },
            { "codabar_reader", BarcodeFormat.CODABAR },
            { "upc_reader",BarcodeFormat.UPC_A },
            { "upc_e_reader",BarcodeFormat.UPC_E },
            { "code_93_reader",BarcodeFormat.CODE_93 },
        };

        public static BarcodeScannerPage CreateBarcodeScanner(IEnumerable<string> formats = null, Page caller = null)
        {
            var supportedFormats = new List<BarcodeFormat>();
            if (formats != null && formats.Any())
            {
                foreach (var format in formats)
                {
                    // Names containing "_reader" are looked up only in the table. Others go
                    // through case-sensitive Enum.TryParse, so "QR_CODE" parses but "qr_code" does
                    // not.
                    if (format.Contains("_reader"))
                    {
                        if (BarcodeFormatStrings.ContainsKey(format))
                        {
                            supportedFormats.Add(BarcodeFormatStrings[format]);
                        }
                    }
                    else
                    {
                        if (System.Enum.TryParse(format, out BarcodeFormat parsedFormat))
                        {
                            supportedFormats.Add(parsedFormat);
                        }
                    }
                }
            }

            if (!supportedFormats.Any())
            {
                // Defaults to all known barcode formats
                supportedFormats = System.Enum.GetValues(typeof(BarcodeFormat)).Cast<BarcodeFormat>().ToList();
            }

            if (caller == null)
            {
                caller = GartetroApplication.Current.MainPage;
            }

            return new BarcodeScannerPage(caller, supportedFormats);
        }
    }
}

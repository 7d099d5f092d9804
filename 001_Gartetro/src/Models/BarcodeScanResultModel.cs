namespace Gartetro.Models
{
    public class BarcodeScanResultModel
    {
        /// <summary>
        /// Whether or not the Barcode scan was a success
        /// </summary>

        public bool Success { get; set; }

        /// <summary>
        /// Possible values: OK, CANCEL, ERROR
        /// </summary>

        public string Status { get; set; }

        /// <summary>
        /// The Barcode scan result or an error string when scan failed
        /// </summary>

        public string Result { get; set; }

        public BarcodeScanResultModel() { }

        /// <summary>
        /// Sets only Success. Status and Result stay null until the caller fills them.
        /// </summary>
        public BarcodeScanResultModel(bool success)
        {
            Success = success;
        }
    }
}

using System.Collections.Generic;

namespace Gartetro.Models.JavascriptModels
{
    /// <summary>
    /// File download request from the web page. ContentLength is null when the size is unknown.
    /// Cookies may be null.
    /// </summary>
    public class DownloadFileModel
    {
        /// <summary>
        /// The url to download
        /// </summary>

        public string Url { get; set; }

        /// <summary>
        /// The content-type
        /// </summary>
        
        public string ContentType { get; set; }

        /// <summary>
        /// The content length in bytes
        /// </summary>
        
        public long? ContentLength { get; set; }

        /// <summary>
        /// Required cookies to download the file if auth is necessary (e.g. Gartetro Webclient)
        /// </summary>

        public Dictionary<string, string> Cookies { get; set; }
    }
}

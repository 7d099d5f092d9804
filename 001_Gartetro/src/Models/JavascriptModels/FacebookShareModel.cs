namespace Gartetro.Models.JavascriptModels
{
    /// <summary>
    /// Share request from the web page. Quote may be null.
    /// </summary>
    public class FacebookShareModel
    {
        /// <summary>
        /// The url to share (sharer.php &rarr; href)
        /// </summary>
        
        public string Url { get; set; }

        /// <summary>
        /// The quote the should be added to the share intent/dialog
        /// </summary>
        
        public string Quote { get; set; }
    }
}

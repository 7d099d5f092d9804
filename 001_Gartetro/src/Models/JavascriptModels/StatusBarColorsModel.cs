namespace Gartetro.Models.JavascriptModels
{
    /// <summary>
    /// Raw strings from the web page. Nothing in this class validates them.
    /// </summary>
    public class StatusBarColorsModel
    {
        /// <summary>
        /// The status bar background-color
        /// <br/>
        /// E.g. #FF123456 where #FF is the Alpha Value and 123456 is the RGB color Value
        /// </summary>
        
        public string Background { get; set; }

        /// <summary>
        /// The status bar content style <br/>
        /// Can be 'Dark' or 'Light'
        /// </summary>
        
        public string Text { get; set; }
    }
}

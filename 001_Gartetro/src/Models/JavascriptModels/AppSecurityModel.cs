namespace Gartetro.Models.JavascriptModels
{
    /// <summary>
    /// Security settings handed over from the web page. PinToken stays null when no token is
    /// supplied.
    /// </summary>
    public class AppSecurityModel
    {
        /// <summary>
        /// When set to [True] indicates that the Screenshots should be allowed, when set to [False] indicates it should be disabled.
        /// <br/>On iOS this setting cannot be set and will be always considered as [True]
        /// </summary>
		
        public bool IsSecure { get; set; }

        /// <summary>
        /// When set to a valid token, can be used to handle the authentication/synchronisation of other services that can be called by the webview.
        /// </summary>
        
        public string PinToken { get; set; }
    }
}

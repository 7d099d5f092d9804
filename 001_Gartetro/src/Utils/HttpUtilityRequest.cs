/*
 * Carries extra headers and cookies for HttpUtility calls. Both dictionaries start empty, so
 * callers can add entries without null checks.
 */
using System.Collections.Generic;

namespace Gartetro.Utils
{
    public class HttpUtilityRequest
    {
        public Dictionary<string, string> Headers { get; set; }
        public Dictionary<string, string> Cookies { get; set; }

        public HttpUtilityRequest() {
            Headers = new Dictionary<string, string>();
            Cookies = new Dictionary<string, string>();
        }
    }
}

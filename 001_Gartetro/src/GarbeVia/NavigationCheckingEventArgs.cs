/*
 * Event data that back-check handlers set to allow going back.
 */
using System;

namespace GarbeVia
{
    public class NavigationCheckingEventArgs : EventArgs
    {
        public bool NavigationAllowed { get; set; }
    }
}

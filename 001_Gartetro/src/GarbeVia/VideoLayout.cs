/*
 * Absolute layout exposing a delegate that outside code assigns to supply its native control.
 */
using System;
using Xamarin.Forms;

namespace GarbeVia
{
    public class VideoLayout : AbsoluteLayout
    {
        public Func<object> GetNativeControl;
    }
}

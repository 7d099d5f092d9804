/*
 * Android service for Firebase messaging events, handled entirely by its base class.
 */
using Android.App;
using Gartetro.Droid;

namespace SyteDex.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FcmMessagingService : BaseFcmMessagingService
    {
    }
}

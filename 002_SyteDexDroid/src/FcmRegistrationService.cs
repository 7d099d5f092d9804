/*
 * Android service for Firebase instance-ID events; its base class does all handling.
 */
using Android.App;
using Gartetro.Droid;

namespace SyteDex.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FcmRegistrationService : BaseFcmRegistrationService
    {
    }
}

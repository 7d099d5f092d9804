using Firebase.Iid;

namespace Gartetro.Droid
{
    /// <summary>
    /// Hands each new Firebase token to the application events.
    /// </summary>
    public class BaseFcmRegistrationService : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            GartetroApplication.Current.ApplicationEvents.PushTokenRefreshed(FirebaseInstanceId.Instance.Token);
        }
    }
}

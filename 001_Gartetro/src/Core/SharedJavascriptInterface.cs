using Gartetro.Handler;
using Gartetro.Models;
using Gartetro.Models.JavascriptModels;
using Gartetro.Models.Enums;
using Gartetro.Resources;
using Gartetro.Utils;
using Xamarin.Forms;

namespace Gartetro.Core
{
    /// <summary>
    /// Methods are named "Area_Method", matching the area and name split used by the bridge
    /// attributes.
    /// </summary>
    public class SharedJavascriptInterface
    {
        public readonly string CallbackName = "NativeBridgeCallback";

        public SharedJavascriptInterface()
        {
            
        }

        public AppInfo Basic_GetAppInfo()
        {
            // Intentionally no try-catch due to exposure to JSInterface
            return AppUtility.AppInfo;
        }

        public void User_IsLoggedIn(bool allowPush)
        {
            UserHandler.Login(allowPush, null);
        }

        public void User_IsLoggedOut()
        {
            UserHandler.LogOut();
        }

        public bool User_LoginStatus()
		{
			return UserHandler.IsLoggedIn;
		}

        public void Push_TogglePush(bool enabled)
        {
			UserHandler.TogglePush(enabled);

            // Turning push off also resets the badge to 0.
            if (!enabled) // Remove badges if notifications are blocked
            {
                Push_SetBadge(0);
            }
        }

        public void Push_SetBadge(int badge)
        {
            PushNotificationUtility.SetBadge(badge);
        }
    }
}

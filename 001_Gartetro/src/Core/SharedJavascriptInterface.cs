/*
 * Exposes methods tagged with a JSMethod name and area for lookup through JSInterfaceReflection;
 * each one forwards to UserHandler, PushNotificationUtility or the running application's shared
 * ApplicationEvents.
 */
using Gartetro.Handler;
using Gartetro.Models;
using Gartetro.Models.JavascriptModels;
using Gartetro.Models.Enums;
using Gartetro.Resources;
using Gartetro.Utils;
using Xamarin.Forms;

namespace Gartetro.Core
{
    public class SharedJavascriptInterface
    {
        public readonly string CallbackName = "NativeBridgeCallback";

        public SharedJavascriptInterface()
        {
            
        }

        [JSMethod("GetAppInfo", "basic")]
        public AppInfo Basic_GetAppInfo()
        {
            // Intentionally no try-catch due to exposure to JSInterface
            return AppUtility.AppInfo;
        }

        [JSMethod("IsLoggedIn", "user")]
        public void User_IsLoggedIn(bool allowPush)
        {
            // Login runs before UserIsReady, which then replays the push tokens and messages
            // queued so far.
            UserHandler.Login(allowPush, null);
            GartetroApplication.Current.ApplicationEvents.UserIsReady();
        }

        [JSMethod("IsLoggedOut", "user")]
        public void User_IsLoggedOut()
        {
            UserHandler.LogOut();
        }

        [JSMethod("LoginStatus", "user")]
        public bool User_LoginStatus()
		{
			return UserHandler.IsLoggedIn;
		}

        [JSMethod("TogglePush", "push")]
        public void Push_TogglePush(bool enabled)
        {
			UserHandler.TogglePush(enabled);

            if (!enabled) // Remove badges if notifications are blocked
            {
                Push_SetBadge(0);
            }
        }

        [JSMethod("SetBadge", "push")]
        public void Push_SetBadge(int badge)
        {
            PushNotificationUtility.SetBadge(badge);
        }

        /// <summary>
        /// The page is ready: push data reaches it from now on, and its status bar colours apply.
        /// </summary>
        [JSMethod("AppReady", "basic")]
        public void Basic_AppReady(AppReadyModel model)
        {
            // Readiness is set before the colour change, so pushes arriving from now on are raised
            // at once; a null model or a missing StatusBar only skips the colour step.
            GartetroApplication.Current.ApplicationEvents.AppIsReady();
            if (model?.StatusBar != null)
            {
                GartetroApplication.Current.ApplicationEvents.ChangeStatusBarColor(model.StatusBar);
            }
        }
    }
}

/*
 * Routes app lifecycle, push and WebView signals to subscribers: platform code and the page bridge
 * call its methods, which update the readiness and background flags and raise the matching events.
 * Push tokens and messages first go into an FcmQueues instance and are raised at once only when
 * IsAppReady is true. Whatever is still queued is replayed when UserIsReady(true) runs, and each
 * item leaves the queue right after its event is raised. A startup URI recorded by
 * AppOpenedFromUrl is handed out once by GetStartupUri.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gartetro.Models;
using Gartetro.Utils;

namespace Gartetro.Core
{
    public class ApplicationEvents
    {
        private FcmQueues FcmQueue { get; }

        public bool IsAppReady { get; private set; }

        public bool IsUserReady { get; private set; }

        public bool IsAppInBackground { get; private set; }

        private Uri _startupUri { get; set; }
        /// <summary>
        /// Returns a new copy of the stored startup URI and clears it, so only the first call after
        /// a startup link gets it; later calls, or calls with nothing stored, return defaultUri.
        /// </summary>
        public Uri GetStartupUri(Uri defaultUri)
        {
            if (_startupUri != null)
            {
                Uri startupUri = new Uri(_startupUri.AbsoluteUri);
                _startupUri = null; // reset
                return startupUri;
            }
            return defaultUri;
        }

        public ApplicationEvents()
        {
            IsAppReady = false;
            IsUserReady = false;
            FcmQueue = new FcmQueues();
            _startupUri = null;
            IsAppInBackground = false;
        }

        // Wait for WebView ready
        public event EventHandler<string> OnPushTokenRefreshed;
        public event EventHandler<PushNotificationMessageModel> OnPushMessageRecieved;
        public event EventHandler<Exception> OnErrorHappend;
        public event EventHandler<Uri> OnAppOpenedFromUrl;
        public event EventHandler<object> OnWebViewReady;
        public event EventHandler OnAppResume;
        public event EventHandler OnAppPause;

        public event EventHandler OnReadyForWebClientConfiguration;
        public event EventHandler OnAppReady;

        public event EventHandler OnReloadWebView;

        public event EventHandler<ApplicationWebviewToggle> OnWebviewToggle;

        public event EventHandler<Models.JavascriptModels.StatusBarColorsModel> OnStatusBarColorChange;
        public event EventHandler<Models.Enums.AppScreenOrientation> OnChangeAllowedOrientation;


        public void WebViewIsReady(object webviewReference)
        {
            OnWebViewReady?.Invoke(this, webviewReference);
        }

        /// <summary>
        /// Clears both flags without raising any event; after this, new push tokens and messages
        /// only queue until readiness is signalled again.
        /// </summary>
        public void AppIsNotReady()
        {
            IsAppReady = false;
            IsUserReady = false;
        }

        /// <summary>
        /// Only sets the flag and raises OnAppReady; it does not drain the queues, which wait for
        /// UserIsReady.
        /// </summary>
        public void AppIsReady()
        {
            IsAppReady = true;
            OnAppReady?.Invoke(this, EventArgs.Empty);
        }
        public bool IsReadyForWebClientConfiguration { get; private set; }
        public void ReadyForWebClientConfiguration()
        {
            IsReadyForWebClientConfiguration = true;
            OnReadyForWebClientConfiguration?.Invoke(this, EventArgs.Empty);
        }

        // Called from WebView when a user has logged in
        public void UserIsReady(bool isReady = true)
        {
            IsUserReady = isReady;

            // Invoke queues
            if (isReady)
            {
                // Replay runs whether or not IsAppReady is set. A handler that throws stops the
                // rest of the message replay and leaves that message queued, but the token replay
                // below still runs.
                try
                {
                    // The copy is iterated because each InvokePushMessageRecieved call removes its
                    // item from the live queue, which cannot change while it is being enumerated.
                    List<PushNotificationMessageModel> tempPushMessages = new List<PushNotificationMessageModel>(FcmQueue.PushMessageQueue);
                    if (tempPushMessages.Any())
                    {
                        tempPushMessages.ForEach(x =>
                        {
                            InvokePushMessageRecieved(x);
                        });
                    }
                }
                catch { }

                try
                {
                    List<string> tempPushTokens = new List<string>(FcmQueue.PushTokenQueue);
                    if (tempPushTokens.Any())
                    {
                        tempPushTokens.ForEach(x =>
                        {
                            InvokePushTokenRefreshed(x);
                        });
                    }
                }
                catch { }
            }
        }

        public void ErrorHappend(Exception ex)
        {
            OnErrorHappend?.Invoke(this, ex);
        }

        public void AppHasResumed()
        {
            IsAppInBackground = false;
            OnAppResume?.Invoke(this, EventArgs.Empty);
        }

        public void AppHasPaused()
        {
            IsAppInBackground = true;
            OnAppPause?.Invoke(this, EventArgs.Empty);
        }

        public void PushTokenRefreshed(string token)
        {
            // When pushes are not allowed the token is dropped, not queued.
            if (PushNotificationUtility.PushNotificationsAllowed)
            {
                // Queue first: if the app is ready the token is raised and removed straight away,
                // otherwise it waits for the replay in UserIsReady.
                FcmQueue.AddPushToken(token);

                if (IsAppReady)
                {
                    InvokePushTokenRefreshed(token);
                }
            }
        }

        public void PushMessageRecieved(PushNotificationMessageModel message)
        {
            // ALWAYS set badge on iOS regardless of user sent mark as read in WebView
            if (message.Badge.HasValue)
            {
                // The badge is applied before the readiness check, so it updates even while the
                // message waits in the queue.
                PushNotificationUtility.SetBadge(message.Badge.Value);
            }

            // Replaces any queued message with the same Id, so each Id is raised at most once per
            // replay.
            FcmQueue.AddPushMessage(message);

            if (IsAppReady)
            {
                InvokePushMessageRecieved(message);
            }
        }

        public bool AppOpenedFromUrl(Uri uri, bool isStartup = false)
        {
            // URIs outside the app domain return false and leave the startup URI and subscribers
            // untouched.
            if (WebViewNavigationUtility.IsGartetroAppDomain(uri))
            {
                if (isStartup)
                {
                    _startupUri = uri;
                }

                OnAppOpenedFromUrl?.Invoke(this, uri);
                return true;
            }
            return false;
        }

        public void ReloadWebView()
        {
            OnReloadWebView?.Invoke(this, EventArgs.Empty);
        }

        public void ChangeStatusBarColor(Models.JavascriptModels.StatusBarColorsModel model)
        {
            OnStatusBarColorChange.Invoke(this, model);
        }

        public void ToogleWebview(bool enable, string message, bool showLoader)
        {
            OnWebviewToggle?.Invoke(this, new ApplicationWebviewToggle()
            {
                Enable = enable,
                Message = message,
                ShowLoader = showLoader
            });
        }

        public void ChangeAllowedScreenOrientation(Models.Enums.AppScreenOrientation allowedOrientation)
        {
            OnChangeAllowedOrientation?.Invoke(this, allowedOrientation);
        }

        /// <summary>
        /// Removal follows the event, so if a handler throws, the message stays queued for the next
        /// UserIsReady replay.
        /// </summary>
        private void InvokePushMessageRecieved(PushNotificationMessageModel message)
        {
            OnPushMessageRecieved?.Invoke(this, message);
            FcmQueue.RemovePushMessage(message);
        }

        private void InvokePushTokenRefreshed(string token)
        {
            OnPushTokenRefreshed?.Invoke(this, token);
            FcmQueue.RemovePushToken(token);
        }
    }
}

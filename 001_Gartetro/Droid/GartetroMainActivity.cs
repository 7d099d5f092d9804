/*
 * Starts a Gartetro app on Android and connects the activity to the application events. OnCreate
 * records the activity in Instance for the platform services, starts Forms, registers
 * dependencies, loads the application from the configuration asset and initializes the locale. The
 * launching intent is handled last, once the application exists. Later intents, resume and pause
 * are passed on as events, and orientation requests from the application set the activity's
 * requested orientation. Subclasses supply the notification and launcher icons.
 */
using System;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Gartetro.Core;
using Gartetro.Handler;
using Gartetro.Models;
using Gartetro.Models.Enums;
using Gartetro.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Gartetro.Droid
{
    /// <summary>
    /// Base activity of a Gartetro app: starts Xamarin.Forms with the configuration the app ships
    /// as an asset, and passes deep links, lifecycle and orientation between Android and the
    /// application events.
    /// </summary>
    public abstract class GartetroMainActivity : FormsAppCompatActivity
    {
        public const string ConfigurationAsset = "configuration.json";

        /// <summary>
        /// The running activity, used by the platform implementations.
        /// </summary>
        public static GartetroMainActivity Instance { get; private set; }

        public abstract int GetNotificationIconId();

        public abstract int GetLauncherIconId();

        #region "Lifecycle"

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set early, so that platform services reading Instance during startup find this
            // activity.
            Instance = this;

            Forms.Init(this, savedInstanceState);
            Dependencies.Register();

            // The application must exist before the orientation subscription and HandleIntent run,
            // because both go through GartetroApplication.Current.
            LoadApplication(new GartetroApplication(ReadConfiguration()));
            LocaleUtility.Initialize();

            GartetroApplication.Current.ApplicationEvents.OnChangeAllowedOrientation += OnChangeAllowedOrientation;

            // isStartup true tells AppOpenedFromUrl that the link launched the app; the
            // OnNewIntent path passes false.
            HandleIntent(Intent, true);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandleIntent(intent, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            GartetroApplication.Current.ApplicationEvents.AppHasResumed();
        }

        protected override void OnPause()
        {
            base.OnPause();
            GartetroApplication.Current.ApplicationEvents.AppHasPaused();
        }

        #endregion

        /// <summary>
        /// The colour is given as hex; the address is the remembered account address, else the
        /// default one.
        /// </summary>
        private ApplicationConfiguration ReadConfiguration()
        {
            using (var reader = new StreamReader(Assets.Open(ConfigurationAsset)))
            {
                var configuration = JsonConvert.DeserializeObject<ApplicationConfiguration>(reader.ReadToEnd(), new HexColorConverter());
                // Overwrites whatever Uri the JSON held.
                configuration.Uri = AccountHandler.GetAccountUri(configuration.DefaultUri);
                return configuration;
            }
        }

        /// <summary>
        /// A tapped notification's message is handed on as clicked; an address opens the app
        /// there.
        /// </summary>
        private void HandleIntent(Intent intent, bool isStartup)
        {
            // The message extra is checked first, so an intent that carries both a message and a
            // data address is treated only as a notification tap.
            string pushMessage = intent?.GetStringExtra(LocalNotificationUtility.MessageExtra);
            if (pushMessage != null)
            {
                var localMessage = JsonConvert.DeserializeObject<LocalPushNotificationMessageModel>(pushMessage);
                // The id extra, a number string such as "3" from LocalNotificationUtility, becomes
                // the message id.
                GartetroApplication.Current.ApplicationEvents.PushMessageRecieved(new PushNotificationMessageModel(intent.GetStringExtra(LocalNotificationUtility.NotificationIdExtra))
                {
                    Title = localMessage.Title,
                    Body = localMessage.Body,
                    Badge = localMessage.Badge,
                    Payload = localMessage.Payload,
                    WasClicked = true
                });
            }
            else if (intent?.Data != null)
            {
                GartetroApplication.Current.ApplicationEvents.AppOpenedFromUrl(new Uri(intent.DataString), isStartup);
            }
        }

        private void OnChangeAllowedOrientation(object sender, AppScreenOrientation orientation)
        {
            switch (orientation)
            {
                case AppScreenOrientation.All:
                    // FullSensor allows all four rotations, including upside-down portrait.
                    RequestedOrientation = ScreenOrientation.FullSensor;
                    break;
                case AppScreenOrientation.Portrait:
                    RequestedOrientation = ScreenOrientation.Portrait;
                    break;
                case AppScreenOrientation.Landscape:
                    RequestedOrientation = ScreenOrientation.Landscape;
                    break;
                default:
                    // Any other value leaves the orientation to the system.
                    RequestedOrientation = ScreenOrientation.Unspecified;
                    break;
            }
        }

        private class HexColorConverter : JsonConverter<Color>
        {
            public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // The JSON value must be a string, or the cast throws. Color.Default is passed to
                // GetColorFromHex as its fallback.
                return ((string)reader.Value).GetColorFromHex(Color.Default);
            }

            public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
            {
                writer.WriteValue(ColorUtility.GetHexFromColor(value));
            }
        }
    }
}

/*
 * Checks the app's helper rules without a launched screen: query-string parsing, hex colours,
 * status-bar content styles, byte counts, culture-independent dates, and how ApplicationEvents
 * queues push messages and tokens until the user is ready. Settings live only in one JSON file
 * beside the program, so the constructor deletes that file and each test starts with empty
 * settings.
 */
using System;
using System.Globalization;
using System.IO;
using Gartetro;
using Gartetro.Core;
using Gartetro.Core.Extensions;
using Gartetro.Models;
using Gartetro.Utils;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gartetro.Tests
{
    public class LibraryRulesTests
    {
        public LibraryRulesTests()
        {
            // File.Delete does not throw when the file is already gone.
            File.Delete(Path.Combine(AppContext.BaseDirectory, "Settings.json"));
        }

        [Fact]
        public void QueryStringParsingDecodesAndKeepsOddParts()
        {
            HttpValueCollection query = HttpUtility.ParseQueryString("?account=https%3A%2F%2Fa.gartetroapp.net&flag&Empty=&x=1=2&");

            // Keys match without regard to case and values are percent-decoded. "x=1=2" splits at
            // its first '=' only, so its value is "1=2".
            Assert.Equal("https://a.gartetroapp.net", query["ACCOUNT"]);
            Assert.True(query.ContainsKey("empty"));
            Assert.Equal("", query["empty"]);
            Assert.Equal("1=2", query["x"]);
            // A part without '=' is a value with no key, and a trailing '&' adds an empty entry.
            Assert.Contains(query, v => v.Key == null && v.Value == "flag");
            Assert.Equal(5, query.Count);
            Assert.Throws<ArgumentNullException>(() => HttpUtility.ParseQueryString(null));
        }

        [Fact]
        public void HexColorsParseShortAndLongFormsAndFallBack()
        {
            // Spaces are skipped and the three-digit short form doubles each digit: F, 0, A become
            // FF00AA.
            Assert.Equal(Color.FromHex("FF00AA"), "# F0 A".GetColorFromHex(Color.Transparent));
            Assert.Equal(Color.FromRgb(0x12, 0x34, 0x56), "#123456".GetColorFromHex(Color.Transparent));
            // Eight digits are read with alpha first, so 80 is the alpha. Five digits are not a
            // valid form and give the fallback, as null does.
            Assert.Equal(Color.FromRgba(0x12, 0x34, 0x56, 0x80), "#80123456".GetColorFromHex(Color.Red));
            Assert.Equal(Color.Red, "#12345".GetColorFromHex(Color.Red));
            Assert.Equal(Color.Red, ((string)null).GetColorFromHex(Color.Red));
            // Colours are written back as #AARRGGBB.
            Assert.Equal("#FFFF0000", ColorUtility.GetHexFromColor(Color.Red));
        }

        [Fact]
        public void ContentStylesMapToTextColoursAndFollowBrightness()
        {
            Assert.Equal(Color.White, StatusBarContentStyle.Default.GetColorFromStatusBarContentStyle());
            Assert.Equal(Color.White, StatusBarContentStyle.Light.GetColorFromStatusBarContentStyle());
            Assert.Equal(Color.Black, StatusBarContentStyle.Dark.GetColorFromStatusBarContentStyle());

            // Transparent keeps the fallback style. An opaque colour decides the style whatever
            // fallback is passed: grey 100,100,100 gives Dark, and white gives Light.
            Assert.Equal(StatusBarContentStyle.Dark, ColorUtility.GetStatusBarContentStyle(Color.Transparent, StatusBarContentStyle.Dark));
            Assert.Equal(StatusBarContentStyle.Dark, ColorUtility.GetStatusBarContentStyle(Color.FromRgb(100, 100, 100), StatusBarContentStyle.Light));
            Assert.Equal(StatusBarContentStyle.Light, ColorUtility.GetStatusBarContentStyle(Color.White, StatusBarContentStyle.Dark));
        }

        [Fact]
        public void ByteCountsReadAsUnits()
        {
            Assert.Equal("0 B", FileUtility.BytesToString(0));
            // 1536 is 1.5 times 1024. The number uses the current culture's decimal separator,
            // hence ToString. 1048576 is 1024 squared and prints as a whole "1 MB", and negative
            // counts keep their sign.
            Assert.Equal((1.5).ToString() + " KB", FileUtility.BytesToString(1536));
            Assert.Equal("1 MB", FileUtility.BytesToString(1048576));
            Assert.Equal("-2 KB", FileUtility.BytesToString(-2048));
        }

        [Fact]
        public void DatesAreIso8601WhateverTheCulture()
        {
            var date = new DateTimeOffset(2024, 1, 5, 9, 30, 0, TimeSpan.FromHours(1));
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // th-TH formats dates with the Thai Buddhist calendar by default, so a
                // culture-formatted year would differ. The restore in finally keeps this culture
                // from reaching later tests.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                Assert.Equal("2024-01-05T09:30:00+01:00", date.ToUnifiedString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void QueuesHoldRepeatsOnceAndInLatestOrder()
        {
            var queues = new FcmQueues();
            queues.AddPushMessage(new PushNotificationMessageModel("a"));
            queues.AddPushMessage(new PushNotificationMessageModel("b"));
            queues.AddPushMessage(new PushNotificationMessageModel("a") { Title = "again" });
            queues.AddPushToken("t");
            queues.AddPushToken("t");

            // Adding an id that is already queued drops the older entry and appends the new one.
            // That gives the order b, a, and the second "a" keeps the title "again". A repeated
            // token is held once.
            Assert.Equal(new[] { "b", "a" }, queues.PushMessageQueue.ConvertAll(m => m.Id));
            Assert.Equal("again", queues.PushMessageQueue[1].Title);
            Assert.Single(queues.PushTokenQueue);
        }

        [Fact]
        public void QueuedPushIsDeliveredOnceWhenTheUserIsReady()
        {
            // Login is stored before the events object exists. Messages and tokens that arrive
            // before UserIsReady are queued, with the repeated m1 held once.
            CrossSettings.Current.AddOrUpdateValue("IsUserLoggedIn", true);
            var events = new ApplicationEvents();
            var delivered = new System.Collections.Generic.List<string>();
            events.OnPushMessageRecieved += (s, m) => delivered.Add(m.Id);
            events.OnPushTokenRefreshed += (s, t) => delivered.Add(t);

            events.PushMessageRecieved(new PushNotificationMessageModel("m1"));
            events.PushMessageRecieved(new PushNotificationMessageModel("m1"));
            events.PushTokenRefreshed("token");
            Assert.Empty(delivered);

            // The first UserIsReady delivers the message and then the token. The second finds the
            // queues empty and delivers nothing.
            events.UserIsReady();
            events.UserIsReady();
            Assert.Equal(new[] { "m1", "token" }, delivered);
        }

        [Fact]
        public void TokenIsDroppedWhenPushIsNotAllowed()
        {
            var events = new ApplicationEvents();
            var delivered = new System.Collections.Generic.List<string>();
            events.OnPushTokenRefreshed += (s, t) => delivered.Add(t);

            // The token arrives while no login is stored, so it is not kept, and the later login
            // and readiness deliver nothing.
            events.PushTokenRefreshed("token");
            CrossSettings.Current.AddOrUpdateValue("IsUserLoggedIn", true);
            events.UserIsReady();

            Assert.Empty(delivered);
        }
    }
}

/*
 * Runs push tests against a TestServer's assets. Messages and tokens sent with the launcher's push
 * and token commands reach the page as NativeBridgeCallback scripts only after the page has
 * reported ready and logged in through the JavaScript bridge. A message that arrives while the app
 * is paused becomes a notification instead, and tapping it delivers the message marked as clicked.
 */
using System.Linq;
using Plugin.Badge;
using Xunit;

namespace Gartetro.Tests
{
    public class PushTests
    {
        private static string[] PageScripts(AndroidHost.Launcher launcher) => launcher.NativeWebView.Scripts.ToArray();

        [Fact]
        public void MessageBeforeTheAppIsReadyWaitsForTheLogin()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);

                // The badge is set as soon as the message arrives, even though the page gets
                // nothing yet.
                launcher.Run("push id=m1 title=Shipped body=\"Order 7 is on its way\" badge=4");
                Assert.Equal(4, CrossBadge.Current.Count);
                // Being ready is not enough: nothing reaches the page until the user is logged in.
                launcher.Run("js basic AppReady");
                Assert.Empty(PageScripts(launcher));

                // Logging in flushes the queued message once, with wasClicked false. Badge is read
                // out into its own field, so the payload stays empty.
                launcher.Run("js user IsLoggedIn [true]");
                Assert.Equal("NativeBridgeCallback({\"id\":\"m1\",\"title\":\"Shipped\",\"body\":\"Order 7 is on its way\",\"badge\":4,\"forceVisibility\":false,\"payload\":{},\"wasClicked\":false});", PageScripts(launcher).Single());

                // Once ready and logged in, a message goes straight to the page. It carries no
                // badge, so the count stays 4.
                launcher.Run("push id=m2 title=Now body=Direct");
                Assert.Contains("\"id\":\"m2\"", PageScripts(launcher).Last());
                Assert.Contains("badge: 4", launcher.Run("screen"));
            }
        }

        [Fact]
        public void MessageInTheBackgroundPostsANotificationWhoseTapArrivesClicked()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);
                launcher.Run("js basic AppReady");
                launcher.Run("js user IsLoggedIn [true]");

                launcher.Run("push id=m3 title=Hi body=There");
                // A message that arrives in the foreground posts no notification.
                Assert.Empty(launcher.Device.Notifications);

                launcher.Run("pause");
                string screen = launcher.Run("push id=m4 title=Sale body=Today deal=42");
                Assert.Contains($"notification: Sale: Today (icon {SyteDex.Droid.Resource.Drawable.white_notification_icon})", screen);

                // The tap delivers the message with wasClicked true and its extra field deal in
                // the payload. It also removes the notification and brings the app back to the
                // foreground.
                launcher.Run("tapnotification");
                string clicked = PageScripts(launcher).Last();
                Assert.Contains("\"wasClicked\":true", clicked);
                Assert.Contains("\"payload\":{\"deal\":\"42\"}", clicked);
                Assert.Empty(launcher.Device.Notifications);
                Assert.False(GartetroApplication.Current.ApplicationEvents.IsAppInBackground);
            }
        }

        [Fact]
        public void TokenReachesThePageWithTheFirebaseProjectOnlyWhenPushIsAllowed()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);
                launcher.Run("js basic AppReady");

                // A token that arrives before login is dropped. The next token goes to the page
                // with the Firebase project id.
                launcher.Run("token dropped-token");
                launcher.Run("js user IsLoggedIn [true]");
                Assert.Empty(PageScripts(launcher));

                launcher.Run("token new-token");
                Assert.Equal("NativeBridgeCallback({\"token\":\"new-token\",\"firebaseProjectId\":\"sytedex-test\"});", PageScripts(launcher).Single());

                // After the page turns push off, new tokens are no longer sent, so only the one
                // earlier script remains.
                launcher.Run("js push TogglePush [false]");
                launcher.Run("token T3");
                Assert.Single(PageScripts(launcher));
            }
        }
    }
}

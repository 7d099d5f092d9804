/*
 * Drives the app end to end through the Launcher's text commands and checks the screen text each
 * command returns. The commands are "screen", "tap", "back", "button", "js", "fullscreen" and
 * "exitfullscreen". Each test builds a TestServer for its configuration and site, then installs
 * and launches a fresh app on it through TestApp. The assertions also read shared static state,
 * such as GartetroApplication.Current, CrossBadge.Current and UserHandler. The tests cover the
 * error page and reload, back navigation, link routing, the shared login callback, bridge calls,
 * status bar colours, full screen video and file downloads.
 */
using System;
using System.IO;
using System.Linq;
using GarbeVia;
using Gartetro.Handler;
using Plugin.Badge;
using Xunit;

namespace Gartetro.Tests
{
    public class WebViewTests
    {
        [Fact]
        public void PageLoadsAndAnUnreachableOneShowsTheErrorUntilReloaded()
        {
            // The server is not started, so the first page load fails, but the configuration
            // already points at its port.
            using (var server = new TestServer(start: false))
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);
                string screen = launcher.Run("screen");
                Assert.Contains("error:", screen);
                // The error screen shows the version label in the form "1.0.0 (1)".
                Assert.Contains("label: 1.0.0 (1)", screen);
                Assert.Contains("content: hidden", screen);

                // Starting the server on the same port lets the reload button succeed where the
                // first load failed.
                server.Start();
                screen = launcher.Run("button try to reload");

                Assert.Contains("content: shown Page /", screen);
                Assert.DoesNotContain("error:", screen);
            }
        }

        [Fact]
        public void BackFollowsHistoryUntilTheHomePage()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);
                launcher.Run($"tap {server.Url}a");

                // The trailing "\n" is appended so the match still works when the URL is the last
                // line of output. It also requires the URL to end exactly at server.Url, so a web
                // view still at ".../a" would not match.
                Assert.Contains($"web view: {server.Url}\n", launcher.Run("back") + "\n");

                launcher.Run($"tap {server.Url}#/");
                // Back from the "#/" page leaves the URL unchanged and puts the app in the
                // background instead of navigating.
                launcher.Run("back");
                Assert.Equal($"{server.Url}#/", launcher.NativeWebView.Url);
                Assert.True(GartetroApplication.Current.ApplicationEvents.IsAppInBackground);
            }
        }

        [Fact]
        public void ExternalLinkOpensTheBrowserAndAnAppLinkStays()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);

                // A link to another host opens in the browser, and the web view stays on the home
                // URL.
                string screen = launcher.Run("tap https://www.example.org/offer");
                Assert.Contains("browser: https://www.example.org/offer", screen);
                Assert.Equal(server.Url, launcher.NativeWebView.Url);

                // The query external=true sends even the app's own host to the browser. The same
                // path without it loads in the web view, as checked next.
                launcher.Run($"tap {server.Url}b?external=true");
                Assert.Contains($"browser: {server.Url}b?external=true", launcher.Run("screen"));
                Assert.Contains("content: shown Page /b", launcher.Run($"tap {server.Url}b"));
            }
        }

        [Fact]
        public void SharedLoginCallbackSetsAndRemembersTheAccountAddress()
        {
            // The leading comma is required because TestServer appends this text just before the
            // closing brace.
            string shared = @", ""SharedCallbackUri"": ""https://login.gartetroapp.net/callback"", ""SharedCallbackUriParam"": ""account""";
            using (var server = new TestServer(extraConfiguration: shared))
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);
                // The badge is set so the test can later see it cleared.
                CrossBadge.Current.SetBadge(3);

                launcher.Run("tap https://login.gartetroapp.net/Callback/done?account=https%3A%2F%2Fshop.gartetroapp.net%2Fstart");

                var configuration = GartetroApplication.Current.ConfigurationInfo;
                Assert.Equal("https://shop.gartetroapp.net/", configuration.Uri.AbsoluteUri);
                // The chosen address is stored under DefaultUri, so it can be read back through
                // AccountHandler.
                Assert.Equal(configuration.Uri, AccountHandler.GetAccountUri(configuration.DefaultUri));

                // Loading the account choice page resets Uri to DefaultUri and clears the badge
                // from 3 to 0.
                ApplicationNavigation.Instance.OnPageLoaded("https://login.gartetroapp.net/account/choose");
                Assert.Equal(configuration.DefaultUri, configuration.Uri);
                Assert.Equal(0, CrossBadge.Current.Count);
            }
        }

        [Fact]
        public void BridgeCallsReachTheirMethods()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);

                // Area and method names work in any case, so both "Basic" and "basic", or
                // "loginstatus" and "LoginStatus", reach their methods.
                Assert.Contains("\"appVersion\":\"1.0.0\"", launcher.Run("js Basic GetAppInfo"));
                Assert.StartsWith("result: false", launcher.Run("js user loginstatus"));

                // Arguments are passed either as a JSON array, such as "[true]", or as a bare
                // value, such as "7".
                launcher.Run("js user IsLoggedIn [true]");
                Assert.True(GartetroApplication.Current.ApplicationEvents.IsUserReady);
                Assert.StartsWith("result: true", launcher.Run("js user LoginStatus"));
                Assert.True(UserHandler.AllowPush);

                launcher.Run("js push SetBadge 7");
                Assert.Equal(7, CrossBadge.Current.Count);
                // Turning push off also clears the badge, from 7 to 0.
                launcher.Run("js push TogglePush [false]");
                Assert.Equal(0, CrossBadge.Current.Count);
                Assert.False(UserHandler.AllowPush);

                launcher.Run("js user IsLoggedOut");
                Assert.False(UserHandler.IsLoggedIn);
                // An unknown area returns "undefined" rather than failing.
                Assert.StartsWith("result: undefined", launcher.Run("js nosuch area"));
            }
        }

        [Fact]
        public void StatusBarColoursApplyOnceContentIsLoadedAndResetOnUnload()
        {
            // With the server down, AppReady arrives while the error page is shown, so the
            // configured colours stay in place.
            using (var server = new TestServer(start: false))
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);

                string screen = launcher.Run("js basic AppReady {\"statusBar\":{\"background\":\"#FF123456\",\"text\":\"#000000\"}}");
                Assert.True(GartetroApplication.Current.ApplicationEvents.IsAppReady);
                // The configured "#1976D2" is reported with FF alpha, and the "Light" content
                // style reads as light content.
                Assert.Contains("status bar: #FF1976D2, light content", screen);

                server.Start();
                // After the reload succeeds, the colours requested earlier apply: background
                // #FF123456, and text "#000000" gives dark content.
                Assert.Contains("status bar: #FF123456, dark content", launcher.Run("button try to reload"));
                // An unreadable colour gives the configured one.
                Assert.Contains("status bar: #FF1976D2, light content", launcher.Run("js basic AppReady {\"statusBar\":{\"background\":\"not-a-colour\",\"text\":\"#FFF\"}}"));

                // Disposing stops the server, so the tap fails to load, and the unload returns the
                // configured colours.
                server.Dispose();
                Assert.Contains("status bar: #FF1976D2, light content", launcher.Run("tap " + server.Url + "gone"));
            }
        }

        [Fact]
        public void FullScreenVideoAllowsEveryOrientationUntilItCloses()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);

                string screen = launcher.Run("fullscreen");
                Assert.Contains("modal: FullscreenPage", screen);
                Assert.Contains("orientation: FullSensor", screen);

                screen = launcher.Run("exitfullscreen");
                Assert.DoesNotContain("modal:", screen);
                Assert.Contains("orientation: Unspecified", screen);

                launcher.Run("fullscreen");
                // While full screen is open, back closes it and restores Unspecified orientation
                // instead of sending the app to the background.
                screen = launcher.Run("back");
                Assert.DoesNotContain("modal:", screen);
                Assert.Contains("orientation: Unspecified", screen);
                Assert.False(GartetroApplication.Current.ApplicationEvents.IsAppInBackground);
            }
        }

        [Fact]
        public void DownloadIsFetchedWithItsCookiesAndOpened()
        {
            using (var server = new TestServer())
            {
                var launcher = TestApp.Launch(assetsDirectory: server.AssetsDirectory);

                // Waits until count files have been opened; returns every opened file.
                Android.Content.Intent[] OpenedFiles(int count)
                {
                    // Intents with a Type count as opened files. Each "screen" run gives the
                    // asynchronous download a turn, and after 50 runs the loop gives up and
                    // returns whatever has been opened.
                    for (int i = 0; i < 50 && launcher.Device.StartedIntents.Count(x => x.Type != null) < count; i++)
                    {
                        launcher.Run("screen");
                    }
                    return launcher.Device.StartedIntents.Where(x => x.Type != null).ToArray();
                }

                // The app loaded "/" at launch and got the session cookie. The server returns the
                // PDF only with that cookie, and LastCookie confirms the download sent it.
                launcher.Run($"tap {server.Url}report.pdf");
                var opened = OpenedFiles(1).Single();
                Assert.Equal("application/pdf", opened.Type);
                Assert.Equal("session=abc", server.LastCookie);
                Assert.Equal("%PDF-1.4 report", File.ReadAllText(new Uri(opened.DataString).LocalPath));
                Assert.EndsWith("/report.pdf", opened.DataString);

                // Without prefetch the name and type come from the headers.
                File.Delete(new Uri(opened.DataString).LocalPath);
                // The first file was deleted just before this, so the File.Exists check below
                // shows a new download took place.
                _ = Gartetro.Utils.FileUtility.OpenExternalFileWithoutPrefetch($"{server.Url}report.pdf", null);
                // This second opened file is the last of the two.
                opened = OpenedFiles(2).Last();
                Assert.Equal("application/pdf", opened.Type);
                Assert.EndsWith("/report.pdf", opened.DataString);
                Assert.True(File.Exists(new Uri(opened.DataString).LocalPath));

                // A server that can't be reached opens nothing and ends the download quietly.
                using (var down = new TestServer(start: false))
                {
                    var failed = Gartetro.Utils.FileUtility.OpenExternalFileWithoutPrefetch($"{down.Url}report.pdf", null);
                    // The task is polled until it finishes, for at most 50 turns.
                    for (int i = 0; i < 50 && !failed.IsCompleted; i++)
                    {
                        launcher.Run("screen");
                    }
                    launcher.Run("screen");
                    // A null Exception means the task ended without faulting.
                    Assert.Null(failed.Exception);
                    // The count stays at 2, so the failed download opened nothing.
                    Assert.Equal(2, launcher.Device.StartedIntents.Count(x => x.Type != null));
                }
            }
        }
    }
}

/*
 * Runs a small HTTP site on a loopback port and writes the app's development configuration into a
 * temporary assets folder whose DefaultUri points at that site. The constructor first picks a free
 * port, then writes the configuration, and only then starts listening if asked to. A server built
 * with start set to false leaves the port closed, so the app sees an unreachable site until Start
 * is called. The serving loop runs on a background task and stores the Cookie header of each
 * request in LastCookie. Dispose closes the listener, which ends that loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Gartetro.Tests
{
    /// <summary>
    /// A small site on this machine: pages named by their path, a session cookie set on "/", and
    /// "/report.pdf" that needs that cookie. Writes a development configuration pointing at it.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private HttpListener _listener;

        public TestServer(bool start = true, string extraConfiguration = "")
        {
            // Port 0 lets the operating system choose a free port. The probe is stopped right away
            // so the HttpListener can bind that same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The folder name includes the port, so two servers alive at once, as in the download
            // test, write separate configuration files.
            AssetsDirectory = Path.Combine(Path.GetTempPath(), $"gartetro-assets-{Port}");
            Directory.CreateDirectory(AssetsDirectory);
            // extraConfiguration is placed just before the closing brace, so callers must start it
            // with a comma, for example `, "SharedCallbackUri": "..."`.
            File.WriteAllText(Path.Combine(AssetsDirectory, "configuration.json"), $@"{{
                ""DisplayLanguage"": ""en"", ""ShowLoadingMessage"": true, ""ShowVersionNumber"": true, ""ShowPoweredBy"": false,
                ""IsDevelopmentApp"": true, ""DefaultUri"": ""{Url}"", ""FirebaseProjectId"": ""sytedex-test"",
                ""LaunchIndicatorStyle"": ""Dark"", ""StatusBarBackgroundColor"": ""#1976D2"", ""StatusBarContentStyle"": ""Light""{extraConfiguration} }}");
            if (start)
            {
                Start();
            }
        }

        public int Port { get; }
        public string Url => $"http://127.0.0.1:{Port}/";
        public string AssetsDirectory { get; }
        public string LastCookie { get; private set; }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The loop runs on the thread pool so Start returns at once while requests keep being
            // served.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closing the listener makes GetContextAsync throw, and this return is how the
                    // loop ends after Dispose.
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                // This value is overwritten on every request, and it becomes null when a request
                // has no Cookie header.
                LastCookie = context.Request.Headers["Cookie"];
                byte[] body;
                // This is an exact string match. A request carrying any other cookie text, or
                // none, gets the HTML page instead of the PDF.
                if (path == "/report.pdf" && LastCookie == "session=abc")
                {
                    context.Response.ContentType = "application/pdf";
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=\"report.pdf\"");
                    body = Encoding.ASCII.GetBytes("%PDF-1.4 report");
                }
                else
                {
                    // Only the root path sets the session cookie, so a client must load "/" before
                    // "/report.pdf" returns the PDF.
                    if (path == "/")
                    {
                        context.Response.AddHeader("Set-Cookie", "session=abc; Path=/");
                    }
                    context.Response.ContentType = "text/html";
                    // The title holds the request path. Tests look for it in screen text such as
                    // "Page /b".
                    body = Encoding.UTF8.GetBytes($"<html><head><title>Page {path}</title></head><body></body></html>");
                }
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // The null check matters because _listener stays null when the server was never
            // started.
            _listener?.Close();
        }
    }
}

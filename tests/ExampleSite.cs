/*
 * Starts the example site as a child bash process on two free loopback ports and blocks until
 * Default.aspx answers. Dispose then stops it. The constructor walks up from the test binaries to
 * the folder holding Lorbelio.slnx to find example/start.sh.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lorbelio.Tests
{
    /// <summary>
    /// Runs the example site through the README's start command for the tests that need it.
    /// </summary>
    public class ExampleSite : IDisposable
    {
        readonly Process start;
        readonly string url;

        public string Url
        {
            get { return url; }
        }

        public ExampleSite()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Lorbelio.slnx")))
            {
                root = Path.GetDirectoryName(root);
            }
            var info = new ProcessStartInfo("bash", Path.Combine(root, "example", "start.sh"));
            info.UseShellExecute = false;
            info.EnvironmentVariables["PORT"] = FreePort().ToString();
            info.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            // The URL reuses the PORT value already written into the environment, so the tests and
            // the site agree on one port.
            url = "http://127.0.0.1:" + info.EnvironmentVariables["PORT"];
            start = Process.Start(info);
            var wait = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    new WebClient().DownloadString(url + "/Default.aspx");
                    return;
                }
                catch (WebException) when (wait.Elapsed.TotalSeconds < 180 && !start.HasExited)
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port, which is read back and released. The
        /// port is not reserved after Stop.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Sends kill's default signal and waits for that command, then gives the bash process
            // up to ten seconds to exit.
            Process.Start("kill", start.Id.ToString()).WaitForExit();
            start.WaitForExit(10000);
        }
    }
}

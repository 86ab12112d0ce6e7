/*
 * Gives each test its own app run. It resets the static Device state (data folder, cameras,
 * rotation and camera failure), optionally starts a Server on a free loopback port, and offers
 * helpers for driving and reading the app. A test constructs a Kiosk and calls Launch, optionally
 * saving a Configuration first. It then sends text commands through Do or LookUp and reads the
 * result, either from the returned screen text with Line or from live views with View and Banner.
 * Dispose stops the app and the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android;
using Android.Hardware;
using Android.Views;
using Android.Widget;
using AndroidHost;
using ClockInOut.Classes;
using ClockInServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClockInOut.Tests
{
    /// <summary>
    /// A device with a fresh data folder, the app started on it as the host starts it, and, when
    /// asked for, the server stand-in on a free port.
    /// </summary>
    public sealed class Kiosk : IDisposable
    {
        /// <summary>
        /// Each instance gets a distinct folder name from a GUID in "N" format (32 hex digits, no
        /// dashes), so one test cannot read another's saved configuration.
        /// </summary>
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "kiosk-" + Guid.NewGuid().ToString("N"));
        public Server Server { get; private set; }
        /// <summary>
        /// This value is kept when no server is started, and Config copies it into ServerUrl.
        /// </summary>
        public string Url { get; private set; } = "http://localhost:1";

        public Kiosk(bool server = true, string dataFile = "data.json", CameraFacing[] cameras = null)
        {
            // Every field is reset because the static state still holds whatever the previous test
            // left. For example, CameraFails would otherwise stay true after a camera failure
            // test.
            Device.DataDir = DataDir;
            Device.CameraFails = false;
            Device.Rotation = SurfaceOrientation.Rotation0;
            Device.Cameras.Clear();
            // A null list means one front camera. An empty array stays empty and gives a device
            // without cameras.
            Device.Cameras.AddRange(cameras ?? new[] { CameraFacing.Front });
            if (server)
            {
                // Binding to port 0 lets the OS choose a free port. The port is read and the
                // listener released so that Server.Start can bind to that number.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // The server loads its employee data from the named file in the test output folder
                // and keeps its own files under the kiosk's data folder.
                Server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile), Path.Combine(DataDir, "server"));
                Server.Start(port);
                Url = $"http://localhost:{port}";
            }
        }

        public Configuration Config(bool enableCamera = true, string timeSheetTypeId = "1") => new Configuration
        {
            ServerUrl = Url,
            Username = "kiosk",
            Password = "kiosk-pass",
            TimeSheetTypeId = timeSheetTypeId,
            EnableCamera = enableCamera
        };

        public Kiosk Launch(Configuration config = null)
        {
            // Without a configuration, nothing is written, so a fresh kiosk starts unconfigured.
            // Saving happens before Device.Launch so the app finds the file when it starts.
            config?.Save();
            Device.Launch(typeof(Activity1).Assembly);
            return this;
        }

        /// <summary>Runs the host's commands and returns the screen after the last one.</summary>
        public string Do(params string[] commands)
        {
            // The current screen is read first, so calling Do with no commands returns what is
            // already shown.
            string screen = Host.Screen();
            foreach (string command in commands)
                screen = Host.Command(command);
            return screen;
        }

        /// <summary>
        /// Each character becomes a tap on the keypad key with that label, followed by the lookup
        /// button. For example, "1001" becomes tap "1", tap "0", tap "0", tap "1", tap Lookup
        /// Employee.
        /// </summary>
        public string LookUp(string number) => Do(number.Select(c => $"tap \"{c}\"").Concat(new[] { "tap Lookup Employee" }).ToArray());

        public T View<T>(int id) where T : View => Device.Top.FindViewById<T>(id);

        /// <summary>The main screen's message, or null when none is shown.</summary>
        public TextView Banner => View<LinearLayout>(Resource.Id.pnlInfo)?.GetChildAt(0) as TextView;

        /// <summary>
        /// Returns the first line of the screen text that contains the given text. First throws
        /// InvalidOperationException when no line matches, which fails the test.
        /// </summary>
        public static string Line(string screen, string text) => screen.Split('\n').First(l => l.Contains(text));

        public void Dispose()
        {
            // The app is stopped before the server it may still be calling.
            Device.Stop();
            Server?.Stop();
        }
    }
}

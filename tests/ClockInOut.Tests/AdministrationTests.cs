using System.IO;
using System.Linq;
using Android;
using Android.Hardware;
using Android.Widget;
using ClockInOut.Classes;
using Plugin.SimpleLogger;
using Xunit;

namespace ClockInOut.Tests
{
    public class AdministrationTests
    {
        [Fact]
        public void ValidationShowsOnlyTheFirstMissingField()
        {
            using (var kiosk = new Kiosk(server: false).Launch())
            {
                // Views 1, 2 and 3 are the URL, username and password fields; each step fixes the
                // field just named, and the bare 'type 2' empties the username field.
                Assert.Contains("[dialog] Validation failure: The server URL is missing. [OK]", kiosk.Do("type 2 kiosk", "tap Save"));
                Assert.Contains("The server URL is not a valid absolute URL.", kiosk.Do("ok", "type 1 localhost", "tap Save"));
                Assert.Contains("The password is missing.", kiosk.Do("ok", "type 1 http://localhost:1", "tap Save"));
                Assert.Contains("The username is missing.", kiosk.Do("ok", "type 2", "type 3 x", "tap Save"));
                Assert.Null(Configuration.LoadFromFile());
            }
        }

        [Fact]
        public void CameraToggleGovernsForceFrontCameraAndRearOnlyDeviceIsReported()
        {
            using (var kiosk = new Kiosk(server: false, cameras: new[] { CameraFacing.Back }).Launch())
            {
                string screen = kiosk.Do();
                Assert.Contains("[dialog] Info: This device has only a rear camera.", screen);

                // Answering the info dialog and then turning on view 5, the camera switch, lets
                // view 6, the force-front switch, be checked.
                screen = kiosk.Do("ok", "tap 5", "tap 6");
                Assert.EndsWith("[checked]", Kiosk.Line(screen, "#tbForceFrontCamera"));

                // Turning the camera off again is expected to clear and disable the force-front
                // switch as well.
                screen = kiosk.Do("tap 5");
                Assert.EndsWith("[unchecked] [disabled]", Kiosk.Line(screen, "#tbForceFrontCamera"));
            }
        }

        [Fact]
        public void LogsAreShownAndClosed()
        {
            using (var kiosk = new Kiosk(server: false).Launch())
            {
                CrossSimpleLogger.Current.Info("a line to read");
                string screen = kiosk.Do("tap View logs");
                Assert.Contains("a line to read", Kiosk.Line(screen, "#txtLogs"));

                screen = kiosk.Do("tap Close logs");
                // Closing is expected to empty the log view and hide it.
                Assert.EndsWith("#txtLogs \"\" [hidden]", Kiosk.Line(screen, "#txtLogs"));
                Assert.Contains("== Clock-In/Out ==", kiosk.Do("tap Close"));
            }
        }

        [Fact]
        public void CheckConnectionReportsSuccessAndFailure()
        {
            using (var kiosk = new Kiosk())
            {
                kiosk.Launch();
                Assert.Contains("[dialog] Success: Logged in to the server.", kiosk.Do($"type 1 {kiosk.Url}", "type 2 kiosk", "type 3 kiosk-pass", "tap Check connection"));
                // The success dialog is answered first because taps are refused while a dialog is
                // open; only the password changes.
                Assert.Contains("[dialog] Error: Could not log in to the server.", kiosk.Do("ok", "type 3 wrong", "tap Check connection"));
            }
        }

        [Fact]
        public void SaveStoresTheRegularTimeTypeClosesAndTheMainScreenReloads()
        {
            using (var kiosk = new Kiosk())
            {
                kiosk.Launch();
                string screen = kiosk.Do($"type 1 {kiosk.Url}", "type 2 kiosk", "type 3 kiosk-pass", "tap Save");

                Assert.Contains("== Clock-In/Out ==", screen);
                Assert.EndsWith("[hidden]", Kiosk.Line(screen, "ToggleButton"));
                // The file must not hold the password as typed, although the administration screen
                // and LoadFromFile below give it back unchanged.
                Assert.DoesNotContain("kiosk-pass", File.ReadAllText(Path.Combine(kiosk.DataDir, "Configuration.json")));

                screen = kiosk.Do("tap Administration");
                Assert.Contains($"#txtWebAppUrl \"{kiosk.Url}\"", screen);
                Assert.Contains("#txtPassword \"kiosk-pass\"", screen);
                // Save is expected to have stored the regular time type's id, here 1.
                Assert.Contains("#lblTimeSheetTypeId \"1\"", screen);

                screen = kiosk.Do("tap 5", "tap Save");
                Assert.EndsWith("\"ON\" [checked]", Kiosk.Line(screen, "ToggleButton"));
                Configuration saved = Configuration.LoadFromFile();
                Assert.Equal(("1", "kiosk-pass", true), (saved.TimeSheetTypeId, saved.Password, saved.EnableCamera));
                kiosk.LookUp("2001");
                Assert.Contains("\"Maja Kovac (2001) clocked in.\" [background Green]", kiosk.Do("tap Clock IN for Maja Kovac"));
                // With the camera on, one clock-in is expected to leave exactly one photo on the
                // server.
                Assert.Single(kiosk.Server.Photos);
            }
        }

        [Fact]
        public void SaveWithoutARegularTimeTypeSavesNothing()
        {
            string data = Path.Combine(Path.GetTempPath(), "no-regular.json");
            // Every quoted "Regular" in the data file becomes "Holiday", so the codelists offer no
            // regular time type.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data.json")).Replace("\"Regular\"", "\"Holiday\""));
            using (var kiosk = new Kiosk(dataFile: data))
            {
                kiosk.Launch();
                string screen = kiosk.Do($"type 1 {kiosk.Url}", "type 2 kiosk", "type 3 kiosk-pass", "tap Save");

                Assert.Contains("[dialog] Fatal error: Could not get the regular time type", screen);
                // Once the fatal error is answered, the app stays on administration and nothing
                // has been saved.
                Assert.Contains("== Administration ==", kiosk.Do("ok"));
                Assert.Null(Configuration.LoadFromFile());
            }
        }

        [Fact]
        public void SubmitLogsPurgesOnlyWhatTheServerTook()
        {
            using (var kiosk = new Kiosk())
            {
                kiosk.Launch(kiosk.Config());
                CrossSimpleLogger.Current.Info("a line to submit");

                Assert.Contains("[dialog] Success: The log has been submitted.", kiosk.Do("tap Administration", "tap Submit logs"));
                // The submitted text carries the Android release, which the Build stub fixes at
                // 10, along with the logged line; that line then leaves the local log.
                Assert.Contains("Android version: 10", kiosk.Server.Logs.Single());
                Assert.Contains("a line to submit", kiosk.Server.Logs.Single());
                Assert.DoesNotContain("a line to submit", CrossSimpleLogger.Current.GetAllLogContent());

                CrossSimpleLogger.Current.Info("a line to keep");
                // With the server stopped, submitting fails and the line logged since the last
                // purge stays in the local log.
                kiosk.Server.Stop();
                Assert.Contains("[dialog] Error: Error submitting the log:", kiosk.Do("ok", "tap Submit logs"));
                Assert.Contains("a line to keep", CrossSimpleLogger.Current.GetAllLogContent());
            }
        }
    }
}

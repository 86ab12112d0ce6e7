/*
 * Runs xUnit facts that drive the kiosk app through Kiosk. They tap through text commands, then
 * assert on the rendered screen text and on the TimeSheets and Photos JSON lists the server
 * recorded. Several tests call Device.Stop and then Launch again inside one Kiosk. The app
 * restarts over the same data folder and server, with the configuration or the static Device state
 * changed in between. ClockedIn seeds an open time sheet on the server before launching, so
 * clock-out cases start from a clocked-in employee.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using Android.Hardware;
using Android.Views;
using ClockInOut.Classes;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ClockInOut.Tests
{
    public class KioskTests
    {
        [Fact]
        public void WithoutConfigurationAdministrationOpensAtMostOnceInFiveMinutes()
        {
            // No configuration is saved, so the first launch opens the Administration screen.
            using (var kiosk = new Kiosk(server: false).Launch())
            {
                Assert.Contains("== Administration ==", kiosk.Do());
                string screen = kiosk.Do("back");
                Assert.Contains("== Clock-In/Out ==", screen);
                Assert.EndsWith("[hidden]", Kiosk.Line(screen, "ToggleButton"));

                // The restart keeps the same data folder and still has no configuration. The
                // second launch must nevertheless land on the main screen instead of
                // Administration.
                Device.Stop();
                Assert.Contains("== Clock-In/Out ==", kiosk.Launch().Do());
            }
        }

        [Fact]
        public void KeypadAppendsDigitsAndBackspaceStopsAtEmpty()
        {
            using (var kiosk = new Kiosk(server: false))
            {
                kiosk.Launch(kiosk.Config());
                // The number field refuses typed input, so the keypad is the only way to enter
                // digits.
                Assert.Contains("(that view takes no typing (no keyboard opens))", kiosk.Do("type 2 123"));
                // Trace: "1", "1", "3" gives "113", Bck removes the last digit to give "11", and
                // "9" gives "119".
                Assert.Contains("EditText \"119\"", kiosk.Do("tap \"1\"", "tap \"1\"", "tap \"3\"", "tap Bck", "tap \"9\""));
                // Three Bck taps empty "119" and the fourth finds nothing to remove, so the field
                // stays empty and shows its hint.
                Assert.Contains("EditText \"\" (hint: Employee Number)", kiosk.Do("tap Bck", "tap Bck", "tap Bck", "tap Bck"));
            }
        }

        [Fact]
        public void ViewCameraTogglesThePreviewAndDisabledCameraHidesTheToggle()
        {
            using (var kiosk = new Kiosk(server: false))
            {
                string screen = kiosk.Launch(kiosk.Config()).Do();
                Assert.Contains("TextureView [camera preview running]", screen);
                // The preview starts running. Tapping the toggle labelled ON hides it, and tapping
                // the one labelled OFF shows it again.
                Assert.EndsWith("[hidden]", Kiosk.Line(kiosk.Do("tap ON"), "TextureView"));
                Assert.DoesNotContain("[hidden]", Kiosk.Line(kiosk.Do("tap OFF"), "TextureView"));

                Device.Stop();
                // When the camera is disabled in the configuration, the toggle is both disabled
                // and hidden.
                screen = kiosk.Launch(kiosk.Config(enableCamera: false)).Do();
                Assert.EndsWith("[disabled] [hidden]", Kiosk.Line(screen, "ToggleButton"));
            }
        }

        [Fact]
        public void ForcedFrontCameraUsesTheRearCameraOfARearOnlyDeviceAndTwoFrontCamerasOpenOne()
        {
            using (var kiosk = new Kiosk(server: false, cameras: new[] { CameraFacing.Back }))
            {
                // On a device with only a rear camera and the default configuration, the toggle is
                // shown unchecked and disabled.
                Assert.EndsWith("[unchecked] [disabled]", Kiosk.Line(kiosk.Launch(kiosk.Config()).Do(), "ToggleButton"));

                Device.Stop();
                Configuration config = kiosk.Config();
                // When the front camera is forced, the rear camera is still used and its preview
                // runs. The preview is still running after a trip to the Support screen and back.
                config.ForceFrontCamera = true;
                Assert.Contains("TextureView [camera preview running]", kiosk.Launch(config).Do());
                Assert.Contains("TextureView [camera preview running]", kiosk.Do("tap Support", "tap Close"));

                Device.Stop();
                // The device is rebuilt with two front cameras, and the preview must still run
                // after returning from Support.
                Device.Cameras.Clear();
                Device.Cameras.AddRange(new[] { CameraFacing.Front, CameraFacing.Front });
                kiosk.Launch(kiosk.Config());
                Assert.Contains("TextureView [camera preview running]", kiosk.Do("tap Support", "tap Close"));
            }
        }

        [Fact]
        public void LookupShowsClockedOutAndUnknownEmployeesAndResetClears()
        {
            using (var kiosk = new Kiosk())
            {
                kiosk.Launch(kiosk.Config());
                string screen = kiosk.LookUp("1001");
                // Employee number 1001 exists in the server's data and has no open time sheet, so
                // it shows as clocked out on a white banner. The clock button then names the
                // employee.
                Assert.Contains("TextView \"Ana Horvat (1001) is clocked out.\" [background White]", screen);
                Assert.Contains("Button \"Clock IN for Ana Horvat\"\n", screen);

                // Bck leaves "100", which is not an employee, so the lookup gives a red banner and
                // the clock button stays disabled.
                kiosk.Do("tap Bck");
                screen = kiosk.Do("tap Lookup Employee", "tap Lookup Employee");
                Assert.Contains("TextView \"Employee not found.\" [background Red]", screen);
                Assert.Contains("Button \"Clock IN/OUT\" [disabled]", screen);

                // Reset removes the banner, empties the field and disables itself until there is
                // something to clear again.
                screen = kiosk.Do("tap Reset");
                Assert.Null(kiosk.Banner);
                Assert.Contains("EditText \"\" (hint: Employee Number)", screen);
                Assert.Contains("Button \"Reset\" [disabled]", screen);
            }
        }

        [Fact]
        public void LookupWithoutTimeSheetTypeOrServerShowsAnError()
        {
            using (var kiosk = new Kiosk())
            {
                // With an empty time sheet type, the lookup stops with an error dialog.
                kiosk.Launch(kiosk.Config(timeSheetTypeId: ""));
                Assert.Contains("[dialog] Error: The time sheet type is not configured.", kiosk.LookUp("1001"));

                Device.Stop();
                kiosk.Launch(kiosk.Config());
                kiosk.LookUp("1001");
                // The first lookup succeeds. After the server stops, the next lookup shows an
                // error dialog and leaves clocking disabled.
                kiosk.Server.Stop();
                string screen = kiosk.Do("tap Lookup Employee");
                Assert.Contains("[dialog] Error: Looking up the employee failed:", screen);
                Assert.Contains("Button \"Clock IN/OUT\" [disabled]", screen);
            }
        }

        [Fact]
        public void ClockInSavesTheTimeSheetWithTheCamerasPhotoRotatedInPortrait()
        {
            using (var kiosk = new Kiosk())
            {
                kiosk.Launch(kiosk.Config());
                kiosk.LookUp("1001");
                string screen = kiosk.Do("tap Clock IN for Ana Horvat");

                Assert.Contains("TextView \"Ana Horvat (1001) clocked in.\" [background Green]", screen);
                Assert.Contains("TextureView [camera preview running]", screen);
                // The server records employee id 101 for number 1001, time type 1 and organization
                // 1. EndDateTimeIso is null, which marks the time sheet as open.
                JObject timeSheet = kiosk.Server.TimeSheets.Single();
                Assert.Equal((101, 1, 1), ((int)timeSheet["EmployeeId"], (int)timeSheet["TimeTypeId"], (int)timeSheet["OrganizationId"]));
                Assert.Equal(JTokenType.Null, timeSheet["EndDateTimeIso"].Type);
                // Exactly one photo was stored, and it is linked to the new time sheet through
                // TimeSheetId.
                Assert.Equal(timeSheet["Id"], kiosk.Server.Photos.Single()["TimeSheetId"]);
                // With the device at Rotation0, the stored photo is portrait, 150 wide by 200
                // high.
                Assert.Equal(new Size(150, 200), PhotoSize(kiosk.Server.Photos[0]));

                // After turning the device to Rotation90, the second clock-in stores a landscape
                // photo of 200 by 150, the width and height swapped.
                Device.Rotation = SurfaceOrientation.Rotation90;
                kiosk.LookUp("1002");
                kiosk.Do("tap Clock IN for Ivan Novak");
                Assert.Equal(new Size(200, 150), PhotoSize(kiosk.Server.Photos[1]));
            }
        }

        /// <summary>
        /// Decodes the base64 Photo field, checks that the image is a JPEG and returns its pixel
        /// size.
        /// </summary>
        private static Size PhotoSize(JObject photo)
        {
            using (var image = Image.FromStream(new MemoryStream(Convert.FromBase64String((string)photo["Photo"]))))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, image.RawFormat);
                return image.Size;
            }
        }

        [Fact]
        public void ClockInWithoutACameraSavesNoPhotoAndWarnsOnlyWhenTheCameraIsEnabled()
        {
            using (var kiosk = new Kiosk(cameras: new CameraFacing[0]))
            {
                kiosk.Launch(kiosk.Config());
                kiosk.LookUp("1001");
                // With no cameras and the camera enabled, clocking in still succeeds but shows an
                // orange warning that the photo was not saved.
                Assert.Contains("\"Ana Horvat (1001) clocked in. The photo could not be saved.\" [background Orange]", kiosk.Do("tap Clock IN for Ana Horvat"));

                Device.Stop();
                // Once a front camera is present but the camera is disabled in the configuration,
                // clocking in is green and shows no warning. Neither clock-in stored a photo.
                Device.Cameras.Add(CameraFacing.Front);
                kiosk.Launch(kiosk.Config(enableCamera: false));
                kiosk.LookUp("1002");
                Assert.Contains("\"Ivan Novak (1002) clocked in.\" [background Green]", kiosk.Do("tap Clock IN for Ivan Novak"));
                Assert.Equal(2, kiosk.Server.TimeSheets.Count);
                Assert.Empty(kiosk.Server.Photos);
            }
        }

        [Fact]
        public void CameraFailureIsReportedThenTheTimeSheetIsSavedWithoutPhoto()
        {
            using (var kiosk = new Kiosk())
            {
                kiosk.Launch(kiosk.Config());
                kiosk.LookUp("1001");
                // CameraFails is set after the lookup so that only taking the picture fails.
                Device.CameraFails = true;

                // The error dialog appears before anything is saved. The time sheet is stored only
                // after OK, without a photo and with the orange banner.
                Assert.Contains("[dialog] Error: Failed to get image from camera [OK]", kiosk.Do("tap Clock IN for Ana Horvat"));
                Assert.Empty(kiosk.Server.TimeSheets);
                Assert.Contains("[background Orange]", kiosk.Do("ok"));
                Assert.Single(kiosk.Server.TimeSheets);
                Assert.Empty(kiosk.Server.Photos);
            }
        }

        /// <summary>
        /// Adds an open time sheet with Id 50 for employee id 101, started the given span ago. It
        /// then launches with the camera disabled, so clocking out takes no photo. The caller owns
        /// the returned Kiosk and must dispose it.
        /// </summary>
        private static Kiosk ClockedIn(TimeSpan since)
        {
            var kiosk = new Kiosk();
            kiosk.Server.TimeSheets.Add(JObject.FromObject(new { Id = 50, EmployeeId = 101, TimeTypeId = 1, StartDateTimeIso = Utilities.ConvertDateTimeToIsoDateTime(DateTime.Now - since), EndDateTimeIso = (string)null }));
            kiosk.Launch(kiosk.Config(enableCamera: false));
            return kiosk;
        }

        [Fact]
        public void ClockOutShowsTheWorkedTimeTheServerRecorded()
        {
            using (var kiosk = ClockedIn(new TimeSpan(7, 45, 0)))
            {
                string screen = kiosk.LookUp("1001");
                // A span of 7 h 45 min shows as "07:45:0". The seconds that pass before the lookup
                // stay under ten, so the prefix still matches.
                Assert.Contains("\"Ana Horvat (1001) has been clocked in for 07:45:0", screen);

                screen = kiosk.Do("tap Clock OUT for Ana Horvat");
                JObject timeSheet = kiosk.Server.TimeSheets.Single();
                // The server records 7 h 45 min as 7.75 hours (45 / 60 = 0.75).
                Assert.Equal(7.75m, (decimal)timeSheet["TimeHours"]);
                // Start and end are formatted with the same utility the message uses, so the
                // expected text matches whatever times the server stored.
                string start = Utilities.ConvertDateTimeToString_YYYYMMDDHHMM(DateTime.Parse((string)timeSheet["StartDateTimeIso"]));
                string end = Utilities.ConvertDateTimeToString_YYYYMMDDHHMM(DateTime.Parse((string)timeSheet["EndDateTimeIso"]));
                Assert.Contains($"\"Ana Horvat (1001) clocked out after 7 h 45 min, from {start} to {end}.\" [background Green]", screen);
            }
        }

        [Fact]
        public void ClockOutFailureIsShownInRed()
        {
            using (var kiosk = ClockedIn(TimeSpan.FromHours(1)))
            {
                kiosk.LookUp("1001");
                // Stopping the server after the lookup makes the clock-out request fail, which is
                // shown on a red banner.
                kiosk.Server.Stop();
                Assert.Contains("\"Clocking in/out failed. Please try again.\" [background Red]", kiosk.Do("tap Clock OUT for Ana Horvat"));
            }
        }

        [Fact]
        public void FormClearsTenSecondsAfterClockingUnlessAButtonWasPressed()
        {
            using (var kiosk = ClockedIn(TimeSpan.FromHours(1)))
            {
                kiosk.LookUp("1001");
                kiosk.Do("tap Clock OUT for Ana Horvat");
                Assert.NotNull(kiosk.Banner);
                // Waiting 10.5 seconds after clocking out passes the ten-second limit, and the
                // banner is removed.
                kiosk.Do("wait 10.5");
                Assert.Null(kiosk.Banner);

                kiosk.LookUp("1001");
                kiosk.Do("tap Clock IN for Ana Horvat");
                // The lookup after clocking in is a button press, so the pending clear does not
                // happen. The screen after the wait is identical and still shows employee 1002.
                string screen = kiosk.LookUp("1002");
                Assert.Equal(screen, kiosk.Do("wait 10.5"));
                Assert.Contains("Ivan Novak (1002) is clocked out.", screen);
            }
        }
    }
}

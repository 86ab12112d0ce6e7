/*
 * Tests the Windows-side helper classes. It covers the StringEncryption round trip, jmImages
 * resizing, watermark placement and base64 conversion. LoggingManager is tested indirectly,
 * through a separate example program started under mono whose console output and files are
 * checked. The image tests write temporary PNGs with TempImage and load the results with
 * System.Drawing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ClockInClient.Win.Classes;
using Xunit;

namespace ClockInOut.Tests
{
    public class WinClassesTests
    {
        [Fact]
        public void StringEncryptionDecryptsWhatItEncryptedAndRefusesNonBase64()
        {
            // The ciphertext must differ from the plain text and decrypt back to it. Input that is
            // not valid base64 is rejected with FormatException.
            string cipher = StringEncryption.Encrypt("kiosk-pass");
            Assert.NotEqual("kiosk-pass", cipher);
            Assert.Equal("kiosk-pass", StringEncryption.Decrypt(cipher));
            Assert.Throws<FormatException>(() => StringEncryption.Decrypt("not base64!"));
        }

        /// <summary>
        /// LoggingManager reconfigures log4net from beside the entry assembly, which the test host
        /// does not have, so the example program runs it.
        /// </summary>
        [Fact]
        public void ExampleLogsReadsAndPurgesTheLogAndReducesAnImage()
        {
            // A new empty working folder ensures that the watermarked.jpg check sees only a file
            // written by this run.
            string bin = AppDomain.CurrentDomain.BaseDirectory, work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(bin, "WinClassesExample.exe")}\"") { WorkingDirectory = work, UseShellExecute = false, RedirectStandardOutput = true };
            // MONO_IOMAP=all makes mono map file paths case-insensitively and translate
            // backslashes.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process example = Process.Start(start))
            {
                // Output is read to the end before WaitForExit. Otherwise a full output pipe could
                // leave the child blocked while the test waits on it.
                string output = example.StandardOutput.ReadToEnd();
                example.WaitForExit();

                Assert.Equal(0, example.ExitCode);
                Assert.Contains("INFO Example - Example started.", output);
                Assert.Contains("Method Main throw the excepption", output);
                Assert.Contains("Reduced image: 800x600", output);
            }
            // The log beside the test binaries no longer contains the start line the example
            // printed, so the log was purged after being read.
            Assert.DoesNotContain("Example started.", File.ReadAllText(Path.Combine(bin, "ClockInClient.log")));
            Assert.True(File.Exists(Path.Combine(work, "watermarked.jpg")));
        }

        /// <summary>
        /// Writes a solid-colour PNG of the given size under a unique temp name and returns its
        /// path. The file is not deleted afterwards.
        /// </summary>
        private static string TempImage(int width, int height, Color color)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        [Fact]
        public void ReduceImageKeepsTheAspectRatioAndLeavesSmallImages()
        {
            string large = TempImage(1600, 1200, Color.White), small = TempImage(300, 200, Color.White);
            string target = Path.ChangeExtension(large, ".out.png");

            // A 1600×1200 image inside an 800×800 box is scaled by 0.5, the smaller of 800/1600
            // and 800/1200, giving 800×600.
            jmImages.ReduceImage(large, target, 800, 800, ImageFormat.Png);
            using (var reduced = Image.FromFile(target))
                Assert.Equal(new Size(800, 600), reduced.Size);

            // A 300×200 image already fits inside 800×800, so it is written at its original size.
            jmImages.ReduceImage(small, target, 800, 800, ImageFormat.Png);
            using (var same = Image.FromFile(target))
                Assert.Equal(new Size(300, 200), same.Size);
        }

        [Fact]
        public void WatermarkGoesToTheBottomRightCorner()
        {
            using (var main = new Bitmap(640, 480))
            using (var mark = new Bitmap(100, 50))
            {
                using (var g = Graphics.FromImage(mark))
                    g.Clear(Color.Red);

                // A 100×50 mark placed at the bottom right with zero offsets covers x 540 to 639
                // and y 430 to 479 of the 640×480 image. Point (545, 435) falls inside the mark
                // and (535, 425) falls outside it.
                jmImages.AddWaterMarkMem(main, mark, 0, 0, jmImages.VerticalAlign.Bottom, jmImages.HorizontalAlign.Right);

                Assert.Equal(Color.Red.ToArgb(), main.GetPixel(545, 435).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), main.GetPixel(535, 425).ToArgb());
            }
            Assert.NotEmpty(jmImages.ImageToBase64(TempImage(10, 10, Color.Blue), ImageFormat.Png));
        }
    }
}

/*
 * Configures log4net from log4net.config beside the executable, then sends an info entry and a
 * caught exception through LoggingManager, prints the current log file and deletes it. It then
 * takes an image and a watermark, either from the two arguments or as generated blank files. It
 * reduces the image with limits of 800 by 800, prints the resulting size, adds the watermark at
 * the bottom right and prints the length of the Base64 text. Every output file is written to the
 * working directory under a fixed name, so each run overwrites the last one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ClockInClient.Win.Classes;
using log4net.Config;

namespace WinClassesExample
{
    /// <summary>
    /// Runs the ClockInClient.Win library's calls that the Android app does not use: LoggingManager
    /// and jmImages. Usage: WinClassesExample.exe [IMAGE WATERMARK]; without arguments it makes
    /// blank placeholder images.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
            LoggingManager.Info("Example", "Example started.");
            try
            {
                // The exception is thrown and caught here so that LoggingManager.Exception
                // receives a real thrown exception with a stack trace.
                throw new InvalidOperationException("Example exception.");
            }
            catch (Exception ex)
            {
                LoggingManager.Exception("Example", "Main", ex);
            }
            Console.WriteLine(LoggingManager.GetCurrentLogFileContent());
            LoggingManager.DeleteCurrentLogFile();

            // Without arguments the image is a blank 1600x1200 JPEG, so the 800 limits passed
            // below actually have something to reduce.
            string image = args.Length > 0 ? args[0] : Placeholder("placeholder.jpg", 1600, 1200);
            string watermark = args.Length > 1 ? args[1] : Placeholder("watermark.png", 100, 50);
            jmImages.ReduceImage(image, "reduced.jpg", 800, 800, ImageFormat.Jpeg);
            // The using block disposes the Image, which releases GDI+'s lock on reduced.jpg before
            // AddWaterMark opens that file again.
            using (var reduced = Image.FromFile("reduced.jpg"))
                Console.WriteLine($"Reduced image: {reduced.Width}x{reduced.Height}");
            jmImages.AddWaterMark("reduced.jpg", watermark, "watermarked.jpg", 0, 0, jmImages.VerticalAlign.Bottom, jmImages.HorizontalAlign.Right, ImageFormat.Jpeg);
            Console.WriteLine($"Watermarked image as Base64: {jmImages.ImageToBase64("watermarked.jpg", ImageFormat.Jpeg).Length} characters");
        }

        private static string Placeholder(string fileName, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(fileName, fileName.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
            return fileName;
        }
    }
}

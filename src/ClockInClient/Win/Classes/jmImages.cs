using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using Image = System.Drawing.Image;
using System.Drawing.Imaging;
using System.IO;

namespace ClockInClient.Win.Classes
{
    /// <summary>
    ///        Imaging tool
    /// </summary>
    public class jmImages
    {
        /// <summary>Verical Alignment (x, middle, bottom)</summary>
        public enum VerticalAlign : int
        {
            Top = 0,
            Middle = 1,
            Bottom = 2
        }

        /// <summary>Verical Alignment (x, Center, right)</summary>
        public enum HorizontalAlign : int
        {
            Left = 0,
            Center = 1,
            Right = 2
        }

        public jmImages()
        {

        }

        /// <summary>
        /// Adds a watermark image to a main image in memory
        /// </summary>
        /// <param name="imgMain">Main image</param>
        /// <param name="imgWatermark">Watermark image</param>
        /// <param name="xCoord">X Pos Of the watermark</param>
        /// <param name="yCoord">Y Pos Of the watermark</param>
        /// <param name="va">Vertical Align to use</param>
        /// <param name="ha">Horizontal Align to use</param>
        public static void AddWaterMarkMem(Image imgMain, Image imgWatermark, int xCoord, int yCoord, VerticalAlign va, HorizontalAlign ha)
        {
            // Drawing goes straight onto imgMain, so the caller's image is changed in place;
            // indexed pixel formats make FromImage throw.
            var g = Graphics.FromImage(imgMain);

            // The alignment overrides any passed coordinate; xCoord and yCoord are used only for
            // values outside the enum members.
            if (va == VerticalAlign.Middle)
            {
                //Middle

                yCoord = (imgMain.Height - imgWatermark.Height) / 2;
                // A watermark taller than the main image is pinned to the top edge instead of
                // being placed at a negative offset.
                if (yCoord < 0) yCoord = 0;

            }
            else if (va == VerticalAlign.Top)
            {
                yCoord = 0;
            }
            else if (va == VerticalAlign.Bottom)
            {
                // Places the watermark flush with the bottom edge: 480 - 64 gives y = 416.
                yCoord = imgMain.Height - imgWatermark.Height;
                if (yCoord < 0) yCoord = 0;
            }

            if (ha == HorizontalAlign.Center)
            {
                // Same truncating halving as the vertical case: (640 - 101) / 2 gives 269.
                xCoord = (imgMain.Width - imgWatermark.Width) / 2;
                if (xCoord < 0) xCoord = 0;
            }
            else if (ha == HorizontalAlign.Left)
            {
                xCoord = 0;
            }
            else if (ha == HorizontalAlign.Right)
            {
                xCoord = imgMain.Width - imgWatermark.Width;
                if (xCoord < 0) xCoord = 0;
            }

            // The watermark is drawn at its own size; it is not scaled to fit, so a larger
            // watermark is clipped at the image edges.
            var rect = new Rectangle(xCoord, yCoord, imgWatermark.Width, imgWatermark.Height);

            g.DrawImage(imgWatermark, rect);
            // Draws the main image over itself after the watermark, in this order.
            g.DrawImage(imgMain, 0, 0);


            // Not wrapped in using, so an exception from DrawImage leaves the Graphics undisposed.
            g.Dispose();
        }
        /// <summary>
        /// Adds a watermarkimage to an image (file)
        /// </summary>
        /// <param name="srcFile">Image to watermark</param>
        /// <param name="srcWaterMarkFile">Image to use as watermark (must have transparent background)</param>
        /// <param name="strOutputFile">Output file</param>
        /// <param name="xCoord"></param>
        /// <param name="yCoord"></param>
        /// <param name="va"></param>
        /// <param name="ha"></param>
        public static void AddWaterMark(String srcFile, String srcWaterMarkFile, String strOutputFile, int xCoord, int yCoord, VerticalAlign va, HorizontalAlign ha, ImageFormat outputFormat)
        {
            //read Main image into bitmap
            var bmpMain = new Bitmap(srcFile);


            // Both bitmaps keep their source files locked until disposed, so strOutputFile must
            // not be either input file.
            Image imgWatermark = new Bitmap(srcWaterMarkFile);

            try
            {
                AddWaterMarkMem(bmpMain, imgWatermark, xCoord, yCoord, va, ha);


                bmpMain.Save(strOutputFile, outputFormat);
            }
            finally
            {
                // Disposed also when watermarking or saving throws.
                bmpMain.Dispose(); imgWatermark.Dispose();
            }

        }
        /// <summary>
        /// Reduces the size of an image in memory
        /// </summary>
        /// <param name="Source">Image To resize</param>
        /// <param name="Width">Max width of the image</param>
        /// <param name="Height">Max Height of the image</param>
        public static void ReduceImageMem(ref Image Source, double Width, double Height)
        {

            // Only shrinks; an image already within both limits is returned as the same object,
            // not copied.
            if ((Source.Width <= Width) && (Source.Height <= Height)) return; //doesnt change if image size is smaller or equal to given Width and Height

            //determining which factor of change is bigger
            double widthfactor, heightfactor;
            int newWidth, newHeight;
            // The larger factor marks the dimension that must shrink most, so that side is fixed
            // to its limit and the other follows the aspect ratio.
            widthfactor = 1 - (Width / Source.Width);
            heightfactor = 1 - (Height / Source.Height);

            // Factor changing calculation
            if (widthfactor > heightfactor)
            {
                // Example: 1600x1200 into 800x800 gives factors 0.5 and 0.333, so width 800 and
                // height 1200 * 0.5 = 600.
                newWidth = (int)Math.Round(Width); //round for truncating long decimals 
                newHeight = Convert.ToInt32(Math.Round(Source.Height * (Width / Source.Width)));
            }
            else
            {
                newHeight = (int)Math.Round(Height);
                newWidth = Convert.ToInt32(Math.Round(Source.Width * (Height / Source.Height)));
            }

            // Create new bitmap
            var NewBitmap = new Bitmap(newWidth, newHeight);
            // The new bitmap has the default pixel format and no copied resolution or metadata.
            Graphics NewGraphic = null;
            using (NewGraphic = Graphics.FromImage(NewBitmap))
            {
                // high quality mode
                NewGraphic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                NewGraphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                NewGraphic.InterpolationMode = InterpolationMode.HighQualityBicubic;

                // Draw to new bitmap
                NewGraphic.DrawImage(Source, 0, 0, newWidth, newHeight);

                // Assign resized bitmap object to source reference
                Source.Dispose();
                // The original image is disposed and the caller's reference now points to the new
                // bitmap, which the caller must dispose.
                Source = NewBitmap;
            }
        }
        /// <summary>
        /// reduces an image file
        /// </summary>
        /// <param name="SrcFile">Image file to resize</param>
        /// <param name="TargetFile">File to create</param>
        /// <param name="Width">Max width of target image</param>
        /// <param name="Height">Max height of target image</param>
        public static void ReduceImage(string SrcFile, string TargetFile, int Width, int Height, ImageFormat outputFormat)
        {
            // FromFile locks SrcFile until disposal, so TargetFile must differ from SrcFile or the
            // delete below fails.
            Image sourceImg = Image.FromFile(SrcFile);
            // The second reference lets the finally block see which object is current after
            // ReduceImageMem may replace it.
            Image imgToUpdate = sourceImg;

            try
            {

                ReduceImageMem(ref imgToUpdate, Width, Height);
                if (File.Exists(TargetFile)) File.Delete(TargetFile);
                imgToUpdate.Save(TargetFile, outputFormat);



            }
            finally
            {
                // When no resize happened both references are the same object and it is disposed
                // twice; when one did, sourceImg was already disposed inside ReduceImageMem.
                imgToUpdate.Dispose();
                sourceImg.Dispose();
            }


        }
        /// <summary>
        /// Re-encodes to the given format rather than returning the file's raw bytes, so output
        /// size and quality depend on format.
        /// </summary>
        public static string ImageToBase64(string fileName, ImageFormat format)
        {
            using (Image image = Image.FromFile(fileName))
            {
                using (MemoryStream m = new MemoryStream())
                {
                    image.Save(m, format);

                    byte[] imageBytes = m.ToArray();

                    // Convert byte[] to Base64 String
                    return Convert.ToBase64String(imageBytes);
                }
            }
        }

    }

}

// Stand-in for Android.Graphics: colours by name; bitmaps hand on to System.Drawing.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Android.Hardware;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly string name;

        private Color(string name)
        {
            this.name = name;
        }

        public static Color Black => new Color("Black");
        public static Color Green => new Color("Green");
        public static Color Orange => new Color("Orange");
        public static Color Red => new Color("Red");
        public static Color White => new Color("White");

        public override string ToString() => name;
    }

    public class SurfaceTexture
    {
        /// <summary>The camera whose preview is shown on this surface.</summary>
        public Camera Camera { get; internal set; }
    }

    public class Bitmap : IDisposable
    {
        internal readonly System.Drawing.Bitmap Image;

        internal Bitmap(System.Drawing.Bitmap image)
        {
            Image = image;
        }

        public int Width => Image.Width;
        public int Height => Image.Height;

        public enum CompressFormat
        {
            Jpeg
        }

        /// <summary>
        /// The filter argument is ignored, and System.Drawing scales with its default
        /// interpolation.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(new System.Drawing.Bitmap(src.Image, dstWidth, dstHeight));

        /// <summary>Cuts the area out of the source and rotates it by the matrix, in steps of 90 degrees.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var image = source.Image.Clone(new System.Drawing.Rectangle(x, y, width, height), source.Image.PixelFormat);
            // Only multiples of 90 degrees are applied; for example, -90 becomes 270. Any other
            // angle leaves the cut unrotated, whereas Android's Matrix rotates by any angle.
            switch (((int)m.Degrees % 360 + 360) % 360)
            {
                case 90: image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone); break;
                case 180: image.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone); break;
                case 270: image.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone); break;
            }
            return new Bitmap(image);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
            Image.Save(stream, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
            return true;
        }

        public void Dispose() => Image.Dispose();
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            using (var stream = new MemoryStream(data, offset, length))
            using (var decoded = System.Drawing.Image.FromStream(stream))
                return new Bitmap(new System.Drawing.Bitmap(decoded));
        }
    }

    public class Matrix
    {
        internal float Degrees { get; private set; }

        public bool PostRotate(float degrees)
        {
            Degrees += degrees;
            return true;
        }
    }
}

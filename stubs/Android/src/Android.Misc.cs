// Stand-in for Android.Graphics (Bitmap, BitmapFactory: decoded and re-encoded for real through
// SkiaSharp), Android.Runtime.ResourceIdManager and Android.Util.Log (Mono.Android).
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        readonly SKBitmap pixels;

        internal Bitmap(SKBitmap pixels)
        {
            this.pixels = pixels;
        }

        public enum CompressFormat
        {
            Jpeg,
            Png
        }

        /// <summary>Encodes the pixels to the stream; quality 0-100 is honoured for JPEG (PNG ignores it).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (quality < 0 || quality > 100)
            {
                throw new ArgumentException("quality must be 0..100");
            }
            SKEncodedImageFormat skFormat = format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
            using (SKData data = pixels.Encode(skFormat, quality))
            {
                if (data == null)
                {
                    return false;
                }
                data.SaveTo(stream);
                return true;
            }
        }

        /// <summary>Frees the pixels at once; the bitmap can't be drawn or encoded after it.</summary>
        public void Recycle() => pixels.Dispose();
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes a JPEG/PNG/WebP/GIF/BMP image; null when the bytes are no image (as on Android).</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (offset < 0 || length < 0 || offset + length > data.Length)
            {
                throw new IndexOutOfRangeException();
            }
            using (SKData encoded = SKData.CreateCopy(new ReadOnlySpan<byte>(data, offset, length)))
            {
                SKBitmap decoded = SKBitmap.Decode(encoded);
                return decoded == null ? null : new Bitmap(decoded);
            }
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>No library resources to renumber off-device.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    /// <summary>Logcat: lines go to standard error as "D/tag: message".</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            string line = level + "/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }
}

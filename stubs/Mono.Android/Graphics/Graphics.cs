// Stand-in of the Android host: Android.Graphics and drawables. The stand-in device has no screen to draw on:
// canvases, paints, paths and bitmaps keep their values and draw nothing.
using System;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public byte A { get { return (byte)(argb >> 24); } }
        public byte R { get { return (byte)(argb >> 16); } }
        public byte G { get { return (byte)(argb >> 8); } }
        public byte B { get { return (byte)argb; } }

        public int ToArgb()
        {
            return argb;
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }

        public static bool operator ==(Color left, Color right)
        {
            return left.argb == right.argb;
        }

        public static bool operator !=(Color left, Color right)
        {
            return left.argb != right.argb;
        }

        public override bool Equals(object obj)
        {
            return obj is Color other && other.argb == argb;
        }

        public override int GetHashCode()
        {
            return argb;
        }

        public override string ToString()
        {
            return "#" + ((uint)argb).ToString("X8", CultureInfo.InvariantCulture);
        }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color((byte)red, (byte)green, (byte)blue, (byte)alpha);
        }

        public static Color Rgb(int red, int green, int blue)
        {
            return Argb(255, red, green, blue);
        }

        /// <summary>Parses "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string colorString)
        {
            // Android's parseColor takes only #RRGGBB, #AARRGGBB or a color name and throws on
            // anything else. This stub also accepts #RGB, #ARGB and text without the #, and it
            // knows no color names.
            string hex = colorString.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                string expanded = string.Empty;
                foreach (char c in hex)
                {
                    expanded += new string(c, 2);
                }
                hex = expanded;
            }
            uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6)
            {
                value |= 0xFF000000;
            }
            return new Color(unchecked((int)value));
        }

        public static Color Transparent { get { return new Color(0); } }
        public static Color Black { get { return Rgb(0, 0, 0); } }
        public static Color White { get { return Rgb(255, 255, 255); } }
        public static Color Red { get { return Rgb(255, 0, 0); } }
        public static Color Green { get { return Rgb(0, 128, 0); } }
        public static Color DarkGreen { get { return Rgb(0, 100, 0); } }
        public static Color Blue { get { return Rgb(0, 0, 255); } }
        public static Color Gray { get { return Rgb(128, 128, 128); } }
        public static Color LightGray { get { return Rgb(211, 211, 211); } }
        public static Color DarkGray { get { return Rgb(169, 169, 169); } }
        public static Color Yellow { get { return Rgb(255, 255, 0); } }
        public static Color Orange { get { return Rgb(255, 165, 0); } }
        public static Color Purple { get { return Rgb(128, 0, 128); } }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        StrikeThruText = 16,
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public PaintFlags Flags { get; set; }
        /// <summary>
        /// AntiAlias is kept apart from Flags here, so new Paint(PaintFlags.AntiAlias) leaves it
        /// false, unlike Android; Alpha is likewise kept apart from Color.
        /// </summary>
        public bool AntiAlias { get; set; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12f;
        public Align TextAlign { get; set; }
        public Style CurrentStyle { get; private set; }
        public int Alpha { get; set; } = 255;
        public Typeface Typeface { get; set; }

        public void SetStyle(Style style)
        {
            CurrentStyle = style;
        }

        public float MeasureText(string text)
        {
            // This is a rough width, not Android's glyph measurement: half the text size per
            // character, so "abcd" at size 12 measures 24.
            return (text ?? string.Empty).Length * TextSize * 0.5f;
        }

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            bounds.Set(0, (int)-TextSize, (int)MeasureText(text.Substring(start, end - start)), 0);
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2,
        }
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get { return new Typeface(); } }
        public static Typeface DefaultBold { get { return new Typeface(); } }
    }

    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y) { }
        public void LineTo(float x, float y) { }
        public void Close() { }
        public void Reset() { }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public int Width() { return Right - Left; }
        public int Height() { return Bottom - Top; }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool Contains(int x, int y)
        {
            return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
        }

        /// <summary>
        /// Always 0, even for a canvas made from a bitmap, whose size Android would report.
        /// </summary>
        public int Width { get { return 0; } }
        public int Height { get { return 0; } }

        public void DrawArc(float left, float top, float right, float bottom, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
        public void DrawPoint(float x, float y, Paint paint) { }
        public void DrawRect(RectF rect, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawColor(Color color) { }
        /// <summary>
        /// Android returns the save count, which grows with each Save; this always gives 1.
        /// </summary>
        public int Save() { return 1; }
        public void Restore() { }
        public void Rotate(float degrees) { }
        public void Rotate(float degrees, float px, float py) { }
        public void Translate(float dx, float dy) { }
        public void Scale(float sx, float sy) { }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsRecycled { get; private set; }

        public void Recycle()
        {
            IsRecycled = true;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            // The config is ignored and sizes are not checked, whereas Android throws for a width
            // or height of 0 or less.
            return new Bitmap(width, height);
        }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get { return new Config(); } }
        }
    }

    /// <summary>Decodes nothing: a resource image gives an empty bitmap of a fixed size.</summary>
    public static class BitmapFactory
    {
        private const int ImageWidth = 400;
        private const int ImageHeight = 150;

        public static Bitmap DecodeResource(Resources res, int id)
        {
            return new Bitmap(ImageWidth, ImageHeight);
        }

        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            if (opts != null)
            {
                // Any sample size divides the size here, while Android rounds it down to a power
                // of two: 3 gives 133 by 50 here, where Android would decode at 200 by 75.
                int sample = Math.Max(1, opts.InSampleSize);
                opts.OutWidth = ImageWidth / sample;
                opts.OutHeight = ImageHeight / sample;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }
            return new Bitmap(opts?.OutWidth ?? ImageWidth, opts?.OutHeight ?? ImageHeight);
        }

        public static Bitmap DecodeFile(string pathName)
        {
            // Any existing file gives a bitmap, even one that is not an image, which Android would
            // decode to null.
            return System.IO.File.Exists(pathName) ? new Bitmap(ImageWidth, ImageHeight) : null;
        }

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable()
        {
        }

        internal Drawable(int resourceId)
        {
            ResourceId = resourceId;
        }

        /// <summary>The drawable resource this was made from, or 0.</summary>
        public int ResourceId { get; private set; }

        public int Alpha { get; set; } = 255;

        /// <summary>
        /// Bounds are dropped here, whereas Android's Drawable stores them for later reads.
        /// </summary>
        public virtual void SetBounds(int left, int top, int right, int bottom)
        {
        }

        public virtual void Draw(Android.Graphics.Canvas canvas)
        {
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable()
        {
        }

        public BitmapDrawable(Resources res, Android.Graphics.Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Android.Graphics.Bitmap Bitmap { get; private set; }
    }

    public class AnimationDrawable : Drawable
    {
        public bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }
}

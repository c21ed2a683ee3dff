// Stand-in of the Android host: Android.Util (attribute sets, display metrics of the stand-in tablet,
// typed values, Base64).
using System;

namespace Android.Util
{
    /// <summary>The attributes of one layout element, as the inflater hands them to a view's constructor.</summary>
    public interface IAttributeSet : IDisposable
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The display of the stand-in device: a 10-inch tablet, 800 x 1280 pixels at 160 dpi.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int DensityDpi { get; set; }
        public float ScaledDensity { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }

        internal static DisplayMetrics Tablet()
        {
            return new DisplayMetrics
            {
                Density = 1f,
                DensityDpi = 160,
                ScaledDensity = 1f,
                WidthPixels = 800,
                HeightPixels = 1280,
                Xdpi = 160f,
                Ydpi = 160f,
            };
        }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt:
                    return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In:
                    return value * metrics.Xdpi;
                case ComplexUnitType.Mm:
                    return value * metrics.Xdpi / 25.4f;
                default:
                    return value;
            }
        }
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0,
        NoPadding = 1,
        NoWrap = 2,
        Crlf = 4,
        UrlSafe = 8,
    }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            string text = Convert.ToBase64String(input);
            if ((flags & Base64Flags.UrlSafe) != 0)
            {
                text = text.Replace('+', '-').Replace('/', '_');
            }
            if ((flags & Base64Flags.NoPadding) != 0)
            {
                text = text.TrimEnd('=');
            }
            // Crlf is ignored here: lines always end in '\n', while Android ends them in "\r\n"
            // when Crlf is set.
            if ((flags & Base64Flags.NoWrap) == 0)
            {
                System.Text.StringBuilder wrapped = new System.Text.StringBuilder();
                for (int i = 0; i < text.Length; i += 76)
                {
                    wrapped.Append(text, i, Math.Min(76, text.Length - i)).Append('\n');
                }
                text = wrapped.ToString();
            }
            return text;
        }

        public static byte[] Decode(string input, Base64Flags flags)
        {
            // The flags are ignored here: '-' and '_' are always read as '+' and '/', while
            // Android accepts them only with UrlSafe.
            string text = input.Replace("\n", string.Empty).Replace('-', '+').Replace('_', '/');
            while (text.Length % 4 != 0)
            {
                text += "=";
            }
            return Convert.FromBase64String(text);
        }
    }
}

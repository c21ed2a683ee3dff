// Stand-in of the vendor SDK: attributes, defaults and small helpers of Trimble.Ems.Cross.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Trimble.Ems.Cross
{
    public enum Developers
    {
        IxbeVan,
        Telvarel,
        Vellafen
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class CodeAttribute : Attribute
    {
        public CodeAttribute(Developers developer)
        {
            Developer = developer;
        }

        public Developers Developer { get; private set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public static class Defaults
    {
        /// <summary>Id of the default (WGS84) coordinate system.</summary>
        public const int DefaultId = 0;

        public static bool IsDefaultId(int id)
        {
            return id == DefaultId;
        }

        public static bool IsDefaultValue(this double value)
        {
            return double.IsNaN(value);
        }
    }

    public static class ForEachExts
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }

    /// <summary>Named text values kept in one string: key=value pairs separated by ';' ('\' escapes).</summary>
    public class ParameterPack
    {
        private readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        public ParameterPack()
        {
        }

        public ParameterPack(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var current = new StringBuilder();
            string key = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    current.Append(text[++i]);
                }
                else if (c == '=' && key == null)
                {
                    key = current.ToString();
                    current.Clear();
                }
                else if (c == ';')
                {
                    if (key != null)
                    {
                        Add(key, current.ToString());
                    }
                    key = null;
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            if (key != null)
            {
                Add(key, current.ToString());
            }
        }

        public void Add(string key, string value)
        {
            items.RemoveAll(x => x.Key == key);
            items.Add(new KeyValuePair<string, string>(key, value));
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool TryGet(string key, ref string value)
        {
            foreach (var item in items)
            {
                if (item.Key == key)
                {
                    value = item.Value;
                    return true;
                }
            }
            return false;
        }

        public bool TryGetBool(string key, ref bool value)
        {
            string text = null;
            bool parsed;
            if (TryGet(key, ref text) && bool.TryParse(text, out parsed))
            {
                value = parsed;
                return true;
            }
            return false;
        }

        public double GetDoubleEx(string key, double defaultValue)
        {
            string text = null;
            double parsed;
            if (TryGet(key, ref text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return defaultValue;
        }

        public int GetIntegerEx(string key, int defaultValue)
        {
            string text = null;
            int parsed;
            if (TryGet(key, ref text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return parsed;
            }
            return defaultValue;
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace("=", "\\=");
        }

        public override string ToString()
        {
            return string.Join(";", items.Select(x => Escape(x.Key) + "=" + Escape(x.Value)));
        }
    }
}

namespace Trimble.Ems.Cross.Types
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}

namespace Trimble.Ems.Cross.Mathematic
{
    public static class MathTool
    {
        /// <summary>Angle in degrees from direction (x1,y1) to direction (x2,y2), counter-clockwise positive, in (-180,180].</summary>
        public static double Angle(double x1, double y1, double x2, double y2)
        {
            double a = Math.Atan2(x1 * y2 - y1 * x2, x1 * x2 + y1 * y2);
            return a * 180.0 / Math.PI;
        }

        public static bool AngleEqual(double a, double b, int digits)
        {
            double d = ModPositive(a - b, 360);
            if (d > 180) d = 360 - d;
            return Math.Round(d, digits) == 0;
        }

        public static double Distance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        public static double Distance(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1));
        }

        public static double ModPositive(double value, double modulus)
        {
            double r = value % modulus;
            return r < 0 ? r + modulus : r;
        }
    }
}

namespace Trimble.Ems.Cross
{
    /// <summary>Calibration of the camera view used to draw the level bubble: offsets, scale and translation in view pixels.</summary>
    public class CameraViewParameter
    {
        public double Ax { get; set; }
        public double Ay { get; set; }
        public double Bx { get; set; }
        public double By { get; set; }
        public double Scale { get; set; }
        public double Tx { get; set; }
        public double Ty { get; set; }
    }
}

namespace Trimble.Ems.Cross
{
    public static class StringExtensions
    {
        public static bool ContainsCaseInsensitive(this string text, string value)
        {
            return text != null && value != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}

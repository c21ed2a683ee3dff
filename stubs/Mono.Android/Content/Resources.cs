// Stand-in of the Android host: Android.Content.Res (the app's resources read from Resources/values/*.xml,
// the configuration, styled attributes of custom views).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Content.Res
{
    [Flags]
    public enum ScreenLayout
    {
        SizeUndefined = 0,
        SizeSmall = 1,
        SizeNormal = 2,
        SizeLarge = 3,
        SizeXlarge = 4,
        SizeMask = 15,
        LongNo = 16,
        LongMask = 48,
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Configuration()
        {
            Locale = Java.Util.Locale.Default;
            ScreenLayout = ScreenLayout.SizeLarge | ScreenLayout.LongNo;
            Orientation = Orientation.Portrait;
            FontScale = 1f;
        }

        public Configuration(Configuration other)
        {
            // Only locale, screen layout, orientation and font scale are copied; the screen dp
            // sizes keep their default values, unlike Android, which copies every field.
            UpdateFrom(other);
        }

        public Java.Util.Locale Locale { get; set; }

        public LocaleList Locales
        {
            get { return new LocaleList(Locale); }
            set { Locale = value?.Get(0) ?? Locale; }
        }

        public ScreenLayout ScreenLayout { get; set; }

        public Orientation Orientation { get; set; }

        public float FontScale { get; set; }

        public int SmallestScreenWidthDp { get; set; } = 800;

        public int ScreenWidthDp { get; set; } = 800;

        public int ScreenHeightDp { get; set; } = 1280;

        public void SetLocale(Java.Util.Locale locale)
        {
            Locale = locale;
        }

        internal void UpdateFrom(Configuration other)
        {
            Locale = other.Locale;
            ScreenLayout = other.ScreenLayout;
            Orientation = other.Orientation;
            FontScale = other.FontScale;
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        public System.IO.Stream Open(string fileName)
        {
            return System.IO.File.OpenRead(System.IO.Path.Combine(Device.ResourcesDir, "..", "Assets", fileName));
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();
        internal static readonly Theme AppTheme = new Theme();

        private readonly Configuration configuration = new Configuration();
        private readonly DisplayMetrics displayMetrics = DisplayMetrics.Tablet();

        public Configuration Configuration { get { return configuration; } }

        public DisplayMetrics DisplayMetrics { get { return displayMetrics; } }

        public static Resources System { get { return App; } }

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            // The metrics argument is ignored and only the four fields that UpdateFrom copies
            // change, unlike Android, which also applies the given display metrics.
            if (config != null && config != configuration)
            {
                configuration.UpdateFrom(config);
            }
        }

        public string GetString(int id)
        {
            string value = Device.ValueOf("string", id);
            if (value == null)
            {
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            }
            if (value.StartsWith("@string/", StringComparison.Ordinal))
            {
                // A string that names another (the RTX screen's link labels are the link types' own).
                return GetString(Device.IdOf("string", value.Substring("@string/".Length)));
            }
            return value;
        }

        public string GetString(int id, params object[] formatArgs)
        {
            return JavaFormat(GetString(id), formatArgs);
        }

        public Java.Lang.ICharSequence GetText(int id)
        {
            return new Java.Lang.String(GetString(id));
        }

        public string[] GetStringArray(int id)
        {
            string[] items = Device.ArrayOf(id);
            if (items == null)
            {
                throw new NotFoundException("Array resource ID #0x" + id.ToString("x"));
            }
            return items;
        }

        public Java.Lang.ICharSequence[] GetTextArray(int id)
        {
            return Array.ConvertAll(GetStringArray(id), s => (Java.Lang.ICharSequence)new Java.Lang.String(s));
        }

        public int[] GetIntArray(int id)
        {
            return Array.ConvertAll(GetStringArray(id), s => int.Parse(s, CultureInfo.InvariantCulture));
        }

        public int GetInteger(int id)
        {
            string value = Device.ValueOf("integer", id);
            if (value == null)
            {
                throw new NotFoundException("Integer resource ID #0x" + id.ToString("x"));
            }
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int id)
        {
            // A missing id gives false here, unlike Android, which throws NotFoundException.
            return Device.ValueOf("bool", id) == "true";
        }

        public Color GetColor(int id)
        {
            string value = Device.ValueOf("color", id);
            if (value == null)
            {
                throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
            }
            return Color.ParseColor(value);
        }

        public Color GetColor(int id, Theme theme)
        {
            return GetColor(id);
        }

        public ColorStateList GetColorStateList(int id)
        {
            // Only one colour is kept, unlike Android, which reads a colour state list with
            // per-state colours.
            return new ColorStateList(GetColor(id));
        }

        /// <summary>A dimension in pixels of the stand-in tablet (dp and sp count as pixels times the density).</summary>
        public float GetDimension(int id)
        {
            string value = Device.ValueOf("dimen", id);
            if (value == null)
            {
                throw new NotFoundException("Dimension resource ID #0x" + id.ToString("x"));
            }
            return ParseDimension(value, displayMetrics);
        }

        public int GetDimensionPixelSize(int id)
        {
            // Math.Round rounds halves to even, so 2.5 gives 2. Android rounds halves up and turns
            // any nonzero size below one pixel into 1 (or -1), so 0.3 gives 1 there but 0 here.
            return (int)Math.Round(GetDimension(id));
        }

        public int GetDimensionPixelOffset(int id)
        {
            return (int)GetDimension(id);
        }

        public Drawable GetDrawable(int id)
        {
            // The id is not checked, unlike Android, which throws NotFoundException for an unknown
            // drawable.
            return new Drawable(id);
        }

        public Drawable GetDrawable(int id, Theme theme)
        {
            return new Drawable(id);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return Device.FindId(defType, name);
        }

        public string GetResourceEntryName(int id)
        {
            return Device.NameOf(id);
        }

        public string GetResourceName(int id)
        {
            return Device.PackageName + ":" + Device.KindOf(id) + "/" + Device.NameOf(id);
        }

        public System.IO.Stream OpenRawResource(int id)
        {
            return global::System.IO.File.OpenRead(Device.RawFile(id));
        }

        internal static float ParseDimension(string value, DisplayMetrics metrics)
        {
            value = value.Trim();
            int unit = value.Length;
            while (unit > 0 && !char.IsDigit(value[unit - 1]) && value[unit - 1] != '.')
            {
                unit--;
            }
            float number = float.Parse(value.Substring(0, unit), CultureInfo.InvariantCulture);
            switch (value.Substring(unit))
            {
                case "dp":
                case "dip":
                    return number * metrics.Density;
                case "sp":
                    return number * metrics.ScaledDensity;
                case "pt":
                    return number * metrics.Xdpi / 72f;
                case "in":
                    return number * metrics.Xdpi;
                case "mm":
                    return number * metrics.Xdpi / 25.4f;
                default:
                    return number;
            }
        }

        /// <summary>Formats a string resource with Java's format specifiers (%s, %d, %1$s, %.2f ...).</summary>
        internal static string JavaFormat(string format, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }
            StringBuilder sb = new StringBuilder();
            int next = 0;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '%' || i + 1 >= format.Length)
                {
                    sb.Append(c);
                    continue;
                }
                if (format[i + 1] == '%')
                {
                    sb.Append('%');
                    i++;
                    continue;
                }
                if (format[i + 1] == 'n')
                {
                    sb.Append('\n');
                    i++;
                    continue;
                }
                int j = i + 1;
                int index = -1;
                int digitsEnd = j;
                while (digitsEnd < format.Length && char.IsDigit(format[digitsEnd]))
                {
                    digitsEnd++;
                }
                if (digitsEnd < format.Length && digitsEnd > j && format[digitsEnd] == '$')
                {
                    index = int.Parse(format.Substring(j, digitsEnd - j), CultureInfo.InvariantCulture) - 1;
                    j = digitsEnd + 1;
                }
                int specStart = j;
                while (j < format.Length && !char.IsLetter(format[j]))
                {
                    j++;
                }
                if (j >= format.Length)
                {
                    sb.Append(format, i, format.Length - i);
                    break;
                }
                string flags = format.Substring(specStart, j - specStart);
                char conversion = format[j];
                object arg = index >= 0 ? (index < args.Length ? args[index] : null) : (next < args.Length ? args[next++] : null);
                if (arg is Java.Lang.Integer integer)
                {
                    arg = integer.IntValue();
                }
                else if (arg is Java.Lang.Object wrapped)
                {
                    arg = wrapped.ToString();
                }
                // Only d and f are converted. Every other conversion, such as x, appends the
                // argument as it is. Width flags are ignored, and a missing argument appends
                // nothing, unlike Java's String.format, which throws.
                switch (char.ToLowerInvariant(conversion))
                {
                    case 'd':
                        sb.Append(Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                        break;
                    case 'f':
                        int decimals = 6;
                        int dot = flags.IndexOf('.');
                        if (dot >= 0)
                        {
                            decimals = int.Parse(flags.Substring(dot + 1), CultureInfo.InvariantCulture);
                        }
                        sb.Append(Convert.ToDouble(arg, CultureInfo.InvariantCulture).ToString("F" + decimals, CultureInfo.InvariantCulture));
                        break;
                    default:
                        sb.Append(arg);
                        break;
                }
                i = j;
            }
            return sb.ToString();
        }

        public class NotFoundException : Java.Lang.Throwable
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public sealed class Theme : Java.Lang.Object
        {
            public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
            {
                // The style arguments and the theme are ignored, and no context is passed; values
                // come only from the layout element's own attributes.
                return new TypedArray(null, set, attrs);
            }

            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                // This always gives false, unlike Android, which resolves attributes the theme
                // defines.
                return false;
            }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(Color color)
        {
            DefaultColor = color.ToArgb();
        }

        public int DefaultColor { get; private set; }

        public static ColorStateList ValueOf(Color color)
        {
            return new ColorStateList(color);
        }
    }

    /// <summary>The custom attributes of a view's layout element, looked up by the names of the styleable's attribute ids.</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly Context context;
        private readonly IAttributeSet set;
        private readonly int[] attrs;

        internal TypedArray(Context context, IAttributeSet set, int[] attrs)
        {
            this.context = context;
            this.set = set;
            this.attrs = attrs ?? new int[0];
        }

        public int Length()
        {
            return attrs.Length;
        }

        public int IndexCount { get { return attrs.Length; } }

        private string Raw(int index)
        {
            if (set == null || index < 0 || index >= attrs.Length)
            {
                return null;
            }
            string name = Device.NameOf(attrs[index]);
            if (name == null)
            {
                return null;
            }
            for (int i = 0; i < set.AttributeCount; i++)
            {
                if (set.GetAttributeName(i) == name)
                {
                    return set.GetAttributeValue(i);
                }
            }
            return null;
        }

        public bool HasValue(int index)
        {
            return Raw(index) != null;
        }

        public string GetString(int index)
        {
            string value = Raw(index);
            if (value != null && value.StartsWith("@string/", StringComparison.Ordinal))
            {
                return Resources.App.GetString(Device.IdOf("string", value.Substring("@string/".Length)));
            }
            return value;
        }

        public Java.Lang.ICharSequence GetText(int index)
        {
            string value = GetString(index);
            return value == null ? null : new Java.Lang.String(value);
        }

        public bool GetBoolean(int index, bool defValue)
        {
            string value = Raw(index);
            return value == null ? defValue : value == "true";
        }

        public int GetInt(int index, int defValue)
        {
            int result;
            return int.TryParse(Raw(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defValue;
        }

        public int GetInteger(int index, int defValue)
        {
            string value = Raw(index);
            if (value != null && value.StartsWith("@integer/", StringComparison.Ordinal))
            {
                return Resources.App.GetInteger(Device.IdOf("integer", value.Substring("@integer/".Length)));
            }
            return GetInt(index, defValue);
        }

        public float GetFloat(int index, float defValue)
        {
            float result;
            return float.TryParse(Raw(index), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defValue;
        }

        public float GetDimension(int index, float defValue)
        {
            string value = Raw(index);
            if (value == null)
            {
                return defValue;
            }
            if (value.StartsWith("@dimen/", StringComparison.Ordinal))
            {
                return Resources.App.GetDimension(Device.IdOf("dimen", value.Substring("@dimen/".Length)));
            }
            return Resources.ParseDimension(value, Resources.App.DisplayMetrics);
        }

        public int GetDimensionPixelSize(int index, int defValue)
        {
            return (int)Math.Round(GetDimension(index, defValue));
        }

        public Color GetColor(int index, Color defValue)
        {
            string value = Raw(index);
            if (value == null)
            {
                return defValue;
            }
            if (value.StartsWith("@color/", StringComparison.Ordinal))
            {
                return Resources.App.GetColor(Device.IdOf("color", value.Substring("@color/".Length)));
            }
            return Color.ParseColor(value);
        }

        public int GetColor(int index, int defValue)
        {
            return Raw(index) == null ? defValue : GetColor(index, Color.Black).ToArgb();
        }

        public int GetResourceId(int index, int defValue)
        {
            string value = Raw(index);
            if (value == null || !value.StartsWith("@", StringComparison.Ordinal))
            {
                return defValue;
            }
            string reference = value.TrimStart('@', '+');
            int slash = reference.IndexOf('/');
            return slash < 0 ? defValue : Device.FindId(reference.Substring(0, slash), reference.Substring(slash + 1));
        }

        public Drawable GetDrawable(int index)
        {
            int id = GetResourceId(index, 0);
            return id == 0 ? null : new Drawable(id);
        }

        /// <summary>
        /// The body is empty, unlike Android, which returns the array to a pool after which it must
        /// not be used.
        /// </summary>
        public void Recycle()
        {
        }
    }
}

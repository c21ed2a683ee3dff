// Stand-in of the Android host: Java.Util, Java.Text, Java.IO and Java.Net types the app calls.
using System;
using System.Globalization;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        private static Locale defaultLocale;

        public Locale(string language) : this(language, string.Empty)
        {
        }

        public Locale(string language, string country)
        {
            Language = (language ?? string.Empty).ToLowerInvariant();
            Country = (country ?? string.Empty).ToUpperInvariant();
        }

        public static Locale Default
        {
            // The default here is a fixed en_US until it is set, unlike Android, where it comes
            // from the device's system locale.
            get { return defaultLocale ?? (defaultLocale = new Locale("en", "US")); }
            set { defaultLocale = value; }
        }

        public static Locale English { get { return new Locale("en"); } }
        public static Locale Us { get { return new Locale("en", "US"); } }
        public static Locale Chinese { get { return new Locale("zh"); } }
        public static Locale China { get { return new Locale("zh", "CN"); } }
        public static Locale Prc { get { return new Locale("zh", "CN"); } }
        public static Locale SimplifiedChinese { get { return new Locale("zh", "CN"); } }
        public static Locale Taiwan { get { return new Locale("zh", "TW"); } }
        public static Locale TraditionalChinese { get { return new Locale("zh", "TW"); } }

        public string Language { get; private set; }

        public string Country { get; private set; }

        public string DisplayLanguage
        {
            get
            {
                try
                {
                    // Always gives the English name, for example "Chinese" for zh. Android names
                    // the language in the default locale's own language.
                    return new CultureInfo(Language).EnglishName;
                }
                catch (CultureNotFoundException)
                {
                    return Language;
                }
            }
        }

        public static void SetDefault(Locale locale)
        {
            Default = locale;
        }

        public override string ToString()
        {
            return Country.Length == 0 ? Language : Language + "_" + Country;
        }

        public override bool Equals(object obj)
        {
            return obj is Locale other && other.Language == Language && other.Country == Country;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        internal CultureInfo Culture
        {
            get
            {
                try
                {
                    return new CultureInfo(Country.Length == 0 ? Language : Language + "-" + Country);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }
    }
}

namespace Java.Text
{
    public class NumberFormat : Java.Lang.Object
    {
        public static NumberFormat GetInstance(Java.Util.Locale locale)
        {
            // A null locale falls back to the default here. Java's NumberFormat.getInstance throws
            // NullPointerException instead.
            return new DecimalFormat(locale ?? Java.Util.Locale.Default);
        }

        public static NumberFormat Instance { get { return GetInstance(Java.Util.Locale.Default); } }
    }

    public class DecimalFormat : NumberFormat
    {
        internal DecimalFormat(Java.Util.Locale locale)
        {
            DecimalFormatSymbols = new DecimalFormatSymbols(locale);
        }

        public DecimalFormatSymbols DecimalFormatSymbols { get; private set; }
    }

    public class DecimalFormatSymbols : Java.Lang.Object
    {
        public DecimalFormatSymbols(Java.Util.Locale locale)
        {
            DecimalSeparator = locale.Culture.NumberFormat.NumberDecimalSeparator[0];
        }

        public char DecimalSeparator { get; private set; }
    }
}

namespace Java.IO
{
    /// <summary>A file or folder of this machine (the device folder stands in for the tablet's storage).</summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child))
        {
        }

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child))
        {
        }

        public string Path { get; private set; }

        public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }

        /// <summary>
        /// Symbolic links are not resolved here, unlike Java's getCanonicalPath.
        /// </summary>
        public string CanonicalPath { get { return AbsolutePath; } }

        public string Name { get { return System.IO.Path.GetFileName(Path); } }

        /// <summary>
        /// Taken from the absolute path, so a bare name such as "a.txt" still has a parent here.
        /// Java's getParent gives null for it.
        /// </summary>
        public string Parent { get { return System.IO.Path.GetDirectoryName(AbsolutePath); } }

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        }

        public bool IsDirectory { get { return System.IO.Directory.Exists(Path); } }

        public bool IsFile { get { return System.IO.File.Exists(Path); } }

        public bool Mkdirs()
        {
            if (System.IO.Directory.Exists(Path))
            {
                return false;
            }
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public bool Mkdir()
        {
            // Creates missing parent folders too, unlike Java's mkdir, which returns false when
            // the parent does not exist.
            return Mkdirs();
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }
            if (System.IO.Directory.Exists(Path))
            {
                // A folder that is not empty makes Directory.Delete throw IOException here,
                // whereas Java's delete returns false.
                System.IO.Directory.Delete(Path);
                return true;
            }
            return false;
        }

        public long Length()
        {
            return System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        }

        public File[] ListFiles()
        {
            if (!System.IO.Directory.Exists(Path))
            {
                return null;
            }
            return Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(Path), p => new File(p));
        }

        public string[] List()
        {
            if (!System.IO.Directory.Exists(Path))
            {
                return null;
            }
            return Array.ConvertAll(System.IO.Directory.GetFileSystemEntries(Path), p => System.IO.Path.GetFileName(p));
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class InputStreamReader : Java.Lang.Object
    {
        internal readonly System.IO.TextReader Reader;

        public InputStreamReader(System.IO.Stream stream)
        {
            Reader = new System.IO.StreamReader(stream);
        }
    }

    public class BufferedReader : Java.Lang.Object
    {
        private readonly System.IO.TextReader reader;

        public BufferedReader(InputStreamReader reader)
        {
            this.reader = reader.Reader;
        }

        public string ReadLine()
        {
            return reader.ReadLine();
        }

        public void Close()
        {
            reader.Dispose();
        }
    }
}

namespace Java.Net
{
    /// <summary>A web address. The stand-in device has no way out to the internet: opening a connection fails.</summary>
    public class URL : Java.Lang.Object
    {
        private readonly string spec;

        public URL(string spec)
        {
            this.spec = spec;
        }

        public URLConnection OpenConnection()
        {
            return new HttpURLConnection(this);
        }

        public override string ToString()
        {
            return spec;
        }
    }

    public class URLConnection : Java.Lang.Object
    {
        public int ConnectTimeout { get; set; }
        public int ReadTimeout { get; set; }
    }

    public enum HttpStatus
    {
        Ok = 200,
        NotFound = 404,
    }

    public class HttpURLConnection : URLConnection
    {
        private readonly URL url;

        public HttpURLConnection(URL url)
        {
            this.url = url;
        }

        public string RequestMethod { get; set; }

        public bool DoInput { get; set; }

        public bool DoOutput { get; set; }

        public HttpStatus ResponseCode
        {
            get { throw new Java.IO.IOException("Unable to resolve host \"" + url + "\": no network on the stand-in device"); }
        }

        public System.IO.Stream InputStream
        {
            get { throw new Java.IO.IOException("Unable to resolve host \"" + url + "\": no network on the stand-in device"); }
        }

        public void Connect()
        {
            throw new Java.IO.IOException("Unable to resolve host \"" + url + "\": no network on the stand-in device");
        }

        public void Disconnect()
        {
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Throwable
    {
        public IOException(string message) : base(message)
        {
        }
    }
}

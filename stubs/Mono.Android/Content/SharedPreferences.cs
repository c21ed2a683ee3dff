// Stand-in of the Android host: shared preferences, kept as one XML file a name under the device folder
// (data/shared_prefs/NAME.xml), as Android keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;

namespace Android.Content
{
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();

        private readonly string path;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private SharedPreferences(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                foreach (XElement element in XDocument.Load(path).Root.Elements())
                {
                    string key = element.Attribute("name").Value;
                    string value = element.Attribute("value")?.Value;
                    switch (element.Name.LocalName)
                    {
                        case "string":
                            values[key] = element.Value;
                            break;
                        case "int":
                            values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "long":
                            values[key] = long.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "float":
                            values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "boolean":
                            values[key] = value == "true";
                            break;
                    }
                }
            }
        }

        internal static SharedPreferences Open(string name)
        {
            string path = System.IO.Path.Combine(Device.DataDir, "shared_prefs", name + ".xml");
            lock (opened)
            {
                SharedPreferences preferences;
                if (!opened.TryGetValue(path, out preferences))
                {
                    preferences = new SharedPreferences(path);
                    opened[path] = preferences;
                }
                return preferences;
            }
        }

        internal static void Forget()
        {
            lock (opened)
            {
                opened.Clear();
            }
        }

        public bool Contains(string key)
        {
            lock (values)
            {
                return values.ContainsKey(key);
            }
        }

        private T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                object value;
                // A stored value of another type gives the default here, unlike Android, which
                // throws ClassCastException.
                return values.TryGetValue(key, out value) && value is T typed ? typed : defValue;
            }
        }

        public string GetString(string key, string defValue)
        {
            return Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Get(key, defValue);
        }

        public long GetLong(string key, long defValue)
        {
            return Get(key, defValue);
        }

        public float GetFloat(string key, float defValue)
        {
            return Get(key, defValue);
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Get(key, defValue);
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        private void Save()
        {
            XElement root = new XElement("map");
            lock (values)
            {
                foreach (KeyValuePair<string, object> pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
                {
                    XElement element;
                    switch (pair.Value)
                    {
                        case string text:
                            element = new XElement("string", text);
                            break;
                        case int number:
                            element = new XElement("int", new XAttribute("value", number.ToString(CultureInfo.InvariantCulture)));
                            break;
                        case long number:
                            element = new XElement("long", new XAttribute("value", number.ToString(CultureInfo.InvariantCulture)));
                            break;
                        case float number:
                            element = new XElement("float", new XAttribute("value", number.ToString("R", CultureInfo.InvariantCulture)));
                            break;
                        default:
                            element = new XElement("boolean", new XAttribute("value", (bool)pair.Value ? "true" : "false"));
                            break;
                    }
                    element.AddFirst(new XAttribute("name", pair.Key));
                    root.Add(element);
                }
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(path);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences preferences;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private bool clear;

            public Editor(SharedPreferences preferences)
            {
                this.preferences = preferences;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutLong(string key, long value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutFloat(string key, float value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                return Put(key, null);
            }

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                lock (preferences.values)
                {
                    if (clear)
                    {
                        preferences.values.Clear();
                    }
                    foreach (KeyValuePair<string, object> change in changes)
                    {
                        if (change.Value == null)
                        {
                            preferences.values.Remove(change.Key);
                        }
                        else
                        {
                            preferences.values[change.Key] = change.Value;
                        }
                    }
                }
                preferences.Save();
                // A failed write throws from Save instead of giving false as in Android; true is
                // returned whenever Save does not throw.
                return true;
            }

            public void Apply()
            {
                // The file is written at once on the calling thread, unlike Android, which writes
                // it in the background.
                Commit();
            }
        }
    }
}

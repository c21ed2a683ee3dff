// Stand-in of the Android host: the app's resource table. Ids and names come from the app's Resource class
// (App.Droid.Resource, const ints) by reflection; values from Resources/values/*.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    internal sealed class ResourceTable
    {
        private const int FirstNewId = 0x7f990000;

        private static readonly Dictionary<string, string> kindOfClass = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["Animation"] = "anim",
            ["Animator"] = "animator",
            ["Array"] = "array",
            ["Attribute"] = "attr",
            ["Boolean"] = "bool",
            ["Color"] = "color",
            ["Dimension"] = "dimen",
            ["Drawable"] = "drawable",
            ["Font"] = "font",
            ["Id"] = "id",
            ["Integer"] = "integer",
            ["Layout"] = "layout",
            ["Menu"] = "menu",
            ["Mipmap"] = "mipmap",
            ["Plurals"] = "plurals",
            ["Raw"] = "raw",
            ["String"] = "string",
            ["Style"] = "style",
            ["Xml"] = "xml",
        };

        private readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<int, KeyValuePair<string, string>> names = new Dictionary<int, KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
        private readonly Dictionary<string, int[]> styleables = new Dictionary<string, int[]>();
        private readonly Type appResource;
        private int nextId = FirstNewId;

        public ResourceTable(Assembly app, string resourcesDir)
        {
            appResource = app?.GetType((app.GetName().Name ?? string.Empty) + ".Resource") ?? app?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            if (appResource != null)
            {
                foreach (Type nested in appResource.GetNestedTypes())
                {
                    string kind;
                    if (!kindOfClass.TryGetValue(nested.Name, out kind))
                    {
                        continue;
                    }
                    foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType == typeof(int))
                        {
                            Add(kind, field.Name, field.IsLiteral ? (int)field.GetRawConstantValue() : (int)field.GetValue(null));
                        }
                    }
                }
                Type styleable = appResource.GetNestedType("Styleable");
                if (styleable != null)
                {
                    foreach (FieldInfo field in styleable.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType == typeof(int[]))
                        {
                            styleables[field.Name] = (int[])field.GetValue(null);
                        }
                    }
                }
            }
            // Only the default values folder is read, whereas Android also picks values from
            // folders with qualifiers such as language or screen size, so translated or
            // device-specific values never show up in this stub.
            string valuesDir = Path.Combine(resourcesDir, "values");
            if (Directory.Exists(valuesDir))
            {
                // Files are read in ordinal name order, and a name defined twice keeps the value
                // from the last file read; Android's resource build rejects duplicate definitions
                // instead.
                foreach (string file in Directory.GetFiles(valuesDir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    ReadValues(file);
                }
            }
        }

        private void Add(string kind, string name, int id)
        {
            Dictionary<string, int> byName;
            if (!ids.TryGetValue(kind, out byName))
            {
                byName = new Dictionary<string, int>(StringComparer.Ordinal);
                ids[kind] = byName;
            }
            byName[name] = id;
            if (!names.ContainsKey(id))
            {
                names[id] = new KeyValuePair<string, string>(kind, name);
            }
        }

        /// <summary>The kind as Android's resource folders name it, from either that name or the Resource class name.</summary>
        public static string Kind(string kind)
        {
            string mapped;
            if (kindOfClass.TryGetValue(kind, out mapped))
            {
                return mapped;
            }
            switch (kind)
            {
                case "string-array":
                case "integer-array":
                    return "array";
                case "dimension":
                    return "dimen";
                case "attribute":
                    return "attr";
                default:
                    return kind.ToLowerInvariant();
            }
        }

        public int IdOf(string kind, string name, bool create)
        {
            kind = Kind(kind);
            name = name.Replace('.', '_');
            lock (ids)
            {
                Dictionary<string, int> byName;
                int id;
                if (ids.TryGetValue(kind, out byName) && byName.TryGetValue(name, out id))
                {
                    return id;
                }
                if (!create)
                {
                    return 0;
                }
                id = nextId++;
                Add(kind, name, id);
                return id;
            }
        }

        public string NameOf(int id)
        {
            lock (ids)
            {
                KeyValuePair<string, string> entry;
                return names.TryGetValue(id, out entry) ? entry.Value : null;
            }
        }

        public string KindOf(int id)
        {
            lock (ids)
            {
                KeyValuePair<string, string> entry;
                return names.TryGetValue(id, out entry) ? entry.Key : null;
            }
        }

        public string ValueOf(string kind, int id)
        {
            string name;
            lock (ids)
            {
                Dictionary<string, int> byName;
                if (!ids.TryGetValue(kind, out byName))
                {
                    return null;
                }
                name = NameOf(id);
                if (name == null || !byName.TryGetValue(name, out int found) || found != id)
                {
                    name = byName.FirstOrDefault(p => p.Value == id).Key;
                }
            }
            return name == null ? null : Resolve(kind, name, 0);
        }

        private string Resolve(string kind, string name, int depth)
        {
            string value;
            if (!values.TryGetValue(kind + "/" + name, out value))
            {
                return null;
            }
            // References are followed at most eight levels deep. A reference whose target is not
            // among the values read here, such as a framework resource, comes back as the raw
            // @kind/name text rather than the value Android would resolve.
            if (depth < 8 && value.StartsWith("@", StringComparison.Ordinal) && value.Contains('/'))
            {
                string reference = value.Substring(1);
                int slash = reference.IndexOf('/');
                return Resolve(Kind(reference.Substring(0, slash)), reference.Substring(slash + 1), depth + 1) ?? value;
            }
            return value;
        }

        public string[] ArrayOf(int id)
        {
            string name = NameOf(id);
            string[] items;
            if (name == null || !arrays.TryGetValue(name, out items))
            {
                return null;
            }
            return items.Select(item =>
            {
                if (item.StartsWith("@", StringComparison.Ordinal) && item.Contains('/'))
                {
                    string reference = item.Substring(1);
                    int slash = reference.IndexOf('/');
                    return Resolve(Kind(reference.Substring(0, slash)), reference.Substring(slash + 1), 0) ?? item;
                }
                return item;
            }).ToArray();
        }

        private void ReadValues(string file)
        {
            XElement root;
            try
            {
                root = XDocument.Load(file).Root;
            }
            catch (System.Xml.XmlException)
            {
                return;
            }
            foreach (XElement element in root.Elements())
            {
                string name = element.Attribute("name")?.Value;
                if (name == null)
                {
                    continue;
                }
                name = name.Replace('.', '_');
                string tag = element.Name.LocalName;
                if (tag == "item")
                {
                    tag = element.Attribute("type")?.Value ?? tag;
                }
                // Only arrays and these five simple kinds are stored. Plurals, styles, attributes
                // and other value tags are skipped, so they get no value here, though Android
                // resolves them.
                switch (tag)
                {
                    case "string-array":
                    case "integer-array":
                    case "array":
                        arrays[name] = element.Elements("item").Select(i => Text(i)).ToArray();
                        IdOf("array", name, true);
                        break;
                    case "string":
                    case "color":
                    case "dimen":
                    case "integer":
                    case "bool":
                        values[tag + "/" + name] = tag == "string" ? Text(element) : element.Value.Trim();
                        IdOf(tag, name, true);
                        break;
                }
            }
        }

        /// <summary>The text of a string resource: Android's escapes undone, surrounding quotes dropped.</summary>
        private static string Text(XElement element)
        {
            string text = string.Concat(element.Nodes().Select(n => n is XText t ? t.Value : n is XElement e ? e.Value : string.Empty));
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            return text.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\?", "?");
        }

        /// <summary>Sets each library Resource class's static int fields (and Styleable arrays) to the app's ids of the same kind and name.</summary>
        public void UpdateLibraries()
        {
            if (appResource == null)
            {
                return;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type library in types.Where(t => t.Name == "Resource" && !t.IsNested && t != appResource))
                {
                    foreach (Type nested in library.GetNestedTypes())
                    {
                        string kind;
                        bool styleable = nested.Name == "Styleable";
                        if (!styleable && !kindOfClass.TryGetValue(nested.Name, out kind))
                        {
                            continue;
                        }
                        kindOfClass.TryGetValue(nested.Name, out kind);
                        foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        {
                            if (field.IsLiteral || field.IsInitOnly)
                            {
                                continue;
                            }
                            if (field.FieldType == typeof(int) && kind != null)
                            {
                                int id = IdOf(kind, field.Name, false);
                                if (id != 0)
                                {
                                    field.SetValue(null, id);
                                }
                            }
                            else if (field.FieldType == typeof(int[]) && styleable)
                            {
                                int[] array;
                                if (styleables.TryGetValue(field.Name, out array))
                                {
                                    field.SetValue(null, array);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

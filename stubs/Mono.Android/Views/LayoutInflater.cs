// Stand-in of the Android host: the layout inflater. It builds view trees from the app's layout XML:
// Android widget names map to the stand-in's classes, full class names to the project's custom views
// (constructor (Context, IAttributeSet)); android:id, text, hint, visibility, checked, entries and
// <include> are read, the rest is ignored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        /// <summary>
        /// Names match here without regard to case, where Android's class lookup is case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        private static readonly Dictionary<int, XElement> layouts = new Dictionary<int, XElement>();

        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XElement element = Layout(resource);
            // A <merge> layout adds its children to root whatever attachToRoot is. Android throws
            // an InflateException unless root is given and attachToRoot is true.
            if (element.Name.LocalName == "merge")
            {
                AddChildren(element, root);
                return root;
            }
            View view = CreateView(element, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            // The detached view keeps null LayoutParameters. When root is given, Android gives the
            // view layout params that root makes from the element's attributes.
            return view;
        }

        /// <summary>The root element of a layout file, read once.</summary>
        private static XElement Layout(int resource)
        {
            lock (layouts)
            {
                XElement root;
                if (!layouts.TryGetValue(resource, out root))
                {
                    root = XDocument.Load(Device.LayoutFile(resource)).Root;
                    layouts[resource] = root;
                }
                return root;
            }
        }

        private View CreateView(XElement element, ViewGroup parent)
        {
            if (element.Name.LocalName == "include")
            {
                string layout = element.Attribute("layout")?.Value;
                View included = Inflate(ResourceId(layout), parent, false);
                string id = XmlAttributeSet.AndroidValue(element, "id");
                if (id != null)
                {
                    included.Id = ResourceId(id);
                }
                string visibility = XmlAttributeSet.AndroidValue(element, "visibility");
                if (visibility != null)
                {
                    included.Visibility = XmlAttributeSet.ParseVisibility(visibility);
                }
                return included;
            }
            string name = element.Name.LocalName == "view" ? element.Attribute("class")?.Value : element.Name.LocalName;
            Type type = ViewType(name);
            XmlAttributeSet attrs = new XmlAttributeSet(element, context);
            View view;
            ConstructorInfo withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttributes != null)
            {
                try
                {
                    view = (View)withAttributes.Invoke(new object[] { context, attrs });
                }
                catch (TargetInvocationException ex)
                {
                    throw new InflateException("Binary XML file: error inflating class " + name, ex.InnerException);
                }
            }
            else
            {
                // A view class without a (Context, IAttributeSet) constructor is still built here,
                // from (Context), with the attributes applied after. Android fails to inflate such
                // a class.
                view = (View)Activator.CreateInstance(type, context);
                attrs.ApplyTo(view);
            }
            if (view is ViewGroup group)
            {
                AddChildren(element, group);
            }
            return view;
        }

        private void AddChildren(XElement element, ViewGroup parent)
        {
            foreach (XElement child in element.Elements())
            {
                // <requestFocus> is skipped, so the parent does not take focus as it does on
                // Android.
                if (child.Name.LocalName == "requestFocus")
                {
                    continue;
                }
                parent.AddView(CreateView(child, parent));
            }
        }

        /// <summary>The view class of a layout element: an Android widget name or a full class name.</summary>
        private static Type ViewType(string name)
        {
            lock (viewTypes)
            {
                if (viewTypes.Count == 0)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        AddViewTypes(assembly);
                    }
                    AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => { lock (viewTypes) { AddViewTypes(e.LoadedAssembly); } };
                }
                Type type = FindViewType(name);
                if (type == null)
                {
                    LoadReferencedAssemblies();
                    type = FindViewType(name);
                }
                if (type == null)
                {
                    throw new InflateException("Binary XML file: error inflating class " + name);
                }
                return type;
            }
        }

        private static Type FindViewType(string name)
        {
            Type type;
            if (name.Contains('.'))
            {
                return viewTypes.TryGetValue(name, out type) ? type : null;
            }
            // Short names are looked up in Android.Widget and then Android.Views only. Android
            // also tries its webkit and app packages for them.
            foreach (string prefix in new[] { "Android.Widget.", "Android.Views." })
            {
                if (viewTypes.TryGetValue(prefix + name, out type))
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>Loads the assemblies the loaded ones reference, so that a custom view of a library not used yet is found.</summary>
        private static void LoadReferencedAssemblies()
        {
            HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            Queue<Assembly> pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                foreach (AssemblyName reference in pending.Dequeue().GetReferencedAssemblies())
                {
                    if (loaded.Add(reference.Name))
                    {
                        try
                        {
                            pending.Enqueue(Assembly.Load(reference));
                        }
                        catch (Exception)
                        {
                            // An assembly that is not there holds no view of the app.
                        }
                    }
                }
            }
        }

        private static void AddViewTypes(Assembly assembly)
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
            foreach (Type type in types)
            {
                if (typeof(View).IsAssignableFrom(type) && !type.IsAbstract && type.FullName != null)
                {
                    viewTypes[type.FullName.Replace('+', '.')] = type;
                }
            }
        }

        /// <summary>The id of a reference such as "@+id/name", "@id/name", "@layout/name" or "@string/name".</summary>
        internal static int ResourceId(string reference)
        {
            string value = reference.TrimStart('@', '+');
            int colon = value.IndexOf(':');
            if (colon >= 0)
            {
                value = value.Substring(colon + 1);
            }
            int slash = value.IndexOf('/');
            return Device.IdOf(value.Substring(0, slash), value.Substring(slash + 1));
        }

        /// <summary>The text of a text attribute: a "@string/name" reference or the text itself.</summary>
        internal static string ResolveText(Context context, string value)
        {
            if (value == null)
            {
                return null;
            }
            if (value.StartsWith("@string/", StringComparison.Ordinal))
            {
                return context.Resources.GetString(ResourceId(value));
            }
            return value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

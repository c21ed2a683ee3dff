// Stand-in of the Android host: the attributes of one layout element, handed to a view's constructor.
// The views read android:id, visibility, text, hint, checked and entries from it.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private readonly XElement element;
        private readonly XAttribute[] attributes;
        private readonly Context context;

        public XmlAttributeSet(XElement element, Context context)
        {
            this.element = element;
            this.context = context;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public int AttributeCount { get { return attributes.Length; } }

        public string GetAttributeName(int index)
        {
            return attributes[index].Name.LocalName;
        }

        public string GetAttributeValue(int index)
        {
            return attributes[index].Value;
        }

        public string GetAttributeValue(string namespaceUri, string name)
        {
            XAttribute attribute = namespaceUri == null
                ? attributes.FirstOrDefault(a => a.Name.LocalName == name)
                : element.Attribute(XName.Get(name, namespaceUri));
            return attribute?.Value;
        }

        /// <summary>The value of android:name on the element, or null.</summary>
        internal static string AndroidValue(XElement element, string name)
        {
            return element.Attribute(XName.Get(name, AndroidNamespace))?.Value;
        }

        /// <summary>The value of an attribute of that local name in any namespace, or null.</summary>
        internal static string AnyValue(XElement element, string localName)
        {
            return element.Attributes().FirstOrDefault(a => a.Name.LocalName == localName)?.Value;
        }

        internal static ViewStates ParseVisibility(string value)
        {
            switch (value)
            {
                case "gone":
                    return ViewStates.Gone;
                case "invisible":
                    return ViewStates.Invisible;
                default:
                    return ViewStates.Visible;
            }
        }

        private string Android(string name)
        {
            return AndroidValue(element, name);
        }

        /// <summary>Sets the id and visibility of a view.</summary>
        internal void ApplyView(View view)
        {
            string id = Android("id");
            if (id != null && id.StartsWith("@", StringComparison.Ordinal))
            {
                view.Id = LayoutInflater.ResourceId(id);
            }
            string visibility = Android("visibility");
            if (visibility != null)
            {
                view.Visibility = ParseVisibility(visibility);
            }
        }

        /// <summary>Sets the text and hint of a text view.</summary>
        internal void ApplyText(TextView view)
        {
            string text = Android("text");
            if (text != null)
            {
                view.Text = LayoutInflater.ResolveText(context, text);
            }
            string hint = Android("hint");
            if (hint != null)
            {
                view.Hint = LayoutInflater.ResolveText(context, hint);
            }
        }

        /// <summary>Sets the checked state of a check box, radio button or switch.</summary>
        internal void ApplyChecked(CompoundButton view)
        {
            if (Android("checked") == "true")
            {
                view.Checked = true;
            }
        }

        /// <summary>The items of android:entries ("@array/name"), or null.</summary>
        internal string[] Entries()
        {
            string entries = Android("entries");
            if (entries == null)
            {
                return null;
            }
            return context.Resources.GetStringArray(LayoutInflater.ResourceId(entries));
        }

        /// <summary>Sets every attribute the view's class reads, for a view built without the attributes.</summary>
        internal void ApplyTo(View view)
        {
            ApplyView(view);
            if (view is TextView textView)
            {
                ApplyText(textView);
            }
            if (view is CompoundButton button)
            {
                ApplyChecked(button);
            }
        }
    }
}

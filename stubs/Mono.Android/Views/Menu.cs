// Stand-in of the Android host: options menus, their items and the menu inflater that reads the
// app's menu/*.xml (item id, title, visible, enabled, checkable, checked, action layout).
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Views
{
    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        View ActionView { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetTitle(string title);
    }

    /// <summary>The menu the device builds for an activity.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public int Size()
        {
            return Items.Count;
        }

        public IMenuItem GetItem(int index)
        {
            return Items[index];
        }

        public IMenuItem FindItem(int id)
        {
            return Items.Find(item => item.ItemId == id);
        }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            MenuItem item = new MenuItem(itemId, title);
            Items.Add(item);
            return item;
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            TitleFormatted = title;
        }

        public int ItemId { get; private set; }
        public string TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public View ActionView { get; internal set; }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public IMenuItem SetChecked(bool @checked)
        {
            IsChecked = @checked;
            return this;
        }

        public IMenuItem SetTitle(string title)
        {
            TitleFormatted = title;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>Adds the items of the menu resource to the menu; sub-menus add their items too.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            string path = Path.Combine(Device.ResourcesDir, "menu", Device.NameOf(menuRes) + ".xml");
            XElement root = XDocument.Load(path).Root;
            AddItems(root, menu);
        }

        private void AddItems(XElement element, IMenu menu)
        {
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "group" || child.Name.LocalName == "menu")
                {
                    AddItems(child, menu);
                    continue;
                }
                if (child.Name.LocalName != "item")
                {
                    continue;
                }
                string id = XmlAttributeSet.AndroidValue(child, "id");
                int itemId = id == null ? 0 : LayoutInflater.ResourceId(id);
                IMenuItem item = menu.Add(0, itemId, 0, LayoutInflater.ResolveText(context, XmlAttributeSet.AndroidValue(child, "title")));
                item.SetVisible(XmlAttributeSet.AndroidValue(child, "visible") != "false");
                item.SetEnabled(XmlAttributeSet.AndroidValue(child, "enabled") != "false");
                item.SetChecked(XmlAttributeSet.AndroidValue(child, "checked") == "true");
                if (item is MenuItem menuItem)
                {
                    string actionLayout = XmlAttributeSet.AndroidValue(child, "actionLayout") ?? XmlAttributeSet.AnyValue(child, "actionLayout");
                    if (actionLayout != null)
                    {
                        menuItem.ActionView = LayoutInflater.From(context).Inflate(LayoutInflater.ResourceId(actionLayout), null);
                    }
                }
                AddItems(child, menu);
            }
        }
    }
}

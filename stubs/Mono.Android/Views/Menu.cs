// Stand-in of the Android host: options menus, their items and the menu inflater that reads the
// app's menu/*.xml (item id, title, action layout, shown as action).
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        View ActionView { get; }
    }

    /// <summary>The menu the device builds for an activity.</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        public IMenuItem FindItem(int id)
        {
            return items.Find(item => item.ItemId == id);
        }

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            MenuItem item = new MenuItem(itemId, title);
            items.Add(item);
            return item;
        }

        /// <summary>The action views of the items shown as actions, which the action bar holds.</summary>
        internal List<View> ActionViews
        {
            get { return items.FindAll(item => item.ShowAsAction && item.ActionView != null).ConvertAll(item => item.ActionView); }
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
        public View ActionView { get; internal set; }

        /// <summary>showAsAction is always or ifRoom: the item sits in the action bar.</summary>
        internal bool ShowAsAction { get; set; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>Adds the items of the menu resource to the menu; the items of a group or sub-menu too.</summary>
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
                MenuItem item = (MenuItem)menu.Add(0, itemId, 0, LayoutInflater.ResolveText(context, XmlAttributeSet.AndroidValue(child, "title")));
                string actionLayout = XmlAttributeSet.AndroidValue(child, "actionLayout") ?? XmlAttributeSet.AnyValue(child, "actionLayout");
                if (actionLayout != null)
                {
                    item.ActionView = LayoutInflater.From(context).Inflate(LayoutInflater.ResourceId(actionLayout), null);
                    // As Android's menu item does, an action view without an id takes the item's.
                    if (item.ActionView.Id == -1)
                    {
                        item.ActionView.Id = itemId;
                    }
                }
                string showAsAction = XmlAttributeSet.AndroidValue(child, "showAsAction") ?? XmlAttributeSet.AnyValue(child, "showAsAction") ?? string.Empty;
                item.ShowAsAction = showAsAction.Contains("always") || showAsAction.Contains("ifRoom");
                AddItems(child, menu);
            }
        }
    }
}

// Stand-in of the Android host: adapters. Rows come from GetView; ArrayAdapter shows each item's text
// in its row layout (or in a plain text view for a layout of the platform).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// The array adapter here differs from Android's in how it holds its items, how it finds a
    /// row's text and in ignoring its drop-down layout.
    /// </summary>
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>Raised by NotifyDataSetChanged; the adapter views listen to it.</summary>
        internal event EventHandler DataSetChanged;

        protected BaseAdapter()
        {
        }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            return new AdapterItem(this[position]);
        }
    }

    /// <summary>A plain item of an adapter seen as a Java object; its text is the item's text.</summary>
    internal class AdapterItem : Java.Lang.Object
    {
        public AdapterItem(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Value?.ToString();
        }
    }

    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private int dropDownResource;
        protected readonly List<object> objects;

        public ArrayAdapter(Context context, int resource, System.Collections.IEnumerable objects)
        {
            this.context = context;
            this.resource = resource;
            dropDownResource = resource;
            // The items are copied, so later changes to the caller's list are not seen, and Add
            // works for an array too; Android keeps the given list, and for an array it uses a
            // fixed-size list whose Add throws.
            this.objects = new List<object>();
            if (objects != null)
            {
                foreach (object item in objects)
                {
                    this.objects.Add(item);
                }
            }
        }

        public Context Context { get { return context; } }

        public override int Count { get { return objects.Count; } }

        public override Java.Lang.Object GetItem(int position)
        {
            return objects[position] as Java.Lang.Object ?? new AdapterItem(objects[position]);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void SetDropDownViewResource(int resource)
        {
            // This is stored but never read in this stub; Android builds drop-down rows from it.
            dropDownResource = resource;
        }

        public void Clear()
        {
            objects.Clear();
            NotifyDataSetChanged();
        }

        /// <summary>The row: the row layout with the item's text in its text view.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? CreateRow(parent);
            // A row that is not itself a text view is searched for one here; Android, given only a
            // layout id, throws IllegalStateException when the row is not a text view.
            TextView text = view as TextView ?? FirstTextView(view);
            if (text != null)
            {
                text.Text = objects[position]?.ToString() ?? string.Empty;
            }
            return view;
        }

        /// <summary>A row from the row layout; a platform layout, which the app's resources lack, is a plain text view.</summary>
        private View CreateRow(ViewGroup parent)
        {
            if (Device.KindOf(resource) == "layout" && File.Exists(Device.LayoutFile(resource)))
            {
                return LayoutInflater.From(context).Inflate(resource, parent, false);
            }
            return new TextView(context);
        }

        private static TextView FirstTextView(View view)
        {
            if (view is TextView text)
            {
                return text;
            }
            if (view is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    TextView found = FirstTextView(child);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, null)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects)
        {
        }

        public new T GetItem(int position)
        {
            return (T)objects[position];
        }

        public void Add(T @object)
        {
            objects.Add(@object);
            NotifyDataSetChanged();
        }

        public void Insert(T @object, int index)
        {
            objects.Insert(index, @object);
            NotifyDataSetChanged();
        }

        public void Remove(T @object)
        {
            objects.Remove(@object);
            NotifyDataSetChanged();
        }
    }
}

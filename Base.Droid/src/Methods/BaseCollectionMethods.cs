/*
 * Generic helpers add items to a collection without duplicates and keep a backing list and an
 * Android ArrayAdapter in step. Each CollectionView method applies the same change to the list and
 * then to the adapter. Each one returns quietly when a checked argument is null. Both therefore
 * hold the same items in the same order as long as every change goes through these helpers.
 */
using System;
using System.Collections.Generic;

using Android.Widget;

namespace Base.Droid.Methods
{
    public static class BaseCollectionMethods
    {
        #region generic collection method and value

        public static void CollectionAdd<T>(System.Collections.Generic.ICollection<T> collection, T item)
        {
            if (!collection.Contains(item))
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Duplicates are checked against the growing collection, so repeats inside item are added
        /// once; for example adding [a, b, a] to [b] gives [b, a].
        /// </summary>
        public static void CollectionAddRange<T>(System.Collections.Generic.ICollection<T> collection, System.Collections.Generic.IList<T> item)
        {
            foreach (T obj in item)
            {
                if (!collection.Contains(obj))
                {
                    collection.Add(obj);
                }
            }
        }

        public static void CollectionViewAdd<T>(this IList<T> list, ArrayAdapter<T> listAdapter, T item)
        {
            // For value-type T the item can never be null, so only the list and adapter are
            // effectively checked.
            if (list == null || listAdapter == null || item == null)
            {
                return;
            }

            list.Add(item);
            listAdapter.Add(item);
        }

        public static void CollectionViewAddRange<T>(this IList<T> list, ArrayAdapter<T> listAdapter, IList<T> items)
        {
            if (list == null || listAdapter == null || items == null)
            {
                return;
            }
            foreach (T item in items)
            {
                list.Add(item);
                listAdapter.Add(item);
            }
        }

        public static void CollectionViewInsert<T>(IList<T> list, ArrayAdapter<T> listAdapter, T item, int index)
        {
            if (list == null || listAdapter == null || item == null)
            {
                return;
            }

            // The list takes (index, item) while the adapter takes (item, index); an index out of
            // range throws from whichever call sees it.
            list.Insert(index, item);
            listAdapter.Insert(item, index);
        }

        public static void CollectionViewRemove<T>(IList<T> list, ArrayAdapter<T> listAdapter, T item)
        {
            if (list == null || listAdapter == null || item == null)
            {
                return;
            }

            list.Remove(item);
            listAdapter.Remove(item);
        }

        public static void CollectionViewRemoveAt<T>(IList<T> list, ArrayAdapter<T> listAdapter, int index)
        {
            if (list == null || listAdapter == null)
            {
                return;
            }

            list.RemoveAt(index);
            // The adapter is changed by value, not by position: the item at index is read back and
            // Remove drops its first equal occurrence.
            listAdapter.Remove(listAdapter.GetItem(index));
        }

        public static void CollectionViewClear<T>(this IList<T> list, ArrayAdapter<T> listAdapter)
        {
            if (list == null || listAdapter == null)
            {
                return;
            }

            list.Clear();
            listAdapter.Clear();
        }

        /// <summary>
        /// Linear scan from index 0 using Equals; the first match wins.
        /// </summary>
        public static int GetConstIndex<T>(this IList<T> collection, T selection)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i].Equals(selection))
                {
                    return i;
                }
            }

            // A miss returns int.MaxValue rather than -1, so callers must test against
            // int.MaxValue.
            return int.MaxValue;
        }
        #endregion
    }
}

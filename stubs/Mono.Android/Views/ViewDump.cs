// Stand-in of the Android host: the screen as text for the stand-in device, and the user's actions on
// a view (tap, long tap, type, check, pick a row). Every visible view with an id is written: id name,
// type, text or state; lists, grids and spinners with their rows from the adapter's GetView; also a
// clickable text without an id (such as a pager's page title), which a tap by text reaches. Open
// popup windows over the screen follow it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Support.V4.View;
using Android.Text.Method;
using Android.Widget;

namespace Android.Views
{
    public static class ViewDump
    {
        public static void Write(View root, StringBuilder sb)
        {
            if (root == null)
            {
                return;
            }
            WriteView(root, sb, 1);
            foreach (PopupWindow popup in OpenPopups(root))
            {
                sb.AppendLine("  popup:");
                WriteView(popup.ContentView, sb, 2);
            }
        }

        /// <summary>The view with that id name on the screen of root (open popups first), preferring a shown one; null if none.</summary>
        public static View Find(View root, string idName)
        {
            int number = 1;
            if (idName.Contains('#'))
            {
                number = int.Parse(idName.Substring(idName.IndexOf('#') + 1), System.Globalization.CultureInfo.InvariantCulture);
                idName = idName.Substring(0, idName.IndexOf('#'));
            }
            // Action bar icons take the id of their drawable (android:id="@drawable/..."), which may share its name with an id.
            int[] ids = { Device.FindId("id", idName), Device.FindId("drawable", idName), Device.FindId("mipmap", idName) };
            if (Array.TrueForAll(ids, id => id == 0))
            {
                return null;
            }
            Predicate<View> match = v => v.Id != 0 && Array.IndexOf(ids, v.Id) >= 0;
            List<View> found = new List<View>();
            foreach (PopupWindow popup in OpenPopups(root))
            {
                Collect(popup.ContentView, match, found);
            }
            Collect(root, match, found);
            if (number > 1)
            {
                List<View> shown = found.FindAll(v => v.IsShown);
                return number <= shown.Count ? shown[number - 1] : null;
            }
            return found.Find(v => v.IsShown) ?? (found.Count > 0 ? found[0] : null);
        }

        /// <summary>The shown view whose text is that text on the screen of root (open popups first), else a text in a shown list, grid or spinner row; null if none.</summary>
        public static View FindByText(View root, string text)
        {
            List<View> found = new List<View>();
            foreach (PopupWindow popup in OpenPopups(root))
            {
                Collect(popup.ContentView, v => v is TextView t && t.Text == text, found);
            }
            Collect(root, v => v is TextView t && t.Text == text, found);
            View view = found.Find(v => v.IsShown);
            if (view != null)
            {
                return view;
            }
            List<View> adapterViews = new List<View>();
            Collect(root, v => v is AdapterView && v.IsShown, adapterViews);
            foreach (AdapterView adapterView in adapterViews)
            {
                foreach (View row in adapterView.Rows())
                {
                    found.Clear();
                    Collect(row, v => v is TextView t && t.Text == text && t.IsShown, found);
                    if (found.Count > 0)
                    {
                        return found[0];
                    }
                }
            }
            return null;
        }

        /// <summary>Taps the view: the tap goes to the view or to the nearest parent that is clickable, which clicks
        /// unless it is disabled. A tap in a list, grid or spinner row that no view of the row takes picks the row.</summary>
        public static bool Tap(View view)
        {
            if (DismissPopupsOver(view))
            {
                return false;
            }
            for (View target = view; target != null; target = target.Parent)
            {
                if (target.Clickable)
                {
                    if (target.Enabled && target is EditText)
                    {
                        target.RequestFocus();
                    }
                    return target.Enabled && target.PerformClick();
                }
            }
            Tuple<AdapterView, int> place = AdapterView.RowPlace(view.RootView);
            if (place != null)
            {
                Pick(place.Item1, place.Item2);
                return true;
            }
            return false;
        }

        /// <summary>Long-taps the view: the nearest of it and its parents that has a long-click handler takes it, else the list or grid row it is in.</summary>
        public static bool LongTap(View view)
        {
            for (View target = view; target != null; target = target.Parent)
            {
                if (target.PerformLongClick())
                {
                    return true;
                }
            }
            Tuple<AdapterView, int> place = AdapterView.RowPlace(view.RootView);
            if (place != null)
            {
                LongPick(place.Item1, place.Item2);
                return true;
            }
            return false;
        }

        /// <summary>Types text into the view as a user on the keyboard: the view takes the focus, the cursor goes to
        /// the end and the text before it is deleted key by key, then each character that the key listener
        /// accepts is typed at the cursor. The view's own checks see every key, so a unit symbol it keeps stays.
        /// A field that refuses to be cleared key by key (a masked one, such as a DMS angle) takes the accepted
        /// text as one edit, as select-all and paste do on a device.</summary>
        public static void Type(View view, string text)
        {
            TextView textView = (TextView)view;
            textView.RequestFocus();
            if (!(textView is EditText))
            {
                textView.Text = text;
                return;
            }
            string accepted = textView.KeyListener is DigitsKeyListener digits ? new string(text.Where(c => digits.Accepted.IndexOf(c) >= 0).ToArray()) : text;
            textView.SetSelectionInternal(textView.Text.Length, textView.Text.Length);
            while (textView.SelectionStart > 0)
            {
                int length = textView.Text.Length;
                textView.Edit(textView.SelectionStart - 1, textView.SelectionStart, string.Empty);
                if (textView.Text.Length >= length)
                {
                    textView.Edit(0, textView.Text.Length, accepted);
                    return;
                }
            }
            foreach (char c in accepted)
            {
                textView.Edit(textView.SelectionStart, textView.SelectionStart, c.ToString());
            }
        }

        /// <summary>Picks row INDEX: the spinner's selection, or an item click on a list or grid row; a disabled view takes no pick.</summary>
        public static void Pick(View view, int index)
        {
            if (!view.Enabled)
            {
                return;
            }
            if (view is Spinner spinner)
            {
                spinner.SetSelection(index);
            }
            else if (view is AutoCompleteTextView autoComplete)
            {
                autoComplete.PerformCompletion(index);
            }
            else
            {
                AdapterView adapterView = (AdapterView)view;
                List<View> rows = adapterView.Rows();
                adapterView.PerformItemClick(rows[index], index, adapterView.RawAdapter.GetItemId(index));
            }
        }

        /// <summary>Long-taps row INDEX of a list or grid.</summary>
        public static void LongPick(View view, int index)
        {
            if (!view.Enabled)
            {
                return;
            }
            AdapterView adapterView = (AdapterView)view;
            List<View> rows = adapterView.Rows();
            adapterView.PerformItemLongClick(rows[index], index, adapterView.RawAdapter.GetItemId(index));
        }

        /// <summary>A tap outside an open focusable popup dismisses the popup, and the tap goes no further, as on Android.</summary>
        private static bool DismissPopupsOver(View view)
        {
            View root = view.RootView;
            List<PopupWindow> covering = PopupWindow.Open.FindAll(p => p.Focusable && p.Anchor != null && p.Anchor.RootView == root);
            foreach (PopupWindow popup in covering)
            {
                popup.Dismiss();
            }
            return covering.Count > 0;
        }

        private static IEnumerable<PopupWindow> OpenPopups(View root)
        {
            List<PopupWindow> popups = new List<PopupWindow>();
            foreach (PopupWindow popup in PopupWindow.Open)
            {
                if (popup.Anchor != null && popup.Anchor.RootView == root.RootView)
                {
                    popups.Insert(0, popup);
                }
            }
            return popups;
        }

        private static void Collect(View view, Predicate<View> match, List<View> found)
        {
            if (match(view))
            {
                found.Add(view);
            }
            if (view is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    Collect(child, match, found);
                }
            }
        }

        private static void WriteView(View view, StringBuilder sb, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            bool tappableText = view is TextView text && text.Text.Length > 0 && view.Clickable && !(view is EditText);
            if ((view.Id != -1 && view.Id != 0) || tappableText)
            {
                string name = view.Id != -1 && view.Id != 0 ? Device.NameOf(view.Id) ?? "#" + view.Id : "(no id)";
                sb.Append(' ', depth * 2).Append(name).Append("  ").Append(view.GetType().Name);
                string state = State(view);
                if (state.Length > 0)
                {
                    sb.Append("  ").Append(state);
                }
                if (!view.Enabled)
                {
                    sb.Append("  (disabled)");
                }
                sb.AppendLine();
                if (view is AdapterView adapterView)
                {
                    WriteRows(adapterView, sb, depth + 2);
                }
            }
            if (view is ViewPager pager)
            {
                View page = pager.CurrentPageView;
                if (page != null)
                {
                    WriteView(page, sb, depth);
                }
                return;
            }
            if (view is ViewGroup group && !(view is AdapterView))
            {
                foreach (View child in group.Children)
                {
                    WriteView(child, sb, depth);
                }
            }
        }

        private static string State(View view)
        {
            StringBuilder state = new StringBuilder();
            if (view is CompoundButton button)
            {
                state.Append(button.Checked ? "[x]" : "[ ]");
            }
            if (view is TextView textView)
            {
                if (state.Length > 0)
                {
                    state.Append(' ');
                }
                state.Append('"').Append(textView.Text.Replace("\n", "\\n")).Append('"');
                if (textView.Text.Length == 0 && !string.IsNullOrEmpty(textView.Hint))
                {
                    state.Append(" hint=\"").Append(textView.Hint).Append('"');
                }
            }
            if (view is Spinner spinner && spinner.SelectedItemPosition >= 0)
            {
                state.Append("selected ").Append(spinner.SelectedItemPosition);
            }
            if (view is ViewPager pager)
            {
                state.Append("page ").Append(pager.CurrentItem);
            }
            return state.ToString();
        }

        private static void WriteRows(AdapterView adapterView, StringBuilder sb, int depth)
        {
            List<View> rows = adapterView.Rows();
            int selected = adapterView is Spinner spinner ? spinner.SelectedItemPosition : -1;
            for (int i = 0; i < rows.Count; i++)
            {
                sb.Append(' ', depth * 2).Append('[').Append(i).Append(i == selected ? "]* " : "] ").AppendLine(RowText(rows[i]));
            }
        }

        /// <summary>The texts and check states of the shown views of a row, separated by " | ".</summary>
        private static string RowText(View row)
        {
            List<string> parts = new List<string>();
            AddRowParts(row, parts);
            return string.Join(" | ", parts);
        }

        private static void AddRowParts(View view, List<string> parts)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            if (view is CompoundButton button)
            {
                parts.Add((button.Checked ? "[x] " : "[ ] ") + button.Text);
            }
            else if (view is TextView textView)
            {
                if (textView.Text.Length > 0)
                {
                    parts.Add(textView.Text.Replace("\n", "\\n"));
                }
            }
            if (view is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    AddRowParts(child, parts);
                }
            }
        }
    }
}

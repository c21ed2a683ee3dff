// Stand-in of the Android host: text views, edit texts, buttons, check boxes and radio buttons. Text
// changes raise the before/on/after text-changed calls and events in Android's order; check changes
// raise CheckedChange.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// Text views here keep their text, selection and style values without drawing them. Only
    /// length filters take effect, and several appearance setters do nothing, unlike Android.
    /// </summary>
    public class TextView : View
    {
        private string text = string.Empty;
        private int selectionStart;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs is XmlAttributeSet xml)
            {
                xml.ApplyText(this);
            }
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #region Text
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get { return text; }
            set { SetTextInternal(value ?? string.Empty); }
        }

        public void SetText(int resid)
        {
            Text = Context.Resources.GetString(resid);
        }

        /// <summary>Sets the text as Android's setText: the input filters cut it, an edit text's cursor goes to the start.</summary>
        private void SetTextInternal(string value)
        {
            // Only InputFilterLengthFilter is applied in this stub; Android runs every filter, and
            // a filter may change the text in other ways too.
            if (Filters != null)
            {
                foreach (IInputFilter filter in Filters)
                {
                    if (filter is InputFilterLengthFilter lengthFilter && value.Length > lengthFilter.Max)
                    {
                        value = value.Substring(0, lengthFilter.Max);
                    }
                }
            }
            string old = text;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(old)));
            text = value;
            if (this is EditText)
            {
                selectionStart = 0;
                OnSelectionChanged(0, 0);
            }
            ICharSequence sequence = new Java.Lang.String(value);
            OnTextChanged(sequence, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(sequence));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Java.Lang.String(value)));
        }

        /// <summary>An edit from the keyboard: the text from start to end is replaced by insert (cut by the
        /// length filters), the before/on/after text-changed calls and events get the edit's place, and the
        /// cursor goes after the inserted text.</summary>
        internal void Edit(int start, int end, string insert)
        {
            // As in SetTextInternal, filters of other kinds are passed over.
            if (Filters != null)
            {
                foreach (IInputFilter filter in Filters)
                {
                    if (filter is InputFilterLengthFilter lengthFilter)
                    {
                        int room = lengthFilter.Max - (text.Length - (end - start));
                        insert = insert.Substring(0, System.Math.Max(0, System.Math.Min(room, insert.Length)));
                    }
                }
            }
            if (insert.Length == 0 && start == end)
            {
                return;
            }
            string old = text;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(old)));
            text = old.Substring(0, start) + insert + old.Substring(end);
            selectionStart = start + insert.Length;
            OnSelectionChanged(selectionStart, selectionStart);
            ICharSequence sequence = new Java.Lang.String(text);
            OnTextChanged(sequence, start, end - start, insert.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(sequence));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Java.Lang.String(text)));
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        public string Hint { get; set; }

        public void SetHint(int resid)
        {
            Hint = Context.Resources.GetString(resid);
        }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public IKeyListener KeyListener { get; set; }

        public void SetFilters(IInputFilter[] filters)
        {
            Filters = filters;
        }

        internal IInputFilter[] Filters { get; private set; }

        /// <summary>
        /// Empty here, so the view keeps its line mode; Android makes it one line that scrolls
        /// horizontally.
        /// </summary>
        public void SetSingleLine()
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        public void SetTextIsSelectable(bool selectable)
        {
        }
        #endregion

        #region Selection
        public int SelectionStart { get { return selectionStart; } }

        /// <summary>Moves the cursor; the subclass sees the move in OnSelectionChanged.</summary>
        internal void SetSelectionInternal(int start, int stop)
        {
            if (start < 0 || stop > text.Length)
            {
                throw new Java.Lang.Throwable("java.lang.IndexOutOfBoundsException: setSpan (" + start + " ... " + stop + ") ends beyond length " + text.Length);
            }
            selectionStart = start;
            OnSelectionChanged(start, stop);
        }

        protected virtual void OnSelectionChanged(int selStart, int selEnd)
        {
        }
        #endregion

        #region Appearance (kept, not drawn)
        public GravityFlags Gravity { get; set; }

        public float TextSize { get; private set; } = 14;

        /// <summary>
        /// The unit is ignored, so TextSize gives back the raw number; Android converts the size to
        /// pixels by the unit, so 14 sp on a screen with a scale of 2 reads back as 28.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = size;
        }

        public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        public PaintFlags PaintFlags { get; set; }

        /// <summary>
        /// Empty here; Android copies the style's text size, color and typeface onto the view.
        /// </summary>
        public void SetTextAppearance(Context context, int resId)
        {
        }

        public void SetTextAppearance(int resId)
        {
        }
        #endregion
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void SetSelection(int index)
        {
            SetSelectionInternal(index, index);
        }

        internal override object SaveState()
        {
            return Text;
        }

        internal override void RestoreState(object state)
        {
            if (state is string saved && saved != Text)
            {
                Text = saved;
            }
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IListAdapter Adapter { get; set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        /// <summary>
        /// Empty in this stub, so no list appears; Android opens the list of suggestions.
        /// </summary>
        public void ShowDropDown()
        {
        }

        /// <summary>Picks a row of the drop-down: its text goes into the view and ItemClick is raised.</summary>
        internal void PerformCompletion(int position)
        {
            View row = Adapter.GetView(position, null, null);
            Text = Adapter.GetItem(position)?.ToString() ?? string.Empty;
            // Parent is null here; in Android the event's parent is the drop-down's list view.
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, row, position, Adapter.GetItemId(position)));
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        private bool isChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is XmlAttributeSet xml)
            {
                xml.ApplyChecked(this);
            }
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        internal virtual void Toggle()
        {
            Checked = !Checked;
        }

        internal override object SaveState()
        {
            return Checked;
        }

        internal override void RestoreState(object state)
        {
            if (state is bool saved)
            {
                Checked = saved;
            }
        }

        /// <summary>A click toggles the check, then raises Click.</summary>
        public override bool PerformClick()
        {
            // Here a disabled button neither toggles nor raises Click, and any other click returns
            // true; Android's performClick ignores the enabled state and returns whether a click
            // listener ran.
            if (!Enabled)
            {
                return false;
            }
            Toggle();
            base.PerformClick();
            return true;
        }

        public void SetButtonDrawable(int resid)
        {
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; private set; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>A checked radio button stays checked when clicked.</summary>
        internal override void Toggle()
        {
            if (!Checked)
            {
                Checked = true;
            }
        }
    }
}

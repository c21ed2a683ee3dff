/*
 * Helpers for Android views built or configured in code. They cover enabling whole view trees,
 * selecting a spinner item while keeping its index in Tag, turning a bool into visibility,
 * converting Java objects, and applying fixed TableRow layout parameters and text styles. The two
 * edit-text setup methods apply background, Min/Max, style, layout, gravity, single-line mode and
 * hint, plus a focus handler that forces the soft keyboard open. GetMinMaxAndClosed reads range
 * attributes, where a leading "(" or trailing ")" marks an open end. The FindViewById overloads
 * look up a view and also record it in an optional list.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Base.Droid.CustomViews;
using Utils.Pcl.Methods;
using Orientation = Android.Widget.Orientation;

namespace Base.Droid.Methods
{
    public static class BaseViewMethods
    {
        public static void SetViewEditable(
            View view,
            bool enable)
        {
            view.Enabled = enable;
        }

        /// <summary>
        /// Walks the tree depth-first, so a nested group has its children set and is then set
        /// itself as a child of its parent. A null group does nothing.
        /// </summary>
        public static void SetViewGroupEditable(
            this ViewGroup vg,
            bool editable)
        {
            if (vg != null)
            {
                for (int i = 0; i < vg.ChildCount; ++i)
                {
                    var child = vg.GetChildAt(i);
                    if (child is ViewGroup)
                        SetViewGroupEditable((ViewGroup) child, editable);
                    SetViewEditable(child, editable);
                }
            }
        }
        
        /// <summary>
        /// 給定下標設置下拉框的選中項
        /// </summary>
        /// <param name="spinner">下拉框</param>
        /// <param name="pos">下標</param>
        /// <returns>true:下標不為無效值; false:下標為無效值</returns>
        public static bool SetSpinnerSelection(
            this Spinner spinner,
            int pos)
        {
            //如果下標不為無效值
            if (pos != int.MaxValue)
            {
                //設置選中下標
                spinner.SetSelection(pos);
                //設置選中下標的標籤
                spinner.Tag = pos;
                // int.MaxValue is the "no selection" marker: for it the spinner is left untouched
                // and false is returned. Any other index is passed to SetSelection as given and
                // also stored in Tag, so ToInt can read the index back later.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 用於設置給定view的可見性
        /// </summary>
        /// <param name="visible">可見性</param>
        /// <returns>ViewStates</returns>
        public static ViewStates GetVisblility(
            this bool visible)
        {
            // Hidden maps to Gone rather than Invisible, so the view also gives up its layout
            // space.
            if (!visible)
                return ViewStates.Gone;
            else
                return ViewStates.Visible;
        }

        /// <summary>
        /// Shows or hides the given view (hidden views take no layout space).
        /// </summary>
        public static void Visible(
            this View view,
            bool visible)
        {
            view.Visibility = visible.GetVisblility();
        }

        /// <summary>
        /// The given object as the type T, or null.
        /// </summary>
        public static T As<T>(
            this Java.Lang.Object value) where T : Java.Lang.Object
        {
            return value as T;
        }

        /// <summary>
        /// The int a tag holds.
        /// </summary>
        public static int ToInt(
            this Java.Lang.Object value)
        {
            // Relies on Java.Lang.Object's explicit int conversion; a Tag stored by
            // SetSpinnerSelection reads back here as the selected index.
            return (int)value;
        }

        /// <summary>
        /// The int a tag holds.
        /// </summary>
        public static int ToInt32(
            this Java.Lang.Object value)
        {
            // Uses the same conversion as ToInt.
            return (int)value;
        }

        /// <summary>
        /// 根據給定的TextView來設置相關的參數屬性
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="textview">TextView</param>
        public static void SetTextViewMarginLeft(
            Context context,
            TextView textview)
        {
            SetTextViewTextAppearance(textview, Resource.Style.TextViewProjection, context);
            // The 10 left margin is in pixels, not dp, because LayoutParams margins are raw
            // pixels. These are TableRow parameters, so the text view is laid out as a cell of a
            // TableRow.
            TableRow.LayoutParams textViewLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                LeftMargin = 10
            };
            textview.LayoutParameters = textViewLayoutParams;
        }

        /// <summary>
        /// 根據給定的Spinner來設置相關的參數屬性
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="spinner">Spinner</param>
        public static void SetSpinner(
            Context context,
            Spinner spinner)
        {
            // In a TableRow the spinner takes the cell's full width and is centred vertically.
            TableRow.LayoutParams spinnerLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical
            };
            spinner.LayoutParameters = spinnerLayoutParams;
        }

        /// <summary>
        /// 根據給定的TableRow來設置相關的參數屬性
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="row">TableRow</param>
        public static void SetTableRow(
            Context context,
            TableRow row)
        {
            TableRow.LayoutParams tableRowLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);
            // A 1-pixel bottom margin leaves a thin gap below each row.
            tableRowLayoutParams.SetMargins(0, 0, 0, 1);
            row.LayoutParameters = tableRowLayoutParams;
        }

        /// <summary>
        /// 根據給定的CheckBox來設置相關的參數屬性
        /// </summary>
        /// <param name="checkBox">CheckBox</param>
        public static void SetCheckBox(
            CheckBox checkBox)
        {
            //設置checkBox圖片樣式
            checkBox.SetButtonDrawable(Resource.Drawable.custom_checkbox);
            //設置參數
            TableRow.LayoutParams checkBoxLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Right
            };

            // Layout gravity places the box at the right of its cell, and the checkbox's own
            // gravity right-aligns its content.
            checkBox.LayoutParameters = checkBoxLayoutParams;
            checkBox.Gravity = GravityFlags.Right;
        }
        
        /// <summary>
        /// 根據給定的RangeEditText設置相關的參數屬性
        /// </summary>
        /// <param name="activity">Activity</param>
        /// <param name="rangeEditText">RangeEditText</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public static void SetRangeEditText(
            Activity activity,
            RangeEditText rangeEditText,
            double min,
            double max)
        {
            //設置編輯框樣式
            rangeEditText.SetBackgroundResource(Resource.Drawable.custom_text_field_background);
            //設置編輯框最大最小範圍
            rangeEditText.Min = min;
            rangeEditText.Max = max;
            //編輯框字型
            SetTextViewTextAppearance(rangeEditText, Resource.Style.EditTextProjection, activity);
            //字段參數
            TableRow.LayoutParams editTextLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical
            };
            rangeEditText.LayoutParameters = editTextLayoutParams;
            //文字右對齊
            rangeEditText.Gravity = GravityFlags.Right;
            //設置單行
            rangeEditText.SetSingleLine();
            //設置最大長度
            rangeEditText.SetFilters(new IInputFilter[]
            {
                new InputFilterLengthFilter(
                    activity.Resources.GetInteger(
                        Resource.Integer.maxEditTextLength))
            });
            rangeEditText.SetHint(Resource.String.input_hint);

            rangeEditText.SetTextIsSelectable(true);

            // Each time the box gains focus, the InputMethodManager is fetched from the activity
            // and the keyboard is forced open with ShowFlags.Forced.
            rangeEditText.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                {
                    var imm = (InputMethodManager) activity.GetSystemService(Context.InputMethodService);
                    imm.ShowSoftInput(rangeEditText, ShowFlags.Forced);
                }
            };
        }

        /// <summary>
        /// 根據給定的AngleEditText設置相關的參數
        /// </summary>
        /// <param name="activity">Activity</param>
        /// <param name="angleEditText">AngleEditText</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public static void SetAngleEditText(
            Activity activity,
            AngleEditText angleEditText,
            double min,
            double max)
        {
            //設置編輯框樣式
            angleEditText.SetBackgroundResource(Resource.Drawable.custom_text_field_background);
            //設置編輯框最大最小範圍
            angleEditText.Min = min;
            angleEditText.Max = max;
            //編輯框字型
            SetTextViewTextAppearance(angleEditText, Resource.Style.EditTextProjection, activity);
            //字段參數
            TableRow.LayoutParams editTextLayoutParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical
            };
            angleEditText.LayoutParameters = editTextLayoutParams;
            //文字右對齊
            angleEditText.Gravity = GravityFlags.Right;
            //設置單行
            angleEditText.SetSingleLine();
            angleEditText.SetHint(Resource.String.input_hint);

            angleEditText.SetTextIsSelectable(true);

            // Unlike SetRangeEditText, this method requests focus at once and sets no length
            // filter. Focus is requested before the FocusChange handler below is attached, so this
            // first focus change is not seen by that handler.
            angleEditText.RequestFocus();

            angleEditText.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                {
                    var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
                    imm.ShowSoftInput(angleEditText, ShowFlags.Forced);
                }
            };
        }

        public static void SetTextViewTextAppearance(
            this TextView view,
            int resId,
            Context context)
        {
            //根据给定的样式來设置给定的TextView
#pragma warning disable 618
            if ((int) Build.VERSION.SdkInt >= 23)
            {
                // From API 23 the context-free SetTextAppearance is used. Older versions need the
                // deprecated overload that takes a Context, which is why warning 618 is suppressed
                // around both calls.
                view.SetTextAppearance(resId);
            }
            else
            {
                view.SetTextAppearance(context, resId);
            }
#pragma warning restore 618
        }

        public static void GetMinMaxAndClosed(
            TypedArray typedArray,
            out double min,
            out double max,
            out bool isMinClosed,
            out bool isMaxClosed)
        {
            // When neither attribute is set, the bounds stay at the double extremes and both ends
            // are open.
            min = double.MinValue;
            max = double.MaxValue;
            var minString = typedArray.GetString(Resource.Styleable.Range_min);
            var maxString = typedArray.GetString(Resource.Styleable.Range_max);
            if (minString == null
                && maxString == null)
            {
                isMinClosed = false;
                isMaxClosed = false;
            }
            else
            {
                double doubleNumber;
                if (minString != null)
                {
                    // A leading "(" marks an exclusive lower bound and the number is read after
                    // it, so "(0" gives min 0, open. Otherwise the whole string is parsed and the
                    // end is closed, so "0" gives [0. If parsing fails, min keeps double.MinValue
                    // but the closed flag is still set.
                    if (minString.StartsWith("("))
                    {
                        if (ValueParseMethods.DoubleTryParse(minString.Substring(minString.IndexOf("(") + 1),
                            out doubleNumber))
                        {
                            min = doubleNumber;
                        }
                        isMinClosed = false;
                    }
                    else
                    {
                        if (ValueParseMethods.DoubleTryParse(minString.Substring(0), out doubleNumber))
                        {
                            min = doubleNumber;
                        }
                        isMinClosed = true;
                    }
                }
                else
                {
                    isMinClosed = false;
                }
                if (maxString != null)
                {
                    // The upper bound mirrors the lower one: a trailing ")" marks it exclusive, so
                    // "100)" gives max 100, open, and "100" gives 100]. A missing attribute leaves
                    // max at double.MaxValue and the end open.
                    if (maxString.EndsWith(")"))
                    {
                        if (ValueParseMethods.DoubleTryParse(maxString.Substring(0, maxString.IndexOf(")")),
                            out doubleNumber))
                        {
                            max = doubleNumber;
                        }
                        isMaxClosed = false;
                    }
                    else
                    {
                        if (ValueParseMethods.DoubleTryParse(maxString.Substring(0, maxString.Length), out doubleNumber))
                        {
                            max = doubleNumber;
                        }
                        isMaxClosed = true;
                    }
                }
                else
                {
                    isMaxClosed = false;
                }
            }
        }

        public static T FindViewById<T>(
            this List<View> list,
            Activity activity,
            int id)
            where T : View
        {
            // The found view, which is null when the id is absent, is appended to list whenever a
            // list is given, so callers can collect views for later bulk handling. A null list is
            // allowed.
            T view = activity.FindViewById<T>(id);

            if (list != null)
                list.Add(view);

            return view;
        }
        public static T FindViewById<T>(
            this List<View> list,
            View view,
            int id)
            where T : View
        {
            T foundView = view.FindViewById<T>(id);

            if (list != null)
                list.Add(foundView);

            return foundView;
        }

        /// <summary>
        /// 設置edittext游標位置
        /// </summary>
        /// <param name="editText"></param>
        /// <param name="index"></param>
        public static void SetEditTextCursor(
            EditText editText,
            int index)
        {
            if (editText != null)
            {
                // index must lie between 0 and the text length, or SetSelection throws. A null
                // edit text is ignored.
                editText.SetSelection(index);
            }
        }

        /// <summary>
        /// 設置edittext游標位置到結尾
        /// </summary>
        /// <param name="editText"></param>
        public static void SetEditTextCursorEnd(
            this EditText editText)
        {
            // editText.Text is read before SetEditTextCursor's null check, so this extension needs
            // a non-null view.
            SetEditTextCursor(editText, editText.Text.Length);
        }

        /// <summary>
        /// 設置edittext游標位置到開頭
        /// </summary>
        /// <param name="editText"></param>
        public static void SetEditTextCursorStart(
            EditText editText)
        {
            SetEditTextCursor(editText, 0);
        }
    }
}

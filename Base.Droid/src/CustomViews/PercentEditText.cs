/*
 * Percent entry field: it shows a value followed by the percent unit, keeps the caret before that
 * suffix, and undoes edits by restoring the text captured before them. An edit is undone if it
 * breaks the unit format, leaves Min–Max once scaled by 100, or carries too many decimals.
 * Accepted text is normalised in InRangeHandler and kept in percentText, which PercentText returns
 * as an invariant-culture number. The PercentText setter raises assignFromMem so the text change
 * it causes does not overwrite the unrounded value it stored.
 */
using System;
using System.Globalization;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Base.Droid.Methods;
using Base.Droid.Utils;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    public class PercentEditText : DecimalEditText
    {
        /// <summary>
        /// Raised by the PercentText setter and cleared by the text-change pass that follows, so
        /// that pass leaves the stored value alone.
        /// </summary>
        private bool assignFromMem;
        private int decimalCount = 4;
        /// <summary>
        /// Length of the unit suffix; Text.Length - unitLength is the last caret position before
        /// it.
        /// </summary>
        private int unitLength;
        /// <summary>
        /// Last accepted value with unit, in '.' notation; text equal to it is not normalised
        /// again.
        /// </summary>
        private string percentText;
        protected PercentEditText(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
        }
        #region Constructors

        public PercentEditText(Android.Content.Context context)
            : this(context, null)
        {
        }
        public PercentEditText(Android.Content.Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        public PercentEditText(Android.Content.Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.context = context;
            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.Range);
            Text = UnitSymbol.percentFormat;
            unitLength = UnitSymbol.percentFormat.Length;
            BeforeTextChanged += PercentEditText_BeforeTextChanged;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (this != null)
            {
                BeforeTextChanged -= PercentEditText_BeforeTextChanged;
            }
            base.Dispose(disposing);
        }


        private void PercentEditText_BeforeTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Snapshot used to undo a rejected edit.
            beforeText = e.Text.ToString();
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);
                var actualText = text.ToString().Replace(decimalSeparator, '.');
                if (string.IsNullOrWhiteSpace(actualText))
                {
                    if (context != null)
                    {
                        actualText = UnitSymbol.percentFormat;
                    }
                    else
                    {
                        return;
                    }
                }

                //判斷actualText格式是否正確
                var valueIsZeroAndIsInAbbreviationFormat = false;
                if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.percentFormat, actualText, out valueIsZeroAndIsInAbbreviationFormat, false))
                {
                    // Bad format: restore the previous text, which runs OnTextChanged again, and
                    // put the caret where the edit began.
                    Text = beforeText;
                    SetSelection(start);
                    return;
                }
                // A zero in abbreviated form is accepted as typed, without range check or
                // normalisation.
                if (valueIsZeroAndIsInAbbreviationFormat)
                {
                    return;
                }

                //判斷actualText值是否為數字
                //判斷actualText值是否介於Min和Max之內
                if (!BaseValidateMethods.IsInRange(context, (UnitSymbol.percentFormat.UnitValueWithUnitToUnitValue(actualText, true)) * 100, Min, Max, "", true, true))
                {
                    // The value is multiplied by 100 before the inclusive check against Min and
                    // Max.
                    Text = beforeText;
                    SetSelection(start);
                    return;
                }

                if (percentText != actualText)
                {
                    InRangeHandler(actualText);
                }
                else
                {
                    if (assignFromMem)
                    {
                        assignFromMem = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            try
            {
                // Keeps the caret out of the suffix. With 6 characters of text and unitLength 2, a
                // selection ending at 5 or 6 becomes a caret at 4, and the nested call from
                // SetSelection then reaches the base.
                if (selEnd > (Text.Length - unitLength) && Text.Length > 0)
                {
                    SetSelection(Text.Length - unitLength);
                    return;
                }
                base.OnSelectionChanged(selStart, selEnd);

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        //判斷表單內是否小數超過4位，讓其自動轉換
        protected void InRangeHandler(string text)
        {
            var finalValue = 0.0;
            var exceedDecimalMax = false;
            // Input with more than decimalCount - 2 decimals (2 with the default 4) is reported
            // here and undone.
            finalValue = UnitSymbol.percentFormat.UnitValueWithUnitToUnitValue(text, decimalCount - 2, out exceedDecimalMax, true);
            if (exceedDecimalMax)
            {
                Text = beforeText;
                SetSelection(Text.Length - unitLength);
                return;
            }
            // If cutting to decimalCount decimals changes the value's invariant string, the field
            // is rewritten with the cut value, which re-enters OnTextChanged.
            string _text = BaseUnitMethods.FormatStringCut(finalValue, decimalCount);
            if (_text != finalValue.ToString(CultureInfo.InvariantCulture))
            {
                Text = UnitSymbol.percentFormat.UnitValueToUnitValueWithUnit(_text, true).Replace('.', decimalSeparator);
                SetSelection(Text.Length - unitLength);
            }
            else
            {
                // Text written by the PercentText setter keeps the unrounded percentText it
                // stored.
                if (assignFromMem)
                {
                    assignFromMem = false;
                    return;
                }
                percentText = UnitSymbol.percentFormat.UnitValueToUnitValueWithUnit(_text, true);
            }
        }

        public string PercentText
        {
            get
            {
                return UnitSymbol.percentFormat.UnitValueWithUnitToUnitValue(percentText, true).ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                try
                {
                    // Must be set before Text below, whose change handling runs during that
                    // assignment.
                    assignFromMem = true;
                    var _text = string.Empty;
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                    {
                        percentText = UnitSymbol.percentFormat;
                        Text = percentText;
                        return;
                    }
                    // The shown text is cut to decimalCount decimals while percentText is built
                    // from the uncut value, so PercentText can be more precise than the display.
                    _text = BaseUnitMethods.FormatString(value, decimalCount);
                    _text = UnitSymbol.percentFormat.UnitValueToUnitValueWithUnit(_text.DoubleParse(), true);
                    percentText = UnitSymbol.percentFormat.UnitValueToUnitValueWithUnit(value.DoubleParse(), true);
                    Text = _text.Replace('.', decimalSeparator);
                }
                catch (Exception ex)
                {
                    // Failures reset to the empty percent format; the inner try keeps a second
                    // failure from escaping the setter.
                    percentText = UnitSymbol.percentFormat;
                    try
                    {
                        Text = percentText;
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }
                    ex.ToString();
                }
            }
        }
    }
}

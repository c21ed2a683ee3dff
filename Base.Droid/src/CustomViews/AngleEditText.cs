/*
 * Provides an Android text field for entering one angle, shown as degrees-minutes-seconds, decimal
 * degrees, gon or mil, with a final branch that treats every other unit as radians. The unit comes
 * from a layout attribute, while AngleText reads and writes the value as an invariant-culture
 * degree string. Each edit goes through OnTextChanged, which checks the text against the unit's
 * format and the Min/Max range. A failed check restores the text saved by the BeforeTextChanged
 * handler; otherwise the text may be rewritten to a standard form. A rewrite assigns Text again
 * and re-enters OnTextChanged, and the angleText field, already equal to the new text, turns that
 * second pass into a no-op. The assignFromMem flag marks text that came from the AngleText setter,
 * so the following pass keeps the setter's full-precision value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Android.Content;
using Android.Content.Res;
using Android.Text;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Widget;
using Java.Lang;
using Utils.Pcl.Methods;
using Trimble.Ems.Units;
using Exception = System.Exception;

namespace Base.Droid.CustomViews
{
    public class AngleEditText : EditText
    {
        /// <summary>
        /// Text saved just before each change by the BeforeTextChanged handler; every rejected edit
        /// puts it back.
        /// </summary>
        protected string beforeText;

        private Context context;
        /// <summary>
        /// Set by the AngleText setter and cleared by the OnTextChanged pass that its Text
        /// assignment triggers, so that pass does not replace angleText with the shorter displayed
        /// value.
        /// </summary>
        private bool assignFromMem;
        private AngleType unit;
        /// <summary>
        /// Decimal separator of the device locale. Displayed text uses it, while angleText, the
        /// format checks and all parsing use '.'.
        /// </summary>
        protected char decimalSeparator;

        /// <summary>
        /// Length of the trailing unit symbol; OnSelectionChanged keeps the caret in front of it.
        /// It stays 0 for the radian branch, where no symbol is set.
        /// </summary>
        private int unitLength;

        /// <summary>
        /// Last accepted value, with '.' as separator. OnTextChanged compares new text to it to
        /// recognise its own re-entrant assignments, and AngleText converts it to degrees.
        /// </summary>
        private string angleText;

        /// <summary>
        /// DMS and degree text is converted to degrees and compared to these limits directly.
        /// </summary>
        public double Min, Max;

        /// <summary>
        /// Passed as the closed flags to every IsInRange call, together with Min and Max.
        /// </summary>
        protected bool isMaxClosed = true;
        protected bool isMinClosed = true;

        /// <summary>
        /// Handle constructor used by Xamarin.Android when it wraps an existing Java object; it
        /// does no initialisation, so the unit, template and listeners are not set up.
        /// </summary>
        protected AngleEditText(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public AngleEditText(Context context) : this(context, null)
        {
        }

        public AngleEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Reads the Range and Unit styled attributes and takes the decimal separator from the
        /// locale's number format before Initialize applies them, because the template text depends
        /// on the separator.
        /// </summary>
        public AngleEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            var typedArrayRange = context.ObtainStyledAttributes(attrs, Resource.Styleable.Range);
            var typedArrayUnit = context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit);

            decimalSeparator = ((Java.Text.DecimalFormat) Java.Text.NumberFormat.GetInstance(context.Resources
                .Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;
            Initialize(typedArrayRange, typedArrayUnit);
        }

        /// <summary>
        /// Removes the BeforeTextChanged handler added in Initialize before the base class releases
        /// the view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this != null)
            {
                BeforeTextChanged -= AngleEditText_BeforeTextChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Chooses the unit, shows its empty template, limits the accepted keys, loads the range,
        /// and only then starts tracking beforeText.
        /// </summary>
        private void Initialize(TypedArray typedArrayRange, TypedArray typedArrayUnit)
        {
            try
            {
                // The unit attribute is parsed case-insensitively; a missing or unknown name falls
                // back to the default angle unit in UnitDecimal.
                if (!System.Enum.TryParse(typedArrayUnit.GetString(Resource.Styleable.Unit_angle), true,
                    out unit))
                {
                    unit = UnitDecimal.Unit.Angle;
                }

                // Each recognised unit gets its empty template as the starting text and records
                // the length of the symbol that ends it. Any other unit leaves the text empty and
                // unitLength at 0.
                if (unit == AngleType.Dms)
                {
                    Text = UnitSymbol.dmsFormat.Replace('.', decimalSeparator);
                    unitLength = UnitSymbol.second.Length;
                }
                else if (unit == AngleType.Degree)
                {
                    Text = UnitSymbol.dFormat;
                    unitLength = UnitSymbol.degree.Length;
                }
                else if (unit == AngleType.Gon)
                {
                    Text = UnitSymbol.gFormat;
                    unitLength = UnitSymbol.gon.Length;
                }
                else if (unit == AngleType.Mil)
                {
                    Text = UnitSymbol.milFormat;
                    unitLength = UnitSymbol.mil.Length;
                }

                // Only digits, minus, the locale separator and the degree, minute and second
                // symbols can be typed.
                KeyListener = DigitsKeyListener.GetInstance("0123456789-" + decimalSeparator + UnitSymbol.degree +
                                                            UnitSymbol.minute + UnitSymbol.second);
                BaseViewMethods.GetMinMaxAndClosed(typedArrayRange, out Min,
                    out Max, out isMinClosed, out isMaxClosed);
                // Subscribed after the template text has been assigned, so beforeText stays null
                // until the next change.
                BeforeTextChanged += AngleEditText_BeforeTextChanged;
            }
            catch (Exception e)
            {
                // Any setup failure is swallowed, which leaves the fields set up to that point as
                // they are.
                e.ToString();
            }
        }

        /// <summary>
        /// Saves the text as it was before every change so OnTextChanged can restore it.
        /// </summary>
        private void AngleEditText_BeforeTextChanged(object sender, TextChangedEventArgs e)
        {
            beforeText = e.Text.ToString();
        }

        /// <summary>
        /// Validates each change by unit. Invalid or out-of-range text is reverted to beforeText
        /// with the caret at the change start. Valid text is reformatted or stored in angleText.
        /// </summary>
        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                // The base handler runs first, so the rest works on text that Android has already
                // committed.
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);

                // Replaces the locale separator with '.', so the format checks, the comparison
                // with angleText and the parsing do not depend on the locale.
                var textString = text.ToString().Replace(decimalSeparator, '.');

                if (unit == AngleType.Dms)
                {
                    // Clearing the DMS field brings back the template instead of leaving it empty.
                    if (string.IsNullOrWhiteSpace(textString))
                    {
                        Text = UnitSymbol.dmsFormat.Replace('.', decimalSeparator);
                        SetSelection(start);
                    }
                    else if (!IsDMSFormat(textString))
                    {
                        Text = beforeText;
                        SetSelection(start);
                    }
                    else if (IsDMSFormat(textString))
                    {
                        // Equal text means this pass was caused by the Text assignment below or by
                        // the setter, so nothing is reformatted.
                        if (angleText != textString)
                        {
                            int selection;
                            // getValue applies overtype editing at the caret and normalises
                            // carries, giving the standard DMS string and the new caret position.
                            angleText = getValue(textString, out selection);

                            // The range is checked on the reformatted value converted to degrees,
                            // not on the raw typed text.
                            if (!BaseValidateMethods.IsInRange(context,
                                BaseUnitMethods.DmsToDegree(angleText), Min, Max, "", isMinClosed, isMaxClosed))
                            {
                                Text = beforeText;
                                SetSelection(start);
                                return;
                            }

                            // This assignment re-enters OnTextChanged. angleText now equals the
                            // new text, so that inner pass does nothing except clear
                            // assignFromMem.
                            Text = angleText.Replace('.', decimalSeparator);
                            if (selection < 0)
                            {
                                selection = 0;
                            }

                            SetSelection(selection);
                        }
                        else if (assignFromMem)
                        {
                            assignFromMem = false;
                        }
                    }
                }
                else if (unit == AngleType.Degree)
                {
                    // An emptied field is checked as the template text; Text itself is not reset
                    // in this branch.
                    if (string.IsNullOrWhiteSpace(textString))
                        textString = UnitSymbol.dFormat;

                    bool isEmpty;
                    // A format failure reverts. When isEmpty is set, the range check and storing
                    // are skipped and angleText keeps its previous value.
                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.degree, textString, out isEmpty, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                    }
                    else if (!isEmpty)
                    {
                        if (!BaseValidateMethods.IsInRange(context,
                            BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.degree, textString, false),
                            Min, Max, "", isMinClosed, isMaxClosed))
                        {
                            Text = beforeText;
                            SetSelection(start);
                            return;
                        }

                        // Matching angleText marks a re-entrant pass, so the value is neither cut
                        // nor stored again.
                        if (angleText != textString)
                        {
                            DegreeOrGonInRangeHandler(UnitSymbol.degree, textString);
                        }
                        else if (assignFromMem)
                        {
                            assignFromMem = false;
                        }
                    }
                }
                else if (unit == AngleType.Gon || unit == AngleType.Mil)
                {
                    // Gon and mil share one path that differs only in the symbol, the template and
                    // how Min and Max are converted.
                    bool isGon = unit == AngleType.Gon;
                    string symbol = isGon ? UnitSymbol.gon : UnitSymbol.mil;
                    if (string.IsNullOrWhiteSpace(textString))
                        textString = isGon ? UnitSymbol.gFormat : UnitSymbol.milFormat;

                    bool isEmpty;
                    if (!BaseUnitMethods.IsUnitFormat(symbol, textString, out isEmpty, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                    }
                    else if (!isEmpty)
                    {
                        // Min and Max are held in degrees, so they are converted to gon (or mils) before
                        // comparing. The radian branch does the same with radians.
                        if (!BaseValidateMethods.IsInRange(context,
                            BaseUnitMethods.UnitValueWithUnitToUnitValue(symbol, textString, false),
                            isGon ? Min.DegreeToGon() : Min.DegreeToMil(), isGon ? Max.DegreeToGon() : Max.DegreeToMil(), "", isMinClosed, isMaxClosed))
                        {
                            Text = beforeText;
                            SetSelection(start);
                            return;
                        }

                        if (angleText != textString)
                        {
                            DegreeOrGonInRangeHandler(symbol, textString);
                        }
                        else if (assignFromMem)
                        {
                            assignFromMem = false;
                        }
                    }
                }
                else
                {
                    // Radian text is a bare number with no symbol; an emptied field just clears
                    // the stored value.
                    if (string.IsNullOrWhiteSpace(textString))
                    {
                        EmptyHandler();
                        return;
                    }

                    var inputValue = ValueParseMethods.DoubleParse(textString);
                    // Min and Max are converted to radians so that the typed number can be
                    // compared to them directly.
                    if (!BaseValidateMethods.IsInRange(context, inputValue, Min.DegreeToRadian(), Max.DegreeToRadian(),
                        "", isMinClosed,
                        isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                    // Unlike the symbol branches, there is no angleText check here; InRangeHandler
                    // itself decides whether to rewrite or store.
                    InRangeHandler(inputValue, textString);
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Keeps the caret and the selection end in front of the trailing unit symbol. For example,
        /// with 10 characters of text and a unitLength of 1, a tap at 10 is moved back to 9.
        /// </summary>
        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            try
            {
                // Empty text is left alone, since Text.Length - unitLength could be negative. With
                // unitLength 0, as for radians, selEnd never exceeds the length, so no clamp
                // happens.
                if (selEnd > Text.Length - unitLength && Text.Length > 0)
                {
                    SetSelection(Text.Length - unitLength);
                    return;
                }

                base.OnSelectionChanged(selStart, selEnd);
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Clears the stored value so the radian getter finds nothing to parse and returns an empty
        /// string; subclasses can add to this.
        /// </summary>
        protected virtual void EmptyHandler()
        {
            angleText = string.Empty;
        }

        /// <summary>
        /// Limits radian input to DecimalCount.Angle decimals. Text with too many decimals is cut
        /// and reassigned, and the re-entrant pass, now equal, stores it in angleText.
        /// </summary>
        protected virtual void InRangeHandler(double inputValue, string text)
        {
            try
            {
                // Rejects a trailing zero typed past the decimal limit, because cutting it would
                // not change the value. For example, with a limit of 3, "1.2340" has four decimals
                // and ends in 0, so beforeText is restored.
                if (text.Contains(".") && text.EndsWith("0") && text.Length - 1 - text.IndexOf('.') >
                    UnitDecimal.DecimalCount.Angle)
                {
                    Text = beforeText;
                    SetSelection(Text.Length - unitLength);
                    return;
                }

                var formatString = BaseUnitMethods.FormatStringCut(inputValue, UnitDecimal.DecimalCount.Angle);

                // A cut value that differs from the input means extra decimals were typed.
                // Assigning the cut text re-enters OnTextChanged, which then reaches the storing
                // branch.
                if (!ValueParseMethods.DoubleParse(formatString).Equals(inputValue))
                {
                    Text = formatString.Replace('.', decimalSeparator);
                    SetSelection(Text.Length - unitLength);
                }
                else if (assignFromMem)
                {
                    assignFromMem = false;
                }
                else
                {
                    angleText = formatString;
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Does for degree, gon and mil text what InRangeHandler does for radians, but it strips
        /// the unit symbol before cutting decimals and adds it back before display or storage.
        /// </summary>
        protected virtual void DegreeOrGonInRangeHandler(string unitSymbolType, string text)
        {
            bool isOverMax;
            var inputValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(unitSymbolType, text,
                UnitDecimal.DecimalCount.Angle, out isOverMax, false);

            // When the conversion sets isOverMax, the edit is reverted with the caret placed
            // before the symbol.
            if (isOverMax)
            {
                Text = beforeText;
                SetSelection(Text.Length - unitLength);
                return;
            }

            var formatString = BaseUnitMethods.FormatStringCut(inputValue, UnitDecimal.DecimalCount.Angle);

            if (!ValueParseMethods.DoubleParse(formatString).Equals(inputValue))
            {
                // Reassigning the cut text re-enters OnTextChanged. It then differs from angleText
                // again, reaches this method with an equal value, and is stored.
                Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(unitSymbolType,
                    formatString.Replace('.', decimalSeparator), false);
                SetSelection(Text.Length - unitLength);
            }
            else if (assignFromMem)
            {
                assignFromMem = false;
            }
            else
            {
                angleText = BaseUnitMethods.UnitValueToUnitValueWithUnit(unitSymbolType, formatString, false);
            }
        }

        /// <summary>
        /// Exchanges the value as a degree string in invariant culture, whatever the display unit
        /// is; gon, mil and radian values are converted to and from degrees.
        /// </summary>
        public string AngleText
        {
            get
            {
                if (unit == AngleType.Dms)
                {
                    var result = BaseUnitMethods.DmsToDegree(angleText);
                    return result.ToString(CultureInfo.InvariantCulture);
                }
                if (unit == AngleType.Degree)
                {
                    var result = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.degree, angleText, false);
                    return result.ToString(CultureInfo.InvariantCulture);
                }
                if (unit == AngleType.Gon)
                {
                    var result =
                        BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.gon, angleText, false).GonToDegree();
                    return result.ToString(CultureInfo.InvariantCulture);
                }
                if (unit == AngleType.Mil)
                {
                    var result =
                        BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.mil, angleText, false).MilToDegree();
                    return result.ToString(CultureInfo.InvariantCulture);
                }
                //radian
                double parseResult;
                // TryParse lets an empty or unparseable radian value give an empty string instead
                // of throwing.
                if (ValueParseMethods.DoubleTryParse(angleText, out parseResult))
                {
                    var result = parseResult.RadianToDegree();
                    return result.ToString(CultureInfo.InvariantCulture);
                }

                return string.Empty;
            }
            // Expects a degree string. The displayed text is rounded to DecimalCount.Angle, but
            // angleText is built from the unrounded value, so the getter returns what was set.
            set
            {
                try
                {
                    // Raised before any assignment, so the OnTextChanged pass caused by the Text
                    // assignment below sees it.
                    assignFromMem = true;

                    var textString = string.Empty;
                    if (unit == AngleType.Dms)
                    {
                        // A null, blank or NaN value resets the field to the unit's empty
                        // template.
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            angleText = UnitSymbol.dmsFormat.Replace('.', decimalSeparator);
                            Text = angleText;
                            return;
                        }

                        // The degree value is rounded before conversion, so the display shows at
                        // most DecimalCount.Angle decimals of degrees.
                        textString = BaseUnitMethods.FormatString(value, UnitDecimal.DecimalCount.Angle);
                        textString = BaseUnitMethods.DegreeToDms(ValueParseMethods.DoubleParse(textString));
                    }
                    else if (unit == AngleType.Degree)
                    {
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            angleText = UnitSymbol.dFormat;
                            Text = angleText;
                            return;
                        }

                        textString = BaseUnitMethods.FormatString(value, UnitDecimal.DecimalCount.Angle);
                        textString = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.degree,
                            ValueParseMethods.DoubleParse(textString), false);
                    }
                    else if (unit == AngleType.Gon || unit == AngleType.Mil)
                    {
                        bool isGon = unit == AngleType.Gon;
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            angleText = isGon ? UnitSymbol.gFormat : UnitSymbol.milFormat;
                            Text = angleText;
                            return;
                        }

                        textString = BaseUnitMethods.FormatString(value, UnitDecimal.DecimalCount.Angle);
                        double degrees = ValueParseMethods.DoubleParse(textString);
                        textString = BaseUnitMethods.UnitValueToUnitValueWithUnit(isGon ? UnitSymbol.gon : UnitSymbol.mil,
                            isGon ? degrees.DegreeToGon() : degrees.DegreeToMil(), false);
                    }
                    else // Radian
                    {
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            angleText = string.Empty;
                            Text = angleText;
                            return;
                        }

                        textString = ValueParseMethods.DoubleParse(value).DegreeToRadian().ToString(CultureInfo
                            .InvariantCulture);
                    }

                    // angleText is assigned before Text so that the re-entrant OnTextChanged can
                    // compare against it. With differing rounding, the handlers reach their
                    // assignFromMem branch and leave this full-precision string in place.
                    if (unit == AngleType.Dms)
                    {
                        angleText = BaseUnitMethods.DegreeToDms(ValueParseMethods.DoubleParse(value));
                    }
                    else if (unit == AngleType.Degree)
                    {
                        angleText = BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            UnitSymbol.degree,
                            ValueParseMethods.DoubleParse(value), false);
                    }
                    else if (unit == AngleType.Gon)
                    {
                        angleText = BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            UnitSymbol.gon,
                            ValueParseMethods.DoubleParse(value).DegreeToGon(), false);
                    }
                    else if (unit == AngleType.Mil)
                    {
                        angleText = BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            UnitSymbol.mil,
                            ValueParseMethods.DoubleParse(value).DegreeToMil(), false);
                    }
                    else
                    {
                        angleText = ValueParseMethods.DoubleParse(value).DegreeToRadian().ToString(CultureInfo
                            .InvariantCulture);
                    }

                    // Assigned last; this triggers OnTextChanged with angleText and assignFromMem
                    // already set.
                    Text = textString.Replace('.', decimalSeparator);
                }
                catch (Exception e)
                {
                    // An unparseable value leaves the field showing the unit's empty template and
                    // clears the stored value to match.
                    if (unit == AngleType.Dms)
                    {
                        angleText = UnitSymbol.dmsFormat.Replace('.', decimalSeparator);
                    }
                    else if (unit == AngleType.Degree)
                    {
                        angleText = UnitSymbol.dFormat;
                    }
                    else if (unit == AngleType.Gon)
                    {
                        angleText = UnitSymbol.gFormat;
                    }
                    else if (unit == AngleType.Mil)
                    {
                        angleText = UnitSymbol.milFormat;
                    }
                    else
                    {
                        angleText = string.Empty;
                    }

                    // Assigning Text can itself fail in OnTextChanged handling, so it has its own
                    // catch.
                    try
                    {
                        Text = angleText;
                    }
                    catch (Exception e2)
                    {
                        e2.ToString();
                    }

                    e.ToString();
                }
            }
        }

        /// <summary>
        /// Requires any number of minus signs, 2 to 4 degree digits, 1 to 3 minute digits, 1 to 3
        /// whole-second digits, a dot, 5 to 7 fraction digits and the second symbol at the end.
        /// Each range is one digit around the standard widths of 3, 2, 2 and 6.
        /// </summary>
        private bool IsDMSFormat(string text)
        {
            var pattern = @"-*\d{2,4}" + UnitSymbol.degree + @"\d{1,3}" + UnitSymbol.minute + @"\d{1,3}\.\d{5,7}" +
                          UnitSymbol.second + @"$";
            Regex regex = new Regex(pattern);
            return regex.IsMatch(text);
        }

        /// <summary>
        /// Turns an edit into fixed-width overtype using the caret. When a group has gained a
        /// digit, the character after the caret is removed. When it has lost one, a 0 is inserted.
        /// selection defaults to one place after the caret, and each repair moves it back by one.
        /// </summary>
        private string getValue(string text, out int selection)
        {
            var value = text;
            selection = SelectionStart + 1;
            var indexDegree = text.IndexOf(UnitSymbol.degree);
            var indexMinute = text.IndexOf(UnitSymbol.minute);
            var indexSecond = text.IndexOf(UnitSymbol.second);
            var indexDot = text.IndexOf('.');

            // Degree group, standard width 3, or 4 with a leading minus. For example, typing at
            // index 1 of unsigned text gives four digits; the old digit now at index 2 is removed,
            // and the caret stays at 2.
            if (SelectionStart < indexDegree)
            {
                int length = 0;
                if (text.StartsWith("-"))
                {
                    length = 4;
                }
                else
                {
                    length = 3;
                }

                if (indexDegree < length)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexDegree > length)
                {
                    value = text.Remove(SelectionStart, 1);
                    selection = selection - 1;
                }
                else
                {
                    // The width is unchanged, for example after a leading minus is typed. The
                    // caret is moved one place only for non-negative text.
                    if (text.StartsWith("-"))
                    {
                        selection = selection - 1;
                    }
                }
            }
            else if (SelectionStart == indexDegree)
            {
                int length = 0;
                if (text.StartsWith("-"))
                {
                    length = 4;
                }
                else
                {
                    length = 3;
                }

                if (indexDegree < length)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexDegree > length)
                {
                    value = text.Insert(indexDegree + 1, text[indexDegree - 1].ToString(CultureInfo.InvariantCulture))
                        .Remove(indexDegree + 2, 1)
                        .Remove(indexDegree - 1, 1);
                }
            }
            else if (SelectionStart > indexDegree && SelectionStart < indexMinute)
            {
                if (indexMinute - indexDegree <= 2)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexMinute - indexDegree > 2)
                {
                    value = text.Remove(SelectionStart, 1);
                    selection = selection - 1;
                }
            }
            else if (SelectionStart == indexMinute)
            {
                if (indexMinute - indexDegree <= 2)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexMinute - indexDegree > 2)
                {
                    value = text.Insert(indexMinute + 1, text[indexMinute - 1].ToString(CultureInfo.InvariantCulture))
                        .Remove(indexMinute + 2, 1)
                        .Remove(indexMinute - 1, 1);
                }
            }
            else if (SelectionStart > indexMinute && SelectionStart < indexDot)
            {
                if (indexDot - indexMinute <= 2)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexMinute - indexDegree > 2)
                {
                    value = text.Remove(SelectionStart, 1);
                    selection = selection - 1;
                }
            }
            else if (SelectionStart == indexDot)
            {
                if (indexDot - indexMinute <= 2)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexDot - indexMinute > 2)
                {
                    value = text.Insert(indexDot + 1, text[indexDot - 1].ToString(CultureInfo.InvariantCulture))
                        .Remove(indexDot + 2, 1)
                        .Remove(indexDot - 1, 1);
                }
            }
            else if (SelectionStart > indexDot && SelectionStart < indexSecond)
            {
                if (indexSecond - indexDot <= 6)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexSecond - indexDot > 6)
                {
                    value = text.Remove(SelectionStart, 1);
                    selection = selection - 1;
                }
            }
            else if (SelectionStart == indexSecond)
            {
                if (indexSecond - indexDot <= 6)
                {
                    value = text.Insert(SelectionStart, "0");
                    selection = selection - 1;
                }
                else if (indexSecond - indexDot > 6)
                {
                    value = text.Remove(indexSecond - 1, 1);
                    selection = selection - 1;
                }
            }

            // The edited string may still show 60 seconds or minutes and uneven widths;
            // DmsFormatCheck resolves both.
            return DmsFormatCheck(value);
        }

        /// <summary>
        /// Splits the text at the symbols, carries 60 seconds into a minute and 60 minutes into a
        /// degree, and rebuilds it with three degree digits, two minute digits and six fraction
        /// digits of seconds. For example, degrees 10, minutes 59, seconds 60.000000 become 11, 00,
        /// 00.000000.
        /// </summary>
        private string DmsFormatCheck(string value)
        {
            // The degree part keeps its sign, so a leading minus gives a negative int.
            int degree = Convert.ToInt32(value.Substring(0, value.IndexOf(UnitSymbol.degree)),
                CultureInfo.InvariantCulture);
            int minute = Convert.ToInt32(
                value.Substring(value.IndexOf(UnitSymbol.degree) + 1,
                    value.IndexOf(UnitSymbol.minute) - value.IndexOf(UnitSymbol.degree) - 1),
                CultureInfo.InvariantCulture);
            decimal second = Convert.ToDecimal(
                value.Substring(value.IndexOf(UnitSymbol.minute) + 1,
                    value.IndexOf(UnitSymbol.second) - value.IndexOf(UnitSymbol.minute) - 1),
                CultureInfo.InvariantCulture);

            if (second.CompareTo(60m) >= 0)
            {
                second = second - 60m;
                minute++;

                if (minute.CompareTo(60) >= 0)
                {
                    minute = minute - 60;

                    // For negative text the degree moves away from zero, so the carry adds to the
                    // magnitude.
                    if (value.StartsWith("-"))
                    {
                        degree--;
                    }
                    else
                    {
                        degree++;
                    }
                }
            }
            else if (minute.CompareTo(60) >= 0)
            {
                minute = minute - 60;

                if (value.StartsWith("-"))
                {
                    degree--;
                }
                else
                {
                    degree++;
                }
            }

            var d = degree.ToString("D3", CultureInfo.InvariantCulture);
            var m = minute.ToString("D2", CultureInfo.InvariantCulture);
            // Rounds seconds half away from zero to nine decimals, then drops the last three
            // digits, truncating to six. For example, 5.1234567 becomes "05.123456700" and then
            // "05.123456".
            var s = string.Format(CultureInfo.InvariantCulture, "{0:00.000000000}",
                (System.Math.Round(second * 1000_000_000, MidpointRounding.AwayFromZero) / 1000_000_000));

            s = s.Substring(0, s.Length - 3);
            // Zero degrees formats as "000" without a sign, so the minus of a negative angle under
            // one degree is added back here.
            if (value.StartsWith("-") && degree.CompareTo(0) == 0)
            {
                return "-" + d + UnitSymbol.degree + m + UnitSymbol.minute + s + UnitSymbol.second;
            }

            return d + UnitSymbol.degree + m + UnitSymbol.minute + s + UnitSymbol.second;
        }

        /// <summary>
        /// Read by the next range check; changing it does not re-check the current text.
        /// </summary>
        public bool IsMaxClosed
        {
            get
            {
                return isMaxClosed;
            }
            set
            {
                isMaxClosed = value;
            }
        }

        /// <summary>
        /// Like IsMaxClosed, this applies only from the next edit on.
        /// </summary>
        public bool IsMinClosed
        {
            get
            {
                return isMinClosed;
            }
            set
            {
                isMinClosed = value;
            }
        }
    }
}

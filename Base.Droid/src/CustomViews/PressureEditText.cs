/*
 * An Android edit field for a pressure value that always carries a unit suffix, with the unit
 * taken from the styled "pressure" attribute or from UnitDecimal.Unit.Pressure. BeforeTextChanged
 * saves the text before each edit. OnTextChanged checks the new text's format and its range
 * against Min and Max, which are in pascals and are converted into the display unit; a rejected
 * edit puts the saved text back. Accepted text goes to DistanceInRangeHandler, which cuts the
 * decimals and stores the result in pressureText. PressureText reads and writes that value in
 * pascals, and assignFromMem marks a write from code so that the edit it causes does not overwrite
 * the stored value.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    public class PressureEditText : DecimalEditText
    {
        /// <summary>
        /// Set by the PressureText setter just before it assigns Text. It is cleared either in
        /// OnTextChanged, when the resulting text equals pressureText, or in
        /// DistanceInRangeHandler, which then returns without storing anything.
        /// </summary>
        private bool assignFromMem;
        private PressureType unit;
        /// <summary>
        /// Length of the unit format string. OnSelectionChanged and DistanceInRangeHandler use it
        /// to keep the caret in front of the suffix. It stays 0 when the unit matches none of the
        /// four branches in the constructor.
        /// </summary>
        private int unitLength;
        /// <summary>
        /// Last accepted value in the display unit with its unit format attached. OnTextChanged
        /// compares it with the entered text after that text's decimal separator has become '.'.
        /// </summary>
        private string pressureText;

        #region CTOR
        /// <summary>
        /// JNI constructor that Xamarin.Android uses when it wraps an existing Java instance. No
        /// unit is parsed here, so unit keeps its default enum value and unitLength stays 0.
        /// </summary>
        protected PressureEditText(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer) { }

        public PressureEditText(Context context)
            : this(context, null) { }

        public PressureEditText(Context context, IAttributeSet attrs)
            : this(context, attrs, 0) { }

        public PressureEditText(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            // The attribute is parsed case-insensitively. If it is absent or does not name a
            // PressureType, the app-wide pressure unit is used instead.
            if (!Enum.TryParse(context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit).GetString(Resource.Styleable.Unit_pressure),
                true, out unit))
                unit = (PressureType)UnitDecimal.Unit.Pressure;

            if (unit == PressureType.Pascal)
            {
                // The field starts with only the unit format, which is the same string that blank
                // input is mapped to in OnTextChanged.
                Text = UnitSymbol.pascalFormat;
                unitLength = UnitSymbol.pascalFormat.Length;
            }
            else if (unit == PressureType.Millibar)
            {
                Text = UnitSymbol.millibarFormat;
                unitLength = UnitSymbol.millibarFormat.Length;
            }
            else if (unit == PressureType.InchMercury)
            {
                Text = UnitSymbol.inchMercuryFormat;
                unitLength = UnitSymbol.inchMercuryFormat.Length;
            }
            else if (unit == PressureType.MillimeterMercury)
            {
                Text = UnitSymbol.millimeterMercuryFormat;
                unitLength = UnitSymbol.millimeterMercuryFormat.Length;
            }

            // The snapshot taken by this handler is what every rejection path restores.
            BeforeTextChanged += PressureEditText_BeforeTextChanged;
        }
        #endregion

        private void PressureEditText_BeforeTextChanged(object sender, TextChangedEventArgs e)
        {
            // beforeText is declared outside this class. Here it receives the whole text as it was
            // before the pending change.
            beforeText = e.Text.ToString();
        }

        /// <summary>
        /// Each of the four unit branches follows the same order: map blank text to the bare
        /// format, check the format, stop early while the user is still adding, then check the
        /// range. Only text that passes all of these reaches the comparison with pressureText at
        /// the end.
        /// </summary>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);

                // The text is normalised to '.' so that the unit helpers see one separator
                // whatever the locale is.
                var enteredValue = text.ToString().Replace(decimalSeparator, '.');

                if (unit == PressureType.Pascal)
                {
                    if (string.IsNullOrWhiteSpace(enteredValue))
                    {
                        // For pascals and millibars, blank text is only replaced when context is
                        // set. Otherwise the method returns and leaves the change unchecked and
                        // unstored.
                        if (context != null)
                            enteredValue = UnitSymbol.pascalFormat;
                        else
                            return;
                    }

                    bool adding = false;

                    // On a bad format the text before the edit is restored, and the caret goes
                    // back to start, where the edit began. When the helper reports adding, the
                    // method returns before the range check and pressureText stays unchanged.
                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.pascalFormat, enteredValue, out adding))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    else
                        if (adding) return;

                    // Min and Max are passed unconverted because they are already in pascals,
                    // which is the display unit in this branch.
                    if (!BaseValidateMethods.IsInRange(context,
                            BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.pascalFormat, enteredValue),
                            Min, Max, "", isMinClosed, isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                }
                else if (unit == PressureType.Millibar)
                {
                    if (string.IsNullOrWhiteSpace(enteredValue))
                    {
                        if (context != null)
                            enteredValue = UnitSymbol.millibarFormat;
                        else
                            return;
                    }

                    bool adding = false;

                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.millibarFormat, enteredValue, out adding))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    else
                        if (adding) return;

                    // Min and Max are converted from pascals to millibars, so the bounds and the
                    // entered value are compared in the same unit.
                    if (!BaseValidateMethods.IsInRange(context,
                            BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millibarFormat, enteredValue),
                            UnitMethods.PascalToMillibar(Min), UnitMethods.PascalToMillibar(Max), "", isMinClosed, isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                }
                else if (unit == PressureType.InchMercury)
                {
                    // In the two mercury branches blank text is always mapped to the bare format,
                    // with no check on context.
                    if (string.IsNullOrWhiteSpace(enteredValue))
                        enteredValue = UnitSymbol.inchMercuryFormat;

                    bool adding = false;

                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.inchMercuryFormat, enteredValue, out adding))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                    if (adding) return;

                    if (!BaseValidateMethods.IsInRange(context,
                            BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.inchMercuryFormat, enteredValue),
                            UnitMethods.PascalToInchMercury(Min), UnitMethods.PascalToInchMercury(Max), "", isMinClosed, isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                }
                else if (unit == PressureType.MillimeterMercury)
                {
                    if (string.IsNullOrWhiteSpace(enteredValue))
                        enteredValue = UnitSymbol.millimeterMercuryFormat;

                    bool adding = false;

                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.millimeterMercuryFormat, enteredValue, out adding))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                    if (adding) return;

                    if (!BaseValidateMethods.IsInRange(context,
                            BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millimeterMercuryFormat, enteredValue),
                            UnitMethods.PascalToMillimeterMercury(Min), UnitMethods.PascalToMillimeterMercury(Max), "", isMinClosed, isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                }

                // Only a value that differs from the stored one is handed on for decimal cutting
                // and storing. An equal value is taken as the echo of a setter assignment, so the
                // flag is just cleared.
                if (pressureText != enteredValue)
                {
                    DistanceInRangeHandler(enteredValue);
                }
                else
                {
                    if (assignFromMem)
                        assignFromMem = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is caught and discarded, so the text stays as it stood when the
                // failure happened.
                ex.ToString();
            }
        }

        /// <summary>
        /// Keeps the selection out of the unit suffix. For example, with a text length of 8 and a
        /// unitLength of 3, any selection ending at 6, 7 or 8 collapses to caret position 5. That
        /// SetSelection call comes back in here with 5 and is then passed to the base class.
        /// </summary>
        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            try
            {
                if (selEnd > Text.Length - unitLength && Text.Length > 0)
                    SetSelection(Text.Length - unitLength);
                else
                    base.OnSelectionChanged(selStart, selEnd);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        #region Properties
        /// <summary>
        /// The getter parses pressureText in the display unit, converts it to pascals and formats
        /// it with the invariant culture. For an unmatched unit it returns pressureText unchanged.
        /// The setter expects pascals.
        /// </summary>
        public string PressureText
        {
            get
            {
                if (unit == PressureType.Pascal)
                    return BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.pascalFormat, pressureText).ToString(CultureInfo.InvariantCulture);
                else if (unit == PressureType.Millibar)
                    return UnitMethods.MillibarToPascal(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millibarFormat, pressureText)).ToString(CultureInfo.InvariantCulture);
                else if (unit == PressureType.InchMercury)
                    return UnitMethods.InchMercuryToPascal(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.inchMercuryFormat, pressureText)).ToString(CultureInfo.InvariantCulture);
                else if (unit == PressureType.MillimeterMercury)
                    return UnitMethods.MillimeterMercuryToPascal(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millimeterMercuryFormat, pressureText)).ToString(CultureInfo.InvariantCulture);

                return pressureText;
            }
            set
            {
                try
                {
                    // The flag is set before anything else, because every path below assigns Text.
                    // That assignment re-enters OnTextChanged, which must recognise the change as
                    // coming from code.
                    assignFromMem = true;
                    var tempPressureValue = string.Empty;

                    if (unit == PressureType.Pascal)
                    {
                        // Null, blank or NaN input leaves the field showing only the unit format,
                        // and nothing is converted.
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.pascalFormat;
                            Text = pressureText;

                            return;
                        }

                        // The displayed text is the value converted to the display unit, formatted
                        // to DecimalCount.Pressure decimals, parsed back and then given the unit
                        // format.
                        tempPressureValue = BaseUnitMethods.FormatString(ValueParseMethods.DoubleParse(value), UnitDecimal.DecimalCount.Pressure);
                        tempPressureValue = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.pascalFormat, ValueParseMethods.DoubleParse(tempPressureValue));
                    }
                    else if (unit == PressureType.Millibar)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.millibarFormat;
                            Text = pressureText;

                            return;
                        }

                        tempPressureValue = BaseUnitMethods.FormatString(UnitMethods.PascalToMillibar(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Pressure);
                        tempPressureValue = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millibarFormat, ValueParseMethods.DoubleParse(tempPressureValue));
                    }
                    else if (unit == PressureType.InchMercury)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.inchMercuryFormat;
                            Text = pressureText;

                            return;
                        }

                        tempPressureValue = BaseUnitMethods.FormatString(UnitMethods.PascalToInchMercury(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Pressure);
                        tempPressureValue = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.inchMercuryFormat, ValueParseMethods.DoubleParse(tempPressureValue));
                    }
                    else if (unit == PressureType.MillimeterMercury)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.millimeterMercuryFormat;
                            Text = pressureText;

                            return;
                        }

                        tempPressureValue = BaseUnitMethods.FormatString(UnitMethods.PascalToMillimeterMercury(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Pressure);
                        tempPressureValue = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millimeterMercuryFormat, ValueParseMethods.DoubleParse(tempPressureValue));
                    }
                    else
                    {
                        tempPressureValue = value;
                    }

                    // pressureText is built from the converted value without the decimal
                    // formatting step. It can therefore hold more digits than the text shown to
                    // the user.
                    if (unit == PressureType.Pascal)
                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.pascalFormat, ValueParseMethods.DoubleParse(value));
                    else if (unit == PressureType.Millibar)
                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millibarFormat, UnitMethods.PascalToMillibar(ValueParseMethods.DoubleParse(value)));
                    else if (unit == PressureType.InchMercury)
                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.inchMercuryFormat, UnitMethods.PascalToInchMercury(ValueParseMethods.DoubleParse(value)));
                    else if (unit == PressureType.MillimeterMercury)
                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millimeterMercuryFormat, UnitMethods.PascalToMillimeterMercury(ValueParseMethods.DoubleParse(value)));
                    else
                        pressureText = value;


                    // The '.' is swapped for the locale separator before display. This assignment
                    // fires OnTextChanged, where the normalised text is compared with
                    // pressureText.
                    Text = tempPressureValue.Replace('.', decimalSeparator);
                }
                catch (Exception ex)
                {
                    // If parsing or conversion throws, the stored value falls back to the bare
                    // unit format, or to the raw input for an unmatched unit.
                    if (unit == PressureType.Pascal)
                        pressureText = UnitSymbol.pascalFormat;
                    else if (unit == PressureType.Millibar)
                        pressureText = UnitSymbol.millibarFormat;
                    else if (unit == PressureType.InchMercury)
                        pressureText = UnitSymbol.inchMercuryFormat;
                    else if (unit == PressureType.MillimeterMercury)
                        pressureText = UnitSymbol.millimeterMercuryFormat;
                    else
                        pressureText = value;

                    // The fallback assignment has its own guard so that a second failure is also
                    // discarded.
                    try
                    {
                        Text = pressureText;
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }

                    ex.ToString();
                }
            }
        }
        #endregion

        #region Handler
        /// <summary>
        /// Parses the accepted text together with the decimal count. A parse error restores the
        /// previous text and puts the caret before the suffix. Subclasses may override this method.
        /// </summary>
        protected virtual void DistanceInRangeHandler(string text)
        {
            var pressureValue = 0.0;
            bool error = false;

            if (unit == PressureType.Pascal)
                pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.pascalFormat, text, UnitDecimal.DecimalCount.Pressure, out error);
            else if (unit == PressureType.Millibar)
                pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millibarFormat, text, UnitDecimal.DecimalCount.Pressure, out error);
            else if (unit == PressureType.InchMercury)
                pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.inchMercuryFormat, text, UnitDecimal.DecimalCount.Pressure, out error);
            else if (unit == PressureType.MillimeterMercury)
                pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millimeterMercuryFormat, text, UnitDecimal.DecimalCount.Pressure, out error);

            if (error)
            {
                Text = beforeText;
                SetSelection(Text.Length - unitLength);
                return;
            }

            // The parsed value is reduced to DecimalCount.Pressure decimals. If the reduced value
            // no longer equals the parsed value, the user typed too many decimals; with two
            // decimals, for example, 1.234 does not equal its two-decimal form.
            var toPressureValue = BaseUnitMethods.FormatStringCut(pressureValue, UnitDecimal.DecimalCount.Pressure);

            if (!ValueParseMethods.DoubleParse(toPressureValue).Equals(pressureValue))
            {
                // Writing the reduced value back into Text re-enters OnTextChanged, and that
                // second pass reaches the branch below, which stores it.
                if (unit == PressureType.Pascal)
                    Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.pascalFormat, toPressureValue.Replace('.', decimalSeparator));
                else if (unit == PressureType.Millibar)
                    Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millibarFormat, toPressureValue.Replace('.', decimalSeparator));
                else if (unit == PressureType.InchMercury)
                    Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.inchMercuryFormat, toPressureValue.Replace('.', decimalSeparator));
                else if (unit == PressureType.MillimeterMercury)
                    Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millimeterMercuryFormat, toPressureValue.Replace('.', decimalSeparator));

                // After the rewrite the caret goes in front of the unit suffix.
                SetSelection(Text.Length - unitLength);
            }
            else
            {
                // A change that came from the setter must not overwrite pressureText, since the
                // setter has already assigned it. The flag is consumed here.
                if (assignFromMem)
                {
                    assignFromMem = false;
                    return;
                }

                // pressureText is stored with '.' as its separator and the unit format attached,
                // which is the form OnTextChanged compares against.
                if (unit == PressureType.Pascal)
                    pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.pascalFormat, toPressureValue);
                else if (unit == PressureType.Millibar)
                    pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millibarFormat, toPressureValue);
                else if (unit == PressureType.InchMercury)
                    pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.inchMercuryFormat, toPressureValue);
                else if (unit == PressureType.MillimeterMercury)
                    pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millimeterMercuryFormat, toPressureValue);
            }
        }
        #endregion
    }
}

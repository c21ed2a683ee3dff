/*
 * Provides an Android edit field for a temperature shown with its unit symbol, Celsius or
 * Fahrenheit, chosen from a styled attribute or an app-wide default. Every edit passes through
 * OnTextChanged. It checks the format and then the range, and restores the text captured just
 * before the change when a check fails. Accepted text goes to TemperatureInRangeHandler, which
 * limits the decimals and stores the value in temperatureText. The TemperatureText property
 * exchanges that value as a Celsius string in the invariant culture. Its assignFromMem flag marks
 * text it sets, so the handler does not overwrite the stored value, and OnSelectionChanged keeps
 * the caret in front of the unit suffix.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Text;
using Java.Lang;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System.Globalization;

namespace Base.Droid.CustomViews
{
    public class TemperatureEditText : DecimalEditText
    {
        #region Variables

        /// <summary>
        /// Set by the TemperatureText setter so that the text-change events it triggers can tell a
        /// programmatic assignment from typing; OnTextChanged or TemperatureInRangeHandler clears
        /// it again.
        /// </summary>
        private bool assignFromMem;

        private TemperatureType unit;
        /// <summary>
        /// Length of the unit format the constructor writes into Text, used to keep the caret
        /// before the suffix; it stays 0 when the unit is neither Celsius nor Fahrenheit.
        /// </summary>
        private int unitLength;
        /// <summary>
        /// Last accepted value with its unit symbol, using '.' as decimal separator whatever the
        /// locale; read and written by TemperatureText.
        /// </summary>
        private string temperatureText;

        #endregion

        #region Constructors

        protected TemperatureEditText(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer) { }

        public TemperatureEditText(Android.Content.Context context) : this(context, null) { }

        public TemperatureEditText(Android.Content.Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public TemperatureEditText(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // The unit comes from the Unit_temperature styled attribute, matched to the enum
            // ignoring case; a missing or unknown name makes TryParse fail, and the app-wide
            // temperature unit is used instead.
            if (!System.Enum.TryParse(context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit).GetString(Resource.Styleable.Unit_temperature), true, out unit))
            {
                unit = UnitDecimal.Unit.Temperature;
            }

            // The field starts with only the unit format as its text, and the length of that
            // format is kept for clamping the caret.
            if (unit == TemperatureType.Celsius)
            {
                Text = UnitSymbol.celsiusFormat;
                unitLength = UnitSymbol.celsiusFormat.Length;
            }
            else if (unit == TemperatureType.Fahrenheit)
            {
                Text = UnitSymbol.fahrenheitFormat;
                unitLength = UnitSymbol.fahrenheitFormat.Length;
            }

            // Capturing the text before each change lets OnTextChanged roll back an edit that
            // fails validation.
            BeforeTextChanged += TemperatureEditText_BeforeTextChanged;
        }
        #endregion

        #region Methods

        void TemperatureEditText_BeforeTextChanged(object sender, TextChangedEventArgs e)
        {
            // beforeText is inherited state that holds the text as it was before the pending edit.
            beforeText = e.Text.ToString();
        }

        /// <summary>
        /// Validates every change. The text is normalised to a '.' decimal separator and checked
        /// against the unit format, then against Min and Max. A failure restores beforeText and
        /// puts the caret at the edit start, and that assignment to Text re-enters this method with
        /// the earlier text.
        /// </summary>
        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);

                string valueString = text.ToString().Replace(decimalSeparator, '.');

                if (unit == TemperatureType.Celsius)
                {

                    // Cleared text is treated as the bare unit format when a context exists, so an
                    // emptied field is validated like its starting text; without a context the
                    // change is ignored.
                    if (System.String.IsNullOrWhiteSpace(valueString))
                    {
                        if (context != null)
                        {
                            valueString = UnitSymbol.celsiusFormat;
                        }
                        else
                        {
                            return;
                        }
                    }
                    bool isIncomplete;
                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.celsiusFormat, valueString, out isIncomplete, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                    // Partial input that IsUnitFormat accepts but flags as incomplete stays in
                    // place, with no range check and nothing stored.
                    if (isIncomplete)
                    {
                        return;
                    }

                    if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.celsiusFormat, valueString, false), Min, Max, string.Empty, isMinClosed, isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                }
                else if (unit == TemperatureType.Fahrenheit)
                {
                    if (System.String.IsNullOrWhiteSpace(valueString))
                    {
                        valueString = UnitSymbol.fahrenheitFormat;
                    }

                    bool isIncomplete;
                    if (!BaseUnitMethods.IsUnitFormat(UnitSymbol.fahrenheitFormat, valueString, out isIncomplete, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                    if (isIncomplete)
                    {
                        return;
                    }

                    // Min and Max are held in Celsius, so they are converted to Fahrenheit before
                    // the comparison, and the inherited open or closed flags apply unchanged.
                    if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.fahrenheitFormat, valueString, false), Min.CelsiusToFahrenheit(), Max.CelsiusToFahrenheit(), string.Empty, isMinClosed, isMaxClosed))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                }

                // Only a value that differs from the stored one goes through the handler; when the
                // text equals what the TemperatureText setter just stored, the pending
                // assignFromMem flag is cleared instead.
                if (temperatureText != valueString)
                {
                    TemperatureInRangeHandler(valueString);
                }
                else if (assignFromMem)
                {
                    assignFromMem = false;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception ends processing of this change without being rethrown.
                ex.ToString();
            }
        }

        /// <summary>
        /// Keeps the caret out of the unit suffix. For example, with a Text length of 7 and
        /// unitLength 2, any selection ending past index 5 is moved to 5, and that SetSelection
        /// call re-enters this method with a position that passes.
        /// </summary>
        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            try
            {
                if (selEnd > Text.Length - unitLength && Text.Length > 0)
                {
                    SetSelection(Text.Length - unitLength);
                }
                else
                {
                    base.OnSelectionChanged(selStart, selEnd);
                }
            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Exposes the value as a Celsius number string in the invariant culture, whatever the
        /// display unit or device locale, and a Fahrenheit field converts its stored value back.
        /// Setting it takes a Celsius string, shows it in the field's unit and stores it in
        /// temperatureText.
        /// </summary>
        public string TemperatureText
        {
            get
            {
                if (unit == TemperatureType.Celsius)
                {
                    return BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.celsiusFormat, temperatureText, false).ToString(CultureInfo.InvariantCulture);
                }
                else if (unit == TemperatureType.Fahrenheit)
                {
                    return BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.fahrenheitFormat, temperatureText, false).FahrenheitToCelsius().ToString(CultureInfo.InvariantCulture);
                }

                return temperatureText;
            }
            set
            {
                try
                {
                    // Raised before Text is assigned so that the text-change events this setter
                    // triggers skip storing the displayed value.
                    assignFromMem = true;

                    string valueString = string.Empty;

                    if (unit == TemperatureType.Celsius)
                    {
                        // Null, blank or NaN input resets both the stored value and the field to
                        // the bare unit format.
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            temperatureText = UnitSymbol.celsiusFormat;
                            Text = temperatureText;
                            return;
                        }
                        // The displayed text is limited to the temperature decimal count by
                        // FormatString, then given its unit symbol.
                        valueString = BaseUnitMethods.FormatString(value, UnitDecimal.DecimalCount.Temperature);
                        valueString = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.celsiusFormat, valueString.DoubleParse(), false);
                    }
                    else if (unit == TemperatureType.Fahrenheit)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            temperatureText = UnitSymbol.fahrenheitFormat;
                            Text = temperatureText;
                            return;
                        }
                        valueString = BaseUnitMethods.FormatString(value.DoubleParse().CelsiusToFahrenheit(), UnitDecimal.DecimalCount.Temperature);
                        valueString = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.fahrenheitFormat, valueString.DoubleParse(), false);
                    }
                    else
                    {
                        valueString = value;
                    }

                    // temperatureText is built from the unformatted input, so it keeps every
                    // decimal of value while the display uses the formatted string. It is assigned
                    // before Text so that OnTextChanged compares against the new value.
                    if (unit == TemperatureType.Celsius)
                    {
                        temperatureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.celsiusFormat, value.DoubleParse(), false);
                    }
                    else if (unit == TemperatureType.Fahrenheit)
                    {
                        temperatureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.fahrenheitFormat, value.DoubleParse().CelsiusToFahrenheit(), false);
                    }
                    else
                    {
                        temperatureText = value;
                    }


                    // Only the displayed copy gets the locale decimal separator; temperatureText
                    // keeps '.'.
                    Text = valueString.Replace('.', decimalSeparator);
                }
                catch (System.Exception ex)
                {
                    // If parsing or formatting throws, the stored value and the display fall back
                    // to the bare unit format, or to the raw input for another unit; a failure
                    // while assigning Text is swallowed as well.
                    if (unit == TemperatureType.Celsius)
                    {
                        temperatureText = UnitSymbol.celsiusFormat;
                    }
                    else if (unit == TemperatureType.Fahrenheit)
                    {
                        temperatureText = UnitSymbol.fahrenheitFormat;
                    }
                    else
                    {
                        temperatureText = value;
                    }

                    try
                    {
                        Text = temperatureText;
                    }
                    catch (System.Exception exx)
                    {
                        exx.ToString();
                    }
                    ex.ToString();
                }
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Called with accepted, complete text. Text made only of symbols is rolled back to
        /// beforeText. A value with more decimals than FormatStringCut keeps is rewritten in
        /// shortened form, which re-enters OnTextChanged, and the caret is placed before the unit.
        /// Otherwise the shortened value is stored in temperatureText, unless the change came from
        /// the TemperatureText setter.
        /// </summary>
        protected virtual void TemperatureInRangeHandler(string text)
        {
            double value = 0;
            bool onlySymbols = false;

            if (unit == TemperatureType.Celsius)
            {
                value = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.celsiusFormat, text, UnitDecimal.DecimalCount.Temperature, out onlySymbols, false);
            }
            else if (unit == TemperatureType.Fahrenheit)
            {
                value = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.fahrenheitFormat, text, UnitDecimal.DecimalCount.Temperature, out onlySymbols, false);
            }

            if (onlySymbols)
            {
                Text = beforeText;
                SetSelection(Text.Length - unitLength);
                return;
            }

            string valCut = BaseUnitMethods.FormatStringCut(value, UnitDecimal.DecimalCount.Temperature);

            // For example, if the decimal count were 1 and the text held 21.57, valCut would not
            // equal 21.57, so the text is replaced.
            if (!valCut.DoubleParse().Equals(value))
            {
                if (unit == TemperatureType.Celsius)
                {
                    Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.celsiusFormat, valCut.Replace('.', decimalSeparator), false);
                }
                else if (unit == TemperatureType.Fahrenheit)
                {
                    Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.fahrenheitFormat, valCut.Replace('.', decimalSeparator), false);
                }

                SetSelection(Text.Length - unitLength);
                return;
            }

            // The setter has already stored the full-precision value, so storing valCut here would
            // overwrite it; only the flag is cleared.
            if (assignFromMem)
            {
                assignFromMem = false;
                return;
            }

            if (unit == TemperatureType.Celsius)
            {
                temperatureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.celsiusFormat, valCut, false);
            }
            else if (unit == TemperatureType.Fahrenheit)
            {
                temperatureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.fahrenheitFormat, valCut, false);
            }
        }
        #endregion
    }
}

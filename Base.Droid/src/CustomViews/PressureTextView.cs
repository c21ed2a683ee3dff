/*
 * Shows a pressure value with a unit suffix and does no edit checking; the unit comes from the
 * styled "pressure" attribute or from UnitDecimal.Unit.Pressure. The PressureText setter takes
 * pascals, converts and formats the value into the display unit, and assigns Text. OnTextChanged
 * then records the shown text, with '.' as separator, into pressureText and rewrites it if it has
 * more decimals than DecimalCount.Pressure. The getter turns pressureText back into pascals.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    public class PressureTextView : DecimalTextView
    {
        /// <summary>
        /// Display unit chosen in the constructor. It selects the unit format and the conversion
        /// used in every branch below.
        /// </summary>
        private PressureType unit;
        /// <summary>
        /// Holds the text as last shown, with '.' as separator, and the getter reads it back from
        /// here.
        /// </summary>
        private string pressureText;

        #region CTOR
        /// <summary>
        /// JNI constructor that Xamarin.Android uses when it wraps an existing Java instance. No
        /// unit is parsed here, so unit keeps its default enum value.
        /// </summary>
        protected PressureTextView(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer) { }

        public PressureTextView(Context context)
            : this(context, null) { }

        public PressureTextView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0) { }

        public PressureTextView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            // The attribute is parsed case-insensitively. If it is absent or does not match, the
            // app-wide pressure unit is used.
            if (!Enum.TryParse(context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit).GetString(Resource.Styleable.Unit_pressure),
                true, out unit))
                unit = (PressureType)UnitDecimal.Unit.Pressure;

            // The view starts with only the unit format. Unlike the edit field, this class keeps
            // no suffix length, because the caret is never moved.
            if (unit == PressureType.Pascal)
                Text = UnitSymbol.pascalFormat;
            else if (unit == PressureType.Millibar)
                Text = UnitSymbol.millibarFormat;
            else if (unit == PressureType.InchMercury)
                Text = UnitSymbol.inchMercuryFormat;
            else if (unit == PressureType.MillimeterMercury)
                Text = UnitSymbol.millimeterMercuryFormat;
        }
        #endregion

        #region Methods
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);
                // This runs for every change, including the Text assignment at the end of the
                // setter. That assignment therefore replaces what the setter stored with the
                // displayed text, normalised to '.'.
                pressureText = text?.ToString().Replace(decimalSeparator, '.') ?? string.Empty;

                // Blank text is recorded, but no reformatting is attempted on it.
                if (string.IsNullOrWhiteSpace(text.ToString()))
                    return;

                var pressureValue = 0.0;

                // The value is parsed from the text with the unit format for the display unit. If
                // the unit is unmatched, the value stays 0.
                if (unit == PressureType.Pascal)
                    pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.pascalFormat, text.ToString());
                else if (unit == PressureType.Millibar)
                    pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millibarFormat, text.ToString());
                else if (unit == PressureType.InchMercury)
                    pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.inchMercuryFormat, text.ToString());
                else if (unit == PressureType.MillimeterMercury)
                    pressureValue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.millimeterMercuryFormat, text.ToString());

                // FormatString brings the value to DecimalCount.Pressure decimals. If the result
                // parses back to a different number, the text is rewritten with it.
                var toPressureValue = BaseUnitMethods.FormatString(pressureValue, UnitDecimal.DecimalCount.Pressure);

                if (!ValueParseMethods.DoubleParse(toPressureValue).Equals(pressureValue))
                {
                    // The rewrite fires OnTextChanged again. On that pass the formatted value
                    // equals its parse, so the recursion ends after one step.
                    if (unit == PressureType.Pascal)
                        Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.pascalFormat, toPressureValue.Replace('.', decimalSeparator));
                    else if (unit == PressureType.Millibar)
                        Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millibarFormat, toPressureValue.Replace('.', decimalSeparator));
                    else if (unit == PressureType.InchMercury)
                        Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.inchMercuryFormat, toPressureValue.Replace('.', decimalSeparator));
                    else if (unit == PressureType.MillimeterMercury)
                        Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millimeterMercuryFormat, toPressureValue.Replace('.', decimalSeparator));
                }
            }
            catch (Exception ex)
            {
                // Any exception is caught and discarded, and the text is left as it is.
                ex.ToString();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The getter converts pressureText from the display unit back to pascals and formats it
        /// with the invariant culture. For an unmatched unit it returns pressureText unchanged.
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
                    // In every unit branch, null, blank or NaN input shows only the unit format.
                    // Any other value is parsed as pascals, converted, formatted to
                    // DecimalCount.Pressure decimals and then given the unit format.
                    if (unit == PressureType.Pascal)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.pascalFormat;
                            Text = pressureText;

                            return;
                        }

                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.pascalFormat, BaseUnitMethods.FormatString(ValueParseMethods.DoubleParse(value), UnitDecimal.DecimalCount.Pressure));
                    }
                    else if (unit == PressureType.Millibar)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.millibarFormat;
                            Text = pressureText;

                            return;
                        }
                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millibarFormat, BaseUnitMethods.FormatString(UnitMethods.PascalToMillibar(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Pressure));
                    }
                    else if (unit == PressureType.InchMercury)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.inchMercuryFormat;
                            Text = pressureText;

                            return;
                        }

                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.inchMercuryFormat, BaseUnitMethods.FormatString(UnitMethods.PascalToInchMercury(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Pressure));
                    }
                    else if (unit == PressureType.MillimeterMercury)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            pressureText = UnitSymbol.millimeterMercuryFormat;
                            Text = pressureText;

                            return;
                        }

                        pressureText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.millimeterMercuryFormat, BaseUnitMethods.FormatString(UnitMethods.PascalToMillimeterMercury(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Pressure));
                    }
                    else
                    {
                        pressureText = value;
                    }

                    // The locale separator is put back only for display. The OnTextChanged call
                    // that this assignment fires stores the normalised form in pressureText.
                    Text = pressureText.Replace('.', decimalSeparator);
                }
                catch (Exception ex)
                {
                    // On a parse or conversion failure the value falls back to the bare unit
                    // format, or to the raw input for an unmatched unit.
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

                    // The fallback assignment is guarded so that a second failure is discarded
                    // too.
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
    }
}

/*
 * Shows a temperature read-only with its unit symbol, Celsius or Fahrenheit, chosen from a styled
 * attribute or the app-wide default. The DistanceText property takes and returns the value as a
 * Celsius number string, converting to and from the display unit. OnTextChanged records the shown
 * text in distanceText and rewrites a value that has too many decimals. Setting Text from the
 * property re-enters OnTextChanged, which overwrites distanceText from the displayed text.
 */
using System;
using System.Globalization;
using System.Text;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Java.Lang;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using Base.Droid.Methods;
using Base.Droid.Utils;

namespace Base.Droid.CustomViews
{
    public class TemperatureTextView : DecimalTextView
    {
        #region Variables

        private TemperatureType unit;
        /// <summary>
        /// Shown text with the locale decimal separator replaced by '.', kept for the DistanceText
        /// getter.
        /// </summary>
        private string distanceText;

        #endregion

        #region Constructors

        protected TemperatureTextView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer) { }

        public TemperatureTextView(Android.Content.Context context) : this(context, null) { }

        public TemperatureTextView(Android.Content.Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public TemperatureTextView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // This is the same unit lookup as the edit field: a case-insensitive parse of
            // Unit_temperature, falling back to the app-wide default when the name is missing or
            // unknown.
            if (!System.Enum.TryParse(context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit).GetString(Resource.Styleable.Unit_temperature), true, out unit))
            {
                unit = UnitDecimal.Unit.Temperature;
            }

            if (unit == TemperatureType.Celsius)
            {
                Text = UnitSymbol.celsiusFormat;
            }
            else if (unit == TemperatureType.Fahrenheit)
            {
                Text = UnitSymbol.fahrenheitFormat;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs for every text change, including those from DistanceText and from this method's own
        /// rewrite; an empty text leaves distanceText empty and stops there.
        /// </summary>
        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);
                distanceText = text?.ToString().Replace(decimalSeparator, '.') ?? string.Empty;

                if (System.String.IsNullOrWhiteSpace(text.ToString()))
                {
                    return;
                }

                double value = 0;

                if (unit == TemperatureType.Celsius)
                {
                    value = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.celsiusFormat, text.ToString(), false);
                }
                else if (unit == TemperatureType.Fahrenheit)
                {
                    value = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.fahrenheitFormat, text.ToString(), false);
                }

                // When formatting to the temperature decimal count changes the value, Text is
                // replaced with the formatted number and unit, and that assignment calls this
                // method again with the shortened text.
                string valCut = BaseUnitMethods.FormatString(value, UnitDecimal.DecimalCount.Temperature);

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
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are dropped without being rethrown, leaving the text as it is.
                ex.ToString();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The getter returns a Celsius number string in the invariant culture, converting a
        /// Fahrenheit display back to Celsius; for another unit the stored text is returned as is.
        /// For example, a Celsius field showing 21,5 on a comma locale stores 21.5 and returns
        /// "21.5".
        /// </summary>
        public string DistanceText
        {
            get
            {
                if (unit == TemperatureType.Celsius)
                {
                    return BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.celsiusFormat, distanceText, false).ToString(CultureInfo.InvariantCulture);
                }
                else if (unit == TemperatureType.Fahrenheit)
                {
                    return BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.fahrenheitFormat, distanceText, false).FahrenheitToCelsius().ToString(CultureInfo.InvariantCulture);
                }

                return distanceText;
            }
            set
            {
                try
                {
                    if (unit == TemperatureType.Celsius)
                    {
                        // Null, blank or NaN input resets the display to the bare unit format.
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = UnitSymbol.celsiusFormat;
                            Text = distanceText;
                            return;
                        }
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.celsiusFormat, BaseUnitMethods.FormatString(value.DoubleParse(), UnitDecimal.DecimalCount.Temperature), false);
                    }
                    else if (unit == TemperatureType.Fahrenheit)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = UnitSymbol.fahrenheitFormat;
                            Text = distanceText;
                            return;
                        }
                        // Celsius input is converted to Fahrenheit before formatting, so callers
                        // pass Celsius whatever the display unit.
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.fahrenheitFormat, BaseUnitMethods.FormatString((value.DoubleParse().CelsiusToFahrenheit()), UnitDecimal.DecimalCount.Temperature), false);
                    }
                    else
                    {
                        distanceText = value;
                    }

                    // Only the shown text uses the locale separator; OnTextChanged then stores it
                    // back with '.'.
                    Text = distanceText.Replace('.', decimalSeparator);
                }
                catch (System.Exception ex)
                {
                    // On a parse or format failure the display falls back to the bare unit format,
                    // or to the raw input for another unit; a failure while setting Text is
                    // swallowed too.
                    if (unit == TemperatureType.Celsius)
                    {
                        distanceText = UnitSymbol.celsiusFormat;
                    }
                    else if (unit == TemperatureType.Fahrenheit)
                    {
                        distanceText = UnitSymbol.fahrenheitFormat;
                    }
                    else
                    {
                        distanceText = value;
                    }
                    try
                    {
                        Text = distanceText;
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
    }
}

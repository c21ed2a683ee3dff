/*
 * Display-only station view with no range limits or editing. It shows a distance in meters in
 * station notation (thousands, '+', remainder and unit) in the unit named by the Unit attribute.
 * Station and DistanceText share one conversion path. The setter turns meters into formatted
 * display-unit text, and the getter strips the unit, parses the station back and converts it to
 * meters.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Trimble.Ems.Units;

using Base.Droid.Methods;
using Base.Droid.Utils;

using Utils.Pcl.Methods;


namespace Base.Droid.CustomViews
{
    public class StationTextView : TextView
    {
        #region 自宣告

        private Context context;
        /// <summary>
        /// Display unit from the Unit attribute, with UnitDecimal.Unit.Length as fallback; its zero
        /// value is shown as meters, INTL and US as feet.
        /// </summary>
        private DistanceType unit;

        protected char decimalSeparator;
        /// <summary>
        /// Formatted station with unit and '.' separator; null until DistanceText is first set.
        /// </summary>
        private string distanceText;
        #endregion
        protected StationTextView(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
        }
        #region Constructors

        public StationTextView(Context context)
            : this(context, null)
        {
        }

        public StationTextView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        public StationTextView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.context = context;
            var typedArrayUnit = context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit);
            decimalSeparator = ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(context.Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;
            if (!Enum.TryParse<Trimble.Ems.Units.DistanceType>(typedArrayUnit.GetString(Resource.Styleable.Unit_length), true, out unit))
            {
                unit = UnitDecimal.Unit.Length;
            }

            // The view starts with its unit's empty format text while distanceText stays null, so
            // DistanceText reads as empty until a value is set.
            if (this.unit == 0)
            {
                Text = context.GetString(UnitSymbol.mFormat);
            }
            else if (this.unit == Trimble.Ems.Units.DistanceType.INTL)
            {
                Text = context.GetString(UnitSymbol.ftFormat);
            }
            else if (this.unit == Trimble.Ems.Units.DistanceType.US)
            {
                Text = context.GetString(UnitSymbol.ftUSFormat);
            }
        }

        #endregion

        #region 自定義

        /// <summary>
        /// With 3 distance decimals, 2045.5 becomes "2+045.500": floor(2045.5 / 1000) = 2, and the
        /// remainder 45.5 is padded to three integer digits.
        /// </summary>
        private string DoubleToStationFormat(double num)
        {
            var flag = "";
            if (num < 0)
            {
                num = Math.Abs(num);
                flag = "-";
            }
            var number = (long)Math.Floor(num / 1000);
            var remNumber = num - number * 1000;
            var s = "0:000.";
            for (var i = 0; i < UnitDecimal.DecimalCount.Distance; i++)
            {
                s += "0";
            }
            s = "{" + s + "}";
            return flag + number + "+" + string.Format(CultureInfo.InvariantCulture, s, remNumber);
        }

        /// <summary>
        /// Reverses the notation: "2+045.500" gives 2*1000 + 45.5 = 2045.5, and a leading '-'
        /// negates the sum; the text must contain '+'.
        /// </summary>
        private double StationFormatToDouble(string station)
        {
            var flag = 1;
            if (station.StartsWith("-"))
            {
                station = station.Substring(1);
                flag = -1;
            }
            var s = station.Split('+');
            return flag * (s[0].DoubleParse() * 1000 + s[1].DoubleParse());
        }

        /// <summary>
        /// Cuts at the first occurrence of the unit text, which must be present or Substring
        /// throws.
        /// </summary>
        private string StationWithoutUnit(string text, string unit)
        {
            return text.Substring(0, text.IndexOf(unit));
        }
        #endregion


        /// <summary>
        /// The shown station in meters, as DistanceText holds it.
        /// </summary>
        public double Station
        {
            // The value read back goes through the displayed text, so its precision is limited to
            // the shown decimals.
            get { return DistanceText.DoubleParse(); }
            set { DistanceText = value.ToString(CultureInfo.InvariantCulture); }
        }

        public string DistanceText
        {
            get
            {
                // Empty for the three known units until a station containing '+' has been stored;
                // other unit values return the stored text unchanged.
                if ((distanceText == null || !distanceText.Contains("+")) && (this.unit == 0 || this.unit == Trimble.Ems.Units.DistanceType.INTL || this.unit == Trimble.Ems.Units.DistanceType.US))
                {
                    return string.Empty;
                }
                if (this.unit == 0)
                {
                    return StationFormatToDouble(StationWithoutUnit(distanceText, context.Resources.GetString(Resource.String.meter))).ToString(CultureInfo.InvariantCulture);
                }
                else if (this.unit == Trimble.Ems.Units.DistanceType.INTL)
                {
                    // Feet are converted back to meters, so the getter returns meters for each
                    // known unit.
                    return UnitMethods.FeetToMeter(StationFormatToDouble(StationWithoutUnit(distanceText, context.Resources.GetString(Resource.String.feet)))).ToString(CultureInfo.InvariantCulture);
                }
                else if (this.unit == Trimble.Ems.Units.DistanceType.US)
                {
                    return UnitMethods.FeetUSToMeter(StationFormatToDouble(StationWithoutUnit(distanceText, context.Resources.GetString(Resource.String.feet_us)))).ToString(CultureInfo.InvariantCulture);
                }
                return distanceText;
            }
            set
            {
                try
                {
                    // Input is meters as an invariant string; it is converted to the display unit,
                    // formatted as a station and joined with the unit text.
                    if (this.unit == 0)
                    {
                        // Blank or NaN input shows the unit's empty format and skips formatting.
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = context.GetString(UnitSymbol.mFormat);
                            Text = distanceText;
                            return;
                        }
                        distanceText = Resources.GetString(Resource.String.meter).UnitValueToUnitValueWithUnit(DoubleToStationFormat(value.DoubleParse()), false);
                    }
                    else if (this.unit == Trimble.Ems.Units.DistanceType.INTL)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = context.GetString(UnitSymbol.ftFormat);
                            Text = distanceText;
                            return;
                        }
                        distanceText = Resources.GetString(Resource.String.feet).UnitValueToUnitValueWithUnit(DoubleToStationFormat(UnitMethods.MeterToFeet(value.DoubleParse())), false);
                    }
                    else if (this.unit == Trimble.Ems.Units.DistanceType.US)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = context.GetString(UnitSymbol.ftUSFormat);
                            Text = distanceText;
                            return;
                        }
                        distanceText = Resources.GetString(Resource.String.feet_us).UnitValueToUnitValueWithUnit(DoubleToStationFormat(UnitMethods.MeterToFeetUS(value.DoubleParse())), false);
                    }
                    else
                    {
                        distanceText = value;
                    }
                    // Only the shown text uses the locale separator; distanceText keeps '.' for
                    // the getter's parsing.
                    Text = distanceText.Replace('.', this.decimalSeparator);
                }
                catch (Exception ex)
                {
                    // Conversion or formatting failures reset to the unit's empty format, or keep
                    // the raw value for other units; the inner try stops a second failure from
                    // escaping.
                    if (this.unit == 0)
                    {
                        distanceText = context.GetString(UnitSymbol.mFormat);
                    }
                    else if (this.unit == Trimble.Ems.Units.DistanceType.INTL)
                    {
                        distanceText = context.GetString(UnitSymbol.ftFormat);
                    }
                    else if (this.unit == Trimble.Ems.Units.DistanceType.US)
                    {
                        distanceText = context.GetString(UnitSymbol.ftUSFormat);
                    }
                    else
                    {
                        distanceText = value;
                    }
                    try
                    {
                        Text = distanceText;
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

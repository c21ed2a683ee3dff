/*
 * Shows a distance handed over in meters as text in meters, feet or US feet, chosen by the
 * Unit_length layout attribute. The DistanceText setter converts the meter value and rounds it to
 * DecimalCount.Distance decimals before writing Text, and the getter converts the stored text back
 * to meters. Every text change, whether from the setter or from another assignment, is copied into
 * distanceText with '.' as separator. OnTextChanged rewrites Text when the number carries more
 * decimals than FormatString keeps.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Globalization;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using static System.Globalization.CultureInfo;
using static Trimble.Ems.Units.UnitMethods;
using static Base.Droid.Utils.UnitDecimal;
using static Trimble.Ems.Units.DistanceType;

namespace Base.Droid.CustomViews
{
    /// <summary>
    /// Represent view of textview with check to len/ft/ftUS unit.
    /// </summary>
    public class DistanceTextView : DecimalTextView
    {
        /// <summary>
        /// Display unit; any value other than the three consts skips conversion and rounding.
        /// </summary>
        DistanceType unit;
        /// <summary>
        /// Current text with '.' decimals, replaced on every text change; the getter reads its
        /// number.
        /// </summary>
        string distanceText = string.Empty;

        // The short unit names and the unit conversions this view reads unqualified.
        const DistanceType meter = DistanceType.Meter, feet = DistanceType.Foot, US_feet = DistanceType.USFoot;
        /// <summary>
        /// Each wrapper forwards to the UnitMethods function of the same name.
        /// </summary>
        static double MeterToFeet(double value) { return UnitMethods.MeterToFeet(value); }
        static double MeterToFeetUS(double value) { return UnitMethods.MeterToFeetUS(value); }
        static double FeetToMeter(double value) { return UnitMethods.FeetToMeter(value); }
        static double FeetUSToMeter(double value) { return UnitMethods.FeetUSToMeter(value); }

        /// <summary>
        /// Set up user interface for DistanceTextView.
        /// </summary>
        protected DistanceTextView(IntPtr javaRef, Android.Runtime.JniHandleOwnership transfer) : base(javaRef, transfer)
        {

        }

        /// <summary>
        /// Set up user interface for DistanceTextView.
        /// </summary>
        public DistanceTextView(Context context) : this(context, null)
        {

        }

        /// <summary>
        /// Set up user interface for DistanceTextView.
        /// </summary>
        public DistanceTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {

        }

        /// <summary>
        /// Set up user interface for DistanceTextView.
        /// </summary>
        public DistanceTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // A missing or unparsable Unit_length value (case ignored) falls back to
            // UnitDecimal.Unit.Length. The view then starts with the empty formatted text of the
            // chosen unit.
            if (!Enum.TryParse(context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit).GetString(Resource.Styleable.Unit_length), true, out unit))
            {
                unit = Base.Droid.Utils.UnitDecimal.Unit.Length;
            }

            if (unit == meter)
            {
                this.Text = context.GetString(Base.Droid.Utils.UnitSymbol.mFormat);
            }
            else if (unit == feet)
            {
                this.Text = context.GetString(Base.Droid.Utils.UnitSymbol.ftFormat);
            }
            else if (unit == US_feet)
            {
                this.Text = context.GetString(Base.Droid.Utils.UnitSymbol.ftUSFormat);
            }
        }

        /// <summary>
        /// Triggers when text has been changed to check if entered string is valid or not.
        /// </summary>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);

                // Stored before the blank check so clearing the text also clears the stored value;
                // a null text gives an empty string.
                distanceText = text?.ToString().Replace(decimalSeparator, '.') ?? string.Empty;

                // Blank text has no number to check and stays as it is.
                if (string.IsNullOrWhiteSpace(text.ToString()))
                {
                    return;
                }

                // distance stays 0 for a unit other than the three.
                double distance = 0;
                if (unit == meter)
                {
                    distance = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.meter), text.ToString(), false);
                }
                else if (unit == feet)
                {
                    distance = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet), text.ToString(), false);
                }
                else if (unit == US_feet)
                {
                    distance = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet_us), text.ToString(), false);
                }

                // Formats number to max. 6 decimals to resolve accuracy problem in DoubleParse method for more 12 decimals.
                string formattedFrom6DecimalDistanceText = BaseUnitMethods.FormatString(distance, DecimalCount.Distance);

                // Check if number has more than 6 decimals.
                if (!ValueParseMethods.DoubleParse(formattedFrom6DecimalDistanceText).Equals(distance))
                {
                    // A value with more decimals than FormatString keeps parses back to a
                    // different double, so Text is rewritten with the shorter number and its unit.
                    // The rewrite re-enters OnTextChanged, where the number now matches and Text
                    // is left alone.
                    if (unit == meter)
                    {
                        this.Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.meter), formattedFrom6DecimalDistanceText.Replace('.', decimalSeparator), false);
                    }
                    else if (unit == feet)
                    {
                        this.Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet), formattedFrom6DecimalDistanceText.Replace('.', decimalSeparator), false);
                    }
                    else if (unit == US_feet)
                    {
                        this.Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet_us), formattedFrom6DecimalDistanceText.Replace('.', decimalSeparator), false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is caught and not rethrown, so a display update does not fail out
                // of the view.
                ex.ToString();
            }
        }

        /// <summary>
        /// Get or set distance text according to unit of data which is saved internally, and represented externally in meter. Increasing accuracy, distance is formated for 6 decimals before setting to view.
        /// </summary>
        public string DistanceText
        {
            get
            {
                // The stored number is read without its unit, converted to meters and written with
                // InvariantCulture so '.' is the separator. Any other unit returns the stored text
                // as it is.
                if (unit == meter)
                {
                    return BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.meter), distanceText, false).ToString(InvariantCulture);
                }
                else if (unit == feet)
                {
                    return FeetToMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue((Resources.GetString(Resource.String.feet)), distanceText, false)).ToString(InvariantCulture);
                }
                else if (unit == US_feet)
                {
                    return FeetUSToMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet_us), distanceText, false)).ToString(InvariantCulture);
                }

                return distanceText;
            }
            set
            {
                try
                {
                    // Unlike the edit view, the value is rounded to DecimalCount.Distance decimals
                    // before it is stored, so the getter returns what the view shows.
                    if (unit == meter)
                    {
                        // A null, blank or NaN input shows the empty formatted unit text.
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = context.GetString(UnitSymbol.mFormat);
                            this.Text = distanceText;
                            return;
                        }
                        // Increasing accuracy value is formated for 6 decimals because value is shown in textbox with max. 6 decimals.
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.meter), BaseUnitMethods.FormatString((ValueParseMethods.DoubleParse(value)), DecimalCount.Distance), false);
                    }
                    else if (unit == feet)
                    {
                        // The meter value is converted with MeterToFeet before rounding.
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = context.GetString(UnitSymbol.ftFormat);
                            this.Text = distanceText;
                            return;
                        }
                        // Increasing accuracy value is formated for 6 decimals because value is shown in textbox with max. 6 decimals.
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet), BaseUnitMethods.FormatString((MeterToFeet(ValueParseMethods.DoubleParse(value))), DecimalCount.Distance), false);
                    }
                    else if (unit == US_feet)
                    {
                        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            distanceText = context.GetString(UnitSymbol.ftUSFormat);
                            this.Text = distanceText;
                            return;
                        }
                        // Increasing accuracy value is formated for 6 decimals because value is shown in textbox with max. 6 decimals.
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet_us), BaseUnitMethods.FormatString((MeterToFeetUS(ValueParseMethods.DoubleParse(value))), DecimalCount.Distance), false);
                    }
                    else
                    {
                        // With any other unit, the value is kept and shown as given.
                        distanceText = value;
                    }
                    // Value is shown in texview with max. 6 decimals.
                    this.Text = distanceText.Replace('.', decimalSeparator);
                }
                catch (Exception ex)
                {
                    // On a failure, such as an unparsable value, the view falls back to the empty
                    // unit text, or to the raw value for another unit. A failing assignment of
                    // that text is caught as well.
                    if (unit == meter)
                    {
                        distanceText = context.GetString(UnitSymbol.mFormat);
                    }
                    else if (unit == feet)
                    {
                        distanceText = context.GetString(UnitSymbol.ftFormat);
                    }
                    else if (unit == US_feet)
                    {
                        distanceText = context.GetString(UnitSymbol.ftUSFormat);
                    }
                    else
                    {
                        distanceText = value;
                    }

                    try
                    {
                        this.Text = distanceText;
                    }
                    catch (Exception ex1)
                    {
                        ex1.ToString();
                    }
                    ex.ToString();
                }
            }
        }
    }
}

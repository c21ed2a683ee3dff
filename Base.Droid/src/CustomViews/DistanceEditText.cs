/*
 * Lets the user type a distance in meters, feet or US feet, while the caller reads and writes the
 * value in meters. The constructor picks the display unit from the Unit_length layout attribute
 * and fills the box with the empty formatted text of that unit. BeforeTextChanged keeps the
 * previous text. OnTextChanged checks each edit for format and for the Min/Max range converted
 * into the display unit, and puts the previous text back when a check fails. Edits that pass go to
 * DistanceInRangeHandler, which shortens extra decimals or stores the value in distanceText. The
 * DistanceText setter raises assignFromMem before writing Text so the text change it causes does
 * not replace the stored value, and the getter converts distanceText back to meters.
 */
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Widget;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Globalization;
using Utils.Pcl.Methods;
using static System.Globalization.CultureInfo;
using static Trimble.Ems.Units.UnitMethods;
using static Base.Droid.Methods.BaseValidateMethods;
using static Base.Droid.Utils.UnitDecimal;
using static Trimble.Ems.Units.DistanceType;
using Trimble.Ems.Units;

namespace Base.Droid.CustomViews
{
    /// <summary>
    /// Represent view of edittext with check to len/ft/ftUS unit.
    /// </summary>
    public class DistanceEditText : DecimalEditText
    {
        /// <summary>
        /// Raised by the DistanceText setter so the text change it triggers does not overwrite
        /// distanceText; cleared again by OnTextChanged or DistanceInRangeHandler.
        /// </summary>
        bool assignFromMem;
        /// <summary>
        /// Display unit; every branch compares it with the three consts below, and any other value
        /// skips validation while the getter and setter pass strings through unchanged.
        /// </summary>
        DistanceType unit;
        /// <summary>
        /// Length of the empty formatted unit text; the last unitLength characters of Text are
        /// treated as the unit and kept out of cursor reach. It stays 0 for a unit other than the
        /// three.
        /// </summary>
        int unitLength;
        /// <summary>
        /// Last accepted value in the display unit, including its unit; the getter parses its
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
        /// Set up user interface for DistanceEditText.
        /// </summary>
        protected DistanceEditText(IntPtr javaRef, Android.Runtime.JniHandleOwnership transfer) : base(javaRef, transfer)
        {

        }

        /// <summary>
        /// Set up user interface for DistanceEditText.
        /// </summary>
        public DistanceEditText(Context context) : this(context, null)
        {

        }

        /// <summary>
        /// Set up user interface for DistanceEditText.
        /// </summary>
        public DistanceEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {

        }

        /// <summary>
        /// Set up user interface for DistanceEditText.
        /// </summary>
        public DistanceEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // A missing or unparsable Unit_length value (case is ignored) falls back to
            // UnitDecimal.Unit.Length.
            if (!Enum.TryParse(context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit).GetString(Resource.Styleable.Unit_length), true, out unit))
            {
                unit = Base.Droid.Utils.UnitDecimal.Unit.Length;
            }

            // The box starts with the empty formatted text of the chosen unit, and unitLength
            // records that text's length for OnSelectionChanged; any other unit leaves Text as it
            // is.
            if (unit == meter)
            {
                this.Text = context.GetString(Base.Droid.Utils.UnitSymbol.mFormat);
                unitLength = context.Resources.GetString(Base.Droid.Utils.UnitSymbol.mFormat).Length;
            }
            else if (unit == feet)
            {
                this.Text = context.GetString(Base.Droid.Utils.UnitSymbol.ftFormat);
                unitLength = context.Resources.GetString(Base.Droid.Utils.UnitSymbol.ftFormat).Length;
            }
            else if (unit == US_feet)
            {
                this.Text = context.GetString(Base.Droid.Utils.UnitSymbol.ftUSFormat);
                unitLength = context.Resources.GetString(Base.Droid.Utils.UnitSymbol.ftUSFormat).Length;
            }

            // Subscribed here so beforeText holds the text from just before each edit, which
            // OnTextChanged and DistanceInRangeHandler put back when they reject it.
            BeforeTextChanged += DistanceEditText_BeforeTextChanged;
        }

        /// <summary>
        /// Triggers before a text has been changed to save old valid text in case a new entered is not valid.
        /// </summary>
        void DistanceEditText_BeforeTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // The whole previous text is kept so a rejected edit can be undone in one assignment.
            beforeText = e.Text.ToString();
        }

        /// <summary>
        /// Triggers when text has been changed to check if entered string is valid or not.
        /// </summary>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                // Base processing runs first; the checks below then use a copy in which the locale
                // decimal separator is replaced by '.', so with a comma separator "1,5" is checked
                // as "1.5".
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);

                // Convert commma (,) in text from keypad to dot (.).
                string currentText = text.ToString().Replace(decimalSeparator, '.');

                // Check if entered string contains correct decimal quantity according to unit of data (m).
                if (unit == meter)
                {
                    // An emptied box is checked as the meter resource string instead, so clearing
                    // the text is not rejected as a bad format; without a context the edit is left
                    // as typed.
                    if (string.IsNullOrWhiteSpace(currentText))
                    {
                        if (context != null)
                        {
                            currentText = context.Resources.GetString(Resource.String.meter);
                        }
                        else
                        {
                            return;
                        }
                    }
                    bool mustBeFormatted = false;
                    // A text that does not fit the unit pattern is replaced by beforeText with the
                    // cursor at the edit start, and that assignment re-enters OnTextChanged with
                    // the restored text. When mustBeFormatted is true, the edit is kept as typed,
                    // and neither the range check nor DistanceInRangeHandler runs for it.
                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.meter), currentText, out mustBeFormatted, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    else if (mustBeFormatted)
                    {
                        return;
                    }

                    // Min and Max are in meters and compared directly here; the feet branches
                    // convert the bounds instead of the typed value. isMinClosed and isMaxClosed
                    // decide whether each end is included.
                    if (!IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.meter), currentText, false), Min, Max, "", isMinClosed, isMaxClosed))
                    {
                        // Restore last valid text.
                        this.Text = beforeText;
                        // Set cursor to familiar position.
                        SetSelection(start);
                        return;
                    }
                }
                else if (unit == feet)
                {
                    // Same steps as the meter branch. An emptied box is checked as the feet
                    // resource string, with no null-context exit, and the bounds go through
                    // MeterToFeet so feet are compared with feet.
                    if (string.IsNullOrWhiteSpace(currentText)) 
                    {
                        currentText = context.Resources.GetString(Resource.String.feet);
                    }
                    bool mustBeFormatted = false;
                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.feet), currentText, out mustBeFormatted, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    else if (mustBeFormatted)
                    {
                        return;
                    }

                    if (!IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet), currentText, false), MeterToFeet(Min), MeterToFeet(Max), "", isMinClosed, isMaxClosed))
                    {
                        // Restore last valid text.
                        this.Text = beforeText;
                        // Set cursor to familiar position.
                        SetSelection(start);
                        return;
                    }
                }
                else if (unit == US_feet)
                {
                    // US-feet version of the same checks, with the bounds converted by
                    // MeterToFeetUS.
                    if (string.IsNullOrWhiteSpace(currentText))
                    {
                        currentText = context.Resources.GetString(Resource.String.feet_us);
                    }
                    bool mustBeFormatted = false;
                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.feet_us), currentText, out mustBeFormatted, false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    else if (mustBeFormatted)
                    {
                        return;
                    }

                    if (!IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet_us), currentText, false), MeterToFeetUS(Min), MeterToFeetUS(Max), "", isMinClosed, isMaxClosed))
                    {
                        // Restore last valid text.
                        this.Text = beforeText;
                        // Set cursor to familiar position.
                        SetSelection(start);
                        return;
                    }
                }

                // Only text that differs from the stored distanceText is passed on. When it equals
                // distanceText, for example after the setter wrote a value that needed no
                // rounding, the pending assignFromMem flag is cleared here so the next user edit
                // is stored.
                if (distanceText != currentText)
                {
                    DistanceInRangeHandler(currentText);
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
                // The exception is caught and not rethrown, so the view keeps whatever text it has
                // at that point.
                ex.ToString();
            }
        }

        /// <summary>
        /// Triggers when selected text has been changed to unit symbol. If it is, cursor position is set before unit symbol.
        /// </summary>
        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            try
            {
                // Keeps the cursor out of the unit text. Example: with Text of length 8 and
                // unitLength 2, a selection ending at 7 is moved to 6. That SetSelection call
                // comes back here with 6, which is not greater than 6, so the base handler then
                // runs. An empty box always goes to the base handler.
                if (selEnd > Text.Length - unitLength && Text.Length > 0)
                {
                    SetSelection(Text.Length - unitLength);
                }
                else
                {
                    base.OnSelectionChanged(selStart, selEnd);
                }
            }
            catch (Exception ex)
            {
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
                // distanceText is in the display unit, so its number is read without the unit and
                // converted to meters. It is then written with InvariantCulture, so 3.5 becomes
                // "3.5" whatever the device locale.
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

                // For a unit other than the three, the stored string is returned unchanged.
                return distanceText;
            }
            set
            {
                try
                {
                    // Raised before anything else so the Text assignment at the end does not let
                    // DistanceInRangeHandler replace distanceText.
                    assignFromMem = true;
                    string formattedFrom6DecimalDistanceText = string.Empty;
                    if (unit == meter)
                    {
                        // A null, blank or NaN input shows the empty formatted unit text and
                        // stores that same text.
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            distanceText = context.GetString(UnitSymbol.mFormat);
                            this.Text = distanceText;
                            return;
                        }
                        // The displayed meter text is the value formatted to DecimalCount.Distance
                        // decimals, parsed again and given its unit.
                        formattedFrom6DecimalDistanceText = BaseUnitMethods.FormatString((value), DecimalCount.Distance);
                        formattedFrom6DecimalDistanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.meter), ValueParseMethods.DoubleParse(formattedFrom6DecimalDistanceText), false);
                    }
                    else if (unit == feet)
                    {
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            distanceText = context.GetString(UnitSymbol.ftFormat);
                            this.Text = distanceText;
                            return;
                        }
                        // The incoming value is in meters, so it is converted with MeterToFeet
                        // before rounding; the box shows feet while the caller keeps working in
                        // meters.
                        formattedFrom6DecimalDistanceText = BaseUnitMethods.FormatString((MeterToFeet(ValueParseMethods.DoubleParse(value))), DecimalCount.Distance);
                        formattedFrom6DecimalDistanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet), ValueParseMethods.DoubleParse(formattedFrom6DecimalDistanceText), false);
                    }
                    else if (unit == US_feet)
                    {
                        if (value.IsNullWhiteSpaceOrNaN())
                        {
                            distanceText = context.GetString(UnitSymbol.ftUSFormat);
                            this.Text = distanceText;
                            return;
                        }
                        formattedFrom6DecimalDistanceText = BaseUnitMethods.FormatString((MeterToFeetUS(ValueParseMethods.DoubleParse(value))), DecimalCount.Distance);
                        formattedFrom6DecimalDistanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet_us), ValueParseMethods.DoubleParse(formattedFrom6DecimalDistanceText), false);
                    }
                    else
                    {
                        // With any other unit, the value is shown exactly as given.
                        formattedFrom6DecimalDistanceText = value;
                    }

                    // distanceText is built from the unrounded value, not from the rounded display
                    // text, so the getter can return more precision than the box shows.
                    if (unit == meter)
                    {
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.meter), ValueParseMethods.DoubleParse(value), false);
                    }
                    else if (unit == feet)
                    {
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet), MeterToFeet(ValueParseMethods.DoubleParse(value)), false);
                    }
                    else if (unit == US_feet)
                    {
                        distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet_us), MeterToFeetUS(ValueParseMethods.DoubleParse(value)), false);
                    }
                    else
                    {
                        distanceText = value;
                    }

                    // Only the displayed copy gets the locale decimal separator.
                    this.Text = formattedFrom6DecimalDistanceText.Replace('.', decimalSeparator);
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

        /// <summary>
        /// Assign distance text if it is in range.
        /// </summary>
        protected virtual void DistanceInRangeHandler(string text)
        {
            // The overload taking DecimalCount.Distance also reports through outOfRange; an
            // out-of-range value brings back beforeText with the cursor just before the unit text.
            double distance = 0;
            bool outOfRange = false;
            if (unit == meter)
            {
                distance = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.meter), text, DecimalCount.Distance, out outOfRange, false);
            }
            else if (unit == feet)
            {
                distance = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet), text, DecimalCount.Distance, out outOfRange, false);
            }
            else if (unit == US_feet)
            {
                distance = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.feet_us), text, DecimalCount.Distance, out outOfRange, false);
            }
            if (outOfRange)
            {
                this.Text = beforeText;
                SetSelection(this.Text.Length - unitLength);
                return;
            }

            // Formats number to max. 12 decimals to resolve accuracy problem in DoubleParse method.
            string formattedFrom12DecimalDistanceText = BaseUnitMethods.FormatStringCut((distance), DecimalCount.Distance);

            // Check if number has more than 6 decimals.
            if (!ValueParseMethods.DoubleParse(formattedFrom12DecimalDistanceText).Equals(distance))
            {
                // When the FormatStringCut result parses to a different number, the typed value
                // had more decimals than kept. The text is then rewritten with the shorter number
                // and its unit, and the cursor is placed before the unit. The rewrite re-enters
                // OnTextChanged, where the number now matches.
                if (unit == meter)
                {
                    this.Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.meter), formattedFrom12DecimalDistanceText.Replace('.', decimalSeparator), false);
                }
                else if (unit == feet)
                {
                    this.Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet), formattedFrom12DecimalDistanceText.Replace('.', decimalSeparator), false);
                }
                else if (unit == US_feet)
                {
                    this.Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet_us), formattedFrom12DecimalDistanceText.Replace('.', decimalSeparator), false);
                }
                SetSelection(this.Text.Length - unitLength);
            }
            else
            {
                // Here the text came from the DistanceText setter, whose unrounded distanceText
                // has to stay; clearing the flag lets the next edit be stored.
                if (assignFromMem)
                {
                    // Prevent old valid text to be assigned.
                    assignFromMem = false;
                    return;
                }

                // A user edit that passed every check becomes the stored value in the display
                // unit.
                if (unit == meter)
                {
                    distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.meter), formattedFrom12DecimalDistanceText, false);
                }
                else if (unit == feet)
                {
                    distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet), formattedFrom12DecimalDistanceText, false);
                }
                else if (unit == US_feet)
                {
                    distanceText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.feet_us), formattedFrom12DecimalDistanceText, false);
                }
            }
        }
    }
}

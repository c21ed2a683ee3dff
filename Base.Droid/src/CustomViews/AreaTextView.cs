/*
 * Shows an area value in one fixed unit while giving code the value in square meters. The
 * constructor picks the unit from a layout attribute and shows that unit's empty placeholder.
 * OnTextChanged keeps areaText in step with each change of the displayed text, and trims the shown
 * value to the configured area decimal count. The AreaText getter converts areaText back to square
 * meters; its setter converts square meters into the unit for display. areaText holds the
 * displayed text with '.' as its decimal separator, while Text uses the locale separator inherited
 * from DecimalTextView.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    /// <summary>
    /// Which of the seven AreaType cases applies is decided once, in the constructor. Each
    /// conversion member then branches on unit in the same way, so adding a unit means extending
    /// each of those chains.
    /// </summary>
    public class AreaTextView : DecimalTextView
    {
        /// <summary>
        /// Display unit of this view; it is fixed after construction, since only the constructor
        /// assigns it.
        /// </summary>
        private AreaType unit;
        /// <summary>
        /// Last displayed text with the locale decimal separator turned into '.'. It can also hold
        /// the value written by the AreaText setter, until the Text change that setter causes
        /// overwrites it.
        /// </summary>
        private string areaText;

        protected AreaTextView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public AreaTextView(Context context) : this(context, null)
        {
        }

        public AreaTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// The base constructor runs first, so context and decimalSeparator are already set when
        /// the Text assignments below raise OnTextChanged.
        /// </summary>
        public AreaTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Unit_area is read as a string and matched to an AreaType name, ignoring case. A
            // missing or unknown value falls back to the shared default in
            // Utils.UnitDecimal.Unit.Area; this includes construction from code, where attrs is
            // null.
            var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit);
            if (!Enum.TryParse(attributes.GetString(Resource.Styleable.Unit_area), true, out unit))
                unit = Utils.UnitDecimal.Unit.Area;

            // Starts the view with the unit's empty placeholder. The first five symbols are string
            // resource ids looked up through the context, while the two acre symbols are used as
            // strings directly.
            if (unit == AreaType.SquareMeter)
                Text = context.GetString(Utils.UnitSymbol.smFormat);
            else if (unit == AreaType.SquareFeet)
                Text = context.GetString(Utils.UnitSymbol.sfFormat);
            else if (unit == AreaType.SquareYard)
                Text = context.GetString(Utils.UnitSymbol.syFormat);
            else if (unit == AreaType.Mu)
                Text = context.GetString(Utils.UnitSymbol.muFormat);
            else if (unit == AreaType.Hectare)
                Text = context.GetString(Utils.UnitSymbol.hecFormat);
            else if (unit == AreaType.Acre)
                Text = Utils.UnitSymbol.acreFormat;
            else if (unit == AreaType.USAcre)
                Text = Utils.UnitSymbol.usAcreFormat;
        }

        /// <summary>
        /// Runs on every change of the displayed text, including changes this view makes itself, so
        /// the rewrite below re-enters this method with the trimmed text.
        /// </summary>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);
                // areaText is refreshed before the empty check, so clearing the view leaves
                // areaText empty.
                areaText = text?.ToString().Replace(decimalSeparator, '.') ?? string.Empty;
                if (string.IsNullOrWhiteSpace(text.ToString()))
                    return;
                // The number is read from the displayed text together with the unit's name string.
                // For a unit outside the seven cases, result stays 0.0.
                var result = 0.0;
                if (unit == AreaType.SquareMeter)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Resources.GetString(Resource.String.square_meter), text.ToString(), false);
                else if (unit == AreaType.SquareFeet)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Resources.GetString(Resource.String.square_feet), text.ToString(), false);
                else if (unit == AreaType.SquareYard)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Resources.GetString(Resource.String.square_yard), text.ToString(), false);
                else if (unit == AreaType.Mu)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Resources.GetString(Resource.String.mu), text.ToString(), false);
                else if (unit == AreaType.Hectare)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Resources.GetString(Resource.String.hectare), text.ToString(), false);
                else if (unit == AreaType.Acre)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Utils.UnitSymbol.acreFormat, text.ToString(), false);
                else if (unit == AreaType.USAcre)
                    result = Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                        Utils.UnitSymbol.usAcreFormat, text.ToString(), false);

                // Formatting to the area decimal count and parsing the result back detects input
                // with more decimals than allowed. For example, with a count of 2, a typed 12.345
                // yields a two-decimal string whose value differs from 12.345, so the view is
                // rewritten; 12.3 round-trips unchanged and stays as typed.
                var resultStr = Methods.BaseUnitMethods.FormatString(result, Utils.UnitDecimal.DecimalCount.Area);
                var parseResult = resultStr.DoubleParse();
                // Text is replaced with the formatted number plus the unit. This raises
                // OnTextChanged again and updates areaText from the new text.
                if (!parseResult.Equals(result))
                {
                    if (unit == AreaType.SquareMeter)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.square_meter), resultStr, false);
                    else if (unit == AreaType.SquareFeet)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.square_feet), resultStr, false);
                    else if (unit == AreaType.SquareYard)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.square_yard), resultStr, false);
                    else if (unit == AreaType.Mu)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.mu), resultStr, false);
                    else if (unit == AreaType.Hectare)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.hectare), resultStr, false);
                    else if (unit == AreaType.Acre)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Utils.UnitSymbol.acreFormat, resultStr, false);
                    else if (unit == AreaType.USAcre)
                        Text = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Utils.UnitSymbol.usAcreFormat, resultStr, false);
                }
            }
            catch (Exception ex)
            {
                // A failure here is caught and dropped, so the view keeps the typed text, and
                // areaText keeps whatever was stored before the failure.
                ex.ToString();
            }
        }

        /// <summary>
        /// Reads and writes the value in square meters, as a string. A read converts the stored
        /// text from the display unit; a write converts the value into the display unit and shows
        /// it.
        /// </summary>
        public string AreaText
        {
            get
            {
                // Each branch reads areaText in the display unit and converts it to square meters,
                // formatted with the invariant culture so the result uses '.' on any device
                // locale. Square meters need no conversion step; the other units go through the
                // UnitMethods helper for that unit.
                if (unit == AreaType.SquareMeter)
                    return Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue(
                            Resources.GetString(Resource.String.square_meter), areaText, false)
                        .ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (unit == AreaType.SquareFeet)
                    return
                    UnitMethods.SquareFeetToSquareMeter(Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue
                            (Resources.GetString(Resource.String.square_feet), areaText, false))
                        .ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (unit == AreaType.SquareYard)
                    return
                    UnitMethods.SquareYardToSquareMeter(Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue
                            (Resources.GetString(Resource.String.square_yard), areaText, false))
                        .ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (unit == AreaType.Mu)
                    return
                        UnitMethods.MuToSquareMeter(Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue
                            (Resources.GetString(Resource.String.mu), areaText, false)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (unit == AreaType.Hectare)
                    return
                        UnitMethods.HectareToSquareMeter(Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue
                            (Resources.GetString(Resource.String.hectare), areaText, false))
                            .ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (unit == AreaType.Acre)
                    return
                        UnitMethods.AcreToSquareMeter(Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue
                            (Utils.UnitSymbol.acreFormat, areaText, false))
                            .ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (unit == AreaType.USAcre)
                    return
                        UnitMethods.USAcreToSquareMeter(Methods.BaseUnitMethods.UnitValueWithUnitToUnitValue
                            (Utils.UnitSymbol.usAcreFormat, areaText, false))
                            .ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Only reached for a unit outside the seven handled cases, where the stored text
                // passes through unconverted.
                return areaText;
            }
            // Takes a square-meter value as a string. Null, whitespace or NaN input shows just the
            // unit placeholder; any other value is converted to the display unit and shown with
            // the unit attached.
            set
            {
                try
                {
                    if (unit == AreaType.SquareMeter)
                    {
                        // The placeholder path returns early and skips the separator swap at the
                        // end, because the placeholder holds no number.
                        if (Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            areaText = context.GetString(Utils.UnitSymbol.smFormat);
                            Text = areaText;
                            return;
                        }
                        // Square meters are formatted without a conversion step, unlike the
                        // branches below.
                        areaText = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.square_meter), value.DoubleParse(), false);
                    }
                    else if (unit == AreaType.SquareFeet)
                    {
                        if (Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            areaText = context.GetString(Utils.UnitSymbol.sfFormat);
                            Text = areaText;
                            return;
                        }
                        areaText = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.square_feet), UnitMethods.SquareMeterToSquareFeet(value.DoubleParse()), false);
                    }
                    else if (unit == AreaType.SquareYard)
                    {
                        if (Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            areaText = context.GetString(Utils.UnitSymbol.syFormat);
                            Text = areaText;
                            return;
                        }
                        areaText = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.square_yard), UnitMethods.SquareMeterToSquareYard(value.DoubleParse()), false);
                    }
                    else if (unit == AreaType.Mu)
                    {
                        if (Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            areaText = context.GetString(Utils.UnitSymbol.muFormat);
                            Text = areaText;
                            return;
                        }
                        areaText = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.mu), UnitMethods.SquareMeterToMu(value.DoubleParse()), false);
                    }
                    else if (unit == AreaType.Hectare)
                    {
                        if (Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            areaText = context.GetString(Utils.UnitSymbol.hecFormat);
                            Text = areaText;
                            return;
                        }
                        areaText = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(
                            Resources.GetString(Resource.String.hectare), UnitMethods.SquareMeterToHectare(value.DoubleParse()), false);
                    }
                    else if (unit == AreaType.Acre || unit == AreaType.USAcre)
                    {
                        // Acre and USAcre share one branch. The two conditionals pick the symbol
                        // and the matching square-meter conversion from the same test on unit.
                        string symbol = unit == AreaType.Acre ? Utils.UnitSymbol.acreFormat : Utils.UnitSymbol.usAcreFormat;
                        if (Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                        {
                            areaText = symbol;
                            Text = areaText;
                            return;
                        }
                        areaText = Methods.BaseUnitMethods.UnitValueToUnitValueWithUnit(symbol, unit == AreaType.Acre
                            ? UnitMethods.SquareMeterToAcre(value.DoubleParse()) : UnitMethods.SquareMeterToUSAcre(value.DoubleParse()), false);
                    }
                    else
                    {
                        // An unhandled unit shows the written value as it is, matching the
                        // getter's pass-through.
                        areaText = value;
                    }
                    // '.' is swapped for the locale separator before display, and OnTextChanged
                    // swaps it back, so areaText again holds the '.' form.
                    Text = areaText.Replace('.', decimalSeparator);
                }
                catch (Exception ex)
                {
                    // A failure anywhere above resets the view to the unit's empty placeholder, or
                    // to the raw value for an unhandled unit.
                    if (unit == AreaType.SquareMeter)
                        areaText = context.GetString(Utils.UnitSymbol.smFormat);
                    else if (unit == AreaType.SquareFeet)
                        areaText = context.GetString(Utils.UnitSymbol.sfFormat);
                    else if (unit == AreaType.SquareYard)
                        areaText = context.GetString(Utils.UnitSymbol.syFormat);
                    else if (unit == AreaType.Mu)
                        areaText = context.GetString(Utils.UnitSymbol.muFormat);
                    else if (unit == AreaType.Hectare)
                        areaText = context.GetString(Utils.UnitSymbol.hecFormat);
                    else if (unit == AreaType.Acre)
                        areaText = Utils.UnitSymbol.acreFormat;
                    else if (unit == AreaType.USAcre)
                        areaText = Utils.UnitSymbol.usAcreFormat;
                    else
                        areaText = value;
                    // Setting Text is guarded separately, so a failure while showing the
                    // placeholder does not escape the setter.
                    try
                    {
                        Text = areaText;
                    }
                    catch (Exception exception)
                    {
                        exception.ToString();
                    }
                    ex.ToString();
                }
            }
        }
    }
}

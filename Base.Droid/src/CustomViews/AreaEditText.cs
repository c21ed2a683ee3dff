/*
 * Area entry field built on DecimalEditText: the constructor reads the display unit from the XML
 * unit attribute, shows that unit's empty placeholder and limits typing to digits and the locale
 * separator. Every text change goes through OnTextChanged, which normalises the separator, checks
 * unit format and the Min/Max range (converted from square metres to the display unit), and rolls
 * back to the beforeText snapshot on failure. Text that passes reaches AreaInRangeHandler, which
 * cuts extra decimals or stores the edit in areaText. The AreaText property exchanges square
 * metres with callers, and assignFromMem tells the change callbacks when a Text change comes from
 * that setter.
 */
using System;
using System.Globalization;

using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;

using Base.Droid.Methods;
using Base.Droid.Utils;

using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    /// <summary>
    /// Area entry box with a fixed unit suffix. The user types only the number, each edit is
    /// checked against format, range and decimal count, and a failing edit is rolled back to the
    /// previous text.
    /// </summary>
    public class AreaEditText : DecimalEditText
    {
	    /// <summary>
	    /// Set by the AreaText setter so that the text changes it causes do not overwrite areaText,
	    /// which holds the full-precision value, with the rounded text. Cleared once that echo has
	    /// been seen.
	    /// </summary>
	    private bool assignFromMem = false;
	    /// <summary>
	    /// Display unit, fixed once in the constructor; every branch in this class switches on it,
	    /// and a value matching no branch leaves the text unvalidated.
	    /// </summary>
	    private AreaType unit;
	    /// <summary>
	    /// Length of the unit placeholder string. The caret is kept at least this far from the end
	    /// so the suffix cannot be edited.
	    /// </summary>
	    private int unitLength;
        /// <summary>
        /// Current value in the display unit, with '.' as separator and the unit attached; AreaText
        /// reads from it and OnTextChanged compares incoming text against it.
        /// </summary>
        string areaText;

	    /// <summary>
	    /// Constructor the Xamarin runtime uses to wrap an existing Java object; it sets no unit,
	    /// so unit keeps its enum default and unitLength stays 0.
	    /// </summary>
	    protected AreaEditText(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer) { }

	    /// <summary>
	    /// Code-created view with no attributes, so the unit falls back to the app default.
	    /// </summary>
	    public AreaEditText(Context context) : this(context, null)
	    {
	    }

	    /// <summary>
	    /// Inflation path from layout XML; it forwards a default style of 0.
	    /// </summary>
	    public AreaEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
	    {
	    }

	    /// <summary>
	    /// Picks the unit, writes its placeholder, records the suffix length and installs the key
	    /// filter and change snapshot, in that order.
	    /// </summary>
	    public AreaEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
	    {
		    // Only the Unit styleable is read here; the range and decimal settings are handled by
		    // the base class.
		    var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit);

		    // The parse ignores case, so an XML value such as "squarefeet" still matches; a
		    // missing or unknown value falls back to the app-wide area unit.
		    if (!Enum.TryParse(typedArray.GetString(Resource.Styleable.Unit_area), true, out unit))
			    unit = UnitDecimal.Unit.Area;

		    if (unit == AreaType.SquareMeter)
		    {
			    // Setting the placeholder here already runs OnTextChanged, before the key listener
			    // and the BeforeTextChanged handler below are attached.
			    Text = context.GetString(UnitSymbol.smFormat);
                // unitLength is measured on the same string that was just shown, so the caret
                // clamp in OnSelectionChanged matches the visible suffix.
                unitLength = context.Resources.GetString(UnitSymbol.smFormat).Length;
		    }
		    else if (unit == AreaType.SquareFeet)
		    {
			    Text = context.GetString(UnitSymbol.sfFormat);
                unitLength = context.Resources.GetString(UnitSymbol.sfFormat).Length;
		    }
		    else if (unit == AreaType.SquareYard)
		    {
			    Text = context.GetString(UnitSymbol.syFormat);
                unitLength = context.Resources.GetString(UnitSymbol.syFormat).Length;
            }
		    else if (unit == AreaType.Mu)
		    {
			    Text = context.GetString(UnitSymbol.muFormat);
                unitLength = context.Resources.GetString(UnitSymbol.muFormat).Length;
		    }
			else if (unit == AreaType.Hectare)
			{
				Text = context.GetString(UnitSymbol.hecFormat);
                unitLength = context.Resources.GetString(UnitSymbol.hecFormat).Length;
			}
			else if (unit == AreaType.Acre)
			{
				// The acre placeholders are plain strings rather than resource ids, so they are
				// used directly instead of being looked up through the context.
				Text = UnitSymbol.acreFormat;
                unitLength = UnitSymbol.acreFormat.Length;
			}
			else if (unit == AreaType.USAcre)
			{
				Text = UnitSymbol.usAcreFormat;
                unitLength = UnitSymbol.usAcreFormat.Length;
			}

			// Only digits and the locale separator can be typed. The suffix is managed by the
			// view.
			KeyListener = DigitsKeyListener.GetInstance("0123456789" + decimalSeparator);
			// Subscribed last, so the placeholder assignment above produces no snapshot; snapshots
			// start with the first later edit.
			BeforeTextChanged += AreaEditText_BeforeTextChanged;
	    }

		/// <summary>
		/// Runs before each change, so beforeText always holds the text as it was just before the
		/// edit being validated.
		/// </summary>
		void AreaEditText_BeforeTextChanged(object sender, TextChangedEventArgs e)
		{
			// Snapshot used to undo an edit that fails validation.
			beforeText = e.Text.ToString();
		}

		/// <summary>
		/// Validates each change: the base handler runs first, then the unit branch checks format
		/// and range, and text that passes goes on to the decimal handling.
		/// </summary>
		protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
		{
			try
			{
				// The base handler runs before any checks here, so whatever it does sees the raw
				// edit, even one that is rolled back below.
				base.OnTextChanged(text, start, lengthBefore, lengthAfter);

                // Normalised to '.' so the unit parsing and range checks are independent of the
                // locale.
                var temptext = text.ToString().Replace(decimalSeparator, '.');

				if (unit == AreaType.SquareMeter)
				{
                    // An emptied field is treated as the bare unit name, so it passes the format
                    // check instead of being rolled back.
                    if (string.IsNullOrWhiteSpace(temptext))
                    {
                        // Without a context the unit name cannot be fetched, so an emptied field
                        // is left as it is and no further check runs.
                        if (context != null)
                            temptext = context.Resources.GetString(Resource.String.square_meter);
                        else
                            return;
                    }

                    // Malformed text is reverted to the previous text, with the caret placed at
                    // the edit position.
                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.square_meter), temptext, true))
                    {
                        // Assigning beforeText fires OnTextChanged again, so the restored text
                        // goes through the same checks on that pass.
                        Text = beforeText;
                        // The caret goes back to where the rejected edit started, so typing
                        // continues at the same place.
                        SetSelection(start);
                        return;
                    }

                    // Min and Max are in square metres. The other branches convert them to the
                    // display unit before comparing.
                    if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_meter), temptext, false), Min, Max, string.Empty, isMinClosed, isMaxClosed))
					{
						Text = beforeText;
						SetSelection(start);
						return;
					}
				}
				else if (unit == AreaType.SquareFeet)
				{
                    // Same substitution as for square metres, but without the context check.
                    if (string.IsNullOrWhiteSpace(temptext))
                        temptext = context.Resources.GetString(Resource.String.square_feet);
                    
                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.square_feet), temptext, true))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    
                        // Min and Max are converted from square metres to square feet so both
                        // bounds are in the unit the user types; the closed flags pass through as
                        // they are.
                        if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_feet), temptext, false), UnitMethods.SquareMeterToSquareFeet(Min), UnitMethods.SquareMeterToSquareFeet(Max), string.Empty, isMinClosed, isMaxClosed))
					{
						Text = beforeText;
						SetSelection(start);
						return;
					}
				}
				else if (unit == AreaType.SquareYard)
				{
                    if (string.IsNullOrWhiteSpace(temptext))
                        temptext = context.Resources.GetString(Resource.String.square_yard);
                    
                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.square_yard), temptext, true))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    
                        // Bounds converted to square yards before comparing.
                        if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_yard), temptext, false), UnitMethods.SquareMeterToSquareYard(Min), UnitMethods.SquareMeterToSquareYard(Max), string.Empty, isMinClosed, isMaxClosed))
					{
						Text = beforeText;
						SetSelection(start);
						return;
					}
				}
				else if (unit == AreaType.Mu)
				{
                    if (string.IsNullOrWhiteSpace(temptext))
                        temptext = context.Resources.GetString(Resource.String.mu);

                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.mu), temptext, true))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                        // Bounds converted to mu before comparing.
                        if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.mu), temptext, false), UnitMethods.SquareMeterToMu(Min), UnitMethods.SquareMeterToMu(Max), string.Empty, isMinClosed, isMaxClosed))
					{
						Text = beforeText;
						SetSelection(start);
						return;
					}
				}
				else if (unit == AreaType.Hectare)
				{
                    if (string.IsNullOrWhiteSpace(temptext))
                        temptext = context.Resources.GetString(Resource.String.hectare);

                    if (!BaseUnitMethods.IsUnitFormat(context.Resources.GetString(Resource.String.hectare), temptext, true))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                        // Bounds converted to hectares before comparing.
                        if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.hectare), temptext, false), UnitMethods.SquareMeterToHectare(Min), UnitMethods.SquareMeterToHectare(Max), string.Empty, isMinClosed, isMaxClosed))
					{
						Text = beforeText;
						SetSelection(start);
						return;
					}
				}
				else if (unit == AreaType.Acre || unit == AreaType.USAcre)
				{
                    // Both acre kinds share one branch; isAcre chooses the conversion used for the
                    // bounds.
                    bool isAcre = unit == AreaType.Acre;
                    // This string acts both as the placeholder for an emptied field and as the
                    // unit that the format check and the parse expect.
                    string symbol = isAcre ? UnitSymbol.acreFormat : UnitSymbol.usAcreFormat;
                    if (string.IsNullOrWhiteSpace(temptext))
                        temptext = symbol;

                    if (!BaseUnitMethods.IsUnitFormat(symbol, temptext, true))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }

                        // Bounds converted with the acre or US-acre conversion to match symbol.
                        if (!BaseValidateMethods.IsInRange(context, BaseUnitMethods.UnitValueWithUnitToUnitValue(symbol, temptext, false), isAcre ? UnitMethods.SquareMeterToAcre(Min) : UnitMethods.SquareMeterToUSAcre(Min), isAcre ? UnitMethods.SquareMeterToAcre(Max) : UnitMethods.SquareMeterToUSAcre(Max), string.Empty, isMinClosed, isMaxClosed))
					{
						Text = beforeText;
						SetSelection(start);
						return;
					}
				}


                // Only text that differs from the stored value is processed, which avoids work on
                // the echo of an assignment.
                if (areaText != temptext)
				    AreaInRangeHandler(temptext);
				else if (assignFromMem)
					assignFromMem = false;
            }
            catch (Exception e)
            {
                // Exceptions are swallowed, so a check that throws leaves the edit as typed, with
                // no rollback and no change to areaText.
                e.ToString();
            }
        }

        /// <summary>
        /// Keeps the caret and selection end out of the unit suffix, so typed digits always land in
        /// the number part.
        /// </summary>
        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            // The Text.Length > 0 guard keeps an empty field from getting a negative position; any
            // other selection goes to the base handler unchanged.
            try
            {
                // Clamps the caret to just before the suffix. For example, with a text length of
                // 10 and unitLength 3, a selection ending at 9 is moved to 7.
                if (selEnd > Text.Length - unitLength && Text.Length > 0)
                    SetSelection(Text.Length - unitLength);
                else
                    base.OnSelectionChanged(selStart, selEnd);
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Always returns square metres as invariant-culture text, converted from areaText rather
        /// than from the displayed, rounded text.
        /// </summary>
        public string AreaText
        {
	        // Converts areaText to square metres; each unit branch parses the number off its
	        // suffix before converting.
	        get
	        {
		        if (unit == AreaType.SquareMeter)
			        return (BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_meter), areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else if (unit == AreaType.SquareFeet)
			        return UnitMethods.SquareFeetToSquareMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_feet), areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else if (unit == AreaType.SquareYard)
			        return UnitMethods.SquareYardToSquareMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_yard), areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else if (unit == AreaType.Mu)
			        return UnitMethods.MuToSquareMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.mu), areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else if (unit == AreaType.Hectare)
			        return UnitMethods.HectareToSquareMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.hectare), areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else if (unit == AreaType.Acre)
			        return UnitMethods.AcreToSquareMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.acreFormat, areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else if (unit == AreaType.USAcre)
			        return UnitMethods.USAcreToSquareMeter(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.usAcreFormat, areaText, false)).ToString(CultureInfo.InvariantCulture);
		        else
			        return areaText;
	        }

	        // Takes square metres as invariant-culture text. Blank or NaN input resets the view to
	        // the unit placeholder.
	        set
	        {
		        // Converts square metres to the display unit and produces two texts: a rounded,
		        // localised one for the view and an unrounded one kept in areaText.
		        try
		        {
                    // Raised before any Text assignment in this setter, including the blank-input
                    // returns, so the echo pass in OnTextChanged or AreaInRangeHandler sees it.
                    assignFromMem = true;

			        // Holds the displayed text; after a unit branch it carries '.' as separator
			        // until the final Replace.
			        string tempStr = string.Empty;

			        if (unit == AreaType.SquareMeter)
			        {
				        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
				        {
					        // Blank or NaN input puts the placeholder into both areaText and the
					        // view.
					        areaText = context.GetString(UnitSymbol.smFormat);
					        Text = areaText;
					        return;
				        }

				        // The displayed text is rounded to DecimalCount.Area, while areaText below
				        // keeps the unrounded converted value, so reading AreaText back does not
				        // lose precision.
				        tempStr = BaseUnitMethods.FormatString(value, UnitDecimal.DecimalCount.Area);
				        // The rounded string is parsed back and re-attached to the unit name,
				        // giving number and suffix in the display layout.
				        tempStr = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_meter), ValueParseMethods.DoubleParse(tempStr), false);
			        }
			        else if (unit == AreaType.SquareFeet)
			        {
				        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
				        {
					        areaText = context.GetString(UnitSymbol.sfFormat);
					        Text = areaText;
					        return;
				        }

				        // Conversion from square metres happens before rounding, so the decimal
				        // count applies to the square-feet figure.
				        tempStr = BaseUnitMethods.FormatString(UnitMethods.SquareMeterToSquareFeet(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Area);
				        tempStr = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_feet), ValueParseMethods.DoubleParse(tempStr), false);
			        }
			        else if (unit == AreaType.SquareYard)
			        {
				        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
				        {
					        areaText = context.GetString(UnitSymbol.syFormat);
					        Text = areaText;
					        return;
				        }

				        tempStr = BaseUnitMethods.FormatString(UnitMethods.SquareMeterToSquareYard(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Area);
				        tempStr = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_yard), ValueParseMethods.DoubleParse(tempStr), false);
			        }
			        else if (unit == AreaType.Mu)
			        {
				        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
				        {
					        areaText = context.GetString(UnitSymbol.muFormat);
					        Text = areaText;
					        return;
				        }

				        tempStr = BaseUnitMethods.FormatString(UnitMethods.SquareMeterToMu(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Area);
				        tempStr = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.mu), ValueParseMethods.DoubleParse(tempStr), false);
			        }
			        else if (unit == AreaType.Hectare)
			        {
				        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
				        {
					        areaText = context.GetString(UnitSymbol.hecFormat);
					        Text = areaText;
					        return;
				        }

				        tempStr = BaseUnitMethods.FormatString(UnitMethods.SquareMeterToHectare(ValueParseMethods.DoubleParse(value)), UnitDecimal.DecimalCount.Area);
				        tempStr = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.hectare), ValueParseMethods.DoubleParse(tempStr), false);
			        }
			        else if (unit == AreaType.Acre || unit == AreaType.USAcre)
			        {
				        // One symbol serves for the placeholder, the rounded text and, below, for
				        // areaText.
				        string symbol = unit == AreaType.Acre ? UnitSymbol.acreFormat : UnitSymbol.usAcreFormat;
				        if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
				        {
					        areaText = symbol;
					        Text = areaText;
					        return;
				        }

				        // Parsed once here because both the acre and US-acre conversions use it.
				        double area = ValueParseMethods.DoubleParse(value);
				        tempStr = BaseUnitMethods.FormatString(unit == AreaType.Acre ? UnitMethods.SquareMeterToAcre(area) : UnitMethods.SquareMeterToUSAcre(area), UnitDecimal.DecimalCount.Area);
				        tempStr = BaseUnitMethods.UnitValueToUnitValueWithUnit(symbol, ValueParseMethods.DoubleParse(tempStr), false);
			        }

					else
					{
						// With an unrecognised unit the input is shown unchanged, with no
						// conversion or rounding.
						tempStr = value;
					}


					// Built from the raw value, not tempStr. For example, with a decimal count of
					// 2, an input of 12.3456 m² is shown as 12.35 while areaText keeps 12.3456,
					// and the getter returns 12.3456.
					if (unit == AreaType.SquareMeter)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_meter), ValueParseMethods.DoubleParse(value), false);
			        else if (unit == AreaType.SquareFeet)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_feet), UnitMethods.SquareMeterToSquareFeet(ValueParseMethods.DoubleParse(value)), false);
			        else if (unit == AreaType.SquareYard)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_yard), UnitMethods.SquareMeterToSquareYard(ValueParseMethods.DoubleParse(value)), false);
			        else if (unit == AreaType.Mu)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.mu), UnitMethods.SquareMeterToMu(ValueParseMethods.DoubleParse(value)), false);
			        else if (unit == AreaType.Hectare)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.hectare), UnitMethods.SquareMeterToHectare(ValueParseMethods.DoubleParse(value)), false);
			        else if (unit == AreaType.Acre)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.acreFormat, UnitMethods.SquareMeterToAcre(ValueParseMethods.DoubleParse(value)), false);
			        else if (unit == AreaType.USAcre)
						areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.usAcreFormat, UnitMethods.SquareMeterToUSAcre(ValueParseMethods.DoubleParse(value)), false);
					else
						areaText = value;

					// Assigning Text fires OnTextChanged. assignFromMem, set above, keeps that
					// pass from replacing areaText.
					Text = tempStr.Replace('.', decimalSeparator);

		        }
		        catch (Exception e)
		        {
			        // If the conversion fails, the view falls back to the unit placeholder.
			        if (unit == AreaType.SquareMeter)
				        areaText = context.GetString(UnitSymbol.smFormat);
			        else if (unit == AreaType.SquareFeet)
				        areaText = context.GetString(UnitSymbol.sfFormat);
			        else if (unit == AreaType.SquareYard)
				        areaText = context.GetString(UnitSymbol.syFormat);
			        else if (unit == AreaType.Mu)
				        areaText = context.GetString(UnitSymbol.muFormat);
			        else if (unit == AreaType.Hectare)
				        areaText = context.GetString(UnitSymbol.hecFormat);
			        else if (unit == AreaType.Acre)
				        areaText = UnitSymbol.acreFormat;
			        else if (unit == AreaType.USAcre)
				        areaText = UnitSymbol.usAcreFormat;
			        else
				        areaText = value;

			        // The fallback Text assignment has its own try because it fires OnTextChanged,
			        // which could throw again inside this handler.
			        try
			        {
				        Text = areaText;
			        }
			        catch (Exception ex)
			        {
				        ex.ToString();
			        }

			        // The original exception is dropped once the placeholder is in place; callers
			        // are not told that the value was rejected.
			        e.ToString();
		        }
	        }
        }

        /// <summary>
        /// Applies the decimal-count limit to text that already passed the format and range checks.
        /// The value is in the display unit.
        /// </summary>
        protected virtual void AreaInRangeHandler(string text)
		{
			// Stays 0 when unit matches no branch; 0 then passes through the cut unchanged.
			double value = 0;
			// Set by the parse below when the typed number has more digits than DecimalCount.Area
			// allows.
			bool isLargerThanLength = false;

			// This overload parses the number in the display unit and also reports through
			// isLargerThanLength whether the input is over length.
			if (unit == AreaType.SquareMeter)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_meter), text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);
			else if (unit == AreaType.SquareFeet)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_feet), text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);
			else if (unit == AreaType.SquareYard)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.square_yard), text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);
			else if (unit == AreaType.Mu)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.mu), text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);
			else if (unit == AreaType.Hectare)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(Resources.GetString(Resource.String.hectare), text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);
			else if (unit == AreaType.Acre)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.acreFormat, text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);
			else if (unit == AreaType.USAcre)
				value = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.usAcreFormat, text, UnitDecimal.DecimalCount.Area, out isLargerThanLength, false);

			// An input reported as too long is rejected outright, and the caret is put back before
			// the suffix.
			if (isLargerThanLength)
			{
				// Restoring beforeText undoes the over-long edit, and that assignment runs
				// OnTextChanged again on the old text.
				Text = beforeText;
                // Measured after the restore, so the caret sits just before the suffix of the
                // restored text.
                SetSelection(Text.Length - unitLength);
			}
			else
			{
				// Cuts the value to DecimalCount.Area digits rather than rounding it.
				var tempText = BaseUnitMethods.FormatStringCut(value, UnitDecimal.DecimalCount.Area);

				// If cutting changed the value, the shortened text is written back. This fires
				// OnTextChanged again, and the second pass lands in the branches below.
				if (!ValueParseMethods.DoubleParse(tempText).Equals(value))
				{
					// For example, with a decimal count of 2, typing 12.345 cuts to 12.34; the
					// text is rewritten with the unit and the locale separator, and on the next
					// pass 12.34 parses equal to its cut form.
					if (unit == AreaType.SquareMeter)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_meter), tempText.Replace('.', decimalSeparator), false);
					else if (unit == AreaType.SquareFeet)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_feet), tempText.Replace('.', decimalSeparator), false);
					else if (unit == AreaType.SquareYard)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_yard), tempText.Replace('.', decimalSeparator), false);
					else if (unit == AreaType.Mu)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.mu), tempText.Replace('.', decimalSeparator), false);
					else if (unit == AreaType.Hectare)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.hectare), tempText.Replace('.', decimalSeparator), false);
					else if (unit == AreaType.Acre)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.acreFormat, tempText.Replace('.', decimalSeparator), false);
					else if (unit == AreaType.USAcre)
						Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.usAcreFormat, tempText.Replace('.', decimalSeparator), false);

                    // After that rewrite the caret goes before the suffix. On the pass that
                    // matches its cut form, assignFromMem is cleared if the setter caused it;
                    // otherwise the text is stored in areaText as the user's value.
                    SetSelection(Text.Length - unitLength);
				}
				else 
					if (assignFromMem) assignFromMem = false;
                else
                {
                    // A user edit becomes the new stored value, with '.' as its separator.
                    if (unit == AreaType.SquareMeter)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_meter), tempText, false);
                    else if (unit == AreaType.SquareFeet)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_feet), tempText, false);
                    else if (unit == AreaType.SquareYard)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.square_yard), tempText, false);
                    else if (unit == AreaType.Mu)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.mu), tempText, false);
                    else if (unit == AreaType.Hectare)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(Resources.GetString(Resource.String.hectare), tempText, false);
                    else if (unit == AreaType.Acre)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.acreFormat, tempText, false);
                    else if (unit == AreaType.USAcre)
                        areaText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.usAcreFormat, tempText, false);
                }
			}
		}
    }
}

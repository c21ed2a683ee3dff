/*
 * A TextView that shows an angle in a display unit taken from the layout's Unit attribute, and
 * converts between that display and degrees through AngleText. The constructor reads the locale's
 * decimal separator, then Initialize picks the unit and shows its empty format. The AngleText
 * setter converts degrees into the unit and assigns Text. That assignment runs OnTextChanged,
 * which rebuilds angleText from the shown text and may re-round the display. The getter converts
 * angleText back to degrees. Most failures are caught and ignored, leaving the unit's empty
 * format.
 */
using System;
using System.Globalization;

using Android.Content;
using Android.Content.Res;
using Android.Widget;
using Android.Util;

using Base.Droid.Methods;
using Base.Droid.Utils;

using Trimble.Ems.Units;
using Utils.Pcl.Methods;

using Java.Text;

namespace Base.Droid.CustomViews
{
	public class AngleTextView : TextView
	{
		private Context context;
		private AngleType unit;

		/// <summary>
		/// Swapped with '.' in both directions, so the view shows the locale's separator while
		/// angleText always holds '.'.
		/// </summary>
		protected char decimalSeparator;

		/// <summary>
		/// Mirror of the shown text with '.' decimals; the AngleText getter parses this, not Text.
		/// </summary>
		string angleText;

		protected AngleTextView(IntPtr javaRef, Android.Runtime.JniHandleOwnership transfer) : base(javaRef, transfer) { }

		public AngleTextView(Context context) : this(context, null) { }

		public AngleTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public AngleTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.context = context;

			var typedArrayRange = context.ObtainStyledAttributes(attrs, Resource.Styleable.Range);
			var typedArrayUnit = context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit);

			// Read from the resource configuration's locale, so text written by the setter uses
			// the same separator the user sees.
			decimalSeparator = ((DecimalFormat)NumberFormat.GetInstance(context.Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;

			Initialize(typedArrayRange, typedArrayUnit);
		}

		void Initialize(TypedArray typedArrayRange, TypedArray typedArrayUnit)
		{
			try
			{
				// The parse ignores case, so "gon" selects Gon; a missing or unknown value falls
				// back to UnitDecimal.Unit.Angle.
				if (!Enum.TryParse(typedArrayUnit.GetString(Resource.Styleable.Unit_angle), true, out unit))
					unit = UnitDecimal.Unit.Angle;

				// Any unit other than these four keeps the layout's own text; AngleText treats
				// that case as radians.
				if (unit == AngleType.DegreeMinuteSecond)
					Text = UnitSymbol.dmsFormat;
				else if (unit == AngleType.Degree)
					Text = UnitSymbol.dFormat;
				else if (unit == AngleType.Gon)
					Text = UnitSymbol.gFormat;
				else if (unit == AngleType.Mil)
					Text = UnitSymbol.milFormat;
			}
			catch (Exception ex)
			{
				// The exception is ignored, and the view keeps whatever text it already had.
				ex.ToString();
			}
		}

		protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
		{
			try
			{
				base.OnTextChanged(text, start, lengthBefore, lengthAfter);
				// Under a comma locale, "12,5" is stored as "12.5"; null text gives an empty
				// string.
				angleText = text?.ToString().Replace(decimalSeparator, '.') ?? string.Empty;

				// DMS text is never re-rounded here.
				if (unit != AngleType.DegreeMinuteSecond)
				{
					if (string.IsNullOrWhiteSpace(text.ToString()))
						return;

                    if (unit == AngleType.Degree)
                    {
                        // Round-trip check: the value is formatted to the angle decimal count and
                        // compared exactly. A difference rewrites Text, which re-enters this
                        // method with the shorter text; that text then compares equal, so the
                        // rewriting stops. With a count of 2, 12.3456 would be replaced by its
                        // two-decimal form.
                        double dvalue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.degree, text.ToString(), false);
                        var str = BaseUnitMethods.FormatString(dvalue, UnitDecimal.DecimalCount.Angle);
                        if (!ValueParseMethods.DoubleParse(str).Equals(dvalue))
                            Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.degree, str, false);
                    }
                    else if (unit == AngleType.Gon)
                    {
                        double dvalue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.gon, text.ToString(), false);
                        var str = BaseUnitMethods.FormatString(dvalue, UnitDecimal.DecimalCount.Angle);
                        if (!ValueParseMethods.DoubleParse(str).Equals(dvalue))
                            Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.gon, str, false);
                    }
                    else if (unit == AngleType.Mil)
                    {
                        double dvalue = BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.mil, text.ToString(), false);
                        var str = BaseUnitMethods.FormatString(dvalue, UnitDecimal.DecimalCount.Angle);
                        if (!ValueParseMethods.DoubleParse(str).Equals(dvalue))
                            Text = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.mil, str, false);
                    }
                    else
                    {
                        // No unit symbol in this case, so the whole text is parsed as a plain
                        // number.
                        double dvalue = ValueParseMethods.DoubleParse(text.ToString());
                        var str = BaseUnitMethods.FormatString(dvalue, UnitDecimal.DecimalCount.Angle);
                        if (!ValueParseMethods.DoubleParse(str).Equals(dvalue))
                            Text = str;
                    }
				}
			}
			catch (Exception e)
			{
				e.ToString();
			}
		}

		/// <summary>
		/// Always returns degrees as invariant-culture text, whatever the display unit. It reads
		/// angleText, which follows what the view currently shows.
		/// </summary>
		public string AngleText
		{
			// Unlike the setter, the getter is not wrapped in try, so a parse or conversion
			// exception reaches the caller.
			get
			{
				if (unit == AngleType.DegreeMinuteSecond)
					return BaseUnitMethods.DmsToDegree(angleText).ToString(CultureInfo.InvariantCulture);
				else if (unit == AngleType.Degree)
					return BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.degree, angleText, false).ToString(CultureInfo.InvariantCulture);
				else if (unit == AngleType.Gon)
					return UnitMethods.GonToDegree(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.gon, angleText, false)).ToString(CultureInfo.InvariantCulture);
				else if (unit == AngleType.Mil)
					return UnitMethods.MilToDegree(BaseUnitMethods.UnitValueWithUnitToUnitValue(UnitSymbol.mil, angleText, false)).ToString(CultureInfo.InvariantCulture);
				else
					return UnitMethods.RadianToDegree(ValueParseMethods.DoubleParse(angleText)).ToString(CultureInfo.InvariantCulture);
			}

			// The value is degrees as invariant text. Each branch builds angleText in the display
			// unit before Text is set.
			set
			{
				try
				{
					if (unit == AngleType.DegreeMinuteSecond)
					{
						// Null, whitespace or NaN resets the view to the unit's empty format and
						// returns before the separator swap.
						if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
						{
							angleText = UnitSymbol.dmsFormat;
							Text = angleText;
							return;
						}

						angleText = BaseUnitMethods.DegreeToDms(ValueParseMethods.DoubleParse(value));
					}
					else if (unit == AngleType.Degree)
					{
						if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
						{
							angleText = UnitSymbol.dFormat;
							Text = angleText;
							return;
						}

						angleText = BaseUnitMethods.UnitValueToUnitValueWithUnit(UnitSymbol.degree, BaseUnitMethods.FormatString(ValueParseMethods.DoubleParse(value), UnitDecimal.DecimalCount.Angle), false);
					}
					else if (unit == AngleType.Gon || unit == AngleType.Mil)
					{
						bool isGon = unit == AngleType.Gon;
						if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
						{
							angleText = isGon ? UnitSymbol.gFormat : UnitSymbol.milFormat;
							Text = angleText;
							return;
						}

                        double degrees = ValueParseMethods.DoubleParse(value);
                        // The degrees are converted to gon or mil first, then formatted to the
                        // angle decimal count, and the unit symbol is added last.
                        angleText = BaseUnitMethods.UnitValueToUnitValueWithUnit(isGon ? UnitSymbol.gon : UnitSymbol.mil, BaseUnitMethods.FormatString(isGon ? UnitMethods.DegreeToGon(degrees) : UnitMethods.DegreeToMil(degrees), UnitDecimal.DecimalCount.Angle), false);
					}
					else
					{
						if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
						{
							angleText = string.Empty;
							Text = angleText;
							return;
						}
						// Radians are written at full precision; the assignment to Text then lets
						// OnTextChanged round the display, and angleText follows that rounded
						// text.
						angleText = UnitMethods.DegreeToRadian(ValueParseMethods.DoubleParse(value)).ToString(CultureInfo.InvariantCulture);
					}

					// This assignment runs OnTextChanged, which overwrites angleText again from
					// the shown text.
					Text = angleText.Replace('.', decimalSeparator);

				}
				catch (Exception e)
				{
					// On any failure, the view falls back to the same empty format used for blank
					// input.
					if (unit == AngleType.DegreeMinuteSecond)
						angleText = UnitSymbol.dmsFormat;
					else if (unit == AngleType.Degree)
						angleText = UnitSymbol.dFormat;
					else if (unit == AngleType.Gon)
						angleText = UnitSymbol.gFormat;
					else if (unit == AngleType.Mil)
						angleText = UnitSymbol.milFormat;
					else
						angleText = string.Empty;

					// A failure while showing the fallback text is also ignored.
					try
					{
						Text = angleText;
					}
					catch(Exception ex)
					{
						ex.ToString();
					}

					e.ToString();
				}
			}
		}
	}
}

/*
 * Station field that holds a distance in meters, clamped to Min–Max. It shows the distance in
 * station notation (thousands, a plus sign, the remainder, then the unit) in meters, INTL feet or
 * US feet, as the Unit attribute selects. It is not focusable: a click opens a popup with a
 * RangeEditText prefilled in the display unit. The entry there is range-checked in that unit,
 * converted back to meters, stored through Station and reported through OnFinishAction.
 * DistanceText converts between the meter string and the shown text, and Add and Sub step Station
 * by Inteval.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Base.Droid.Methods;
using Base.Droid.Utils;

using Trimble.Ems.Units;

using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    public class StationEditText : EditText
    {
        #region 自宣告

        private Context context;
        /// <summary>
        /// Display unit from the Unit attribute, parsed case-insensitively with
        /// UnitDecimal.Unit.Length as fallback; its zero value is handled as meters.
        /// </summary>
        private Trimble.Ems.Units.DistanceType unit;

        protected char decimalSeparator;
        /// <summary>
        /// Step for Add and Sub; the Inteval setter ignores NaN and negative values.
        /// </summary>
        private double inteval;
        /// <summary>
        /// Current station in meters, only assigned by the Station setter, which clamps it to
        /// Min–Max.
        /// </summary>
        private double station;
        /// <summary>
        /// Shown text in station notation with unit and '.' separator; the DistanceText getter
        /// parses it back into meters.
        /// </summary>
        private string distanceText;
        #endregion
        protected StationEditText(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
        }
        #region Constructors

        public StationEditText(Context context)
            : this(context, null)
        {
        }

        public StationEditText(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        public StationEditText(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.context = context;
            var typedArrayRange = context.ObtainStyledAttributes(attrs, Resource.Styleable.Range);
            var typedArrayUnit = context.ObtainStyledAttributes(attrs, Resource.Styleable.Unit);
            decimalSeparator = ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(context.Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;
            if (!Enum.TryParse<Trimble.Ems.Units.DistanceType>(typedArrayUnit.GetString(Resource.Styleable.Unit_length), true, out unit))
            {
                unit = UnitDecimal.Unit.Length;
            }
            Initialize(typedArrayRange, typedArrayUnit);
            // Runs after Initialize so 0 is clamped into the configured range; for example, Min
            // 500 gives a start station of 500.
            Station = 0;
            Click += StationEditText_Click;
            // With focus off the keyboard does not open here; values are typed in the click popup
            // instead.
            Focusable = false;

        }

        #endregion

        /// <summary>
        /// Raised with the new station in meters after a popup entry passes the checks; rejected
        /// entries raise nothing.
        /// </summary>
        public event Action<double> OnFinishAction;

        private void StationEditText_Click(object sender, EventArgs e)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            var editText = (RangeEditText)inflater.Inflate(Resource.Layout.value_range_edit_text, null);
            // Prefills the popup with the station converted from meters to the display unit, in
            // '.' notation.
            editText.RangeText = (this.unit == Trimble.Ems.Units.DistanceType.INTL ? UnitMethods.MeterToFeet(this.Station) : this.unit == Trimble.Ems.Units.DistanceType.US ? UnitMethods.MeterToFeetUS(this.Station) : this.Station).ToString(CultureInfo.InvariantCulture);

            BasePopupMethods.AlertCustomView(this.context, Resource.String.input_hint, editText, () =>
            {
                BaseMiscMethods.HideKeyboard(this.context, editText.WindowToken);
                //判斷值為數字且非NaN
                var num = 0.0;
                // Only a parseable, non-NaN number is considered; anything else leaves Station
                // unchanged.
                if (editText.RangeText.DoubleTryParse(out num) && !Double.IsNaN(num))
                {
                    // Meters need no conversion: the entry is checked against Min and Max and
                    // stored as typed.
                    if (this.unit == 0)
                    {
                        if (BaseValidateMethods.IsInRange(context, num, this.Min, this.Max, "", true, true))
                        {
                            Station = num;
                            if (OnFinishAction != null)
                            {
                                OnFinishAction(Station);
                            }
                        }
                    }
                    else if (this.unit == Trimble.Ems.Units.DistanceType.INTL)
                    {
                        // Min and Max are meters, so for feet they are converted before checking
                        // the entry, and the accepted value is converted back to meters before
                        // storing.
                        if (BaseValidateMethods.IsInRange(context, num, UnitMethods.MeterToFeet(this.Min), UnitMethods.MeterToFeet(this.Max), "", true, true))
                        {
                            Station = UnitMethods.FeetToMeter(num);
                            if (OnFinishAction != null)
                            {
                                OnFinishAction(Station);
                            }
                        }
                    }
                    else if (this.unit == Trimble.Ems.Units.DistanceType.US)
                    {
                        if (BaseValidateMethods.IsInRange(context, num, UnitMethods.MeterToFeetUS(this.Min), UnitMethods.MeterToFeetUS(this.Max), "", true, true))
                        {
                            Station = UnitMethods.FeetUSToMeter(num);
                            if (OnFinishAction != null)
                            {
                                OnFinishAction(Station);
                            }
                        }
                    }

                }
                // The inflated edit text is disposed here and in the other callback passed below,
                // so the popup's view is released on either path.
                BaseDisposeMethods.DisposeView(editText);
                return true;
            }, null, 0, (object sc, EventArgs ec) =>
            {
                BaseDisposeMethods.DisposeView(editText);
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

        }

        #region 自定義
        private void Initialize(TypedArray typedArrayRange, TypedArray typedArrayUnit)
        {
            try
            {
                // Wide defaults apply when a Range attribute is missing or not numeric; each bound
                // is overridden on its own.
                Min = -100000000000;
                Max = 100000000000;
                var min = 0.0;
                if (typedArrayRange.GetString(Resource.Styleable.Range_min).DoubleTryParse(out min))
                {
                    Min = min;
                }
                var max = 0.0;
                if (typedArrayRange.GetString(Resource.Styleable.Range_max).DoubleTryParse(out max))
                {
                    Max = max;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Bounds in meters; Station clamps to them and the popup converts them to the display unit
        /// before checking input.
        /// </summary>
        public double Min { get; set; }
        public double Max { get; set; }


        /// <summary>
        /// Splits a value into thousands and remainder after taking the sign off, so the floor
        /// works on the magnitude. With 2 distance decimals, 12345.678 gives "12+345.68" and -7.5
        /// gives "-0+007.50".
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
        /// Inverse of DoubleToStationFormat: "-1+500.25" gives -(1*1000 + 500.25) = -1500.25. Text
        /// without '+' throws, which is why the DistanceText getter checks for '+' first.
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
        /// Returns the text before the first occurrence of the unit; the unit must be present,
        /// since IndexOf returns -1 otherwise and Substring throws.
        /// </summary>
        private string StationWithoutUnit(string text, string unit)
        {
            return text.Substring(0, text.IndexOf(unit));
        }
        #endregion

        public double Inteval
        {
            get
            {
                return inteval;
            }
            set
            {
                if (!Double.IsNaN(value) && value >= 0)
                {
                    inteval = value;
                }
            }
        }

        public double Station
        {
            get
            {
                return station;
            }
            set
            {
                // NaN is ignored; any other value is clamped, so 1500 with Max 1000 stores 1000,
                // and the display is refreshed through DistanceText.
                if (Double.IsNaN(value))
                {
                    return;
                }
                station = Math.Max(Min, value);
                station = Math.Min(Max, station);
                DistanceText = station.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The Station setter clamps each step, so repeated Add stops at Max and repeated Sub at
        /// Min.
        /// </summary>
        public void Add()
        {
            Station += Inteval;
        }

        public void Sub()
        {
            Station -= Inteval;
        }


        public string DistanceText
        {
            get
            {
                // Before a station has been formatted the text has no '+', so for the three known
                // units an empty string is returned instead of parsing.
                if ((distanceText == null || !distanceText.Contains("+")) && (this.unit == 0 || this.unit == Trimble.Ems.Units.DistanceType.INTL || this.unit == Trimble.Ems.Units.DistanceType.US))
                {
                    return string.Empty;
                }
                // The unit suffix is stripped, the station parsed and feet converted back, so each
                // known unit yields meters as an invariant string.
                if (this.unit == 0)
                {
                    return StationFormatToDouble(StationWithoutUnit(distanceText, context.Resources.GetString(Resource.String.meter))).ToString(CultureInfo.InvariantCulture);
                }
                else if (this.unit == Trimble.Ems.Units.DistanceType.INTL)
                {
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
                    // Expects meters as an invariant-culture string, as the Station setter passes;
                    // blank or NaN shows the unit's empty format.
                    if (this.unit == 0)
                    {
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
                    // Only the shown text uses the locale separator; distanceText keeps '.' so the
                    // getter can parse it.
                    Text = distanceText.Replace('.', this.decimalSeparator);
                }
                catch (Exception ex)
                {
                    // Any failure resets to the unit's empty format, or to the raw value for other
                    // units; the inner try stops a second failure from escaping.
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

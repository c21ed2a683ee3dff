using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Widget;
using Base.Droid.CustomViews;
using Base.Droid.FormEntity;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Units;
using Utils.Pcl;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Rules of Base.Droid that the value fields rest on: angle and unit text, decimal cutting,
    /// naming in a series and the input checks. The stand-in device and DEVICE_DIR are one per
    /// process (one UI thread, one resource table), so the tests that use them in this process share
    /// one collection and run one at a time; the job tests start the app in processes of their own.
    /// </summary>
    [Collection("Device")]
    public class BaseDroidTests
    {
        [Fact]
        public void DegreesFormatAsDmsAndParseBack()
        {
            // 10.51° is 10° plus 0.51 × 60 = 30.6', which is 30' plus 0.6 × 60 = 36". The degrees
            // are padded to three digits and the seconds carry six decimals. For -0.5 the sign
            // goes before the padded zero degrees.
            Assert.Equal("010°30'36.000000\"", BaseUnitMethods.DegreeToDms(10.51));
            Assert.Equal("-000°30'00.000000\"", BaseUnitMethods.DegreeToDms(-0.5));
            // Parsing back gives the exact decimal 10 + 30/60 + 36/3600 = 10.51. Text that is not
            // an angle is expected to give 0 rather than an exception.
            Assert.Equal(10.51m, BaseUnitMethods.DmsToDegree("10°30'36\""));
            Assert.Equal(-0.5m, BaseUnitMethods.DmsToDegree("-0°30'0\""));
            Assert.Equal(0m, BaseUnitMethods.DmsToDegree("not an angle"));
        }

        [Fact]
        public void UnitTextParsesAndFormats()
        {
            // The unit suffix must match the receiver. A "%" value with the flag set is divided by
            // 100 (50% gives 0.5), and "ft" against "m" gives NaN.
            Assert.Equal(12.5, "m".UnitValueWithUnitToUnitValue("12.5m"));
            Assert.Equal(0.5, "%".UnitValueWithUnitToUnitValue("50%", true));
            Assert.True(double.IsNaN("m".UnitValueWithUnitToUnitValue("12.5ft")));
            Assert.Equal("50%", "%".UnitValueToUnitValueWithUnit(0.5, true));
            Assert.Equal("1.25m", "m".UnitValueToUnitValueWithUnit("1.25"));

            bool zeroEndChanged;
            // Both texts parse to 1.23 with two decimals. The out flag is expected true for
            // "1.230m", whose third decimal is a zero beyond the two allowed, and false for
            // "1.23m", which already fits.
            Assert.Equal(1.23, "m".UnitValueWithUnitToUnitValue("1.230m", 2, out zeroEndChanged));
            Assert.True(zeroEndChanged);
            Assert.Equal(1.23, "m".UnitValueWithUnitToUnitValue("1.23m", 2, out zeroEndChanged));
            Assert.False(zeroEndChanged);
        }

        [Fact]
        public void UnitFormatAcceptsNumbersBeforeTheUnitOnly()
        {
            bool minusOnly;
            // A lone minus before the unit is accepted and reported through minusOnly, and so is
            // the bare unit. A minus after a digit, or a second decimal point, makes the text
            // invalid.
            Assert.True(BaseUnitMethods.IsUnitFormat("m", "12.5m", out minusOnly));
            Assert.False(minusOnly);
            Assert.True(BaseUnitMethods.IsUnitFormat("m", "-m", out minusOnly));
            Assert.True(minusOnly);
            Assert.True(BaseUnitMethods.IsUnitFormat("m", "m"));
            Assert.False(BaseUnitMethods.IsUnitFormat("m", "1-m", out minusOnly));
            Assert.False(BaseUnitMethods.IsUnitFormat("m", "1.2.3m"));
        }

        [Fact]
        public void DecimalsAreCutOrRounded()
        {
            // FormatStringCut drops the extra digits toward zero, so -1.239 gives -1.23, not
            // -1.24. FormatString rounds, giving 1.24.
            Assert.Equal("1.23", BaseUnitMethods.FormatStringCut(1.239, 2));
            Assert.Equal("-1.23", BaseUnitMethods.FormatStringCut(-1.239, 2));
            Assert.Equal("1.24", BaseUnitMethods.FormatString(1.239, 2));
            // At two decimals, 1.5E-07 would show as 0.00, so the expected text switches to
            // exponent form, with two decimals in the mantissa.
            Assert.Equal("1.50E-07", BaseUnitMethods.FormatString(1.5E-07, 2));
        }

        [Fact]
        public void AnglesWrapIntoTheRange()
        {
            // The results are compared to nine decimals because they come out of floating-point
            // arithmetic. For example, 370 with a period of 360 wraps to 10.
            Assert.Equal(90.0, (-90.0).TransAngle(360, 180), 9);
            Assert.Equal(10.0, 370.0.TransAngle(360), 9);
        }

        [Fact]
        public void NamesInASeriesCount()
        {
            // NextNameWithNumber appends 1 when the name ends in no digit and carries 9 over into
            // 10. NextName carries letters from z to a, so "az" gives "ba". When every letter
            // carries, the expected result is "1aa".
            Assert.Equal("Pt1", "Pt".NextNameWithNumber());
            Assert.Equal("Pt10", "Pt9".NextNameWithNumber());
            Assert.Equal("A10", BaseTextMethods.NextName("A9"));
            Assert.Equal("ba", BaseTextMethods.NextName("az"));
            Assert.Equal("1aa", BaseTextMethods.NextName("zz"));
            Assert.Equal("Pt-1", BaseTextMethods.NextName("Pt-"));
            // The name and MAC are joined by a newline, and the two getters split the full name
            // back at it.
            Assert.Equal("R8\n00:11:22", "R8".CombineNameMac("00:11:22"));
            Assert.Equal("00:11:22", "R8\n00:11:22".GetMacByFullName());
            Assert.Equal("R8", "R8\n00:11:22".GetNameByFullName());
        }

        [Fact]
        public void InputChecks()
        {
            // The literal text "NaN" and whitespace both count as empty input, while "0" counts as
            // a value.
            Assert.True("NaN".IsNullWhiteSpaceOrNaN());
            Assert.True(" ".IsNullWhiteSpaceOrNaN());
            Assert.False("0".IsNullWhiteSpaceOrNaN());

            // The bounds are given high then low (1, -1) and still contain -0.5. The endpoint 1
            // counts by default and stops counting when the last argument is false.
            Assert.True(BaseValidateMethods.IsBetween(-0.5, 1, -1));
            Assert.False(BaseValidateMethods.IsBetween(-0.5, 1, 0));
            Assert.True(BaseValidateMethods.IsBetween(1, 1, -1));
            Assert.False(BaseValidateMethods.IsBetween(1, 1, -1, null, null, false));

            Assert.True(BaseValidateMethods.IsStringExist(new List<string> { "a", "b" }, "b"));
            Assert.Equal(1, new List<string> { "a", "b" }.GetConstIndex("b"));
            // A missing string gives int.MaxValue rather than -1.
            Assert.Equal(int.MaxValue, new List<string> { "a", "b" }.GetConstIndex("c"));
        }

        [Fact]
        public void SizesScaleWithTheDisplayLevel()
        {
            // The same base size of 7 maps to 3 at Low, to a stroke of 10 at Large and to a length
            // of 14 at XLarge, and stays 7 at Mdpi.
            Assert.Equal(3, DisplayLevel.Low.GetFontSizeByDisplayLevel(7));
            Assert.Equal(10, DisplayLevel.Large.GetLineStrokeByDisplayLevel(7));
            Assert.Equal(14f, DisplayLevel.XLarge.GetLineLengthByDisplayLevel(7f));
            Assert.Equal(7f, DisplayLevel.Mdpi.GetLineLengthByDisplayLevel(7f));
        }
    }

    /// <summary>
    /// The value fields on the stand-in device: they show values in the current unit and keep
    /// meters and degrees behind.
    /// </summary>
    [Collection("Device")]
    public class BaseDroidViewTests
    {
        [Fact]
        public void FieldsFormatAndParseInTheCurrentUnits()
        {
            // These are process-wide settings read by every field, so they are saved here and
            // restored in the finally block.
            Unit unit = UnitDecimal.Unit;
            DecimalCount decimalCount = UnitDecimal.DecimalCount;
            try
            {
                UnitDecimal.Unit = new Unit { Length = DistanceType.Foot, Angle = AngleType.Dms, Area = AreaType.Hectare };
                UnitDecimal.DecimalCount = new DecimalCount { Distance = 3, Angle = 4, Area = 3 };
                Context context = new Application();

                // DistanceText holds meters. 1 m is 1 / 0.3048 = 3.28084 ft, shown with three
                // decimals as 3.281ft. Typing 10ft stores 10 × 0.3048 = 3.048 m.
                var distance = new DistanceEditText(context);
                distance.DistanceText = "1";
                Assert.Equal("3.281ft", distance.Text);
                distance.Text = "10ft";
                Assert.Equal(3.048, double.Parse(distance.DistanceText, CultureInfo.InvariantCulture), 9);
                distance.Text = "1x0ft";
                Assert.Equal("10ft", distance.Text);

                var angle = new AngleEditText(context);
                // The angle field shows DMS with six decimals of seconds, whatever the angle
                // decimal count of 4 says.
                angle.AngleText = "10.51";
                Assert.Equal("010°30'36.000000\"", angle.Text);

                var area = new AreaTextView(context);
                // 12345 m² is 1.2345 ha, and with three area decimals the field shows 1.234.
                area.AreaText = "12345";
                Assert.Equal("1.234ha", area.Text);

                // With the range 0 to 10, 11 is rejected and the upper bound 10 itself is
                // accepted.
                Assert.False(BaseValidateMethods.IsInRange(context, "11", 0.0, 10.0));
                Assert.True(BaseValidateMethods.IsInRange(context, "10", 0.0, 10.0));
            }
            finally
            {
                UnitDecimal.Unit = unit;
                UnitDecimal.DecimalCount = decimalCount;
            }
        }

        [Fact]
        public void DataListSelectsOneRadioRow()
        {
            Context context = new Application();
            var list = new DataListView(context);
            list.Initialize(context.Resources);
            var rows = new List<IDataListRow>();
            foreach (string name in new[] { "Chinese", "English" })
            {
                DataListRowEntity row = BaseListMethods.InitRow();
                row.Control = new RadioButton(context) { Text = name };
                rows.Add(row);
            }
            list.SetRows(rows);
            int changes = 0;
            list.ItemSelectValueChanged += (sender, e) => changes++;

            // Clicking row 0 and then row 1 fires two change events, but only one row stays
            // selected. Row 1 is checked and row 0 is cleared, which is single selection.
            list.PerformItemClick(null, 0, 0);
            list.PerformItemClick(null, 1, 1);

            Assert.Equal(2, changes);
            Assert.Equal(1, list.SelectedDataCount);
            Assert.Same(rows[1], list.SelectedDataList[0]);
            Assert.True(((RadioButton)rows[1].Control).Checked);
            Assert.False(((RadioButton)rows[0].Control).Checked);
        }

        [Fact]
        public void StationPopupKeepsAFeetStationThatIsConfirmedUnchanged()
        {
            Unit unit = UnitDecimal.Unit;
            DecimalCount decimalCount = UnitDecimal.DecimalCount;
            try
            {
                UnitDecimal.Unit = new Unit { Length = DistanceType.Foot, Angle = AngleType.Dms, Area = AreaType.Hectare };
                UnitDecimal.DecimalCount = new DecimalCount { Distance = 3, Angle = 4, Area = 3 };
                Context context = new Application();
                var station = new StationEditText(context);
                // 100 m is 328.0839895 ft, shown as 328.084. Parsing that text back would give
                // 100.0000032 m, which fails a six-decimal comparison, so confirming the popup
                // unchanged must keep the stored meters.
                station.Station = 100;

                station.PerformClick();
                Dialog popup = Android.App.Device.TopDialog;
                popup.FindViewById<Button>(Base.Droid.Resource.Id.alert_dialog_custom_view_ok).PerformClick();

                Assert.Equal(100, station.Station, 6);
            }
            finally
            {
                UnitDecimal.Unit = unit;
                UnitDecimal.DecimalCount = decimalCount;
            }
        }

        [Fact]
        public void DistanceViewReturnsTheShownText()
        {
            Unit unit = UnitDecimal.Unit;
            DecimalCount decimalCount = UnitDecimal.DecimalCount;
            // The context is created before the try block so that its locale can be restored in
            // the finally block.
            Context context = new Application();
            Java.Util.Locale locale = context.Resources.Configuration.Locale;
            try
            {
                UnitDecimal.Unit = new Unit { Length = DistanceType.Meter, Angle = AngleType.Dms, Area = AreaType.Hectare };
                UnitDecimal.DecimalCount = new DecimalCount { Distance = 3, Angle = 4, Area = 3 };
                var distance = new DistanceTextView(context);
                distance.DistanceText = "1";
                // Setting the shown text replaces the earlier value, so DistanceText follows
                // "2.5m" and not the "1" set before it.
                distance.Text = "2.5m";
                Assert.Equal("2.5", distance.DistanceText);

                // Under a German locale the shown text uses a decimal comma, while DistanceText
                // keeps the invariant "1".
                context.Resources.Configuration.Locale = new Java.Util.Locale("de", "DE");
                var commaDistance = new DistanceTextView(context);
                commaDistance.DistanceText = "1";
                Assert.Equal("1,000m", commaDistance.Text);
                Assert.Equal("1", commaDistance.DistanceText);
            }
            finally
            {
                context.Resources.Configuration.Locale = locale;
                UnitDecimal.Unit = unit;
                UnitDecimal.DecimalCount = decimalCount;
            }
        }
    }
}

/*
 * Converts angles between decimal degrees and degree-minute-second text built with UnitSymbol
 * marks. It also splits a number from its unit suffix and joins them back, with optional percent
 * scaling. It checks whether typed text is a number followed by the unit, and formats doubles to a
 * fixed or truncated number of decimals. All the formatting here uses the invariant culture except
 * the double-plus-unit concatenation.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Base.Droid.Utils;
using Utils.Pcl.Methods;

namespace Base.Droid.Methods
{
    public static class BaseUnitMethods
    {
        public static decimal DmsToDegree(string value)
        {
            try
            {
                // Each part is the text between two marks, starting one character past the earlier
                // mark. Any parse or position failure returns 0, so a result of 0 can also mean
                // the input was invalid.
                decimal a = Convert.ToDecimal(value.Substring(0, value.IndexOf(UnitSymbol.degree)), CultureInfo.InvariantCulture);
                decimal b = Convert.ToDecimal(value.Substring(value.IndexOf(UnitSymbol.degree) + 1, value.IndexOf(UnitSymbol.minute) - value.IndexOf(UnitSymbol.degree) - 1), CultureInfo.InvariantCulture);
                decimal c = Convert.ToDecimal(value.Substring(value.IndexOf(UnitSymbol.minute) + 1, value.IndexOf(UnitSymbol.second) - value.IndexOf(UnitSymbol.minute) - 1), CultureInfo.InvariantCulture);
                // The sign sits on the degree part only, so a leading "-" makes minutes and
                // seconds subtract as well. Example: degrees -12, minutes 30 and seconds 36 give
                // -12 - 0.5 - 0.01 = -12.51. This also covers "-0" degrees, where a is 0.
                if (value.StartsWith("-"))
                {
                    return a - b / 60 - c / 3600;
                }
                else
                {
                    return a + b / 60 + c / 3600;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return 0;
            }
        }

        public static string DegreeToDms(double value) //以度为单位，前面0不能省略
        {
            // Each cast truncates toward zero, so every part takes the sign of value. Example:
            // -12.51 gives d = -12, temp = -30.6, m = -30 and s = -36.
            int d = (int)value;
            decimal temp = (Convert.ToDecimal(value, CultureInfo.InvariantCulture) - d) * 60;
            int m = (int)temp;
            decimal s = (temp - m) * 60;
            string ds = d.ToString("D3", CultureInfo.InvariantCulture);
            string ms = m.ToString("D2", CultureInfo.InvariantCulture);
            // Seconds are rounded to 9 decimals and formatted with two integer digits. Dropping
            // the last 3 characters leaves 6 decimals, so 36 becomes "36.000000".
            string ss = string.Format(CultureInfo.InvariantCulture, "{0:00.000000000}", Math.Round(s * 1000000000, MidpointRounding.AwayFromZero) / 1000000000);
            ss = ss.Substring(0, ss.Length - 3);
            // All three parts are checked because d can be 0 while the value is negative: -0.5
            // gives d = 0 and m = -30. One "-" is put in front and the signs inside the parts are
            // trimmed.
            if (d.CompareTo(0) < 0 || m.CompareTo(0) < 0 || s.CompareTo(0) < 0)
            {
                return "-" + ds.TrimStart('-') + UnitSymbol.degree + ms.TrimStart('-') + UnitSymbol.minute + ss.TrimStart('-') + UnitSymbol.second;
            }
            else
            {
                return ds + UnitSymbol.degree + ms.TrimStart('-') + UnitSymbol.minute + ss.TrimStart('-') + UnitSymbol.second;
            }
        }

        public static double UnitValueWithUnitToUnitValue(this string unit, string value, bool isPercent = false)
        {
            try
            {
                double doubleValue;
                // The number is the text before the first occurrence of unit. If unit is missing,
                // Substring throws and the result is NaN. With isPercent, "12.5%" gives 0.125.
                if (ValueParseMethods.DoubleTryParse(value.Substring(0, value.IndexOf(unit)), out doubleValue))
                {
                    return isPercent ? doubleValue / 100.0 : doubleValue;
                }
                else
                {
                    return double.NaN;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return double.NaN;
            }
        }

        public static double UnitValueWithUnitToUnitValue(this string unit, string value, int decimalCount, out bool zeroEndChanged, bool isPercent = false)
        {
            try
            {
                var valueWithoutUnit = value.Substring(0, value.IndexOf(unit));
                // True when the number has more decimals than decimalCount and ends in 0. Example:
                // "1.250" with a decimalCount of 2 has 3 decimals, so the flag is true. It is set
                // before parsing, so it keeps its value even when parsing fails.
                zeroEndChanged = valueWithoutUnit.Contains(".") && valueWithoutUnit.EndsWith("0") && valueWithoutUnit.Length - 1 - valueWithoutUnit.IndexOf('.') > decimalCount;
                double doubleValue;
                if (ValueParseMethods.DoubleTryParse(valueWithoutUnit, out doubleValue))
                {
                    return isPercent ? doubleValue / 100.0 : doubleValue;
                }
                else
                {
                    return double.NaN;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                zeroEndChanged = false;
                return double.NaN;
            }
        }

        public static string UnitValueToUnitValueWithUnit(this string unit, double value, bool isPercent = false)
        {
            // The concatenation turns the double into text with the current culture. With
            // isPercent, 0.125 becomes "12.5" plus unit.
            return (isPercent ? value * 100.00 : value) + unit;
        }

        public static string UnitValueToUnitValueWithUnit(this string unit, string value, bool isPercent = false)
        {
            // Without isPercent, the text is not parsed, only suffixed.
            return (isPercent ? ValueParseMethods.DoubleParse(value) * 100.0 + unit : value + unit);
        }

        /// <param name="value">角度</param>
        /// <param name="modRange">范围</param>
        /// <param name="range">参照最小值</param>
        /// <returns>角度差值</returns>
        public static double TransAngle(this double value, double modRange, double range = 0.0)
        {
            // range is subtracted after ModPositive, so range shifts the result and is not itself
            // reduced by modRange.
            return Trimble.Ems.Cross.Mathematic.MathTool.ModPositive(value, modRange) - range;
        }

        public static bool IsUnitFormat(string unitStr, string text, out bool minusOnly, bool positiveOnly = false)
        {
            // A bare unit counts as valid, and a lone "-" before the unit counts as valid with
            // minusOnly set. A number that ends in "-" before the unit, such as "5-m", is
            // rejected. Anything else is valid when the text before the unit parses, for example
            // "12.5m".
            if (IsRegMatch(unitStr, text, positiveOnly))
            {
                if (text == unitStr)
                {
                    minusOnly = false;
                    return true;
                }
                else if (text == "-" + unitStr)
                {
                    minusOnly = true;
                    return true;
                }
                else if (text.EndsWith("-" + unitStr))
                {
                    minusOnly = false;
                    return false;
                }
                else
                {
                    var doubleStr = text.Substring(0, text.Length - unitStr.Length);
                    minusOnly = false;
                    double tryDouble;
                    return ValueParseMethods.DoubleTryParse(doubleStr, out tryDouble);
                }
            }
            else
            {
                minusOnly = false;
                return false;
            }
        }

        public static bool IsUnitFormat(string unitStr, string text, bool positiveOnly = false)
        {
            if (IsRegMatch(unitStr, text, positiveOnly))
            {
                if(text == unitStr)
                {
                    return true;
                }

                // The unit's length is cut off the end of the text, so a unit that matched in a
                // different case under IgnoreCase is removed too.
                var doubleStr = text.Substring(0, text.Length - unitStr.Length);
                double tryDouble;
                return ValueParseMethods.DoubleTryParse(doubleStr, out tryDouble);
            }
            else
            {
                return false;
            }


        }

        private static bool IsRegMatch(string unitStr, string text, bool positiveOnly = false)
        {
            // The unescaped "." matches any character, and when positiveOnly is true the match is
            // anchored at the start and may not begin with "-", so the final DoubleTryParse is what
            // actually rejects bad text. unitStr is inserted raw, so regex metacharacters in it act
            // as pattern syntax.
            string pattern = string.Format(@"{0}", @"\d*.?\d*(E-)?(E\+)?(e-)?(e\+)?\d*" + unitStr + "$");
            if (!positiveOnly)
            {
                pattern = string.Format(@"{0}", @"^-?" + pattern);
            }
            else
            {
                pattern = string.Format(@"{0}", @"^(?!-)" + pattern);
            }
            // IgnoreCase applies to the unit as well as the exponent groups, so "5M" matches for
            // the unit "m".
            Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
            return reg.IsMatch(text);
        }

        public static string FormatStringCut(string inputValue, int decimalCount)
        {
            return FormatStringCut(ValueParseMethods.DoubleParse(inputValue), decimalCount);
        }

        public static string FormatStringCut(double inputValue, int decimalCount)
        {
            if (double.IsNaN(inputValue))
            {
                return double.NaN.ToString(CultureInfo.InvariantCulture);
            }
            decimal multip = Convert.ToDecimal(Math.Pow(10, decimalCount), CultureInfo.InvariantCulture);
            // Truncates toward zero through decimal arithmetic. Example: 1.239 with 2 decimals
            // gives 123.9, then 123, then "1.23". The trip back through double drops trailing
            // zeros, so 1.20 becomes "1.2". Infinite values make Convert.ToDecimal throw
            // OverflowException.
            return Convert.ToDouble(Math.Truncate(Convert.ToDecimal(inputValue) * multip) / multip, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public static string FormatString(string inputValue, int decimalCount)
        {
            return FormatString(ValueParseMethods.DoubleParse(inputValue), decimalCount);
        }

        public static string FormatString(double inputValue, int decimalCount)
        {
            string valueStr = inputValue.ToString(CultureInfo.InvariantCulture);
            // When the invariant text is in exponent form, only the mantissa is rounded to
            // decimalCount and the exponent is appended again. Example: 1.5E-07 with 2 decimals
            // gives "1.50E-07".
            if (valueStr.Contains("E") || valueStr.Contains("e"))
            {
                if (valueStr.Contains("E"))
                {
                    return ValueParseMethods.DoubleParse(valueStr.Substring(0, valueStr.IndexOf("E"))).ToString("F" + decimalCount, CultureInfo.InvariantCulture) + valueStr.Substring(valueStr.IndexOf("E"));
                }
                else
                {
                    return ValueParseMethods.DoubleParse(valueStr.Substring(0, valueStr.IndexOf("e"))).ToString("F" + decimalCount, CultureInfo.InvariantCulture) + valueStr.Substring(valueStr.IndexOf("e"));
                }
            }
            else
            {
                // The F format rounds and pads with zeros, so 1.2 with 3 decimals gives "1.200".
                return inputValue.ToString("F" + decimalCount, CultureInfo.InvariantCulture);
            }
        }
    }
}

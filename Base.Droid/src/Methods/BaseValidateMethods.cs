/*
 * Validates user input for numeric ranges, string length, file names, IPv4 text, emptiness and
 * duplicates, and on a failed check shows a localized message from a resource template through
 * BasePopupMethods. Every range check compares the value against bounds whose two ends can each be
 * inclusive or exclusive, using the private IsLargerThan/IsLessThan pairs for int, double and
 * decimal. Every range failure ends in the string-based ShowOutOfRange, which fills the template's
 * placeholders. The range, length, file-name and IP checks return true on a pass. The emptiness,
 * duplicate and IsValidateFileName checks return true when the problem is found, and they show
 * their message in that case. IsBetween, IsStringExist, IsNullWhiteSpaceOrNaN and IsChineseLang
 * only return a result and show nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Widget;
using Java.Util;
using Base.Droid.Utils;
using Utils.Pcl.Methods;

namespace Base.Droid.Methods
{
    public static class BaseValidateMethods
    {
        /// <summary>
        /// Parses the text with ValueParseMethods.DoubleTryParse. When parsing fails, the raw text
        /// goes into the out-of-range message and the result stays false, so unparsable input is
        /// reported as out of range rather than as malformed.
        /// </summary>
        public static bool IsInRange(
            Context context,
            string input,
            double min,
            double max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            bool success = false;

            double inputValue = 0;
            if (ValueParseMethods.DoubleTryParse(input, out inputValue))
            {
                // Both ends must pass. For example, "5" with min 0, max 5 and isMaxClosed false
                // fails because 5 < 5 is false, and the message shows the range as [0, 5).
                success = IsLargerThan(inputValue, min, isMinClosed) && IsLessThan(inputValue, max, isMaxClosed);
                
                if (!success)
                {
                    ShowOutOfRange(context, inputValue, min, max, name , isMinClosed, isMaxClosed);
                }
            }
            else
            {
                ShowOutOfRange(context, input, min, max, name, isMinClosed, isMaxClosed);
            }
            return success;
        }

        public static bool IsInRange(
            Context context,
            double inputValue,
            double min,
            double max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            // NaN passes with no message, which the string overload does not do for unparsable
            // text. Without this early return NaN would fail the lower check, because
            // double.CompareTo ranks NaN below every number.
            if (double.IsNaN(inputValue))
                return true;

            bool success = IsLargerThan(inputValue, min, isMinClosed) && IsLessThan(inputValue, max, isMaxClosed);

            if (!success)
            {
                ShowOutOfRange(context, inputValue, min, max, name , isMinClosed, isMaxClosed);
            }
            return success;
        }

        public static bool IsInRange(
            Context context,
            decimal inputValue,
            double min,
            double max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            // The bounds arrive as double but the value is decimal, and an explicit
            // double-to-decimal cast throws OverflowException outside decimal's range (about
            // ±7.9e28). A bound at or beyond that edge, such as double.MinValue used as "no
            // minimum", is therefore replaced by decimal.MinValue.
            decimal minBounding;
            if (IsLessThan(min, (double) decimal.MinValue))
                minBounding = decimal.MinValue;
            else
                minBounding = (decimal) min;

            decimal maxBounding;
            // The upper bound is clamped the same way: max = double.MaxValue becomes
            // decimal.MaxValue, so every decimal passes that end.
            if (IsLargerThan(max, (double) decimal.MaxValue))
                maxBounding = decimal.MaxValue;
            else
                maxBounding = (decimal) max;

            bool success = IsLargerThan(inputValue, minBounding, isMinClosed) && 
                IsLessThan(inputValue, maxBounding, isMaxClosed);

            if (!success)
            {
                // The message shows the caller's original double bounds, not the clamped decimal
                // ones.
                ShowOutOfRange(context, inputValue, min, max, name, isMinClosed, isMaxClosed);
            }
            return success;
        }

        public static bool IsInRange(
            Context context,
            string input,
            int min,
            int max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            bool success = false;

            int inputValue = 0;
            // The integer variant behaves like the double string overload: when parsing fails, the
            // raw text is shown and the result is false.
            if (ValueParseMethods.IntTryParse(input, out inputValue))
            {
                success = IsLargerThan(inputValue, min, isMinClosed) && IsLessThan(inputValue, max, isMaxClosed);
                
                if (!success)
                {
                    // The int is widened to double only for the message, and the int bounds widen
                    // implicitly into ShowOutOfRange's double parameters.
                    ShowOutOfRange(context, (double) inputValue, min, max, name, isMinClosed, isMaxClosed);
                }
            }
            else
            {
                ShowOutOfRange(context, input, min, max, name, isMinClosed, isMaxClosed);
            }
            return success;
        }

        public static bool IsInRange(
            Context context,
            int inputValue,
            int min,
            int max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            bool success = IsLargerThan(inputValue, min, isMinClosed) && IsLessThan(inputValue, max, isMaxClosed);

            if (!success)
            {
                ShowOutOfRange(context, (double) inputValue, min, max, name, isMinClosed, isMaxClosed);
            }
            return success;
        }

        /// <summary>
        /// Checks value against the range [range * lowerTimes, range]; lowerTimes -1 gives the
        /// symmetric range [-range, range] and 0 gives [0, range]. The colours are the caller's
        /// in-range and out-of-range marks and do not change the result.
        /// </summary>
        public static bool IsBetween(
            double value,
            double range,
            int lowerTimes,
            object inRangeColor = null,
            object outRangeColor = null,
            bool isClosed = true)
        {
            // isClosed applies to both ends at once. For example, value -5 with range 5,
            // lowerTimes -1 and isClosed false gives false, because -5 > -5 fails.
            return IsLargerThan(value, range * lowerTimes, isClosed) && IsLessThan(value, range, isClosed);
        }

        /// <summary>
        /// The int, double and decimal pairs share one rule: a closed end accepts equality (&gt;=
        /// or &lt;=) and an open end does not.
        /// </summary>
        private static bool IsLargerThan(
            int inputValue,
            int min,
            bool isMinClosed = true)
        {
            if (isMinClosed)
                return inputValue.CompareTo(min) >= 0;
            else
                return inputValue.CompareTo(min) > 0;
        }

        private static bool IsLessThan(
            int inputValue,
            int max,
            bool isMaxClosed = true)
        {
            if (isMaxClosed)
                return inputValue.CompareTo(max) <= 0;
            else
                return inputValue.CompareTo(max) < 0;
        }

        private static bool IsLargerThan(
            double inputValue,
            double min,
            bool isMinClosed = true)
        {
            // For doubles, CompareTo orders NaN below every number, so a NaN input fails this
            // lower check but passes the upper one.
            if (isMinClosed)
                return inputValue.CompareTo(min) >= 0;
            else
                return inputValue.CompareTo(min) > 0;
        }

        private static bool IsLessThan(
            double inputValue,
            double max,
            bool isMaxClosed = true)
        {
            if (isMaxClosed)
                return inputValue.CompareTo(max) <= 0;
            else
                return inputValue.CompareTo(max) < 0;
        }

        private static bool IsLargerThan(
            decimal inputValue,
            decimal min,
            bool isMinClosed = true)
        {
            if (isMinClosed)
                return inputValue.CompareTo(min) >= 0;
            else
                return inputValue.CompareTo(min) > 0;
        }

        private static bool IsLessThan(
            decimal inputValue,
            decimal max,
            bool isMaxClosed = true)
        {
            if (isMaxClosed)
                return inputValue.CompareTo(max) <= 0;
            else
                return inputValue.CompareTo(max) < 0;
        }
        
        /// <summary>
        /// 驗證字符串的最大長度
        /// </summary>
        /// <param name="context"></param>
        /// <param name="input"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static bool IsLessLength(
            Context context,
            string input,
            int length)
        {
            // Length counts UTF-16 code units, and a string exactly length long passes: length 10
            // accepts 10 characters and rejects 11. input must not be null.
            bool success = input.Length <= length;

            if (!success)
            {
                ShowExceedLength(context, input, length);
            }
            return success;
        }

        public static bool IsFileNameValid(
            Context context,
            string fileName)
        {
            bool success = true;
            // The forbidden set comes from the runtime's Path.GetInvalidFileNameChars, so which
            // characters are rejected depends on the platform.
            char[] errChar = Path.GetInvalidFileNameChars();
            // Null, empty or whitespace-only names fail before any character is scanned.
            if (String.IsNullOrWhiteSpace(fileName))
            {
                success = false;
            }
            else
            {
                for (int i = 0; i < errChar.Length; i++)
                {
                    if (fileName.Contains(errChar[i].ToString()))
                    {
                        success = false;
                        // The first forbidden character found settles the result, and the
                        // remaining characters are not checked.
                        break;
                    }
                }
            }
            if (!success)
            {
                ShowFileNameValid(context, fileName);
            }
            return success;
        }

        public static bool IsValidateFileName(
            Context context,
            string inputValue)
        {
            // The result is true when the text contains any of the seven listed characters, so
            // true here means the name is rejected, the reverse of IsFileNameValid. The message is
            // shown only in that case.
            bool result = (inputValue.Contains("|")
                || inputValue.Contains(@"\")
                || inputValue.Contains("?")
                || inputValue.Contains(@"*")
                || inputValue.Contains("<")
                || inputValue.Contains(":")
                || inputValue.Contains(">"));

            if (result)
            {
                ShowInvalidateName(context, inputValue);
            }
            return result;
        }

        /// <summary>
        /// 驗證字符串是否為IP
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIPValid(
            Context context,
            string ip)
        {
            bool success = false;
            string ipRegex = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            // Regex.IsMatch throws ArgumentNullException for a null ip, so callers must pass a
            // string.
            if (Regex.IsMatch(ip, ipRegex))
            {
                success = true;
            }
            else
            {
                success = false;
            }
            if (!success)
            {
                ShowIPValid(context, ip);
            }
            return success;
        }

        public static bool IsNullWhiteSpaceOrNaN(
            this string value)
        {
            // The invariant text of NaN is "NaN" and counts as empty. The comparison is exact and
            // case-sensitive, so other spellings such as "nan" count as filled.
            return (string.IsNullOrWhiteSpace(value)
                || value == Double.NaN.ToString(CultureInfo.InvariantCulture));
        }

        public static bool IsNullWhiteSpaceOrNaNPopup(
            Context context,
            string inputValue,
            int inputNameId)
        {
            // Resolves the resource id to the field's display name, then delegates to the string
            // overload.
            return IsNullWhiteSpaceOrNaNPopup(
                context,
                inputValue,
                context.GetString(inputNameId));
        }

        public static bool IsNullWhiteSpaceOrNaNPopup(
            Context context,
            string inputValue,
            string inputName)
        {
            bool success = false;
            if (
                IsNullWhiteSpaceOrNaN(inputValue))
            {
                success = true;
            }
            // A missing value yields true and the "please enter" message with the field name.
            if (success)
            {
                ShowEmptyInput(context, inputName);
            }
            return success;
        }

        public static bool IsInputEmptyOrOnlySpacePopup(
            this Context context,
            string inputValue,
            int inputNameId)
        {
            return IsInputEmptyOrOnlySpacePopup(
                context,
                inputValue,
                context.GetString(inputNameId));
        }

        public static bool IsInputEmptyOrOnlySpacePopup(
            this Context context,
            string inputValue,
            string inputName)
        {
            bool success = false;
            // Unlike the NaN variant, this check treats the text "NaN" as filled.
            if (string.IsNullOrWhiteSpace(inputValue))
            {
                success = true;
            }
            if (success)
            {
                ShowEmptyInput(context, inputName);
            }
            return success;
        }

        public static bool IsInputEmptyOrOnlySpace(
            Context context,
            object inputValue,
            int inputNameId) 
        {
            return IsInputEmptyOrOnlySpace(
                context,
                inputValue,
                context.GetString(inputNameId));
        }

        public static bool IsInputEmptyOrOnlySpace(
            Context context,
            object inputValue,
            string inputName)
        {
            bool success = false;
            // Only null counts as empty for an object, so an empty or blank string passes as
            // filled.
            if (inputValue == null)
            {
                success = true;
            }
            if (success)
            {
                ShowEmptyInput(context, inputName);
            }
            return success;
        }

        public static bool IsStringExist(
            List<string> list,
            string obj)
        {
            // string == is an ordinal, case-sensitive match. list must not be null.
            foreach (var tempObj in list)
            {
                if (tempObj == obj)
                    return true;
            }
            return false;
        }

        public static bool isInputExist(
            this Context context,
            string inputValue,
            List<string> exists,
            bool isTrim = true)
        {
            bool result = false;
            foreach (var temp in exists)
            {
                // With isTrim, leading and trailing whitespace is ignored on both sides: " abc "
                // matches "abc".
                if (isTrim)
                {
                    if (inputValue.Trim() == temp.Trim())
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    if (inputValue == temp)
                    {
                        result = true;
                        break;
                    }
                }
            }
            // When trimming was used, the message shows the trimmed text, matching what was
            // compared; for example, " abc " is reported as "abc".
            if (isTrim)
            {
                if (result)
                    ShowInputHasExist(context, inputValue.Trim());
                return result;
            }
            if (result)
                ShowInputHasExist(context, inputValue);
            return result;
        }

        private static void ShowOutOfRange(
            Context context,
            double inputValue,
            double min,
            double max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            // The invariant culture keeps '.' as the decimal separator on every device locale, so
            // 2.5 shows as "2.5" and never "2,5".
            ShowOutOfRange(
                context,
                inputValue.ToString(CultureInfo.InvariantCulture),
                min,
                max,
                name,
                isMinClosed,
                isMaxClosed);
        }

        private static void ShowOutOfRange(
            Context context,
            decimal inputValue,
            double min,
            double max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            ShowOutOfRange(
                context,
                inputValue.ToString(CultureInfo.InvariantCulture),
                min,
                max,
                name,
                isMinClosed,
                isMaxClosed);
        }

        /// <summary>
        /// Fills the template with the field name, or the input_hint string when name is blank,
        /// then the offending text, then the range written as bracket, min, max, bracket. For
        /// example, min 0 closed, max 100 open and input 120 fill "[", "0", "100" and ")".
        /// </summary>
        private static void ShowOutOfRange(
            Context context,
            string inputValue,
            double min,
            double max,
            string name = "",
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            string nameString = string.Empty;
            if (string.IsNullOrWhiteSpace(name))
            {
                nameString = context.GetString(Resource.String.input_hint);
            }
            else
            {
                nameString = name;
            }
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.value_out_of_range)
                .Replace(ConstValue.StringReplaceX, nameString)
                .Replace(ConstValue.StringReplaceY, inputValue)
                .Replace(ConstValue.StringReplaceZ, GetMinSymbol(isMinClosed))
                .Replace(ConstValue.StringReplaceA,
                    min.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceB,
                    max.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceC, GetMaxSymbol(isMaxClosed)));
        }

        /// <summary>
        /// Uses the name_out_of_range template, which has no input value, so its placeholders
        /// shift: Y carries the opening bracket, Z min, A max and B the closing bracket. The result
        /// is shown as an OK dialog.
        /// </summary>
        public static void ShowNameOutOfRange(
            Context context,
            string name,
            double min,
            double max,
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.name_out_of_range)
                .Replace(ConstValue.StringReplaceX, name)
                .Replace(ConstValue.StringReplaceY, GetMinSymbol(isMinClosed))
                .Replace(ConstValue.StringReplaceZ,
                    min.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceA,
                    max.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceB, GetMaxSymbol(isMaxClosed)));
        }

        public static void ShowNameOutOfRangeToast(
            Context context,
            string name,
            double min,
            double max,
            bool isMinClosed = true,
            bool isMaxClosed = true)
        {
            // Builds the same text as ShowNameOutOfRange but shows it as a short toast instead of
            // a dialog.
            BasePopupMethods.ToastShow(
                context,
                context.GetString(Resource.String.name_out_of_range)
                .Replace(ConstValue.StringReplaceX, name)
                .Replace(ConstValue.StringReplaceY, GetMinSymbol(isMinClosed))
                .Replace(ConstValue.StringReplaceZ,
                    min.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceA,
                    max.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceB, GetMaxSymbol(isMaxClosed)),
                ToastLength.Short);
        }

        /// <summary>
        /// Interval notation: "[" marks an inclusive lower bound and "(" an exclusive one.
        /// </summary>
        private static string GetMinSymbol(
            bool isMinClosed)
        {
            if (isMinClosed)
            {
                return "[";
            }
            return "(";
        }

        private static string GetMaxSymbol(
            bool isMaxClosed)
        {
            if (isMaxClosed)
            {
                return "]";
            }
            return ")";
        }

        private static void ShowExceedLength(
            Context context,
            string input,
            int length)
        {
            // ToString with a culture on a string returns the string itself, so only the length
            // number is culture-formatted.
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.input_string_exceed_length)
                .Replace(ConstValue.StringReplaceX,
                    input.ToString(CultureInfo.InvariantCulture))
                .Replace(ConstValue.StringReplaceY,
                    length.ToString(CultureInfo.InvariantCulture)));
        }

        private static void ShowFileNameValid(
            Context context,
            string fileName)
        {
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.name_is_invalid)
                .Replace(ConstValue.StringReplaceX,
                    fileName.ToString(CultureInfo.InvariantCulture)));
        }

        private static void ShowIPValid(
            Context context,
            string ip)
        {
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.ip_is_invalid)
                .Replace(ConstValue.StringReplaceX,
                    ip.ToString(CultureInfo.InvariantCulture)));
        }

        private static void ShowInvalidateName(
            Context context,
            string input)
        {
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.input_string_is_invalid)
                .Replace(ConstValue.StringReplaceX,
                    input.ToString(CultureInfo.InvariantCulture)));
        }

        public static void ShowEmptyInput(
            Context context,
            string inputName)
        {
            // Public, so callers can show the same "please enter" message without running a check.
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.please_enter)
                .Replace(ConstValue.StringReplaceX, inputName));
        }

        private static void ShowInputHasExist(
            Context context,
            string input)
        {
            BasePopupMethods.AlertOK(
                context,
                context.GetString(Resource.String.already_exists)
                .Replace(ConstValue.StringReplaceX,
                    input.ToString(CultureInfo.InvariantCulture)));
        }

        //判斷系統語言是否為中文
        public static bool IsChineseLang()
        {
            // Only the language code of the default locale is compared, and all six constants
            // share the code "zh". Any Chinese region or script, such as zh-TW or zh-CN, therefore
            // returns true.
            return (Locale.Default.Language == Locale.Chinese.Language 
                || Locale.Default.Language == Locale.China.Language
                || Locale.Default.Language == Locale.Prc.Language
                || Locale.Default.Language == Locale.SimplifiedChinese.Language
                || Locale.Default.Language == Locale.Taiwan.Language
                || Locale.Default.Language == Locale.TraditionalChinese.Language);
        }
    }
}

/*
 * Edit field that keeps a number in '.'-separated form alongside its locale-formatted display.
 * EmptyHandler and InRangeHandler are overrides of hooks in RangeEditText. InRangeHandler trims
 * input to three decimals. The assignFromMem flag, set by the DecimalText setter, makes the next
 * handler call leave decimalText as it was assigned instead of overwriting it with the reformatted
 * text.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Base.Droid.Methods;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    public class DecimalEditText : RangeEditText
    {
        /// <summary>
        /// Set by the DecimalText setter and cleared by the next handler call that reaches the
        /// check, so one assignment from code is not overwritten by the text change it causes.
        /// </summary>
        private bool assignFromMem;
        private int start;
        private string decimalText;

        protected DecimalEditText(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public DecimalEditText(Context context) : this(context, null)
        {
        }

        public DecimalEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public DecimalEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void EmptyHandler()
        {
            decimalText = string.Empty;
            if (assignFromMem)
                assignFromMem = false;

        }

        protected override void InRangeHandler(double inputValue, string text)
        {
            // Input with more than three decimals, such as 1.2345, formats to a string that parses
            // to a different value. The text is then replaced, and the cursor is clamped to the
            // new length. A value like 1.23 round-trips and falls through.
            var result = BaseUnitMethods.FormatString(inputValue, 3);
            if (!result.DoubleParse().Equals(inputValue))
            {
                start = Math.Min(SelectionStart, result.Length);
                Text = result;
                SetSelection(start);
                return;
            }

            if (assignFromMem)
            {
                assignFromMem = false;
                return;
            }
            decimalText = result;
        }

        public string DecimalText
        {
            get { return decimalText; }
            set
            {
                try
                {
                    assignFromMem = true;
                    decimalText = value;
                    Text = decimalText.Replace('.', decimalSeparator);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }
    }

}

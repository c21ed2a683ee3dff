/*
 * Numeric edit field that accepts only digits, a minus sign and the locale decimal separator. It
 * reads Min, Max and whether each bound is included from the Range attributes. An edit whose value
 * falls outside that range is undone by restoring the text captured in BeforeTextChanged. Input is
 * kept in '.' notation in rangeText, and subclasses hook EmptyHandler and InRangeHandler, which
 * OnTextChanged calls after its checks.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Widget;
using Base.Droid.Methods;
using Utils.Pcl.Methods;

namespace Base.Droid.CustomViews
{
    public class RangeEditText : EditText
    {
        /// <summary>
        /// Text before the latest edit, shared with subclasses so they can undo a rejected change.
        /// </summary>
        protected string beforeText;

        protected Context context;
        /// <summary>
        /// Range bounds, filled from the Range attributes by Initialize and public so they can be
        /// changed after construction.
        /// </summary>
        public double Max;
        public double Min;
        /// <summary>
        /// Taken from the device locale; shown text uses it, while rangeText and parsing use '.'.
        /// </summary>
        protected char decimalSeparator;

        //min-max's close for king of <>
        protected bool isMaxClosed = true;
        /// <summary>
        /// Whether Min and Max themselves are allowed; passed to IsInRange and exposed through
        /// IsMinClosed and IsMaxClosed.
        /// </summary>
        protected bool isMinClosed = true;
        private string rangeText;

        protected RangeEditText(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
        }

        #region Constructors

        public RangeEditText(Context context)
            : this(context, null)
        {
        }

        public RangeEditText(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        public RangeEditText(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.context = context;
            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.Range);
            decimalSeparator =
                ((Java.Text.DecimalFormat)
                    Java.Text.NumberFormat.GetInstance(context.Resources.Configuration.Locale)).DecimalFormatSymbols.
                    DecimalSeparator;
            Initialize(typedArray);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (this != null)
            {
                BeforeTextChanged -= RangeEditText_BeforeTextChanged;
            }
            base.Dispose(disposing);
        }

        private void Initialize(TypedArray typedArray)
        {
            try
            {
                // Limits typing to these characters, so decimalSeparator has to be set before
                // Initialize runs.
                KeyListener = DigitsKeyListener.GetInstance("0123456789-" + decimalSeparator);
                BaseViewMethods.GetMinMaxAndClosed(typedArray, out Min, out Max, out isMinClosed, out isMaxClosed);
                BeforeTextChanged += RangeEditText_BeforeTextChanged;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        //多放一個目前輸入的文字到RangeEditText裡，供第二個針對此RangeEditText的TextChanged的程式來判斷
        private void RangeEditText_BeforeTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            beforeText = e.Text.ToString();
        }

        //只判斷輸入值不為數字，且是否介於Min與Max之間
        //要用這個function記好轉換decimalSeparator，將輸入框值回傳
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            try
            {
                base.OnTextChanged(text, start, lengthBefore, lengthAfter);
                //decimalSeparator is depend on language setting ,.....
                var actualText = text.ToString().Replace(decimalSeparator, '.');

                // The unit-format check runs only for an exact RangeEditText; subclass instances
                // skip it.
                if (GetType() == typeof(RangeEditText))
                {
                    var valueIsZeroAndIsInAbbreviationFormat = false;
                    if (
                        !BaseUnitMethods.IsUnitFormat(string.Empty, actualText, out valueIsZeroAndIsInAbbreviationFormat,
                            false))
                    {
                        Text = beforeText;
                        SetSelection(start);
                        return;
                    }
                    if (valueIsZeroAndIsInAbbreviationFormat)
                    {
                        return;
                    }
                }
                //把real input記下來
                rangeText = actualText;
                if (string.IsNullOrWhiteSpace(actualText))
                {
                    // A cleared field is not a range violation; it only notifies EmptyHandler.
                    EmptyHandler();
                }
                else
                {
                    var inputValue = 0.0;
                    // Text that does not parse is left as typed, with no handler called.
                    if (actualText.DoubleTryParse(out inputValue))
                    {
                        if (!BaseValidateMethods.IsInRange(context, inputValue, Min, Max, "", isMinClosed, isMaxClosed))
                        {
                            // An out-of-range value, such as 150 with Max 100, restores the
                            // previous text and puts the caret at the edit start; restoring reruns
                            // this method and resets rangeText.
                            Text = beforeText;
                            SetSelection(start);
                        }
                        else
                        {
                            InRangeHandler(inputValue, actualText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        protected virtual void EmptyHandler()
        {
        }

        /// <summary>
        /// Called only for text that parsed and passed the range check, with the parsed value and
        /// its '.' notation.
        /// </summary>
        protected virtual void InRangeHandler(double inputValue, string text)
        {
        }

        public string RangeText
        {
            get { return rangeText; }
            // Takes '.' notation and shows it with the locale separator; a null value throws at
            // Replace.
            set
            {
                rangeText = value;
                Text = rangeText.Replace('.', decimalSeparator);
            }
        }

        public bool IsMaxClosed
        {
            get { return isMaxClosed; }
            set { isMaxClosed = value; }
        }

        public bool IsMinClosed
        {
            get { return isMinClosed; }
            set { isMinClosed = value; }
        }
    }
}

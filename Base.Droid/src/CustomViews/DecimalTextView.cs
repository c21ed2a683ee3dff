/*
 * Text view that holds a number as '.'-separated text while showing it with the decimal separator
 * of the device locale. The full constructor reads that separator once from the locale's number
 * format, and subclasses share it along with the stored context.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Java.Text;

namespace Base.Droid.CustomViews
{
    public class DecimalTextView : TextView
    {
        protected bool changed;
        protected Context context;
        protected char decimalSeparator;
        private string decimalText;
        protected DecimalTextView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public DecimalTextView(Context context) : this(context, null)
        {
        }

        public DecimalTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public DecimalTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.Range);
            var decFormat = NumberFormat.GetInstance(context.Resources.Configuration.Locale) as DecimalFormat;
            // The separator is fixed at construction, so a later locale change is not picked up by
            // this view.
            decimalSeparator = decFormat.DecimalFormatSymbols.DecimalSeparator;
        }

        public string DecimalText
        {
            get { return decimalText; }
            set
            {
                try
                {
                    // A null value is stored, but the Replace call then throws, and the caught
                    // exception leaves Text unchanged.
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

// Stand-in of the Android host: input types, text-changed event arguments, input filters and
// spannable strings (their spans are not drawn).
using System;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        NumberVariationPassword = 16,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text)
        {
            Text = text;
        }

        public ICharSequence Text { get; private set; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(ICharSequence editable)
        {
            Editable = editable;
        }

        public ICharSequence Editable { get; private set; }
    }

    public interface IInputFilter
    {
    }

    /// <summary>Keeps at most Max characters of a text view's text.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; private set; }
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public class SpannableString : Java.Lang.Object, ICharSequence
    {
        private readonly string text;

        public SpannableString(string source)
        {
            text = source ?? string.Empty;
        }

        public SpannableString(ICharSequence source) : this(source?.ToString())
        {
        }

        public int Length()
        {
            return text.Length;
        }

        public char CharAt(int index)
        {
            return text[index];
        }

        /// <summary>
        /// The span is dropped rather than stored as Android stores it, so nothing can read it
        /// back.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public override string ToString()
        {
            return text;
        }
    }
}

/*
 * Wraps any managed value in a Java.Lang.Object so it can go where Android expects a Java object,
 * exposing the value read-only.
 */
using System;

using Android.Content.Res;

using Java.Lang;

namespace Base.Droid.Utils
{
    public class AtomJavaObjectWrapper<T> : Java.Lang.Object
    {
        private T _value;

        public AtomJavaObjectWrapper(T managedValue)
        {
            _value = managedValue;
        }

        public T Value
        {
            get { return _value; }
        }
    }
}

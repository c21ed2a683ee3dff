// Stand-in of the Android host: the Java.Lang types the app calls (the base object of every host object,
// strings, system properties).
using System;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IDisposable
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public class Object : IDisposable, IJavaObject
    {
        private static long nextHandle = 0x1000;

        public Object()
        {
            // The handle here is only a number from a shared counter, unlike Android, where it is
            // a JNI reference to a newly created Java peer.
            Handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            // Here transfer is ignored and a zero handle gets a counter value, unlike Android,
            // where transfer decides whether the JNI reference is taken over or copied.
            Handle = handle == IntPtr.Zero ? new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle)) : handle;
        }

        public IntPtr Handle { get; private set; }

        /// <summary>
        /// The Class wraps the .NET type of this object, not a Java class as Android's getClass
        /// gives.
        /// </summary>
        public Class Class { get { return new Class(GetType()); } }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases nothing in this stub, unlike Android, where disposing lets go of the JNI
        /// reference to the Java peer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        public static implicit operator Object(int value)
        {
            return new Integer(value);
        }

        public static explicit operator string(Object value)
        {
            return value?.ToString();
        }

        public static explicit operator int(Object value)
        {
            // As Convert.ToInt32 does on the host: no value converts to 0.
            return value == null ? 0 : ((Integer)value).IntValue();
        }

        public static implicit operator Object(bool value)
        {
            return new Boolean(value);
        }

        public static explicit operator bool(Object value)
        {
            return ((Boolean)value).BooleanValue();
        }
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public int Length()
        {
            return value.Length;
        }

        public char CharAt(int index)
        {
            return value[index];
        }

        public override string ToString()
        {
            return value;
        }

        public override bool Equals(object obj)
        {
            return obj is String other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }

    /// <summary>As on the host, a boxed Java number converts with System.Convert (Java.Lang.Number is IConvertible).</summary>
    public sealed class Integer : Object, IConvertible
    {
        private readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public int IntValue()
        {
            return value;
        }

        public TypeCode GetTypeCode() { return TypeCode.Int32; }
        public bool ToBoolean(IFormatProvider provider) { return ((IConvertible)value).ToBoolean(provider); }
        public byte ToByte(IFormatProvider provider) { return ((IConvertible)value).ToByte(provider); }
        public char ToChar(IFormatProvider provider) { return ((IConvertible)value).ToChar(provider); }
        public DateTime ToDateTime(IFormatProvider provider) { return ((IConvertible)value).ToDateTime(provider); }
        public decimal ToDecimal(IFormatProvider provider) { return ((IConvertible)value).ToDecimal(provider); }
        public double ToDouble(IFormatProvider provider) { return ((IConvertible)value).ToDouble(provider); }
        public short ToInt16(IFormatProvider provider) { return ((IConvertible)value).ToInt16(provider); }
        public int ToInt32(IFormatProvider provider) { return value; }
        public long ToInt64(IFormatProvider provider) { return value; }
        public sbyte ToSByte(IFormatProvider provider) { return ((IConvertible)value).ToSByte(provider); }
        public float ToSingle(IFormatProvider provider) { return value; }
        public string ToString(IFormatProvider provider) { return value.ToString(provider); }
        public object ToType(Type conversionType, IFormatProvider provider) { return ((IConvertible)value).ToType(conversionType, provider); }
        public ushort ToUInt16(IFormatProvider provider) { return ((IConvertible)value).ToUInt16(provider); }
        public uint ToUInt32(IFormatProvider provider) { return ((IConvertible)value).ToUInt32(provider); }
        public ulong ToUInt64(IFormatProvider provider) { return ((IConvertible)value).ToUInt64(provider); }

        public override string ToString()
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            return obj is Integer other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }

    public sealed class Boolean : Object
    {
        private readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public bool BooleanValue()
        {
            return value;
        }

        public override string ToString()
        {
            return value ? "true" : "false";
        }

        public override bool Equals(object obj)
        {
            return obj is Boolean other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value ? 1 : 0;
        }
    }

    public sealed class Class : Object
    {
        private readonly Type type;

        public Class(Type type)
        {
            this.type = type;
        }

        public string SimpleName { get { return type.Name; } }

        /// <summary>
        /// Gives the .NET full name, unlike Android, which gives the Java class name.
        /// </summary>
        public string Name { get { return type.FullName; } }

        /// <summary>
        /// This stub ignores parameterTypes and does not look the method up, so a missing name
        /// throws only at Invoke. Java's getMethod throws NoSuchMethodException right away.
        /// </summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            return new Reflect.Method(type, name);
        }
    }

    /// <summary>System properties of the stand-in device: those of an ARM tablet.</summary>
    public static class JavaSystem
    {
        public static string GetProperty(string key)
        {
            return Android.App.Device.SystemProperty(key);
        }

        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }

    public interface IRunnable : IDisposable
    {
        void Run();
    }

    public sealed class Runnable : Object, IRunnable
    {
        private readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public void Run()
        {
            action();
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        private readonly Type type;
        private readonly string name;

        public Method(Type type, string name)
        {
            this.type = type;
            this.name = name;
        }

        /// <summary>Calls a method of the stand-in object by its name; a method the stand-in lacks throws, as a hidden one would.</summary>
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            // Here non-public methods are found as well, unlike a Method from Java's getMethod,
            // which covers only public ones.
            System.Reflection.MethodInfo method = type.GetMethod(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (method == null)
            {
                throw new Java.Lang.Throwable("java.lang.NoSuchMethodException: " + name);
            }
            object result = method.Invoke(receiver, args);
            if (result is string text)
            {
                return new Java.Lang.String(text);
            }
            return result as Java.Lang.Object;
        }
    }
}

// Stand-in of the Android host: Android.Runtime (handles, attributes, the runtime's events, resource id mapping).
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
        }

        public string Name { get; private set; }

        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public bool Handled { get; set; }

        public Exception Exception { get; private set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised for an exception thrown on the UI thread that the app did not catch.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Tells the app's handlers of an uncaught exception; true when one marked it handled.</summary>
        internal static bool Raise(Exception exception)
        {
            EventHandler<RaiseThrowableEventArgs> handler = UnhandledExceptionRaiser;
            if (handler == null)
            {
                return false;
            }
            RaiseThrowableEventArgs args = new RaiseThrowableEventArgs(exception);
            handler(null, args);
            return args.Handled;
        }
    }

    /// <summary>
    /// Maps each library's Resource class to the app's ids of the same kind and name, as Android's build does.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
            Android.App.Device.UpdateLibraryResourceIds();
        }
    }
}

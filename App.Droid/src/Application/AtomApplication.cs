/*
 * Android application class that, on start-up, subscribes to both the managed and the Android-side
 * unhandled exception events. It logs each exception at fatal level and unsubscribes again on
 * dispose.
 */
namespace App.Droid.Application
{
    using Android.App;
    using Android.Runtime;
    using System;
    using Trimble.Ems.Cross;

	[global::Android.App.Application]
	public class AtomApplication : global::Android.App.Application
	{
	    /// <summary>
	    /// Constructor form the runtime uses to wrap the Java-side application instance; it only
	    /// forwards to the base.
	    /// </summary>
	    public AtomApplication(IntPtr handle, JniHandleOwnership ownerShip)
			: base(handle, ownerShip)
		{
		}

	    public override void OnCreate()
		{
			base.OnCreate();
            // AppDomain reports exceptions escaping managed threads, while
            // UnhandledExceptionRaiser reports those surfacing through the Android environment;
            // both are hooked.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            this.Logger().Fatal(e.ExceptionObject.ToString());
        }

        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            this.Logger().Fatal(e.Exception.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            // The events are static, so removing the handlers stops them keeping this instance
            // reachable.
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            base.Dispose(disposing);
        }
    }
}

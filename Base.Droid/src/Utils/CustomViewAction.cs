/*
 * Pairs a view id with a click handler; BaseActionBarMethods finds the view by viewId and attaches
 * handler to its Click event.
 */
using System;

using Android.App;
using Android.Views;
using Android.Widget;

namespace Base.Droid.Utils
{
	public class CustomViewAction
	{
        public int viewId;
        public EventHandler handler;

        public CustomViewAction()
        {
        }

        public CustomViewAction(int viewId, EventHandler handler)
        {
            this.viewId = viewId;
            this.handler = handler;
        }
    }
}

/*
 * Extension helpers put a layout into an activity's action bar and attach click handlers to views
 * inside it. The public method sets the custom view first and then hands off to a private step.
 * That step turns on custom and home display, wires each handler and returns the views it found.
 */
using System.Collections.Generic;

using Android.App;

using Base.Droid.Utils;

namespace Base.Droid.Methods
{
    public static class BaseActionBarMethods
    {
        public static List<Android.Views.View> setActionBarCustomView(this Activity activity, ActionBar actionBar, int layoutId, List<CustomViewAction> actions)
        {
            actionBar.SetCustomView(layoutId);
            return setActionBarDisplayAndClick(activity, actionBar, actions);
        }

        private static List<Android.Views.View> setActionBarDisplayAndClick(Activity activity, ActionBar actionBar, List<CustomViewAction> actions)
        {
            List<Android.Views.View> views = new List<Android.Views.View>();

            // The second argument is the mask, so only the custom and home flags change and other
            // display options keep their state.
            actionBar.SetDisplayOptions(ActionBarDisplayOptions.ShowCustom | ActionBarDisplayOptions.ShowHome, ActionBarDisplayOptions.ShowCustom | ActionBarDisplayOptions.ShowHome);

            foreach (CustomViewAction action in actions)
            {
                Android.Views.View view = activity.FindViewById(action.viewId);
                // Ids that the activity cannot find are skipped, so the returned list can be
                // shorter than actions; handlers are added with +=, so repeated calls attach the
                // same handler again.
                if (view != null)
                {
                    view.Click += action.handler;
                    views.Add(view);
                }
            }

            return views;
        }
    }
}

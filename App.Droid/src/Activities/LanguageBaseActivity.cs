/*
 * Abstract activity base that produces the localized language names for a language picker. It
 * reads them from AppBase.Droid string resources through the activity's Resources. The list holds
 * thirteen entries: the automatic-language option first, then twelve explicit languages.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using App.Droid.Fragments;
using AppSPSeries.Droid;

namespace App.Droid.Activities
{
	[Activity(Label = "LanguageBaseActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
	public abstract class LanguageBaseActivity : AppBaseActivity
	{
        /// <summary>
        /// The strings are read on each call, so they follow the current resource configuration.
        /// Position 0 is the auto option and positions 1 to 12 follow the order below. Any code
        /// that maps a selected position to a locale must use that same order.
        /// </summary>
        protected List<string> GetLanguageList()
        {
            List<string> list = new List<string>();
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.auto_language));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.english));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.chinese));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.french));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.german));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.italian));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.spanish));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.portuguese_brazil));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.russian));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.polish));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.japanese));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.turkish));
            list.Add(Resources.GetString(AppBase.Droid.Resource.String.greek));
            return list;
        }
    }
}

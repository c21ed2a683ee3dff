/*
 * Sets action bar titles and subtitles through BaseMethods and builds the instrument panel for a
 * positioning instrument type. The panel builder first inflates that instrument's menu into the
 * given menu, then creates the panel with that menu, the activity's screen layout, the close
 * callback and the decimal separator.
 */
using Android.App;
using App.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using System;
using Android.Views;
using Trimble.Ems.Bsi.Sensors;

namespace App.Droid.Methods
{
	public static class AtomActionBarMethods
	{
		/// <summary>
		/// When no active job is passed, the job part of the title is an empty string rather than
		/// null.
		/// </summary>
		public static void SetTitle(this ActionBar actionBar, string activityName, NamePoco activedJobPoco = null)
		{
			if (activedJobPoco != null) {
				BaseMethods.SetTitle (actionBar, activityName, activedJobPoco.Name);
			} else {
				BaseMethods.SetTitle (actionBar, activityName, string.Empty);
			}
		}

		public static void SetSubTitle(ActionBar actionBar, string subtitle)
		{
			BaseMethods.SetSubtitle (actionBar, subtitle);
		}

		public static InstrumentPanelBase GetInstrumentPanel(PositionInstrumentType instrumentType, MenuInflater menuInflater, IMenu menu, Activity activity, Action Close, char decimalSeparator)
		{
			// GnssSensor gets the GNSS menu, while BspSensor and SPSeries share the SP-series
			// menu. All three get a GNSS panel.
			if (instrumentType == PositionInstrumentType.GnssSensor || instrumentType == PositionInstrumentType.BspSensor || instrumentType == PositionInstrumentType.SPSeries) {
				if (instrumentType == PositionInstrumentType.GnssSensor) {
					menuInflater.Inflate (Resource.Menu.menu_instrument_gnss, menu);
				} else {
					menuInflater.Inflate (Resource.Menu.menu_instrument_spseries, menu);
				}
				return new InstrumentPanelGnss (activity, activity.Resources.Configuration.ScreenLayout, menu, Close, decimalSeparator);
			} else if (instrumentType == PositionInstrumentType.TotalStation) {
				menuInflater.Inflate (Resource.Menu.menu_instrument_ts, menu);
				return new InstrumentPanelOptical (activity, activity.Resources.Configuration.ScreenLayout, menu, Close, decimalSeparator);
			} else {
				return new InstrumentPanelGnss (activity, activity.Resources.Configuration.ScreenLayout, menu, Close, decimalSeparator);
			}
		}
	}
}

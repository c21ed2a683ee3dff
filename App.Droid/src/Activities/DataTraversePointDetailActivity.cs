/*
 * Shows one entry of a traverse's computed results as three tables (station, backsight and
 * foresight) and lets the user step through the entries with previous and next buttons. The
 * navigation extra supplies a traverse and a start index. InitConfig reloads the traverse of that
 * name from the active job, and ShowPointInfo draws the entry at the index. currIndex is the
 * shared cursor: each click handler checks it against the PointsResult bounds, moves it, and
 * passes it to ShowPointInfo, which also decides which buttons are enabled. The station table
 * shows only the name and coordinates, while the backsight and foresight tables show only the
 * name, angles and slope distance.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems;
using Trimble.Ems.Cross;
using Base.Droid.Utils;

namespace App.Droid.Activities
{
    /// <summary>
    /// The screen is locked to primary portrait. Because the listed configuration changes are
    /// declared as handled by the activity, Android does not recreate it on keyboard or orientation
    /// changes, so the fields, currIndex included, keep their values.
    /// </summary>
    [Activity(Label = "DataTraversePointDetailActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.PortraitPrimary, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DataTraversePointDetailActivity : AtomBaseActivity
    {
		/// <summary>
		/// Views of the station table. All of them are written in ShowPointInfo, but the HA, VA and
		/// SD rows are hidden in FindViews.
		/// </summary>
		private TableLayout layoutStation;
		private TextView pointNameStation;
		private DistanceTextView northStation;
		private DistanceTextView eastStation;
		private DistanceTextView elevationStation;
		private AngleTextView haStation;
		private AngleTextView vaStation;
		private DistanceTextView sdStation;

        /// <summary>
        /// Views of the backsight table. The north, east and elevation rows are written but hidden,
        /// so only the name, angles and distance are visible.
        /// </summary>
        private TableLayout layoutBacksight;
        private TextView pointNameBacksight;
        private DistanceTextView northBacksight;
        private DistanceTextView eastBacksight;
        private DistanceTextView elevationBacksight;
        private AngleTextView haBacksight;
        private AngleTextView vaBacksight;
        private DistanceTextView sdBacksight;

        /// <summary>
        /// Views of the foresight table, laid out and hidden the same way as the backsight table.
        /// </summary>
        private TableLayout layoutForesight;
        private TextView pointNameForesight;
        private DistanceTextView northForesight;
        private DistanceTextView eastForesight;
        private DistanceTextView elevationForesight;
        private AngleTextView haForesight;
        private AngleTextView vaForesight;
        private DistanceTextView sdForesight;

        /// <summary>
        /// Stepping buttons. ShowPointInfo sets their Enabled state, and the handlers' catch blocks
        /// can re-enable both.
        /// </summary>
        private Button previous;
        private Button next;

        /// <summary>
        /// Deserialized navigation parameter. Only poco.Name and pointIndex are read; the results
        /// actually shown come from the job lookup in InitConfig.
        /// </summary>
        private TraversePointDetailParam traverseParam;
        /// <summary>
        /// Traverse found in the active job by name. It stays null when there is no active job or
        /// no name matches.
        /// </summary>
        private TraversePoco traverse;
        private JobPoco jobPoco;

        /// <summary>
        /// Index into traverse.PointsResult of the entry on screen.
        /// </summary>
        private int currIndex;
        /// <summary>
        /// Parts of the entry last shown. Any of them may be null, and a null part hides its table.
        /// </summary>
        private PointPoco station;
        private PointPoco backsight;
        private PointPoco foresight;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.DataTraversePointDetail);
        }

        protected override void Initialize()
        {
            // The title is set only when an action bar exists, and the active job is passed along
            // with it.
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.STR_TOOL_DETAIL_COAPPTITLE), PlateauService.jobService.ActiveJob);
            }

            // The navigation extra carries the traverse and the start index as JSON;
            // base.Initialize runs afterwards, so the lifecycle hooks it drives can read
            // traverseParam.
            traverseParam = JsonConvert.DeserializeObject<TraversePointDetailParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
			// Removes the handlers added in InitViews. The null checks cover a teardown where the
			// buttons were never assigned.
			if (previous != null)
			{
                previous.Click -= previous_Click;
			}

            if (next != null)
			{
                next.Click -= next_Click;
			}
        }

        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// Every view is looked up through BaseViewMethods with the base class's viewList. Rows are
        /// hidden through each value view's Parent, so each of these views must sit directly inside
        /// its own row container in the layout.
        /// </summary>
        protected override void FindViews()
		{
            layoutStation = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layoutStation);
            pointNameStation = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.pointNameStation);
            northStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.northStation);
            eastStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.eastStation);
            elevationStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.elevationStation);
            haStation = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.haStation);
            vaStation = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.vaStation);
            sdStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.sdStation);

            ((View)haStation.Parent).Visibility = ViewStates.Gone;
            ((View)vaStation.Parent).Visibility = ViewStates.Gone;
            ((View)sdStation.Parent).Visibility = ViewStates.Gone;

            layoutBacksight = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layoutBacksight);
            pointNameBacksight = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.pointNameBacksight);
            northBacksight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.northBacksight);
            eastBacksight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.eastBacksight);
            elevationBacksight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.elevationBacksight);
            haBacksight = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.haBacksight);
            vaBacksight = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.vaBacksight);
            sdBacksight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.sdBacksight);

            ((View)northBacksight.Parent).Visibility = ViewStates.Gone;
            ((View)eastBacksight.Parent).Visibility = ViewStates.Gone;
            ((View)elevationBacksight.Parent).Visibility = ViewStates.Gone;

            layoutForesight = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layoutForesight);
            pointNameForesight = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.pointNameForesight);
            northForesight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.northForesight);
            eastForesight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.eastForesight);
            elevationForesight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.elevationForesight);
            haForesight = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.haForesight);
            vaForesight = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.vaForesight);
            sdForesight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.sdForesight);

            ((View)northForesight.Parent).Visibility = ViewStates.Gone;
            ((View)eastForesight.Parent).Visibility = ViewStates.Gone;
            ((View)elevationForesight.Parent).Visibility = ViewStates.Gone;

            previous = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.previous);
            next = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.next);
        }

        protected override void InitFields()
        {
            // currIndex starts at the index passed in and is then moved only by the previous and
            // next handlers.
            currIndex = traverseParam.pointIndex;
        }

        /// <summary>
        /// Finds the traverse and shows the start entry. Any exception is logged and the screen is
        /// left unfilled.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // A null active job skips the lookup entirely.
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    // The traverse is looked up again by name in the active job rather than taken
                    // from the JSON copy, so the shown results come from the stored job. If
                    // several share the name, the first in the current sort order wins.
                    var lstRes = PlateauService.jobService.ListTraverses(jobPoco, AtomMiscMethods.IsDataOrderDesending()).Where(x => x.Name == traverseParam.poco.Name);

                    // If no traverse matches, traverse stays null and nothing is shown; the button
                    // handlers then throw on traverse and fall into their catch blocks.
                    if (lstRes.Count() > 0)
                    {
                        traverse = lstRes.ElementAt(0);
                        // This shows the index from the parameter directly. currIndex is set
                        // separately in InitFields, and both begin at the same value.
                        ShowPointInfo(traverseParam.pointIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Lookup failures are only logged. traverse may then be null, and later button
                // presses throw into their own catch blocks.
                this.Logger<DataTraversePointDetailActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Fills the three tables from PointsResult[index] and sets the button states. An index
        /// outside 0..Count-1 returns without touching the views.
        /// </summary>
        private void ShowPointInfo(int index)
        {
            // ShowPointInfo catches everything itself, so a failure here never reaches the catch
            // blocks of the click handlers that call it.
            try
            {
                // Example: with 3 entries, indexes 0, 1 and 2 pass, while -1 and 3 return and
                // leave the previous entry on screen.
                if (index < 0 || index > traverse.PointsResult.Count - 1)
                {
                    return;
                }

                // All three parts are read from the same PointsResult entry and kept in fields
                // until the next call replaces them.
                station = traverse.PointsResult[index].Station;
                backsight = traverse.PointsResult[index].Backsight;
                foresight = traverse.PointsResult[index].Foresight;

                // A null station, backsight or foresight hides its table, so no values from the
                // previous entry are left on screen.
                layoutStation.Visibility = station != null ? ViewStates.Visible : ViewStates.Gone;
                if (station != null)
                {
                    // The name is plain text. The numeric values below go to DistanceTextView and
                    // AngleTextView as invariant-culture strings.
                    pointNameStation.Text = station.Name;
                    // Invariant culture keeps the decimal separator a dot whatever the device
                    // locale, so the distance and angle views always get the same text format.
                    northStation.DistanceText = station.North.ToString(CultureInfo.InvariantCulture);
                    eastStation.DistanceText = station.East.ToString(CultureInfo.InvariantCulture);
                    elevationStation.DistanceText = station.Elevation.ToString(CultureInfo.InvariantCulture);
                    haStation.AngleText = station.HA.ToString(CultureInfo.InvariantCulture);
                    vaStation.AngleText = station.VA.ToString(CultureInfo.InvariantCulture);
                    sdStation.DistanceText = station.SD.ToString(CultureInfo.InvariantCulture);
                }

                // Same pattern as the station: set the visibility first, then fill the views only
                // when the part exists.
                layoutBacksight.Visibility = backsight != null ? ViewStates.Visible : ViewStates.Gone;
                if (backsight != null)
                {
                    pointNameBacksight.Text = backsight.Name;
                    northBacksight.DistanceText = backsight.North.ToString(CultureInfo.InvariantCulture);
                    eastBacksight.DistanceText = backsight.East.ToString(CultureInfo.InvariantCulture);
                    elevationBacksight.DistanceText = backsight.Elevation.ToString(CultureInfo.InvariantCulture);
                    haBacksight.AngleText = backsight.HA.ToString(CultureInfo.InvariantCulture);
                    vaBacksight.AngleText = backsight.VA.ToString(CultureInfo.InvariantCulture);
                    sdBacksight.DistanceText = backsight.SD.ToString(CultureInfo.InvariantCulture);
                }

                // The foresight is handled the same way, so an entry without a foresight hides
                // that table.
                layoutForesight.Visibility = foresight != null ? ViewStates.Visible : ViewStates.Gone;
                if (foresight != null)
                {
                    pointNameForesight.Text = foresight.Name;
                    northForesight.DistanceText = foresight.North.ToString(CultureInfo.InvariantCulture);
                    eastForesight.DistanceText = foresight.East.ToString(CultureInfo.InvariantCulture);
                    elevationForesight.DistanceText = foresight.Elevation.ToString(CultureInfo.InvariantCulture);
                    haForesight.AngleText = foresight.HA.ToString(CultureInfo.InvariantCulture);
                    vaForesight.AngleText = foresight.VA.ToString(CultureInfo.InvariantCulture);
                    sdForesight.DistanceText = foresight.SD.ToString(CultureInfo.InvariantCulture);
                }

                // Button rules: previous is off on the first entry, next is off on the last, and a
                // single-entry traverse disables both. For 3 entries, index 0 gives previous off
                // and next on, index 2 gives previous on and next off.
                if (index == 0)
                {
                    previous.Enabled = false;

                    // With a single entry, index 0 is also the last index, so this branch disables
                    // next as well.
                    if (index == traverse.PointsResult.Count - 1)
                    {
                        next.Enabled = false;
                    }
                    else
                    {
                        next.Enabled = true;
                    }
                }
                else if (index == traverse.PointsResult.Count - 1)
                {
                    previous.Enabled = true;
                    next.Enabled = false;
                }
                else
                {
                    previous.Enabled = true;
                    next.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. The button states stay as they were before
                // the failure, and currIndex has already been moved by the caller.
                this.Logger<DataTraversePointDetailActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Subscribes both handlers; DestroyEvents removes these same two.
        /// </summary>
        protected override void InitViews()
        {
			previous.Click += previous_Click;
            next.Click += next_Click;
        }

		/// <summary>
		/// Moves one entry back within PointsResult.
		/// </summary>
		private void previous_Click(object sender, EventArgs e)
		{
			try
            {
                // The bounds are checked before the decrement so currIndex never leaves the valid
                // range.
                if (currIndex - 1 < 0)
                {
                    return;
                }

                // The pre-decrement changes currIndex before ShowPointInfo reads it. If
                // ShowPointInfo then fails internally, the cursor still points at the new index
                // while the screen shows the old entry.
                ShowPointInfo(--currIndex);
			}
			catch (Exception ex)
            {
                this.Logger<DataTraversePointDetailActivity>().Error(ex.ToString());
				// After a failure both buttons are re-enabled so the user is not left unable to
				// move.
				previous.Enabled = true;
                next.Enabled = true;
			}
        }

        /// <summary>
        /// Moves one entry forward, bounded by the last PointsResult index.
        /// </summary>
        private void next_Click(object sender, EventArgs e)
		{
			try
            {
                // For 5 entries, currIndex 4 stops here, because 4 + 1 > 4.
                if (currIndex + 1 > traverse.PointsResult.Count - 1)
                {
                    return;
                }

                // The pre-increment works as in previous_Click: the field is moved first, then the
                // entry is drawn.
                ShowPointInfo(++currIndex);
			}
			catch (Exception ex)
            {
                this.Logger<DataTraversePointDetailActivity>().Error(ex.ToString());
				// Matches previous_Click: after a caught failure both buttons are enabled again.
				previous.Enabled = true;
                next.Enabled = true;
			}
        }
    }
}

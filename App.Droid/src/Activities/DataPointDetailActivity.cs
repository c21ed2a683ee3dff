/*
 * Shows one survey point of a job at a time, lets the user page through the job's points with
 * previous and next, and lets the user edit and save a few fields of the shown point. Points are
 * fetched through the data service in batches of ServiceConst.GeoObjOneTime and kept in Points.
 * cursor indexes that list, currIndex holds the absolute position in the job, and totalCount
 * counts the loaded entries; the three have to be moved together. InitConfig loads the first batch
 * from the tapped index, previous_Click inserts earlier batches at the front, and next_Click
 * appends later ones; each fetch continues on the UI context, where it dismisses the shared
 * progress dialog and calls ShowPointInfo. Edit switches the screen into edit mode, the field
 * click handlers open input dialogs only while Update is visible, and update_Click writes the
 * point back before Close hands the saved ids to the caller.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Misc;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself instead of recreating
    /// it, so a rotation or locale change keeps Points, cursor and any edit in progress. The screen
    /// is also fixed to portrait.
    /// </summary>
    [Activity (Label = "SurveyPointPagerActivity", Icon = "@drawable/ic_action_atom", ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, ScreenOrientation = ScreenOrientation.Portrait)]
    public class DataPointDetailActivity : AtomBaseActivity
    {
        /// <summary>
        /// Ids of the points saved on this screen, returned to the caller by Close.
        /// </summary>
        private List<int> updateIdList = new List<int>();
        /// <summary>
        /// Loaded points in display order. Earlier batches are inserted at the front and later ones
        /// appended, so a point's position here is cursor, not its absolute index in the job.
        /// </summary>
        private List<PointPoco> points = new List<PointPoco>();

        /// <summary>
        /// The four section tables. Only layoutGnss and layoutOptical have their visibility changed
        /// in this class, and FindViews picks between them once, by instrument type.
        /// </summary>
        private TableLayout layoutGeneral;
        private TableLayout layoutGnss;
        private TableLayout layoutOptical;
        private TableLayout layoutStakeout;

        /// <summary>
        /// General fields shown for every point. The name and code rows are editable in edit mode.
        /// </summary>
        private TextView pointName;
        private TextView pointCode;
        private TextView pointType;
        private TextView ctrlPoint;
        private TextView datasetId;

        /// <summary>
        /// Grid values (north, east, elevation) and geographic values (latitude, longitude,
        /// height). ShowPointInfo picks which set is filled from the point's CoordinateType and
        /// isGridCoor. In edit mode, editing one set recomputes the other through UpdateNEE or
        /// UpdateLLH.
        /// </summary>
        private DistanceTextView north;
        private DistanceTextView east;
        private DistanceTextView elevation;
        private AngleTextView latitude;
        private AngleTextView longitude;
        private DistanceTextView height;

        /// <summary>
        /// A second geographic position, filled and shown only when MiscMethods.IsRawRtx accepts
        /// the point's reference frame.
        /// </summary>
        private AngleTextView latitudeRTX;
        private AngleTextView longitudeRTX;
        private DistanceTextView heightRTX;

        /// <summary>
        /// Reference system rows for that second position. They are shown and hidden together with
        /// it, except the tectonic plate row, which stays hidden even though its text is still
        /// written.
        /// </summary>
        private TextView referenceFrame;
        private TextView referenceSystemEpoch;
        private TextView referenceSystemTectonicPlate;
        private TextView rtxPositionType;

        /// <summary>
        /// GNSS quality rows, filled only when the instrument type is not Robot. A value of NaN or
        /// 0 blanks hPrecision, vPrecision and pdop.
        /// </summary>
        private DistanceTextView hPrecision;
        private DistanceTextView vPrecision;
        private DecimalTextView pdop;
        private TextView solutionType;
        private DistanceTextView antennaHeight;
        private DistanceTextView offsetNorth;
        private DistanceTextView offsetEast;
        private DistanceTextView offsetUp;

        /// <summary>
        /// Optical observation rows, filled only for Robot. The three precision rows are hidden in
        /// FindViews but still receive values.
        /// </summary>
        private AngleTextView ha;
        private AngleTextView va;
        private DistanceTextView sd;
        private AngleTextView haPrecision;
        private AngleTextView vaPrecision;
        private DistanceTextView sdPrecision;

        /// <summary>
        /// Station rows for optical points, filled in the Robot branch of ShowPointInfo.
        /// </summary>
        private TextView stationName;
        private DistanceTextView northStation;
        private DistanceTextView eastStation;
        private DistanceTextView elevationStation;

        /// <summary>
        /// Update time of the point, shown in device local time.
        /// </summary>
        private TextView dateTime;

        /// <summary>
        /// update and cancel are visible only in edit mode, previous and next only outside it. The
        /// field click handlers read update's visibility to tell which mode is active.
        /// </summary>
        private Button update;
        private Button cancel;
        private Button previous;
        private Button next;

        /// <summary>
        /// Navigation data read from the intent in Initialize. It supplies the job, filter flag,
        /// source type, solution type, start index and the activity that Close reports back to.
        /// </summary>
        private PointParam pointParam;
        /// <summary>
        /// Absolute index in the job of the shown point. It starts at pointParam.index, moves by
        /// one on each successful page, and is the base for every fetch offset.
        /// </summary>
        private int currIndex;
        /// <summary>
        /// The absolute index the screen was opened on, which is also the start of the first batch.
        /// </summary>
        private int initIndex;
        /// <summary>
        /// Number of entries in Points. Each handler that adds to Points adds the same count here,
        /// so cursor &lt; totalCount means the wanted point is already loaded.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Position of the shown point inside Points. It can differ from currIndex once earlier
        /// batches have been inserted in front.
        /// </summary>
        private int cursor;
        /// <summary>
        /// One loading dialog shared by every fetch. Each fetch shows it after starting and
        /// dismisses it in its continuation, and DestroyObjects dismisses it on teardown.
        /// </summary>
        private ProgressDialogView progress;
        /// <summary>
        /// Coordinate system of the job, used only by UpdateNEE and UpdateLLH for their transforms.
        /// </summary>
        private ICrs crs;

        /// <summary>
        /// Values captured each time a point is shown, written back by cancel_Click.
        /// </summary>
        private string originPointName;
        private string originPointCode;
        private string originAntennaHeight;

        /// <summary>
        /// Set through the ref argument of AtomMiscMethods.GetCrs in InitConfig. When false, the
        /// second coordinate set is blanked on display, not marked editable, not saved and not
        /// recomputed.
        /// </summary>
        private bool isGridCoor;

        /// <summary>
        /// Read once in FindViews. ShowPointInfo, Edit and update_Click branch on it and never read
        /// it again.
        /// </summary>
        private PositionInstrumentType instrumentType;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ActivityDataPointDetail);
        }

        /// <summary>
        /// Sets up the action bar with a single edit action, then reads pointParam before calling
        /// the base. InitFields, InitConfig and ShowPointInfo all read pointParam, so it has to be
        /// set before they run.
        /// </summary>
        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.txt_data_point_detail), PlateauService.jobService.ActiveJob);
                // The edit action's view ends up at actionViewList[0]; Edit hides it and
                // QuitEditMode shows it again by that index.
                actions = new List<CustomViewAction>
                {
                    new CustomViewAction(Resource.Id.menu_edit, Edit)
                };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.ActionBarDefault, actions);
            }
            // The extra under ConstValue.NavToKey is a PointParam serialized as JSON by the
            // calling screen.
            pointParam = JsonConvert.DeserializeObject<PointParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        /// <summary>
        /// Unhooks the two paging handlers. The null checks cover teardown before FindViews
        /// assigned the buttons.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (previous != null)
            {
                previous.Click -= previous_Click;
            }
            if (next != null)
            {
                next.Click -= next_Click;
            }
        }

        /// <summary>
        /// The dialog may still be showing if the activity goes away while a fetch is running, so
        /// it is dismissed here.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
        }

        /// <summary>
        /// Returns the ids of the points saved here, so the calling screen can refresh them. The
        /// list may be empty, and it holds the same id twice if a point was saved more than once.
        /// </summary>
        public override void Close()
        {
            // The result intent targets pointParam.typeActivity and carries updateIdList as JSON
            // under ConstValue.NavBackKey. Result.Ok is reported even when nothing was saved, in
            // which case the JSON is an empty list.
            var intent = new Android.Content.Intent(this, pointParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(updateIdList));
            SetResult(Result.Ok, intent);
            base.Close();
        }

        /// <summary>
        /// Looks up every view by id, hides the rows this screen never shows, and picks the GNSS or
        /// optical section. The lookups must finish before InitViews attaches handlers to these
        /// fields.
        /// </summary>
        protected override void FindViews()
        {
            layoutGeneral = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layout_general);
            layoutGnss = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layout_gnss);
            layoutOptical = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layout_optical);
            layoutStakeout = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.layout_stakeout);

            pointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_point_name);
            pointCode = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_point_code);
            pointType = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_point_type);
            ctrlPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_ctrl_point);
            datasetId = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_datasetID);
            ((View)datasetId.Parent).Visibility = ViewStates.Gone;

            north = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_north);
            east = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_east);
            elevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_elevation);
            latitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_northing);
            longitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_easting);
            height = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_height);

            latitudeRTX = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_rtx_northing);
            longitudeRTX = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_rtx_easting);
            heightRTX = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_rtx_height);

            referenceFrame = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_reference_frame);
            referenceSystemEpoch = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_reference_system_epoch);
            referenceSystemTectonicPlate = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_reference_system_tectonic_plate);
            ((View)referenceSystemTectonicPlate.Parent).Visibility = ViewStates.Gone;
            rtxPositionType = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_rtx_position_type);

            hPrecision = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_h_precision);
            vPrecision = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_v_precision);
            pdop = BaseViewMethods.FindViewById<DecimalTextView>(viewList, this, Resource.Id.txt_pdop);
            solutionType = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_solution_type);
            antennaHeight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_antenna_height);

            ha = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_hz_angle);
            va = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_v_angle);
            sd = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_slope_distance);
            // The three optical precision rows are hidden from the start and never shown again.
            haPrecision = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_hz_angle_precision);
            ((View)haPrecision.Parent).Visibility = ViewStates.Gone;
            vaPrecision = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.txt_v_angle_precision);
            ((View)vaPrecision.Parent).Visibility = ViewStates.Gone;
            sdPrecision = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_slope_distance_precision);
            ((View)sdPrecision.Parent).Visibility = ViewStates.Gone;

            stationName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_station_name);
            northStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_north_of_greater_mark_or_station);
            eastStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_east_of_greater_mark_or_station);
            elevationStation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_elevation_of_greater_mark_or_station);

            offsetNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_offset_north);
            offsetEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_offset_east);
            offsetUp = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.txt_offset_up);

            dateTime = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_datetime);

            update = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_update);
            // Update and Cancel start hidden, so the screen opens in view mode and every field
            // click handler returns early until Edit runs.
            cancel = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_cancel);
            ((View)update).Visibility = ViewStates.Gone;
            ((View)cancel).Visibility = ViewStates.Gone;
            previous = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_previous);
            next = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_next);

            // Any type other than Robot is treated as GNSS, both here and in ShowPointInfo, Edit
            // and update_Click.
            instrumentType = PlateauService.utilService.GetInstrumentType();
            if (instrumentType == PositionInstrumentType.Robot)
            {
                ((View)layoutGnss).Visibility = ViewStates.Gone;
                ((View)layoutOptical).Visibility = ViewStates.Visible;
            }
            else
            {
                ((View)layoutGnss).Visibility = ViewStates.Visible;
                ((View)layoutOptical).Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Both indices start at the tapped point. cursor keeps its default of 0 because the first
        /// batch begins at that same point.
        /// </summary>
        protected override void InitFields()
        {
            initIndex = pointParam.index;
            currIndex = pointParam.index;
            // Created here, before InitConfig shows it for the first fetch.
            progress = new ProgressDialogView(this, Resource.String.txt_loading, true, false, null, false, false);
        }

        /// <summary>
        /// Resolves the job's coordinate system and starts the first fetch. Everything shown on
        /// screen comes from the continuation, which runs on the UI thread because it uses the
        /// synchronization context captured here.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // isGridCoor is filled through the ref argument before any point is shown, because
                // ShowPointInfo branches on it.
                crs = AtomMiscMethods.GetCrs(pointParam.jobPoco, ref isGridCoor);
                // The batch is 200 points starting at the absolute index of the tapped point.
                // Points before it are loaded later, on demand, by previous_Click.
                PlateauService.dataService.ListPointsOfJobAsync(
                    pointParam.jobPoco,
                    AtomMiscMethods.IsDataOrderDesending(),
                    PlateauService.coordSysService.DefaultCrs,
                    pointParam.flag,
                    pointParam.sourceType,
                    currIndex,
                    ServiceConst.GeoObjOneTime,
                    pointParam.solutionType).ContinueWith(x =>
                            {
                                // Dismissing before any check closes the dialog whatever the
                                // task's outcome.
                                progress.Dismiss();
                                // A faulted or cancelled task skips everything below, so the
                                // screen stays without a point and the paging buttons keep their
                                // default state.
                                if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                                {
                                    if (x.Result != null && x.Result.Count > 0)
                                    {
                                        // totalCount tracks how many points are held in Points,
                                        // not how many the job has. The next and previous handlers
                                        // compare cursor against it to decide whether another
                                        // batch has to be fetched.
                                        totalCount += x.Result.Count;

                                        Points.AddRange(x.Result);
                                        // The first batch starts at currIndex, so the selected
                                        // point sits at offset currIndex - initIndex, which is 0
                                        // at this point. That matches cursor, which has not yet
                                        // been moved from its default of 0.
                                        ShowPointInfo(Points[currIndex - initIndex]);
                                    }

                                    // Index 0 is the first point of the job, so there is nothing
                                    // to page back to.
                                    if (currIndex - 1 < 0)
                                    {
                                        ((View)previous).Enabled = false;
                                    }
                                    // If the batch held a single point, it is the only one from
                                    // here on, so next is disabled.
                                    if (totalCount == 1)
                                    {
                                        ((View)next).Enabled = false;
                                    }
                                }
                            },
                            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                // The dialog is shown only after the request has been started, and the
                // continuation above dismisses it.
                progress.Show();
            }
            catch (Exception exc)
            {
                // A synchronous failure, from GetCrs or from starting the request, is logged, the
                // dialog is closed and no point is shown.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(exc.ToString());
            }
        }

        /// <summary>
        /// Points with a blank name are shown like any other point, with an empty name field.
        /// </summary>
        private void ShowPointInfo(PointPoco point)
        {

            // A null point leaves the previous point's values on screen.
            if (point == null)
            {
                return;
            }

            #region general
            // Fields are filled in order general, position, instrument-specific, stakeout, and
            // then time. The stakeout test further down reads pointType.Text, so the type has to
            // be set before that test.
            pointName.Text = point.Name;
            // The original values are kept so Cancel can put back exactly what was displayed.
            originPointName = point.Name;
            pointCode.Text = point.Code;
            originPointCode = point.Code;
            // This localized text is compared later with the stakeout label to decide whether the
            // offset rows appear.
            pointType.Text = AtomTypeParseMethods.GetPointType(point, Resources);
            ctrlPoint.Text = AtomValidateMethods.IsCtrlPoint(point, Resources);
            // Invariant culture keeps the number format independent of the device locale, as for
            // every numeric field on this screen.
            datasetId.Text = point.DataSetId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            #endregion

            #region position
            // Angle-only points have no position, so all coordinate fields are blanked.
            if (AtomValidateMethods.IsAngleOnlyPoint(point, Resources))
            {
                north.DistanceText = string.Empty;
                east.DistanceText = string.Empty;
                elevation.DistanceText = string.Empty;
                latitude.AngleText = string.Empty;
                longitude.AngleText = string.Empty;
                height.DistanceText = string.Empty;
            }
            else if (point.CoordinateType == CoordinateType.NEE)
            {
                // Grid values are always shown for an NEE point. Only the geographic set depends
                // on isGridCoor.
                north.DistanceText = point.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                east.DistanceText = point.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                elevation.DistanceText = point.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // The second coordinate set is only meaningful when the job has a grid system.
                // Otherwise it is left blank rather than showing values from a system that does
                // not apply.
                if (isGridCoor)
                {
                    latitude.AngleText = point.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    longitude.AngleText = point.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    height.DistanceText = point.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    latitude.AngleText = string.Empty;
                    longitude.AngleText = string.Empty;
                    height.DistanceText = string.Empty;
                }
            }
            else if (point.CoordinateType == CoordinateType.Geodetictype || point.CoordinateType == CoordinateType.Typeellipsoidal)
            {
                // Ellipsoidal points are displayed like geodetic ones, with geographic values
                // always shown and grid values only when isGridCoor is set.
                latitude.AngleText = point.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                longitude.AngleText = point.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                height.DistanceText = point.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (isGridCoor)
                {
                    north.DistanceText = point.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    east.DistanceText = point.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    elevation.DistanceText = point.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    north.DistanceText = string.Empty;
                    east.DistanceText = string.Empty;
                    elevation.DistanceText = string.Empty;
                }
            }

            // Robot fills the optical and station rows and does not touch the GNSS rows. Any other
            // instrument fills the GNSS rows and does not touch the optical ones.
            if (instrumentType == PositionInstrumentType.Robot)
            {
                // Without a coordinate system, optical points have no geographic values to show,
                // so those rows are hidden.
                if (!AtomValidateMethods.IsCoordSysExist(pointParam.jobPoco.CoordSys))
                {
                    ((View)latitude.Parent).Visibility = ViewStates.Gone;
                    ((View)longitude.Parent).Visibility = ViewStates.Gone;
                    ((View)height.Parent).Visibility = ViewStates.Gone;
                }

                // Observed angles and slope distance are shown as stored, with no NaN check.
                ha.AngleText = point.HA.ToString(System.Globalization.CultureInfo.InvariantCulture);
                va.AngleText = point.VA.ToString(System.Globalization.CultureInfo.InvariantCulture);
                sd.DistanceText = point.SD.ToString(System.Globalization.CultureInfo.InvariantCulture);
                haPrecision.AngleText = point.HAPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                vaPrecision.AngleText = point.VAPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                sdPrecision.DistanceText = point.SDPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Station name and coordinates of the setup the observation was made from.
                stationName.Text = point.StationName;
                northStation.DistanceText = point.StationNorth.ToString(System.Globalization.CultureInfo.InvariantCulture);
                eastStation.DistanceText = point.StationEast.ToString(System.Globalization.CultureInfo.InvariantCulture);
                elevationStation.DistanceText = point.StationElevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                // The visibility of these rows is set again for every point, because the previous
                // point may have used a different reference frame.
                if (MiscMethods.IsRawRtx(point.ReferenceSystemReferenceFrame))
                {
                    ((View)latitudeRTX.Parent).Visibility = ViewStates.Visible;
                    ((View)longitudeRTX.Parent).Visibility = ViewStates.Visible;
                    ((View)heightRTX.Parent).Visibility = ViewStates.Visible;
                    ((View)referenceFrame.Parent).Visibility = ViewStates.Visible;
                    ((View)referenceSystemEpoch.Parent).Visibility = ViewStates.Visible;
                    ((View)referenceSystemTectonicPlate.Parent).Visibility = ViewStates.Gone;
                    ((View)rtxPositionType.Parent).Visibility = ViewStates.Visible;
                    latitudeRTX.AngleText = point.LatitudeRTX.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    longitudeRTX.AngleText = point.LongitudeRTX.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    heightRTX.DistanceText = point.HeightRTX.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // The comparison ignores case. An unknown frame is displayed as ITRF2020
                    // instead of the word Unknown.
                    if (point.ReferenceSystemReferenceFrame.ToUpperInvariant() == ReferenceFrameRtx.Unknown.ToString().ToUpperInvariant())
                    {
                        // Only the display changes; the stored frame string keeps its value.
                        referenceFrame.Text = ReferenceFrameRtx.ITRF2020.ToString();
                    }
                    else
                    {
                        referenceFrame.Text = point.ReferenceSystemReferenceFrame;
                    }
                    // Epoch, tectonic plate and position type are copied as stored.
                    referenceSystemEpoch.Text = point.ReferenceSystemEpoch.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    referenceSystemTectonicPlate.Text = point.ReferenceSystemTectonicPlate;
                    rtxPositionType.Text = point.RtxPositionType;
                }
                else
                {
                    ((View)latitudeRTX.Parent).Visibility = ViewStates.Gone;
                    ((View)longitudeRTX.Parent).Visibility = ViewStates.Gone;
                    ((View)heightRTX.Parent).Visibility = ViewStates.Gone;
                    ((View)referenceFrame.Parent).Visibility = ViewStates.Gone;
                    ((View)referenceSystemEpoch.Parent).Visibility = ViewStates.Gone;
                    ((View)referenceSystemTectonicPlate.Parent).Visibility = ViewStates.Gone;
                    ((View)rtxPositionType.Parent).Visibility = ViewStates.Gone;
                }

                // NaN and 0 both mean no precision was recorded, so the field is left blank rather
                // than showing 0.
                if (double.IsNaN(point.HPrecision) || point.HPrecision == 0)
                {
                    hPrecision.DistanceText = string.Empty;
                }
                else
                {
                    hPrecision.DistanceText = point.HPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (double.IsNaN(point.VPrecision) || point.VPrecision == 0)
                {
                    vPrecision.DistanceText = string.Empty;
                }
                else
                {
                    vPrecision.DistanceText = point.VPrecision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (double.IsNaN(point.PDOP) || point.PDOP == 0)
                {
                    pdop.DecimalText = string.Empty;
                }
                else
                {
                    // PDOP is shown with one decimal place, so 1.234 is displayed as "1.2".
                    pdop.DecimalText = point.PDOP.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
                }
                // The numeric solution type is turned into a localized label through the app
                // resources.
                solutionType.Text = AtomTypeParseMethods.GetSolutionType(Resources, point.SolutionType);
                // Unlike the precision fields, an antenna height of 0 is shown as "0"; only NaN
                // blanks it.
                if (double.IsNaN(point.AntennaHeight))
                {
                    antennaHeight.DistanceText = string.Empty;
                }
                else
                {
                    antennaHeight.DistanceText = point.AntennaHeight.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                // The original value is taken from the displayed text, not from the raw number, so
                // a NaN height restores as blank on Cancel.
                originAntennaHeight = antennaHeight.DistanceText;
            }

            // Stakeout offsets appear only when the point type text matches the stakeout label.
            if (pointType.Text == Resources.GetString(Resource.String.txt_stakeout_point))
            {
                ((View)offsetNorth.Parent).Visibility = ViewStates.Visible;
                ((View)offsetEast.Parent).Visibility = ViewStates.Visible;
                ((View)offsetUp.Parent).Visibility = ViewStates.Visible;
                // Offsets blank only on NaN, so a zero offset is shown as "0". For example,
                // OffsetNorth 0.0 displays "0", while NaN displays an empty field.
                if (double.IsNaN(point.OffsetNorth))
                {
                    offsetNorth.DistanceText = string.Empty;
                }
                else
                {
                    offsetNorth.DistanceText = point.OffsetNorth.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (double.IsNaN(point.OffsetEast))
                {
                    offsetEast.DistanceText = string.Empty;
                }
                else
                {
                    offsetEast.DistanceText = point.OffsetEast.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                if (double.IsNaN(point.OffsetUp))
                {
                    offsetUp.DistanceText = string.Empty;
                }
                else
                {
                    offsetUp.DistanceText = point.OffsetUp.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                ((View)offsetNorth.Parent).Visibility = ViewStates.Gone;
                ((View)offsetEast.Parent).Visibility = ViewStates.Gone;
                ((View)offsetUp.Parent).Visibility = ViewStates.Gone;
            }
            #endregion

            #region stakeout
            // The time is converted to device local time before display.
            dateTime.Text = point.UpdateTime.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
            #endregion
        }

        /// <summary>
        /// The editable field handlers are attached to each field's parent row, so a tap anywhere
        /// on the row opens its dialog. Each handler returns at once outside edit mode.
        /// </summary>
        protected override void InitViews()
        {
            previous.Click += previous_Click;
            next.Click += next_Click;
            update.Click += update_Click;
            cancel.Click += cancel_Click;
            ((View)pointName.Parent).Click += pointName_Click;
            ((View)pointCode.Parent).Click += pointCode_Click;
            ((View)antennaHeight.Parent).Click += antennaHeight_Click;
            ((View)longitude.Parent).Click += longitude_Click;
            ((View)latitude.Parent).Click += latitude_Click;
            ((View)height.Parent).Click += height_Click;
            ((View)north.Parent).Click += north_Click;
            ((View)east.Parent).Click += east_Click;
            ((View)elevation.Parent).Click += elevation_Click;
        }

        /// <summary>
        /// Moves to absolute index currIndex - 1. If that point is already in Points it is shown
        /// directly; otherwise a batch ending just before currIndex is fetched and inserted at the
        /// front. currIndex itself is not checked here; the button is disabled once currIndex
        /// reaches 0.
        /// </summary>
        private void previous_Click(object sender, System.EventArgs e)
        {
            try
            {
                // cursor indexes Points, while currIndex is the absolute position in the job. They
                // move together, except when a batch is inserted in front and cursor is re-based.
                cursor--;
                // A cursor below 0 means the point before the first loaded one is needed, so an
                // earlier batch has to be fetched.
                if (cursor < 0)
                {
                    // Fewer than 200 points lie before currIndex, so fetch exactly the points from
                    // 0 to currIndex - 1. For example, with currIndex 50 this fetches 50 points,
                    // covering indices 0 to 49.
                    if (currIndex - ServiceConst.GeoObjOneTime < 0)
                    {
                        // Start 0 with count currIndex covers every point before the current one,
                        // so this is the last fetch needed to reach the start of the job.
                        PlateauService.dataService.ListPointsOfJobAsync(
                            pointParam.jobPoco,
                            AtomMiscMethods.IsDataOrderDesending(),
                            PlateauService.coordSysService.DefaultCrs,
                            pointParam.flag,
                            pointParam.sourceType,
                            0,
                            currIndex,
                            pointParam.solutionType).ContinueWith(x =>
                            {
                                // The dialog is closed before any result check, as in the other
                                // fetches.
                                progress.Dismiss();
                                if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                                {
                                    if (x.Result != null && x.Result.Count > 0)
                                    {
                                        totalCount += x.Result.Count;

                                        // Inserting moves every loaded point up by x.Result.Count,
                                        // which is why cursor is recomputed here instead of being
                                        // decremented.
                                        Points.InsertRange(0, x.Result);
                                        // After inserting, the wanted point (absolute currIndex -
                                        // 1) is at list position currIndex - 1. With currIndex 50,
                                        // the batch covers 0 to 49 and cursor becomes 49.
                                        cursor = currIndex - 1;
                                        ShowPointInfo(Points[cursor]);

                                        // currIndex is decremented only after a point has been
                                        // shown, so it always names the point on screen.
                                        currIndex--;

                                        ((View)next).Enabled = true;
                                        // Absolute index 0 is the first point of the job, so
                                        // paging back stops there.
                                        if (currIndex <= 0)
                                        {
                                            ((View)previous).Enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        // Nothing came back, so cursor is restored to the point
                                        // still on screen.
                                        cursor++;
                                        ((View)previous).Enabled = false;
                                    }
                                }
                            },
                            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                        // The dialog is shown after the request starts and is dismissed by the
                        // continuation above.
                        progress.Show();
                    }
                    else
                    {
                        // A full window of 200 ends just before currIndex. With currIndex 450,
                        // this fetches indices 250 to 449.
                        PlateauService.dataService.ListPointsOfJobAsync(
                            pointParam.jobPoco,
                            AtomMiscMethods.IsDataOrderDesending(),
                            PlateauService.coordSysService.DefaultCrs,
                            pointParam.flag,
                            pointParam.sourceType,
                            currIndex - ServiceConst.GeoObjOneTime,
                            ServiceConst.GeoObjOneTime,
                            pointParam.solutionType).ContinueWith(x =>
                            {
                                // Closed before the result check so it disappears in every
                                // outcome.
                                progress.Dismiss();
                                if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                                {
                                    if (x.Result != null && x.Result.Count > 0)
                                    {
                                        // The counter grows with the batch so that next_Click's
                                        // cursor < totalCount test still covers the whole list,
                                        // including the inserted front part.
                                        totalCount += x.Result.Count;

                                        // All previously loaded points move up by x.Result.Count.
                                        // For example, with 200 new entries the point that was at
                                        // 0 moves to 200.
                                        Points.InsertRange(0, x.Result);
                                        // The inserted batch ends right before the old first
                                        // element, so its last entry is the wanted point. With 200
                                        // results, cursor becomes 199.
                                        cursor = x.Result.Count - 1;
                                        // The point at list position cursor is now the one at
                                        // absolute index currIndex - 1, and the points after it
                                        // keep their order.
                                        ShowPointInfo(Points[cursor]);

                                        // Decremented only after a non-empty batch, so a failed
                                        // fetch leaves currIndex on the point still shown.
                                        currIndex--;

                                        ((View)next).Enabled = true;
                                        // Reached only when a full batch ended exactly at index 0.
                                        if (currIndex <= 0)
                                        {
                                            ((View)previous).Enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        // Nothing came back, so cursor is put back on the point
                                        // still shown and paging back stops.
                                        cursor++;
                                        ((View)previous).Enabled = false;
                                    }
                                }
                            },
                            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                        // Shown after the request starts, as in the other branch.
                        progress.Show();
                    }
                }
                else
                {
                    // The previous point is already loaded, so no fetch is needed.
                    ShowPointInfo(Points[cursor]);
                    // currIndex follows cursor down by one, so both keep naming the same point.
                    currIndex--;
                    ((View)next).Enabled = true;

                    if (currIndex <= 0)
                    {
                        ((View)previous).Enabled = false;
                    }
                }
            }
            catch (Exception exc)
            {
                // After an exception, both buttons are re-enabled so the user can try paging
                // again.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(exc.ToString());
                ((View)previous).Enabled = true;
                ((View)next).Enabled = true;
            }
        }

        /// <summary>
        /// Moves to absolute index currIndex + 1. A point already in Points is shown directly;
        /// otherwise the batch starting at currIndex + 1 is appended, and its first entry lands at
        /// the new cursor position.
        /// </summary>
        private void next_Click(object sender, System.EventArgs e)
        {
            try
            {
                // cursor moves before the check, so every path that fails to show a new point has
                // to move it back.
                cursor++;
                // Points are still loaded ahead of the cursor.
                if (cursor < totalCount)
                {
                    // Shows the already-loaded point at the new cursor position.
                    ShowPointInfo(Points[cursor]);
                    // For example, opened at index 0 with 200 loaded and now on cursor 199 and
                    // currIndex 199: the lookup below asks for index 200 with a count of 1.
                    currIndex++;

                    ((View)previous).Enabled = true;

                    // This is the last loaded point, so a one-point lookup decides whether next
                    // stays enabled. Without it, the button would stay on at the end of the job.
                    if (cursor == totalCount - 1)
                    {
                        // determine next point wether exist
                        JudgeNextNoPoint(currIndex);
                    }
                }
                else
                {
                    // The cursor ran past the loaded points, so the next batch of 200 is appended.
                    // Its first entry lands at the new cursor position.
                    PlateauService.dataService.ListPointsOfJobAsync(
                        pointParam.jobPoco,
                        AtomMiscMethods.IsDataOrderDesending(),
                        PlateauService.coordSysService.DefaultCrs,
                        pointParam.flag,
                        pointParam.sourceType,
                        currIndex + 1,
                        ServiceConst.GeoObjOneTime,
                        pointParam.solutionType).ContinueWith(x =>
                        {
                            // Closed first so the dialog never stays up, whatever the task's
                            // outcome.
                            progress.Dismiss();
                            if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                            {
                                if (x.Result != null && x.Result.Count > 0)
                                {
                                    // Added before reading Points[cursor], which keeps totalCount
                                    // equal to the list length.
                                    totalCount += x.Result.Count;

                                    // Appending does not move earlier positions. cursor equalled
                                    // the old totalCount, so it now points at the first entry of
                                    // the new batch, the point at absolute currIndex + 1.
                                    Points.AddRange(x.Result);
                                    ShowPointInfo(Points[cursor]);
                                    // Advanced only after a point was actually shown.
                                    currIndex++;

                                    ((View)previous).Enabled = true;
                                    if (cursor >= totalCount)
                                    {
                                        ((View)next).Enabled = false;
                                    }
                                }
                                else
                                {
                                    // Nothing more came back, so cursor returns to the last shown
                                    // point and next is disabled.
                                    cursor--;
                                    ((View)next).Enabled = false;
                                }
                            }
                        },
                        System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                    progress.Show();
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and both buttons re-enabled so paging can be tried again.
                this.Logger().Error(exc.ToString());
                ((View)previous).Enabled = true;
                ((View)next).Enabled = true;
            }
        }

        /// <summary>
        /// Asks for one point at judgeIndex + 1 and enables next only if one exists. The
        /// pre-increment in the call supplies that + 1.
        /// </summary>
        private void JudgeNextNoPoint(int judgeIndex)
        {
            // Uses the shared progress dialog, so the one-point lookup shows the loading dialog
            // while it runs.
            PlateauService.dataService.ListPointsOfJobAsync(
                            pointParam.jobPoco,
                            AtomMiscMethods.IsDataOrderDesending(),
                            PlateauService.coordSysService.DefaultCrs,
                            pointParam.flag,
                            pointParam.sourceType,
                            ++judgeIndex,
                            1,
                            pointParam.solutionType).ContinueWith(x =>
                            {
                                // Closes the dialog that was shown when this lookup started.
                                progress.Dismiss();
                                // A faulted or cancelled lookup leaves next as it was.
                                if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                                {
                                    if (x.Result != null && x.Result.Count > 0)
                                    {
                                        ((View)next).Enabled = true;
                                    }
                                    else
                                    {
                                        ((View)next).Enabled = false;
                                    }
                                }
                            },
                            System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            progress.Show();
        }

        /// <summary>
        /// The setter replaces the list without touching totalCount or cursor, so a caller that
        /// assigns it has to keep those consistent with the new list.
        /// </summary>
        public List<PointPoco> Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }

        /// <summary>
        /// Enters edit mode. The Update button's visibility serves as the edit-mode flag for every
        /// field click handler. Red text marks the fields that can be edited for this point's
        /// source and coordinate type.
        /// </summary>
        private void Edit(object sender, EventArgs e)
        {
            // A failure, such as Points[cursor] with nothing loaded yet, is caught below and only
            // logged.
            try
            {
                // Hiding the edit action prevents Edit from running again while edit mode is on.
                actionViewList[0].Visibility = ViewStates.Gone;
                ((View)update).Visibility = ViewStates.Visible;
                ((View)cancel).Visibility = ViewStates.Visible;
                ((View)previous).Visibility = ViewStates.Gone;
                ((View)next).Visibility = ViewStates.Gone;
                // Name and code are marked editable for every point, whatever its source or
                // instrument.
                pointName.SetTextColor(Color.Red);
                pointCode.SetTextColor(Color.Red);

                // Antenna height is marked only for GNSS points, because its row belongs to the
                // GNSS section.
                if (instrumentType != PositionInstrumentType.Robot)
                {
                    antennaHeight.SetTextColor(Color.Red);
                }
                // This is a flag test, so any source type that includes RawSurvey gets editable
                // coordinates here.
                if ((Points[cursor].SourceType & FeatureSourceType.RawSurvey) == FeatureSourceType.RawSurvey)
                {
                    // Only the set that matches the point's CoordinateType is always marked. The
                    // other set is marked only when isGridCoor makes it meaningful.
                    if (Points[cursor].CoordinateType == CoordinateType.NEE)
                    {
                        north.SetTextColor(Color.Red);
                        east.SetTextColor(Color.Red);
                        elevation.SetTextColor(Color.Red);
                        if (isGridCoor)
                        {
                            latitude.SetTextColor(Color.Red);
                            longitude.SetTextColor(Color.Red);
                            height.SetTextColor(Color.Red);
                        }
                    }
                    else if (Points[cursor].CoordinateType == CoordinateType.Geodetictype)
                    {
                        latitude.SetTextColor(Color.Red);
                        longitude.SetTextColor(Color.Red);
                        height.SetTextColor(Color.Red);
                        if (isGridCoor)
                        {
                            north.SetTextColor(Color.Red);
                            east.SetTextColor(Color.Red);
                            elevation.SetTextColor(Color.Red);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        /// <summary>
        /// Only name, code and antenna height are restored. Coordinate fields are left as edited
        /// until the next point is shown.
        /// </summary>
        private void cancel_Click(object sender, EventArgs e)
        {
            // The restored values are the ones captured by ShowPointInfo for this point.
            pointName.Text = originPointName;
            pointCode.Text = originPointCode;
            antennaHeight.DistanceText = originAntennaHeight;
            QuitEditMode();
        }

        /// <summary>
        /// Copies the displayed values into the cached point, then writes it to the data service.
        /// Only a successful write records the id and leaves edit mode.
        /// </summary>
        private void update_Click(object sender, EventArgs e)
        {
            try
            {
                // A point name is required. An empty or whitespace-only name shows a popup and
                // nothing is saved.
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, pointName.Text, Resource.String.txt_point_name))
                {
                    return;
                }

                // The edits go into the cached PointPoco first, so Points holds them even if the
                // save below fails.
                Points[cursor].Name = pointName.Text;
                Points[cursor].Code = pointCode.Text;

                if (instrumentType != PositionInstrumentType.Robot)
                {
                    // A blank antenna height keeps the stored value instead of being parsed.
                    if (!string.IsNullOrWhiteSpace(antennaHeight.DistanceText))
                    {
                        Points[cursor].AntennaHeight = ValueParseMethods.DoubleParse(antennaHeight.DistanceText);
                    }
                }

                // Unlike Edit, this is an exact match on RawSurvey.
                if (Points[cursor].SourceType == FeatureSourceType.RawSurvey)
                {
                    // The coordinate set matching the point's type is always written. The other
                    // set is written only when isGridCoor is set, mirroring what Edit marked.
                    if (Points[cursor].CoordinateType == CoordinateType.NEE)
                    {
                        Points[cursor].North = ValueParseMethods.DoubleParse(north.DistanceText);
                        Points[cursor].East = ValueParseMethods.DoubleParse(east.DistanceText);
                        Points[cursor].Elevation = ValueParseMethods.DoubleParse(elevation.DistanceText);
                        if (isGridCoor)
                        {
                            Points[cursor].Latitude = ValueParseMethods.DoubleParse(latitude.AngleText);
                            Points[cursor].Longitude = ValueParseMethods.DoubleParse(longitude.AngleText);
                            Points[cursor].Height = ValueParseMethods.DoubleParse(height.DistanceText);
                        }
                    }
                    else if (Points[cursor].CoordinateType == CoordinateType.Geodetictype)
                    {
                        Points[cursor].Latitude = ValueParseMethods.DoubleParse(latitude.AngleText);
                        Points[cursor].Longitude = ValueParseMethods.DoubleParse(longitude.AngleText);
                        Points[cursor].Height = ValueParseMethods.DoubleParse(height.DistanceText);
                        if (isGridCoor)
                        {
                            Points[cursor].North = ValueParseMethods.DoubleParse(north.DistanceText);
                            Points[cursor].East = ValueParseMethods.DoubleParse(east.DistanceText);
                            Points[cursor].Elevation = ValueParseMethods.DoubleParse(elevation.DistanceText);
                        }
                    }
                }
                else if (Points[cursor].SourceType == FeatureSourceType.RawImport || Points[cursor].SourceType == FeatureSourceType.RawStakeout)
                {
                    // Elevation is saved only with a grid system, though height is saved in either
                    // case.
                    if (isGridCoor)
                    {
                        Points[cursor].Elevation = ValueParseMethods.DoubleParse(elevation.DistanceText);
                    }
                    Points[cursor].Height = ValueParseMethods.DoubleParse(height.DistanceText);
                    // The second height is saved only for points whose frame passes IsRawRtx,
                    // which are the points whose heightRTX row is shown.
                    if (MiscMethods.IsRawRtx(Points[cursor].ReferenceSystemReferenceFrame))
                    {
                        Points[cursor].HeightRTX = ValueParseMethods.DoubleParse(heightRTX.DistanceText);
                    }
                }

                // The feature is fetched, filled from the edited point and then written back.
                // Either step failing shows the same save-failed message, and the point stays in
                // edit mode.
                IGeoFeature geoFeature = PlateauService.dataService.GetGeoFeature(Points[cursor].Id);
                // SetGeoFeature fills the fetched feature from the edited point. A false result
                // stops the save before anything is written.
                if (!PlateauService.dataService.SetGeoFeature(geoFeature, Points[cursor]))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.msg_save_failed);
                    return;
                }

                // The update is the actual write. A failed result keeps edit mode open, so the
                // user can retry or cancel.
                if (!PlateauService.dataService.UpdateGeoFeature(geoFeature).IsSuccess())
                {
                    BasePopupMethods.AlertOK(this, Resource.String.msg_save_failed);
                    return;
                }
                // The id is recorded only after a successful write, so Close reports only points
                // that were actually saved.
                updateIdList.Add(Points[cursor].Id);

                // Leaving edit mode also brings previous and next back.
                QuitEditMode();
            }
            catch (Exception exc)
            {
                // Any exception from parsing or from the data service shows the same message as a
                // failed write, and edit mode stays open.
                BasePopupMethods.AlertOK(this, Resource.String.msg_save_failed);
                this.Logger().Error(exc.ToString());
            }
        }

        /// <summary>
        /// Restores the view mode controls and resets every editable field to black text.
        /// </summary>
        private void QuitEditMode()
        {
            // All nine editable fields are reset to black, whichever of them Edit actually marked.
            actionViewList[0].Visibility = ViewStates.Visible;
            ((View)update).Visibility = ViewStates.Gone;
            ((View)cancel).Visibility = ViewStates.Gone;
            ((View)previous).Visibility = ViewStates.Visible;
            ((View)next).Visibility = ViewStates.Visible;
            pointName.SetTextColor(Color.Black);
            pointCode.SetTextColor(Color.Black);
            antennaHeight.SetTextColor(Color.Black);
            north.SetTextColor(Color.Black);
            east.SetTextColor(Color.Black);
            elevation.SetTextColor(Color.Black);
            latitude.SetTextColor(Color.Black);
            longitude.SetTextColor(Color.Black);
            height.SetTextColor(Color.Black);
        }

        /// <summary>
        /// Opens a text dialog for the point name. The value goes only to the label; update_Click
        /// copies it into Points.
        /// </summary>
        private void pointName_Click(object sender, EventArgs e)
        {
            // A click outside edit mode does nothing.
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            // The input view is inflated without a parent and belongs to the dialog; the last
            // callback disposes it.
            var editText = (EditText)LayoutInflater.Inflate(Resource.Layout.DialogInput, null);
            editText.Text = pointName.Text;

            // The positive callback copies the text and returns true; the final callback hides the
            // keyboard and disposes the input view.
            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    // Only the label changes here. The point itself keeps its name until Update.
                    pointName.Text = editText.Text;
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Works like pointName_Click, for the code field.
        /// </summary>
        private void pointCode_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            var editText = (EditText)LayoutInflater.Inflate(Resource.Layout.DialogInput, null);
            editText.Text = pointCode.Text;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    // Only the label changes; update_Click copies it into the point.
                    pointCode.Text = editText.Text;
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// There is no instrument check here, because the row sits in the GNSS section, which
        /// FindViews hides for Robot.
        /// </summary>
        private void antennaHeight_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            var editText = (DistanceEditText)LayoutInflater.Inflate(Resource.Layout.DialogDistanceInput, null);
            editText.DistanceText = antennaHeight.DistanceText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    antennaHeight.DistanceText = editText.DistanceText;
                    // A blank entry, or a stored height that is NaN, skips the height shift and
                    // only updates the label.
                    if (!string.IsNullOrWhiteSpace(antennaHeight.DistanceText) && !double.IsNaN(Points[cursor].AntennaHeight))
                    {
                        // A change in antenna height moves the ground point by the same amount in
                        // the opposite direction. For example, going from 1.5 to 2.0 gives a delta
                        // of 0.5, and a height of 100.0 becomes 99.5. Only the display changes
                        // here; the values are stored on Update.
                        double delta = ValueParseMethods.DoubleParse(antennaHeight.DistanceText) - Points[cursor].AntennaHeight;
                        // Only imported and stakeout points have their heights shifted. Raw survey
                        // points keep their heights when the antenna height changes.
                        if (Points[cursor].SourceType == FeatureSourceType.RawImport || Points[cursor].SourceType == FeatureSourceType.RawStakeout)
                        {
                            // delta is always measured from the stored antenna height, so repeated
                            // edits do not add up. For example, with stored 1.5 and height 100.0,
                            // entering 2.0 shows 99.5, and entering 1.8 afterwards shows 99.7, not
                            // 99.2.
                            height.DistanceText = (Points[cursor].Height - delta).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            elevation.DistanceText = (Points[cursor].Elevation - delta).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            if (MiscMethods.IsRawRtx(Points[cursor].ReferenceSystemReferenceFrame))
                            {
                                // The second height shifts by the same delta, but only for frames
                                // that pass IsRawRtx.
                                heightRTX.DistanceText = (Points[cursor].HeightRTX - delta).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Edits the displayed longitude of a raw survey point, then refreshes the grid set from
        /// the three geographic fields.
        /// </summary>
        private void longitude_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            // Only raw survey points allow their coordinates to be edited.
            if (Points[cursor].SourceType != FeatureSourceType.RawSurvey)
            {
                // This is an exact match on RawSurvey, while Edit marks fields with a flag test.
                return;
            }

            var editText = (AngleEditText)LayoutInflater.Inflate(Resource.Layout.DialogAngleInput, null);
            editText.AngleText = longitude.AngleText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    // The label is set first, because UpdateNEE reads its values from the labels.
                    longitude.AngleText = editText.AngleText;
                    // The grid values are recomputed so both coordinate sets stay consistent.
                    UpdateNEE();
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Works like longitude_Click, for latitude.
        /// </summary>
        private void latitude_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            if (Points[cursor].SourceType != FeatureSourceType.RawSurvey)
            {
                return;
            }

            var editText = (AngleEditText)LayoutInflater.Inflate(Resource.Layout.DialogAngleInput, null);
            editText.AngleText = latitude.AngleText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    // Set before UpdateNEE so the transform reads the new latitude.
                    latitude.AngleText = editText.AngleText;
                    UpdateNEE();
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Works like longitude_Click, for height.
        /// </summary>
        private void height_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            if (Points[cursor].SourceType != FeatureSourceType.RawSurvey)
            {
                return;
            }

            var editText = (DistanceEditText)LayoutInflater.Inflate(Resource.Layout.DialogDistanceInput, null);
            editText.DistanceText = height.DistanceText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    // Set before UpdateNEE so the transform reads the new height.
                    height.DistanceText = editText.DistanceText;
                    UpdateNEE();
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Edits the displayed north value of a raw survey point, then refreshes the geographic set
        /// from the three grid fields.
        /// </summary>
        private void north_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            if (Points[cursor].SourceType != FeatureSourceType.RawSurvey)
            {
                return;
            }

            var editText = (DistanceEditText)LayoutInflater.Inflate(Resource.Layout.DialogDistanceInput, null);
            editText.DistanceText = north.DistanceText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    // The label is set first, because UpdateLLH reads its values from the labels.
                    north.DistanceText = editText.DistanceText;
                    // The geographic values are recomputed from the edited grid values.
                    UpdateLLH();
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Works like north_Click, for east.
        /// </summary>
        private void east_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            if (Points[cursor].SourceType != FeatureSourceType.RawSurvey)
            {
                return;
            }

            var editText = (DistanceEditText)LayoutInflater.Inflate(Resource.Layout.DialogDistanceInput, null);
            editText.DistanceText = east.DistanceText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    // Set before UpdateLLH so the transform uses the new value.
                    east.DistanceText = editText.DistanceText;
                    UpdateLLH();
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Works like north_Click, for elevation.
        /// </summary>
        private void elevation_Click(object sender, EventArgs e)
        {
            if (((View)update).Visibility != ViewStates.Visible)
            {
                return;
            }

            if (Points[cursor].SourceType != FeatureSourceType.RawSurvey)
            {
                return;
            }

            var editText = (DistanceEditText)LayoutInflater.Inflate(Resource.Layout.DialogDistanceInput, null);
            editText.DistanceText = elevation.DistanceText;

            BasePopupMethods.AlertCustomView(
                this,
                Resource.String.txt_input,
                editText,
                () =>
                {
                    // Set before UpdateLLH so the transform uses the new value.
                    elevation.DistanceText = editText.DistanceText;
                    UpdateLLH();
                    return true;
                },
                null,
                0,
                (sc, ec) =>
                {
                    BaseMiscMethods.HideKeyboard(this, editText.WindowToken);
                    BaseDisposeMethods.DisposeView(editText);
                });
        }

        /// <summary>
        /// Converts the displayed latitude, longitude and height into north, east and elevation.
        /// This does nothing unless the job has a grid system, because crs only supports the
        /// transform in that case.
        /// </summary>
        private void UpdateNEE()
        {
            // Without a grid system, the grid labels keep whatever they showed.
            if (isGridCoor)
            {
                // The input array is in the order latitude, longitude, height and is read from the
                // labels, so values shown but not yet saved are the ones transformed.
                var conv = PlateauService.coordSysService.Transform(
                                crs,
                                new double[3] { ValueParseMethods.DoubleParse(latitude.AngleText), ValueParseMethods.DoubleParse(longitude.AngleText), ValueParseMethods.DoubleParse(height.DistanceText) },
                                CoordinateTypes.LatLong,
                                CoordinateTypes.Grid);
                // The result array is in the order north, east, elevation. It is formatted with
                // the invariant culture, as elsewhere.
                north.DistanceText = conv[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
                east.DistanceText = conv[1].ToString(System.Globalization.CultureInfo.InvariantCulture);
                elevation.DistanceText = conv[2].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The reverse of UpdateNEE: converts north, east and elevation into latitude, longitude
        /// and height, and only when a grid system is in use.
        /// </summary>
        private void UpdateLLH()
        {
            // Without a grid system, the geographic labels keep their values.
            if (isGridCoor)
            {
                // The input array is in the order north, east, elevation, parsed from the labels
                // as they are shown.
                var conv = PlateauService.coordSysService.Transform(
                                crs,
                                new double[3] { ValueParseMethods.DoubleParse(north.DistanceText), ValueParseMethods.DoubleParse(east.DistanceText), ValueParseMethods.DoubleParse(elevation.DistanceText) },
                                CoordinateTypes.Grid,
                                CoordinateTypes.LatLong);
                // The result array is in the order latitude, longitude, height.
                latitude.AngleText = conv[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Each result is formatted with the invariant culture, matching how ShowPointInfo
                // writes these fields.
                longitude.AngleText = conv[1].ToString(System.Globalization.CultureInfo.InvariantCulture);
                height.DistanceText = conv[2].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}

/*
 * Displays live receiver positions in an Android fragment, as grid north/east/elevation or as
 * latitude/longitude/height depending on the active job's coordinate system, together with
 * precision, PDOP, solution type and correction age. Every value is written into two parallel view
 * sets: a full table, and a lite layout whose coordinate rows can be collapsed. Fixes arrive
 * through PlateauService.positionService.PositionChanged and are marshalled to the UI thread. From
 * there they pass through a periodic license check, an optional distance callback and
 * ShowPositionInfo, which also feeds an attached StakeoutNavigation. A one-second timer shares
 * clearPointCount with the position handler, so the display is blanked once when fixes stop
 * arriving.
 */
using Android.OS;
using Android.Views;
using System;
using System.Timers;
using System.Globalization;
using static Trimble.Ems.Cross.Log;
using Android.Widget;
using Android.Graphics;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using App.Droid.Methods;
using Services.Pcl.Poco;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;
using Trimble.Ems.Misc;
using Services.Pcl.Utils;
using Android.Views.Animations;
using Android.Content;
using App.Droid.Activities;
using Android.Content.PM;
using Base.Droid.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// Base-class hooks drive setup (Inflat, FindViews, InitFields, InitConfig, InitViews) and
    /// teardown (DestroyEvents, DestroyObjects). Several public properties store their value before
    /// views exist and apply it to views only once FindViews has found them.
    /// </summary>
    public class PositionReportFragment : AtomBaseFragment
    {
        /// <summary>
        /// Views of the full layout. Each value view here has a counterpart in the lite layout
        /// below, and every display method writes both sets together.
        /// </summary>
        private TableLayout fullTable;
        private TextView singlePointWarning;
        private TableRow northRow;
        private DistanceTextView north;
        private TableRow eastRow;
        private DistanceTextView east;
        private TableRow elevationRow;
        private DistanceTextView elevation;
        private TableRow latitudeRow;
        private AngleTextView latitude;
        private TableRow longitudeRow;
        private AngleTextView longitude;
        private TableRow heightRow;
        private DistanceTextView height;
        private TableRow hpRow;
        private TextView hPrecisionText;
        private DistanceTextView hPrecision;
        private TableRow vpRow;
        private TextView vPrecisionText;
        private DistanceTextView vPrecision;
        private TableRow pdopRow;
        private DecimalTextView pdop;
        private TableRow solutionTypeRow;
        private TextView solutionTypeText;
        private TextView solutionType;
        private TableRow correctionAgeRow;
        private TextView correctionAge;

        /// <summary>
        /// Views of the lite layout. The north/east/elevation/latitude/longitude/height rows sit in
        /// liteLayoutExpandTable, which the collapseExpand button shows and hides.
        /// </summary>
        private LinearLayout liteLayout;
        private TextView hPrecisionTextLite;
        private DistanceTextView hPrecisionLite;
        private TextView vPrecisionTextLite;
        private DistanceTextView vPrecisionLite;
        private TextView solutionTypeTextLite;
        private TextView solutionTypeLite;
        private TableLayout liteLayoutExpandTable;
        private TableRow northRowLite;
        private TextView northTextLite;
        private DistanceTextView northLite;
        private TableRow eastRowLite;
        private TextView eastTextLite;
        private DistanceTextView eastLite;
        private TableRow elevationRowLite;
        private TextView elevationTextLite;
        private DistanceTextView elevationLite;
        private TableRow latitudeRowLite;
        private TextView latitudeTextLite;
        private AngleTextView latitudeLite;
        private TableRow longitudeRowLite;
        private TextView longitudeTextLite;
        private AngleTextView longitudeLite;
        private TableRow heightRowLite;
        private TextView heightTextLite;
        private DistanceTextView heightLite;
        private Android.Widget.ImageButton collapseExpand;

        /// <summary>
        /// Fires every second on a timer thread; its handler moves to the UI thread and advances
        /// clearPointCount.
        /// </summary>
        private Timer clearPointTimer;

        /// <summary>
        /// Counts timer ticks since the last fix. It starts at ClearThreshold + 1, so nothing is
        /// cleared and IsPosReporting reads false until the first fix resets it to 0.
        /// </summary>
        private int clearPointCount = AtomConst.ClearThreshold + 1;

        /// <summary>
        /// Counts position events. The license is checked only when it is 0, 60 or 120, so the
        /// check runs on the first, 61st and 121st fix and never again.
        /// </summary>
        private int expiredLoop = 0;
        /// <summary>
        /// Set once the "not covered" RTX alert has been shown, so the alert appears at most once
        /// per fragment instance. The check repeats on every fix until it triggers.
        /// </summary>
        private bool isCheckRtx = false;

        /// <summary>
        /// Raised when the license-expired dialog is dismissed by either of its buttons, so the
        /// host can close this report.
        /// </summary>
        public event Action OnClose;
        /// <summary>
        /// Raised with each incoming fix, but only while LastContinuousPoint is non-null.
        /// </summary>
        public event Action<PointPoco> OnCalculateDistance;

        /// <summary>
        /// Active job read in InitConfig; its SinglePointOffset decides whether the warning blinks
        /// and whether fixes are offset before display.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// Filled by AtomMiscMethods.GetCrs through a ref argument. True selects the
        /// north/east/elevation rows and the grid path in ShowPositionInfo; false selects
        /// latitude/longitude/height.
        /// </summary>
        private bool isGridCoor = false;
        /// <summary>
        /// Coordinate system of the active job. It is used for the RTX coverage check and for the
        /// LLh-to-XYZ transforms behind the ECEF deltas; it stays null when there is no active job.
        /// </summary>
        private ICrs crs;
        private bool isPosReporting = false;

        private bool isLiteLayout = false;

        private bool useCamera = false;

        /// <summary>
        /// Last fix passed to ShowPositionInfo. InitFields sets its latitude and longitude to NaN,
        /// which marks that no fix has arrived yet.
        /// </summary>
        public PointPoco LastPoint { get; set; } = new PointPoco();

        /// <summary>
        /// The getter derives the state from clearPointCount on every read: it is true while the
        /// count is at or below ClearThreshold, meaning a fix arrived within the last
        /// ClearThreshold ticks.
        /// </summary>
        public bool IsPosReporting
        {
            get
            {
                isPosReporting = clearPointCount <= AtomConst.ClearThreshold;
                return isPosReporting;
            }
            set
            {
                isPosReporting = value;
            }
        }

        /// <summary>
        /// While true, incoming fixes still reset the clear counter and raise OnCalculateDistance,
        /// but the displayed values are not updated.
        /// </summary>
        public bool IsFreezeReport { get; set; } = false;

        /// <summary>
        /// Only its null state is read here; non-null turns on the OnCalculateDistance callback for
        /// each fix.
        /// </summary>
        public PointPoco LastContinuousPoint { get; set; }

        /// <summary>
        /// Optional navigation view that receives the current grid position and the
        /// precision/solution strings. ClearPositionInfo resets it when fixes stop.
        /// </summary>
        public App.Droid.CustomViews.StakeoutNavigation StakeoutNavigation { get; set; }

        /// <summary>
        /// The setter may run before FindViews; then only the field is stored, and FindViews
        /// applies the layout choice later.
        /// </summary>
        public bool IsLiteLayout
        {
            get
            {
                return isLiteLayout;
            }

            set
            {
                isLiteLayout = value;

                // fullTable serves as the marker that the views have been found.
                if (fullTable != null)
                {
                    if (isLiteLayout)
                    {
                        fullTable.Visibility = Android.Views.ViewStates.Gone;
                        liteLayout.Visibility = Android.Views.ViewStates.Visible;
                        // Entering lite mode always re-expands the coordinate rows. Leaving it
                        // does not touch liteLayoutExpandTable, so the expanded or collapsed state
                        // stays as it was.
                        liteLayoutExpandTable.Visibility = Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        fullTable.Visibility = Android.Views.ViewStates.Visible;
                        liteLayout.Visibility = Android.Views.ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// Switching the camera mode recolours the lite labels and swaps the collapse/expand icon
        /// to the camera or plain variant. Before FindViews only the field is stored.
        /// </summary>
        public bool UseCamera
        {
            get
            {
                return useCamera;
            }

            set
            {
                useCamera = value;

                if (collapseExpand != null)
                {
                    if (useCamera)
                    {
                        SetPositionTextColor(AtomConst.CameraColor);

                        // The icon shows the action a tap will perform: a "hide" icon while the
                        // rows are visible and a "show" icon while they are collapsed, matching
                        // CollapseExpand_Click.
                        if (liteLayoutExpandTable.Visibility == Android.Views.ViewStates.Visible)
                        {
                            collapseExpand.SetBackgroundResource(Resource.Drawable.ic_hide_camera);
                        }
                        else
                        {
                            collapseExpand.SetBackgroundResource(Resource.Drawable.ic_show_camera);
                        }
                    }
                    else
                    {
                        // Resets only the lite labels. Value colours are set separately by
                        // SetPostionColor on the next fix.
                        SetPositionTextColor(Color.Black);

                        if (liteLayoutExpandTable.Visibility == Android.Views.ViewStates.Visible)
                        {
                            collapseExpand.SetBackgroundResource(Resource.Drawable.ic_hide);
                        }
                        else
                        {
                            collapseExpand.SetBackgroundResource(Resource.Drawable.ic_show);
                        }
                    }
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Detaches every handler attached during setup and stops the clear timer, so no further
        /// ticks or fixes reach views that are being torn down.
        /// </summary>
        protected override void DestroyEvents()
        {
            if ((collapseExpand != null))
                collapseExpand.Click -= this.CollapseExpand_Click;

            if ((clearPointTimer != null))
            {
                clearPointTimer.Elapsed -= this.clearPointTimer_Elapsed;
                clearPointTimer.Stop();
            }

            // Null check guards teardown when the position service is not available.
            if ((PlateauService.positionService != null))
                PlateauService.positionService.PositionChanged -= positionService_BLHPositionChanged;
        }

        /// <summary>
        /// Nothing to release beyond what DestroyEvents already detaches.
        /// </summary>
        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// Inflates without attaching to the container; the base class receives the returned view.
        /// </summary>
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.position_report_fragment, container, false);
        }

        /// <summary>
        /// Looks up both view sets through BaseViewMethods.FindViewById with the base class's
        /// viewList and view, then applies the useCamera and isLiteLayout values that may have been
        /// set before the views existed.
        /// </summary>
        protected override void FindViews()
        {
            // full layout
            fullTable = Base.Droid.Methods.BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.PositionTable);

            singlePointWarning = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.singlePointWarning);
            // Starts hidden; InitConfig shows it and makes it blink only when the job has a
            // non-default single point offset.
            singlePointWarning.Visibility = ViewStates.Gone;

            northRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.NorthRow);
            north = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.North);

            eastRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.EastRow);
            east = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.East);

            elevationRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.ElevationRow);
            elevation = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.Elevation);

            latitudeRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.LatitudeRow);
            latitude = Base.Droid.Methods.BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.Latitude);

            longitudeRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.LongitudeRow);
            longitude = Base.Droid.Methods.BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.Longitude);

            heightRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.HeightRow);
            height = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.Height);

            hpRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.HPRow);
            hPrecisionText = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.HPrecisionText);
            hPrecision = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.HPrecision);

            vpRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.VPRow);
            vPrecisionText = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.VPrecisionText);
            vPrecision = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.VPrecision);

            pdopRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.PDOPRow);
            pdop = Base.Droid.Methods.BaseViewMethods.FindViewById<DecimalTextView>(viewList, view, Resource.Id.PDOP);

            solutionTypeRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SolutionTypeRow);
            solutionTypeText = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.SolutionTypeText);
            solutionType = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.SolutionType);

            correctionAgeRow = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.CorrectionAgeRow);
            correctionAge = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.CorrectionAge);

            // lite layout
            liteLayout = Base.Droid.Methods.BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.LiteLayout);
            hPrecisionTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.HPrecisionTextLite);
            hPrecisionLite = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.HPrecisionLite);
            vPrecisionTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.VPrecisionTextLite);
            vPrecisionLite = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.VPrecisionLite);
            solutionTypeTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.SolutionTypeTextLite);
            solutionTypeLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.SolutionTypeLite);
            liteLayoutExpandTable = Base.Droid.Methods.BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.LiteLayoutExpandTable);
            northRowLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.NorthRowLite);
            northTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.NorthTextLite);
            northLite = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.NorthLite);
            eastRowLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.EastRowLite);
            eastTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.EastTextLite);
            eastLite = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.EastLite);
            elevationRowLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.ElevationRowLite);
            elevationTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.ElevationTextLite);
            elevationLite = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.ElevationLite);
            latitudeRowLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.LatitudeRowLite);
            latitudeTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.LatitudeTextLite);
            latitudeLite = Base.Droid.Methods.BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.LatitudeLite);
            longitudeRowLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.LongitudeRowLite);
            longitudeTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.LongitudeTextLite);
            longitudeLite = Base.Droid.Methods.BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.LongitudeLite);
            heightRowLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.HeightRowLite);
            heightTextLite = Base.Droid.Methods.BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.HeightTextLite);
            heightLite = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.HeightLite);

            collapseExpand = Base.Droid.Methods.BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.CollapseExpand);

            // In non-camera mode the label colours are not changed here, so they keep their layout
            // defaults.
            if (useCamera)
            {
                SetPositionTextColor(AtomConst.CameraColor);
                collapseExpand.SetBackgroundResource(Resource.Drawable.ic_hide_camera);
            }
            else
            {
                collapseExpand.SetBackgroundResource(Resource.Drawable.ic_hide);
            }

            if (isLiteLayout)
            {
                fullTable.Visibility = ViewStates.Gone;
                liteLayout.Visibility = ViewStates.Visible;
                liteLayoutExpandTable.Visibility = ViewStates.Visible;
            }
            else
            {
                fullTable.Visibility = ViewStates.Visible;
                liteLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Prepares the "no fix yet" state and starts the one-second clear timer.
        /// </summary>
        protected override void InitFields()
        {
            LastPoint.Latitude = double.NaN;
            LastPoint.Longitude = double.NaN;

            // clear outdated position automaticly
            clearPointTimer = new Timer();
            // One tick per second with AutoReset, so clearPointCount measures seconds since the
            // last fix.
            clearPointTimer.Interval = 1000;
            clearPointTimer.AutoReset = true;
            clearPointTimer.Elapsed += this.clearPointTimer_Elapsed;
            clearPointTimer.Start();
        }

        /// <summary>
        /// Reads the active job, chooses grid or geographic rows, shows the offset warning and
        /// subscribes to position updates. It uses views found by FindViews. Any exception is
        /// logged, and an exception thrown before the subscription leaves the fragment without live
        /// fixes.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                    // Grid jobs show the north/east/elevation rows; without a job the geographic
                    // rows are shown.
                    SetPositionVisible(isGridCoor);

                    if (jobPoco.SinglePointOffset != null)
                    {
                        if (!jobPoco.SinglePointOffset.IsDefaultValue())
                        {
                            singlePointWarning.Visibility = ViewStates.Visible;
                            // Fades the warning from transparent to opaque over 1000 ms, then
                            // reverses, repeating indefinitely so it keeps blinking.
                            AlphaAnimation anim = new AlphaAnimation(0.0f, 1.0f);
                            anim.Duration = 1000;
                            anim.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                            anim.RepeatCount = Animation.Infinite;
                            singlePointWarning.StartAnimation(anim);
                        }
                    }
                }
                else
                {
                    SetPositionVisible(false);
                }

                // Called before subscribing to PositionChanged.
                AtomMiscMethods.SwitchPositionSource();

                PlateauService.positionService.PositionChanged += positionService_BLHPositionChanged;
            }
            catch (Exception e)
            {
                Logger(context).Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            collapseExpand.Click += CollapseExpand_Click;
        }

        /// <summary>
        /// Toggles the lite coordinate rows. The new icon always shows the next action, in the
        /// camera or plain variant depending on useCamera.
        /// </summary>
        private void CollapseExpand_Click(object sender, EventArgs e)
        {
            if (liteLayoutExpandTable.Visibility == ViewStates.Visible)
            {
                liteLayoutExpandTable.Visibility = ViewStates.Gone;

                if (useCamera)
                {
                    collapseExpand.SetBackgroundResource(Resource.Drawable.ic_show_camera);
                }
                else
                {
                    collapseExpand.SetBackgroundResource(Resource.Drawable.ic_show);
                }
            }
            else
            {
                liteLayoutExpandTable.Visibility = ViewStates.Visible;

                if (useCamera)
                {
                    collapseExpand.SetBackgroundResource(Resource.Drawable.ic_hide_camera);
                }
                else
                {
                    collapseExpand.SetBackgroundResource(Resource.Drawable.ic_hide);
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. It exits after disposal or when the fragment is detached, and
        /// does its counter work on the UI thread so that it is serialized with the position
        /// handler that resets the same counter.
        /// </summary>
        private void clearPointTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null && IsAdded)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            // The equality test fires exactly once per gap in fixes. For example,
                            // after a fix sets the count to 0, the tick that finds the count at
                            // ClearThreshold clears the display and raises it to ClearThreshold +
                            // 1; later ticks only keep increasing it until the next fix.
                            if (clearPointCount == AtomConst.ClearThreshold)
                            {
                                ClearPositionInfo();
                                Logger(this).Info(String.Concat("No position reported from Plateau exceed ", AtomConst.ClearThreshold, " seconds"));
                            }

                            clearPointCount++;
                        }
                        catch (Exception error)
                        {
                            Logger(this).Error(error.ToString());
                        }
                    });
                }
            }
            catch (Exception error)
            {
                Logger(this).Error(error.ToString());
            }
        }

        /// <summary>
        /// Blanks every value in both layouts and resets the StakeoutNavigation values. Correction
        /// age keeps only its seconds label, and PDOP and correction age exist only in the full
        /// table.
        /// </summary>
        private void ClearPositionInfo()
        {
            longitude.AngleText = String.Empty;
            longitudeLite.AngleText = String.Empty;
            latitude.AngleText = String.Empty;
            latitudeLite.AngleText = String.Empty;
            height.DistanceText = String.Empty;
            heightLite.DistanceText = String.Empty;

            north.DistanceText = String.Empty;
            northLite.DistanceText = String.Empty;
            east.DistanceText = String.Empty;
            eastLite.DistanceText = String.Empty;
            elevation.DistanceText = String.Empty;
            elevationLite.DistanceText = String.Empty;

            hPrecision.DistanceText = String.Empty;
            hPrecisionLite.DistanceText = String.Empty;
            vPrecision.DistanceText = String.Empty;
            vPrecisionLite.DistanceText = String.Empty;
            pdop.DecimalText = String.Empty;
            solutionType.Text = string.Empty;
            solutionTypeLite.Text = string.Empty;

            correctionAge.Text = Resources.GetString(Resource.String.common_Seconds);

            if (StakeoutNavigation != null)
            {
                // Setting CurrentPoint to null makes the next grid fix in ShowPositionInfo create
                // a fresh point before updating navigation.
                StakeoutNavigation.CurrentPoint = null;
                StakeoutNavigation.SolutionType = String.Empty;
                StakeoutNavigation.PdopValue = String.Empty;
                StakeoutNavigation.HpValue = String.Empty;
                StakeoutNavigation.VpValue = String.Empty;
            }
        }

        /// <summary>
        /// Colours the value views of both layouts, not their labels. ShowPositionInfo uses red
        /// when the instrument is not ready.
        /// </summary>
        public void SetPostionColor(Color color)
        {
            longitude.SetTextColor(color);
            longitudeLite.SetTextColor(color);
            latitude.SetTextColor(color);
            latitudeLite.SetTextColor(color);
            height.SetTextColor(color);
            heightLite.SetTextColor(color);
            north.SetTextColor(color);
            northLite.SetTextColor(color);
            east.SetTextColor(color);
            eastLite.SetTextColor(color);
            elevation.SetTextColor(color);
            elevationLite.SetTextColor(color);
            hPrecision.SetTextColor(color);
            hPrecisionLite.SetTextColor(color);
            vPrecision.SetTextColor(color);
            vPrecisionLite.SetTextColor(color);
            pdop.SetTextColor(color);
            solutionType.SetTextColor(color);
            solutionTypeLite.SetTextColor(color);
            correctionAge.SetTextColor(color);
        }

        /// <summary>
        /// Colours only the lite layout's label views; the full table's labels are left as they
        /// are.
        /// </summary>
        private void SetPositionTextColor(Color color)
        {
            hPrecisionTextLite.SetTextColor(color);
            vPrecisionTextLite.SetTextColor(color);
            solutionTypeTextLite.SetTextColor(color);
            northTextLite.SetTextColor(color);
            eastTextLite.SetTextColor(color);
            elevationTextLite.SetTextColor(color);
            latitudeTextLite.SetTextColor(color);
            longitudeTextLite.SetTextColor(color);
            heightTextLite.SetTextColor(color);
        }

        /// <summary>
        /// Shows one fix. It may first warn about RTX coverage and mark the solution type, then
        /// fills the grid or geographic values along with precision, PDOP, solution type and
        /// correction age, updates StakeoutNavigation and picks a colour. Exceptions are logged and
        /// leave the views partly updated.
        /// </summary>
        private void ShowPositionInfo(PointPoco point)
        {
            try
            {
                // Check RTX
                if (!isCheckRtx)
                {
                    // Warns only when the fix's reference frame is raw RTX and the job has a
                    // coordinate system that cannot transform RTX. Without a job, crs is null and
                    // no warning is shown.
                    if (MiscMethods.IsRawRtx(point.ReferenceSystemReferenceFrame) && crs != null && !crs.CanTransformRtx)
                    {
                        Base.Droid.Methods.BasePopupMethods.AlertOK(context, Resource.String.job_NotCoveredMsg);
                        isCheckRtx = true;
                    }
                }

                // When the instrument is not ready, the solution type is replaced with internalGPS
                // before display. The red colour chosen at the end marks the same case.
                if (!PlateauService.instrumentService.IsReady)
                {
                    point.SolutionType = SolutionTypeStr.internalGPS;
                }

                LastPoint = point;

                // Only the grid path applies the single point offset, the baseline vector and
                // stakeout navigation; the geographic path shows only latitude, longitude and
                // height.
                if (isGridCoor)
                {
                    // CurrentPoint may have been nulled by ClearPositionInfo, and it is recreated
                    // so navigation resumes with this fix.
                    if (StakeoutNavigation != null && StakeoutNavigation.CurrentPoint == null)
                    {
                        StakeoutNavigation.CurrentPoint = new PointPoco();
                    }

                    if (jobPoco.SinglePointOffset != null)
                    {
                        if (!jobPoco.SinglePointOffset.IsDefaultValue())
                        {
                            // Runs before North/East/Elevation are read below, so the displayed
                            // grid values come after the offset is applied.
                            AtomPositionMethods.TransPositionPoco(point, crs, jobPoco.SinglePointOffset);
                        }
                    }

                    //vector
                    ReferenceStation referenceStation = PlateauService.receiverService.ReferenceStation;
                    // The baseline vector is computed only when the receiver reports a reference
                    // station and the fix's solution type is one that has a reference station.
                    if (referenceStation != null
                        && ServiceMethod.hasReferenceStation(ServiceMethod.GetSolutionType(point.SolutionType)))
                    {
                        if (crs != null)
                        {
                            // Subtracts the current instrument's antenna height offset from the
                            // rover height, while the station height below adds its antenna
                            // height, before both are converted to XYZ.
                            double pointHeight = point.Height - PlateauService.antennaService.
                                GetAntennaHeightOffset(
                                    PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie));

                            double stationHeight = referenceStation.Height + referenceStation.AntennaHeight;
                            double pX, pY, pZ, sX, sY, sZ;
                            crs.Transform(CoordinateTypes.ctLLh, point.Latitude, point.Longitude, pointHeight, CoordinateTypes.ctXYZ, out pX, out pY, out pZ);
                            crs.Transform(CoordinateTypes.ctLLh, referenceStation.Latitude, referenceStation.Longtitude, stationHeight, CoordinateTypes.ctXYZ, out sX, out sY, out sZ);
                            // The deltas run from station to rover: for example, pX 100 and sX 40
                            // give ECEFDeltaX 60, and the same holds for Y and Z.
                            point.ECEFDeltaX = pX - sX;
                            point.ECEFDeltaY = pY - sY;
                            point.ECEFDeltaZ = pZ - sZ;
                        }

                        // Plain string concatenation of ID and Name with no separator. It is set
                        // even when crs is null and the deltas are skipped.
                        point.ReferenceStationRecordName = referenceStation.ID + referenceStation.Name;
                    }

                    // Invariant culture gives a period as the decimal separator whatever the
                    // device locale; the lite view copies the full view's text.
                    north.DistanceText = point.North.ToString(CultureInfo.InvariantCulture);
                    northLite.DistanceText = north.DistanceText;

                    east.DistanceText = point.East.ToString(CultureInfo.InvariantCulture);
                    eastLite.DistanceText = east.DistanceText;

                    elevation.DistanceText = point.Elevation.ToString(CultureInfo.InvariantCulture);
                    elevationLite.DistanceText = elevation.DistanceText;

                    if (StakeoutNavigation != null && StakeoutNavigation.CurrentPoint != null)
                    {
                        if (StakeoutNavigation.LastPoint == null)
                        {
                            StakeoutNavigation.LastPoint = new PointPoco();
                        }

                        // The previous current position moves into LastPoint before CurrentPoint
                        // takes this fix, so navigation always holds the last two grid positions.
                        StakeoutNavigation.LastPoint.North = StakeoutNavigation.CurrentPoint.North;
                        StakeoutNavigation.LastPoint.East = StakeoutNavigation.CurrentPoint.East;
                        StakeoutNavigation.LastPoint.Elevation = StakeoutNavigation.CurrentPoint.Elevation;

                        StakeoutNavigation.CurrentPoint.North = point.North;
                        StakeoutNavigation.CurrentPoint.East = point.East;
                        StakeoutNavigation.CurrentPoint.Elevation = point.Elevation;

                        // Navigation is recomputed here only when no compass is available.
                        if (!StakeoutNavigation.IsCompassAvailable)
                        {
                            StakeoutNavigation.SetNavigation();
                        }
                    }
                }
                else
                {
                    longitude.AngleText = point.Longitude.ToString(CultureInfo.InvariantCulture);
                    longitudeLite.AngleText = longitude.AngleText;
                    latitude.AngleText = point.Latitude.ToString(CultureInfo.InvariantCulture);
                    latitudeLite.AngleText = latitude.AngleText;
                    height.DistanceText = point.Height.ToString(CultureInfo.InvariantCulture);
                    heightLite.DistanceText = height.DistanceText;
                }

                // NaN and 0 both count as "no value" and leave the field blank; the same rule
                // applies to VPrecision and PDOP below.
                if (double.IsNaN(point.HPrecision) || point.HPrecision == 0)
                {
                    hPrecision.DistanceText = String.Empty;
                    hPrecisionLite.DistanceText = String.Empty;
                }
                else
                {
                    hPrecision.DistanceText = point.HPrecision.ToString(CultureInfo.InvariantCulture);
                    hPrecisionLite.DistanceText = point.HPrecision.ToString(CultureInfo.InvariantCulture);
                }

                if (double.IsNaN(point.VPrecision) || point.VPrecision == 0)
                {
                    vPrecision.DistanceText = String.Empty;
                    vPrecisionLite.DistanceText = String.Empty;
                }
                else
                {
                    vPrecision.DistanceText = point.VPrecision.ToString(CultureInfo.InvariantCulture);
                    vPrecisionLite.DistanceText = point.VPrecision.ToString(CultureInfo.InvariantCulture);
                }

                if (double.IsNaN(point.PDOP) || point.PDOP == 0)
                {
                    pdop.DecimalText = String.Empty;
                }
                else
                {
                    // PDOP is shown with one decimal, so 1.26 becomes "1.3".
                    pdop.DecimalText = point.PDOP.ToString("F1", CultureInfo.InvariantCulture);
                }

                solutionType.Text = AtomTypeParseMethods.GetSolutionType(Resources,point.SolutionType);
                solutionTypeLite.Text = AtomTypeParseMethods.GetSolutionType(Resources, point.SolutionType);

                // Without a correction age only the seconds label is shown. Otherwise the age is
                // truncated toward zero, so 3.7 becomes "3" followed by the label.
                if (double.IsNaN(point.CorrectionAge))
                {
                    correctionAge.Text = Resources.GetString(Resource.String.common_Seconds);
                }
                else
                {
                    correctionAge.Text = String.Concat((int)point.CorrectionAge, Resources.GetString(Resource.String.common_Seconds));
                }

                // Navigation receives the strings already formatted for the full table, so blanks
                // for NaN or zero carry over.
                if (StakeoutNavigation != null)
                {
                    StakeoutNavigation.HpValue = hPrecision.DistanceText;
                    StakeoutNavigation.VpValue = vPrecision.DistanceText;
                    StakeoutNavigation.PdopValue = pdop.DecimalText;
                    StakeoutNavigation.SolutionType = solutionType.Text;
                }

                // Ready instruments get black values, or the camera colour in camera mode;
                // otherwise the values turn red.
                if (PlateauService.instrumentService.IsReady)
                {
                    if (useCamera)
                    {
                        SetPostionColor(AtomConst.CameraColor);
                    }
                    else
                    {
                        SetPostionColor(Color.Black);
                    }
                }
                else
                {
                    SetPostionColor(Color.Red);
                }
            }
            catch (Exception e)
            {
                Logger(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// true shows the grid rows (north, east, elevation) and hides the geographic ones
        /// (latitude, longitude, height); false does the reverse. Each lite row copies its
        /// full-table row. It does nothing before FindViews, when eastRow is still null.
        /// </summary>
        private void SetPositionVisible(bool visible)
        {
            if (eastRow != null)
            {
                northRow.Visibility = BaseViewMethods.GetVisblility(visible);
                northRowLite.Visibility = northRow.Visibility;
                eastRow.Visibility = BaseViewMethods.GetVisblility(visible);
                eastRowLite.Visibility = eastRow.Visibility;
                elevationRow.Visibility = BaseViewMethods.GetVisblility(visible);
                elevationRowLite.Visibility = elevationRow.Visibility;

                latitudeRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                latitudeRowLite.Visibility = latitudeRow.Visibility;
                longitudeRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                longitudeRowLite.Visibility = longitudeRow.Visibility;
                heightRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                heightRowLite.Visibility = heightRow.Visibility;

            }
        }

        /// <summary>
        /// Receives each fix and does all work on the UI thread after the same disposal and
        /// attachment checks as the timer. Order matters: the license check may stop processing
        /// before the clear counter is reset, the distance callback runs before display, and
        /// IsFreezeReport suppresses only the display.
        /// </summary>
        private void positionService_BLHPositionChanged(object sender, PointPoco e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null && IsAdded)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            // The license is checked against the fix's UpdateTime and the app's
                            // version name, on the first, 61st and 121st fix only.
                            if (expiredLoop == 0 || expiredLoop == 60 || expiredLoop == 120)
                            {
                                if (AtomLicenseMethod.IsLicenseExpired(e.UpdateTime, Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0).VersionName))
                                {
                                    // An expired license stops further fixes from reaching this
                                    // handler. The early return below skips the clear counter
                                    // reset, so the timer later blanks the display.
                                    PlateauService.positionService.PositionChanged -= positionService_BLHPositionChanged;
                                    // Enter opens LicenseActivity with ClearTop and SingleTop, so
                                    // an existing instance is reused instead of stacked, and then
                                    // raises OnClose; Exit only raises OnClose.
                                    Base.Droid.Methods.BasePopupMethods.AlertConfirm(context, Resource.String.license_Expired, Resource.String.common_Enter, ()=>
                                    {
                                        Intent intent = new Intent(context, typeof(LicenseActivity));
                                        intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                        this.StartActivity(intent);
                                        OnClose?.Invoke();
                                        return true;
                                    }, 
                                    null, 
                                    0,
                                    (Object obj, EventArgs es ) => 
                                    {
                                        OnClose?.Invoke();
                                        return;
                                    }, true, Resource.String.common_Exit, 0);
                                    return;
                                }
                            }
                            expiredLoop++;

                            if (LastContinuousPoint != null)
                            {
                                OnCalculateDistance?.Invoke(e);
                            }

                            // Resetting the counter restarts the countdown in
                            // clearPointTimer_Elapsed. It happens even while the report is frozen,
                            // so a frozen display is not blanked while fixes keep arriving.
                            clearPointCount = 0;
                            if (!IsFreezeReport)
                            {
                                ShowPositionInfo(e);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger(this).Error(ex.ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Shows a given point, typically one just saved, with the same formatting and colour rules
        /// as ShowPositionInfo. It skips the RTX check, the solution-type override, the offset, the
        /// baseline vector, the LastPoint update and StakeoutNavigation. It does not reset
        /// clearPointCount, so a pending clear can still blank this display.
        /// </summary>
        public void ShowPositionInfoAfterSave(PointPoco point)
        {
            try
            {
                if (isGridCoor)
                {
                    north.DistanceText = point.North.ToString(CultureInfo.InvariantCulture);
                    northLite.DistanceText = north.DistanceText;
                    east.DistanceText = point.East.ToString(CultureInfo.InvariantCulture);
                    eastLite.DistanceText = east.DistanceText;
                    elevation.DistanceText = point.Elevation.ToString(CultureInfo.InvariantCulture);
                    elevationLite.DistanceText = elevation.DistanceText;
                }
                else
                {
                    latitude.AngleText = point.Latitude.ToString(CultureInfo.InvariantCulture);
                    latitudeLite.AngleText = latitude.AngleText;
                    longitude.AngleText = point.Longitude.ToString(CultureInfo.InvariantCulture);
                    longitudeLite.AngleText = longitude.AngleText;
                    height.DistanceText = point.Height.ToString(CultureInfo.InvariantCulture);
                    heightLite.DistanceText = height.DistanceText;
                }

                // NaN or zero precision is left blank; otherwise the lite view copies the full
                // view's text.
                if (double.IsNaN(point.HPrecision) || point.HPrecision == 0)
                {
                    hPrecision.DistanceText = String.Empty;
                    hPrecisionLite.DistanceText = String.Empty;
                }
                else
                {
                    hPrecision.DistanceText = point.HPrecision.ToString(CultureInfo.InvariantCulture);
                    hPrecisionLite.DistanceText = hPrecision.DistanceText;
                }

                if (double.IsNaN(point.VPrecision) || point.VPrecision == 0)
                {
                    vPrecision.DistanceText = String.Empty;
                    vPrecisionLite.DistanceText = String.Empty;
                }
                else
                {
                    vPrecision.DistanceText = point.VPrecision.ToString(CultureInfo.InvariantCulture);
                    vPrecisionLite.DistanceText = vPrecision.DistanceText;
                }

                // Same blank-or-"F1" rule for PDOP as in ShowPositionInfo, with the two tests in
                // the other order.
                if (point.PDOP == 0 || double.IsNaN(point.PDOP))
                {
                    pdop.DecimalText = String.Empty;
                }
                else
                {
                    pdop.DecimalText = point.PDOP.ToString("F1", CultureInfo.InvariantCulture);
                }

                solutionType.Text = AtomTypeParseMethods.GetSolutionType(Resources, point.SolutionType);
                solutionTypeLite.Text = AtomTypeParseMethods.GetSolutionType(Resources, point.SolutionType);
                if (double.IsNaN(point.CorrectionAge))
                {
                    correctionAge.Text = Resources.GetString(Resource.String.common_Seconds);
                }
                else
                {
                    correctionAge.Text = String.Concat((int)point.CorrectionAge, Resources.GetString(Resource.String.common_Seconds));
                }

                // Colour follows the instrument's current readiness, not the state when the point
                // was saved.
                if (PlateauService.instrumentService.IsReady)
                {
                    if (useCamera)
                    {
                        SetPostionColor(AtomConst.CameraColor);
                    }
                    else
                    {
                        SetPostionColor(Color.Black);
                    }
                }
                else
                {
                    SetPostionColor(Color.Red);
                }
            }
            catch (Exception e)
            {
                Logger(this).Error(e.ToString());
            }
        }
    }
}

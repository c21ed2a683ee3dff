/*
 * Shows a live receiver status page: the current position with its precisions and solution type,
 * an optional RTX block, reference-station details with the baseline distance to it, and satellite
 * counts per constellation. Data arrives through four service events that InitConfig subscribes
 * and DestroyEvents removes. Each handler checks isDisposed and an attached Activity, then does
 * its view work on the UI thread through RunOnUiThread. Two one-second timers act as staleness
 * watchdogs: an event resets a counter to zero, each tick increments it, and reaching the
 * threshold blanks the matching fields once. currPosition, stored by the position handler, lets a
 * base-station update measure the baseline to the latest fix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using App.Droid.Utils;
using App.Droid.Methods;

using Base.Droid.CustomViews;
using Base.Droid.Methods;

using Services.Pcl.Poco;

using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using static Trimble.Ems.Cross.Log;

using Trimble.Ssi.Interfaces.Gnss.Satellites;

namespace App.Droid.Fragments
{
    /// <summary>
    /// Supplies the hook overrides of AtomV4BaseFragment (Inflat, FindViews, InitFields,
    /// InitConfig, InitViews, DestroyEvents, DestroyObjects). The base class decides when each one
    /// runs. The handlers dereference the view fields without null checks, so they depend on
    /// FindViews having assigned them.
    /// </summary>
    public class ReceiverStatusFragment : AtomV4BaseFragment
    {
        // Views
        AngleTextView latitude;
        AngleTextView longitude;
        DistanceTextView height;
        /// <summary>
        /// The two precision views and pdop are left blank when the incoming value is NaN or
        /// exactly zero, instead of showing 0.
        /// </summary>
        DistanceTextView hPrecision;
        DistanceTextView vPrecision;
        DecimalTextView pdop;
        TextView solutionType;
        TextView correctionAge;
        /// <summary>
        /// The RTX table is made visible only while the position's reference frame is recognised as
        /// raw RTX, and it is collapsed otherwise.
        /// </summary>
        TableLayout rtxLayout;
        AngleTextView latitudeRTX;
        AngleTextView longitudeRTX;
        DistanceTextView heightRTX;
        TextView referenceFrame;
        TextView referenceSystemEpoch;
        TextView referenceSystemTectonicPlate;
        TextView rtxPositionType;
        AngleTextView baseLatitude;
        AngleTextView baselongitude;
        DistanceTextView baseHeight;
        DistanceTextView baseAntennaHeight;
        DistanceTextView baseLine;
        TextView baseIndex;

        /// <summary>
        /// The tracked and used totals leave out SBAS and Omnistar satellites. The
        /// per-constellation views show six systems, and the SBAS rows are hidden in FindViews.
        /// </summary>
        TextView satelliteTracked;
        TextView gpsTracked;
        TextView glonassTracked;
        TextView beidouTracked;
        TextView galileoTracked;
        TextView sbasTracked;
        TextView qzssTracked;
        TextView satelliteUsed;
        TextView gpsUsed;
        TextView glonassUsed;
        TextView beidouUsed;
        TextView galileoUsed;
        TextView sbasUsed;
        TextView qzssUsed;

        /// <summary>
        /// The active job, read once in InitConfig. It may be null when no job is active, in which
        /// case crs is not set.
        /// </summary>
        JobPoco jobPoco;
        /// <summary>
        /// The latest fix. It is set by the position handler, reset to null by the position
        /// watchdog once positions go stale, and read by UpdateBaseLine. While it is null the
        /// baseline field stays blank.
        /// </summary>
        PointPoco currPosition = null;

        /// <summary>
        /// Starts one past the threshold because the tick handler tests for equality and the
        /// counter only grows, so nothing is cleared or logged before the first position arrives.
        /// Example with a threshold of 5: the counter starts at 6 and climbs 7, 8 and so on. After
        /// an event sets it to 0, ticks raise it 1 to 5, and the tick that finds 5 clears the
        /// fields, which is the sixth tick after the event.
        /// </summary>
        int clearPointCount = AtomConst.ClearThreshold + 1;
        /// <summary>
        /// Uses the same one-past-threshold start as clearPointCount. The reference-station handler
        /// resets it to zero, and the base timer counts it up toward BaseInfoThreshold.
        /// </summary>
        int clearBaseInfoCount = AtomConst.BaseInfoThreshold + 1;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why both Elapsed
        /// handlers hand their view work to RunOnUiThread.
        /// </summary>
        System.Timers.Timer clearPointTimer;
        System.Timers.Timer clearBaseLineTimer;
        /// <summary>
        /// The coordinate reference system built from the active job. It is assigned only when a
        /// job exists and its coordinate system passes IsCoordSysExist, and it stays null
        /// otherwise.
        /// </summary>
        Trimble.Ems.Lsi.ICrs crs;

        #region Fragment Life Cycle

        /// <summary>
        /// This override and OnCreateView only forward to the base fragment. The page's own setup
        /// lives in the hook overrides below.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
        #endregion

        /// <summary>
        /// Detaches every handler that InitFields and InitConfig attached, so the timers and
        /// services stop calling into this fragment. The null checks cover the case where
        /// InitFields never created the timers. Each timer's handler is removed before Stop.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (clearPointTimer != null)
            {
                clearPointTimer.Elapsed -= clearPointTimer_Elapsed;
                clearPointTimer.Stop();
            }

            if (clearBaseLineTimer != null)
            {
                clearBaseLineTimer.Elapsed -= clearBaseLineTimer_Elapsed;
                clearBaseLineTimer.Stop();
            }

            PlateauService.positionService.PositionChanged -= positionService_BLHPositionChanged;
            PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
            PlateauService.receiverService.OnSatelliteStatusChanged -= instrumentService_OnSatelliteStatusChanged;
            PlateauService.receiverService.OnReferenceStationStatusChanged -= instrumentService_OnReferenceStationStatusChanged;
        }

        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// attachToRoot is false because the fragment framework attaches the returned view itself.
        /// Passing container still gives the root its layout parameters.
        /// </summary>
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.receiver_status, container, false);
        }

        /// <summary>
        /// Resolves every widget in the inflated layout through BaseViewMethods.FindViewById,
        /// handing it viewList and view.
        /// </summary>
        protected override void FindViews()
        {
            latitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_status_Latitude);
            longitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_status_Longitude);
            height = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_Height);
            hPrecision = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_HPrecision);
            vPrecision = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_VPrecision);
            pdop = BaseViewMethods.FindViewById<DecimalTextView>(viewList, view, Resource.Id.receiver_status_PDop);
            solutionType = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_SolutionType);
            correctionAge = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_CorrectionAge);

            // RTX l1
            rtxLayout = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.receiver_status_RTX_Layout);
            latitudeRTX = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_status_LatitudeRTX);
            longitudeRTX = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_status_LongitudeRTX);
            heightRTX = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_HeightRTX);
            referenceFrame = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_ReferenceFrame);
            referenceSystemEpoch = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_ReferenceSystemEpoch);
            referenceSystemTectonicPlate = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_ReferenceSystemTectonicPlate);
            ((View)referenceSystemTectonicPlate.Parent).Visibility = ViewStates.Gone;
            rtxPositionType = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_RtxPositionType);

            // Base information
            baseLatitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_status_BaseLatitude);
            baselongitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_status_BaseLongitude);
            baseHeight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_BaseHeight);
            baseAntennaHeight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_BaseAntennaHeight);
            baseLine = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_status_Baseline);
            baseIndex = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_BaseIndex);

            // Satellites
            satelliteTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_SatelliteTracked);
            gpsTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_GPSTracked);
            glonassTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_GlonassTracked);
            beidouTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_BeidouTracked);
            galileoTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_GalileoTracked);
            sbasTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_SBASTracked);
            ((View)sbasTracked.Parent).Visibility = ViewStates.Gone;
            qzssTracked = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_QZSSTracked);

            satelliteUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_SatelliteUsed);
            gpsUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_GPSUsed);
            glonassUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_GlonassUsed);
            beidouUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_BeidouUsed);
            galileoUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_GalileoUsed);
            sbasUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_SBASUsed);
            ((View)sbasUsed.Parent).Visibility = ViewStates.Gone;
            qzssUsed = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiver_status_QZSSUsed);
        }

        /// <summary>
        /// Creates both watchdog timers with a 1000 ms auto-repeating interval and starts them at
        /// once. Their ticks have no visible effect until an event resets the matching counter,
        /// because of the counters' initial values.
        /// </summary>
        protected override void InitFields()
        {
            clearPointTimer = new System.Timers.Timer();
            clearPointTimer.Interval = 1000;
            clearPointTimer.AutoReset = true;
            clearPointTimer.Elapsed += clearPointTimer_Elapsed;
            clearPointTimer.Start();

            clearBaseLineTimer = new System.Timers.Timer();
            clearBaseLineTimer.Interval = 1000;
            clearBaseLineTimer.AutoReset = true;
            clearBaseLineTimer.Elapsed += clearBaseLineTimer_Elapsed;
            clearBaseLineTimer.Start();
        }

        /// <summary>
        /// Sets up data sources in this order: job and crs, SwitchPositionSource, the position
        /// subscription, an initial paint from the services' cached state, then the remaining
        /// subscriptions. All steps share one try, so an exception in an early step skips every
        /// subscription after it and is only logged.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    if (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys))
                    {
                        // isSetEngStyle starts as true and is passed by reference, so GetCrs can
                        // change it.
                        bool isSetEngStyle = true;
                        crs = AtomMiscMethods.GetCrs(jobPoco, ref isSetEngStyle);
                    }
                }
                AtomMiscMethods.SwitchPositionSource();
                PlateauService.positionService.PositionChanged += positionService_BLHPositionChanged;
                // Paints status and satellites from the receiver service's last known data when
                // the instrument is ready, so the page is filled before the next event arrives.
                if (PlateauService.instrumentService.IsReady)
                {
                    ShowStatus();
                    ShowSatellite(PlateauService.receiverService.LastSatelliteStatus, PlateauService.receiverService.SatelliteTrackList);
                }
                PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
                PlateauService.receiverService.OnSatelliteStatusChanged += instrumentService_OnSatelliteStatusChanged;
                PlateauService.receiverService.OnReferenceStationStatusChanged += instrumentService_OnReferenceStationStatusChanged;
            }
            catch (Exception e)
            {
                Logger<ReceiverStatusFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Runs for every position update. It also requires IsAdded, and it performs all view work
        /// inside RunOnUiThread with its own try, because an exception inside the posted lambda
        /// would not reach the outer catch. Resetting clearPointCount to 0 starts the position
        /// staleness countdown again.
        /// </summary>
        void positionService_BLHPositionChanged(object sender, PointPoco e)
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
                            currPosition = e;
                            clearPointCount = 0;

                            // coordinate
                            latitude.AngleText = e.LatitudeOriginal.ToString(CultureInfo.InvariantCulture);
                            longitude.AngleText = e.LongitudeOriginal.ToString(CultureInfo.InvariantCulture);
                            // The shown height is the original height minus the position service's
                            // height correction. For example, 100.5 with a correction of 1.2
                            // displays 99.3. The RTX height below applies the same correction.
                            height.DistanceText = (e.HeightOriginal - PlateauService.positionService.GetHeightCorrection()).ToString(CultureInfo.InvariantCulture);

                            // Whether the RTX block is shown depends on IsRawRtx applied to the
                            // reference frame string. When the frame is not raw RTX, the block is
                            // collapsed and its previous values are left in place.
                            if (Trimble.Ems.Misc.MiscMethods.IsRawRtx(e.ReferenceSystemReferenceFrame))
                            {
                                rtxLayout.Visibility = ViewStates.Visible;

                                latitudeRTX.AngleText = e.LatitudeRTX.ToString(CultureInfo.InvariantCulture);
                                longitudeRTX.AngleText = e.LongitudeRTX.ToString(CultureInfo.InvariantCulture);
                                heightRTX.DistanceText = (e.HeightRTX - PlateauService.positionService.GetHeightCorrection()).ToString(CultureInfo.InvariantCulture);
                                // The comparison is case-insensitive, so "itrf" and "ITRF" both
                                // match. A matching frame is shown as the ITRF_Calibrated enum
                                // name, and any other frame text is shown exactly as received.
                                if (e.ReferenceSystemReferenceFrame.ToUpperInvariant() == ReferenceFrameRtx.ITRF.ToString().ToUpperInvariant())
                                {
                                    referenceFrame.Text = ReferenceFrameRtx.ITRF_Calibrated.ToString();
                                }
                                else
                                {
                                    referenceFrame.Text = e.ReferenceSystemReferenceFrame;
                                }

                                referenceSystemEpoch.Text = e.ReferenceSystemEpoch.ToString(CultureInfo.InvariantCulture);
                                referenceSystemTectonicPlate.Text = e.ReferenceSystemTectonicPlate;
                                rtxPositionType.Text = e.RtxPositionType;
                            }
                            else
                            {
                                rtxLayout.Visibility = ViewStates.Gone;
                            }

                            // precision
                            if (double.IsNaN(e.HPrecision) || e.HPrecision == 0)
                            {
                                hPrecision.DistanceText = string.Empty;
                            }
                            else
                            {
                                hPrecision.DistanceText = e.HPrecision.ToString(CultureInfo.InvariantCulture);
                            }

                            if (double.IsNaN(e.VPrecision) || e.VPrecision == 0)
                            {
                                vPrecision.DistanceText = string.Empty;
                            }
                            else
                            {
                                vPrecision.DistanceText = e.VPrecision.ToString(CultureInfo.InvariantCulture);
                            }

                            if (double.IsNaN(e.PDOP) || e.PDOP == 0)
                            {
                                pdop.DecimalText = string.Empty;
                            }
                            else
                            {
                                // The F1 format keeps one decimal, so a PDOP of 1.87 is shown as
                                // 1.9.
                                pdop.DecimalText = e.PDOP.ToString("F1", CultureInfo.InvariantCulture);
                            }

                            // link information
                            if (PlateauService.instrumentService.IsReady)
                            {
                                solutionType.Text = AtomTypeParseMethods.GetSolutionType(context.Resources, e.SolutionType);
                                SetPostionColor(Color.Black);
                            }
                            else
                            {
                                solutionType.Text = Resources.GetString(Resource.String.ERROR_Device_Disconnect);
                                SetPostionColor(Color.Red);
                            }

                            // others information
                            if (double.IsNaN(e.CorrectionAge))
                            {
                                correctionAge.Text = Resources.GetString(Resource.String.Common_L1_NA);
                            }
                            else
                            {
                                // The age is truncated toward zero by the int cast, so 4.9 shows
                                // as 4, followed by the seconds unit as in the position panel.
                                correctionAge.Text = (int)e.CorrectionAge + Resources.GetString(Resource.String.common_Seconds);
                            }
                        }
                        catch (Exception exc)
                        {
                            Logger<ReceiverStatusFragment>(this).Error(exc.ToString());
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                Logger<ReceiverStatusFragment>(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// Recolors only the eight main position and status views. The RTX, base-station and
        /// satellite views keep whatever color they already have.
        /// </summary>
        void SetPostionColor(Color color)
        {
            longitude.SetTextColor(color);
            latitude.SetTextColor(color);
            height.SetTextColor(color);
            hPrecision.SetTextColor(color);
            vPrecision.SetTextColor(color);
            pdop.SetTextColor(color);
            solutionType.SetTextColor(color);
            correctionAge.SetTextColor(color);
        }


        /// <summary>
        /// Instrument status changes repaint the solution type through ShowStatus on the UI thread.
        /// When the instrument is not ready, this also clears the base-station fields.
        /// </summary>
        void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        ShowStatus();
                    });
                }
            }
            catch (Exception e)
            {
                Logger<ReceiverStatusFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Combines the satellite list carried by the event with the receiver service's current
        /// track list. Both are read when this handler runs.
        /// </summary>
        void instrumentService_OnSatelliteStatusChanged(List<SatelliteDetails> obj)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        ShowSatellite(obj, PlateauService.receiverService.SatelliteTrackList);
                    });
                }
            }
            catch (Exception e)
            {
                Logger<ReceiverStatusFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Each reference-station message restarts the base staleness countdown and then refreshes
        /// the details and the baseline. Both calls share the inner try, so an exception in
        /// UpdateBaseInformation skips the baseline update.
        /// </summary>
        void instrumentService_OnReferenceStationStatusChanged(ReferenceStation obj)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            clearBaseInfoCount = 0;
                            UpdateBaseInformation(obj);
                            UpdateBaseLine(obj);
                        }
                        catch (Exception e)
                        {
                            Logger<ReceiverStatusFragment>(this).Error(e.ToString());
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Logger<ReceiverStatusFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// A null station leaves the previously shown base values in place. The ID and the
        /// coordinates are written in invariant culture.
        /// </summary>
        void UpdateBaseInformation(ReferenceStation station)
        {
            if (station != null)
            {
                baseLatitude.AngleText = station.Latitude.ToString(CultureInfo.InvariantCulture);
                baselongitude.AngleText = station.Longtitude.ToString(CultureInfo.InvariantCulture);
                baseHeight.DistanceText = station.Height.ToString(CultureInfo.InvariantCulture);
                baseAntennaHeight.DistanceText = station.AntennaHeight.ToString(CultureInfo.InvariantCulture);
                baseIndex.Text = station.ID.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Converts both the station and the latest fix from latitude, longitude and height to grid
        /// coordinates through the coordinate service's DefaultCrs. It then lets the cogo service
        /// compute five measures, of which only the horizontal distance is displayed. Elements 0, 1
        /// and 2 of each grid array are used as North, East and Elevation. The fix enters through
        /// its Latitude, Longitude and Height properties, not the Original values shown above.
        /// </summary>
        void UpdateBaseLine(ReferenceStation station)
        {
            if (currPosition != null)
            {
                var baseLocationGrid = PlateauService.coordSysService.Transform(
                    PlateauService.coordSysService.DefaultCrs,
                    new[] { station.Latitude, station.Longtitude, station.Height },
                    Trimble.Ems.Lsi.CoordinateTypes.Blh,
                    Trimble.Ems.Lsi.CoordinateTypes.Grid);
                var currLocationGrid = PlateauService.coordSysService.Transform(
                    PlateauService.coordSysService.DefaultCrs,
                    new[] { currPosition.Latitude, currPosition.Longitude, currPosition.Height },
                    Trimble.Ems.Lsi.CoordinateTypes.Blh,
                    Trimble.Ems.Lsi.CoordinateTypes.Grid);
                // These are initialised only because out arguments need declared variables. The
                // call overwrites all five.
                double geodeticAzimuth = 0;
                double inverseAzimuth = 0;
                double geodeticDistance = 0;
                double horizontalDistance = 0;
                double slopeDistance = 0;
                PlateauService.cogoService.CalcDistanceAndAzimuth(
                    new PointPoco
                    {
                        North = baseLocationGrid[0],
                        East = baseLocationGrid[1],
                        Elevation = baseLocationGrid[2]
                    },
                    new PointPoco
                    {
                        North = currLocationGrid[0],
                        East = currLocationGrid[1],
                        Elevation = currLocationGrid[2]
                    }, out geodeticAzimuth, out inverseAzimuth, out geodeticDistance, out horizontalDistance, out slopeDistance);
                baseLine.DistanceText = horizontalDistance.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                baseLine.DistanceText = string.Empty;
            }
        }

        /// <summary>
        /// Reads the solution type stored on the position service, not the one from a position
        /// event. When the instrument is not ready, it writes the disconnect text and clears the
        /// base fields but does not change the text colors.
        /// </summary>
        void ShowStatus()
        {
            try
            {
                if (PlateauService.instrumentService.IsReady)
                {
                    solutionType.Text = AtomTypeParseMethods.GetSolutionType(context.Resources, PlateauService.positionService.SolutionType);
                }
                else
                {
                    solutionType.Text = Resources.GetString(Resource.String.ERROR_Device_Disconnect);
                    ClearBaseInfo();
                }
            }
            catch (Exception e)
            {
                Logger<ReceiverStatusFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Blanks every base-station field, including the baseline. It is called when the
        /// instrument is not ready and by the base watchdog once reference-station messages go
        /// stale.
        /// </summary>
        void ClearBaseInfo()
        {
            baseLatitude.AngleText = "";
            baselongitude.AngleText = "";
            baseHeight.DistanceText = "";
            baseAntennaHeight.DistanceText = "";
            baseLine.DistanceText = string.Empty;
            baseIndex.Text = string.Empty;
        }

        /// <summary>
        /// Counts satellites in one pass. Tracked depends on IsTracked for the satellite's type,
        /// and used depends only on sat.Used, so the two checks are independent. The totals leave
        /// out SBAS and Omnistar, Omnistar has no per-system counter, and any other type counts
        /// toward the totals only. Example: 8 used GPS, 2 used SBAS and 1 used Omnistar give
        /// usedCount 8, gpsUsed 8 and sbasUsed 2. A null satellites list throws inside the try, is
        /// logged, and leaves the old numbers shown.
        /// </summary>
        void ShowSatellite(List<SatelliteDetails> satellites, List<SatelliteTrack> trackList)
        {
            try
            {
                int trackedCount = 0;
                int gpsTrackedCount = 0;
                int glonassTrackedCount = 0;
                int beidouTrackedCount = 0;
                int galileoTrackedCount = 0;
                int sbasTrackedCount = 0;
                int qzssTrackedCount = 0;

                int usedCount = 0;
                int gpsUsedCount = 0;
                int glonassUsedCount = 0;
                int beidouUsedCount = 0;
                int galileoUsedCount = 0;
                int sbasUsedCount = 0;
                int qzssUsedCount = 0;

                foreach (var sat in satellites)
                {
                    // The type is passed in upper case, which IsTracked needs for its GPS check to
                    // match.
                    if (IsTracked(trackList, sat.Type.ToUpperInvariant()))
                    {
                        if (sat.Type.ToUpperInvariant() != SatelliteType.Sbas.ToString().ToUpperInvariant()
                            && sat.Type.ToUpperInvariant() != SatelliteType.Omnistar.ToString().ToUpperInvariant())
                        {
                            trackedCount++;
                        }

                        if (sat.Type.ToUpperInvariant() == SatelliteType.Gps.ToString().ToUpperInvariant())
                        {
                            gpsTrackedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Glonass.ToString().ToUpperInvariant())
                        {
                            glonassTrackedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Beidou.ToString().ToUpperInvariant())
                        {
                            beidouTrackedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Galileo.ToString().ToUpperInvariant())
                        {
                            galileoTrackedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Sbas.ToString().ToUpperInvariant())
                        {
                            sbasTrackedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Qzss.ToString().ToUpperInvariant())
                        {
                            qzssTrackedCount++;
                        }
                    }

                    if (sat.Used)
                    {
                        if (sat.Type.ToUpperInvariant() != SatelliteType.Sbas.ToString().ToUpperInvariant()
                            && sat.Type.ToUpperInvariant() != SatelliteType.Omnistar.ToString().ToUpperInvariant())
                        {
                            usedCount++;
                        }

                        if (sat.Type.ToUpperInvariant() == SatelliteType.Gps.ToString().ToUpperInvariant())
                        {
                            gpsUsedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Glonass.ToString().ToUpperInvariant())
                        {
                            glonassUsedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Beidou.ToString().ToUpperInvariant())
                        {
                            beidouUsedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Galileo.ToString().ToUpperInvariant())
                        {
                            galileoUsedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Sbas.ToString().ToUpperInvariant())
                        {
                            sbasUsedCount++;
                        }
                        else if (sat.Type.ToUpperInvariant() == SatelliteType.Qzss.ToString().ToUpperInvariant())
                        {
                            qzssUsedCount++;
                        }
                    }
                }

                // The totals are written as the localized title, a colon, and the count. The
                // per-system views show only the bare number.
                satelliteTracked.Text = Resources.GetString(Resource.String.receiver_status_title_satellite_tracked) + ":" + trackedCount.ToString(CultureInfo.InvariantCulture);
                gpsTracked.Text = gpsTrackedCount.ToString(CultureInfo.InvariantCulture);
                glonassTracked.Text = glonassTrackedCount.ToString(CultureInfo.InvariantCulture);
                beidouTracked.Text = beidouTrackedCount.ToString(CultureInfo.InvariantCulture);
                galileoTracked.Text = galileoTrackedCount.ToString(CultureInfo.InvariantCulture);
                sbasTracked.Text = sbasTrackedCount.ToString(CultureInfo.InvariantCulture);
                qzssTracked.Text = qzssTrackedCount.ToString(CultureInfo.InvariantCulture);

                satelliteUsed.Text = Resources.GetString(Resource.String.status_satellite_used) + ":" + usedCount.ToString(CultureInfo.InvariantCulture);
                gpsUsed.Text = gpsUsedCount.ToString(CultureInfo.InvariantCulture);
                glonassUsed.Text = glonassUsedCount.ToString(CultureInfo.InvariantCulture);
                beidouUsed.Text = beidouUsedCount.ToString(CultureInfo.InvariantCulture);
                galileoUsed.Text = galileoUsedCount.ToString(CultureInfo.InvariantCulture);
                sbasUsed.Text = sbasUsedCount.ToString(CultureInfo.InvariantCulture);
                qzssUsed.Text = qzssUsedCount.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Logger<ReceiverStatusFragment>(this).ErrorException("ShowSatellite: ", e);
            }
        }

        /// <summary>
        /// For any instrument series other than R8GNSS, GPS is always treated as tracked without
        /// consulting the track list. Otherwise the satellite type is mapped to a mask parameter
        /// type, and the method looks for a track-list entry whose Type equals that name, ignoring
        /// case, with IsTrack set. An empty list therefore yields false for every type except GPS
        /// under that shortcut.
        /// </summary>
        bool IsTracked(List<SatelliteTrack> trackList, string satelliteType)
        {
            if (satelliteType == Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.Gps.ToString().ToUpperInvariant()
                && PlateauService.instrumentService.CurrentInstrumentSerie != Services.Pcl.Utils.InstrumentSeries.R8GNSS)
            {
                return true;
            }

            var trackType = AtomMiscMethods.GetSatelliteMaskParameterType(satelliteType);
            if (trackList.Any(x => string.Equals(x.Type, trackType, StringComparison.OrdinalIgnoreCase) && x.IsTrack))
            {
                return true;
            }

            return false;
        }

        protected override void InitViews()
        {
        }

        /// <summary>
        /// Runs once a second on a pool thread. The counter is read and incremented only inside the
        /// UI-thread lambda, the same thread on which the position handler resets it, so the reset
        /// and the tick never interleave.
        /// </summary>
        void clearPointTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            // Equality rather than greater-or-equal makes the clear and its log
                            // line happen once per stale period. The counter keeps growing past
                            // the threshold until the next position resets it. The precision and
                            // PDOP fields are not cleared here.
                            if (clearPointCount == AtomConst.ClearThreshold)
                            {
                                latitude.AngleText = string.Empty;
                                longitude.AngleText = string.Empty;
                                height.DistanceText = string.Empty;

                                solutionType.Text = string.Empty;
                                correctionAge.Text = Resources.GetString(Resource.String.Common_L1_NA);

                                // RTX l1
                                currPosition = null;
                                latitudeRTX.AngleText = string.Empty;
                                longitudeRTX.AngleText = string.Empty;
                                heightRTX.DistanceText = string.Empty;
                                referenceFrame.Text = string.Empty;
                                referenceSystemEpoch.Text = string.Empty;
                                referenceSystemTectonicPlate.Text = string.Empty;
                                rtxPositionType.Text = string.Empty;

                                Logger<ReceiverStatusFragment>(this).Info("No position reported from Plateau exceed " + AtomConst.ClearThreshold + " seconds");
                            }

                            clearPointCount++;
                        }
                        catch (Exception exc)
                        {
                            Logger<ReceiverStatusFragment>(this).Error(exc.ToString());
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                Logger<ReceiverStatusFragment>(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// Mirrors the position watchdog for reference-station data. Once clearBaseInfoCount
        /// reaches BaseInfoThreshold, the base fields and the baseline are cleared a single time.
        /// </summary>
        void clearBaseLineTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            // Equality ensures ClearBaseInfo runs once per stale period. A new
                            // reference-station message sets the counter back to zero and arms the
                            // check again.
                            if (clearBaseInfoCount == AtomConst.BaseInfoThreshold)
                            {
                                ClearBaseInfo();
                            }

                            clearBaseInfoCount++;
                        }
                        catch (Exception exc)
                        {
                            Logger<ReceiverStatusFragment>(this).Error(exc.ToString());
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                Logger<ReceiverStatusFragment>(this).Error(exc.ToString());
            }
        }
    }
}

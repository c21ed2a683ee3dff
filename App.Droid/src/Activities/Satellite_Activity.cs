/*
 * Shows the receiver's satellites on three swipeable pages (sky plot, list and diagram). It also
 * lets the user choose which constellations the receiver tracks, switch single satellites on or
 * off, and change the elevation mask. Setup reads the supported types and tracking flags from the
 * receiver service, then subscribes to its satellite-status event. Each status update is filtered
 * by the tracking flags into the satellites field, which feeds the sky plot and is turned into
 * sorted table rows for the list and diagram fragments. Each user change goes to the receiver
 * asynchronously. While it runs, a progress dialog is shown and live refreshes are paused until
 * the reply's UI-thread continuation reports the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ssi.Interfaces.Gnss.Satellites;
using Utils.Pcl.Methods;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// Declaring these configuration changes means Android does not restart the activity when they
    /// happen, so fields and fragments survive a locale or screen-size change.
    /// </summary>
    [Activity(Label = "Satellite_Activity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.LayoutDirection)]
    public class Satellite_Activity : AtomBaseActivity
    {
        /// <summary>
        /// Pages are created in FindViews in the order plot, list, diagram, matching the order of
        /// the title list.
        /// </summary>
        private SlideViewPager viewPager;

        private SatellitePlotFragment plotFragment;
        private SatelliteListFragment listFragment;
        private SatelliteDiagramFragment diagramFragment; 

        /// <summary>
        /// Each row is enabled or disabled as a whole through SetViewGroupEditable, according to
        /// whether the receiver supports that constellation.
        /// </summary>
        private LinearLayout gpsCheckedRow;
        private LinearLayout glonassCheckedRow;
        private LinearLayout beidouCheckedRow;
        private LinearLayout galileoCheckedRow;
        private LinearLayout qzssCheckedRow;
        private LinearLayout sbasCheckedRow;

        /// <summary>
        /// Checked means the constellation is tracked; the state is mirrored in SatelliteTracked
        /// and sent to the receiver by CheckedChangeHandler.
        /// </summary>
        private CheckBox gpsChecked;
        private CheckBox glonassChecked;
        private CheckBox beidouChecked;
        private CheckBox galileoChecked;
        private CheckBox qzssChecked;
        private CheckBox sbasChecked;

        /// <summary>
        /// The labels start in their layout colour, turn gray in InitConfig, and get the layout
        /// colour back only for supported constellations.
        /// </summary>
        private TextView gpsText;
        private TextView glonassText;
        private TextView beidouText;
        private TextView galileoText;
        private TextView qzssText;
        private TextView sbasText;


        private AngleEditText elevMask;
        private Button ok;

        /// <summary>
        /// Cached copy of the receiver's minimum elevation, shown in elevMask and passed to the sky
        /// plot as a float.
        /// </summary>
        private double minElevation;

        /// <summary>
        /// Current status list after filtering by SatelliteTracked; GetSatelliteByTrack clears and
        /// refills it in place, and OnEnableChanged callbacks index into it.
        /// </summary>
        private List<SatelliteDetails> satellites;
        /// <summary>
        /// Supported type names from the instrument capability; SetSatelliteTrack sends only
        /// tracking entries that match one of these.
        /// </summary>
        private List<String> satelliteTypeList;
        private object lockObj;

        /// <summary>
        /// False while a request to the receiver is pending; live status updates are ignored until
        /// the request's continuation sets it back to true.
        /// </summary>
        private bool update;

        /// <summary>
        /// One modal "please wait" dialog shared by every request; it is shown after each request
        /// starts and dismissed in the continuation or in the catch.
        /// </summary>
        private ProgressDialogView progress;
        private GnssInstrumentCapability gnssCapability;

        /// <summary>
        /// Per-constellation buffers reused by SortSatellite; each is created on first use and
        /// cleared on every later sort.
        /// </summary>
        List<SatelliteTableData> gpsList;
        List<SatelliteTableData> glonassList;
        List<SatelliteTableData> beidouList;
        List<SatelliteTableData> galileoList;
        List<SatelliteTableData> qzssList;

        /// <summary>
        /// Maps a mask-parameter type name to whether it is tracked. The default comparer is
        /// case-sensitive, so lookups must use the exact key spelling stored here.
        /// </summary>
        private Dictionary<string, bool> SatelliteTracked = new Dictionary<string, bool>();

        /// <summary>
        /// Sorted table rows built by AddSatelliteToList and copied into both the list and the
        /// diagram fragment.
        /// </summary>
        public List<SatelliteTableData> SatelliteDatas { get; set; } = new List<SatelliteTableData>();

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.body_satellite);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Initialize ActionBar
            if (ActionBar != null)
                ActionBar.SetTitle(Resources.GetString(Resource.String.Title_satellite_info), PlateauService.jobService.ActiveJob ?? null);
        }

        protected override void DestroyEvents()
        {
            // The receiver service is reached through a static member, so without this removal its
            // event would keep calling into a destroyed activity.
            PlateauService.receiverService.OnSatelliteStatusChanged -= instrumentService_OnSatelliteStatusChanged;

            // Null checks cover teardown after FindViews failed or never ran.
            if (plotFragment != null)
            {
                plotFragment.OnPlotInit -= plotFragment_OnPlotInit;
            }
            if (listFragment != null)
            {
                listFragment.OnListInit -= AddSatelliteToList;
            }
            if (diagramFragment != null)
            {
                diagramFragment.OnListInit -= AddSatelliteToList;
            }

            if (gpsChecked != null)
                gpsChecked.CheckedChange -= gpsChecked_CheckedChange;

            if (glonassChecked != null)
                glonassChecked.CheckedChange -= glonassChecked_CheckedChange;

            if (beidouChecked != null)
                beidouChecked.CheckedChange -= beidouChecked_CheckedChange;

            if (galileoChecked != null)
                galileoChecked.CheckedChange -= galileoChecked_CheckedChange;

            if (qzssChecked != null)
                qzssChecked.CheckedChange -= qzssChecked_CheckedChange;

            if( sbasChecked != null)
                sbasChecked.CheckedChange -= sbasChecked_CheckedChange;
            
            if (ok != null)
                ok.Click -= ok_Click;
        }

        protected override void DestroyObjects()
        {
            // A dialog still showing when the activity is destroyed would leak its window, so it
            // is dismissed here.
            if (progress != null)
                progress.Dismiss();
        }

        protected override void FindViews()
        {
            viewPager = viewList.FindViewById<SlideViewPager>(this, Resource.Id.viewPager);
            List<string> pagerSlideTitle = new List<string>()
            {
                Resources.GetString(Resource.String.Info_satellite_view_mode_skyplot),
                Resources.GetString(Resource.String.Info_satellite_view_mode_list),
                Resources.GetString(Resource.String.Info_satellite_view_mode_diagram),

            };
            // Handlers are attached before the fragments go to the pager, so the init events they
            // raise once their views exist are not missed.
            plotFragment = new SatellitePlotFragment();
            plotFragment.OnPlotInit += plotFragment_OnPlotInit;
            listFragment = new SatelliteListFragment();
            // The list and the diagram share one handler, so whichever view becomes ready first
            // triggers a full rebuild of both.
            listFragment.OnListInit += AddSatelliteToList;
            diagramFragment = new SatelliteDiagramFragment();
            diagramFragment.OnListInit += AddSatelliteToList;

            List<Android.Support.V4.App.Fragment> pagerSlideFragment = new List<Android.Support.V4.App.Fragment>()
            {
                plotFragment,
                listFragment,
                diagramFragment,
            };
            viewPager.Initialize(pagerSlideTitle, SupportFragmentManager, pagerSlideFragment, Resources.DisplayMetrics.WidthPixels, BaseMethods.GetViewPagerTitleColor());


            gpsCheckedRow = viewList.FindViewById<LinearLayout>(this, Resource.Id.satellite_gps_checked_container);
            glonassCheckedRow = viewList.FindViewById<LinearLayout>(this, Resource.Id.satellite_glonass_checked_container);
            beidouCheckedRow = viewList.FindViewById<LinearLayout>(this, Resource.Id.satellite_beidou_checked_container);
            galileoCheckedRow = viewList.FindViewById<LinearLayout>(this, Resource.Id.satellite_galileo_checked_container);
            qzssCheckedRow = viewList.FindViewById<LinearLayout>(this, Resource.Id.satellite_qzss_checked_container);
            sbasCheckedRow = viewList.FindViewById<LinearLayout>(this, Resource.Id.satellite_sbas_checked_container);

            gpsChecked = viewList.FindViewById<CheckBox>(this, Resource.Id.satellite_gps_use);
            glonassChecked = viewList.FindViewById<CheckBox>(this, Resource.Id.satellite_glonass_use);
            beidouChecked = viewList.FindViewById<CheckBox>(this, Resource.Id.satellite_beidou_use);
            galileoChecked = viewList.FindViewById<CheckBox>(this, Resource.Id.satellite_galileo_use);
            qzssChecked = viewList.FindViewById<CheckBox>(this, Resource.Id.satellite_qzss_use);
            sbasChecked = viewList.FindViewById<CheckBox>(this, Resource.Id.satellite_sbas_use);

            gpsText = viewList.FindViewById<TextView>(this, Resource.Id.satellite_gps_text);
            glonassText = viewList.FindViewById<TextView>(this, Resource.Id.satellite_glonass_text);
            beidouText = viewList.FindViewById<TextView>(this, Resource.Id.satellite_beidou_text);
            galileoText = viewList.FindViewById<TextView>(this, Resource.Id.satellite_galileo_text);
            qzssText = viewList.FindViewById<TextView>(this, Resource.Id.satellite_qzss_text);
            sbasText = viewList.FindViewById<TextView>(this, Resource.Id.satellite_sbas_text);

            elevMask = viewList.FindViewById<AngleEditText>(this, Resource.Id.satellite_angle_edit);

            ok = viewList.FindViewById<Button>(this, Resource.Id.satellite_angle_ok);
        }

        protected override void InitFields()
        {
            // Starting with empty lists lets handlers that fire before InitConfig iterate without
            // null checks.
            satellites = new List<SatelliteDetails>();
            satelliteTypeList = new List<string>();
            // Live refresh starts enabled; only a pending request turns it off.
            update = true;
            progress = new ProgressDialogView(this, Resource.String.Message_please_wait, true, false, null, false, false, 100, 1, false);
        }

        protected override void InitConfig()
        {
            try
            {
                // The capability decides which constellation rows the user may touch.
                gnssCapability = PlateauService.receiverService.GetGnssInstrumentCapability();
                // The layout colours are captured before graying so that supported rows can get
                // back their original colour.
                int gpsColor = gpsText.CurrentTextColor;
                int glonassColor = glonassText.CurrentTextColor;
                int beidouColor = beidouText.CurrentTextColor;
                int galileoColor = galileoText.CurrentTextColor;
                int qzssColor = qzssText.CurrentTextColor;
                int sbasColor = sbasText.CurrentTextColor;

                // Every row starts gray and locked; the loop below unlocks only the supported
                // ones.
                gpsText.SetTextColor(Color.Gray);
                glonassText.SetTextColor(Color.Gray);
                beidouText.SetTextColor(Color.Gray);
                galileoText.SetTextColor(Color.Gray);
                qzssText.SetTextColor(Color.Gray);
                sbasText.SetTextColor(Color.Gray);

                gpsCheckedRow.SetViewGroupEditable(false);
                glonassCheckedRow.SetViewGroupEditable(false);
                beidouCheckedRow.SetViewGroupEditable(false);
                galileoCheckedRow.SetViewGroupEditable(false);
                qzssCheckedRow.SetViewGroupEditable(false);
                sbasCheckedRow.SetViewGroupEditable(false);

                // Without a capability, every row stays locked, no status is loaded and no
                // subscription is made, so the screen shows no satellites.
                if (gnssCapability == null)
                    return;

                satelliteTypeList = gnssCapability.SupportedSatelliteTypes.ToList();

                // Each supported name is compared case-insensitively with the SatelliteType names;
                // names matching none of the six are ignored.
                foreach (string satelliteType in satelliteTypeList)
                {
                    if (satelliteType.Equals(SatelliteType.Gps.ToString(), StringComparison.OrdinalIgnoreCase))        //GPS
                    {
                        gpsText.SetTextColor(new Color(gpsColor));
                        gpsCheckedRow.SetViewGroupEditable(true);
                    }
                    else if (satelliteType.Equals(SatelliteType.Glonass.ToString(), StringComparison.OrdinalIgnoreCase))   //GLONASS
                    {
                        glonassText.SetTextColor(new Color(glonassColor));
                        glonassCheckedRow.SetViewGroupEditable(true);
                    }
                    else if (satelliteType.Equals(SatelliteType.BeiDou.ToString(), StringComparison.OrdinalIgnoreCase))    //北斗
                    {
                        beidouText.SetTextColor(new Color(beidouColor));
                        beidouCheckedRow.SetViewGroupEditable(true);
                    }
                    else if (satelliteType.Equals(SatelliteType.Galileo.ToString(), StringComparison.OrdinalIgnoreCase))   //伽利略
                    {
                        galileoText.SetTextColor(new Color(galileoColor));
                        galileoCheckedRow.SetViewGroupEditable(true);
                    }
                    else if (satelliteType.Equals(SatelliteType.Qzss.ToString(), StringComparison.OrdinalIgnoreCase))   //QZSS
                    {
                        qzssText.SetTextColor(new Color(qzssColor));
                        qzssCheckedRow.SetViewGroupEditable(true);
                    }
                    else if (satelliteType.Equals(SatelliteType.Sbas.ToString(), StringComparison.OrdinalIgnoreCase))   //SBAS
                    {
                        sbasText.SetTextColor(new Color(sbasColor));
                        sbasCheckedRow.SetViewGroupEditable(true);
                    }
                }

                // The receiver's saved tracking flags set the checkboxes. The SBAS checkbox has no
                // branch here, but its flag still goes into SatelliteTracked.
                foreach (var track in PlateauService.receiverService.SatelliteTrackList)
                {
                    if (track.Type.Equals(SatelliteMaskParameterType.Gps.ToString(), StringComparison.OrdinalIgnoreCase))
                        gpsChecked.Checked = track.IsTrack;
                    else if (track.Type.Equals(SatelliteMaskParameterType.Glonass.ToString(), StringComparison.OrdinalIgnoreCase))
                        glonassChecked.Checked = track.IsTrack;
                    else if (track.Type.Equals(SatelliteMaskParameterType.BeiDou.ToString(), StringComparison.OrdinalIgnoreCase))
                        beidouChecked.Checked = track.IsTrack;
                    else if (track.Type.Equals(SatelliteMaskParameterType.Galileo.ToString(), StringComparison.OrdinalIgnoreCase))
                        galileoChecked.Checked = track.IsTrack;
                    else if (track.Type.Equals(SatelliteMaskParameterType.Qzss.ToString(), StringComparison.OrdinalIgnoreCase))
                        qzssChecked.Checked = track.IsTrack;

                    // Every track type is recorded under its own spelling, whether or not a
                    // checkbox matched it; GetSatelliteByTrack later looks these keys up.
                    SatelliteTracked[track.Type] = track.IsTrack;
                }

                // Except on the two named series, GPS is forced to tracked and its row is locked,
                // so the user cannot switch it off.
                if(PlateauService.instrumentService.CurrentInstrumentSerie!= Services.Pcl.Utils.InstrumentSeries.Ranger3 && PlateauService.instrumentService.CurrentInstrumentSerie!= Services.Pcl.Utils.InstrumentSeries.R10)
                {
                    SatelliteTracked[SatelliteMaskParameterType.Gps.ToString()] = true;
                    gpsChecked.Checked = true;
                    gpsCheckedRow.SetViewGroupEditable(false);
                }

                minElevation = PlateauService.receiverService.MinElevation;
                // Invariant culture keeps a dot as the decimal separator, for example 10.5 rather
                // than 10,5, whatever the device locale.
                elevMask.AngleText = minElevation.ToString(CultureInfo.InvariantCulture);


                // The last cached status is shown at once, so the pages are not empty until the
                // next event. The subscription comes after this, so the first event cannot overlap
                // this fill.
                GetSatelliteByTrack(PlateauService.receiverService.LastSatelliteStatus);
                PlateauService.receiverService.OnSatelliteStatusChanged += instrumentService_OnSatelliteStatusChanged;
            }
            catch (Exception ex)
            {
                // A failure here leaves the rows in whatever state they had reached; the activity
                // stays open.
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Raised by the plot fragment once its sky plot view exists, so the mask, the current
        /// satellites and the tracking flags reach a plot created after InitConfig.
        /// </summary>
        void plotFragment_OnPlotInit()
        {
            if (plotFragment.skyPlot != null)
            {
                plotFragment.skyPlot.ElevMask = (float)minElevation;
                plotFragment.skyPlot.Satellites = satellites;
                plotFragment.skyPlot.SatelliteTracked = SatelliteTracked;
            }
        }

        /// <summary>
        /// May be raised off the UI thread, so all view work is posted with RunOnUiThread.
        /// </summary>
        void instrumentService_OnSatelliteStatusChanged(List<SatelliteDetails> obj)
        {
            try
            {
                // Skips events that arrive after the activity has been torn down.
                if (isDisposed)
                    return;

                {


                    RunOnUiThread(() =>
                    {
                        // Checked on the UI thread at run time, so an update queued just before a
                        // request started is still dropped while that request is pending.
                        if (update)
                        {
                            GetSatelliteByTrack(obj);
                            // The sky plot may not exist yet if its page has not been created; it
                            // gets the list later through plotFragment_OnPlotInit.
                            if (plotFragment.skyPlot != null)
                            {
                                plotFragment.skyPlot.Satellites = satellites;
                            }

                            AddSatelliteToList();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds satellites from a raw status list, keeping only satellites whose constellation
        /// is tracked. For example, with GLONASS untracked, a status of five GPS and three GLONASS
        /// satellites leaves five entries.
        /// </summary>
        void GetSatelliteByTrack(List<SatelliteDetails> satellitesInput)
        {
            satellites.Clear();
            foreach (SatelliteDetails satellite in satellitesInput)
            {

                // A blank mask type means the satellite's type has no tracking setting, so it is
                // left out.
                string satelliteType = satellite.Type.GetSatelliteMaskParameterType();
                if (string.IsNullOrWhiteSpace(satelliteType))
                    continue;

                // The indexer throws if the type was never added to SatelliteTracked; the
                // exception goes to the caller's catch, and satellites stays partly filled.
                if (SatelliteTracked[satelliteType])
                    satellites.Add(satellite);
            }
        }

        /// <summary>
        /// Turns satellites into table rows for both fragments. It runs on every status update, as
        /// each fragment's OnListInit handler, and needs listFragment's list view to exist first.
        /// </summary>
        void AddSatelliteToList()
        {
            try
            {
                if (listFragment.satelliteList == null)
                    return;

                // All three row lists are emptied before rebuilding, so an exception below leaves
                // the fragments with no rows until the next update.
                listFragment.SatelliteDatas.Clear();
                diagramFragment.SatelliteDatas.Clear();
                SatelliteDatas.Clear();
                foreach (var item in satellites)
                {
                    var satellite = new SatelliteTableData();

                    // Enum.Parse throws if the type string is not a SatelliteType name, which ends
                    // this refresh in the catch below.
                    satellite.SatelliteType = (SatelliteType)Enum.Parse(typeof(SatelliteType), item.Type);

                    // The name is the constellation abbreviation followed by the satellite number.
                    // SortSatellite later splits it at the first character, so it relies on
                    // one-character abbreviations.
                    satellite.Name = AtomConst.SatelliteAbbr[item.Type.ToUpperInvariant()] + item.Number.ToString(CultureInfo.InvariantCulture);

                    // Ranger3 reports the switch state through Used; the other series use Enable.
                    if(PlateauService.instrumentService.CurrentInstrumentSerie!= Services.Pcl.Utils.InstrumentSeries.Ranger3)
                        satellite.Enabled = item.Enable;
                    else
                        satellite.Enabled = item.Used;

                    // Called by the list or diagram with a position and the new state. The
                    // position is used directly as an index into satellites.
                    satellite.OnEnableChanged = (index, isEnabled) =>
                    {
                        try
                        {
                            if (PlateauService.instrumentService.CurrentInstrumentSerie != Services.Pcl.Utils.InstrumentSeries.Ranger3)
                                satellites[index].Enable = isEnabled;
                            else
                                satellites[index].Used = isEnabled;

                            // The receiver gets two lists built from the updated flags: satellites
                            // switched on, and all the others.
                            PlateauService.receiverService.SetSatellite(
                                satellites.Where(x => PlateauService.instrumentService.CurrentInstrumentSerie == Services.Pcl.Utils.InstrumentSeries.Ranger3 ? x.Used : x.Enable).Select(x => new Trimble.Ems.Definition.Satellite(x.Type, x.Number)).ToList(),
                                satellites.Where(x => PlateauService.instrumentService.CurrentInstrumentSerie == Services.Pcl.Utils.InstrumentSeries.Ranger3 ? !x.Used : !x.Enable).Select(x => new Trimble.Ems.Definition.Satellite(x.Type, x.Number)).ToList())
                                    .ContinueWith(t =>
                                    {

                                        // Runs on the UI thread through the captured context,
                                        // after the Show and update = false below, because this
                                        // handler has not yet returned when the task starts.
                                        progress.Dismiss();

                                        update = true;
                                        // Faulted or cancelled tasks fail this test and go to the
                                        // failure branch without changing any flags.
                                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                                        {
                                            // A false result means the receiver refused the
                                            // change; the flag is turned back so the local state
                                            // matches the receiver.
                                            if (t.Result)
                                            {
                                                if (isEnabled)
                                                    this.ToastShow(Resource.String.Message_success_enable_satellite, ToastLength.Short);
                                                else
                                                    this.ToastShow(Resource.String.Message_success_disable_satellite, ToastLength.Short);
                                            }
                                            else
                                            {
                                                satellites[index].Used = !isEnabled;

                                                if (isEnabled)
                                                    this.ToastShow(Resource.String.Message_failed_enable_satellite, ToastLength.Short);
                                                else
                                                this.ToastShow(Resource.String.Message_failed_disable_satellite, ToastLength.Short);
                                            }
                                        }
                                        else
                                        {
                                            // Exception
                                            if (isEnabled)
                                                this.ToastShow(Resource.String.Message_failed_enable_satellite, ToastLength.Short);
                                            else
                                                this.ToastShow(Resource.String.Message_failed_disable_satellite, ToastLength.Short);
                                        }
                                    }, TaskScheduler.FromCurrentSynchronizationContext());

                            // Showing the dialog after starting the task is safe because the
                            // continuation cannot run until this UI-thread code has finished.
                            progress.Show();
                            update = false;
                        }
                        catch (Exception ex)
                        {
                            if (progress.IsShowing)
                                progress.Dismiss();
                            update = true;
                            Logger<Satellite_Activity>(this).Error(ex.ToString());
                        }
                    };

                    // The Used column shows localized yes/no text, not a boolean.
                    satellite.Used = item.Used ? GetString(Resource.String.Yes) : GetString(Resource.String.No);
                    satellite.Azimuth = item.Azimuth.ToString(CultureInfo.InvariantCulture);
                    satellite.Elevation = item.Elevation.ToString(CultureInfo.InvariantCulture);
                    // SNR values are shown with two decimals in invariant culture, for example
                    // 45.5 becomes 45.50.
                    satellite.Snr1 = item.SNR1.ToString("F2", CultureInfo.InvariantCulture);
                    satellite.Snr2 = item.SNR2.ToString("F2", CultureInfo.InvariantCulture);                    
                    satellite.Snr2c = item.SNR2C.ToString("F2", CultureInfo.InvariantCulture);
                    satellite.Snr5 = item.SNR5.ToString("F2", CultureInfo.InvariantCulture);
                    SatelliteDatas.Add(satellite);
                }

                // Sorting comes after all rows are built and before the fragment lists are filled,
                // so both pages show the same order.
                SortSatellite();

                listFragment.SatelliteDatas.AddRange(SatelliteDatas);
                // The list adapter is notified without a null check, so it must already exist once
                // satelliteList does.
                listFragment.satelliteListAdapter.NotifyDataSetChanged();

                diagramFragment.SatelliteDatas.AddRange(SatelliteDatas);
                // The diagram page may not have created its adapter yet; its rows are still stored
                // and shown once it exists.
                if (diagramFragment.satelliteDiagramAdapter != null)
                    diagramFragment.satelliteDiagramAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Reorders SatelliteDatas by constellation (GPS, GLONASS, BeiDou, Galileo, QZSS) and then
        /// by satellite number within each. Rows whose first letter matches none of these five
        /// abbreviations are not copied back.
        /// </summary>
        void SortSatellite()
        {
            if (gpsList == null)
                gpsList = new List<SatelliteTableData>();
            else
                gpsList.Clear();

            if (glonassList == null)
                glonassList = new List<SatelliteTableData>();
            else
                glonassList.Clear();

            if (beidouList == null)
                beidouList = new List<SatelliteTableData>();
            else
                beidouList.Clear();

            if (galileoList == null)
                galileoList = new List<SatelliteTableData>();
            else
                galileoList.Clear();

            if (qzssList == null)
                qzssList = new List<SatelliteTableData>();
            else
                qzssList.Clear();


            // The group is chosen by comparing the first character of the name with each
            // abbreviation, in order; the first match wins.
            foreach (var item in SatelliteDatas)
            {
                if (item.Name.Substring(0, 1) == AtomConst.SatelliteAbbr[SatelliteType.Gps.ToString()])
                {
                    gpsList.Add(item);
                }
                else if (item.Name.Substring(0, 1) == AtomConst.SatelliteAbbr[SatelliteType.Glonass.ToString()])
                {
                    glonassList.Add(item);
                }
                else if (item.Name.Substring(0, 1) == AtomConst.SatelliteAbbr[SatelliteType.BeiDou.ToString()])
                {
                    beidouList.Add(item);
                }
                else if (item.Name.Substring(0, 1) == AtomConst.SatelliteAbbr[SatelliteType.Galileo.ToString()])
                {

                    galileoList.Add(item);
                }
                else if (item.Name.Substring(0, 1) == AtomConst.SatelliteAbbr[SatelliteType.Qzss.ToString()])
                {
                    qzssList.Add(item);
                }
            }

            // The comparer subtracts the numbers after the first character, so the order is
            // numeric, not textual. Numbers 3 and 12 give 3 - 12 = -9, so 3 comes before 12, while
            // a string sort would put "12" first.
            gpsList.Sort((SatelliteTableData x, SatelliteTableData y) => x.Name.Substring(1).IntParse() - y.Name.Substring(1).IntParse());
            glonassList.Sort((SatelliteTableData x, SatelliteTableData y) => x.Name.Substring(1).IntParse() - y.Name.Substring(1).IntParse());
            beidouList.Sort((SatelliteTableData x, SatelliteTableData y) => x.Name.Substring(1).IntParse() - y.Name.Substring(1).IntParse());
            galileoList.Sort((SatelliteTableData x, SatelliteTableData y) => x.Name.Substring(1).IntParse() - y.Name.Substring(1).IntParse());
            qzssList.Sort((SatelliteTableData x, SatelliteTableData y) => x.Name.Substring(1).IntParse() - y.Name.Substring(1).IntParse());

            // SatelliteDatas is rebuilt from the sorted groups in a fixed order of constellations.
            SatelliteDatas.Clear();
            SatelliteDatas.AddRange(gpsList);
            SatelliteDatas.AddRange(glonassList);
            SatelliteDatas.AddRange(beidouList);
            SatelliteDatas.AddRange(galileoList);
            SatelliteDatas.AddRange(qzssList);
        }

        /// <summary>
        /// Handlers are attached here rather than in FindViews, so checkbox states set while the
        /// configuration loads do not yet count as user changes.
        /// </summary>
        protected override void InitViews()
        {
            gpsChecked.CheckedChange += gpsChecked_CheckedChange;
            glonassChecked.CheckedChange += glonassChecked_CheckedChange;
            beidouChecked.CheckedChange += beidouChecked_CheckedChange;
            galileoChecked.CheckedChange += galileoChecked_CheckedChange;
            qzssChecked.CheckedChange += qzssChecked_CheckedChange;
            sbasChecked.CheckedChange += sbasChecked_CheckedChange;

            ok.Click += ok_Click;
        }

        /// <summary>
        /// Sends the tracking flags to the receiver, keeping only entries whose key equals the
        /// mask-parameter form of a supported type. For example, with five flags and only GPS and
        /// GLONASS supported, two entries are sent.
        /// </summary>
        async Task<bool> SetSatelliteTrack()
        {
            List<SatelliteTrack> items = new List<SatelliteTrack>();


            // Iterates over a snapshot of the flags turned into SatelliteTrack items; the inner
            // break stops after the first matching supported type, so each flag is added at most
            // once.
            foreach (SatelliteTrack satelliteTrack in SatelliteTracked.Select(x => new SatelliteTrack { Type = x.Key, IsTrack = x.Value }).ToList())
            {
                foreach (string satelliteType in satelliteTypeList)
                {
                    if (satelliteTrack.Type == satelliteType.GetSatelliteMaskParameterType())
                    {
                        items.Add(satelliteTrack);
                        break;
                    }
                }
            }

            // The returned task's bool is the receiver's accept or reject result, which
            // CheckedChangeHandler turns into a toast or an alert.
            return await PlateauService.receiverService.SetSatelliteTrack(items);
        }

        /// <summary>
        /// Handles every constellation checkbox. It changes the flag at once, sends all flags to
        /// the receiver, and on failure turns both the flag and the checkbox back.
        /// </summary>
        void CheckedChangeHandler(CheckBox checkBox, string satelliteType, bool isChecked)
        {
            try
            {
                // The tag marks a change this method made itself while reverting. That
                // CheckedChange event is swallowed once and the tag cleared, so the revert does
                // not start a second request.
                if ((string)checkBox.Tag == AtomConst.checkTag)
                {
                    checkBox.Tag = null;
                }
                else
                {
                    // The flag is updated before the request so that SetSatelliteTrack sends the
                    // new state.
                    SatelliteTracked[satelliteType] = isChecked;

                    SetSatelliteTrack().ContinueWith(t =>
                    {
                        progress.Dismiss();
                        update = true;
                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result)
                            {
                                this.ToastShow(Resource.String.Message_success_satellite_track);
                            }
                            else
                            {
                                // The tag must be set before Checked changes, because setting
                                // Checked raises CheckedChange at once and re-enters this method.
                                checkBox.Tag = AtomConst.checkTag;
                                SatelliteTracked[satelliteType] = !isChecked;
                                checkBox.Checked = !isChecked;
                                this.AlertOK(Resource.String.Message_failed_satellite_track);
                            }

                        }
                        else
                        {
                            // Faulted or cancelled requests are reverted the same way as a refusal
                            // by the receiver.
                            checkBox.Tag = AtomConst.checkTag;
                            SatelliteTracked[satelliteType] = !isChecked;
                            checkBox.Checked = !isChecked;
                            this.AlertOK(Resource.String.Message_failed_satellite_track);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());



                    progress.Show();
                    // Pauses live status refresh while the flags may not match the receiver.
                    update = false;
                }
            }
            catch (Exception ex)
            {
                // If the request could not even start, the dialog and the update flag are reset so
                // the screen does not stay locked.
                if (progress.IsShowing)
                    progress.Dismiss();
                update = true;
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// Each constellation handler only binds its checkbox to its mask-parameter key; the shared
        /// logic is in CheckedChangeHandler.
        /// </summary>
        void gpsChecked_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                CheckedChangeHandler(gpsChecked, SatelliteMaskParameterType.Gps.ToString(), e.IsChecked);
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        void glonassChecked_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                CheckedChangeHandler(glonassChecked, SatelliteMaskParameterType.Glonass.ToString(), e.IsChecked);
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        void beidouChecked_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                CheckedChangeHandler(beidouChecked, SatelliteMaskParameterType.BeiDou.ToString(), e.IsChecked);
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        void galileoChecked_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                CheckedChangeHandler(galileoChecked, SatelliteMaskParameterType.Galileo.ToString(), e.IsChecked);
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        void qzssChecked_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                CheckedChangeHandler(qzssChecked, SatelliteMaskParameterType.Qzss.ToString(), e.IsChecked);
            }
            catch (Exception ex)
            {
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }

        void sbasChecked_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }

        /// <summary>
        /// Validates the typed angle and sends it as the new elevation mask. On success it shows
        /// the value the receiver service reports, not the typed text.
        /// </summary>
        void ok_Click(object sender, EventArgs e)
        {
            try
            {
                // The keyboard is hidden first, so the alert or progress dialog is not covered.
                this.HideKeyboard(this.CurrentFocus);
                
                // Empty, blank or not-a-number input is rejected before any request, and nothing
                // changes.
                if(elevMask.AngleText.IsNullWhiteSpaceOrNaN())
                {
                    this.AlertOK(Resource.String.Message_please_check_mask_elevation);
                    return;
                }
                // DoubleParse turns the text into a double; any exception it throws ends in the
                // catch below, where the dialog and update flag are reset.
                PlateauService.receiverService.SetSatelliteMinElevation(elevMask.AngleText.DoubleParse())
                    .ContinueWith(t =>
                    {
                        progress.Dismiss();
                        update = true;

                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result)
                            {
                                // The value is read back from the service, so the field and the
                                // plot show what the receiver holds, which may differ from the
                                // typed text.
                                minElevation = PlateauService.receiverService.MinElevation;
                                elevMask.AngleText = minElevation.ToString(CultureInfo.InvariantCulture);

                                // Without a sky plot yet, the new mask reaches the plot later
                                // through plotFragment_OnPlotInit, which reads minElevation.
                                if (plotFragment.skyPlot != null)
                                {
                                    plotFragment.skyPlot.ElevMask = (float)minElevation;
                                }
                                
                                this.ToastShow(Resource.String.Message_success_change_elev_mask);
                            }
                            else
                            {
                                this.AlertOK(Resource.String.Message_error_change_elev_mask);
                            }
                        }
                        else
                        {
                            // Faulted or cancelled requests leave minElevation and the field
                            // unchanged.
                            this.AlertOK(Resource.String.Message_error_change_elev_mask);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                

                // As in the other handlers, the continuation cannot dismiss the dialog before this
                // Show, because both run on the UI thread.
                progress.Show();
                update = false;
            }
            catch (Exception ex)
            {
                if (progress.IsShowing)
                    progress.Dismiss();
                update = true;
                Logger<Satellite_Activity>(this).Error(ex.ToString());
            }
        }
    }
}

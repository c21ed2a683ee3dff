/*
 * Screen that creates, modifies or opens a job bound to a coordinate reference system, with
 * optional broadcast RTCM, geoid, shift-grid and azimuth settings. The operation type in the JSON
 * JobParam from the intent decides what is editable and whether OK or Open ends the screen. Each
 * spinner has an item list and a Selected… setter; the CRS setter also rebuilds zones and toggles
 * the dependent rows, sharing useStandard and the supported models with the accept path. OK runs
 * validation, CRS resolution or creation and geo-file and datum checks, then creates or saves the
 * job and returns it to the caller.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Linq;
using Services.Pcl.Interface;
using Trimble.Ems.Definition;
using Trimble.Ems.Cross;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Lsi;
using Trimble.Ems.Project;
using Trimble.Ems.Cross.Misc;
using Trimble.Ems.Bsi.ConnectionStrategies;
using Trimble.Ems.Utility;
using Newtonsoft.Json;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait is fixed, and listing orientation, keyboard, screen size, locale and layout
    /// direction in ConfigurationChanges makes Android deliver those changes to the running
    /// activity instead of recreating it, so the spinner selections and the fields below survive
    /// them.
    /// </summary>
    [Activity(Label = "JobActivity",
            Icon = "@drawable/ic_action_atom",
            ScreenOrientation = ScreenOrientation.Portrait,
            ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection)]

    public class JobActivity : AtomBaseActivity
    {
        /// <summary>
        /// Each ...Row field is the table row holding a control; the code shows, hides or locks
        /// whole rows so the label and its control change together.
        /// </summary>
        private EditText jobName;
        private TableRow broadcastRtcmRow;
        private CheckBox broadcastRtcm;
        private TableRow crsRow;
        private Spinner coordSys;
        private ImageButton coordSysNew;
        private TableRow zoneRow;
        private Spinner zone;
        private TableRow geoidTypeRow;
        private Spinner geoidType;
        private ImageButton uploadGeoid;
        private TableRow shiftGridTypeRow;
        private Spinner shiftGridType;
        private ImageButton uploadShiftGrid;
        private TableRow azimuthTypeRow;
        private Spinner azimuthType;
        private TableRow gridDirectionRow;
        private Spinner gridDirection;
        private Button ok;
        private Button open;

        /// <summary>
        /// Adapters wrap the item list properties further down, and the BaseCollectionMethods
        /// helpers are always handed both a list and its adapter when entries change. Only the
        /// coordinate-system and zone adapters are disposed in DestroyObjects.
        /// </summary>
        private ArrayAdapter<string> coordSysAdapter;
        private ArrayAdapter<string> zoneAdapter;
        private ArrayAdapter<string> geoidTypeAdatper;
        private ArrayAdapter<string> shiftGridTypeAdatper;
        private ArrayAdapter<string> azimuthTypeAdatper;
        private ArrayAdapter<string> gridDirectionAdatper;

        /// <summary>
        /// Navigation parameters deserialized in Initialize; operationType (New, Modify, Open), the
        /// job poco to load and the calling activity type for the result intent are read from it.
        /// </summary>
        private JobParam jobParam;
        /// <summary>
        /// Full job record: loaded from jobParam.poco for Open and Modify, left null for New until
        /// AcceptConfirm builds it. Several branches treat null here as the new-job case.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// Existing jobs, used to reject a duplicate name for a new job; when null that check is
        /// skipped.
        /// </summary>
        private List<NamePoco> jobList = null;
        private List<NamePoco> coors = new List<NamePoco>();
        /// <summary>
        /// Names of standard coordinate systems; membership in this list is what makes
        /// SetSelectedCoordSysItem treat a selection as standard and show the zone row.
        /// </summary>
        private List<string> coorStandardSys;
        /// <summary>
        /// Zone names inside the customized system, minus broadcast-RTCM entries, with the no-datum
        /// entry kept last; Accept also checks new CRS names against it.
        /// </summary>
        private List<string> coorsCustomizedSys = null;
        /// <summary>
        /// Geoid and shift-grid models behind the two spinners; entries are found by Name, and
        /// SetSelectedCoordSysItem may insert a CRS's own model at index 1 when its file is not yet
        /// listed.
        /// </summary>
        private List<GeoidModel> geoidSupported = null;
        private List<ShiftGrid> shiftGridSupported = null;
        /// <summary>
        /// True while the selection is a standard system (system plus zone); false for customized
        /// entries, grid scale and blank. Set only in SetSelectedCoordSysItem and read by the
        /// long-click, new-CRS and Accept paths.
        /// </summary>
        private bool useStandard = false;
        /// <summary>
        /// Loading dialog constructed in InitFields; dismissed on teardown and when
        /// SetSelectedCoordSysItem fails.
        /// </summary>
        private ProgressDialogView progress = null;
        private PositionInstrumentType instrumentType;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.Job);
        }

        protected override void Initialize()
        {
            // The parameter JSON is read before base.Initialize runs, so jobParam is already set
            // for anything that base call drives; InitJob, ok_Click and the whole accept chain
            // branch on jobParam.operationType.
            jobParam = JsonConvert.DeserializeObject<JobParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Set Title with active job
            if (this.ActionBar != null)
            {
                // The title shows the job service's active job; ActivedJob repeats this after a
                // job is created.
                AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.label_job), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Each handler is detached behind a null check because FindViews logs and swallows
            // errors, so any control may still be null here.
            if (coordSys != null)
            {
                coordSys.ItemSelected -= coordSys_ItemSelected;
                coordSys.LongClick -= coordSys_LongClick;
            }

            if (zone != null)
            {
                zone.ItemSelected -= zone_ItemSelected;
            }

            if (coordSysNew != null)
            {
                coordSysNew.Click -= coordSysNew_Click;
                coordSysNew.LongClick -= coordSysNew_LongClick;
            }

            if (ok != null)
            {
                ok.Click -= ok_Click;
            }

            if (open != null)
            {
                open.Click -= open_Click;
            }

            if (uploadGeoid != null)
            {
                uploadGeoid.Click -= UploadGeoid_Click;
            }

            if (uploadShiftGrid != null)
            {
                uploadShiftGrid.Click -= UploadShiftGrid_Click;
            }
        }

        protected override void DestroyObjects()
        {
            // Releases two adapters and closes the loading dialog so it does not outlive the
            // activity window.
            BaseDisposeMethods.DisposeAdapter(coordSysAdapter);
            BaseDisposeMethods.DisposeAdapter(zoneAdapter);

            if (progress != null)
            {
                progress.Dismiss();
            }
        }

        protected override void FindViews()
        {
            try
            {
                // Every spinner gets an ArrayAdapter built over its item list property, so items
                // added through the collection helpers show without rebinding. The
                // coordinate-system, geoid and shift-grid lists start with one blank entry
                // standing for nothing selected.
                jobName = viewList.FindViewById<EditText>(this, Resource.Id.jobName);
                broadcastRtcmRow = viewList.FindViewById<TableRow>(this, Resource.Id.broadcastRtcmRow);
                broadcastRtcm = viewList.FindViewById<CheckBox>(this, Resource.Id.broadcastRtcm);

                crsRow = viewList.FindViewById<TableRow>(this, Resource.Id.crsRow);
                coordSys = viewList.FindViewById<Spinner>(this, Resource.Id.coordSys);
                coordSysAdapter = new ArrayAdapter<string>(this, Resource.Layout.Spinner, CoordSysItems);
                coordSysAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropDown);
                coordSys.Adapter = coordSysAdapter;
                coordSysNew = viewList.FindViewById<ImageButton>(this, Resource.Id.coordSysNew);
                zoneRow = viewList.FindViewById<TableRow>(this, Resource.Id.zoneRow);
                zone = viewList.FindViewById<Spinner>(this, Resource.Id.zone);
                zoneAdapter = new ArrayAdapter<string>(this, Resource.Layout.Spinner, ZoneItems);
                zoneAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropDown);
                zone.Adapter = zoneAdapter;

                geoidTypeRow = viewList.FindViewById<TableRow>(this, Resource.Id.geoidTypeRow);
                geoidType = viewList.FindViewById<Spinner>(this, Resource.Id.geoidType);
                geoidTypeAdatper = new ArrayAdapter<string>(this, Resource.Layout.Spinner, GeoidTypeItems);
                geoidTypeAdatper.SetDropDownViewResource(Resource.Layout.SpinnerDropDown);
                geoidType.Adapter = geoidTypeAdatper;
                uploadGeoid = viewList.FindViewById<ImageButton>(this, Resource.Id.uploadGeoid);

                shiftGridTypeRow = viewList.FindViewById<TableRow>(this, Resource.Id.shiftGridTypeRow);
                shiftGridType = viewList.FindViewById<Spinner>(this, Resource.Id.shiftGridType);
                shiftGridTypeAdatper = new ArrayAdapter<string>(this, Resource.Layout.Spinner, ShiftGridTypeItems);
                shiftGridTypeAdatper.SetDropDownViewResource(Resource.Layout.SpinnerDropDown);
                shiftGridType.Adapter = shiftGridTypeAdatper;
                uploadShiftGrid = viewList.FindViewById<ImageButton>(this, Resource.Id.uploadShiftGrid);

                azimuthTypeRow = viewList.FindViewById<TableRow>(this, Resource.Id.azimuthTypeRow);
                azimuthType = viewList.FindViewById<Spinner>(this, Resource.Id.azimuthType);
                azimuthTypeAdatper = new ArrayAdapter<string>(this, Resource.Layout.Spinner, AzimuthTypeItems);
                azimuthTypeAdatper.SetDropDownViewResource(Resource.Layout.SpinnerDropDown);
                azimuthType.Adapter = azimuthTypeAdatper;

                gridDirectionRow = viewList.FindViewById<TableRow>(this, Resource.Id.gridDirectionRow);
                gridDirection = viewList.FindViewById<Spinner>(this, Resource.Id.gridDirection);
                // Grid direction is display-only: the user cannot pick it, and
                // SelectedAzimuthTypeItem sets it to match the azimuth.
                gridDirection.Enabled = false;
                gridDirectionAdatper = new ArrayAdapter<string>(this, Resource.Layout.Spinner, GridDirectionItems);
                gridDirectionAdatper.SetDropDownViewResource(Resource.Layout.SpinnerDropDown);
                gridDirection.Adapter = gridDirectionAdatper;

                ok = viewList.FindViewById<Button>(this, Resource.Id.ok);
                open = viewList.FindViewById<Button>(this, Resource.Id.open);

                // Optional rows start hidden; SetSelectedCoordSysItem reveals the ones that apply
                // to the chosen system.
                InitVisibility();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitFields()
        {
            try
            {
                // Resets the CRS lists and fills the two fixed spinners; the progress dialog is
                // only built here.
                coors = new List<NamePoco>();
                coorStandardSys = new List<string>();
                progress = new ProgressDialogView(this, Resource.String.msg_loading, true);

                // Azimuth items go in as true north then true south, and direction items as
                // easting/northing then westing/southing; SelectedAzimuthTypeItem pairs north with
                // easting/northing and south with westing/southing by text.
                BaseCollectionMethods.CollectionViewClear(AzimuthTypeItems, azimuthTypeAdatper);
                BaseCollectionMethods.CollectionViewAdd(AzimuthTypeItems, azimuthTypeAdatper, this.Resources.GetString(Resource.String.label_azimuth_true_north));
                BaseCollectionMethods.CollectionViewAdd(AzimuthTypeItems, azimuthTypeAdatper, this.Resources.GetString(Resource.String.label_azimuth_true_south));

                BaseCollectionMethods.CollectionViewClear(GridDirectionItems, gridDirectionAdatper);
                BaseCollectionMethods.CollectionViewAdd(GridDirectionItems, gridDirectionAdatper, this.Resources.GetString(Resource.String.label_direction_easting_northing));
                BaseCollectionMethods.CollectionViewAdd(GridDirectionItems, gridDirectionAdatper, this.Resources.GetString(Resource.String.label_direction_westing_southing));
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitConfig()
        {
            try
            {
                // Job names and instrument type are read once per initialization.
                jobList = PlateauService.jobService.List();
                instrumentType = PlateauService.utilService.GetInstrumentType();

                // Order matters: the CRS, geoid and shift-grid lists and their supported models
                // must be filled before InitJob, because loading a job's settings selects items in
                // those spinners and looks models up in geoidSupported and shiftGridSupported.
                InitCoordinateSystem();
                InitGeoid();
                InitShiftGrid();
                InitJob();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void InitCoordinateSystem()
        {
            coorStandardSys = PlateauService.coordSysService.ListCoordSys();
            coorsCustomizedSys = PlateauService.coordSysService.GetZoneNamesOfSystem(PlateauService.coordSysService.CustomizedSystem).ToList<string>();
            // Remove the CRS about broadcast RTCM in customized systems
            coorsCustomizedSys = coorsCustomizedSys.Where(x => !x.Contains("Broadcast RTCM_")).ToList<string>();
            // The no-datum entry is ensured in the customized list: when absent it is created, and
            // if creation fails a toast is shown and the entry is left out of the spinner.
            if (!coorsCustomizedSys.Contains("No datum no projection"))
            {
                if (CreateNoDatumNoProjection() == null)
                {
                    BasePopupMethods.ToastShow(this, Resource.String.desc_create_no_datum_no_projection_failed, ToastLength.Short);
                }
                else
                {
                    coorsCustomizedSys.Add("No datum no projection");
                }
            }
            else
            {
                // Removing and re-adding moves an existing no-datum entry to the end of the
                // customized list.
                coorsCustomizedSys.Remove("No datum no projection");
                coorsCustomizedSys.Add("No datum no projection");
            }

            // Fill crs system
            if (CoordSysItems.Count == 1 && CoordSysItems[0] == string.Empty)
            {
                // The list is filled only while it holds just the initial blank, so running this
                // again adds nothing. Order: blank, grid scale, customized zones as show names,
                // standard names. Example: customized [A, No datum no projection] and standard
                // [S1, S2] give [blank, grid scale, A, no-datum, S1, S2], with display text from
                // GetCoordSysShowName.
                BaseCollectionMethods.CollectionViewAdd(
                    CoordSysItems, coordSysAdapter,
                    AtomTypeParseMethods.GetCoordSysShowName(this.Resources, "Grid scale 1.0"));
                BaseCollectionMethods.CollectionViewAddRange(
                    CoordSysItems, coordSysAdapter,
                    coorsCustomizedSys.Select(x => AtomTypeParseMethods.GetCoordSysShowName(this.Resources, x)).ToList());
                BaseCollectionMethods.CollectionViewAddRange(CoordSysItems, coordSysAdapter, coorStandardSys);
            }
        }

        private void InitGeoid()
        {
            // Rebuilds the geoid spinner: a blank first, then every supported name except the
            // first. Example: supported names [N0, G1, G2] give items [blank, G1, G2]. The blank
            // maps back through GetGeoidModel to the entry named CrsTypeConst.none, or to the
            // first model if none matches; geoidSupported keeps the full list.
            BaseCollectionMethods.CollectionViewClear(GeoidTypeItems, geoidTypeAdatper);
            BaseCollectionMethods.CollectionViewAdd(GeoidTypeItems, geoidTypeAdatper, string.Empty);
            geoidSupported = PlateauService.coordSysService.SupportedGeoids.ToList<GeoidModel>();
            var geoids = geoidSupported.Select(x => x.Name).ToList<string>();
            if (geoids.Count > 0)
            {
                geoids.RemoveAt(0);
            }
            if (GeoidTypeItems.Count == 1)
            {
                BaseCollectionMethods.CollectionViewAddRange(GeoidTypeItems, geoidTypeAdatper, geoids);
            }
        }

        private void InitShiftGrid()
        {
            // Same scheme as InitGeoid for shift grids: a blank plus all supported names after the
            // first, with the full model list kept in shiftGridSupported for GetShiftGrid.
            BaseCollectionMethods.CollectionViewClear(ShiftGridTypeItems, shiftGridTypeAdatper);
            BaseCollectionMethods.CollectionViewAdd(ShiftGridTypeItems, shiftGridTypeAdatper, string.Empty);
            shiftGridSupported = PlateauService.coordSysService.SupportedShiftGrids.ToList<ShiftGrid>();
            var shiftGrids = shiftGridSupported.Select(x => x.Name).ToList<string>();
            if (shiftGrids.Count > 0)
            {
                shiftGrids.RemoveAt(0);
            }
            if (ShiftGridTypeItems.Count == 1)
            {
                BaseCollectionMethods.CollectionViewAddRange(ShiftGridTypeItems, shiftGridTypeAdatper, shiftGrids);
            }
        }

        private void InitJob()
        {
            // RTCM and CRS selections are cleared first, so a new job with no previously opened
            // job starts from blanks.
            ClearAllJobSetting();
            if (jobParam.operationType == JobOperationType.Open || jobParam.operationType == JobOperationType.Modify)
            {
                // GetJobInfo reloads the full job from the poco passed by the caller; both Open
                // and Modify fix the name because the job already exists.
                jobPoco = PlateauService.jobService.GetJobInfo(jobParam.poco);
                LoadJobSetting(jobPoco);
                BaseViewMethods.SetViewEditable(jobName, false);
                // Open shows the stored settings read-only: every setting row and control is
                // locked and OK is replaced by Open, which goes through open_Click instead of the
                // accept chain.
                if (jobParam.operationType == JobOperationType.Open)
                {
                    BaseViewMethods.SetViewEditable(broadcastRtcm, false);

                    BaseViewMethods.SetViewGroupEditable(crsRow, false);
                    BaseViewMethods.SetViewGroupEditable(zoneRow, false);
                    BaseViewMethods.SetViewGroupEditable(geoidTypeRow, false);
                    BaseViewMethods.SetViewGroupEditable(shiftGridTypeRow, false);

                    BaseViewMethods.SetViewEditable(azimuthType, false);
                    BaseViewMethods.SetViewEditable(gridDirection, false);

                    ok.Visibility = ViewStates.Gone;
                    open.Visibility = ViewStates.Visible;
                }
            }
            else if (jobParam.operationType == JobOperationType.New)
            {
                // A new job copies the CRS, RTCM, geoid and shift-grid settings of the last opened
                // job but not its name, since includeJobName is false; with no such job the blanks
                // stay.
                var last_job_poco = PlateauService.jobService.GetJobLastOpened();
                if (!last_job_poco.IsNullNamePoco())
                {
                    JobPoco poco = PlateauService.jobService.GetJobInfo(last_job_poco);
                    LoadJobSetting(poco, false);
                }
            }
        }

        private void InitVisibility()
        {
            // The broadcast-RTCM option is hidden for the NmeaDev instrument type; the four
            // CRS-dependent rows are hidden until a system is selected.
            if (PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.NmeaDev)
            {
                broadcastRtcmRow.Visibility = ViewStates.Gone;
            }
            geoidTypeRow.Visibility = ViewStates.Gone;
            shiftGridTypeRow.Visibility = ViewStates.Gone;

            azimuthTypeRow.Visibility = ViewStates.Gone;
            gridDirectionRow.Visibility = ViewStates.Gone;
        }

        private ICrs CreateNoDatumNoProjection()
        {

            try
            {
                // For a new job the stored no-datum CRS is deleted first, so the lookup below
                // finds nothing and it is recreated with default parameters, dropping any azimuth
                // or geoid saved earlier by UpdateNoDatumNoProjection. For Modify and Open an
                // existing one is returned unchanged.
                if (jobParam.operationType == JobOperationType.New)
                {
                    PlateauService.coordSysService.DeleteCoordSysByName("No datum no projection");
                }
                var crs = PlateauService.coordSysService.GetCoordSys(
                    PlateauService.coordSysService.CustomizedSystem,
                    "No datum no projection");
                if (crs == null)
                {
                    // Defaults: the service's WGS84 datum, the first supported geoid and shift
                    // grid, a gnomonic projection with the service's default parameter values, and
                    // no horizontal or vertical adjustment.
                    var projectionDescs = PlateauService.coordSysService.GetParamDescsByType(ProjectionTypes.GNomonic);
                    crs = PlateauService.coordSysService.CreateCoordSys(
                        "No datum no projection",
                        PlateauService.coordSysService.Wgs84Datum,
                        PlateauService.coordSysService.SupportedGeoids[0],
                        PlateauService.coordSysService.SupportedShiftGrids[0],
                        new Projection(
                            ProjectionTypes.GNomonic,
                            projectionDescs,
                            PlateauService.coordSysService.GetDefaultParamValue(projectionDescs),
                            null, null),
                        HorizontalAdjustment.None, VerticalAdjustment.None);
                }
                return crs;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                // Any exception yields null, which InitCoordinateSystem reports with a toast.
                return null;
            }
        }

        private bool UpdateNoDatumNoProjection(GeoidModel geoid, bool isSouthAzimuth)
        {
            var crs = PlateauService.coordSysService.GetCoordSys(
                    PlateauService.coordSysService.CustomizedSystem,
                    "No datum no projection");
            if (crs == null)
            {
                return false;
            }
            // Parameters are rebuilt from defaults on every update, with only indices 5 to 7
            // changed. Index 5 is the flag SetSelectedCoordSysItem later reads back as the
            // south-azimuth setting; 6 and 7 receive its negation. Example: isSouthAzimuth true
            // stores true, false, false.
            var projectionDescs = PlateauService.coordSysService.GetParamDescsByType(ProjectionTypes.GNomonic);
            var paramValues = PlateauService.coordSysService.GetDefaultParamValue(projectionDescs);
            paramValues[5] = isSouthAzimuth;
            paramValues[6] = !isSouthAzimuth;
            paramValues[7] = !isSouthAzimuth;
            ICrs crsTemp = PlateauService.coordSysService.UpdateCoordSys("No datum no projection",
                        PlateauService.coordSysService.Wgs84Datum,
                        geoid,
                        PlateauService.coordSysService.SupportedShiftGrids[0],
                        new Projection(ProjectionTypes.GNomonic, projectionDescs, paramValues, null, null),
                        HorizontalAdjustment.None, VerticalAdjustment.None);
            // When the update returns a CRS, every job referencing the customized system's
            // no-datum zone is re-pointed to the returned Id, has its data-set SRID refreshed and
            // is saved, so existing jobs follow the shared CRS. The result is true only when the
            // update returned a CRS.
            if (crsTemp != null)
            {
                foreach (var poco in PlateauService.jobService.List())
                {
                    var job = PlateauService.jobService.GetJobInfo(poco);
                    if (job != null && job.CoordSys != null
                        && job.CoordSys.SystemName == PlateauService.coordSysService.CustomizedSystem
                        && job.CoordSys.ZoneName == "No datum no projection")
                    {
                        job.CoordSys.Id = crsTemp.Id;
                        job.UpdateDataSetSrid();
                        PlateauService.jobService.Save(job);
                    }
                }
            }
            return crsTemp != null;
        }

        // Connect with click event
        protected override void InitViews()
        {
            try
            {
                // Tapping anywhere on the broadcast row toggles its checkbox. Handlers attach in
                // order after FindViews created the controls; an exception part way stops the rest
                // from attaching and is only logged.
                broadcastRtcmRow.Click += BroadcastRtcmRow_Click;

                coordSys.ItemSelected += coordSys_ItemSelected;
                coordSys.LongClick += coordSys_LongClick;
                zone.ItemSelected += zone_ItemSelected;
                coordSysNew.Click += coordSysNew_Click;
                coordSysNew.LongClick += coordSysNew_LongClick;

                geoidType.ItemSelected += geoidType_ItemSelected;
                uploadGeoid.Click += UploadGeoid_Click;

                shiftGridType.ItemSelected += ShiftGridType_ItemSelected;
                azimuthType.ItemSelected += AzimuthType_ItemSelected;
                uploadShiftGrid.Click += UploadShiftGrid_Click;
                gridDirection.ItemSelected += GridDirection_ItemSelected;

                ok.Click += ok_Click;
                open.Click += open_Click;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void BroadcastRtcmRow_Click(object sender, EventArgs e)
        {
            try
            {
                broadcastRtcm.Checked = !broadcastRtcm.Checked;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void coordSys_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // A position is copied into the property only when it differs from the spinner's
                // Tag; the setter then moves the spinner and rebuilds the dependent rows.
                // Exceptions are logged.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedCoordSysItem = CoordSysItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void coordSys_LongClick(object sender, View.LongClickEventArgs e)
        {
            try
            {
                // Long press opens the CRS editor in Update mode for the current selection: a
                // standard item is passed as system plus real zone name, a customized item as the
                // customized system with its real name. The no-datum entry returns without opening
                // anything.
                CoordSysParam coordSysParam = new CoordSysParam();
                coordSysParam.type = OperationType.Update;
                if (useStandard)
                {
                    coordSysParam.coordSysPoco = new CoordSysPoco(SelectedCoordSysItem, AtomTypeParseMethods.GetZoneRealName(this.Resources, SelectedZoneItem), PlateauService.coordSysService, false);
                }
                else
                {
                    // No change
                    if (AtomTypeParseMethods.GetCoordSysRealName(this.Resources, SelectedCoordSysItem) == "No datum no projection") return;

                    coordSysParam.coordSysPoco = new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, AtomTypeParseMethods.GetCoordSysRealName(this.Resources, SelectedCoordSysItem), PlateauService.coordSysService, false);
                }
                coordSysParam.typeActivity = GetType();
                Intent intent = new Intent(this, typeof(CoordSysActivity));
                // ClearTop together with SingleTop brings an existing CoordSysActivity instance to
                // the front instead of stacking a new one.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(coordSysParam));
                // Started without a request code, so edits made there do not come back through
                // OnActivityResult; only StartCreateCoordSys waits for a result.
                this.StartActivity(intent);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void zone_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {

                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedZoneItem = ZoneItems[e.Position];
                }

            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void coordSysNew_Click(object sender, EventArgs e)
        {
            try
            {
                // With a blank selection the editor starts empty; otherwise the current selection
                // becomes a template, built as in coordSys_LongClick, and the no-datum entry again
                // stops the action.
                if (string.IsNullOrWhiteSpace(SelectedCoordSysItem))
                {
                    StartCreateCoordSys();
                }
                else
                {
                    CoordSysPoco coordSysPoco = null;
                    if (useStandard)
                    {
                        coordSysPoco = new CoordSysPoco(SelectedCoordSysItem, AtomTypeParseMethods.GetZoneRealName(this.Resources, SelectedZoneItem), PlateauService.coordSysService, false);
                    }
                    else
                    {
                        // No change
                        if (AtomTypeParseMethods.GetCoordSysRealName(this.Resources, SelectedCoordSysItem) == "No datum no projection") return;

                        coordSysPoco = new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, AtomTypeParseMethods.GetCoordSysRealName(this.Resources, SelectedCoordSysItem), PlateauService.coordSysService, false);
                    }
                    StartCreateCoordSys(coordSysPoco);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void StartCreateCoordSys(CoordSysPoco coordSysPoco = null)
        {
            try
            {
                Intent intent = new Intent(this, typeof(CoordSysActivity));

                CoordSysParam coordSysParam = new CoordSysParam();
                // The operation type records whether a template was supplied: Create for an empty
                // start, New when copying coordSysPoco.
                coordSysParam.type = OperationType.New;
                if (coordSysPoco == null)
                {
                    coordSysParam.type = OperationType.Create;
                }
                coordSysParam.coordSysPoco = coordSysPoco;

                coordSysParam.typeActivity = GetType();

                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(coordSysParam));

                // The editor's result returns through OnActivityResult under
                // job_coordinate_system, which adds the new CRS to the list and selects it.
                this.StartActivityForResult(intent, AtomRequestCode.job_coordinate_system);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void coordSysNew_LongClick(object sender, View.LongClickEventArgs e)
        {
            // Long press skips the template and always starts from an empty CRS.
            StartCreateCoordSys();
        }

        private void geoidType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Same Tag comparison as coordSys_ItemSelected; the geoid setter may start a geo-file
            // download before the new value is kept.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
            {
                SelectedGeoidTypeItem = GeoidTypeItems[e.Position];
            }
        }

        private void UploadGeoid_Click(object sender, EventArgs e)
        {
            // After LoadGeoFiles reports a file, the geoid list is rebuilt from the service's
            // supported models and the entry whose text equals the returned file name is selected.
            AtomMiscMethods.LoadGeoFiles(this, (filename) =>
            {
                InitGeoid();
                SelectedGeoidTypeItem = filename;
            });
        }

        private void ShiftGridType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
            {
                SelectedShiftGridTypeItem = ShiftGridTypeItems[e.Position];
            }
        }

        private void AzimuthType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
            {
                SelectedAzimuthTypeItem = AzimuthTypeItems[e.Position];
            }
        }

        private void UploadShiftGrid_Click(object sender, EventArgs e)
        {
            // Same as UploadGeoid_Click for shift grids: rebuild the list, then select the entry
            // matching the returned file name.
            AtomMiscMethods.LoadGeoFiles(this, (filename) =>
            {
                InitShiftGrid();
                SelectedShiftGridTypeItem = filename;
            });
        }

        private void GridDirection_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
            {
                SelectedGridDirectionItem = GridDirectionItems[e.Position];
            }
        }

        private void ClearAllJobSetting()
        {
            try
            {
                // Setting the CRS to blank selects the leading blank item; not being a standard
                // name, it takes the non-standard branch of SetSelectedCoordSysItem, which empties
                // and hides the zone row.
                broadcastRtcm.Checked = false;
                SelectedCoordSysItem = string.Empty;
                SelectedZoneItem = string.Empty;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void LoadJobSetting(JobPoco poco, bool includeJobName = true)
        {
            try
            {
                // Stored settings are applied only when the job's status reports success; a job
                // without a CRS contributes only its name.
                if (poco.Status.IsSuccess())
                {
                    if (includeJobName)
                    {
                        jobName.Text = poco.Name;
                    }
                    if (poco.CoordSys == null) return;

                    broadcastRtcm.Checked = poco.CoordSys.IsBroadcastRtcm;
                    // RTCM jobs keep their source system and zone in the ...BroadcastRtcm fields.
                    // A customized source is selected by its zone name, since customized entries
                    // in the CRS list are zone names; a standard one by system name, with the zone
                    // show name passed so the zone spinner lands on it after being refilled.
                    if (poco.CoordSys.IsBroadcastRtcm)
                    {
                        if (poco.CoordSys.SystemNameBroadcastRtcm == PlateauService.coordSysService.CustomizedSystem)
                        {
                            SelectedCoordSysItem = AtomTypeParseMethods.GetCoordSysShowName(this.Resources, poco.CoordSys.ZoneNameBroadcastRtcm);
                        }
                        else
                        {
                            SetSelectedCoordSysItem(poco.CoordSys.SystemNameBroadcastRtcm, AtomTypeParseMethods.GetZoneShowName(this.Resources, poco.CoordSys.ZoneNameBroadcastRtcm));
                        }
                    }
                    else
                    {
                        // A plain CRS is restored only if it still exists or is one of the two
                        // built-in kinds (no-datum, grid scale); otherwise the selection is
                        // cleared. The same customized/standard split decides how it is selected.
                        if (AtomValidateMethods.IsCoordSysExist(poco.CoordSys) || AtomValidateMethods.IsNoDatumNoProjection(poco.CoordSys) || AtomValidateMethods.IsGridScale(poco.CoordSys))
                        {
                            if (poco.CoordSys.SystemName == PlateauService.coordSysService.CustomizedSystem)
                            {
                                SelectedCoordSysItem = AtomTypeParseMethods.GetCoordSysShowName(this.Resources, poco.CoordSys.ZoneName);
                            }
                            else
                            {
                                SetSelectedCoordSysItem(poco.CoordSys.SystemName, AtomTypeParseMethods.GetZoneShowName(this.Resources, poco.CoordSys.ZoneName));
                            }
                        }
                        else
                        {
                            //Something wrong
                            SelectedCoordSysItem = string.Empty;
                        }
                    }

                    // Runs after the CRS selection, which already picked default geoid and shift
                    // grid, so the models stored with the RTCM job take precedence.
                    if (poco.CoordSys.IsBroadcastRtcm)
                    {
                        SelectedGeoidTypeItem = poco.BroadcastRtcmInfo.Geoid.Name;
                        SelectedShiftGridTypeItem = poco.BroadcastRtcmInfo.ShiftGrid.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void ok_Click(object sender, EventArgs e)
        {
            // New-job checks: trial limit, a non-blank name and a name not yet used; each failure
            // stops before any CRS work. AcceptConfirm repeats the name checks.
            if (jobParam.operationType == JobOperationType.New)
            {
                if (AtomTrialMethods.IsJobNumberExceed(this))
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(jobName.Text))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.msg_job_name_required);
                    return;
                }
                if (jobList != null)
                {
                    if (BaseValidateMethods.isInputExist(this, jobName.Text, jobList.Select(x => x.Name).ToList(), true)) return;
                }
            }
            string crs_name = AtomTypeParseMethods.GetCoordSysRealName(this.Resources, SelectedCoordSysItem);
            // With broadcast RTCM checked a real CRS is required: blank, grid-scale and no-datum
            // selections are rejected with an alert.
            if (broadcastRtcm.Checked)
            {
                if (string.IsNullOrWhiteSpace(SelectedCoordSysItem) ||
                    AtomValidateMethods.IsGridScale(PlateauService.coordSysService.CustomizedSystem, crs_name) ||
                    AtomValidateMethods.IsNoDatumNoProjection(PlateauService.coordSysService.CustomizedSystem, crs_name))
                {
                    // Grid scale is not allowed for broadcast RTCM yet
                    BasePopupMethods.AlertOK(this, Resource.String.msg_not_allowed_crs_for_broadcast_rtcm);
                    return;
                }
            }

            Accept();
        }

        private void open_Click(object sender, EventArgs e)
        {
            try
            {
                // Download crs geo files
                if (jobPoco != null)
                {
                    if (jobPoco.CoordSys != null)
                    {
                        // A GetId result of 0 means there is no stored CRS to check, and the job
                        // opens straight away.
                        int crsId = jobPoco.CoordSys.GetId(PlateauService.coordSysService);
                        if (crsId != 0)
                        {
                            // When the CRS cannot transform: a missing customized geo file blocks
                            // opening and its first name is shown; otherwise files listed for
                            // download are fetched, and the job opens only if the transformer
                            // rebuilds afterwards. The return keeps the direct open below from
                            // running during the download.
                            if (!PlateauService.coordSysService.CheckCrsCanTransform(crsId))
                            {
                                var fileNameLost = PlateauService.coordSysService.CustomizedGeoFileLostList(crsId);
                                if (fileNameLost.Count > 0)
                                {
                                    BasePopupMethods.AlertOK(this, this.GetString(Resource.String.msg_geofile_lost).Replace(ConstValue.StringReplaceX, fileNameLost[0]));
                                    return;
                                }
                                var fileNameDownload = PlateauService.coordSysService.GeoFileDowloadListByCrs(crsId);
                                if (fileNameDownload.Count > 0)
                                {
                                    AtomMiscMethods.DownloadGeoFiles(
                                        this,
                                        fileNameDownload,
                                        () =>
                                        {
                                            if (PlateauService.coordSysService.GetCrsInfoById(crsId).RecreateTransformer())
                                            {
                                                OpenJob(jobPoco);
                                            }
                                        },
                                        null, true);
                                    return;
                                }
                            }
                        }
                    }
                    // Reached with no CRS, an Id of 0, a working transformer or nothing to
                    // download; a null jobPoco opens nothing.
                    OpenJob(jobPoco);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void OpenJob(NamePoco poco)
        {
            if (poco != null)
            {
                // Open job
                PlateauService.jobService.Open(poco);
                // The spatial reference comes from jobPoco rather than poco; both call sites pass
                // jobPoco, so they are the same object.
                AtomMiscMethods.SetSpatialReferenceWhenLoadJob(jobPoco);

                // Nav back
                Intent intent = new Intent(this, this.jobParam.typeActivity);
                // The opened job goes back JSON-encoded under NavBackKey with Result.Ok; the
                // screen closes even when poco is null, in which case no result is set.
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));

                SetResult(Result.Ok, intent);
            }
            Close();
        }

        public List<string> CoordSysItems
        {
            get { return coordSysItems; }
            set { coordSysItems = value; }
        }

        /// <summary>
        /// CRS items start with a blank entry; InitCoordinateSystem only appends while that blank
        /// is the sole item.
        /// </summary>
        private List<string> coordSysItems = new List<string>() { string.Empty };
        public string SelectedCoordSysItem
        {
            get { return selectedCoordSysItem; }
            set { SetSelectedCoordSysItem(value); }
        }
        private string selectedCoordSysItem = null;

        /// <summary>
        /// Central selection routine for the CRS spinner. Standard systems fill and select zones
        /// and set geoid and shift grid; customized entries hide zones and configure no-datum or
        /// grid-scale controls. zoneShowName lets callers restore a stored zone after the zone list
        /// is rebuilt.
        /// </summary>
        private void SetSelectedCoordSysItem(string value, string zoneShowName = "")
        {
            try
            {
                // Nothing below runs, and the stored value stays, unless SetSpinnerSelection
                // succeeds for the value's index in CoordSysItems.
                if (BaseViewMethods.SetSpinnerSelection(coordSys, BaseCollectionMethods.GetConstIndex(CoordSysItems, value)))
                {
                    selectedCoordSysItem = value;
                    if (coorStandardSys.Contains(selectedCoordSysItem))
                    {
                        useStandard = true;
                        zoneRow.Visibility = ViewStates.Visible;
                        geoidTypeRow.Visibility = ViewStates.Visible;
                        shiftGridTypeRow.Visibility = ViewStates.Visible;

                        BaseCollectionMethods.CollectionViewClear(ZoneItems, zoneAdapter);
                        // Zones of the chosen system are reloaded as show names; the first is
                        // selected, then replaced by zoneShowName when given. Example: zones [Z1,
                        // Z2] with zoneShowName Z2 ends on Z2.
                        BaseCollectionMethods.CollectionViewAddRange(ZoneItems, zoneAdapter, PlateauService.coordSysService.GetZoneNamesOfSystem(selectedCoordSysItem).Select(x => AtomTypeParseMethods.GetZoneShowName(this.Resources, x)).ToList());
                        if (ZoneItems.Count > 0)
                        {
                            SelectedZoneItem = ZoneItems[0];
                        }
                        if (!string.IsNullOrWhiteSpace(zoneShowName))
                        {
                            SelectedZoneItem = zoneShowName;
                        }

                        geoidTypeRow.Visibility = ViewStates.Visible;
                        shiftGridTypeRow.Visibility = ViewStates.Visible;
                        azimuthTypeRow.Visibility = ViewStates.Gone;
                        gridDirectionRow.Visibility = ViewStates.Gone;
                        // Geoid and shift-grid defaults come from the CRS of the first zone in the
                        // list, looked up by its real name.
                        ICrs crsTemp = PlateauService.coordSysService.GetCoordSys(selectedCoordSysItem, AtomTypeParseMethods.GetZoneRealName(this.Resources, ZoneItems[0]));
                        if (crsTemp.Geoid != null && crsTemp.Geoid.Name != CrsTypeConst.none)
                        {
                            if (!geoidSupported.Exists(x => x.Filename.Equals(crsTemp.Geoid.Filename)))
                            {
                                // A CRS geoid whose file is not among the supported models is
                                // inserted at index 1, after the first model, so the setter's
                                // lookup and GetGeoidModel can find it by name.
                                geoidSupported.Insert(1, crsTemp.Geoid);
                            }
                        }
                        if (GeoidTypeItems.Count > 0)
                        {
                            // The blank is selected first, so a CRS without a geoid leaves the
                            // geoid spinner blank.
                            SelectedGeoidTypeItem = GeoidTypeItems[0];
                        }
                        if (crsTemp.Geoid != null && crsTemp.Geoid.Name != CrsTypeConst.none)
                        {
                            // The CRS geoid replaces the blank unless the loaded job uses
                            // broadcast RTCM and stored CrsTypeConst.none as its geoid; with
                            // BroadcastRtcmInfo.Geoid.Name equal to none the blank stays, matching
                            // what was saved. For a new job (jobPoco null) the CRS geoid is taken.
                            if (jobPoco == null || !jobPoco.CoordSys.IsBroadcastRtcm || jobPoco.BroadcastRtcmInfo == null || jobPoco.BroadcastRtcmInfo.Geoid.Name != CrsTypeConst.none)
                            {
                                SelectedGeoidTypeItem = crsTemp.Geoid.Name;
                            }
                        }
                        // Shift grid follows the same three steps as the geoid: register the CRS's
                        // model if its file is unknown, select the blank, then select the CRS's
                        // grid unless an RTCM job stored none.
                        if (crsTemp.ShiftGrid != null && crsTemp.ShiftGrid.Name != CrsTypeConst.none)
                        {
                            if (!shiftGridSupported.Exists(x => x.Filename.Equals(crsTemp.ShiftGrid.Filename)))
                            {
                                shiftGridSupported.Insert(1, crsTemp.ShiftGrid);
                            }
                        }
                        if (ShiftGridTypeItems.Count > 0)
                        {
                            SelectedShiftGridTypeItem = ShiftGridTypeItems[0];
                        }
                        if (crsTemp.ShiftGrid != null && crsTemp.ShiftGrid.Name != CrsTypeConst.none)
                        {
                            if (jobPoco == null || !jobPoco.CoordSys.IsBroadcastRtcm || jobPoco.BroadcastRtcmInfo == null || jobPoco.BroadcastRtcmInfo.ShiftGrid.Name != CrsTypeConst.none)
                            {
                                SelectedShiftGridTypeItem = crsTemp.ShiftGrid.Name;
                            }
                        }
                    }
                    else
                    {
                        // Customized entries, grid scale and the blank have no zones, so the zone
                        // list is emptied and hidden.
                        useStandard = false;

                        zoneRow.Visibility = ViewStates.Gone;
                        BaseCollectionMethods.CollectionViewClear(ZoneItems, zoneAdapter);
                        SelectedZoneItem = string.Empty;

                        // No-datum entry: geoid, azimuth and direction rows are shown, shift grid
                        // hidden. The azimuth comes from the shared no-datum CRS, whose parameter
                        // 5 holds the flag UpdateNoDatumNoProjection writes; setting the azimuth
                        // also sets the direction.
                        if (AtomValidateMethods.IsNoDatumNoProjection(PlateauService.coordSysService.CustomizedSystem, AtomTypeParseMethods.GetCoordSysRealName(this.Resources, selectedCoordSysItem)))
                        {
                            geoidTypeRow.Visibility = ViewStates.Visible;
                            shiftGridTypeRow.Visibility = ViewStates.Gone;
                            azimuthTypeRow.Visibility = ViewStates.Visible;
                            gridDirectionRow.Visibility = ViewStates.Visible;

                            ICrs crsTemp = PlateauService.coordSysService.GetCoordSys(
                                PlateauService.coordSysService.CustomizedSystem,
                                "No datum no projection");
                            bool isSouthAzimuth = (bool)crsTemp.Projection.ParamValues[5];
                            SelectedAzimuthTypeItem = isSouthAzimuth ? this.Resources.GetString(Resource.String.label_azimuth_true_south) : this.Resources.GetString(Resource.String.label_azimuth_true_north);

                            if (crsTemp.Geoid != null && crsTemp.Geoid.Name != CrsTypeConst.none)
                            {
                                if (!geoidSupported.Exists(x => x.Filename.Equals(crsTemp.Geoid.Filename)))
                                {
                                    geoidSupported.Insert(1, crsTemp.Geoid);
                                }
                            }
                            if (GeoidTypeItems.Count > 0)
                            {
                                SelectedGeoidTypeItem = GeoidTypeItems[0];
                            }
                            if (crsTemp.Geoid != null && crsTemp.Geoid.Name != CrsTypeConst.none)
                            {
                                SelectedGeoidTypeItem = crsTemp.Geoid.Name;
                            }
                        }
                        else if (AtomValidateMethods.IsGridScale(PlateauService.coordSysService.CustomizedSystem, AtomTypeParseMethods.GetCoordSysRealName(this.Resources, selectedCoordSysItem)))
                        {
                            geoidTypeRow.Visibility = ViewStates.Gone;
                            shiftGridTypeRow.Visibility = ViewStates.Gone;
                            azimuthTypeRow.Visibility = ViewStates.Visible;
                            gridDirectionRow.Visibility = ViewStates.Visible;

                            // Grid scale keeps no CRS parameters, so the azimuth comes from a job:
                            // for a new job the last opened one (true north when there is none),
                            // otherwise the job being edited.
                            if (jobParam.operationType == JobOperationType.New)
                            {
                                var last_job_poco = PlateauService.jobService.GetJobLastOpened();
                                if (last_job_poco == null)
                                {
                                    SelectedAzimuthTypeItem = this.Resources.GetString(Resource.String.label_azimuth_true_north);
                                }
                                else
                                {
                                    var job_poco = PlateauService.jobService.GetJobInfo(last_job_poco);
                                    SelectedAzimuthTypeItem = job_poco.IsSouthAzimuth ? this.Resources.GetString(Resource.String.label_azimuth_true_south) : this.Resources.GetString(Resource.String.label_azimuth_true_north);
                                }
                            }
                            else
                            {
                                SelectedAzimuthTypeItem = jobPoco.IsSouthAzimuth ? this.Resources.GetString(Resource.String.label_azimuth_true_south) : this.Resources.GetString(Resource.String.label_azimuth_true_north);
                            }

                        }
                        else
                        {
                            // Other customized systems carry all their settings in the CRS itself,
                            // so no extra rows are shown.
                            geoidTypeRow.Visibility = ViewStates.Gone;
                            shiftGridTypeRow.Visibility = ViewStates.Gone;
                            azimuthTypeRow.Visibility = ViewStates.Gone;
                            gridDirectionRow.Visibility = ViewStates.Gone;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures close the loading dialog and are logged; fields set before the
                // exception keep their new values.
                if (progress != null)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(ex.ToString());
            }
        }

        public List<string> ZoneItems
        {
            get { return zoneItems; }
            set { zoneItems = value; }
        }
        private List<string> zoneItems = new List<string>();
        private string selectedZoneItem = null;
        public string SelectedZoneItem
        {
            get { return selectedZoneItem; }
            set
            {
                // The zone is stored only when SetSpinnerSelection succeeds for its index in
                // ZoneItems; otherwise the previous value stays.
                if (BaseViewMethods.SetSpinnerSelection(zone, BaseCollectionMethods.GetConstIndex(ZoneItems, value)))
                {
                    selectedZoneItem = value;
                }
            }
        }

        public List<string> GeoidTypeItems
        {
            get { return geoidTypeItems; }
            set { geoidTypeItems = value; }
        }
        /// <summary>
        /// Geoid items start with one blank meaning no geoid; InitGeoid rebuilds the list around
        /// it.
        /// </summary>
        private List<string> geoidTypeItems = new List<string>() { string.Empty };
        private string selectedGeoidTypeItem = null;
        public string SelectedGeoidTypeItem
        {
            get { return selectedGeoidTypeItem; }
            set
            {
                GeoidModel geoid = null;
                // Blank values skip the model lookup and are selected directly.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    geoid = geoidSupported.Find(x => x.Name.Equals(value));
                }
                // A predefined geoid whose file is absent is downloaded before selection: the
                // first callback passed to the download selects it, the second puts the spinner
                // back on the previously kept value. The early return leaves selectedGeoidTypeItem
                // unchanged until a callback runs, so code reading it right after this setter sees
                // the old value.
                if (geoid != null && !PlateauService.coordSysService.GeofileExists(geoid.Filename) && geoid.IsPredefined)
                {
                    // Auto download
                    AtomMiscMethods.DownloadGeoFiles(
                        this,
                        new List<string>() { geoid.Filename }, () =>
                    {
                        if (BaseViewMethods.SetSpinnerSelection(geoidType, BaseCollectionMethods.GetConstIndex(GeoidTypeItems, value)))
                        {
                            selectedGeoidTypeItem = value;
                        }
                    }, () =>
                    {
                        BaseViewMethods.SetSpinnerSelection(geoidType, BaseCollectionMethods.GetConstIndex(GeoidTypeItems, selectedGeoidTypeItem));
                    }, true);
                    return;
                }
                // Files already present, non-predefined models and blanks are selected at once.
                if (BaseViewMethods.SetSpinnerSelection(geoidType, BaseCollectionMethods.GetConstIndex(GeoidTypeItems, value)))
                {
                    selectedGeoidTypeItem = value;
                }
            }
        }

        public List<string> ShiftGridTypeItems
        {
            get { return shiftGridTypeItems; }
            set { shiftGridTypeItems = value; }
        }
        private List<string> shiftGridTypeItems = new List<string>() { string.Empty };
        private string selectedShiftGridTypeItem = null;
        public string SelectedShiftGridTypeItem
        {
            get { return selectedShiftGridTypeItem; }
            set
            {
                ShiftGrid shiftGrid = null;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    shiftGrid = shiftGridSupported.Find(x => x.Name.Equals(value));
                }
                // Same download-before-select rule as SelectedGeoidTypeItem, applied to shift
                // grids.
                if (shiftGrid != null && !PlateauService.coordSysService.GeofileExists(shiftGrid.Filename) && shiftGrid.IsPredefined)
                {
                    // Auto download
                    AtomMiscMethods.DownloadGeoFiles(
                        this,
                        new List<string>() { shiftGrid.Filename }, () =>
                    {
                        if (BaseViewMethods.SetSpinnerSelection(shiftGridType, BaseCollectionMethods.GetConstIndex(ShiftGridTypeItems, value)))
                        {
                            selectedShiftGridTypeItem = value;
                        }
                    }, () =>
                    {
                        BaseViewMethods.SetSpinnerSelection(shiftGridType, BaseCollectionMethods.GetConstIndex(ShiftGridTypeItems, selectedShiftGridTypeItem));
                    }, true);
                    return;
                }
                if (BaseViewMethods.SetSpinnerSelection(shiftGridType, BaseCollectionMethods.GetConstIndex(ShiftGridTypeItems, value)))
                {
                    selectedShiftGridTypeItem = value;
                }
            }
        }

        public List<string> AzimuthTypeItems
        {
            get { return azimuthTypeItems; }
            set { azimuthTypeItems = value; }
        }
        private List<string> azimuthTypeItems = new List<string>();
        private string selectedAzimuthTypeItem = null;
        public string SelectedAzimuthTypeItem
        {
            get { return selectedAzimuthTypeItem; }
            set
            {
                // After a successful selection the direction is derived by comparing with the
                // localized strings: true north gives easting/northing, true south gives
                // westing/southing.
                if (BaseViewMethods.SetSpinnerSelection(azimuthType, BaseCollectionMethods.GetConstIndex(AzimuthTypeItems, value)))
                {
                    selectedAzimuthTypeItem = value;
                    if (selectedAzimuthTypeItem == this.Resources.GetString(Resource.String.label_azimuth_true_north))
                    {
                        SelectedGridDirectionItem = this.Resources.GetString(Resource.String.label_direction_easting_northing);
                    }
                    else if (selectedAzimuthTypeItem == this.Resources.GetString(Resource.String.label_azimuth_true_south))
                    {
                        SelectedGridDirectionItem = this.Resources.GetString(Resource.String.label_direction_westing_southing);
                    }
                }
            }
        }

        public List<string> GridDirectionItems
        {
            get { return gridDirectionItems; }
            set { gridDirectionItems = value; }
        }
        private List<string> gridDirectionItems = new List<string>();
        private string selectedGridDirectionItem = null;
        public string SelectedGridDirectionItem
        {
            get { return selectedGridDirectionItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(gridDirection, BaseCollectionMethods.GetConstIndex(GridDirectionItems, value)))
                {
                    selectedGridDirectionItem = value;
                }
            }
        }

        public void NewCoordSys(CoordSysPoco poco)
        {
            // Adds a CRS from the editor or from AcceptAfterCoords and selects it. With more than
            // one customized entry the name goes to index 1 of both lists, which in CoordSysItems
            // is right after the blank; otherwise it is appended to both. The raw zone name is
            // added, and the final assignment runs SetSelectedCoordSysItem to rebuild the
            // dependent rows.
            if (coorsCustomizedSys.Count > 1)
            {
                coorsCustomizedSys.Insert(1, poco.ZoneName);
                BaseCollectionMethods.CollectionViewInsert(CoordSysItems, coordSysAdapter, poco.ZoneName, 1);
            }
            else
            {
                coorsCustomizedSys.Add(poco.ZoneName);
                BaseCollectionMethods.CollectionViewAdd(CoordSysItems, coordSysAdapter, poco.ZoneName);
            }

            SelectedCoordSysItem = poco.ZoneName;
        }

        public void Accept()
        {
            try
            {
                CoordSysPoco coordSysPoco = null;
                // The selection is turned into a CoordSysPoco and passed to AcceptAfterCoords; the
                // standard path first asks for a name and creates a customized copy. crsName is
                // the real name behind the displayed item.
                string crsName = AtomTypeParseMethods.GetCoordSysRealName(this.Resources, SelectedCoordSysItem);
                if (broadcastRtcm.Checked)
                {
                    // For broadcast RTCM the poco carries the RTCM flag and is built from system
                    // plus zone when standard, or from the customized system otherwise.
                    if (useStandard)
                    {
                        coordSysPoco = new CoordSysPoco(
                            crsName,
                            AtomTypeParseMethods.GetZoneRealName(this.Resources, SelectedZoneItem),
                            PlateauService.coordSysService, true);
                    }
                    else
                    {
                        coordSysPoco = new CoordSysPoco(
                            PlateauService.coordSysService.CustomizedSystem, crsName, PlateauService.coordSysService, true);
                    }
                    // Broadcast RTCM will be a new crs
                    coordSysPoco.Id = 0;
                    AcceptAfterCoords(coordSysPoco);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(SelectedCoordSysItem))
                    {
                        // No CRS selected: the job is accepted with a null CRS.
                        coordSysPoco = null;
                        AcceptAfterCoords(coordSysPoco);
                    }
                    else if (AtomValidateMethods.IsGridScale(PlateauService.coordSysService.CustomizedSystem, crsName))
                    {
                        // Grid scale uses the two-argument constructor and Id 0, so
                        // AcceptAfterCoords skips its transform and datum checks.
                        coordSysPoco = new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, crsName);
                        coordSysPoco.Id = 0;
                        AcceptAfterCoords(coordSysPoco);
                    }
                    else if (useStandard)
                    {
                        // Customized CRS
                        ICrs crsTemp = PlateauService.coordSysService.GetCoordSys(SelectedCoordSysItem, AtomTypeParseMethods.GetZoneRealName(this.Resources, SelectedZoneItem));
                        // A standard system plus zone is not stored on the job directly: the user
                        // names a new customized CRS copied from it with the chosen geoid and
                        // shift grid. The input allows up to 200 characters over several lines.
                        EditText inputTextView = (EditText)this.LayoutInflater.Inflate(Resource.Layout.GeneralInputPopup, null);
                        inputTextView.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(200) });
                        inputTextView.SetSingleLine(false);

                        // The default name joins system, zone and any non-blank geoid and shift
                        // grid with underscores; system S, zone Z, geoid G and no shift grid give
                        // S_Z_G.
                        inputTextView.Text = SelectedCoordSysItem + "_" + SelectedZoneItem;
                        if (!string.IsNullOrWhiteSpace(SelectedGeoidTypeItem))
                        {
                            inputTextView.Text += "_" + SelectedGeoidTypeItem;
                        }
                        if (!string.IsNullOrWhiteSpace(SelectedShiftGridTypeItem))
                        {
                            inputTextView.Text += "_" + SelectedShiftGridTypeItem;
                        }
                        BasePopupMethods.AlertCustomView(
                            this,
                            Resource.String.label_new_crs_name,
                            inputTextView,
                            () =>
                            {
                                BaseMiscMethods.HideKeyboard(this, inputTextView.WindowToken);
                                // The name must be non-blank and unused among standard system
                                // names and customized zone names; each failed check returns
                                // false.
                                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(
                                        this,
                                        inputTextView.Text,
                                        Resource.String.label_new_crs_name))
                                {
                                    return false;
                                }
                                if (BaseValidateMethods.isInputExist(
                                    this,
                                    inputTextView.Text,
                                    coorStandardSys, true))
                                {
                                    return false;
                                }
                                if (BaseValidateMethods.isInputExist(
                                    this,
                                    inputTextView.Text,
                                    coorsCustomizedSys, true))
                                {
                                    return false;
                                }

                                // When the template CRS has no datum, a datum list is shown and
                                // the CRS is created in its callback with the picked datum; true
                                // is returned right after showing the list, and a failed creation
                                // is reported from inside the callback.
                                if (crsTemp.Datum == null)
                                {
                                    // Local datum should select Datum
                                    var datums = PlateauService.coordSysService.SupportedDatums.ToList();
                                    BasePopupMethods.AlertList(
                                        this,
                                        datums.Select(x => x.Name + AtomTypeParseMethods.GetDatumTypeShortString(x.Type)).ToList(),
                                        (s, e) =>
                                        {
                                            try
                                            {
                                                if (PlateauService.coordSysService.CreateCoordSys(
                                                        inputTextView.Text,
                                                        datums[e.Position],
                                                        GetGeoidModel(), GetShiftGrid(),
                                                        crsTemp.Projection,
                                                        crsTemp.HorizAdjustment, crsTemp.VertAdjustment) == null)
                                                {
                                                    BasePopupMethods.AlertOK(this, Resource.String.msg_create_crs_failed);
                                                    return;
                                                }
                                                AcceptAfterCoords(
                                                    new CoordSysPoco(
                                                        PlateauService.coordSysService.CustomizedSystem,
                                                        inputTextView.Text,
                                                        PlateauService.coordSysService, false));
                                            }
                                            catch (Exception ex)
                                            {
                                                this.Logger().ErrorException("Select datums failed ", ex);
                                            }
                                        },
                                        this.GetString(Resource.String.desc_tap_choose_datum), null);
                                    return true;
                                }
                                else
                                {
                                    // With a datum present the copy is created at once and the job
                                    // accepted with it; a null result shows an alert and returns
                                    // false.
                                    if (PlateauService.coordSysService.CreateCoordSys(
                                        inputTextView.Text,
                                        crsTemp.Datum,
                                        GetGeoidModel(), GetShiftGrid(),
                                        crsTemp.Projection,
                                        crsTemp.HorizAdjustment, crsTemp.VertAdjustment) == null)
                                    {
                                        BasePopupMethods.AlertOK(this, Resource.String.msg_create_crs_failed);
                                        return false;
                                    }
                                    AcceptAfterCoords(
                                        new CoordSysPoco(
                                            PlateauService.coordSysService.CustomizedSystem,
                                            inputTextView.Text,
                                            PlateauService.coordSysService, false));
                                    return true;
                                }
                            },
                            null,
                            0,
                            (sender, args) =>
                            {
                                // On dismissal the keyboard is hidden and the inflated input view
                                // disposed.
                                BaseMiscMethods.HideKeyboard(this, inputTextView.WindowToken);
                                BaseDisposeMethods.DisposeView(inputTextView);
                            },
                            true);
                    }
                    else
                    {
                        if (AtomValidateMethods.IsNoDatumNoProjection(PlateauService.coordSysService.CustomizedSystem, crsName))
                        {
                            // For the no-datum entry the shared CRS is updated first with the
                            // chosen geoid and azimuth, which also re-points every job using it.
                            UpdateNoDatumNoProjection(GetGeoidModel(), SelectedAzimuthTypeItem == this.Resources.GetString(Resource.String.label_azimuth_true_south));
                        }

                        coordSysPoco = new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, crsName, PlateauService.coordSysService, false);


                        AcceptAfterCoords(coordSysPoco);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        GeoidModel GetGeoidModel()
        {
            // Maps the geoid selection to a model by scanning geoidSupported: a blank selection
            // matches the entry named CrsTypeConst.none, otherwise the name must match. Example:
            // models [none, G1] with selection G1 give index 1; with blank, index 0. With no match
            // the loop ends at Count and the first model is returned.
            int index = 0;
            for (; index < geoidSupported.Count; index++)
            {
                if (
                    (string.IsNullOrWhiteSpace(SelectedGeoidTypeItem) && geoidSupported[index].Name == CrsTypeConst.none)
                    || geoidSupported[index].Name == SelectedGeoidTypeItem)
                {
                    break;
                }
            }
            if (index >= geoidSupported.Count)
            {
                return geoidSupported[0];
            }
            return geoidSupported[index];
        }

        ShiftGrid GetShiftGrid()
        {
            // Same mapping for shift grids, returning inside the loop; at each index the
            // blank-to-none test comes before the name test, and no match falls back to the first
            // model.
            for (int index = 0; index < shiftGridSupported.Count; index++)
            {
                if ((string.IsNullOrWhiteSpace(SelectedShiftGridTypeItem) && shiftGridSupported[index].Name == CrsTypeConst.none))
                {
                    return shiftGridSupported[index];
                }
                if (shiftGridSupported[index].Name == SelectedShiftGridTypeItem)
                {
                    return shiftGridSupported[index];
                }
            }
            return shiftGridSupported[0];
        }

        /// <summary>
        /// Check some data before accept
        /// 1. Check the geofile exists
        /// </summary>
        /// <param name="coordSysPoco"></param>
        /// <returns></returns>
        private bool AcceptAfterCoords(CoordSysPoco coordSysPoco)
        {
            // Checks apply only to stored CRSs (non-null, Id not 0); null, grid-scale and RTCM
            // pocos, whose Id Accept sets to 0, go straight to AcceptPreCheck.
            if (coordSysPoco != null && coordSysPoco.Id != 0)
            {
                if (!PlateauService.coordSysService.CheckCrsCanTransform(coordSysPoco.Id))
                {
                    // Geo files
                    var fileNameLost = PlateauService.coordSysService.CustomizedGeoFileLostList(coordSysPoco.Id);
                    // A missing customized geo file cannot be fetched, so its first name is shown
                    // and accepting stops.
                    if (fileNameLost.Count > 0)
                    {
                        BasePopupMethods.AlertOK(this, this.GetString(Resource.String.msg_geofile_lost).Replace(ConstValue.StringReplaceX, fileNameLost[0]));
                        return false;
                    }
                    var fileNameDownload = PlateauService.coordSysService.GeoFileDowloadListByCrs(coordSysPoco.Id);
                    if (fileNameDownload.Count > 0)
                    {
                        // Downloadable files are fetched and the transformer rebuilt in the
                        // callback, but accepting stops here with false; OK has to be pressed
                        // again once the files are present.
                        AtomMiscMethods.DownloadGeoFiles(
                            this,
                            fileNameDownload,
                            () =>
                            {
                                // Do the success later, some times not found geo files
                                PlateauService.coordSysService.GetCrsInfoById(coordSysPoco.Id).RecreateTransformer();
                            },
                            null, true);
                        return false;
                    }

                    // Datum
                    ICrs crs = PlateauService.coordSysService.GetCrsInfoById(coordSysPoco.Id);
                    // A CRS without a datum is not used as is: the user picks a datum and a new
                    // customized CRS is created with it, keeping geoid, shift grid, projection and
                    // adjustments.
                    if (crs.Datum == null)
                    {
                        var datums = PlateauService.coordSysService.SupportedDatums.ToList();
                        BasePopupMethods.AlertList(
                            this,
                            datums.Select(x => x.Name + AtomTypeParseMethods.GetDatumTypeShortString(x.Type)).ToList(),
                            (s, e) =>
                            {
                                try
                                {
                                    // Name pattern: selection, zone, datum name and local time in
                                    // yyyy/MM/dd HH:mm:ss, joined by underscores, so repeated
                                    // picks differ as long as they are at least a second apart.
                                    string newName = SelectedCoordSysItem + "_" + SelectedZoneItem + "_" + datums[e.Position].Name + "_" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                                    crs = PlateauService.coordSysService.CreateCoordSys(
                                        newName,
                                        datums[e.Position],
                                        crs.Geoid, crs.ShiftGrid,
                                        crs.Projection,
                                        crs.HorizAdjustment, crs.VertAdjustment);
                                    coordSysPoco = new CoordSysPoco(
                                        PlateauService.coordSysService.CustomizedSystem,
                                        newName,
                                        PlateauService.coordSysService, false);
                                    // Create crs fail, this never happen
                                    if (coordSysPoco == null || coordSysPoco.Id == 0
                                        || PlateauService.coordSysService.GetCrsInfoById(coordSysPoco.Id).Datum == null)
                                    {
                                        PlateauService.coordSysService.DeleteCoordSysByName(newName);
                                        BasePopupMethods.AlertOK(this, Resource.String.msg_job_create_crs_failed);
                                        return;
                                    }
                                    // The new CRS is added and selected, then Accept re-runs the
                                    // whole chain with it; its datum was just checked as set, so
                                    // this branch is not reached again for it.
                                    NewCoordSys(coordSysPoco);
                                    Accept();
                                }
                                catch (Exception ex)
                                {
                                    this.Logger().ErrorException("Select datums failed ", ex);
                                }
                            },
                            this.GetString(Resource.String.desc_tap_choose_datum), null);
                        return true;
                    }
                }
            }
            // Reached with a usable stored CRS, a CRS without an Id, or none at all.
            AcceptPreCheck(coordSysPoco);
            return true;
        }

        private void AcceptPreCheck(CoordSysPoco coordSysPoco)
        {
            try
            {
                // Modify asks for confirmation only when the CRS differs from the job's current
                // one; on confirm the job's CRS and data-set SRID are updated before saving. New
                // goes straight on; Open does nothing here.
                if (jobParam.operationType == JobOperationType.Modify)
                {
                    if (!AtomValidateMethods.IsSameCoordSys(coordSysPoco, jobPoco.CoordSys))
                    {
                        BasePopupMethods.AlertConfirm(this, Resource.String.confirm,
                                 Resource.String.msg_close_job_change_related_setting, () =>
                                 {
                                     jobPoco.CoordSys = coordSysPoco;
                                     jobPoco.UpdateDataSetSrid();
                                     // Confirm accept after close job success
                                     AcceptConfirmClose(coordSysPoco);
                                     return true;
                                 }, null, 0, null, true, 0, 0);
                    }
                    else
                    {
                        // Confirm accept after close job success
                        AcceptConfirmClose(coordSysPoco);
                    }
                }
                else if (jobParam.operationType == JobOperationType.New)
                {
                    // Confirm accept after close job success
                    AcceptConfirmClose(coordSysPoco);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void AcceptConfirmClose(CoordSysPoco coordSysPoco)
        {
            // The screen closes only when the job was created or saved: a new job is returned to
            // the caller, a modified one closes without a result.
            if (AcceptConfirm(coordSysPoco))
            {
                if (jobParam.operationType == JobOperationType.New)
                {
                    CloseJob(jobPoco);
                }
                else
                {
                    CloseJob();
                }
            }
        }

        private void CloseJob(NamePoco poco = null)
        {
            // With a poco the caller receives it JSON-encoded under NavBackKey with Result.Ok; the
            // screen closes in every case.
            if (poco != null)
            {
                // Nav back
                Intent intent = new Intent(this, this.jobParam.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));

                SetResult(Result.Ok, intent);
            }
            Close();
        }

        public bool AcceptConfirm(CoordSysPoco coordSysPoco = null)
        {
            try
            {
                // Create job poco
                if (jobParam.operationType == JobOperationType.New)
                {
                    // Repeats ok_Click's name checks, then builds the new job with a UTC update
                    // time.
                    if (string.IsNullOrWhiteSpace(jobName.Text))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.msg_job_name_required);
                        return false;
                    }
                    if (jobList != null)
                    {
                        if (BaseValidateMethods.isInputExist(this, jobName.Text, jobList.Select(x => x.Name).ToList(), true)) return false;
                    }

                    jobPoco = new JobPoco();
                    jobPoco.Name = jobName.Text;
                    jobPoco.UpdateTime = DateTime.UtcNow;
                }

                // Coordinate system
                jobPoco.CoordSys = coordSysPoco;
                // Azimuth is stored only for no-datum and grid-scale systems with an azimuth
                // selected; any other case stores false.
                if ((AtomValidateMethods.IsNoDatumNoProjection(jobPoco.CoordSys) || AtomValidateMethods.IsGridScale(jobPoco.CoordSys)) && SelectedAzimuthTypeItem != null)
                {
                    jobPoco.IsSouthAzimuth = SelectedAzimuthTypeItem == this.Resources.GetString(Resource.String.label_azimuth_true_south);
                }
                else
                {
                    jobPoco.IsSouthAzimuth = false;
                }

                if (coordSysPoco != null)
                {
                    // RTCM jobs also keep the geoid and shift-grid models resolved from the
                    // spinners, with a blank selection mapping to the none entry.
                    if (coordSysPoco.IsBroadcastRtcm)
                    {
                        // Need geo file in case RTCM need transform
                        jobPoco.BroadcastRtcmInfo = new BroadcastRtcmInfo();
                        jobPoco.BroadcastRtcmInfo.Geoid = GetGeoidModel();
                        jobPoco.BroadcastRtcmInfo.ShiftGrid = GetShiftGrid();
                    }
                }

                if (jobParam.operationType == JobOperationType.New)
                {
                    // Data sets are created against the CRS id for existing or no-datum CRSs and
                    // against 0 otherwise; getting none back fails before the job is created.
                    int crsId = (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys) || AtomValidateMethods.IsNoDatumNoProjection(jobPoco.CoordSys)) ?
                        jobPoco.CoordSys.GetId(PlateauService.coordSysService) : 0;
                    var dataSetIdList = AtomDataMethods.GetJobDataSets(jobPoco.Name, crsId);
                    if (dataSetIdList == null || dataSetIdList.Count == 0)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.msg_job_create_data_failed);
                        return false;
                    }
                    // The new data-set ids are attached before Create, so a failed Create can
                    // delete exactly those data sets and their features.
                    jobPoco.DataSetList.AddRange(dataSetIdList);
                    var createResult = PlateauService.jobService.Create(jobPoco);
                    if (!createResult.Status.IsSuccess())
                    {
                        // Does not delete job only, because crs info may be used by the other jobs
                        foreach (var dataSetId in jobPoco.DataSetList)
                        {
                            PlateauService.dataService.DeleteDataSetWithFeatures(dataSetId);
                        }
                        BasePopupMethods.AlertOK(this, Resource.String.msg_job_create_data_failed);
                        return false;
                    }
                    // The title is refreshed with the newly active job.
                    ActivedJob();
                }
                else if (jobParam.operationType == JobOperationType.Modify)
                {
                    // Modify only saves the job; its CRS was assigned above.
                    var saveModifyJobResult = PlateauService.jobService.Save(jobPoco);
                    if (!saveModifyJobResult.Status.IsSuccess())
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.msg_job_settings_failed);
                        return false;
                    }
                }
                // Both successful paths apply the job's spatial reference before returning true.
                AtomMiscMethods.SetSpatialReferenceWhenLoadJob(jobPoco);
                return true;
            }
            catch (Exception ex)
            {
                // On an exception a new job's data sets are deleted as well, then false is
                // returned.
                if (jobParam.operationType == JobOperationType.New)
                {
                    foreach (var dataSetId in jobPoco.DataSetList)
                    {
                        PlateauService.dataService.DeleteDataSetWithFeatures(dataSetId);
                    }
                }
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        private void ActivedJob()
        {
            AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.label_job), PlateauService.jobService.ActiveJob);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Only the creation request is handled: the editor's returned CRS is deserialized
                // and passed to NewCoordSys, which adds and selects it.
                if (requestCode == AtomRequestCode.job_coordinate_system && resultCode == Result.Ok)
                {
                    CoordSysPoco backPoco = JsonConvert.DeserializeObject<CoordSysPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                    NewCoordSys(backPoco);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // A touch-down outside the focused job-name field clears its focus and hides the
            // keyboard; the event is still dispatched normally.
            if (ev.Action == MotionEventActions.Down && jobName.IsFocused)
            {
                Rect rect = new Rect();
                jobName.GetGlobalVisibleRect(rect);
                if (!rect.Contains((int)ev.RawX, (int)ev.RawY))
                {
                    jobName.ClearFocus();
                    HideKeyboard();
                }
            }
            return base.DispatchTouchEvent(ev);
        }
    }
}

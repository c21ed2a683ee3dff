/*
 * Shows the properties of an imported DXF data set and lets the user change its distance unit,
 * orientation and visibility, then returns the edited configuration to the calling activity. The
 * configuration arrives as JSON in the intent. It is read during view setup to fill three spinners
 * and to pick a map preview fragment, while InitConfig counts the data set's geometries by type in
 * a background task whose continuation writes the counts on the UI thread. Spinner choices are
 * held as displayed resource strings in the Selected... properties and are turned back into enum
 * values only when the result is built. If the chosen distance unit differs from the configured
 * one, the data set's points, lines, polygons, circles and arcs are read, converted and written
 * back on a worker thread before the result is returned.
 */
namespace App.Droid.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.OS;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using Base.Droid.CustomViews;
    using Base.Droid.Methods;
    using Base.Droid.Utils;
    using App.Droid.Fragments;
    using App.Droid.Methods;
    using App.Droid.Utils;
    using global::Newtonsoft.Json;
    using Trimble.Ems.Cross;
    using Trimble.Ems.Definition;
    using Trimble.Ems.Lsi;
    using Trimble.Ems.Functions;
    using Trimble.Ems.Geometries;
    using Trimble.Ems.Units;
    using Trimble.Ems.Maps;
    using Services.Pcl.Poco;
    using Services.Pcl.Utils;
    using Android.Content.PM;

    /// <summary>
    /// Locked to portrait, and the listed configuration changes are handled by the activity itself
    /// instead of recreating it, so the cached fragments and the loaded counts survive a keyboard
    /// or screen size change.
    /// </summary>
    [Activity(Label = "DxfActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DxfPropertiesActivity : AtomBaseActivity
    {
        /// <summary>
        /// Backing lists for the three spinners. InitFields fills them together with their
        /// adapters, and the ItemSelected handlers index into them by spinner position, so list
        /// order must match adapter order.
        /// </summary>
        private List<string> distanceUnitItems = new List<string>();
        private List<string> orientationItems = new List<string>();
        private List<string> visibilityItems = new List<string>();

        #region view
        private TextView pointNumber;
        private TextView lineNumber;
        private TextView polygonNumber;
        private TextView circleNumber;
        private TextView arcNumber;

        private Spinner distanceUnit;
        private Spinner orientation;
        private Spinner visibility;

        private FrameLayout mapLayout;
        #endregion

        #region adapter
        private ArrayAdapter<string> distanceUnitAdapter;
        private ArrayAdapter<string> orientationAdapter;
        private ArrayAdapter<string> visibilityAdapter;
        #endregion

        /// <summary>
        /// One preview fragment per orientation. Each is created on first use and then reused, so
        /// switching back and forth only swaps the cached instance into layout_map.
        /// </summary>
        private MapFragment mapOriginalFragment;
        private MapFragment mapAdjustFragment;

        /// <summary>
        /// Deserialized from the intent in Initialize. FindViews, InitFields and InitConfig all
        /// dereference it, so it has to be set before any of them runs.
        /// </summary>
        private DxfPropertiesParam dxfPropertiesParam;

        /// <summary>
        /// progress covers the geometry count load in InitConfig, and progressUpdate covers the
        /// unit conversion write started from Accept.
        /// </summary>
        private ProgressDialogView progress;
        private ProgressDialogView progressUpdate;

        private Map map;

        private JobPoco jobPoco;
        /// <summary>
        /// Coordinate system resolved from the active job in InitConfig. UpdateGeometries uses it
        /// to turn features into POCOs and to write them back.
        /// </summary>
        private Trimble.Ems.Lsi.ICrs crs;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.dxf_properties);
        }

        protected override void Initialize()
        {
            // The whole screen state comes from this JSON, including the configuration, the
            // operation type and the activity type used for the result intent.
            dxfPropertiesParam = JsonConvert.DeserializeObject<DxfPropertiesParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            if (ActionBar != null)
            {
                // An accept button appears when adding or updating. When viewing, the screen has
                // no action that returns settings.
                if (dxfPropertiesParam.type == OperationType.Add || dxfPropertiesParam.type == OperationType.UPDATE)
                {
                    actions = new List<CustomViewAction>
                    {
                        new CustomViewAction(Resource.Id.accept, Accept)
                    };
                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_check, actions);
                }
            }

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
            {
                // The title is reapplied on every resume with the currently active job.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.dxf_properties), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (distanceUnit != null)
            {
                distanceUnit.ItemSelected -= distanceUnit_ItemSelected;
            }

            if (orientation != null)
            {
                orientation.ItemSelected -= orientation_ItemSelected;
            }
        }

        /// <summary>
        /// The dialogs are dismissed here in case a count load or a geometry update is still
        /// showing one when the screen is torn down.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(distanceUnitAdapter);
            BaseDisposeMethods.DisposeAdapter(orientationAdapter);
            BaseDisposeMethods.DisposeAdapter(visibilityAdapter);

            if (progress != null)
            {
                progress.Dismiss();
            }

            if (progressUpdate != null)
            {
                progressUpdate.Dismiss();
            }
        }

        protected override void FindViews()
        {
            pointNumber = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_point_number);
            lineNumber = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_line_number);
            polygonNumber = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_polygon_number);
            circleNumber = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_circle_number);
            arcNumber = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.txt_arc_number);

            distanceUnit = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spn_distance_unit);
            // Each spinner uses a left-aligned title layout for the closed state and a separate
            // left-aligned layout for drop-down rows.
            distanceUnitAdapter = new ArrayAdapter<string>(this, Resource.Layout.spinner_layout_title_left, DistanceUnitItems);
            distanceUnitAdapter.SetDropDownViewResource(Resource.Layout.spinner_layout_item_left_enable_txt);
            distanceUnit.Adapter = distanceUnitAdapter;

            orientation = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spn_orientation);
            orientationAdapter = new ArrayAdapter<string>(this, Resource.Layout.spinner_layout_title_left, OrientationItems);
            orientationAdapter.SetDropDownViewResource(Resource.Layout.spinner_layout_item_left_enable_txt);
            orientation.Adapter = orientationAdapter;

            visibility = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spn_visibility);
            visibilityAdapter = new ArrayAdapter<string>(this, Resource.Layout.spinner_layout_title_left, VisibilityItems);
            visibilityAdapter.SetDropDownViewResource(Resource.Layout.spinner_layout_item_left_enable_txt);
            visibility.Adapter = visibilityAdapter;

            mapLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.layout_map);

            if (mapLayout != null)
            {
                // The initial preview follows the configured orientation; any value other than
                // Original or Adjusted loads no fragment.
                if (dxfPropertiesParam.dxfConfiguration.orientation == DxfOrientation.Original)
                {
                    LoadMapOriginalFragment();
                }
                else if (dxfPropertiesParam.dxfConfiguration.orientation == DxfOrientation.Adjusted)
                {
                    LoadMapAdjustFragment();
                }
            }
        }

        /// <summary>
        /// Shows the Original preview, building it on the first call from a MapParam in PreviewDxf
        /// mode. The configuration's orientation is forced to Original before serialization, so the
        /// fragment always receives a configuration that matches its variant.
        /// </summary>
        private void LoadMapOriginalFragment()
        {
            if (mapOriginalFragment == null)
            {
                mapOriginalFragment = new MapFragment();
                MapParam mapParam = new MapParam();
                mapParam.operationType = MapOperationType.PreviewDxf;
                mapParam.dxfConfiguration = dxfPropertiesParam.dxfConfiguration;
                mapParam.dxfConfiguration.orientation = DxfOrientation.Original;

                Bundle bundle = new Bundle();
                bundle.PutString(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
                mapOriginalFragment.Arguments = bundle;

                // Replace removes whatever fragment currently occupies layout_map, so only one
                // preview is attached at a time.
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.layout_map, mapOriginalFragment);
                ft.Commit();
            }
            else
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.layout_map, mapOriginalFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Adjusted counterpart of LoadMapOriginalFragment. It builds the fragment the same way but
        /// sets the orientation to Adjusted before serializing the parameters.
        /// </summary>
        private void LoadMapAdjustFragment()
        {
            if (mapAdjustFragment == null)
            {
                mapAdjustFragment = new MapFragment();
                MapParam mapParam = new MapParam();
                mapParam.operationType = MapOperationType.PreviewDxf;
                mapParam.dxfConfiguration = dxfPropertiesParam.dxfConfiguration;
                mapParam.dxfConfiguration.orientation = DxfOrientation.Adjusted;

                Bundle bundle = new Bundle();
                bundle.PutString(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
                mapAdjustFragment.Arguments = bundle;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.layout_map, mapAdjustFragment);
                ft.Commit();
            }
            else
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.layout_map, mapAdjustFragment);
                ft.Commit();
            }
        }

        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.wait, true, false, null);
            progressUpdate = new ProgressDialogView(this, Resource.String.updating, true, false, null);

            // Each list is cleared before it is filled, so running InitFields again does not
            // duplicate entries. The distance list receives exactly one entry, the abbreviation of
            // the configured unit, and none if the unit is not meter, international feet or US
            // survey feet.
            BaseCollectionMethods.CollectionViewClear(DistanceUnitItems, distanceUnitAdapter);
            if (dxfPropertiesParam.dxfConfiguration.distanceUnit == DistanceType.Meter)
            {
                BaseCollectionMethods.CollectionViewAdd(DistanceUnitItems, distanceUnitAdapter, Resources.GetString(Resource.String.meter_abbr));
            }
            else if (dxfPropertiesParam.dxfConfiguration.distanceUnit == DistanceType.InternationalFeet)
            {
                BaseCollectionMethods.CollectionViewAdd(DistanceUnitItems, distanceUnitAdapter, Resources.GetString(Resource.String.feet_intl_abbr));
            }
            else if (dxfPropertiesParam.dxfConfiguration.distanceUnit == DistanceType.USSurveyFeet)
            {
                BaseCollectionMethods.CollectionViewAdd(DistanceUnitItems, distanceUnitAdapter, Resources.GetString(Resource.String.feet_us_abbr));
            }

            BaseCollectionMethods.CollectionViewClear(OrientationItems, orientationAdapter);
            // Orientation and visibility always have two entries in this order. AcceptHandler and
            // the property setters compare against the same resource strings.
            BaseCollectionMethods.CollectionViewAdd(OrientationItems, orientationAdapter, Resources.GetString(Resource.String.dxf_properties_original));
            BaseCollectionMethods.CollectionViewAdd(OrientationItems, orientationAdapter, Resources.GetString(Resource.String.dxf_properties_adjust));

            BaseCollectionMethods.CollectionViewClear(VisibilityItems, visibilityAdapter);
            BaseCollectionMethods.CollectionViewAdd(VisibilityItems, visibilityAdapter, Resources.GetString(Resource.String.dxf_properties_on));
            BaseCollectionMethods.CollectionViewAdd(VisibilityItems, visibilityAdapter, Resources.GetString(Resource.String.dxf_properties_off));

            map = new Map();
            // The colour literal does not fit in a signed int, so unchecked is needed to
            // reinterpret its bits as an int.
            map.BackColor = unchecked((int)0xFFD3D3D3);
        }

        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                bool isCrsChange = true;
                // The CRS is derived from the active job and kept for the conversion done in
                // UpdateGeometries.
                crs = AtomMiscMethods.GetCrs(jobPoco, ref isCrsChange, false, null, null);

                // The rest of the setup, including spinner preselection, runs only when the data
                // set id resolves to a data set. Otherwise the Selected... values stay unset.
                var dataSet = PlateauService.dataService.GetDataSet(dxfPropertiesParam.dxfConfiguration.dataSetId);
                if (dataSet != null)
                {
                    // Geometry listing starts at offset 0 and is capped at ServiceConst.MaxGeoObj
                    // items. The continuation is scheduled on the UI thread's synchronization
                    // context so it can write to the TextViews.
                    PlateauService.dataService.ListGeometriesOfDataSetAsync(dataSet.Id, AtomMiscMethods.IsDataOrderDesending(), (FeatureFlag)(-1), 0, ServiceConst.MaxGeoObj).ContinueWith(
                        preTask =>
                        {
                            // The dialog is dismissed whether the task succeeded, faulted or was
                            // cancelled. The counts are written only when it ran to completion
                            // with a non-empty result, so on failure or an empty set the TextViews
                            // keep their layout text.
                            progress.Dismiss();
                            if (preTask.IsCompleted && preTask.Status == TaskStatus.RanToCompletion && preTask.Result != null && preTask.Result.Count > 0)
                            {
                                var from = preTask.Result;
                                int p1 = 0, p2 = 0, p3 = 0, p4 = 0, p5 = 0;
                                // Each geometry increments one of five counters by type; a data
                                // set of 3 points and 2 arcs shows 3, 0, 0, 0 and 2. Types other
                                // than these five are not counted.
                                foreach (var f in from)
                                {
                                    if (f.Type == GeometryType.Point)
                                    {
                                        p1++;
                                    }
                                    else if (f.Type == GeometryType.Line)
                                    {
                                        p2++;
                                    }
                                    else if (f.Type == GeometryType.Polygon)
                                    {
                                        p3++;
                                    }
                                    else if (f.Type == GeometryType.Circle)
                                    {
                                        p4++;
                                    }
                                    else if (f.Type == GeometryType.Arc)
                                    {
                                        p5++;
                                    }
                                }

                                pointNumber.Text = p1.ToString(CultureInfo.InvariantCulture);
                                lineNumber.Text = p2.ToString(CultureInfo.InvariantCulture);
                                polygonNumber.Text = p3.ToString(CultureInfo.InvariantCulture);
                                circleNumber.Text = p4.ToString(CultureInfo.InvariantCulture);
                                arcNumber.Text = p5.ToString(CultureInfo.InvariantCulture);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    // Shown after the continuation is attached; the continuation dismisses it when
                    // the listing ends.
                    progress.Show();

                    // Preselection goes through the property setters, which move the spinners and,
                    // for orientation, may swap the preview fragment.
                    SelectedDistanceUnitItem = GetDistanceUnitStr();

                    if (dxfPropertiesParam.dxfConfiguration.orientation == DxfOrientation.Original)
                    {
                        // At this point selectedOrientationItem is still null, so the setter sees
                        // a change and replaces layout_map with the fragment FindViews has already
                        // cached for the same orientation.
                        SelectedOrientationItem = Resources.GetString(Resource.String.dxf_properties_original);
                    }
                    else if (dxfPropertiesParam.dxfConfiguration.orientation == DxfOrientation.Adjusted)
                    {
                        SelectedOrientationItem = Resources.GetString(Resource.String.dxf_properties_adjust);
                    }

                    if (dxfPropertiesParam.dxfConfiguration.visibility == true)
                    {
                        SelectedVisibilityItem = Resources.GetString(Resource.String.dxf_properties_on);
                    }
                    else
                    {
                        SelectedVisibilityItem = Resources.GetString(Resource.String.dxf_properties_off);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure during setup closes the wait dialog if it was already shown and is
                // only logged; the screen stays open with whatever was filled.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(e.ToString());
            }
        }

        /// <summary>
        /// Maps the configured DistanceType to its displayed abbreviation. Any other unit falls
        /// back to the meter abbreviation. Accept uses this string as the original unit to compare
        /// against.
        /// </summary>
        private string GetDistanceUnitStr()
        {
            if (dxfPropertiesParam.dxfConfiguration.distanceUnit == DistanceType.Meter)
            {
                return Resources.GetString(Resource.String.meter_abbr);
            }
            else if (dxfPropertiesParam.dxfConfiguration.distanceUnit == DistanceType.InternationalFeet)
            {
                return Resources.GetString(Resource.String.feet_intl_abbr);
            }
            else if (dxfPropertiesParam.dxfConfiguration.distanceUnit == DistanceType.USSurveyFeet)
            {
                return Resources.GetString(Resource.String.feet_us_abbr);
            }
            return Resources.GetString(Resource.String.meter_abbr);
        }

        protected override void InitViews()
        {
            // Handlers are attached after InitConfig's preselection, which goes through the
            // setters directly.
            distanceUnit.ItemSelected += distanceUnit_ItemSelected;
            orientation.ItemSelected += orientation_ItemSelected;
            visibility.ItemSelected += Visibility_ItemSelected;
        }

        /// <summary>
        /// The result is returned at once unless the selected distance unit string differs from the
        /// configured one. In that case the user must confirm, the stored geometries are converted
        /// on a worker thread, and AcceptHandler runs only if that conversion completes.
        /// </summary>
        private void Accept(object sender, EventArgs e)
        {
            var originalDistanceUnitStr = GetDistanceUnitStr();

            if (SelectedDistanceUnitItem != originalDistanceUnitStr)
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.dxf_properties, Resource.String.dxf_properties_modified, () =>
                {
                    // The read, convert and write loop runs off the UI thread. Its continuation
                    // returns to the UI thread to close the dialog and either finish or show the
                    // failure alert.
                    Task.Factory.StartNew(() =>
                    {
                        UpdateGeometries(originalDistanceUnitStr);
                    }).ContinueWith(task =>
                    {
                        progressUpdate.Dismiss();
                        // UpdateGeometries rethrows on error, so a failed conversion leaves the
                        // task faulted and lands in the failure alert instead of returning a
                        // result.
                        if (task.IsCompleted && task.Status == TaskStatus.RanToCompletion)
                        {
                            AcceptHandler();
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.dxf_properties_updating_failed);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    progressUpdate.Show();

                    return true;
                },
                null);
            }
            else
            {
                AcceptHandler();
            }
        }

        /// <summary>
        /// Reads up to MaxGeoObj features of the data set and turns each supported geometry into a
        /// POCO in the job CRS. It rescales North, East and Elevation, plus radius for circles and
        /// arcs, from the original unit to the selected one and marks each coordinate as Local. All
        /// POCOs are then written back in one UpdateGeometryPocos call, so no write happens if any
        /// conversion throws first.
        /// </summary>
        private void UpdateGeometries(string originalDistanceUnitStr)
        {
            try
            {
                var pocoList = new List<GeometryPoco>();
                var from = PlateauService.dataService.ListGeoFeaturesOfDataSet(dxfPropertiesParam.dxfConfiguration.dataSetId, AtomMiscMethods.IsDataOrderDesending(), (FeatureFlag)(-1), 0, ServiceConst.MaxGeoObj);
                foreach (var f in from)
                {
                    if (f.Geometry.Type == GeometryType.Point)
                    {
                        // Only points pass the service's default CRS to the POCO conversion; the
                        // other geometry types take just the job CRS.
                        GeometryPointPoco geometryPointPoco = f.PointToGeometryPointPoco(crs, PlateauService.coordSysService.DefaultCrs);

                        geometryPointPoco.North = UnitConvert(geometryPointPoco.North, originalDistanceUnitStr);
                        geometryPointPoco.East = UnitConvert(geometryPointPoco.East, originalDistanceUnitStr);
                        geometryPointPoco.Elevation = UnitConvert(geometryPointPoco.Elevation, originalDistanceUnitStr);
                        geometryPointPoco.CoordinateType = CoordinateType.Local;

                        pocoList.Add(geometryPointPoco);
                    }
                    else if (f.Geometry.Type == GeometryType.Line)
                    {
                        GeometryLinePoco geometryLinePoco = f.LineToGeometryLinePoco(crs);

                        // Every vertex of the line is rescaled in place on the POCO before it is
                        // queued for the batch write.
                        for (int i = 0; i < geometryLinePoco.Points.Count(); ++i)
                        {
                            geometryLinePoco.Points[i].North = UnitConvert(geometryLinePoco.Points[i].North, originalDistanceUnitStr);
                            geometryLinePoco.Points[i].East = UnitConvert(geometryLinePoco.Points[i].East, originalDistanceUnitStr);
                            geometryLinePoco.Points[i].Elevation = UnitConvert(geometryLinePoco.Points[i].Elevation, originalDistanceUnitStr);
                            geometryLinePoco.Points[i].CoordinateType = CoordinateType.Local;
                        }

                        pocoList.Add(geometryLinePoco);
                    }
                    else if (f.Geometry.Type == GeometryType.Polygon)
                    {
                        GeometryPolygonPoco geometryPolygonPoco = f.PolygonToGeometryPolygonPoco(crs);

                        for (int i = 0; i < geometryPolygonPoco.Points.Count(); ++i)
                        {
                            geometryPolygonPoco.Points[i].North = UnitConvert(geometryPolygonPoco.Points[i].North, originalDistanceUnitStr);
                            geometryPolygonPoco.Points[i].East = UnitConvert(geometryPolygonPoco.Points[i].East, originalDistanceUnitStr);
                            geometryPolygonPoco.Points[i].Elevation = UnitConvert(geometryPolygonPoco.Points[i].Elevation, originalDistanceUnitStr);
                            geometryPolygonPoco.Points[i].CoordinateType = CoordinateType.Local;
                        }
                        pocoList.Add(geometryPolygonPoco);

                    }
                    else if (f.Geometry.Type == GeometryType.Circle)
                    {
                        GeometryCirclePoco geometryCirclePoco = f.CircleToGeometryCirclePoco(crs);
                        geometryCirclePoco.Center.North = UnitConvert(geometryCirclePoco.Center.North, originalDistanceUnitStr);
                        geometryCirclePoco.Center.East = UnitConvert(geometryCirclePoco.Center.East, originalDistanceUnitStr);
                        geometryCirclePoco.Center.Elevation = UnitConvert(geometryCirclePoco.Center.Elevation, originalDistanceUnitStr);
                        geometryCirclePoco.Center.CoordinateType = CoordinateType.Local;
                        // The radius is a distance too, so it is rescaled with the same factor as
                        // the centre.
                        geometryCirclePoco.Radius = UnitConvert(geometryCirclePoco.Radius, originalDistanceUnitStr);

                        pocoList.Add(geometryCirclePoco);
                    }
                    else if (f.Geometry.Type == GeometryType.Arc)
                    {
                        GeometryArcPoco geometryArcPoco = f.ArcToGeometryArcPoco(crs);
                        geometryArcPoco.Center.North = UnitConvert(geometryArcPoco.Center.North, originalDistanceUnitStr);
                        geometryArcPoco.Center.East = UnitConvert(geometryArcPoco.Center.East, originalDistanceUnitStr);
                        geometryArcPoco.Center.Elevation = UnitConvert(geometryArcPoco.Center.Elevation, originalDistanceUnitStr);
                        geometryArcPoco.Center.CoordinateType = CoordinateType.Local;
                        geometryArcPoco.Radius = UnitConvert(geometryArcPoco.Radius, originalDistanceUnitStr);

                        pocoList.Add(geometryArcPoco);
                    }
                }

                // A single batch write for all converted geometries, using both the job CRS and
                // the default CRS.
                PlateauService.dataService.UpdateGeometryPocos(pocoList, crs, PlateauService.coordSysService.DefaultCrs, true);
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                // Logged and rethrown so the calling task faults and Accept reports the failure.
                throw;
            }
        }

        /// <summary>
        /// Turns the displayed selections back into configuration values. A distance or orientation
        /// string that matches none of the known resource strings leaves that field unchanged,
        /// while any visibility other than the On string becomes false. The configuration is then
        /// sent back as JSON under NavBackKey with Result.Ok and the screen closes; if an exception
        /// occurs it is only logged and the screen stays open.
        /// </summary>
        private void AcceptHandler()
        {
            try
            {
                if (SelectedDistanceUnitItem == Resources.GetString(Resource.String.meter_abbr))
                {
                    dxfPropertiesParam.dxfConfiguration.distanceUnit = DistanceType.Meter;
                }
                else if (SelectedDistanceUnitItem == Resources.GetString(Resource.String.feet_intl_abbr))
                {
                    dxfPropertiesParam.dxfConfiguration.distanceUnit = DistanceType.InternationalFeet;
                }
                else if (SelectedDistanceUnitItem == Resources.GetString(Resource.String.feet_us_abbr))
                {
                    dxfPropertiesParam.dxfConfiguration.distanceUnit = DistanceType.USSurveyFeet;
                }

                if (SelectedOrientationItem == Resources.GetString(Resource.String.dxf_properties_original))
                {
                    dxfPropertiesParam.dxfConfiguration.orientation = DxfOrientation.Original;
                }
                else if (SelectedOrientationItem == Resources.GetString(Resource.String.dxf_properties_adjust))
                {
                    dxfPropertiesParam.dxfConfiguration.orientation = DxfOrientation.Adjusted;
                }

                if (SelectedVisibilityItem == Resources.GetString(Resource.String.dxf_properties_on))
                {
                    dxfPropertiesParam.dxfConfiguration.visibility = true;
                }
                else
                {
                    dxfPropertiesParam.dxfConfiguration.visibility = false;
                }

                var intent = new Intent(this, dxfPropertiesParam.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(dxfPropertiesParam.dxfConfiguration));
                SetResult(Result.Ok, intent);

                Close();
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        /// <summary>
        /// Chooses a conversion from the pair of original and selected unit strings. For example,
        /// an original meter string with international feet selected takes the MeterToFeet branch.
        /// Six directed pairs are handled, and any other pair, including the same unit on both
        /// sides, returns the distance unchanged.
        /// </summary>
        private double UnitConvert(double distance, string originalDistanceUnitStr)
        {
            if (originalDistanceUnitStr == Resources.GetString(Resource.String.meter_abbr) && SelectedDistanceUnitItem == Resources.GetString(Resource.String.feet_intl_abbr))
            {
                return UnitMethods.MeterToFeet(distance);
            }
            else if (originalDistanceUnitStr == Resources.GetString(Resource.String.feet_intl_abbr) && SelectedDistanceUnitItem == Resources.GetString(Resource.String.meter_abbr))
            {
                return UnitMethods.FeetToMeter(distance);
            }
            else if (originalDistanceUnitStr == Resources.GetString(Resource.String.meter_abbr) && SelectedDistanceUnitItem == Resources.GetString(Resource.String.feet_us_abbr))
            {
                return UnitMethods.MeterToFeetUS(distance);
            }
            else if (originalDistanceUnitStr == Resources.GetString(Resource.String.feet_us_abbr) && SelectedDistanceUnitItem == Resources.GetString(Resource.String.meter_abbr))
            {
                return UnitMethods.FeetUSToMeter(distance);
            }
            else if (originalDistanceUnitStr == Resources.GetString(Resource.String.feet_intl_abbr) && SelectedDistanceUnitItem == Resources.GetString(Resource.String.feet_us_abbr))
            {
                // There is no direct feet-to-feet conversion, so the value goes through meters:
                // international feet to meters, then meters to US survey feet.
                return UnitMethods.MeterToFeetUS(UnitMethods.FeetToMeter(distance));
            }
            else if (originalDistanceUnitStr == Resources.GetString(Resource.String.feet_us_abbr) && SelectedDistanceUnitItem == Resources.GetString(Resource.String.feet_intl_abbr))
            {
                return UnitMethods.MeterToFeet(UnitMethods.FeetUSToMeter(distance));
            }
            return distance;
        }

        private void distanceUnit_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selection is stored only when the reported position differs from the
                // spinner's Tag. The position then indexes DistanceUnitItems, so the list must
                // stay aligned with the adapter.
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedDistanceUnitItem = DistanceUnitItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern as the distance handler, but the setter it calls may also swap the map
        /// preview or refuse the Adjusted choice.
        /// </summary>
        private void orientation_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedOrientationItem = OrientationItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern for visibility, which only stores the string. AcceptHandler turns it into a
        /// boolean later.
        /// </summary>
        private void Visibility_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedVisibilityItem = VisibilityItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        public List<string> DistanceUnitItems
        {
            get { return distanceUnitItems; }
            set { distanceUnitItems = value; }
        }

        private string selectedDistanceUnitItem;

        /// <summary>
        /// The spinner is moved first, and the backing field is stored only if SetSpinnerSelection
        /// reports success. A value that cannot be selected leaves the previous selection in place.
        /// </summary>
        public string SelectedDistanceUnitItem
        {
            get { return selectedDistanceUnitItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(distanceUnit, DistanceUnitItems.GetConstIndex(value)))
                {
                    selectedDistanceUnitItem = value;
                }
            }
        }


        public List<string> OrientationItems
        {
            get { return orientationItems; }
            set { orientationItems = value; }
        }

        private string selectedOrientationItem;

        /// <summary>
        /// After the spinner is moved, choosing Adjusted while dataSetIdAdjust is 0 is redirected
        /// to Original with an alert. Otherwise the preview fragment is swapped only when the value
        /// actually changes, and then the value is stored.
        /// </summary>
        public string SelectedOrientationItem
        {
            get { return selectedOrientationItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(orientation, OrientationItems.GetConstIndex(value)))
                {
                    if ((dxfPropertiesParam.dxfConfiguration.dataSetIdAdjust == 0) && (value == Resources.GetString(Resource.String.dxf_properties_adjust)))
                    {
                        // This recursive call passes the Original string, so it cannot meet the
                        // Adjusted condition again. It selects Original, loads that preview if
                        // needed and stores it, and the return keeps the outer call from
                        // overwriting it with Adjusted.
                        SelectedOrientationItem = Resources.GetString(Resource.String.dxf_properties_original);
                        BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.dxf_properties_import_adjust_dxf_first), Resources.GetString(Resource.String.dxf_properties), null);
                        return;
                    }

                    if (selectedOrientationItem != value)
                    {
                        if (value == Resources.GetString(Resource.String.dxf_properties_original))
                        {
                            LoadMapOriginalFragment();
                        }
                        else if (value == Resources.GetString(Resource.String.dxf_properties_adjust))
                        {
                            LoadMapAdjustFragment();
                        }
                    }
                    selectedOrientationItem = value;
                }
            }
        }


        public List<string> VisibilityItems
        {
            get { return visibilityItems; }
            set { visibilityItems = value; }
        }

        private string selectedVisibilityItem;

        /// <summary>
        /// Holds the displayed On or Off string. As with the other setters, the value is stored
        /// only after the spinner accepts the selection.
        /// </summary>
        public string SelectedVisibilityItem
        {
            get { return selectedVisibilityItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(visibility, VisibilityItems.GetConstIndex(value)))
                {
                    selectedVisibilityItem = value;
                }
            }
        }
    }
}

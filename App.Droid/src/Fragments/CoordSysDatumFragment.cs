/*
 * Shows a coordinate system's datum, geoid and shift grid in one form, lets the user pick or
 * define them, and writes the result back into the public datum, geoid and shiftGrid fields.
 * FindViews builds the views and binds each spinner to an item list. InitFields loads the
 * supported datums, ellipsoids and grid files. InitConfig then fills the spinners from the stored
 * values, and InitViews hooks up the event handlers. The Selected* property setters move their
 * spinner and cascade: a datum choice rebuilds the EPSG list, fills the ellipsoid, and through it
 * the transformation method and the visible inputs. SetConfig reads the form back, and InitFields
 * and InitConfig dereference views that only FindViews assigns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text;

using Utils.Pcl.Methods;

using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;

using Trimble.Ems;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Trimble.Ems.Calculation;

using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;

using Angle = Trimble.Ems.Units.Degree;

namespace App.Droid.Fragments
{
    /// <summary>
    /// The public datum, geoid and shiftGrid fields are read when the form is filled and are
    /// replaced by SetConfig. The Selected* properties hold the current choice of each spinner as
    /// display text.
    /// </summary>
    public class CoordSysDatumFragment : AtomV4BaseFragment
    {
        /// <summary>
        /// Item 0 of this spinner is an empty string. Choosing it means the datum is user-defined
        /// and is built from the ellipsoid and transformation fields.
        /// </summary>
        Spinner datumType;
        /// <summary>
        /// Each RowCollapseExpand header has a TableLayout beneath it. The header's handler hides
        /// that table or shows it again.
        /// </summary>
        RowCollapseExpand ellipsoidRow;
        TableLayout ellipsoidLayout;
        Spinner ellipsoidType;
        /// <summary>
        /// The semi-major axis and the inverse flattening are only editable when no known ellipsoid
        /// is selected. SetEllipsoid turns them on and off.
        /// </summary>
        DistanceEditText semiMajor;
        EditText flattening;
        RowCollapseExpand datumTransformRow;
        TableLayout datumTransformLayout;
        Spinner methodDatumTransform;
        /// <summary>
        /// These fields hold the reverse-direction parameters, with rotations in degrees. SetConfig
        /// reverses them into FORWARD values before it stores them.
        /// </summary>
        DistanceEditText transX;
        DistanceEditText transY;
        DistanceEditText transZ;
        AngleEditText rotationX;
        AngleEditText rotationY;
        AngleEditText rotationZ;
        RangeEditText scale;
        /// <summary>
        /// The latitude, longitude and height grid spinners each get their own adapter, but all
        /// three adapters share the datumGridList instance.
        /// </summary>
        Spinner latFileName;
        Spinner lonFileName;
        Spinner heightFileName;
        RowCollapseExpand geoidRow;
        TableLayout geoidLayout;
        Spinner geoidType;
        ImageButton uploadGeoid;
        RowCollapseExpand shiftGridRow;
        TableLayout shiftGridLayout;
        Spinner shiftGridType;
        ImageButton uploadShiftGrid;
        RowCollapseExpand epsgIdRow;
        TableLayout epsgIdLayout;
        Spinner globalDatumEpsgId;

        // adapter         
        ArrayAdapter<string> datumTypeAdatper;
        /// <summary>
        /// This list is rebuilt each time the datum type changes, so the set of codes on offer
        /// depends on whether the datum is named.
        /// </summary>
        ArrayAdapter<string> globalDatumEpsgIdAdatper;
        ArrayAdapter<string> ellipsoidTypeAdatper;
        ArrayAdapter<string> methodAdapter;
        ArrayAdapter<string> geoidAdatper;
        ArrayAdapter<string> shiftGridAdatper;
        /// <summary>
        /// All three grid adapters wrap the same datumGridList. Any insert into that list before
        /// they are created shows up in every grid spinner.
        /// </summary>
        ArrayAdapter<string> latGridsAdapter;
        ArrayAdapter<string> lonGridsAdapter;
        ArrayAdapter<string> heightGridsAdapter;

        // Data 
        List<Datum> datumSupported;
        List<Ellipsoid> ellipsoidSupported;
        List<GeoidModel> geoidSupported;
        List<ShiftGrid> shiftGridSupported;
        /// <summary>
        /// datumGridSupported and datumGridList must stay index-aligned. A spinner position picks
        /// the file name from one list and the IsPredefined flag from the other.
        /// </summary>
        List<DatumGrid> datumGridSupported;
        List<string> datumGridList;

        /// <summary>
        /// This is both input and output. A null value means no datum is set, and
        /// DatumType_ItemSelected sets it to null when the empty item is chosen.
        /// </summary>
        public Datum datum;
        public GeoidModel geoid;
        public ShiftGrid shiftGrid;
        /// <summary>
        /// This is read only in FindViews, so it must be set before the views are found to have any
        /// effect.
        /// </summary>
        public bool isEncryption;

        /// <summary>
        /// Each backing field changes only after its spinner accepts the value. A value that is not
        /// in the spinner's list leaves the old one in place.
        /// </summary>
        string selectedDatumTypeItem;
        string selectedGlobalDatumEpsgIdItem;
        string selectedEllipsoidTypeItem;
        string selectedMethodItem;
        string selectedShiftGridTypeItem;
        string selectedGeoidTypeItem;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnDestroy()
        {
            // Saves without alerts on teardown. Validation failures are dropped silently.
            SetConfig(false);
            base.OnDestroy();
        }

        /// <summary>
        /// Each check guards against a view that is still null because FindViews never ran.
        /// Detaching the handlers keeps them from firing on a torn-down fragment.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (datumType != null)
                datumType.ItemSelected -= DatumType_ItemSelected;
            if (ellipsoidType != null)
                ellipsoidType.ItemSelected -= ellipsoidType_ItemSelected;
            if (methodDatumTransform != null)
                methodDatumTransform.ItemSelected -= transMethod_ItemSelected;
            if (geoidType != null)
                geoidType.ItemSelected -= geoidType_ItemSelected;
            if (shiftGridType != null)
                shiftGridType.ItemSelected -= ShiftGridType_ItemSelected;
            if (latFileName != null)
                latFileName.ItemSelected -= DatumGrid_ItemSelected;
            if (lonFileName != null)
                lonFileName.ItemSelected -= DatumGrid_ItemSelected;
            if (heightFileName != null)
                heightFileName.ItemSelected -= DatumGrid_ItemSelected;
            if (uploadGeoid != null)
                uploadGeoid.Click -= UploadGeoid_Click;
            if (uploadShiftGrid != null)
                uploadShiftGrid.Click -= UploadShiftGrid_Click;
        }

        /// <summary>
        /// BaseDisposeMethods releases the adapters that FindViews and InitFields created for the
        /// datum type, EPSG, ellipsoid and method spinners.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(datumTypeAdatper);
            BaseDisposeMethods.DisposeAdapter(globalDatumEpsgIdAdatper);
            BaseDisposeMethods.DisposeAdapter(ellipsoidTypeAdatper);
            BaseDisposeMethods.DisposeAdapter(methodAdapter);
        }

        /// <summary>
        /// Passing false as attachToRoot returns the inflated tab without adding it to the
        /// container, which is the usual arrangement for a fragment view.
        /// </summary>
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.layout_coordsys_datum_tab, container, false);
        }

        /// <summary>
        /// Binds each spinner to the matching public item list through an ArrayAdapter. Later code
        /// passes both the list and its adapter to the BaseCollectionMethods helpers, so each
        /// change goes through one place.
        /// </summary>
        protected override void FindViews()
        {
            // datum type
            datumType = view.FindViewById<Spinner>(Resource.Id.spinner_datum_type);
            // At this point DatumTypeItems holds only its single empty entry. InitConfigDatum
            // appends the datum names later.
            datumTypeAdatper = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, DatumTypeItems);
            datumTypeAdatper.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            datumType.Adapter = datumTypeAdatper;

            // ellipsoid.setting
            ellipsoidRow = view.FindViewById<RowCollapseExpand>(Resource.Id.row_collapse_ellipsoid_setting);
            ellipsoidRow.Text = Resources.GetString(Resource.String.ellipsoid_setting);
            ellipsoidLayout = view.FindViewById<TableLayout>(Resource.Id.tableLayout_collapse_ellipsoid_setting);
            ellipsoidType = view.FindViewById<Spinner>(Resource.Id.spinner_ellipsoid);
            // The ellipsoid spinner holds display names from GetEllipsoidShowName. Any lookup
            // against ellipsoidSupported has to map back with GetEllipsoidRealName.
            ellipsoidTypeAdatper = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, EllipsoidTypeItems);
            ellipsoidTypeAdatper.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            ellipsoidType.Adapter = ellipsoidTypeAdatper;
            semiMajor = view.FindViewById<DistanceEditText>(Resource.Id.edittext_semi_major);
            flattening = view.FindViewById<EditText>(Resource.Id.edittext_flattening);
            // Both fields start locked. SetEllipsoid unlocks them only when the selected ellipsoid
            // name is not a supported one.
            semiMajor.Enabled = false;
            flattening.Enabled = false;

            // Datum Transformation
            datumTransformRow = view.FindViewById<RowCollapseExpand>(Resource.Id.row_collapse_datum_transformation_setting);
            datumTransformRow.Text = Resources.GetString(Resource.String.datum_transformation_setting);
            datumTransformLayout = view.FindViewById<TableLayout>(Resource.Id.tableLayout_collapse_datum_transformation_setting);
            methodDatumTransform = view.FindViewById<Spinner>(Resource.Id.spinner_method);
            // MethodItems is empty here. InitFields fills it with the three standard methods, and
            // SetEllipsoid can swap that list for the WGS 84 method alone.
            methodAdapter = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, MethodItems);
            methodAdapter.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            methodDatumTransform.Adapter = methodAdapter;
            transX = view.FindViewById<DistanceEditText>(Resource.Id.edittext_datum_trans_x);
            transY = view.FindViewById<DistanceEditText>(Resource.Id.edittext_datum_trans_y);
            transZ = view.FindViewById<DistanceEditText>(Resource.Id.edittext_datum_trans_z);
            rotationX = view.FindViewById<AngleEditText>(Resource.Id.edittext_datum_rotation_x);
            rotationY = view.FindViewById<AngleEditText>(Resource.Id.edittext_datum_rotation_y);
            rotationZ = view.FindViewById<AngleEditText>(Resource.Id.edittext_datum_rotation_z);
            scale = view.FindViewById<RangeEditText>(Resource.Id.edittext_datum_scale);
            latFileName = view.FindViewById<Spinner>(Resource.Id.spinner_lat_filename);
            lonFileName = view.FindViewById<Spinner>(Resource.Id.spinner_lon_filename);
            heightFileName = view.FindViewById<Spinner>(Resource.Id.spinner_height_filename);

            // Geoid 
            geoidRow = view.FindViewById<RowCollapseExpand>(Resource.Id.row_collapse_geoid);
            geoidRow.Text = Resources.GetString(Resource.String.geoid);
            geoidLayout = view.FindViewById<TableLayout>(Resource.Id.tableLayout_geoid);
            geoidType = view.FindViewById<Spinner>(Resource.Id.spinner_geoid);
            geoidAdatper = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, GeoidTypeItems);
            geoidAdatper.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            geoidType.Adapter = geoidAdatper;
            uploadGeoid = view.FindViewById<ImageButton>(Resource.Id.imagebutton_upload_geoid);

            // ShiftGrid 
            shiftGridRow = view.FindViewById<RowCollapseExpand>(Resource.Id.row_collapse_shiftgrid);
            shiftGridRow.Text = Resources.GetString(Resource.String.shiftGrid);
            shiftGridLayout = view.FindViewById<TableLayout>(Resource.Id.tableLayout_shiftgrid);
            shiftGridType = view.FindViewById<Spinner>(Resource.Id.spinner_shiftgrid);
            shiftGridAdatper = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, ShiftGridTypeItems);
            shiftGridAdatper.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            shiftGridType.Adapter = shiftGridAdatper;
            uploadShiftGrid = view.FindViewById<ImageButton>(Resource.Id.imagebutton_upload_shiftgrid);

            // Epsg ID
            epsgIdRow = view.FindViewById<RowCollapseExpand>(Resource.Id.row_collapse_globalDatumEpsgId);
            epsgIdRow.Text = Resources.GetString(Resource.String.epsg_id);
            epsgIdLayout = view.FindViewById<TableLayout>(Resource.Id.tableLayout_globalDatumEpsgId);
            globalDatumEpsgId = view.FindViewById<Spinner>(Resource.Id.spinner_globalDatumEpsgId);
            globalDatumEpsgIdAdatper = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, GlobalDatumEpsgIdItems);
            globalDatumEpsgIdAdatper.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            globalDatumEpsgId.Adapter = globalDatumEpsgIdAdatper; 

            // When numbers must be hidden, the password variation masks what these fields display.
            if (isEncryption)
            {
                // The OR keeps each field's existing input class and number flags and adds the
                // password variation on top.
                var inputType = InputTypes.NumberVariationPassword;
                semiMajor.InputType |= inputType;
                flattening.InputType |= inputType;
                transX.InputType |= inputType;
                transY.InputType |= inputType;
                transZ.InputType |= inputType;
                rotationX.InputType |= inputType;
                rotationY.InputType |= inputType;
                rotationZ.InputType |= inputType;
                scale.InputType |= inputType;
            }
        }

        /// <summary>
        /// Loads the supported datums, ellipsoids and grid files from coordSysService, prepares the
        /// method list, and gives the three grid spinners their adapters. It uses latFileName,
        /// lonFileName and heightFileName, so FindViews must have run first.
        /// </summary>
        protected override void InitFields()
        {
            datumSupported = PlateauService.coordSysService.SupportedDatums.ToList();
            ellipsoidSupported = PlateauService.coordSysService.SupportedEllipsoids.ToList();
            datumGridSupported = PlateauService.coordSysService.SupportedDatumGrids.ToList();
            // The grid spinners show file names. A position in these spinners is a position in
            // datumGridList.
            datumGridList = datumGridSupported.Select(x => x.Filename).ToList();
            // For a stored multiple-regression datum, any grid file names missing from the
            // supported list are added so the spinners can show them. They go in at index 1, which
            // keeps entry 0 first. The two lists get identical inserts so that a spinner position
            // still indexes both: DatumGrid_ItemSelected reads datumGridSupported by the same
            // position. Because each insert goes to index 1, the final order is lat, lon, height,
            // then the original entries.
            if (datum != null && datum.Type == DatumTransformationTypes.MULTIPLEREGRESSION && datumGridSupported.Count > 1)
            {
                // Contains is checked before each insert. If the lat and lon files have the same
                // name, only one entry is added, and both spinners select it.
                if (!datumGridList.Contains(datum.LatFilename))
                {
                    datumGridList.Insert(1, datum.LatFilename);
                    // Added entries are marked as not predefined, so selecting them never triggers
                    // a download.
                    datumGridSupported.Insert(1, new DatumGrid(datum.LatFilename, datum.LatFilename, false));
                }
                if (!datumGridList.Contains(datum.LonFilename))
                {
                    datumGridList.Insert(1, datum.LonFilename);
                    datumGridSupported.Insert(1, new DatumGrid(datum.LonFilename, datum.LonFilename, false));
                }
                // For example, with all three names missing from [g0, g1], the inserts at index 1
                // give [g0, height, lon, lat, g1].
                if (!datumGridList.Contains(datum.HeightFileName))
                {
                    datumGridList.Insert(1, datum.HeightFileName);
                    datumGridSupported.Insert(1, new DatumGrid(datum.HeightFileName, datum.HeightFileName, false));
                }
            }

            // The method list is rebuilt in a fixed order: 3 parameters, 7 parameters, multiple
            // regression. SetEllipsoid treats a count other than three as a sign that this list
            // must be restored.
            BaseCollectionMethods.CollectionViewClear(MethodItems, methodAdapter);
            BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.datum_3params));
            BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.datum_7params));
            BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.multiple_regression));
            // Going through the setter selects the spinner item and also sets which parameter rows
            // are visible for 3 parameters.
            SelectedMethodItem = Resources.GetString(Resource.String.datum_3params);

            // Each grid spinner gets its own adapter over the same datumGridList, so the three
            // lists always show the same entries in the same order.
            latGridsAdapter = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, datumGridList);
            latGridsAdapter.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            latFileName.Adapter = latGridsAdapter;

            lonGridsAdapter = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, datumGridList);
            lonGridsAdapter.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            lonFileName.Adapter = lonGridsAdapter;

            heightGridsAdapter = new ArrayAdapter<string>(context, Resource.Layout.default_spinner_item, datumGridList);
            heightGridsAdapter.SetDropDownViewResource(Resource.Layout.default_spinner_drop_down_item);
            heightFileName.Adapter = heightGridsAdapter;
        }

        /// <summary>
        /// The datum, geoid and shift grid are filled in that order inside one try block. If an
        /// earlier step throws, the later steps are skipped and only a log entry is left.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                InitConfigDatum();
                InitConfigGeoid();
                InitConfigShiftGrid();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        void InitConfigDatum()
        {
            // The first supported datum is skipped. The spinner keeps its own first item, and the
            // list is filled only while that single item is there, so repeated calls do not
            // duplicate entries.
            var datumTypes = datumSupported.Select(x => x.Name).ToList();
            // The name of supported datum 0 is dropped because the spinner already holds its own
            // empty item in slot 0.
            if (datumTypes.Count > 0)
                datumTypes.RemoveAt(0);
            if (DatumTypeItems.Count == 1)
                BaseCollectionMethods.CollectionViewAddRange(DatumTypeItems, datumTypeAdatper, datumTypes);
            // The Tag is read by the ItemSelected handlers, which ignore a selection event whose
            // position equals it.
            datumType.Tag = 1;

            var typeEllipsoid = ellipsoidSupported.Select(x => x.Name).ToList();
            // Ellipsoid names are converted to display names before they are added. The spinner
            // never shows the real names.
            if (EllipsoidTypeItems.Count == 1)
                BaseCollectionMethods.CollectionViewAddRange(EllipsoidTypeItems, ellipsoidTypeAdatper, typeEllipsoid.Select(t => AtomTypeParseMethods.GetEllipsoidShowName(Resources, t)).ToList());
            ellipsoidType.Tag = 1;

            // With no stored datum, the empty item is chosen. Through the datum setter this loads
            // the full EPSG list and runs SetDatum, and then the 3-parameter method is selected.
            if (datum == null)
            {
                if (DatumTypeItems.Count > 0)
                    SelectedDatumTypeItem = DatumTypeItems[0];
                if (EllipsoidTypeItems.Count > 0)
                    SelectedEllipsoidTypeItem = EllipsoidTypeItems[0];
                SelectedMethodItem = Resources.GetString(Resource.String.datum_3params);
            }
            else
            {
                // A datum without a name is user-defined. Its values are copied into the editable
                // fields instead of being chosen from the list.
                if (String.IsNullOrWhiteSpace(datum.Name))
                {
                    SelectedDatumTypeItem = String.Empty;
                    // This has to run after SelectedDatumTypeItem is set, because that setter
                    // clears the EPSG list and selects its empty item. Setting the code earlier
                    // would be overwritten.
                    SelectedGlobalDatumEpsgIdItem = datum.GlobalDatumEPSG.ToString(CultureInfo.InvariantCulture);
                    if (String.IsNullOrWhiteSpace(datum.Ellipsoid.Name))
                    {
                        SelectedEllipsoidTypeItem = String.Empty;
                        // The stored axis goes into the field as invariant-culture text.
                        semiMajor.DistanceText = datum.Ellipsoid.SemiMajorA.ToString(CultureInfo.InvariantCulture);
                        // Inverse flattening is shown with the locale decimal separator. SetConfig
                        // converts it back before parsing.
                        flattening.Text = datum.Ellipsoid.InverseFlat.ToString(CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
                    }
                    else
                        SelectedEllipsoidTypeItem = AtomTypeParseMethods.GetEllipsoidShowName(Resources, datum.Ellipsoid.Name);
                    SetDatumTransformationMethod();
                }
                else
                    SelectedDatumTypeItem = datum.Name;
            }
        }

        /// <summary>
        /// Shows the datum's transformation in the form. FORWARD parameters are reversed first, so
        /// the form always shows the reverse direction, with rotations converted from radians to
        /// degrees. The fields can only be edited for a user-defined (unnamed) datum.
        /// </summary>
        void SetDatumTransformationMethod()
        {
            // MOLODENSKYABB is shown as the 3-parameter method. Only the translation values are
            // used.
            if (datum.Type == DatumTransformationTypes.MOLODENSKYABB)
            {
                SelectedMethodItem = Resources.GetString(Resource.String.datum_3params);
                if (datum.Direction == DatumTransformationDirections.FORWARD)
                {
                    Param3 param;
                    // Reverse3Paras writes its result to param. Only the reversed shifts are
                    // shown, so a FORWARD datum and a reverse one display in the same sense.
                    PlateauService.calculateService.Reverse3Paras(new Param3(datum.TranslationX, datum.TranslationY, datum.TranslationZ), out param);
                    transX.DistanceText = param.DX.ToString(CultureInfo.InvariantCulture);
                    transY.DistanceText = param.DY.ToString(CultureInfo.InvariantCulture);
                    transZ.DistanceText = param.DZ.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    transX.DistanceText = datum.TranslationX.ToString(CultureInfo.InvariantCulture);
                    transY.DistanceText = datum.TranslationY.ToString(CultureInfo.InvariantCulture);
                    transZ.DistanceText = datum.TranslationZ.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (datum.Type == DatumTransformationTypes.NONE)
            {
                // The WGS 84 method is accepted only if MethodItems currently holds it. That is
                // the case after SetEllipsoid has selected the WGS 84 ellipsoid.
                SelectedMethodItem = Resources.GetString(Resource.String.datum_WGS_84);
            }
            else if (datum.Type == DatumTransformationTypes.MULTIPLEREGRESSION)
            {
                SelectedMethodItem = Resources.GetString(Resource.String.multiple_regression);
                // GetConstIndex looks up the stored file name in datumGridList. InitFields has
                // added any missing names, so the three spinners can find them.
                latFileName.SetSpinnerSelection(datumGridList.GetConstIndex(datum.LatFilename));
                lonFileName.SetSpinnerSelection(datumGridList.GetConstIndex(datum.LonFilename));
                heightFileName.SetSpinnerSelection(datumGridList.GetConstIndex(datum.HeightFileName));
            }
            else
            {
                // Any transformation type not matched above is shown as the 7-parameter method.
                SelectedMethodItem = Resources.GetString(Resource.String.datum_7params);
                if (datum.Direction == DatumTransformationDirections.FORWARD)
                {
                    Param7 param;
                    PlateauService.calculateService.Reverse7Paras(new Param7(datum.TranslationX, datum.TranslationY, datum.TranslationZ, datum.Scale, datum.RotationX, datum.RotationY, datum.RotationZ), out param);
                    transX.DistanceText = param.DX.ToString(CultureInfo.InvariantCulture);
                    transY.DistanceText = param.DY.ToString(CultureInfo.InvariantCulture);
                    transZ.DistanceText = param.DZ.ToString(CultureInfo.InvariantCulture);
                    // The rotations are stored in radians and typed in degrees. Radian.ToDegree
                    // converts each one before it is shown.
                    rotationX.AngleText = Radian.ToDegree(param.EX.Value).ToString(CultureInfo.InvariantCulture);
                    rotationY.AngleText = Radian.ToDegree(param.EY.Value).ToString(CultureInfo.InvariantCulture);
                    rotationZ.AngleText = Radian.ToDegree(param.EZ.Value).ToString(CultureInfo.InvariantCulture);
                    // The scale is shown unchanged as invariant-culture text.
                    scale.RangeText = param.DK.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    transX.DistanceText = datum.TranslationX.ToString(CultureInfo.InvariantCulture);
                    transY.DistanceText = datum.TranslationY.ToString(CultureInfo.InvariantCulture);
                    transZ.DistanceText = datum.TranslationZ.ToString(CultureInfo.InvariantCulture);
                    rotationX.AngleText = Radian.ToDegree(datum.RotationX.Value).ToString(CultureInfo.InvariantCulture);
                    rotationY.AngleText = Radian.ToDegree(datum.RotationY.Value).ToString(CultureInfo.InvariantCulture);
                    rotationZ.AngleText = Radian.ToDegree(datum.RotationZ.Value).ToString(CultureInfo.InvariantCulture);
                    scale.RangeText = datum.Scale.ToString(CultureInfo.InvariantCulture);
                }
            }

            // Named datums are read-only. Only an unnamed datum opens the fields for editing.
            SetDatumTransformationMethodValuesEnable(String.IsNullOrWhiteSpace(datum.Name));
        }

        /// <summary>
        /// Locks or unlocks the EPSG, method, parameter and grid inputs together. The ellipsoid
        /// spinner is handled separately at the end of SetEllipsoid.
        /// </summary>
        void SetDatumTransformationMethodValuesEnable(bool enable)
        {
            globalDatumEpsgId.Enabled = enable;
            methodDatumTransform.Enabled = enable;
            transX.Enabled = enable;
            transY.Enabled = enable;
            transZ.Enabled = enable;
            rotationX.Enabled = enable;
            rotationY.Enabled = enable;
            rotationZ.Enabled = enable;
            scale.Enabled = enable;
            latFileName.Enabled = enable;
            lonFileName.Enabled = enable;
            heightFileName.Enabled = enable;
        }

        /// <summary>
        /// Rebuilds the geoid list with an empty first item. A current geoid that is not in the
        /// supported list is inserted at index 1 so that removing entry 0 does not drop it. After
        /// that the current geoid is selected, or the empty item if there is none.
        /// </summary>
        void InitConfigGeoid()
        {
            BaseCollectionMethods.CollectionViewClear(GeoidTypeItems, geoidAdatper);
            BaseCollectionMethods.CollectionViewAdd(GeoidTypeItems, geoidAdatper, String.Empty);

            // The list is reloaded from the service on each call, so a geoid inserted during an
            // earlier call does not pile up.
            geoidSupported = PlateauService.coordSysService.SupportedGeoids.ToList();
            // Entries are matched by file name, but the spinner selection below is by name.
            if (geoid != null && geoid.Name != CrsTypeConst.none && !geoidSupported.Exists(x => x.Filename.Equals(geoid.Filename)))
                geoidSupported.Insert(1, geoid);
            // The name of entry 0 is dropped, and its slot in the spinner is taken by the empty
            // item added above.
            var geoids = geoidSupported.Select(x => x.Name).ToList();
            if (geoids.Count > 0)
                geoids.RemoveAt(0);
            if (GeoidTypeItems.Count == 1)
                BaseCollectionMethods.CollectionViewAddRange(GeoidTypeItems, geoidAdatper, geoids);

            // The empty item is selected first. If the stored geoid's name is rejected by the
            // setter below, the spinner stays on that empty item.
            if (GeoidTypeItems.Count > 0)
                SelectedGeoidTypeItem = GeoidTypeItems[0];
            if (geoid != null && geoid.Name != CrsTypeConst.none)
                SelectedGeoidTypeItem = geoid.Name;
        }

        /// <summary>
        /// Same scheme as InitConfigGeoid, applied to shift grids.
        /// </summary>
        void InitConfigShiftGrid()
        {
            BaseCollectionMethods.CollectionViewClear(ShiftGridTypeItems, shiftGridAdatper);
            BaseCollectionMethods.CollectionViewAdd(ShiftGridTypeItems, shiftGridAdatper, String.Empty);

            shiftGridSupported = PlateauService.coordSysService.SupportedShiftGrids.ToList();
            // A shift grid with the same file name as a supported one is not inserted, even if its
            // name is different.
            if (shiftGrid != null && shiftGrid.Name != CrsTypeConst.none && !shiftGridSupported.Exists(x => x.Filename.Equals(shiftGrid.Filename)))
                shiftGridSupported.Insert(1, shiftGrid);
            var shifdGrids = shiftGridSupported.Select(x => x.Name).ToList();
            if (shifdGrids.Count > 0)
                shifdGrids.RemoveAt(0);
            if (ShiftGridTypeItems.Count == 1)
                BaseCollectionMethods.CollectionViewAddRange(ShiftGridTypeItems, shiftGridAdatper, shifdGrids);

            // The empty item is the fallback selection when the stored grid's name is not
            // accepted.
            if (ShiftGridTypeItems.Count > 0)
                SelectedShiftGridTypeItem = ShiftGridTypeItems[0];
            if (shiftGrid != null && shiftGrid.Name != CrsTypeConst.none)
                SelectedShiftGridTypeItem = shiftGrid.Name;
        }

        /// <summary>
        /// Subscribes every spinner, header and upload button to its handler. DestroyEvents removes
        /// most of these subscriptions again.
        /// </summary>
        protected override void InitViews()
        {
            datumType.ItemSelected += DatumType_ItemSelected;
            globalDatumEpsgId.ItemSelected += GlobalDatumEpsgId_ItemSelected;
            ellipsoidRow.OnCollapseExpand += ellipsoidRow_OnCollapseExpand;
            datumTransformRow.OnCollapseExpand += datumRow_OnCollapseExpand;
            geoidRow.OnCollapseExpand += geoidRow_OnCollapseExpand;
            shiftGridRow.OnCollapseExpand += ShiftGridRow_OnCollapseExpand;
            epsgIdRow.OnCollapseExpand += EpsgIdRow_OnCollapseExpand;
            ellipsoidType.ItemSelected += ellipsoidType_ItemSelected;
            methodDatumTransform.ItemSelected += transMethod_ItemSelected;
            geoidType.ItemSelected += geoidType_ItemSelected;
            shiftGridType.ItemSelected += ShiftGridType_ItemSelected;
            latFileName.ItemSelected += DatumGrid_ItemSelected;
            lonFileName.ItemSelected += DatumGrid_ItemSelected;
            heightFileName.ItemSelected += DatumGrid_ItemSelected;
            uploadGeoid.Click += UploadGeoid_Click;
            uploadShiftGrid.Click += UploadShiftGrid_Click;

            // Each header's collapse state is set. The collapse handlers hide their table when the
            // flag passed to them is true.
            ellipsoidRow.CollapseVisibility = true;
            datumTransformRow.CollapseVisibility = true;
            geoidRow.CollapseVisibility = true;
            shiftGridRow.CollapseVisibility = true;
            epsgIdRow.CollapseVisibility = true;
        }

        /// <summary>
        /// Reacts only when the new position differs from the spinner's Tag. InitConfigDatum sets
        /// the Tag to 1 on the datum and ellipsoid spinners, so a selection event at position 1 is
        /// ignored there. An empty name means a user-defined datum, so the stored datum is dropped
        /// and SetConfig builds a new one from the fields.
        /// </summary>
        void DatumType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The Tag is compared as an int. Only a position different from it is treated as a
            // real user choice.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
            {
                // Assigning through the setter rebuilds the EPSG list and runs SetDatum for the
                // chosen name.
                SelectedDatumTypeItem = DatumTypeItems[e.Position];
                if (String.IsNullOrWhiteSpace(SelectedDatumTypeItem))
                    datum = null;
            }
        }

        void GlobalDatumEpsgId_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The chosen code string is stored through the setter, which accepts it only if it is
            // in GlobalDatumEpsgIdItems.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                SelectedGlobalDatumEpsgIdItem = GlobalDatumEpsgIdItems[e.Position];
        }

        void ShiftGridRow_OnCollapseExpand(bool obj)
        {
            // True hides the shift grid table, and false shows it.
            shiftGridLayout.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void EpsgIdRow_OnCollapseExpand(bool obj)
        {
            epsgIdLayout.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void ShiftGridType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // This setter may start a download before it changes the stored selection.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                SelectedShiftGridTypeItem = ShiftGridTypeItems[e.Position];
        }

        /// <summary>
        /// A predefined grid whose file is not present is downloaded as soon as it is chosen. If
        /// the download fails, the spinner goes back to entry 0. Empty names, "None" and
        /// user-loaded grids are never downloaded.
        /// </summary>
        void DatumGrid_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
            {
                // The position indexes datumGridList for the file name and datumGridSupported for
                // its flag. This only works because the two lists received identical inserts in
                // InitFields.
                var grid = datumGridList[e.Position];
                // The comparison with "None" is exact and case-sensitive.
                if (!string.IsNullOrWhiteSpace(grid) && !grid.Equals("None") && !PlateauService.coordSysService.GeofileExists(grid) && datumGridSupported[e.Position].IsPredefined)
                {
                    var files = new List<string>();
                    files.Add(grid);

                    // No success action is passed because the spinner already shows the new file.
                    // Only a failure needs to move it back.
                    AtomMiscMethods.DownloadGeoFiles(Activity, files, null, () => { (sender as Spinner).SetSpinnerSelection(0); });
                }
            }
        }

        void geoidRow_OnCollapseExpand(bool obj)
        {
            // True hides the geoid table, and false shows it.
            geoidLayout.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void ellipsoidRow_OnCollapseExpand(bool obj)
        {
            ellipsoidLayout.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void datumRow_OnCollapseExpand(bool obj)
        {
            datumTransformLayout.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void ellipsoidType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The list holds display names. SetEllipsoid maps the chosen one back to a real name
            // before the lookup.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                SelectedEllipsoidTypeItem = EllipsoidTypeItems[e.Position];
        }

        void transMethod_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Selecting a method only changes which parameter rows are visible. The values typed
            // so far stay in the hidden fields.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                SelectedMethodItem = MethodItems[e.Position];
        }

        void geoidType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A predefined geoid whose file is not present is downloaded before it becomes the
            // selection.
            if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                SelectedGeoidTypeItem = GeoidTypeItems[e.Position];
        }

        void UploadGeoid_Click(object sender, EventArgs e)
        {
            // After a file is loaded, the list is rebuilt so the new entry exists, and only then
            // is it selected.
            AtomMiscMethods.LoadGeoFiles(context, (newName) =>
            {
                // The rebuild reads SupportedGeoids again. The loaded name can only be selected if
                // it now appears there, or if it is the stored geoid.
                InitConfigGeoid();
                SelectedGeoidTypeItem = newName;
            });
        }

        void UploadShiftGrid_Click(object sender, EventArgs e)
        {
            AtomMiscMethods.LoadGeoFiles(context, (newName) =>
            {
                // Same as the geoid upload: the list is rebuilt first, and then the loaded grid's
                // name is selected if the list holds it.
                InitConfigShiftGrid();
                SelectedShiftGridTypeItem = newName;
            });
        }

        /// <summary>
        /// The list starts with one empty entry. InitConfigDatum appends the datum names only while
        /// that single entry is the only one.
        /// </summary>
        public List<string> DatumTypeItems { get; set; } = new List<string>() { string.Empty };
        public string SelectedDatumTypeItem
        {
            get
            {
                return selectedDatumTypeItem;
            }

            // The value is stored only if it exists in the spinner. Changing the datum rebuilds
            // the EPSG list with an empty first item: an empty name (user-defined datum) gets the
            // full global list, and a named datum gets the database list. SetDatum then selects
            // the datum's own code when the datum is found.
            set
            {
                // When SetSpinnerSelection reports failure, nothing is stored and no dependent
                // list is rebuilt.
                if (datumType.SetSpinnerSelection(DatumTypeItems.GetConstIndex(value)))
                {
                    selectedDatumTypeItem = value;
                    // set globalDatumEpsgId spinner 
                    BaseCollectionMethods.CollectionViewClear(GlobalDatumEpsgIdItems, globalDatumEpsgIdAdatper);
                    BaseCollectionMethods.CollectionViewAdd(GlobalDatumEpsgIdItems, globalDatumEpsgIdAdatper, String.Empty);
                    // Only the exact empty string picks the global list. A null or whitespace
                    // value goes to the database list.
                    if (value == String.Empty)
                        BaseCollectionMethods.CollectionViewAddRange(GlobalDatumEpsgIdItems, globalDatumEpsgIdAdatper, PlateauService.coordSysService.GlobalDatumEPSGIDList.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToList());
                    else
                        BaseCollectionMethods.CollectionViewAddRange(GlobalDatumEpsgIdItems, globalDatumEpsgIdAdatper, PlateauService.coordSysService.DatabaseGlobalDatumEPSGIDList.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToList());
                    // The empty EPSG item is selected first. SetDatum then replaces it with the
                    // datum's code only when the name matches a supported datum.
                    SelectedGlobalDatumEpsgIdItem = GlobalDatumEpsgIdItems[0];

                    SetDatum();
                }
            }
        }

        /// <summary>
        /// For a known datum name, the stored datum is replaced and its EPSG code, ellipsoid and
        /// transformation are shown. Otherwise all fields are unlocked for a user-defined datum.
        /// </summary>
        void SetDatum()
        {
            // The supported datum is looked up by its exact name. A miss means the datum is
            // user-defined.
            var tmp = GetDatumType(SelectedDatumTypeItem);
            if (tmp != null)
            {
                datum = tmp;
                // If the datum's code is not in the database list that was just loaded, the setter
                // leaves the empty item selected.
                SelectedGlobalDatumEpsgIdItem = datum.GlobalDatumEPSG.ToString(CultureInfo.InvariantCulture);
                SelectedEllipsoidTypeItem = AtomTypeParseMethods.GetEllipsoidShowName(Resources, datum.Ellipsoid.Name);
                // The ellipsoid is selected before the transformation is shown, so the method list
                // has already been adjusted when the method is selected.
                SetDatumTransformationMethod();
            }
            else
                EnableEllipsoidAndTransformMethod();
        }

        /// <summary>
        /// Unlike SetDatumTransformationMethodValuesEnable, this also unlocks the ellipsoid
        /// spinner, which a user-defined datum is allowed to change.
        /// </summary>
        void EnableEllipsoidAndTransformMethod()
        {
            globalDatumEpsgId.Enabled = true;
            ellipsoidType.Enabled = true;
            methodDatumTransform.Enabled = true;
            transX.Enabled = true;
            transY.Enabled = true;
            transZ.Enabled = true;
            rotationX.Enabled = true;
            rotationY.Enabled = true;
            rotationZ.Enabled = true;
            scale.Enabled = true;
            latFileName.Enabled = true;
            lonFileName.Enabled = true;
            heightFileName.Enabled = true;
        }

        /// <summary>
        /// Returns the first supported datum whose name equals the argument exactly, or null if
        /// there is none.
        /// </summary>
        Datum GetDatumType(string datumType)
        {
            foreach (var item in datumSupported)
            {
                if (item.Name == datumType)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// The list starts empty and is filled only by the datum type setter, which always puts an
        /// empty item first.
        /// </summary>
        public List<string> GlobalDatumEpsgIdItems { get; set; } = new List<string>();
        public string SelectedGlobalDatumEpsgIdItem
        {
            get
            {
                return selectedGlobalDatumEpsgIdItem;
            }

            set
            {
                // Only a code that is in the current list is accepted. Otherwise the old code
                // stays.
                if (globalDatumEpsgId.SetSpinnerSelection(GlobalDatumEpsgIdItems.GetConstIndex(value)))
                    selectedGlobalDatumEpsgIdItem = value;
            }
        }

        public List<string> EllipsoidTypeItems { get; set; } = new List<string>() { string.Empty };
        public string SelectedEllipsoidTypeItem
        {
            get
            {
                return selectedEllipsoidTypeItem;
            }

            set
            {
                // SetEllipsoid runs only after an accepted change. It fills the axis fields and
                // can rebuild the method list.
                if (ellipsoidType.SetSpinnerSelection(EllipsoidTypeItems.GetConstIndex(value)))
                {
                    selectedEllipsoidTypeItem = value;
                    SetEllipsoid();
                }
            }
        }

        /// <summary>
        /// A known ellipsoid fills in read-only axis and flattening values. An unknown or empty
        /// name clears these fields and makes them editable.
        /// </summary>
        void SetEllipsoid()
        {
            // The display name is mapped back to a real name so that it can be compared with the
            // names in ellipsoidSupported.
            var ellipsoid = GetEllipsoidType(AtomTypeParseMethods.GetEllipsoidRealName(Resources, SelectedEllipsoidTypeItem));
            if (ellipsoid != null)
            {
                semiMajor.DistanceText = ellipsoid.SemiMajorA.ToString(CultureInfo.InvariantCulture);
                // Inverse flattening is shown with the locale separator. For example, 298.25
                // appears as "298,25" where the separator is a comma.
                flattening.Text = ellipsoid.InverseFlat.ToString(CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
                semiMajor.Enabled = false; flattening.Enabled = false;

                // The WGS 84 ellipsoid allows only the WGS 84 method. Any other ellipsoid restores
                // the three standard methods. The list is rebuilt only when it does not already
                // hold three items, so an existing method choice survives.
                if (SelectedEllipsoidTypeItem.Equals(Resources.GetString(Resource.String.datum_WGS_84)))
                {
                    BaseCollectionMethods.CollectionViewClear(MethodItems, methodAdapter);
                    BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.datum_WGS_84));
                    SelectedMethodItem = Resources.GetString(Resource.String.datum_WGS_84);
                }
                else if (MethodItems.Count != 3)
                {
                    // The three standard methods come back in the order InitFields uses, and the
                    // 3-parameter method becomes the selection again.
                    BaseCollectionMethods.CollectionViewClear(MethodItems, methodAdapter);
                    BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.datum_3params));
                    BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.datum_7params));
                    BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.multiple_regression));
                    SelectedMethodItem = Resources.GetString(Resource.String.datum_3params);
                }
            }
            else
            {
                // An empty or unknown ellipsoid leaves the axis fields blank for typing. SetConfig
                // then builds the ellipsoid from them.
                semiMajor.DistanceText = string.Empty;
                flattening.Text = string.Empty;
                semiMajor.Enabled = true; flattening.Enabled = true;
            }

            // The ellipsoid can be changed only when there is no datum or the datum is
            // user-defined.
            ellipsoidType.Enabled = datum == null || (datum != null && String.IsNullOrWhiteSpace(datum.Name));
        }

        /// <summary>
        /// Like GetDatumType, this matches real ellipsoid names exactly and returns the first hit
        /// or null.
        /// </summary>
        Ellipsoid GetEllipsoidType(string ellipsoidType)
        {
            foreach (var item in ellipsoidSupported)
            {
                if (item.Name == ellipsoidType)
                    return item;
            }
            return null;
        }


        /// <summary>
        /// The list starts empty. InitFields fills it with three methods, and SetEllipsoid may
        /// replace them with WGS 84 alone.
        /// </summary>
        public List<string> MethodItems { get; set; } = new List<string>();
        public string SelectedMethodItem
        {
            get
            {
                return selectedMethodItem;
            }

            // Only a value that exists in the method list is accepted. Each method shows only its
            // own inputs: translations for 3 parameters, translations plus rotations and scale for
            // 7, grid files for multiple regression, and nothing for WGS 84 or an unknown method.
            set
            {
                // Visibility is set on each field's parent, so the whole row, including its label,
                // disappears along with the input.
                if (methodDatumTransform.SetSpinnerSelection(MethodItems.GetConstIndex(value)))
                {
                    selectedMethodItem = value;
                    // The method is identified by comparing with the localized resource strings.
                    // These must match the texts put into MethodItems.
                    if (selectedMethodItem == Resources.GetString(Resource.String.datum_3params))
                    {
                        transX.Parent.Visibility = ViewStates.Visible;
                        transY.Parent.Visibility = ViewStates.Visible;
                        transZ.Parent.Visibility = ViewStates.Visible;
                        rotationX.Parent.Visibility = ViewStates.Gone;
                        rotationY.Parent.Visibility = ViewStates.Gone;
                        rotationZ.Parent.Visibility = ViewStates.Gone;
                        scale.Parent.Visibility = ViewStates.Gone;
                        latFileName.Parent.Visibility = ViewStates.Gone;
                        lonFileName.Parent.Visibility = ViewStates.Gone;
                        heightFileName.Parent.Visibility = ViewStates.Gone;
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.datum_7params))
                    {
                        transX.Parent.Visibility = ViewStates.Visible;
                        transY.Parent.Visibility = ViewStates.Visible;
                        transZ.Parent.Visibility = ViewStates.Visible;
                        rotationX.Parent.Visibility = ViewStates.Visible;
                        rotationY.Parent.Visibility = ViewStates.Visible;
                        rotationZ.Parent.Visibility = ViewStates.Visible;
                        scale.Parent.Visibility = ViewStates.Visible;
                        latFileName.Parent.Visibility = ViewStates.Gone;
                        lonFileName.Parent.Visibility = ViewStates.Gone;
                        heightFileName.Parent.Visibility = ViewStates.Gone;
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.multiple_regression))
                    {
                        transX.Parent.Visibility = ViewStates.Gone;
                        transY.Parent.Visibility = ViewStates.Gone;
                        transZ.Parent.Visibility = ViewStates.Gone;
                        rotationX.Parent.Visibility = ViewStates.Gone;
                        rotationY.Parent.Visibility = ViewStates.Gone;
                        rotationZ.Parent.Visibility = ViewStates.Gone;
                        scale.Parent.Visibility = ViewStates.Gone;
                        latFileName.Parent.Visibility = ViewStates.Visible;
                        lonFileName.Parent.Visibility = ViewStates.Visible;
                        heightFileName.Parent.Visibility = ViewStates.Visible;
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.datum_WGS_84))
                    {
                        transX.Parent.Visibility = ViewStates.Gone;
                        transY.Parent.Visibility = ViewStates.Gone;
                        transZ.Parent.Visibility = ViewStates.Gone;
                        rotationX.Parent.Visibility = ViewStates.Gone;
                        rotationY.Parent.Visibility = ViewStates.Gone;
                        rotationZ.Parent.Visibility = ViewStates.Gone;
                        scale.Parent.Visibility = ViewStates.Gone;
                        latFileName.Parent.Visibility = ViewStates.Gone;
                        lonFileName.Parent.Visibility = ViewStates.Gone;
                        heightFileName.Parent.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        transX.Parent.Visibility = ViewStates.Gone;
                        transY.Parent.Visibility = ViewStates.Gone;
                        transZ.Parent.Visibility = ViewStates.Gone;
                        rotationX.Parent.Visibility = ViewStates.Gone;
                        rotationY.Parent.Visibility = ViewStates.Gone;
                        rotationZ.Parent.Visibility = ViewStates.Gone;
                        scale.Parent.Visibility = ViewStates.Gone;
                        latFileName.Parent.Visibility = ViewStates.Gone;
                        lonFileName.Parent.Visibility = ViewStates.Gone;
                        heightFileName.Parent.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// After InitConfigShiftGrid runs, item 0 is always the empty string, which SetConfig reads
        /// as the entry named CrsTypeConst.none.
        /// </summary>
        public List<string> ShiftGridTypeItems { get; set; } = new List<string>();
        public string SelectedShiftGridTypeItem
        {
            get
            {
                return selectedShiftGridTypeItem;
            }

            // A predefined grid whose file is not present is downloaded first. The selection
            // changes only on success, and on failure the spinner returns to the previous choice.
            // That means this property can still hold the old value for a while after the setter
            // returns.
            set
            {
                // The grid is found by its name in shiftGridSupported. An empty or whitespace
                // value skips the lookup and is simply selected.
                ShiftGrid grid = null;
                if (!String.IsNullOrWhiteSpace(value))
                    grid = shiftGridSupported.Find(x => x.Name.Equals(value));

                // A download is started only when all three conditions hold: the grid is known,
                // its file is not present, and it is predefined.
                if (grid != null && !PlateauService.coordSysService.GeofileExists(grid.Filename) && grid.IsPredefined)
                {
                    Action SuccesfulAction = () =>
                    {
                        // On success, the spinner is moved to the new name and only then is it
                        // stored.
                        if (shiftGridType.SetSpinnerSelection(ShiftGridTypeItems.GetConstIndex(value)))
                            selectedShiftGridTypeItem = value;
                    };
                    Action FailedAction = () =>
                    {
                        // On failure, the spinner moves back to the index of the value that was
                        // stored before.
                        shiftGridType.SetSpinnerSelection(ShiftGridTypeItems.GetConstIndex(selectedShiftGridTypeItem));
                        return;
                    };
                    var files = new List<string>();
                    files.Add(grid.Filename);

                    AtomMiscMethods.DownloadGeoFiles(Activity, files, SuccesfulAction, FailedAction);
                }
                else
                {
                    // The usual path: the value is stored only if the spinner accepts it.
                    if (shiftGridType.SetSpinnerSelection(ShiftGridTypeItems.GetConstIndex(value)))
                        selectedShiftGridTypeItem = value;
                }
            }
        }

        public List<string> GeoidTypeItems { get; set; } = new List<string>();
        public string SelectedGeoidTypeItem
        {
            get
            {
                return selectedGeoidTypeItem;
            }

            // Same download-before-select rule as SelectedShiftGridTypeItem.
            set
            {
                // This local variable hides the geoid field. Inside this setter, geoid means the
                // model that was looked up, not the one that is stored.
                GeoidModel geoid = null;
                if (!String.IsNullOrWhiteSpace(value))
                    geoid = geoidSupported.Find(x => x.Name.Equals(value));

                // The same three conditions as for shift grids decide whether the file is
                // downloaded first.
                if (geoid != null && !PlateauService.coordSysService.GeofileExists(geoid.Filename) && geoid.IsPredefined)
                {
                    Action SuccesfulAction = () =>
                    {
                        if (geoidType.SetSpinnerSelection(GeoidTypeItems.GetConstIndex(value)))
                            selectedGeoidTypeItem = value;
                    };
                    Action FailedAction = () =>
                    {
                        geoidType.SetSpinnerSelection(GeoidTypeItems.GetConstIndex(selectedGeoidTypeItem));
                        return;
                    };
                    var files = new List<string>();
                    files.Add(geoid.Filename);

                    AtomMiscMethods.DownloadGeoFiles(Activity, files, SuccesfulAction, FailedAction);
                }
                else
                {
                    if (geoidType.SetSpinnerSelection(GeoidTypeItems.GetConstIndex(value)))
                        selectedGeoidTypeItem = value;
                }
            }
        }

        /// <summary>
        /// Validates the fields and writes the result into datum, geoid and shiftGrid. It returns
        /// false if a required value is missing or anything throws, and shows an alert only when
        /// warning is true. OnDestroy calls it with false, so leaving the screen saves silently.
        /// </summary>
        public override bool SetConfig(bool warning)
        {
            try
            {
                // The views are null when the fragment is destroyed before FindViews ran, so there
                // is nothing to check and the call counts as success.
                if (semiMajor == null || flattening == null)
                    return true;
                // The axis fields are checked for every datum, including named ones, because
                // SetEllipsoid fills or clears them for each ellipsoid choice.
                if (semiMajor.DistanceText.IsNullWhiteSpaceOrNaN() || flattening.Text.IsNullWhiteSpaceOrNaN())
                {
                    if (warning)
                        BasePopupMethods.AlertOK(context, Resource.String.ellipsoid_valid);
                    return false;
                }
                // An empty datum name means a user-defined datum, built from the ellipsoid and
                // transformation fields. Any other name is looked up in datumSupported.
                if (String.IsNullOrWhiteSpace(SelectedDatumTypeItem))
                {
                    // DoubleParse reads the axis text. The flattening text needs its separator
                    // replaced first.
                    double semi = semiMajor.DistanceText.DoubleParse();
                    // The flattening box shows the locale decimal separator, so it is turned back
                    // into '.' before parsing. For example, "298,257" becomes "298.257".
                    double flat = flattening.Text.Replace(decimalSeparator, '.').DoubleParse();
                    Ellipsoid ellipsoid;
                    // With no ellipsoid name, the ellipsoid is built from the typed semi-major
                    // axis and inverse flattening.
                    if (String.IsNullOrWhiteSpace(SelectedEllipsoidTypeItem))
                        ellipsoid = new Ellipsoid(SelectedEllipsoidTypeItem, semi, flat, 0);
                    else
                    {
                        int i;
                        // If no supported ellipsoid matches, i ends at Count. The indexing below
                        // then throws, and the catch turns that into a false result.
                        for (i = 0; i < ellipsoidSupported.Count; i++)
                        {
                            // The spinner shows display names, so the name is mapped back to the
                            // real name before it is compared.
                            if (ellipsoidSupported[i].Name == AtomTypeParseMethods.GetEllipsoidRealName(Resources, SelectedEllipsoidTypeItem))
                                break;
                        }
                        ellipsoid = ellipsoidSupported[i];
                    }
                    // The backing field is compared here. It always holds a value the method
                    // spinner has accepted.
                    if (selectedMethodItem == Resources.GetString(Resource.String.datum_7params))
                    {
                        // All seven values are required. One blank or NaN field rejects the save.
                        if (transX.DistanceText.IsNullWhiteSpaceOrNaN() || transY.DistanceText.IsNullWhiteSpaceOrNaN() || transZ.DistanceText.IsNullWhiteSpaceOrNaN() ||
                            rotationX.AngleText.IsNullWhiteSpaceOrNaN() || rotationY.AngleText.IsNullWhiteSpaceOrNaN() || rotationZ.AngleText.IsNullWhiteSpaceOrNaN() || scale.RangeText.IsNullWhiteSpaceOrNaN())
                        {
                            if (warning)
                                BasePopupMethods.AlertOK(context, Resource.String.datum_param_7_valid);
                            return false;
                        }
                        Param7 param;
                        // The form holds the reverse-direction parameters, and the angles are
                        // typed in degrees. They are converted to radians, reversed and stored as
                        // FORWARD. SetDatumTransformationMethod reverses FORWARD values again for
                        // display, so a save and reload shows the same numbers.
                        PlateauService.calculateService.Reverse7Paras(new Param7(transX.DistanceText.DoubleParse(), transY.DistanceText.DoubleParse(), transZ.DistanceText.DoubleParse(), scale.RangeText.DoubleParse(), (Radian)new Angle(rotationX.AngleText.DoubleParse()), (Radian)new Angle(rotationY.AngleText.DoubleParse()), (Radian)new Angle(rotationZ.AngleText.DoubleParse())), out param);
                        // The new datum has no name, so the next time the form is filled it is
                        // treated as user-defined and its values are copied back into the fields.
                        datum = new Datum(String.Empty, ellipsoid, DatumTransformationDirections.FORWARD, param.DX, param.DY, param.DZ, param.EX, param.EY, param.EZ, param.DK);
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.datum_3params))
                    {
                        // Only the three translations are checked, because rotations and scale are
                        // not used by this method.
                        if (transX.DistanceText.IsNullWhiteSpaceOrNaN() || transY.DistanceText.IsNullWhiteSpaceOrNaN() || transZ.DistanceText.IsNullWhiteSpaceOrNaN())
                        {
                            if (warning)
                                BasePopupMethods.AlertOK(context, Resource.String.datum_param_3_valid);
                            return false;
                        }
                        Param3 param;
                        // Same round trip as the 7-parameter case: the typed shifts are reversed
                        // and stored as FORWARD.
                        PlateauService.calculateService.Reverse3Paras(new Param3(transX.DistanceText.DoubleParse(), transY.DistanceText.DoubleParse(), transZ.DistanceText.DoubleParse()), out param);
                        datum = new Datum(String.Empty, ellipsoid, DatumTransformationDirections.FORWARD, param.DX, param.DY, param.DZ);
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.multiple_regression))
                    {
                        // The spinner positions index datumGridList, which InitFields keeps in the
                        // same order as the grid spinners' adapters.
                        var latFile = datumGridList[latFileName.SelectedItemPosition];
                        var lonFile = datumGridList[lonFileName.SelectedItemPosition];
                        var heightFile = datumGridList[heightFileName.SelectedItemPosition];

                        // Latitude and longitude grids are required. The height grid may stay
                        // empty.
                        if (String.IsNullOrWhiteSpace(latFile) || String.IsNullOrWhiteSpace(lonFile))
                        {
                            if (warning)
                                BasePopupMethods.AlertOK(context, Resource.String.datum_grid_file_valid);
                            return false;
                        }
                        // The height file is passed even when it is empty, since only the latitude
                        // and longitude grids are required.
                        datum = new Datum(String.Empty, ellipsoid, latFile, lonFile, heightFile);
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.datum_WGS_84))
                    {
                        // With the WGS 84 method, the service's WGS 84 datum is used, and the
                        // ellipsoid built above goes unused.
                        datum = PlateauService.coordSysService.Wgs84Datum;
                    }
                    else
                        datum = Datum.None;

                }
                else
                {
                    // A named datum is taken from datumSupported by exact name. A name with no
                    // match makes the indexing throw, and the catch returns false.
                    int i;
                    for (i = 0; i < datumSupported.Count; i++)
                    {
                        if (datumSupported[i].Name == SelectedDatumTypeItem)
                            break;
                    }
                    datum = datumSupported[i];
                }

                // For geoids the first match wins. An empty selection maps to the entry named
                // CrsTypeConst.none, and no match leaves geoid null.
                int counter = 0;
                for (; counter < geoidSupported.Count; counter++)
                {
                    if (String.IsNullOrWhiteSpace(SelectedGeoidTypeItem) && geoidSupported[counter].Name == CrsTypeConst.none)
                        break;
                    else if (geoidSupported[counter].Name == SelectedGeoidTypeItem)
                        break;
                }
                if (counter >= geoidSupported.Count)
                    geoid = null;
                else
                    geoid = geoidSupported[counter];

                // shiftGrid is reset before the search so that a selection with no match ends up
                // null rather than keeping the previous grid.
                shiftGrid = null;
                counter = 0;

                // Unlike the geoid loop, this loop does not stop early, so the last matching entry
                // wins. No match leaves shiftGrid null.
                for (; counter < shiftGridSupported.Count; counter++)
                {
                    if (String.IsNullOrWhiteSpace(SelectedShiftGridTypeItem) && shiftGridSupported[counter].Name == CrsTypeConst.none)
                        shiftGrid = shiftGridSupported[counter];
                    else if (shiftGridSupported[counter].Name == SelectedShiftGridTypeItem)
                        shiftGrid = shiftGridSupported[counter];
                }
                // An empty EPSG selection is stored as 0.
                datum.GlobalDatumEPSG = String.IsNullOrWhiteSpace(SelectedGlobalDatumEpsgIdItem) ? 0 : SelectedGlobalDatumEpsgIdItem.IntParse();

                // Each branch above assigns datum, so this is true unless the datum that was
                // assigned is itself null.
                return datum != null;
            }
            catch (Exception ex)
            {
                // Every failure is logged and reported as false, and no alert is shown, whatever
                // the value of warning.
                this.Logger().Error(ex.ToString());
                return false;
            }
        }
    }
}

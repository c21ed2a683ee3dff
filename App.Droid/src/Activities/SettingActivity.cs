/*
 * Shows the stored system settings (units, decimal places, GNSS tolerances and a few miscellaneous
 * switches), lets the user edit them, and writes them back when the accept action is pressed.
 * FindViews creates the spinners and adapters and hides rows by instrument type, InitFields fills
 * the label lists, InitConfig reads the stored SystemSettingPoco and pushes each value into its
 * Selected* property, and InitViews attaches the handlers. Each Selected* setter moves its spinner
 * through SetSpinnerSelection and keeps the value only when that call returns true, and the
 * ItemSelected handlers send user choices back through the same setters. Accept checks the
 * tolerance fields, copies every Selected* value and check box into settingPoco, saves it and, on
 * success, hands it to the shared Setting and UnitDecimal state before closing. DestroyEvents and
 * DestroyObjects remove the handlers and release adapters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using global::Utils.Pcl.Methods;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// Activity for system settings interaction.
    /// </summary>
    [Activity(Label = "SettingActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class SettingActivity : AtomBaseActivity
    {

        /// <summary>
        /// Sets the content view.
        /// </summary>
        protected override void SetContentView()
        {
            // Inflates the settings layout, whose view ids FindViews later looks up through
            // viewList.
            SetContentView(Resource.Layout.settings);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // The accept action is only wired when the activity has an action bar. Accept is
            // private and referenced nowhere else, so without an action bar this screen has no way
            // to save.
            if (ActionBar != null)
            {
                // A single action that binds the accept button id in the action bar layout to
                // Accept, which validates, saves and closes.
                actions = new List<CustomViewAction>() { 
                    new CustomViewAction(Resource.Id.action_accept, Accept),
                };
                // Installs the accept-only layout as the action bar's custom view with the action
                // above. The returned views are kept in the inherited actionViewList.
                actionViewList = this.setActionBarCustomView(ActionBar, Resource.Layout.actionbar_accept_only, actions);
            }
            // FindViews reads instrumentType to decide which rows to show: the camera row only for
            // LS, and the tolerance section hidden for OPTICAL. It must therefore hold the current
            // instrument type before FindViews runs.
            instrumentType = PlateauService.utilService.GetInstrumentType();
            base.Initialize();
        }

        /// <summary>
        /// Called when [resume].
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // Refreshes the title on every resume, passing the active job along with the localized
            // settings title, so the header reflects the job that is current when the screen comes
            // back.
            if (ActionBar != null)
                ActionBar.SetTitle(Resources.GetString(Resource.String.nav_settings), PlateauService.jobService.ActiveJob);
        }

        /// <summary>
        /// Destroys the events.
        /// </summary>
        protected override void DestroyEvents()
        {
            // Removes each handler InitViews attaches, one for one (17 in all). Every removal is
            // null-guarded, so this can run even when some views were never found.
            if (unitRow != null)
                unitRow.OnCollapseExpand -= UnitRow_OnCollapseExpand;

            if (decimalRow != null)
                decimalRow.OnCollapseExpand -= DecimalRow_OnCollapseExpand;

            if (toleranceRow != null)
                toleranceRow.OnCollapseExpand -= ToleranceRow_OnCollapseExpand;

            if (unitDistance != null)
                unitDistance.ItemSelected -= unitDistance_ItemSelected;

            if (miscRow != null)
                miscRow.OnCollapseExpand -= MiscRow_OnCollapseExpand;

            if (unitArea != null)
                unitArea.ItemSelected -= unitArea_ItemSelected;

            if (unitAngle != null)
                unitAngle.ItemSelected -= unitAngle_ItemSelected;

            if (unitTemperature != null)
                unitTemperature.ItemSelected -= UnitTemperature_ItemSelected;

            if (unitPressure != null)
                unitPressure.ItemSelected -= UnitPressure_ItemSelected;

            if (decimalDistance != null)
                decimalDistance.ItemSelected -= decimalDistance_ItemSelected;

            if (decimalArea != null)
                decimalArea.ItemSelected -= decimalArea_ItemSelected;

            if (decimalAngle != null)
                decimalAngle.ItemSelected -= decimalAngle_ItemSelected;

            if (decimalTemperature != null)
                decimalTemperature.ItemSelected -= decimalTemperature_ItemSelected;

            if (decimalPressure != null)
                decimalPressure.ItemSelected -= decimalPressure_ItemSelected;

            if (filterInstrumentNameRow != null)
                filterInstrumentNameRow.Click -= FilterInstrumentNameRow_Click;

            if (cameraRow != null)
                cameraRow.Click -= CameraRow_Click;

            if (dataOrder != null)
                dataOrder.ItemSelected -= DataOrder_ItemSelected;
        }

        /// <summary>
        /// Destroys the objects.
        /// </summary>
        protected override void DestroyObjects()
        {
            // Calls DisposeAdapter without null checks, so it depends on FindViews having created
            // each adapter named here. decimalAdapter is released once even though four decimal
            // spinners share it.
            unitDistanceAdapter.DisposeAdapter();
            unitAreaAdapter.DisposeAdapter();
            unitAngleAdapter.DisposeAdapter();
            unitTemperatureAdapter.DisposeAdapter();
            unitPressureAdapter.DisposeAdapter();
            decimalAdapter.DisposeAdapter();
        }

        #region UI interface elements
        /// <summary>
        /// Each section pairs a RowCollapseExpand header with the TableLayout it shows or hides.
        /// Each unit spinner has its own string adapter, while the decimal spinners share integer
        /// adapters.
        /// </summary>
        RowCollapseExpand unitRow;
        TableLayout unitTable;
        Spinner unitDistance;
        ArrayAdapter<string> unitDistanceAdapter;
        Spinner unitArea;
        ArrayAdapter<string> unitAreaAdapter;
        Spinner unitAngle;
        ArrayAdapter<string> unitAngleAdapter;
        Spinner unitTemperature;
        ArrayAdapter<string> unitTemperatureAdapter;
        Spinner unitPressure;
        ArrayAdapter<string> unitPressureAdapter;
        RowCollapseExpand decimalRow;
        TableLayout decimalTable;
        Spinner decimalDistance;
        Spinner decimalArea;
        Spinner decimalAngle;
        Spinner decimalTemperature;
        Spinner decimalPressure;
        /// <summary>
        /// A single adapter over DecimalItems (0–4), shared by the distance, area, temperature and
        /// pressure decimal spinners. The angle spinner uses decimalAngleAdapter, which covers
        /// 0–10.
        /// </summary>
        ArrayAdapter<int> decimalAdapter;
        ArrayAdapter<int> decimalAngleAdapter;
        RowCollapseExpand toleranceRow;
        TableLayout toleranceTable;
        /// <summary>
        /// Only the horizontal, vertical and PDOP fields are loaded and saved. The angle and slope
        /// distance fields are looked up and hidden in FindViews and not used anywhere else.
        /// </summary>
        Base.Droid.CustomViews.DistanceEditText toleranceHP;
        Base.Droid.CustomViews.DistanceEditText toleranceVP;
        Base.Droid.CustomViews.RangeEditText tolerancePdop;
        Base.Droid.CustomViews.AngleEditText toleranceHorizontalAngle;
        Base.Droid.CustomViews.AngleEditText toleranceVerticalAngle;
        Base.Droid.CustomViews.DistanceEditText toleranceSlopDistance;
        RowCollapseExpand miscRow;
        TableLayout miscTable;
        /// <summary>
        /// Clicking either whole row toggles its check box, so the row, not just the box, is the
        /// touch target.
        /// </summary>
        TableRow filterInstrumentNameRow;
        CheckBox filterInstrumentNameCheck;
        TableRow cameraRow;
        CheckBox cameraCheck;
        TableRow dataOrderRow;
        Spinner dataOrder;
        ArrayAdapter<string> dataOrderAdapter;
        #endregion

        #region fields
        /// <summary>
        /// The settings object that InitConfig reads and Accept fills and saves. It becomes null
        /// when the service's Open returns null, and Accept then shows an error instead of saving.
        /// </summary>
        SystemSettingPoco settingPoco;
        /// <summary>
        /// Set in Initialize and read in FindViews to choose which rows are visible.
        /// </summary>
        PositionInstrumentType instrumentType;
        #endregion

        /// <summary>
        /// Finds the views.
        /// </summary>
        protected override void FindViews()
        {
            // Each section header gets its localized heading text right after lookup.
            unitRow = viewList.FindViewById<RowCollapseExpand>(this, Resource.Id.unit_collapse_expand);
            unitRow.Text = Resources.GetString(Resource.String.settings_row_1_heading);
            unitTable = viewList.FindViewById<TableLayout>(this, Resource.Id.unit_tableLayout);
            unitDistance = viewList.FindViewById<Spinner>(this, Resource.Id.unit_distance);
            // Each unit adapter is built over the matching item list, whose labels InitFields
            // fills. A spinner position is therefore also an index into that list, which is what
            // the ItemSelected handlers rely on.
            unitDistanceAdapter = new ArrayAdapter<string>(this, Resource.Layout.row_spinner, DistanceItems);
            unitDistanceAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            unitDistance.Adapter = unitDistanceAdapter;
            unitArea = viewList.FindViewById<Spinner>(this, Resource.Id.unit_area);
            unitAreaAdapter = new ArrayAdapter<string>(this, Resource.Layout.row_spinner, AreaItems);
            unitAreaAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            unitArea.Adapter = unitAreaAdapter;
            unitAngle = viewList.FindViewById<Spinner>(this, Resource.Id.unit_angle);
            unitAngleAdapter = new ArrayAdapter<string>(this, Resource.Layout.row_spinner, AngleItems);
            unitAngleAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            unitAngle.Adapter = unitAngleAdapter;
            unitTemperature = viewList.FindViewById<Spinner>(this, Resource.Id.sp_temperature);
            unitTemperatureAdapter = new ArrayAdapter<string>(this, Resource.Layout.row_spinner, TemperatureItems);
            unitTemperatureAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            unitTemperature.Adapter = unitTemperatureAdapter;
            unitPressure = viewList.FindViewById<Spinner>(this, Resource.Id.sp_pressure);
            unitPressureAdapter = new ArrayAdapter<string>(this, Resource.Layout.row_spinner, PressureItems);
            unitPressureAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            unitPressure.Adapter = unitPressureAdapter;

            // The decimal section uses five spinners but only two adapters, created below.
            decimalRow = viewList.FindViewById<RowCollapseExpand>(this, Resource.Id.decimal_collapse_expand);
            decimalRow.Text = Resources.GetString(Resource.String.settings_row_2_heading);
            decimalTable = viewList.FindViewById<TableLayout>(this, Resource.Id.decimal_tableLayout);
            decimalDistance = viewList.FindViewById<Spinner>(this, Resource.Id.decimal_distance);
            decimalArea = viewList.FindViewById<Spinner>(this, Resource.Id.decimal_area);
            decimalAngle = viewList.FindViewById<Spinner>(this, Resource.Id.decimal_angle);
            decimalTemperature = viewList.FindViewById<Spinner>(this, Resource.Id.sp_temperature_2);
            decimalPressure = viewList.FindViewById<Spinner>(this, Resource.Id.sp_pressure_2);
            // DecimalItems builds a new 0–4 list on every read, so the list this adapter gets is
            // not the one later reads return. Each read yields the same values in the same order,
            // so positions still match.
            decimalAdapter = new ArrayAdapter<int>(this, Resource.Layout.row_spinner, DecimalItems);
            decimalAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            decimalDistance.Adapter = decimalAdapter;
            decimalArea.Adapter = decimalAdapter;
            decimalTemperature.Adapter = decimalAdapter;
            decimalPressure.Adapter = decimalAdapter;
            // Angle decimals get a separate adapter because they allow 0–10 places rather than
            // 0–4.
            decimalAngleAdapter = new ArrayAdapter<int>(this, Resource.Layout.row_spinner, DecimalAngleItems);
            decimalAngleAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            decimalAngle.Adapter = decimalAngleAdapter;

            toleranceRow = viewList.FindViewById<RowCollapseExpand>(this, Resource.Id.tolerance_collapse_expand);
            toleranceRow.Text = Resources.GetString(Resource.String.settings_row_3_heading);
            toleranceTable = viewList.FindViewById<TableLayout>(this, Resource.Id.tolerance_tableLayout);
            toleranceHP = viewList.FindViewById<Base.Droid.CustomViews.DistanceEditText>(this, Resource.Id.tolerance_HP);
            toleranceVP = viewList.FindViewById<Base.Droid.CustomViews.DistanceEditText>(this, Resource.Id.tolerance_VP);
            tolerancePdop = viewList.FindViewById<Base.Droid.CustomViews.RangeEditText>(this, Resource.Id.tolerance_Pdop);
            toleranceHorizontalAngle = viewList.FindViewById<Base.Droid.CustomViews.AngleEditText>(this, Resource.Id.tolerance_horizentalAngle);
            toleranceVerticalAngle = viewList.FindViewById<Base.Droid.CustomViews.AngleEditText>(this, Resource.Id.tolerance_verticalAngle);
            // Right after lookup, the horizontal angle, vertical angle and slope distance rows are
            // hidden for every instrument type. Nothing in this class shows them again.
            toleranceSlopDistance = viewList.FindViewById<Base.Droid.CustomViews.DistanceEditText>(this, Resource.Id.tolerance_slopeDistance);
            ((View)toleranceHorizontalAngle.Parent).Visibility = ViewStates.Gone;
            ((View)toleranceVerticalAngle.Parent).Visibility = ViewStates.Gone;
            ((View)toleranceSlopDistance.Parent).Visibility = ViewStates.Gone;

            miscRow = viewList.FindViewById<RowCollapseExpand>(this, Resource.Id.misc_collapse_expand);
            miscRow.Text = Resources.GetString(Resource.String.sys_preference_miscellaneous);
            miscTable = viewList.FindViewById<TableLayout>(this, Resource.Id.misc_tableLayout);
            filterInstrumentNameRow = viewList.FindViewById<TableRow>(this, Resource.Id.misc_instrumentName_row);
            filterInstrumentNameCheck = viewList.FindViewById<CheckBox>(this, Resource.Id.misc_instrumentName_check);
            // Starts checked. InitConfig replaces this with the stored value when the
            // Miscellaneous section is present.
            filterInstrumentNameCheck.Checked = true;
            // For the Spectra_I, I75_GX and C_Series instrument series the filter row is hidden.
            // Its check box is still loaded and saved.
            if (PlateauService.instrumentService.CurrentInstrumentSerie == Services.Pcl.Utils.InstrumentSeries.Spectra_I ||
                PlateauService.instrumentService.CurrentInstrumentSerie == Services.Pcl.Utils.InstrumentSeries.I75_GX ||
                PlateauService.instrumentService.CurrentInstrumentSerie == Services.Pcl.Utils.InstrumentSeries.C_Series)
            {
                filterInstrumentNameRow.Visibility = ViewStates.Gone;
            }
            cameraRow = viewList.FindViewById<TableRow>(this, Resource.Id.misc_camera_row);
            cameraCheck = viewList.FindViewById<CheckBox>(this, Resource.Id.misc_camera_check);
            // Also starts checked until InitConfig reads the stored UseCamera value.
            cameraCheck.Checked = true;
            // The camera row appears only for LS instruments. For other types it is gone, but
            // Accept still saves cameraCheck.
            cameraRow.Visibility = instrumentType == PositionInstrumentType.LS ? ViewStates.Visible : ViewStates.Gone;
            dataOrderRow = viewList.FindViewById<TableRow>(this, Resource.Id.misc_dataOrder_row);
            dataOrder = viewList.FindViewById<Spinner>(this, Resource.Id.misc_dataOrder);
            // The data order labels come from InitFields in a fixed order: descending at position
            // 0, ascending at position 1.
            dataOrderAdapter = new ArrayAdapter<string>(this, Resource.Layout.row_spinner, DataOrderItems);
            dataOrderAdapter.SetDropDownViewResource(Resource.Layout.row_spinner_dropdown);
            dataOrder.Adapter = dataOrderAdapter;

            // Optical instruments hide the whole GNSS tolerance section, and the other instrument
            // types hide the temperature and pressure rows. The hidden values are still loaded and saved.
            if (instrumentType == PositionInstrumentType.OPTICAL)
            {
                ((View)toleranceHP.Parent).Visibility = ViewStates.Gone;
                ((View)toleranceVP.Parent).Visibility = ViewStates.Gone;
                ((View)tolerancePdop.Parent).Visibility = ViewStates.Gone;
                toleranceRow.Visibility = ViewStates.Gone;
            }
            else
            {
                ((View)unitTemperature.Parent).Visibility = ViewStates.Gone;
                ((View)unitPressure.Parent).Visibility = ViewStates.Gone;
                ((View)decimalTemperature.Parent).Visibility = ViewStates.Gone;
                ((View)decimalPressure.Parent).Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Inits the fields.
        /// </summary>
        protected override void InitFields()
        {
            // Starts from a new settings object. InitConfig assigns the stored one over it, or
            // null when Open returns null.
            settingPoco = new SystemSettingPoco();
            // Each list is emptied with CollectionViewClear, with its adapter passed along, before
            // its labels are added. The add order fixes each option's spinner position; for
            // distance, meters is 0, U.S. feet is 1 and international feet is 2.
            DistanceItems.CollectionViewClear(unitDistanceAdapter);
            DistanceItems.CollectionViewAdd(unitDistanceAdapter, Resources.GetString(Resource.String.settings_unit_meters));
            DistanceItems.CollectionViewAdd(unitDistanceAdapter, Resources.GetString(Resource.String.settings_unit_feet_U_S_));
            DistanceItems.CollectionViewAdd(unitDistanceAdapter, Resources.GetString(Resource.String.settings_unit_feet_intl_));
            AreaItems.CollectionViewClear(unitAreaAdapter);
            AreaItems.CollectionViewAdd(unitAreaAdapter, Resources.GetString(Resource.String.settings_unit_square_meters));
            AreaItems.CollectionViewAdd(unitAreaAdapter, Resources.GetString(Resource.String.settings_unit_square_feet));
            AreaItems.CollectionViewAdd(unitAreaAdapter, Resources.GetString(Resource.String.settings_unit_us_acres));
            AreaItems.CollectionViewAdd(unitAreaAdapter, Resources.GetString(Resource.String.settings_unit_intl_acres));
            AreaItems.CollectionViewAdd(unitAreaAdapter, Resources.GetString(Resource.String.settings_unit_hectares));
            // Angle positions follow this order: degrees-minutes-seconds 0, decimal degrees 1,
            // gons/mils 2, gons 3.
            AngleItems.CollectionViewClear(unitAngleAdapter);
            AngleItems.CollectionViewAdd(unitAngleAdapter, Resources.GetString(Resource.String.settings_unit_degrees_minutes_seconds));
            AngleItems.CollectionViewAdd(unitAngleAdapter, Resources.GetString(Resource.String.settings_unit_decimal_degrees));
            AngleItems.CollectionViewAdd(unitAngleAdapter, Resources.GetString(Resource.String.settings_unit_gons_mils));
            AngleItems.CollectionViewAdd(unitAngleAdapter, Resources.GetString(Resource.String.settings_unit_gons));
            TemperatureItems.CollectionViewClear(unitTemperatureAdapter);
            TemperatureItems.CollectionViewAdd(unitTemperatureAdapter, Resources.GetString(Resource.String.settings_unit_celsius));
            TemperatureItems.CollectionViewAdd(unitTemperatureAdapter, Resources.GetString(Resource.String.settings_unit_fahrenheit));
            // Pressure positions follow this order: inch Hg 0, mm Hg 1, hPa 2, mbar 3.
            PressureItems.CollectionViewClear(unitPressureAdapter);
            PressureItems.CollectionViewAdd(unitPressureAdapter, Resources.GetString(Resource.String.settings_unit_inch_hg));
            PressureItems.CollectionViewAdd(unitPressureAdapter, Resources.GetString(Resource.String.settings_unit_mm_hg));
            PressureItems.CollectionViewAdd(unitPressureAdapter, Resources.GetString(Resource.String.settings_unit_hpa));
            PressureItems.CollectionViewAdd(unitPressureAdapter, Resources.GetString(Resource.String.settings_unit_mbar));
            DataOrderItems.CollectionViewClear(dataOrderAdapter);
            DataOrderItems.CollectionViewAdd(dataOrderAdapter, Resources.GetString(Resource.String.misc_data_time_desend));
            DataOrderItems.CollectionViewAdd(dataOrderAdapter, Resources.GetString(Resource.String.misc_data_time_ascend));
        }

        /// <summary>
        /// Loads the config.
        /// </summary>
        protected override void InitConfig()
        {
            // If Open itself throws, settingPoco keeps its previous value. A failure later in this
            // block leaves the controls partly filled. Either way a system error is shown and the
            // exception is logged.
            try
            {
                // A null result is handled in the else branch below. Each section inside is
                // checked separately, so a stored object missing one section still fills the
                // others.
                settingPoco = PlateauService.systemSettingService.Open();
                if (settingPoco != null)
                {
                    //unit
                    if (settingPoco.Unit != null)
                    {
                        // Stored enum values are turned into the same localized labels InitFields
                        // puts in the item lists, so the setters can find their positions. Accept
                        // reverses this with the matching Get...Type call.
                        SelectedDistanceItem = Resources.GetLengthString(settingPoco.Unit.Length);
                        SelectedAreaItem = Resources.GetAreaString(settingPoco.Unit.Area);
                        SelectedAngleItem = Resources.GetAngleString(settingPoco.Unit.Angle);
                        SelectedTemperatureItem = Resources.GetTemperatureString(settingPoco.Unit.Temperature);
                        SelectedPressureItem = Resources.GetPressureString(settingPoco.Unit.Pressure);
                    }

                    //数值精度
                    if (settingPoco.DecimalCount != null)
                    {
                        // Decimal counts are matched by value against 0–4 (0–10 for angle). A
                        // stored distance count of 3 selects position 3. If a setter reports
                        // failure, its field keeps the default.
                        SelectedDecimalDistance = settingPoco.DecimalCount.Distance;
                        SelectedDecimalArea = settingPoco.DecimalCount.Area;
                        SelectedDecimalAngle = settingPoco.DecimalCount.Angle;
                        SelectedDecimalTemperature = settingPoco.DecimalCount.Temperature;
                        SelectedDecimalPressure = settingPoco.DecimalCount.Pressure;
                    }

                    //容差
                    if (settingPoco.Precision != null)
                    {
                        // Invariant culture keeps '.' as the decimal separator on every device
                        // locale, so 0.02 is shown as 0.02 and never as 0,02.
                        toleranceHP.DistanceText = settingPoco.Precision.HPrecision.ToString(CultureInfo.InvariantCulture);
                        toleranceVP.DistanceText = settingPoco.Precision.VPrecision.ToString(CultureInfo.InvariantCulture);
                        // PDOP is shown with exactly one decimal place, so a stored 4 appears as
                        // 4.0 and 6.5 stays 6.5.
                        tolerancePdop.RangeText = settingPoco.Precision.PDOP.ToString("F1", CultureInfo.InvariantCulture);
                    }

                    //杂项
                    if (settingPoco.Miscellaneous != null)
                    {
                        // Applied directly to the check boxes, because these two settings have no
                        // Selected* property.
                        filterInstrumentNameCheck.Checked = settingPoco.Miscellaneous.FilterInstrumentName;
                        // The stored bool becomes one of the two data order labels. Accept turns
                        // it back into a bool by comparing the selected label with the descending
                        // label.
                        SelectedDataOrderItem = settingPoco.Miscellaneous.DataOrderDesending ? Resources.GetDataOrderString(DataOrder.TimeDescending) : Resources.GetDataOrderString(DataOrder.TimeAscending);
                        cameraCheck.Checked = settingPoco.Miscellaneous.UseCamera;
                    }
                }
                else
                {
                    // Open returned null. An error alert is shown and no control is filled, so the
                    // screen keeps the defaults from FindViews and the field initializers, and
                    // Accept will refuse to save.
                    this.AlertOK(Resource.String.popup_alert_title_error);
                }
            }
            catch (Exception ex)
            {
                this.AlertOK(Resource.String.message_system_error);
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Initializes the views.
        /// </summary>
        protected override void InitViews()
        {
            // Every subscription made here has a matching removal in DestroyEvents. Add any new
            // handler in both places.
            unitRow.OnCollapseExpand += UnitRow_OnCollapseExpand;
            decimalRow.OnCollapseExpand += DecimalRow_OnCollapseExpand;
            toleranceRow.OnCollapseExpand += ToleranceRow_OnCollapseExpand;
            miscRow.OnCollapseExpand += MiscRow_OnCollapseExpand;

            unitRow.CollapseVisibility = true;
            decimalRow.CollapseVisibility = true;
            toleranceRow.CollapseVisibility = true;
            miscRow.CollapseVisibility = true;

            // Spinner selections flow back through the Selected* setters, which call
            // SetSpinnerSelection on the same spinner again before storing the value.
            unitDistance.ItemSelected += unitDistance_ItemSelected;
            unitArea.ItemSelected += unitArea_ItemSelected;
            unitAngle.ItemSelected += unitAngle_ItemSelected;
            unitTemperature.ItemSelected += UnitTemperature_ItemSelected;
            unitPressure.ItemSelected += UnitPressure_ItemSelected;

            decimalDistance.ItemSelected += decimalDistance_ItemSelected;
            decimalArea.ItemSelected += decimalArea_ItemSelected;
            decimalAngle.ItemSelected += decimalAngle_ItemSelected;
            decimalTemperature.ItemSelected += decimalTemperature_ItemSelected;
            decimalPressure.ItemSelected += decimalPressure_ItemSelected;

            // The filter and camera rows react to clicks on the whole row. Their handlers flip the
            // matching check box.
            filterInstrumentNameRow.Click += FilterInstrumentNameRow_Click;
            dataOrder.ItemSelected += DataOrder_ItemSelected;
            cameraRow.Click += CameraRow_Click;
        }

        /// <summary>
        /// Receives the header's collapse state: true hides the unit table, false shows it. The
        /// decimal, tolerance and misc handlers below follow the same rule for their tables.
        /// </summary>
        void UnitRow_OnCollapseExpand(bool obj)
        {
            unitTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void DecimalRow_OnCollapseExpand(bool obj)
        {
            decimalTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void ToleranceRow_OnCollapseExpand(bool obj)
        {
            toleranceTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        void MiscRow_OnCollapseExpand(bool obj)
        {
            miscTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Takes the label at the selected position and routes it through SelectedDistanceItem. If
        /// the spinner's Tag is non-null and equals e.Position, the update is skipped; a null Tag
        /// or a different position lets it through. Any exception is logged and not rethrown.
        /// </summary>
        void unitDistance_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDistanceItem = DistanceItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same Tag guard. The position indexes AreaItems, so position 4 picks the
        /// hectares label.
        /// </summary>
        void unitArea_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedAreaItem = AreaItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same Tag guard over AngleItems, so position 1 picks the decimal degrees label.
        /// </summary>
        void unitAngle_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedAngleItem = AngleItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same Tag guard over TemperatureItems: position 0 is Celsius and 1 is
        /// Fahrenheit.
        /// </summary>
        void UnitTemperature_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedTemperatureItem = TemperatureItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same Tag guard over PressureItems, so position 2 picks the hPa label.
        /// </summary>
        void UnitPressure_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedPressureItem = PressureItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// DecimalItems maps a position straight to its value, so position 2 stores two decimal
        /// places.
        /// </summary>
        void decimalDistance_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDecimalDistance = DecimalItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Area shares decimalAdapter and DecimalItems with distance, so here too the position and
        /// the count are the same number.
        /// </summary>
        void decimalArea_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDecimalArea = DecimalItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Reads DecimalAngleItems (0–10) to match decimalAngleAdapter. Indexing DecimalItems
        /// instead would go out of range for any position above 4.
        /// </summary>
        void decimalAngle_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDecimalAngle = DecimalAngleItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same guard and 0–4 list as the other shared decimal spinners.
        /// </summary>
        void decimalTemperature_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDecimalTemperature = DecimalItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same guard and 0–4 list. The value is kept in memory and only persisted by
        /// Accept.
        /// </summary>
        void decimalPressure_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDecimalPressure = DecimalItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Flips the check box from anywhere on the row. The new state is persisted only when
        /// Accept runs.
        /// </summary>
        void FilterInstrumentNameRow_Click(object sender, EventArgs e)
        {
            try
            {
                filterInstrumentNameCheck.Checked = !filterInstrumentNameCheck.Checked;
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same toggle for the camera option, which is only visible for LS instruments.
        /// </summary>
        void CameraRow_Click(object sender, EventArgs e)
        {
            try
            {
                cameraCheck.Checked = !cameraCheck.Checked;
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same Tag guard over DataOrderItems: position 0 is descending and 1 is
        /// ascending.
        /// </summary>
        void DataOrder_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedDataOrderItem = DataOrderItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// These label lists back the unit spinners, and their order defines spinner positions.
        /// DistanceItems is the only one with a setter.
        /// </summary>
        List<string> distanceItems = new List<string>();
        public List<string> DistanceItems
        {
            get { return distanceItems; }
            set { distanceItems = value; }
        }

        /// <summary>
        /// The string backing fields start null and are assigned only when SetSpinnerSelection
        /// returns true. Otherwise the previous label is kept, and that is the one Accept saves.
        /// </summary>
        string selectedDistanceItem;
        public string SelectedDistanceItem
        {
            get { return selectedDistanceItem; }
            set
            {
                // GetConstIndex finds the label's position in DistanceItems, and the spinner is
                // moved there. Setting this property therefore also changes what the user sees.
                if (unitDistance.SetSpinnerSelection(DistanceItems.GetConstIndex(value)))
                    selectedDistanceItem = value;
            }
        }

        List<string> areaItems = new List<string>();
        public List<string> AreaItems
        {
            get { return areaItems; }
        }

        string selectedAreaItem;
        public string SelectedAreaItem
        {
            get { return selectedAreaItem; }
            set
            {
                if (unitArea.SetSpinnerSelection(AreaItems.GetConstIndex(value)))
                    selectedAreaItem = value;
            }
        }

        List<string> angleItems = new List<string>();
        public List<string> AngleItems
        {
            get { return angleItems; }
        }

        string selectedAngleItem;
        public string SelectedAngleItem
        {
            get { return selectedAngleItem; }
            set
            {
                if (unitAngle.SetSpinnerSelection(AngleItems.GetConstIndex(value)))
                    selectedAngleItem = value;
            }
        }

        List<string> temperatureItems = new List<string>();
        public List<string> TemperatureItems
        {
            get { return temperatureItems; }
        }

        string selectedTemperatureItem;
        public string SelectedTemperatureItem
        {
            get { return selectedTemperatureItem; }
            set
            {
                if (unitTemperature.SetSpinnerSelection(TemperatureItems.GetConstIndex(value)))
                    selectedTemperatureItem = value;
            }
        }

        List<string> pressureItems = new List<string>();
        public List<string> PressureItems
        {
            get { return pressureItems; }
        }

        string selectedPressureItem;
        public string SelectedPressureItem
        {
            get { return selectedPressureItem; }
            set
            {
                if (unitPressure.SetSpinnerSelection(PressureItems.GetConstIndex(value)))
                    selectedPressureItem = value;
            }
        }

        /// <summary>
        /// Built fresh on every read as the five integers 0 through 4, used for the distance, area,
        /// temperature and pressure decimals.
        /// </summary>
        public List<int> DecimalItems
        {
            get
            {
                List<int> items = new List<int>();

                for (int i = 0; i < 5; i++)
                {
                    items.Add(i);
                }
                return items;
            }
        }

        /// <summary>
        /// Also built fresh on every read, as the eleven integers 0 through 10, used only for angle
        /// decimals.
        /// </summary>
        public List<int> DecimalAngleItems
        {
            get
            {
                List<int> items = new List<int>();

                for (int i = 0; i < 11; i++)
                {
                    items.Add(i);
                }
                return items;
            }
        }

        /// <summary>
        /// These defaults apply until InitConfig or a selection succeeds: 3 for distance and area,
        /// 6 for angle, 2 for temperature and pressure. Because the lists start at 0, each default
        /// value equals its spinner position.
        /// </summary>
        int selectedDecimalDistance = 3;
        public int SelectedDecimalDistance
        {
            get { return selectedDecimalDistance; }
            set
            {
                if (decimalDistance.SetSpinnerSelection(DecimalItems.GetConstIndex(value)))
                    selectedDecimalDistance = value;
            }
        }

        int selectedDecimalArea = 3;
        public int SelectedDecimalArea
        {
            get { return selectedDecimalArea; }
            set
            {
                if (decimalArea.SetSpinnerSelection(DecimalItems.GetConstIndex(value)))
                    selectedDecimalArea = value;
            }
        }

        int selectedDecimalAngle = 6;
        public int SelectedDecimalAngle
        {
            get { return selectedDecimalAngle; }
            set
            {
                if (decimalAngle.SetSpinnerSelection(DecimalAngleItems.GetConstIndex(value)))
                    selectedDecimalAngle = value;
            }
        }

        int selectedDecimalTemperature = 2;
        public int SelectedDecimalTemperature
        {
            get { return selectedDecimalTemperature; }
            set
            {
                if (decimalTemperature.SetSpinnerSelection(DecimalItems.GetConstIndex(value)))
                    selectedDecimalTemperature = value;
            }
        }

        int selectedDecimalPressure = 2;
        public int SelectedDecimalPressure
        {
            get { return selectedDecimalPressure; }
            set
            {
                if (decimalPressure.SetSpinnerSelection(DecimalItems.GetConstIndex(value)))
                    selectedDecimalPressure = value;
            }
        }

        /// <summary>
        /// Holds the two data order labels. Accept decides the saved direction by comparing the
        /// chosen label with the descending one.
        /// </summary>
        List<string> dataOrderItems = new List<string>();
        public List<string> DataOrderItems
        {
            get { return dataOrderItems; }
        }

        string selectedDataOrderItem;
        public string SelectedDataOrderItem
        {
            get { return selectedDataOrderItem; }
            set
            {
                if (dataOrder.SetSpinnerSelection(DataOrderItems.GetConstIndex(value)))
                    selectedDataOrderItem = value;
            }
        }

        /// <summary>
        /// Accepts the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void Accept(object sender, EventArgs e)
        {
            // Any exception during validation, mapping or saving shows a save-process error and is
            // logged. The activity then stays open.
            try
            {
                // settingPoco is null when Open returned null in InitConfig. In that case nothing
                // is copied or saved.
                if (settingPoco != null)
                {

                    // All three tolerance texts must hold a number before anything is copied. A
                    // single empty, whitespace or NaN field cancels the whole save with an alert.
                    if (toleranceHP.DistanceText.IsNullWhiteSpaceOrNaN() ||
                    toleranceVP.DistanceText.IsNullWhiteSpaceOrNaN() ||
                    tolerancePdop.RangeText.IsNullWhiteSpaceOrNaN())
                    {
                        this.AlertOK(Resource.String.settings_message_error);
                        return;
                    }

                    // Each section is created on demand when the stored object lacked it, so even
                    // a partly filled settings object gets every section written.
                    if (settingPoco.Unit == null)
                        settingPoco.Unit = new global::Utils.Pcl.Unit();

                    // Selected labels are mapped back to enum values with the inverses of the
                    // Get...String calls used in InitConfig.
                    settingPoco.Unit.Length = Resources.GetLengthType(SelectedDistanceItem);
                    settingPoco.Unit.Angle = Resources.GetAngleType(SelectedAngleItem);
                    settingPoco.Unit.Area = Resources.GetAreaType(SelectedAreaItem);
                    settingPoco.Unit.Temperature = Resources.GetTemperatureType(SelectedTemperatureItem);
                    settingPoco.Unit.Pressure = Resources.GetPressureType(SelectedPressureItem);

                    if (settingPoco.DecimalCount == null)
                        settingPoco.DecimalCount = new global::Utils.Pcl.DecimalCount();

                    settingPoco.DecimalCount.Distance = SelectedDecimalDistance;
                    settingPoco.DecimalCount.Angle = SelectedDecimalAngle;
                    settingPoco.DecimalCount.Area = SelectedDecimalArea;
                    settingPoco.DecimalCount.Temperature = SelectedDecimalTemperature;
                    settingPoco.DecimalCount.Pressure = SelectedDecimalPressure;

                    if (settingPoco.Precision == null)
                        settingPoco.Precision = new Precision();
                    // The texts have already passed the NaN check above, so DoubleParse gets
                    // non-empty numeric input.
                    settingPoco.Precision.HPrecision = toleranceHP.DistanceText.DoubleParse();
                    settingPoco.Precision.VPrecision = toleranceVP.DistanceText.DoubleParse();
                    settingPoco.Precision.PDOP = tolerancePdop.RangeText.DoubleParse();

                    if (settingPoco.Miscellaneous == null)
                        settingPoco.Miscellaneous = new Services.Pcl.Poco.Miscellaneous();

                    settingPoco.Miscellaneous.FilterInstrumentName = filterInstrumentNameCheck.Checked;
                    // This is true only when the chosen label equals the descending label. Any
                    // other value, including a null selection, saves false, which InitConfig reads
                    // back as ascending.
                    settingPoco.Miscellaneous.DataOrderDesending = SelectedDataOrderItem == Resources.GetDataOrderString(DataOrder.TimeDescending);
                    settingPoco.Miscellaneous.UseCamera = cameraCheck.Checked;

                    // Shared state changes only after Save reports success. On a failed save,
                    // Setting.systemSetting and UnitDecimal are left as they were, although
                    // settingPoco already holds the edited values.
                    if (PlateauService.systemSettingService.Save(settingPoco).Status.IsSuccess())
                    {
                        // Hands the saved object, and its unit and decimal sections, to the static
                        // holders. Then it tells the antenna service that the height unit may have
                        // changed for the current instrument series, before the screen closes.
                        Setting.systemSetting = settingPoco;
                        UnitDecimal.Unit = Setting.systemSetting.Unit;
                        UnitDecimal.DecimalCount = Setting.systemSetting.DecimalCount;
                        //变更天线高的单位
                        PlateauService.antennaService.NotifyAntennaHeightUnitChanged(PlateauService.instrumentService.CurrentInstrumentSerie);
                        Close();
                    }
                    else
                    {
                        // Save did not succeed. An alert is shown and the activity stays open, so
                        // the user can press accept again.
                        this.AlertOK(Resource.String.settings_message_save_error);
                    }
                }
                else
                {
                    // There is no settings object to fill, so the user only gets an alert and
                    // nothing is saved.
                    this.AlertOK(Resource.String.settings_message_settingpoco_get_error);
                }
            }
            catch (Exception ex)
            {
                this.AlertOK(Resource.String.message_saveprocess_error);
                Logger<SettingActivity>(this).Error(ex.ToString());
            }
        }
    }
}

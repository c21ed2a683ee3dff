/*
 * Shows the coordinate systems in two collapsible sections: custom (user-defined) systems in one
 * list, and standard systems chosen from a spinner with a list of that system's zones. The
 * navigation parameter read in Initialize sets the mode. In Export mode the standard block and the
 * add button are hidden, tapping a custom row returns it to the caller, and a long press only
 * offers a view. In other modes taps and long presses open CoordSysActivity to view, modify or
 * derive a system, and OnActivityResult adds or updates rows. Custom rows live in two parallel
 * lists kept at matching indexes, and every add, update or delete edits both before the adapter is
 * notified.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System;
using App.Droid.Utils;
using Android.Widget;
using Trimble.Ems.Lsi;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using App.Droid.Methods;
using Trimble.Ems.Definition;
using Services.Pcl.Interface;
using App.Droid.CustomViews;
using Base.Droid.Methods;
using System.Globalization;
using Trimble.Ems.Cross;
using Base.Droid.Activities;
using Base.Droid.Adapters;
using Base.Droid.CustomViews;

namespace App.Droid.Activities
{
    /// <summary>
    /// Listing locale, keyboard, orientation, screen size and layout direction in
    /// ConfigurationChanges tells Android to keep the running activity on those changes instead of
    /// recreating it, so the loaded lists and the selection survive them.
    /// </summary>
    [Activity(Label = "ManageCoordSysActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class ManageCoordSysActivity : ManageCoordinateSystemBaseActivity
    {

        #region ui

        /// <summary>
        /// The row's Click runs the encryption handler; the checkbox below only shows whether a
        /// password is stored, as set in InitConfig.
        /// </summary>
        private LinearLayout encryptionLayout;
        private CheckBox encryptionCheck;
        #endregion

        #region list

        /// <summary>
        /// Each row raises OnCollapseExpand with true when collapsed; the handlers then hide the
        /// views that belong to that section.
        /// </summary>
        private RowCollapseExpand customCoorRow;
        private RowCollapseExpand standardCoorRow;

        //custom
        private ListView customCoor;
        //standard
        private ListView standardProjection;
        /// <summary>
        /// Holds the standard system names in CoordSysItems; a user pick goes through the
        /// SelectedCoordSysItem setter, which reloads the zone list.
        /// </summary>
        private Spinner standardGeographic;
        //standard geographic row
        private LinearLayout standardGeographicRow;
        //custom layout
        private LinearLayout customCrsLayout;
        private LinearLayout standardCrsLayout;

        #endregion

        #region adapter

        /// <summary>
        /// Built in InitConfig after coorCustomInfo is filled, and bound to that same list
        /// instance, so in-place edits plus NotifyDataSetChanged refresh the rows.
        /// </summary>
        ListViewAdapter customCoorAdapter;
        ListViewAdapter standardProjectionAdapter;
        /// <summary>
        /// Bound to the CoordSysItems list instance, so items must be added to that list rather
        /// than by assigning a new one.
        /// </summary>
        ArrayAdapter<string> standardGeographicAdapter;

        #endregion

        #region field




        /// <summary>
        /// Parallel to coorCustomInfo: index i in both lists is the same custom system, and list
        /// positions from clicks index both.
        /// </summary>
        List<CoordSysPoco> coorCustomSysPoco;//only use to change the selected coordinate item


        /// <summary>
        /// Each row is [name, update time text]; index 0 and 1 are overwritten in place when an
        /// edited system comes back.
        /// </summary>
        List<List<string>> coorCustomInfo;


        /// <summary>
        /// Parsed from the starting intent in Initialize; its from field selects Export mode and
        /// its typeActivity is the target type of the result intent.
        /// </summary>
        ManageCrsListParam crsListParam;

        /// <summary>
        /// Created in InitFields; dismissed if InitConfig fails and again in DestroyObjects.
        /// </summary>
        ProgressDialogView progress;

        InstrumentPanelBase instrumentPanel;

        /// <summary>
        /// Changes only through the SelectedCoordSysItem setter, and only after the spinner
        /// selection succeeds.
        /// </summary>
        private string selectedCoordSysItem;

        private List<string> coordSysItems = new List<string>();
        /// <summary>
        /// Each row is a one-item list holding a zone's display name; click handlers turn index 0
        /// back into the real zone name.
        /// </summary>
        private List<List<string>> standardProjectItems = new List<List<string>>();
        #endregion

        #region method

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_manage_coordinate_system);
        }

        /// <summary>
        /// Reads the navigation parameter first, because FindViews, InitConfig and the click
        /// handlers all read crsListParam.from.
        /// </summary>
        protected override void Initialize()
        {
            this.crsListParam = JsonConvert.DeserializeObject<ManageCrsListParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (this.ActionBar != null)
            {
                actions = new List<CustomViewAction>() { new CustomViewAction(Resource.Id.action_new, NewCoordSys) };
                // In Export mode the add button is never placed in the action bar, so NewCoordSys
                // cannot be reached from there.
                if (crsListParam.from != CrsListOpenFrom.Export)
                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_add, actions);
            }
            base.Initialize();
        }

        protected override void OnResume()
        {
            // The title is set on every resume so it shows the job that is active at that moment.
            base.OnResume();
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.manage_coordinate_system_title), PlateauService.jobService.ActiveJob);
            }
        }



        /// <summary>
        /// Detaches each handler that InitViews attaches; the null checks let this run even when a
        /// view was never found.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (encryptionLayout != null)
                encryptionLayout.Click -= EncryptionLayout_Click;
            if (customCoorRow != null)
                customCoorRow.OnCollapseExpand -= CustomCoorRow_OnCollapseExpand;
            if (standardCoorRow != null)
                standardCoorRow.OnCollapseExpand -= StandardCoorRow_OnCollapseExpand;

            if (customCoor != null)
            {
                customCoor.ItemClick -= customCoor_ItemClick;
                customCoor.ItemLongClick -= customCoor_ItemLongClick;
            }
            if (standardProjection != null)
            {
                standardProjection.ItemClick -= standardProjection_ItemClick;
                standardProjection.ItemLongClick -= standardProjection_ItemLongClick;
            }
            if (standardGeographic != null)
                standardGeographic.ItemSelected -= standardGeographic_ItemSelected;

        }

        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The decimal separator comes from the current locale's number format, cast to
            // DecimalFormat to reach its symbols.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void DestroyObjects()
        {
            // Only the spinner's adapter is disposed here; the progress dialog and the instrument
            // panel are closed when they exist.
            BaseDisposeMethods.DisposeAdapter(standardGeographicAdapter);

            if (progress != null)
                progress.Dismiss();
            if (instrumentPanel != null)
                instrumentPanel.Dispose();



        }

        protected override void FindViews()
        {

            encryptionLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.encryption_layout);
            // Whether the encryption row is shown is decided by the base class from this layout.
            SetEncryptionVisibility(encryptionLayout);
            encryptionCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.encryption_check);

            customCoorRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, this, Resource.Id.manage_coordinate_system_custom_expand);
            customCoorRow.Text = this.Resources.GetString(Resource.String.manage_coordinate_system_customize);

            standardCoorRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, this, Resource.Id.manage_coordinate_system_standard_expand);
            standardCoorRow.Text = this.Resources.GetString(Resource.String.manage_coordinate_system_standard);


            customCoor = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.manage_coordinate_system_custom_list);

            standardProjection = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.manage_coordinate_system_standard_projection_list);
            // The adapter wraps the StandardProjectItems instance; the SelectedCoordSysItem setter
            // clears and refills it through the adapter-aware helpers.
            standardProjectionAdapter = new ListViewAdapter(this, Resource.Layout.listview_manage_coordinate_system_item, StandardProjectItems);
            standardProjection.Adapter = standardProjectionAdapter;

            standardGeographic = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.manage_coordinate_system_standard_geographic);
            // The spinner starts empty; InitConfig adds the system names through the adapter-aware
            // helper.
            standardGeographicAdapter = new ArrayAdapter<string>(this, Resource.Layout.item_text_spinner_nopadding, CoordSysItems);
            standardGeographicAdapter.SetDropDownViewResource(Resource.Layout.drop_text_item_selector);
            standardGeographic.Adapter = standardGeographicAdapter;

            standardGeographicRow = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.manage_coordinate_standard_geographic_row);

            customCrsLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.manage_coordinate_custom_row);
            standardCrsLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.manage_coordinate_standard_row);

            // Hiding the block leaves the standard views found but out of sight, and InitConfig
            // skips loading them in this mode.
            if (crsListParam.from == CrsListOpenFrom.Export)
            {
                // In case of export, the user is only allowed to use the custom coordinate system. 
                // So that the whole standerd coordinate system block can not be shown.
                standardCrsLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Starts both custom lists empty; InitConfig fills them only while they are still empty.
        /// </summary>
        protected override void InitFields()
        {
            coorCustomSysPoco = new List<CoordSysPoco>();
            coorCustomInfo = new List<List<string>>();

            progress = new ProgressDialogView(this, Resource.String.initialize_wait, true);

        }

        protected override void InitConfig()
        {
            try
            {
                // The box is checked when the stored password is not null, empty or whitespace.
                encryptionCheck.Checked = !string.IsNullOrWhiteSpace(PlateauService.coordSysService.GetPassword());

                var allCrss = PlateauService.coordSysService.GetAllCustomizedSystem();
                // Filling only an empty list keeps a repeated InitConfig call from adding every
                // custom system twice.
                if (coorCustomInfo.Count == 0)
                {
                    foreach (var crs in allCrss)
                    {
                        // Systems named exactly "No datum no projection", or whose names contain
                        // "Broadcast RTCM_" or "DefaultCrs_", are left out; each kept system adds
                        // one row to both lists, so their indexes stay aligned.
                        if (crs.Name != "No datum no projection" && !crs.Name.Contains("Broadcast RTCM_") && !crs.Name.Contains("DefaultCrs_"))
                        {
                            var temp = new List<string>();
                            temp.Add(crs.Name);
                            // UpdatedUtc is shifted to local time and printed with the invariant
                            // culture, so the text does not change with the device locale.
                            temp.Add(crs.UpdatedUtc.ToLocalTime().ToString(CultureInfo.InvariantCulture));
                            coorCustomInfo.Add(temp);
                            // The poco takes the service's CustomizedSystem value as its system
                            // name and the system's name as its zone name, so later deletes, job
                            // checks and result matching work on these two names.
                            coorCustomSysPoco.Add(new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, crs.Name, null));
                        }
                    }
                }

                // The adapter wraps coorCustomInfo itself, so the later RemoveAt, Add and index
                // writes show after NotifyDataSetChanged.
                customCoorAdapter = new ListViewAdapter(this, Resource.Layout.listview_manage_coordinate_system_custom_item, coorCustomInfo);

                this.customCoor.Adapter = this.customCoorAdapter;


                if (crsListParam.from != CrsListOpenFrom.Export)
                {
                    // In case of export, the user is only allowed to use the custom coordinate system. 
                    // So that the whole standerd coordinate system block can not be shown.

                    // Now only one standard coordinate system is supported.
                    // Load all standard coordinate systems.
                    var coordinatestandardProjectItems = PlateauService.coordSysService.ListCoordSys(false);
                    // Names are added only when the list is empty, again to avoid duplicates on a
                    // repeated call.
                    if (CoordSysItems.Count == 0)
                        BaseCollectionMethods.CollectionViewAddRange(CoordSysItems, standardGeographicAdapter, coordinatestandardProjectItems);

                    // Assigning through the property moves the spinner and loads zones; for
                    // systems [A, B], A is selected and A's zones fill the projection list.
                    if (CoordSysItems.Count > 0)
                        SelectedCoordSysItem = CoordSysItems[0];
                }

            }
            catch (System.Exception e)
            {
                // On any failure the wait dialog closes and the error is logged; lists keep
                // whatever was added before the exception.
                if (progress != null)
                    progress.Dismiss();
                Log.Logger(this).Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            encryptionLayout.Click += EncryptionLayout_Click;
            customCoorRow.OnCollapseExpand += CustomCoorRow_OnCollapseExpand;
            standardCoorRow.OnCollapseExpand += StandardCoorRow_OnCollapseExpand;

            // Both sections are set up to show their collapse control.
            customCoorRow.CollapseVisibility = true;
            standardCoorRow.CollapseVisibility = true;

            customCoor.ItemClick += customCoor_ItemClick;
            customCoor.ItemLongClick += customCoor_ItemLongClick;

            standardProjection.ItemClick += standardProjection_ItemClick;
            standardProjection.ItemLongClick += standardProjection_ItemLongClick;

            standardGeographic.ItemSelected += standardGeographic_ItemSelected;
        }


        void EncryptionLayout_Click(object sender, EventArgs e)
        {
            EncryptionHandler(encryptionCheck);
        }

        /// <summary>
        /// e.Position indexes coorCustomSysPoco, which matches the tapped row because both lists
        /// share indexes.
        /// </summary>
        void customCoor_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // define the custom coordinate system which will be used
            try
            {
                if (crsListParam.from == CrsListOpenFrom.Export)
                {
                    // Export mode hands the chosen custom system back to the caller and closes
                    // this screen.
                    SetResult(coorCustomSysPoco[e.Position]);
                }
                else
                {
                    CoordSysParam param = new CoordSysParam();
                    param.type = OperationType.NEW_FROM_EXIST;
                    param.coordSysPoco = coorCustomSysPoco[e.Position];
                    param.typeActivity = this.GetType();
                    Intent intent = new Intent(this, typeof(CoordSysActivity));
                    // ReorderToFront brings an existing CoordSysActivity forward instead of
                    // stacking a new one; SingleTop reuses it when it is already on top.
                    intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                    // The result arrives in OnActivityResult under this request code, where the
                    // edited system is added or matched by zone name.
                    StartActivityForResult(intent, AtomRequestCode.manage_coordinate_system_view_edit_new_from_exist);
                }
            }
            catch (System.Exception exc)
            {
                Log.Logger(this).Error(exc.ToString());
            }

        }

        /// <summary>
        /// Builds the reply intent for the caller type named in crsListParam, places the serialized
        /// item under NavBackKey, marks the result Ok and closes.
        /// </summary>
        private void SetResult(NamePoco obj)
        {
            Intent intent = new Intent(this, this.crsListParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(obj));
            SetResult(Result.Ok, intent);
            Close();
        }

        /// <summary>
        /// The option actions capture e.Position and read the list when the user picks an option,
        /// so they act on the row that was long-pressed.
        /// </summary>
        void customCoor_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                // popup menu of delete coordinate system
                if (crsListParam.from == CrsListOpenFrom.Export)
                {
                    // Export mode offers a single option that opens the system read-only with
                    // StartActivity, so no result comes back.
                    BasePopupMethods.AlertSelect(this, new List<string> { this.Resources.GetString(Resource.String.manage_coordinate_system_customize_edit) }, new List<System.Action>
                    {
                        new System.Action(()=>
                        {
                            Intent intent = new Intent(this, typeof(CoordSysActivity));
                            CoordSysParam param = new CoordSysParam();
                            param.type = OperationType.VIEW;
                            param.coordSysPoco = coorCustomSysPoco[e.Position];
                            param.typeActivity = GetType();
                            intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop);
                            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                            StartActivity(intent);
                        })
                    }, this.Resources.GetString(Resource.String.popup_dialog_title));
                }
                else
                {
                    BasePopupMethods.AlertSelect(this, new List<string>
                    {
                        this.Resources.GetString(Resource.String.manage_coordinate_system_customize_create),
                        this.Resources.GetString(Resource.String.generic_delete)
                    }, new List<System.Action>
                     {
                         new System.Action(()=>
                         {
                             Intent intent = new Intent(this, typeof(CoordSysActivity));
                             CoordSysParam param = new CoordSysParam();
                             // Modify reuses the same request code as deriving; OnActivityResult
                             // tells the two apart by the CoordSysManageType extra.
                             param.type = OperationType.MODIFY;
                             param.coordSysPoco = coorCustomSysPoco[e.Position];
                             param.typeActivity = GetType();
                             intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop);
                             intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                             StartActivityForResult(intent, AtomRequestCode.manage_coordinate_system_view_edit_new_from_exist);
                         }),
                         new System.Action(()=>
                         {
                             // Deleting goes through DeleteItem, which first refuses systems that
                             // any job uses.
                             DeleteItem(coorCustomSysPoco[e.Position],e.Position);
                         })
                     }, this.Resources.GetString(Resource.String.popup_dialog_title));
                }


            }
            catch (System.Exception exc)
            {
                Log.Logger(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// Tapping a zone opens it read-only; the shown name is turned back into the real zone name
        /// and paired with the spinner's current system.
        /// </summary>
        void standardProjection_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                CoordSysParam param = new CoordSysParam();
                param.type = OperationType.VIEW;
                param.coordSysPoco = new CoordSysPoco(SelectedCoordSysItem, AtomTypeParseMethods.GetZoneRealName(this.Resources, StandardProjectItems[e.Position][0]), null);
                param.typeActivity = GetType();
                Intent intent = new Intent(this, typeof(CoordSysActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                StartActivity(intent);
            }
            catch (System.Exception exc)
            {
                Log.Logger(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// The only option derives a new custom system from the long-pressed standard zone; the
        /// service is passed into the poco here, unlike the read-only view.
        /// </summary>
        void standardProjection_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                BasePopupMethods.AlertSelect(this, new List<string>
                    {
                        this.Resources.GetString(Resource.String.manage_coordinate_system_customize_create)
                    }, new List<System.Action>
                {
                    new System.Action(()=>
                    {
                        try
                        {
                            Intent intent = new Intent(this, typeof(CoordSysActivity));
                            CoordSysParam param = new CoordSysParam();
                            param.type = OperationType.NEW_FROM_EXIST;
                            param.coordSysPoco = new CoordSysPoco(SelectedCoordSysItem, AtomTypeParseMethods.GetZoneRealName(this.Resources, StandardProjectItems[e.Position][0]), PlateauService.coordSysService);

                            param.typeActivity = GetType();
                            intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop);

                            // When the chosen zone's system info has no datum, the user must pick
                            // one before the editor opens; otherwise the editor opens at once.
                            if (PlateauService.coordSysService.GetCrsInfoById(param.coordSysPoco.Id).Datum == null)
                            {
                                var datums = PlateauService.coordSysService.SupportedDatums.ToList();
                                // Labels are each datum's name plus its type's short string; the
                                // picked position indexes the same datums list, so the label and
                                // the stored name line up.
                                BasePopupMethods.AlertList(this, datums.Select(x => x.Name + x.Type.GetDatumTypeShortString()).ToList(), (ss, ee) =>
                                {
                                    try
                                    {
                                        // The datum is written into param before it is serialized,
                                        // so the intent extra carries the choice.
                                        param.datum = datums[ee.Position].Name;
                                        intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                                        StartActivityForResult(intent, AtomRequestCode.manage_coordinate_system_view_edit_new_from_exist);
                                    }
                                    catch (System.Exception cc)
                                    {
                                        Log.Logger(this).ErrorException("Select datums failed ", cc);
                                    }

                                }, this.GetString(Resource.String.manage_coordsys_datum));
                            }
                            else
                            {
                                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                                StartActivityForResult(intent, AtomRequestCode.manage_coordinate_system_view_edit_new_from_exist);
                            }

                        }
                        catch (System.Exception testE)
                        {
                            Log.Logger(this).ErrorException("Select datums failed ", testE);
                        }
                    })
                }, this.Resources.GetString(Resource.String.popup_dialog_title));
            }
            catch (System.Exception exc)
            {
                Log.Logger(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// When the spinner's Tag holds an int equal to the new position, the event is ignored;
        /// when Tag is null or differs, the item at that position is selected through the setter,
        /// which reloads the zone list.
        /// </summary>
        void standardGeographic_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            //select the standard coordinate system.
            try
            {
                if (((sender as Spinner).Tag) == null || ((int)(sender as Spinner).Tag) != e.Position)
                    SelectedCoordSysItem = CoordSysItems[e.Position];
            }
            catch (System.Exception exc)
            {
                Log.Logger(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// A system that is still assigned to any job is not removed; an alert tells the user and
        /// the lists stay as they are.
        /// </summary>
        private void DeleteItem(CoordSysPoco coorPoco, int position)
        {
            // can not delete the coordinate system if it used in one of the job

            if (IsCoordSysUsedByJob(coorPoco))
            {
                BasePopupMethods.AlertOK(this, Resource.String.manage_coordinate_system_delete_error);
                return;
            }

            DeleteCoordSys(position);
        }

        /// <summary>
        /// Deletes by the entry's ZoneName; only on success are the same index removed from both
        /// lists and the rows refreshed, so the lists stay aligned on failure too.
        /// </summary>
        private void DeleteCoordSys(int position)
        {

            if (PlateauService.coordSysService.DeleteCoordSysByName(coorCustomSysPoco[position].ZoneName).IsSuccess())
            {
                coorCustomSysPoco.RemoveAt(position);
                coorCustomInfo.RemoveAt(position);
                customCoorAdapter.NotifyDataSetChanged();
            }
            else
            {
                BasePopupMethods.AlertOK(this, Resource.String.manage_coordinate_file_error);
            }
        }

        /// <summary>
        /// Loads each job's info in turn and returns true at the first job whose coordinate system
        /// exists and whose system and zone names both equal the poco's; a null job list gives
        /// false.
        /// </summary>
        private bool IsCoordSysUsedByJob(CoordSysPoco coorPoco)
        {
            var jobList = PlateauService.jobService.List();
            if (jobList != null)
            {
                foreach (var name in jobList)
                {
                    var job = PlateauService.jobService.GetJobInfo(name);
                    if (job.CoordSys.IsCoordSysExist() && job.CoordSys.SystemName == coorPoco.SystemName && job.CoordSys.ZoneName == coorPoco.ZoneName)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends to both lists so they stay aligned; the time text uses the invariant culture.
        /// </summary>
        private void AddItem(CoordSysPoco namePoco)
        {
            coorCustomSysPoco.Add(namePoco);
            coorCustomInfo.Add(new List<string>() { namePoco.ZoneName, namePoco.UpdateTime.ToString(CultureInfo.InvariantCulture) });
            customCoorAdapter.NotifyDataSetChanged();
        }


        /// <summary>
        /// true (collapsed) hides the custom list; false shows it.
        /// </summary>
        void CustomCoorRow_OnCollapseExpand(bool obj)
        {
            customCoor.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Collapsing the standard section hides both the spinner row and the zone list together.
        /// </summary>
        void StandardCoorRow_OnCollapseExpand(bool obj)
        {
            standardGeographicRow.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
            standardProjection.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }
        #endregion

        #region property

        public List<string> CoordSysItems
        {
            get
            {
                return coordSysItems;
            }
            set
            {
                coordSysItems = value;
            }
        }
        /// <summary>
        /// The setter first moves the spinner to the value's index; only when that succeeds are the
        /// field and the zone list updated.
        /// </summary>
        public string SelectedCoordSysItem
        {
            get
            {
                return selectedCoordSysItem;
            }
            set
            {
                try
                {
                    if (BaseViewMethods.SetSpinnerSelection(standardGeographic, BaseCollectionMethods.GetConstIndex(CoordSysItems, value)))
                    {
                        // The field is set before the zone lookup below, which reads
                        // SelectedCoordSysItem and must get the new value.
                        selectedCoordSysItem = value;
                        BaseCollectionMethods.CollectionViewClear(StandardProjectItems, standardProjectionAdapter);
                        // Zones are replaced in place: for system S with zones z1 and z2 the list
                        // becomes [[shown z1], [shown z2]], and the bound adapter is refreshed by
                        // the helpers.
                        BaseCollectionMethods.CollectionViewAddRange(StandardProjectItems, standardProjectionAdapter,
                            PlateauService.coordSysService.GetZoneNamesOfSystem(SelectedCoordSysItem).Select(x => new List<string>() { AtomTypeParseMethods.GetZoneShowName(this.Resources, x) }).ToList());
                    }
                }
                catch (System.Exception e)
                {
                    Log.Logger(this).Error(e.ToString());
                }
            }
        }

        public List<List<string>> StandardProjectItems
        {
            get
            {
                return standardProjectItems;
            }
            set
            {
                standardProjectItems = value;
            }
        }
        #endregion

        private class PocoAndText
        {
            public List<NamePoco> poco { get; set; }

            public List<List<string>> text { get; set; }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Results from modifying or deriving a system; any result other than Ok is
                // ignored.
                if (requestCode == AtomRequestCode.manage_coordinate_system_view_edit_new_from_exist)
                {
                    if (resultCode == Result.Ok)
                    {
                        var tempCoorPoco = JsonConvert.DeserializeObject<CoordSysPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        // When the extra is missing it counts as true, so the returned system is
                        // added as a new row.
                        if (data.GetBooleanExtra(AtomConst.CoordSysManageType, true))
                        {
                            AddItem(tempCoorPoco);
                        }
                        else
                        {
                            // Otherwise the first entry with the same zone name is updated in
                            // place and the loop stops.
                            for (int i = 0; i < coorCustomSysPoco.Count; i++)
                            {
                                if (coorCustomSysPoco[i].ZoneName == tempCoorPoco.ZoneName)
                                {
                                    //update jobs which use changed coordinate system
                                    UpdateCoordinateInJob(coorCustomSysPoco[i], tempCoorPoco);

                                    coorCustomSysPoco[i].Id = tempCoorPoco.Id;
                                    coorCustomSysPoco[i].SystemName = tempCoorPoco.SystemName;
                                    coorCustomSysPoco[i].ZoneName = tempCoorPoco.ZoneName;
                                    coorCustomSysPoco[i].UpdateTime = tempCoorPoco.UpdateTime;
                                    coorCustomInfo[i][0] = tempCoorPoco.ZoneName;
                                    // Row text is rewritten at the same index, using local time
                                    // and the invariant culture as in InitConfig.
                                    coorCustomInfo[i][1] = tempCoorPoco.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture);
                                    customCoorAdapter.NotifyDataSetChanged();
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (requestCode == AtomRequestCode.manage_coordinate_system_new)
                {
                    if (resultCode == Result.Ok)
                    {
                        var tempCoorPoco = JsonConvert.DeserializeObject<CoordSysPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        // A newly created system from NewCoordSys is always appended as a new row.
                        AddItem(tempCoorPoco);
                    }
                }
            }
            catch (System.Exception exc)
            {
                Log.Logger(this).Error(exc.ToString());
            }
        }

        /// <summary>
        /// Every job whose coordinate system exists and matches the old system and zone names gets
        /// the new id, names and update time, and is saved.
        /// </summary>
        private void UpdateCoordinateInJob(CoordSysPoco currCoorPoco, CoordSysPoco newCoorpoco)
        {
            var jobList = PlateauService.jobService.List();
            if (jobList != null)
            {
                foreach (var name in jobList)
                {
                    var job = PlateauService.jobService.GetJobInfo(name);
                    if (job.CoordSys.IsCoordSysExist() && job.CoordSys.SystemName == currCoorPoco.SystemName && job.CoordSys.ZoneName == currCoorPoco.ZoneName)
                    {
                        job.CoordSys.Id = newCoorpoco.Id;
                        job.CoordSys.SystemName = newCoorpoco.SystemName;
                        job.CoordSys.ZoneName = newCoorpoco.ZoneName;
                        job.CoordSys.UpdateTime = newCoorpoco.UpdateTime;
                        PlateauService.jobService.Save(job);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the editor in CREATE mode; its Ok result comes back under the new-system request
        /// code and is appended by AddItem.
        /// </summary>
        private void NewCoordSys(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(CoordSysActivity));
            intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam() { type = OperationType.CREATE, typeActivity = GetType() }));
            StartActivityForResult(intent, AtomRequestCode.manage_coordinate_system_new);
        }
    }
}

/*
 * Lets the user browse stored rover or base receiver configurations, delete one by long-press,
 * and, when opened in select mode, return the tapped configuration to the caller. The caller's
 * parameters arrive as JSON in the launch Intent and fix the starting type and mode. The
 * SelectedRoverBaseTypeItem setter is the hub: it moves the spinner, reloads the matching
 * configuration list from the receiver service and rebuilds the shared display rows. The row list
 * and the rover or base configuration list are kept in the same order, so a row position indexes
 * the configuration directly in delete and select.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Trimble.Ems.Cross;
using Android.OS;
using Android.Content;
using App.Droid.Methods;
using Base.Droid.Methods;
using static App.Droid.Methods.AtomActionBarMethods;
using static App.Droid.Methods.AtomNavMethods;
using static Base.Droid.Methods.BasePopupMethods;
using static Base.Droid.Methods.BaseViewMethods;
using static Base.Droid.Methods.BaseDisposeMethods;
using static Base.Droid.Methods.BaseCollectionMethods;

namespace App.Droid.Activities
{
    [Activity(Label = "ManageRoverBaseConfigActivity", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom")]
    public class ManageRoverBaseConfigActivity : AtomBaseActivity
    {
        #region fields
        /// <summary>
        /// Spinner offering the two types, rover first and base second, as added in InitFields.
        /// </summary>
        private Spinner roverBaseType;
        private ListView roverBaseConfigs;
        private ArrayAdapter<String> roverBaseTypeAdapter;
        private Base.Droid.Adapters.ListViewAdapter roverBaseConfigsAdapter;
        /// <summary>
        /// Backs roverBaseConfigsAdapter; it is cleared and refilled in place rather than replaced,
        /// because the adapter was constructed over this list object.
        /// </summary>
        private List<List<string>> roverBaseConfigsInfo = new List<List<string>>();
        private List<String> roverBaseTypeItems = new List<string>();
        /// <summary>
        /// Whichever list matches the current type is parallel to roverBaseConfigsInfo; the other
        /// keeps its last loaded contents.
        /// </summary>
        private List<Services.Pcl.Poco.NamePoco> roverConfigsPocos, baseConfigsPocos;
        /// <summary>
        /// Row chosen by the last long-press, read later by DeleteItem when the popup action runs.
        /// </summary>
        private int selectedPosition;
        private RoverBaseConfigParam roverBaseConfigParam;
        private string selectedRoverBaseTypeItem;
        #endregion

        #region class methods
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.fr_grid_without_field_buttons);
        }

        /// <summary>
        /// The launch parameters are deserialized before base.Initialize so they are available to
        /// InitConfig and the click handlers, which read them without a null check.
        /// </summary>
        protected override void Initialize()
        {
            roverBaseConfigParam = JsonConvert.DeserializeObject<RoverBaseConfigParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.button_configure_manage_Text),
                    PlateauService.jobService.ActiveJob);
        }

        protected override void DestroyEvents()
        {
            if (roverBaseType != null)
            {
                roverBaseType.ItemSelected -= RoverBaseType_ItemSelected;
            }
            if (roverBaseConfigs != null)
            {
                roverBaseConfigs.ItemClick -= RoverBaseConfigs_ItemClick;
                roverBaseConfigs.ItemLongClick -= roverBaseConfigs_ItemLongClick;
            }
        }

        /// <summary>
        /// Only the spinner adapter is disposed; the list adapter is not released here.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(roverBaseTypeAdapter);
        }

        protected override void FindViews()
        {
            roverBaseType = FindViewById<Spinner>(viewList, this, Resource.Id.spinner_s_content);
            // The adapter wraps RoverBaseTypeItems, which is still empty at this point and is
            // filled through the adapter in InitFields.
            roverBaseTypeAdapter = new ArrayAdapter<String>(this, Resource.Layout.inflate_s_name_spinnertext, RoverBaseTypeItems);
            roverBaseTypeAdapter.SetDropDownViewResource(Resource.Layout.inflate_s_name_spinnertext_dropdown);
            roverBaseType.Adapter = roverBaseTypeAdapter;
            roverBaseConfigs = FindViewById<ListView>(viewList, this, Resource.Id.listview_s_content);
            roverBaseConfigsAdapter = new Base.Droid.Adapters.ListViewAdapter(this, Resource.Layout.inflate_s_item, roverBaseConfigsInfo);
            roverBaseConfigs.Adapter = roverBaseConfigsAdapter;
        }

        /// <summary>
        /// Uses roverBaseTypeAdapter, so FindViews must have run first. The spinner is cleared
        /// before adding, so running this again does not duplicate the two entries.
        /// </summary>
        protected override void InitFields()
        {
            roverConfigsPocos = new List<Services.Pcl.Poco.NamePoco>();
            baseConfigsPocos = new List<Services.Pcl.Poco.NamePoco>();


            BaseCollectionMethods.CollectionViewClear(RoverBaseTypeItems, roverBaseTypeAdapter);//clear spinner
            BaseCollectionMethods.CollectionViewAdd(RoverBaseTypeItems, roverBaseTypeAdapter, Resources.GetString(Resource.String.roverBaseType_rover));
            BaseCollectionMethods.CollectionViewAdd(RoverBaseTypeItems, roverBaseTypeAdapter, Resources.GetString(Resource.String.roverBaseType_base));

        }

        /// <summary>
        /// Assigning SelectedRoverBaseTypeItem goes through its setter, which selects the spinner
        /// entry and loads the configuration list for the type the caller requested.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                if (roverBaseConfigParam.roverBaseType == BaseRover.Rover)//rover base spinner default selection
                {
                    SelectedRoverBaseTypeItem = Resources.GetString(Resource.String.roverBaseType_rover);
                }
                else
                {
                    SelectedRoverBaseTypeItem = Resources.GetString(Resource.String.roverBaseType_base);
                }
                // In select mode the spinner is disabled, locking the list to the type the caller
                // asked for.
                if (roverBaseConfigParam.viewRoverConfigurationsType == ViewRoverConfigurationsType.ViewAndSelect)
                {
                    roverBaseType.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            roverBaseType.ItemSelected += RoverBaseType_ItemSelected;
            roverBaseConfigs.ItemLongClick += roverBaseConfigs_ItemLongClick;
            roverBaseConfigs.ItemClick += RoverBaseConfigs_ItemClick;
        }

        /// <summary>
        /// Skips the reload when the spinner's Tag already equals the selected position; a null Tag
        /// always lets the selection through.
        /// </summary>
        private void RoverBaseType_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedRoverBaseTypeItem = RoverBaseTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Remembers the pressed position and offers a single delete option under an options title.
        /// </summary>
        private void roverBaseConfigs_ItemLongClick(object sender, Android.Widget.AdapterView.ItemLongClickEventArgs e)
        {
            selectedPosition = e.Position;
            BasePopupMethods.AlertSelect(this, new List<string>() { (Resources.GetString(Resource.String.button_delete)) },
                                       new List<Action>() {
                                                                   () =>
                                                                   {
                                                                       DeleteItem();
                                                                   }
                                       }, Resources.GetString(Resource.String.button_options_Text), null);
        }

        /// <summary>
        /// Asks the receiver service to delete the configuration of the current type at
        /// selectedPosition. Only on success are the row and the configuration removed at the same
        /// index, keeping both lists aligned; for example, deleting row 1 of three shifts the
        /// former row 2 to index 1 in both lists. On failure nothing is removed and an alert
        /// specific to the rover or base type is shown.
        /// </summary>
        private void DeleteItem()
        {
            bool result = false;

            if (SelectedRoverBaseTypeItem == Resources.GetString(Resource.String.roverBaseType_rover))
            {
                result = PlateauService.receiverService.DeleteRoverConfig(roverConfigsPocos[selectedPosition]);
            }
            else
            {
                result = PlateauService.receiverService.DeleteBaseConfig(baseConfigsPocos[selectedPosition]);
            }

            if (result)
            {
                roverBaseConfigsInfo.RemoveAt(selectedPosition);
                // Notified after the row is removed from the shared list so the view drops it.
                roverBaseConfigsAdapter.NotifyDataSetChanged();

                if (SelectedRoverBaseTypeItem == Resources.GetString(Resource.String.roverBaseType_rover))
                {
                    roverConfigsPocos.RemoveAt(selectedPosition);
                }
                else
                {
                    baseConfigsPocos.RemoveAt(selectedPosition);
                }
            }
            else
            {
                if (SelectedRoverBaseTypeItem == Resources.GetString(Resource.String.roverBaseType_rover))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.button_selectedRoverConfigUsedByProject);
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.button_selectedBaseConfigUsedByProject);
                }
            }
        }

        /// <summary>
        /// Outside select mode a tap does nothing. In select mode the tapped configuration, taken
        /// from the list matching the current type, is serialized under NavBackKey and returned as
        /// an OK result before the activity closes.
        /// </summary>
        private void RoverBaseConfigs_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            //rover base config management select base or rover config
            if (roverBaseConfigParam.viewRoverConfigurationsType == ViewRoverConfigurationsType.ViewAndSelect)
            {
                Intent intent = new Intent(this, roverBaseConfigParam.typeActivity);
                intent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, JsonConvert.SerializeObject(SelectedRoverBaseTypeItem == (Resources.GetString(Resource.String.roverBaseType_rover)) ? roverConfigsPocos[e.Position] : baseConfigsPocos[e.Position]));
                SetResult(Result.Ok, intent);
                Close();
            }
        }
        #endregion

        #region properties

        public List<String> RoverBaseTypeItems
        {
            get { return roverBaseTypeItems; }
            set
            {
                roverBaseTypeItems = value;
            }
        }

        /// <summary>
        /// Setting this changes the stored value only when SetSpinnerSelection reports success for
        /// the value's index in RoverBaseTypeItems; otherwise nothing changes.
        /// </summary>
        public string SelectedRoverBaseTypeItem
        {
            get
            {
                return selectedRoverBaseTypeItem;
            }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(roverBaseType, BaseCollectionMethods.GetConstIndex(RoverBaseTypeItems, value)))//rover base spinner
                {
                    selectedRoverBaseTypeItem = value;
                    // A value matching neither type string leaves pocos null, so the existing rows
                    // are kept but the adapter is still notified.
                    List<Services.Pcl.Poco.NamePoco> pocos = null;
                    if (selectedRoverBaseTypeItem == Resources.GetString(Resource.String.roverBaseType_rover))
                    {
                        // The list is reloaded from the service on each selection, so it reflects
                        // deletions made elsewhere.
                        roverConfigsPocos = PlateauService.receiverService.ListRoverConfig();
                        pocos = roverConfigsPocos;
                    }
                    else if (selectedRoverBaseTypeItem == Resources.GetString(Resource.String.roverBaseType_base))
                    {
                        baseConfigsPocos = PlateauService.receiverService.ListBaseConfig();
                        pocos = baseConfigsPocos;
                    }
                    if (pocos != null)
                    {
                        // Rows are rebuilt in the same order as the loaded configurations,
                        // preserving the position-to-configuration mapping.
                        roverBaseConfigsInfo.Clear();
                        foreach (var item in pocos)
                        {
                            List<string> rowdata = new List<string>();
                            rowdata.Add(item.Name);
                            rowdata.Add(item.UpdateTime.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture));
                            roverBaseConfigsInfo.Add(rowdata);
                        }
                    }
                    roverBaseConfigsAdapter.NotifyDataSetChanged();
                }
            }
        }
        #endregion
    }
}

/*
 * Creates or edits one coordinate system across four tab pages: datum, projection, horizontal
 * adjustment and vertical adjustment. OnCreateView reads the operation from a JSON argument and
 * decides whether a new system is being made. InitConfig loads the stored system and puts its
 * parts into fields on the tab pages. Accept has each page write its input back through SetConfig,
 * checks the result, and then creates or updates the system through coordSysService. The outcome
 * is reported through OnSetResult. The tab pages are created in InitSlideViewPager from FindViews,
 * so they must exist before InitConfig or Accept touches their fields.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using App.Droid.Methods;
using App.Droid.Utils;
using Services.Pcl.Poco;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Fragments
{
    public class CoordSysFragment : AtomBaseFragment
    {
        private LinearLayout coordSys;
        private SlideViewPager slideViewPager;
        private TableLayout coordSysTable;
        private EditText coorName;
        private CoordSysProjectionFragment projectionFragment;
        private CoordSysDatumFragment datumFragment;
        private CoordSysHorizontalAdjustFragment horizontalAdjustFragment;
        private CoordSysVerticalAdjustFragment verticalAdjustFragment;
        private CoordSysParam coorParam;
        private FragmentActivity fragmentActivity;
        /// <summary>
        /// The flag is true after a create and false after an update. The poco carries the system
        /// name, the zone name and the update time in local time.
        /// </summary>
        public event Action<CoordSysPoco, bool> OnSetResult;
        private ICrs coor;
        /// <summary>
        /// Filled only when IsNew is true. Accept uses it to reject a name that is already taken.
        /// </summary>
        private List<String> existCoors;
        /// <summary>
        /// True for ADD_NEW and ADD_NEW_RECOMMEND. Both EDIT types leave it false, which locks the
        /// name field and makes Accept update instead of create.
        /// </summary>
        protected bool IsNew;
        /// <summary>
        /// Set by the caller. It is passed as the width to SlideViewPager.Initialize.
        /// </summary>
        public Int32 viewPagerWidth;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Parsed before the base call, so coorParam and IsNew are already set for the view
            // setup steps that read them. The arguments must hold the JSON under NavToKey.
            coorParam = JsonConvert.DeserializeObject<CoordSysParam>(Arguments.GetString(ConstValue.NavToKey));
            IsNew = coorParam.type == OperationType.ADD_NEW || coorParam.type == OperationType.ADD_NEW_RECOMMEND ? true : false;
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        protected override void DestroyObjects()
        {

        }

        protected override void DestroyEvents()
        {
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_setting_coordsys, container, false);
        }

        [Obsolete]
        public override void OnAttach(Android.App.Activity activity)
        {
            // The activity must be a support FragmentActivity, because its SupportFragmentManager
            // hosts the four tab pages.
            fragmentActivity = (FragmentActivity)activity;
            base.OnAttach(activity);
        }

        //获取页面控件
        protected override void FindViews()
        {
            try
            {
                coordSysTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.coordsys_table);
                coorName = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.coordsys_coord);
                // When editing, the name cannot change. The update in Accept is looked up by the
                // loaded system's stored name.
                if (!IsNew)
                {
                    coorName.Enabled = false;
                }
                coordSys = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.coordsys);
                InitSlideViewPager();
            }
            catch (Exception ex)
            {
                Logger<CoordSysFragment>(this).Error(ex.ToString());
            }
        }

        private void InitSlideViewPager()
        {
            slideViewPager = BaseViewMethods.FindViewById<SlideViewPager>(viewList, view, Resource.Id.coordsys_slideViewPager1);
            // The limit of 4 equals the number of tab pages built below.
            slideViewPager.SetPagerOffsetLimited(4);
            // The order of these titles must match the order of the fragment list, so title i
            // labels page i.
            var titles = new List<String>() { Resources.GetString(Resource.String.fragment_setting_coordsys_datum),
                                              Resources.GetString(Resource.String.fragment_setting_coordsys_projection),
                                              Resources.GetString(Resource.String.fragment_setting_coordsys_horizontal_Adjustment),
                                              Resources.GetString(Resource.String.fragment_setting_coordsys_vertical_Adjustment)};
            datumFragment = new CoordSysDatumFragment();
            projectionFragment = new CoordSysProjectionFragment();
            horizontalAdjustFragment = new CoordSysHorizontalAdjustFragment();
            verticalAdjustFragment = new CoordSysVerticalAdjustFragment();
            var fragments = new List<Android.Support.V4.App.Fragment>() { datumFragment, projectionFragment, horizontalAdjustFragment, verticalAdjustFragment };
            slideViewPager.Initialize(titles, fragmentActivity.SupportFragmentManager, fragments, viewPagerWidth, BaseMethods.GetViewPagerTitleColor());
        }

        protected override void InitFields()
        {

        }

        //参数配置
        protected override void InitConfig()
        {
            try
            {
                if (IsNew)
                {
                    // Existing system names plus the zone names of the customized system form the
                    // set of names a new system may not reuse.
                    existCoors = PlateauService.coordSysService.ListCoordSys(false);
                    existCoors.AddRange(PlateauService.coordSysService.GetZoneNamesOfSystem(PlateauService.coordSysService.CustomizedSystem));
                }

                // A plain new system starts with an empty name and leaves the tab pages with their
                // own defaults.
                if (coorParam.type == OperationType.ADD_NEW)
                {
                    coorName.Text = string.Empty;
                }
                else if (coorParam.type == OperationType.EDIT_OLD || coorParam.type == OperationType.ADD_NEW_RECOMMEND || coorParam.type == OperationType.EDIT_OLD_IN_MANAGER)
                {
                    //获取指定坐标系
                    coor = PlateauService.coordSysService.GetCoordSys(coorParam.coordSysPoco.SystemName, coorParam.coordSysPoco.ZoneName);

                    if (coor != null)
                    {
                        // If the stored system has no datum but the parameter names one, the datum
                        // is looked up by exact name among the supported datums. Find gives null
                        // when no name matches.
                        datumFragment.datum = coor.Datum == null && !string.IsNullOrWhiteSpace(coorParam.datum) ? PlateauService.coordSysService.SupportedDatums.ToList().Find(x => x.Name.Equals(coorParam.datum)) : coor.Datum;
                        datumFragment.geoid = coor.Geoid;
                        datumFragment.shiftGrid = coor.ShiftGrid;
                        projectionFragment.projection = coor.Projection;
                        horizontalAdjustFragment.horizontalAdjust = coor.HorizAdjustment;
                        verticalAdjustFragment.verticalAdjust = coor.VertAdjustment;
                    }

                    // A recommended system copies the loaded parameters but clears the name, so
                    // the user must enter a new one. Other cases show the display form of the
                    // stored name.
                    if (coorParam.type == OperationType.ADD_NEW_RECOMMEND)
                    {
                        coorName.Text = string.Empty;
                    }
                    else if (coor != null)
                    {
                        coorName.Text = AtomTypeParseMethods.GetZoneShowName(context.Resources, coor.Name);
                    }
                }

                //如果加密码则控件只可读
                if (!string.IsNullOrWhiteSpace(PlateauService.coordSysService.GetPassword()) && coorParam.type != OperationType.EDIT_OLD_IN_MANAGER)
                {
                    // The manager edit path skips this block, so all four pages stay editable
                    // there.
                    datumFragment.isEncryption = true;
                    projectionFragment.isEncryption = true;
                    horizontalAdjustFragment.isEncryption = true;
                    verticalAdjustFragment.isEncryption = true;
                }
            }
            catch (Exception ex)
            {
                // A failed load shows a generic alert and logs the error. Page fields set before
                // the exception keep their values.
                BasePopupMethods.AlertOK(context, Resource.String.common_operation_fail);
                Logger<CoordSysFragment>(this).Error(ex.ToString());
            }
        }

        //初始化页面控件
        protected override void InitViews()
        {
            
        }

        /// <summary>
        /// Returns false at the first failed check. The checks run in this order: the name must not
        /// be blank; each page's SetConfig(true) must succeed, in tab order; a datum that is
        /// present needs an ellipsoid, though a null datum passes; a projection is required. The
        /// method returns true only after the service gives back a non-null system and OnSetResult
        /// has been raised.
        /// </summary>
        public Boolean Accept()
        {
            try
            {
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, coorName.Text, Resource.String.validate_field_cannot_empty))
                {
                    return false;
                }

                if (!datumFragment.SetConfig(true))
                {
                    return false;
                }

                if (!projectionFragment.SetConfig(true))
                {
                    return false;
                }

                if (!horizontalAdjustFragment.SetConfig(true))
                {
                    return false;
                }

                if (!verticalAdjustFragment.SetConfig(true))
                {
                    return false;
                }

                if (datumFragment.datum != null && datumFragment.datum.Ellipsoid == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.alert_utils_set_datum);
                    return false;
                }

                if (projectionFragment.projection == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.alert_utils_set_projection);
                    return false;
                }

                if (IsNew)
                {
                    // Runs only for new systems. A match in existCoors stops the save.
                    if (BaseValidateMethods.isInputExist(context, coorName.Text, existCoors, true))
                    {
                        return false;
                    }

                    //将对应参数值设置在coor中
                    coor = PlateauService.coordSysService.CreateCoordSys(coorName.Text, datumFragment.datum, datumFragment.geoid, 
                        datumFragment.shiftGrid, projectionFragment.projection, horizontalAdjustFragment.horizontalAdjust, verticalAdjustFragment.verticalAdjust);

                    // A null return from CreateCoordSys means the save failed, so the user is
                    // alerted and no result is raised.
                    if (coor != null)
                    {
                        OnSetResult?.Invoke(new CoordSysPoco(coor.SystemName, coor.Name, coor.UpdatedUtc.ToLocalTime(), null), true);
                        return true;
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.alert_setting_save_failed);
                        return false;
                    }
                }

                // The update is keyed by the raw stored name of the loaded system, not the
                // display form shown in the name field.
                var updatedCoor = PlateauService.coordSysService.UpdateCoordSys(coor?.Name ?? coorName.Text, datumFragment.datum, datumFragment.geoid, datumFragment.shiftGrid, projectionFragment.projection, horizontalAdjustFragment.horizontalAdjust, verticalAdjustFragment.verticalAdjust);

                if (updatedCoor == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.alert_setting_update_failed);
                    return false;
                }

                // Unlike the create path, which passes null as the fourth argument, this passes
                // the service itself.
                OnSetResult?.Invoke(new CoordSysPoco(updatedCoor.SystemName, updatedCoor.Name, updatedCoor.UpdatedUtc.ToLocalTime(), PlateauService.coordSysService), false);
                return true;
            }
            catch (Exception e)
            {
                // Any exception from the pages or the service ends as a generic alert and a false
                // return.
                BasePopupMethods.AlertOK(context, Resource.String.common_operation_fail);
                Logger<CoordSysFragment>(this).Error(e.ToString());
                return false;
            }
        }
    }
}

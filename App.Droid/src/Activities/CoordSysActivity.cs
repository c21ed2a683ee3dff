/*
 * Runs an Android screen that creates, views, edits, duplicates or calibrates a coordinate system.
 * Initialize reads a JSON CoordSysParam from the launching intent and uses its type to decide
 * whether the record is new. It also adds an accept action to the action bar, except when
 * calibrating. InitSlideViewPager creates four fragments (datum, projection, horizontal adjustment
 * and vertical adjustment), and InitConfig writes the loaded system's parts into their fields, so
 * those fragments must exist before InitConfig runs. Accept reads each fragment's edits back
 * through SetConfig, validates them, creates or updates the system through the coordinate system
 * service, and returns a serialized CoordSysPoco to the caller.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Widget;
using Base.Droid;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using System;
using System.Linq;
using Trimble.Ems.Cross;
using App.Droid.Fragments;
using App.Droid.Methods;
using Android.Views;
using System.Text;
using Trimble.Ssi.Protocol;
using Android.Content;
using App.Droid.Utils;
using System.Collections.Generic;
using Services.Pcl.Poco;
using Services.Pcl.Interface;
using Trimble.Ems.Lsi;

namespace App.Droid.Activities
{
    [Activity(Label = "CoordSysActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = (ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection))]
    public class CoordSysActivity : AtomBaseActivity
    {
        LinearLayout coordSys;
        SlideViewPager slideViewPager;
        TableLayout coordSysTable;
        EditText coorName;

        /// <summary>
        /// Shared between setup and Accept: InitConfig writes the stored values into these
        /// fragments, and Accept reads the edited values back from them.
        /// </summary>
        CoordSysProjectionFragment projectionFragment;
        CoordSysDatumFragment datumFragment;
        CoordSysHorizontalAdjustFragment horizontalAdjustFragment;
        CoordSysVerticalAdjustFragment verticalAdjustFragment;

        /// <summary>
        /// Request deserialized from the intent; its type selects the mode, and its typeActivity is
        /// the target of the result intent.
        /// </summary>
        CoordSysParam coorParam;
        /// <summary>
        /// Holds the system loaded in InitConfig; on creation it is replaced by the newly created
        /// system.
        /// </summary>
        ICrs coor;
        /// <summary>
        /// Filled only when IsNew, and used in Accept to reject a name that is already taken.
        /// </summary>
        List<string> existCoors;

        /// <summary>
        /// True for Create and Duplicate. It decides whether the name can be edited and whether
        /// Accept creates or updates.
        /// </summary>
        protected bool IsNew;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.L_CoordSys);
        }

        protected override void Initialize()
        {
            coorParam = JsonConvert.DeserializeObject<CoordSysParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            // View, Edit and Calibrate count as existing records.
            IsNew = (coorParam.type == OperationType.Create || coorParam.type == OperationType.Duplicate);

            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.Coordinate_System), PlateauService.jobService.ActiveJob);
                // In calibrate mode no accept action is added, so Accept cannot be reached from
                // the action bar.
                if (coorParam.type != OperationType.Calibrate)
                {
                    actions = new List<CustomViewAction>() 
                    { 
                        new CustomViewAction(Resource.Drawable.ic_action_check, Accept)
                    };

                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.CL_TitleRight, actions);
                }
            }

            // Runs only after coorParam and IsNew have been set.
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            try
            {
                coordSysTable = viewList.FindViewById<TableLayout>(this, Resource.Id.coordSysTable);
                coorName = viewList.FindViewById<EditText>(this, Resource.Id.coorName);
                // For an existing system the name is locked, because UpdateCoordSys in Accept is
                // keyed by the text of this box.
                if (!IsNew)
                {
                    coorName.Enabled = false;
                }

                coordSys = viewList.FindViewById<LinearLayout>(this, Resource.Id.coordSys);

                InitSlideViewPager();
            }
            catch (Exception ex)
            {
                // Failures here are only logged, and the screen stays open.
                this.Logger().Error(ex.ToString());
            }
        }

        private void InitSlideViewPager()
        {
            slideViewPager = viewList.FindViewById<SlideViewPager>(this, Resource.Id.slideViewPager);
            // The argument matches the four pages built below.
            slideViewPager.SetPagerOffsetLimited(4);
            // Titles and fragments are matched by position, so both lists must keep the order
            // datum, projection, grid, height.
            var titles = new List<string>()
            {
                Resources.GetString(Resource.String.Coordinate_System_Page_Geodetic_Transformation),
                Resources.GetString(Resource.String.Coordinate_System_Page_Projection),
                Resources.GetString(Resource.String.Coordinate_System_Page_Grid),
                Resources.GetString(Resource.String.Coordinate_System_Page_Height)
            };
            datumFragment = new CoordSysDatumFragment();
            projectionFragment = new CoordSysProjectionFragment();
            horizontalAdjustFragment = new CoordSysHorizontalAdjustFragment();
            verticalAdjustFragment = new CoordSysVerticalAdjustFragment();
            var fragmentList = new List<Android.Support.V4.App.Fragment>
            {
                datumFragment, projectionFragment, horizontalAdjustFragment, verticalAdjustFragment
            };
            slideViewPager.Initialize(titles, SupportFragmentManager, fragmentList,
                Resources.DisplayMetrics.WidthPixels, BaseMethods.GetViewPagerTitleColor());
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            try
            {
                if (IsNew)
                {
                    // Names already in use are the listed systems plus the zone names under the
                    // customized system.
                    existCoors = PlateauService.coordSysService.ListCoordSys(false);
                    existCoors.AddRange(PlateauService.coordSysService.GetZoneNamesOfSystem(PlateauService.coordSysService.CustomizedSystem));
                }

                if (coorParam.type == OperationType.Create)
                {
                    coorName.Text = string.Empty;
                }
                else if (coorParam.type == OperationType.View || coorParam.type == OperationType.Edit || coorParam.type == OperationType.Duplicate || coorParam.type == OperationType.Calibrate)
                {
                    coor = PlateauService.coordSysService.GetCoordSys(coorParam.coordSysPoco.SystemName, coorParam.coordSysPoco.ZoneName);
                    if (coor != null)
                    {
                        // If the stored system has no datum but the request names one, the datum
                        // is looked up among the supported datums by exact name. Find yields null
                        // when no name matches, so the datum fragment then starts empty.
                        datumFragment.datum = coor.Datum == null && !string.IsNullOrWhiteSpace(coorParam.datum) ?
                                              PlateauService.coordSysService.SupportedDatums.ToList().Find(x => x.Name.Equals(coorParam.datum)) :
                                              coor.Datum;

                        datumFragment.geoid = coor.Geoid;
                        datumFragment.shiftGrid = coor.ShiftGrid;
                        projectionFragment.projection = coor.Projection;
                        horizontalAdjustFragment.horizontalAdjust = coor.HorizAdjustment;
                        verticalAdjustFragment.verticalAdjust = coor.VertAdjustment;
                    }

                    // A duplicate copies every setting but starts with a blank name, so the user
                    // has to supply one that Accept checks against existCoors.
                    if (coorParam.type == OperationType.Duplicate)
                    {
                        coorName.Text = string.Empty;
                    }
                    else
                    {
                        // If loading failed (coor is null), the name field keeps whatever the
                        // layout gave it.
                        if (coor != null)
                            coorName.Text = coor.Name;
                    }
                }

                // A non-blank stored password flags all four fragments as encrypted, except in
                // calibrate mode.
                if (!string.IsNullOrWhiteSpace(PlateauService.coordSysService.GetPassword()) && coorParam.type != OperationType.Calibrate)
                {
                    datumFragment.isEncryption = true;
                    projectionFragment.isEncryption = true;
                    horizontalAdjustFragment.isEncryption = true;
                    verticalAdjustFragment.isEncryption = true;
                }
            }
            catch (Exception ex)
            {
                // Loading errors show the open-failure alert and are logged, but the activity is
                // not closed.
                BasePopupMethods.AlertOK(this, Resource.String.Failed_to_open);
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
        }

        private void Accept(object sender, EventArgs e)
        {
            try
            {
                // A blank or whitespace-only name shows a popup and stops.
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, coorName.Text, Resource.String.The_name_cannot_be_empty))
                {
                    return;
                }

                // Each SetConfig(true) copies a fragment's inputs into its fields. The checks run
                // in page order, and the first failure stops the rest, so later fragments are not
                // applied.
                if (!datumFragment.SetConfig(true))
                {
                    return;
                }

                if (!projectionFragment.SetConfig(true))
                {
                    return;
                }

                if (!horizontalAdjustFragment.SetConfig(true))
                {
                    return;
                }

                if (!verticalAdjustFragment.SetConfig(true))
                {
                    return;
                }

                // A missing datum is allowed, but a datum without an ellipsoid is rejected.
                if (datumFragment.datum != null && datumFragment.datum.Ellipsoid == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.No_local_gedetic_ellipsoid);
                    return;
                }

                // A projection is required in every mode that reaches this point.
                if (projectionFragment.projection == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.No_local_projection);
                    return;
                }

                if (IsNew)
                {
                    // Stops, leaving the screen open, when the typed name is already in
                    // existCoors.
                    if (BaseValidateMethods.isInputExist(this, coorName.Text, existCoors, true)) return;

                    // Builds the new system from the current values of the four fragments.
                    coor = PlateauService.coordSysService.CreateCoordSys(coorName.Text, datumFragment.datum, datumFragment.geoid,
                        datumFragment.shiftGrid, projectionFragment.projection, horizontalAdjustFragment.horizontalAdjust, verticalAdjustFragment.verticalAdjust);

                    // A null result is reported to the user as a same-name conflict.
                    if (coor != null)
                    {
                        // The create flag is true, and no service is passed into the returned
                        // poco.
                        SetResult(new CoordSysPoco(coor.SystemName, coor.Name, coor.UpdatedUtc, null, false), true);
                        Close();
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.Exist_the_same_name_coordinate_system);
                    }
                }
                else
                {
                    // Updates the system whose name is in the locked name box, using the same
                    // fragment values as creation.
                    ICrs crs= PlateauService.coordSysService.UpdateCoordSys(coorName.Text, datumFragment.datum, datumFragment.geoid,
                        datumFragment.shiftGrid, projectionFragment.projection, horizontalAdjustFragment.horizontalAdjust, verticalAdjustFragment.verticalAdjust);

                    if (crs == null)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.Coordinate_System_exist);
                        return ;
                    }
                    // The create flag is false, and this poco does receive the coordinate system
                    // service.
                    SetResult(new CoordSysPoco(crs.SystemName, crs.Name, crs.UpdatedUtc, PlateauService.coordSysService, false), false);
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one during an edit, shows the create-failure alert and
                // is logged.
                BasePopupMethods.AlertOK(this, Resource.String.Failed_to_create);
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the reply intent for coorParam.typeActivity. It carries the create flag under
        /// CoordSysManageType and the JSON-serialized poco under NavBackKey, and it is returned
        /// with Result.Ok.
        /// </summary>
        private void SetResult(CoordSysPoco poco, bool create)
        {
            var intent = new Intent(this, coorParam.typeActivity);
            intent.PutExtra(AtomConst.CoordSysManageType, create);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));
            SetResult(Result.Ok, intent);
        }
    }
}

/*
 * Builds the shared main screen for derived activities: an action-bar switch icon that shows the
 * current positioning instrument type, a popup that offers a change to the other type, and the
 * six-entry main grid. SetActionBarViews must run before the popup opens, because Switch places
 * the popup using switchView. DestroyObjectsHandler later removes the click handler that
 * SetActionBarViews attached. Derived classes supply the popup's parent view and the actual switch
 * through virtual hooks. When no instrument series is stored, GetInstrumentSerie stores
 * GPS_SPSeries and returns it.
 */
using AppSPSeries.Droid;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Java.Util;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace App.Droid.Activities
{
    /// <summary>
    /// The screen is locked to portrait. The listed configuration changes are handled without
    /// recreating the activity, so fields such as popupWindow keep their values through them.
    /// </summary>
    [Activity(Label = "MainActivity" ,ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom")]
    public abstract class MainBaseActivity : AppBaseActivity
    {
        #region 成员变量

        /// <summary>
        /// Created on the first Switch call and reused afterwards; each later call toggles it
        /// between shown and dismissed.
        /// </summary>
        private PopupWindow popupWindow;
        /// <summary>
        /// Set only in SetActionBarViews. Switch reads its screen position and size to place the
        /// popup, so it must be set before the icon is tapped.
        /// </summary>
        private ImageView switchView;
        private TextView switchTo;

        #endregion

        #region ActionBar设定

        /// <summary>
        /// Inflates action_switch into the action bar and sends clicks on atom_action_switch to
        /// Switch. The icon shows where a switch would go: a total station gets the receiver icon
        /// and a rover gets the total-station icon. Any other type keeps the layout's default
        /// image.
        /// </summary>
        protected void SetActionBarViews(ActionBar actionBar)
        {
            var customViewActions = new List<CustomViewAction> { 
                new CustomViewAction(Resource.Id.atom_action_switch, Switch)
            };

            var customViews = BaseActionBarMethods.setActionBarCustomView(this, actionBar, Resource.Layout.action_switch, customViewActions);
            if (customViews != null && customViews.Count > 0)
            {
                switchView = (ImageView)customViews[0];

                var instrumentType = PlateauService.utilService.GetInstrumentType();
                if (instrumentType == PositionInstrumentType.ConventionalTotalStation)
                {
                    switchView.SetImageResource(Resource.Drawable.ic_action_switch_receiver);
                }
                else if (instrumentType == PositionInstrumentType.Rover)
                {
                    switchView.SetImageResource(Resource.Drawable.ic_action_switch_total_station);
                }
            }
        }

        /// <summary>
        /// EventHandler-shaped overload, so the same method group can be added here and removed
        /// again in DestroyObjectsHandler.
        /// </summary>
        private void Switch(object sender, EventArgs e)
        {
            Switch();
        }

        /// <summary>
        /// Builds the popup and hooks switchTo only once, on the first call. Any exception thrown
        /// while building or showing the popup is logged instead of being rethrown.
        /// </summary>
        private void Switch()
        {
            try
            {
                if (popupWindow == null)
                {
                    var view = LayoutInflater.From(this).Inflate(Resource.Layout.switch_selection, null);

                    popupWindow = new PopupWindow(view, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
                    popupWindow.Touchable = true;
                    // A background drawable is set together with OutsideTouchable, so a touch
                    // outside the popup dismisses it.
                    popupWindow.SetBackgroundDrawable(new ColorDrawable(Color.White));
                    popupWindow.OutsideTouchable = true;
                    popupWindow.AnimationStyle = Resource.Style.Animations_FromTopRight_ToBottomLeft;

                    switchTo = view.FindViewById<TextView>(Resource.Id.switch_selection_switch_to);
                    switchTo.Click += (o, e) =>
                    {
                        // The switch goes to the other kind: a total station to a rover, anything else to a total station.
                        SwitchHandler(PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.ConventionalTotalStation ? PositionInstrumentType.Rover : PositionInstrumentType.ConventionalTotalStation);
                    };
                }

                if (popupWindow.IsShowing)
                {
                    popupWindow.Dismiss();
                }
                else
                {
                    // The label is chosen each time the popup opens, because the instrument type
                    // may have changed since the last opening. For a type other than these two,
                    // the previous text stays.
                    var instrumentType = PlateauService.utilService.GetInstrumentType();
                    if (instrumentType == PositionInstrumentType.ConventionalTotalStation)
                    {
                        switchTo.SetText(Resource.String.switch_to_gnss);
                    }
                    else if (instrumentType == PositionInstrumentType.Rover)
                    {
                        switchTo.SetText(Resource.String.switch_to_optical);
                    }

                    var location = new int[2];
                    switchView.GetLocationOnScreen(location);
                    // Anchors the popup at the icon's bottom-right corner in screen coordinates.
                    // For example, an icon at (900, 40) that is 96×96 places the popup at (996,
                    // 136).
                    popupWindow.ShowAtLocation(GetSwitchParentView(), GravityFlags.NoGravity, location[0] + switchView.Width, location[1] + switchView.Height);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Hook for derived classes to supply the parent view that ShowAtLocation needs; the base
        /// returns null.
        /// </summary>
        protected virtual View GetSwitchParentView()
        {
            return null;
        }

        /// <summary>
        /// Receives the target type when the popup option is tapped; the base does nothing.
        /// </summary>
        protected virtual void SwitchHandler(PositionInstrumentType instrumentType)
        {
        }

        #endregion

        #region 通用事件

        protected virtual void ShowAbout()
        {
        }

        #endregion

        #region 资源释放

        /// <summary>
        /// Finds the switch view again by id, detaches Switch from it and disposes the wrapper. If
        /// no view with that id exists, nothing happens.
        /// </summary>
        protected void DestroyObjectsHandler()
        {
            var atomActionSwitch = FindViewById(Resource.Id.atom_action_switch);
            if (atomActionSwitch != null)
            {
                atomActionSwitch.Click -= Switch;
                atomActionSwitch.Dispose();
            }
        }

        #endregion

        #region 选择仪器系列

        protected void UserSelectInstrumentSeries()
        {
        }

        #endregion

        #region GridView方法

        /// <summary>
        /// Builds a new list on each call, so a caller can change items, for example through
        /// ChangeOpticalSurveyIcon, without affecting later calls. The entries come in this order:
        /// job, manage, survey, application, tools, about.
        /// </summary>
        protected List<GridItem> GetGridItem()
        {
            return new List<GridItem>
            {
                new GridItem
                {
                    ImageId = AppSPSeries.Droid.Resource.Drawable.ic_main_job,
                    TextId = AppBase.Droid.Resource.String.job
                },
                new GridItem
                {
                    ImageId = AppSPSeries.Droid.Resource.Drawable.ic_main_management,
                    TextId = AppBase.Droid.Resource.String.manage
                },
                new GridItem
                {
                    ImageId = AppSPSeries.Droid.Resource.Drawable.ic_main_survey,
                    TextId = AppBase.Droid.Resource.String.survey
                },
                new GridItem
                {
                    ImageId = AppSPSeries.Droid.Resource.Drawable.ic_application,
                    TextId = AppBase.Droid.Resource.String.application
                },
                new GridItem
                {
                    ImageId = AppSPSeries.Droid.Resource.Drawable.ic_main_tools,
                    TextId = AppBase.Droid.Resource.String.tools
                },
                new GridItem
                {
                    ImageId = AppSPSeries.Droid.Resource.Drawable.ic_main_about,
                    TextId = AppBase.Droid.Resource.String.about
                }
            };
        }

        protected void ActionHandler(List<Action> actions)
        {
        }

        #endregion

        #region 初始化事件

        /// <summary>
        /// 获取当前所选仪器系列
        /// </summary>
        /// <returns>默认系列：GPS SPSeries</returns>
        protected InstrumentSeries GetInstrumentSerie()
        {
            // None means no series has been chosen yet. The default is stored as well, so later
            // reads return the same value.
            var instrumentSeries = PlateauService.instrumentService.GetInstrumentSerie();
            if (instrumentSeries == InstrumentSeries.None)
            {
                PlateauService.instrumentService.SetInstrumentSerie(InstrumentSeries.GPS_SPSeries);
                instrumentSeries = InstrumentSeries.GPS_SPSeries;
            }

            return instrumentSeries;
        }

        protected virtual void InitTpsdkLicense()
        {
        }

        #endregion

        #region 功能方法

        /// <summary>
        /// 光学仪器需要特殊处理的图标
        /// </summary>
        protected void ChangeOpticalSurveyIcon(PositionInstrumentType instrumentType, GridItem gridItem)
        {
            // Only the Rover type replaces the image; every other type leaves the item as it was.
            if (instrumentType == PositionInstrumentType.Rover)
            {
                gridItem.ImageId = AppSPSeries.Droid.Resource.Drawable.ic_main_survey_optical;
            }
        }

        #endregion
    }
}

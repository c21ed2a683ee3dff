/*
 * Gives instrument-connection fragments a shared abstract parent under AtomV4BaseFragment, with
 * portrait-only orientation and the same configuration-change settings as the activity bases.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content.PM;
using AppBase.Droid;
using AppSPSeries.Droid;
using App.Droid.Activities;
using App.Droid.Fragments;
using App.Droid.Methods;
using AppBase.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Services;
using Trimble.Ems.Bsi;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Bsi.Connection.RTCM;
using Trimble.Ems.Bsi.RTCM;
using App.Droid.Utils;
using Services.Pcl.Utils;
using Android.Graphics;
using Trimble.Ems.Bsi.Configuration;
using static Android.Views.View;
using Android.Content;

namespace App.Droid.Activities
{
    /// <summary>
    /// Abstract base fragment for instrument connection. All lifecycle hooks are empty here, so
    /// subclasses provide views, fields and event cleanup.
    /// </summary>
    [Activity(Label = "InstrumentConnectBaseFragment" , ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
    Icon = "@drawable/ic_action_atom")]
    public abstract class InstrumentConnectBaseFragment : AtomV4BaseFragment
    {
        #region 资源释放

        /// <summary>
        /// Because this body is empty, a subclass with no event subscriptions to detach can leave
        /// this override alone.
        /// </summary>
        protected override void DestroyEvents()
        {
        }

        /// <summary>
        /// No view lookups happen at this level, so any view fields a subclass declares stay null
        /// unless its own override fills them.
        /// </summary>
        protected override void FindViews()
        {
        }

        #endregion

        #region 初始化事件

        /// <summary>
        /// No base state is set here, so a subclass override does not need to call base.
        /// </summary>
        protected override void InitFields()
        {
        }

        /// <summary>
        /// Views keep their layout-defined state unless a subclass override changes them.
        /// </summary>
        protected override void InitViews()
        {
        }

        #endregion
    }
}

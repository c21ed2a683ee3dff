/*
 * Abstract base for device management screens. It replaces the inherited FindViews, InitFields,
 * InitViews and DestroyEvents steps with empty bodies and adds an empty virtual ResetDevicesList.
 * Derived screens override only the steps they use.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Utils;
using AppSPSeries.Droid;
using Base.Droid.Methods;
using Services.Pcl.Services;
using Services.Pcl.Utils;
using Trimble.Ems.Bsi;
using Trimble.Ems.Bsi.Sensors;
using AppBase.Droid;
using Android.Text;
using Android.Views.InputMethods;
using Android.Views;
using App.Droid.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "ManageDeviceActivity" ,ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
    Icon = "@drawable/ic_action_atom")]
    public abstract class ManageDeviceBaseActivity : AppBaseActivity
    {
        /// <summary>
        /// Virtual hook with an empty base body, so overriding it is optional.
        /// </summary>
        protected virtual void ResetDevicesList()
        {
        }

        #region 资源释放

        /// <summary>
        /// Empty override: subclasses that do not override this step again get no behaviour from
        /// it.
        /// </summary>
        protected override void DestroyEvents()
        {
        }

        protected override void FindViews()
        {
        }

        #endregion

        #region 初始化事件

        protected override void InitFields()
        {
        }

        protected override void InitViews()
        {
        }

        #endregion
    }
}

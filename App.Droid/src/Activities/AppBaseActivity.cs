/*
 * Base for the app's activities. It applies the saved language to the context, builds the screen
 * in a fixed order and tears it down in a fixed order. OnCreate calls SetContentView, then
 * Initialize runs FindViews, InitFields, InitConfig and InitViews, so the layout exists before
 * views are looked up. OnDestroy sets isDisposed, runs the subclass teardown, disposes viewList
 * and detaches tracked click handlers. Errors in these steps are logged, not rethrown.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content.Res;
using Android.Runtime;
using Base.Droid.Activities;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Android.Content;
using Android.Views;
using System.Collections.Generic;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    [Activity(Label = "AppBaseActivity")]
    /// <summary>
    /// 继承了SlidDeleteView
    /// 包含的连续点击快速，off事件处理操作
    /// </summary>
    public abstract class AppBaseActivity : BaseActivity
    {
        /// <summary>
        /// Views registered here are disposed, and the list is cleared, when the activity is
        /// destroyed.
        /// </summary>
        protected List<Android.Views.View> viewList = new List<Android.Views.View>();
        #region Init 初始化
        /// <summary>
        /// Paired by index with actions: OnDestroy removes actions[i].handler from
        /// actionViewList[i]'s Click, so actions needs at least as many entries as this list.
        /// </summary>
        protected List<Android.Views.View> actionViewList;
        protected List<CustomViewAction> actions;
        /// <summary>
        /// Becomes true at the start of OnDestroy, before any subclass teardown runs.
        /// </summary>
        protected bool isDisposed;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                Log.Logger(this.Class.SimpleName).Info("Enter " + this.Class.SimpleName);
                base.OnCreate(bundle);
                SetContentView();
                // Passing 0 for both animations shows the activity without a transition.
                this.OverridePendingTransition(0, 0);
                Initialize();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }


        protected override void OnDestroy()
        {
            try
            {
                Log.Logger(this.Class.SimpleName).Info("Leave " + this.Class.SimpleName);
                isDisposed = true;
                //销毁事件
                DestroyEvents();
                DestroyObjects();
                //清空所有数据和销毁
                BaseDisposeMethods.DisposeViews(viewList);
                viewList.Clear();
                if (null != actionViewList && null != actions)
                {
                    for (int i = 0; i < actionViewList.Count; i++)
                    {
                        actionViewList[i].Click -= actions[i].handler;
                        actionViewList[i].Dispose();
                    }
                }
                base.OnDestroy();
            }
            catch (Exception ex)
            {
                // Keeps the framework's own destroy step when an earlier teardown step throws.
                base.OnDestroy();
                this.Logger().Error(ex.ToString());
            }
        }
        protected abstract void SetContentView();
        /// <summary>
        /// 解除事件
        /// </summary>
        protected abstract void DestroyEvents();
        /// <summary>
        /// 释放资源
        /// </summary>
        protected abstract void DestroyObjects();
        /// <summary>
        /// 注入页面元素
        /// </summary>
        protected abstract void FindViews();
        protected abstract void InitFields();
        protected abstract void InitConfig();
        protected abstract void InitViews();
        protected virtual void Initialize()
        {
            try
            {
                FindViews();
                InitFields();
                InitConfig();
                InitViews();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        #endregion

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }
        protected override void AttachBaseContext(Context @base)
        {
            // Runs before OnCreate. It wraps the incoming context in one whose configuration
            // carries the locale built from CurrentLanguage.language, so resources load in the
            // chosen language.
            Context languageContext = AppBaseMethods.ChangeConext(@base, AppBaseMethods.GetLocaleByLanguage(CurrentLanguage.language.Language, CurrentLanguage.language.Country));
            base.AttachBaseContext(languageContext);
        }

        //长按返回键回到主页
        public override bool OnKeyLongPress([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // AppBaseConst.HomeActivity must be assigned before this runs. ClearTop finishes
                // the activities above an existing home instance instead of stacking a new one on
                // top.
                var intent = new Intent(this, AppBaseConst.HomeActivity);
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
                return true;
            }
            return base.OnKeyLongPress(keyCode, e);
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // Tracking the Back key lets the framework report a long press to OnKeyLongPress.
                // A short press is still turned into a normal back action on key-up.
                e.StartTracking();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
    }
}

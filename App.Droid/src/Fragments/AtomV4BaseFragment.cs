/*
 * Base for support-library fragments that inflate their view once and keep it across view
 * destruction. OnCreateView records the context, the inflater and the locale's decimal separator;
 * on the first call it also asks Inflat for the view and runs FindViews, InitFields, InitConfig
 * and InitViews. OnDestroyView only detaches the cached view from its parent, so a fragment
 * returning from the back stack reuses it without initializing again. OnDestroy runs the subclass
 * teardown and disposes the registered views and the cached one.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using System;
using System.Collections.Generic;
using Trimble.Ems.Cross;

namespace App.Droid.Fragments
{
    /// <summary>
    /// 自定义基本功能
    /// </summary>
    public abstract class AtomV4BaseFragment : Fragment
    {
        protected Android.Views.View view;
        protected Context context;
        protected LayoutInflater inflater;
        /// <summary>
        /// 处理对象
        /// </summary>
        protected List<Android.Views.View> viewList = new List<Android.Views.View>();
        protected bool isDisposed;
        /// <summary>
        /// The character the current locale writes between whole and fractional digits, for example
        /// ',' under a German locale and '.' under English.
        /// </summary>
        protected char decimalSeparator;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                context = Activity;
                this.inflater = inflater;
                decimalSeparator = (Java.Text.NumberFormat.GetInstance(context.Resources.Configuration.Locale) as Java.Text.DecimalFormat).DecimalFormatSymbols.DecimalSeparator;
                if (null == view)
                {
                    // Inflat returns null unless overridden. In that case view stays null, and
                    // Initialize runs again on every OnCreateView.
                    view = Inflat(container);
                    Initialize();
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                base.OnDestroyView();
                if (null != view)
                {
                    // A view can have only one parent, so the cached view is removed here; it can
                    // then be added to a new container next time.
                    ViewGroup parent = (ViewGroup)view.Parent;
                    if (parent != null)
                        parent.RemoveView(view);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected abstract void FindViews();
        protected abstract void InitFields();
        protected abstract void InitConfig();
        protected abstract void InitViews();

        protected virtual Android.Views.View Inflat(ViewGroup container)
        {
            return null;
        }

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

        /// <summary>
        /// Returns true unless a subclass overrides it; this default ignores the warning flag.
        /// </summary>
        public virtual bool SetConfig(bool warning)
        {
            return true;
        }

        public override void OnDestroy()
        {
            try
            {
                // Set before the subclass teardown, so DestroyEvents and DestroyObjects already
                // see the fragment as disposed.
                isDisposed = true;
                //销毁事件
                DestroyEvents();
                DestroyObjects();
                //清空所有数据和销毁
                Base.Droid.Methods.BaseDisposeMethods.DisposeViews(viewList);
                viewList.Clear();
                if (null != view)
                {
                    Base.Droid.Methods.BaseDisposeMethods.DisposeView(view);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
            finally
            {
                // Runs even if an earlier step throws.
                base.OnDestroy();
            }
        }

        /// <summary>
        /// 解除事件
        /// </summary>
        protected abstract void DestroyEvents();
        /// <summary>
        /// 释放资源
        /// </summary>
        protected abstract void DestroyObjects();
    }
}

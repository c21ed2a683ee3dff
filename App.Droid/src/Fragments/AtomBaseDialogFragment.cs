/*
 * Base for dialog fragments whose setup and teardown are split into fixed abstract steps.
 * OnCreateView stores the activity as context, inflates the layout returned by Inflat, reads the
 * locale's decimal separator and runs Initialize. OnDestroyView unhooks events, disposes objects,
 * then disposes each view in viewList and finally the root view.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Base.Droid.Methods;
using Trimble.Ems.Cross;

namespace App.Droid.Fragments
{
    public abstract class AtomBaseDialogFragment : Android.App.DialogFragment
    {
        protected View view;
        protected Context context;
        protected LayoutInflater inflater;

        /// <summary>
        /// Views collected during lookup so teardown can dispose them. It is cleared on destroy so
        /// a later recreation starts empty.
        /// </summary>
        protected List<View> viewList = new List<View>();

        /// <summary>
        /// Set at the start of teardown, before any disposal step.
        /// </summary>
        protected bool isDisposed;
        protected char decimalSeparator;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                Log.Logger(Class.SimpleName).Info(string.Concat("Enter ", Class.SimpleName));
                context = Activity;
                this.inflater = inflater;
                view = Inflat(container);
                // For example, a locale that writes 1,5 yields ',' here.
                decimalSeparator = ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(context.Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;
                Initialize();
                return view;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                // On failure it returns whatever was inflated, which may be null.
                return view;
            }
        }

        public override void OnDestroyView()
        {
            try
            {
                Log.Logger(Class.SimpleName).Info(string.Concat("Leave ", Class.SimpleName));
                // Events are unhooked before objects and views are disposed, so no handler runs
                // against disposed resources.
                isDisposed = true;
                DestroyEvents();
                DestroyObjects();
                BaseDisposeMethods.DisposeViews(viewList);
                viewList.Clear();
                BaseDisposeMethods.DisposeView(view);
                base.OnDestroyView();
            }
            catch (Exception ex)
            {
                // base.OnDestroyView is still called when teardown throws.
                base.OnDestroyView();
                Log.Logger(this).Error(ex.ToString());
            }
        }

        protected virtual View Inflat(ViewGroup container)
        {
            // Returns null unless a subclass overrides it.
            return null;
        }

        protected virtual void Initialize()
        {
            try
            {
                // FindViews runs first so the later steps can use the views. An exception stops
                // the remaining steps and is only logged.
                FindViews();
                InitFields();
                InitConfig();
                InitViews();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        protected abstract void FindViews();
        protected abstract void InitFields();
        protected abstract void InitConfig();
        protected abstract void InitViews();
        protected abstract void DestroyEvents();
        protected abstract void DestroyObjects();
    }
}

/*
 * Shows the data points list and hands the user's choice back to the activity type named in the
 * navigation parameter read from the intent. It returns either a chosen point or a stakeout index,
 * serialized as JSON. A DataPointsFragment fills the root layout, and its two selection events are
 * subscribed when it is created and removed in DestroyEvents. The action bar's search action opens
 * a dialog that passes the typed name to the fragment. The filter action lays a
 * PointFilterFragment over the same container, seeds it with the fragment's current filter values
 * and writes the new values back on OK.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Collections.Generic;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Android.Text;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Android.Content;

namespace App.Droid.Activities
{
    [Activity(Label = "SurveyPointListActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection))]
    public class DataPointsActivity : AtomFragmentBaseActivity
    {
        /// <summary>
        /// Created in GetFragment, which also subscribes its two selection events; it must stay the
        /// same instance so DestroyEvents can unsubscribe and dispose it.
        /// </summary>
        private DataPointsFragment dataPointsFragment;
        /// <summary>
        /// Read from the NavToKey extra in Initialize; its typeActivity is the target class of
        /// every result intent this activity builds.
        /// </summary>
        private ViewPointsParam pointsParam;
        /// <summary>
        /// Created lazily on the first filter tap and then reused, so its OnCancel and OnOk
        /// handlers are attached only once.
        /// </summary>
        private PointFilterFragment pointFilterFragment;

        #region Base methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The content fragment goes into rootLayout, the same container the filter fragment is
            // later added to, so the filter overlays the list rather than replacing it.
            this.LoadFragment(bundle, Resource.Id.rootLayout, Intent, false);
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.StakeoutDataPoints);
        }

        protected override void Initialize()
        {
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.DataPointsActivity_Header),
                    PlateauService.jobService.ActiveJob);
                // FilterPoints and RemoveFilterFragment hide and show the first view in the list
                // this call returns, so the order of these actions matters there.
                this.actions = new List<CustomViewAction> { new CustomViewAction(Resource.Id.atom_pcc_search_image, new EventHandler(SearchPoint)),
                                                            new CustomViewAction(Resource.Id.filterImage, new EventHandler(FilterPoints)) };
                this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.DataPointsHeader, this.actions);
            }

            // Both selection handlers dereference pointsParam, so a missing or malformed extra
            // surfaces later as a failure when a point is picked.
            pointsParam = JsonConvert.DeserializeObject<ViewPointsParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            if (dataPointsFragment != null)
            {
                // Removing a freshly created delegate still detaches the earlier handler, because
                // delegate removal matches on target and method, not on instance.
                dataPointsFragment.OnSelectPoint -= new Action<PointPoco>(dataPointsFragment_OnSelectPoint);
                dataPointsFragment.OnStakeoutSelectPointIndex -= new Action<int>(dataPointsFragment_OnStakeoutSelectPointIndex);
            }
            BaseDisposeMethods.DisposeFragment(dataPointsFragment);
        }

        protected override void DestroyObjects()
        {
        }

        protected override Fragment GetFragment()
        {
            dataPointsFragment = new DataPointsFragment();
            dataPointsFragment.OnSelectPoint += new Action<PointPoco>(dataPointsFragment_OnSelectPoint);
            dataPointsFragment.OnStakeoutSelectPointIndex += new Action<int>(dataPointsFragment_OnStakeoutSelectPointIndex);
            return dataPointsFragment;
        }

        #endregion

        #region Event methods

        /// <summary>
        /// The whole point is returned under NavBackKey, the same key the index handler uses, so
        /// the caller must know which kind of JSON it requested.
        /// </summary>
        private void dataPointsFragment_OnSelectPoint(PointPoco point)
        {
            Intent intent = new Intent(this, pointsParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(point));
            SetResult(Result.Ok, intent);
            Close();
        }

        /// <summary>
        /// The index is serialized as a bare JSON number; for example, index 3 is returned as the
        /// string "3" under NavBackKey.
        /// </summary>
        private void dataPointsFragment_OnStakeoutSelectPointIndex(int index)
        {
            Intent intent = new Intent(this, pointsParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(index));
            SetResult(Result.Ok, intent);
            Close();
        }

        private void PreviewLine(object sender, EventArgs e)
        {
        }

        private void SearchPoint(object sender, System.EventArgs e)
        {
            try
            {
                // Inflated without a parent; the dialog's dismiss callback disposes this layout
                // and its two child views.
                LinearLayout nameLayout = (LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.DataPointsHeaderSearch, null);
                TextView pointName = nameLayout.FindViewById<TextView>(Resource.Id.textView1);
                EditText pointNameVaue = nameLayout.FindViewById<EditText>(Resource.Id.searchText);
                BasePopupMethods.AlertCustomView(this, Resource.String.DataPointsActivity_Search, nameLayout,
                                                 delegate
                                                 {
                                                     try
                                                     {
                                                         BaseMiscMethods.HideKeyboard(this, nameLayout.WindowToken);
                                                         // Blank or whitespace-only input, such as "  ",
                                                         // returns false with a warning resource before any
                                                         // search runs.
                                                         if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, pointNameVaue.Text, Resource.String.Val_Warning_Name_empty))
                                                         {
                                                             return false;
                                                         }

                                                         dataPointsFragment.SearchPoint(pointNameVaue.Text);

                                                         return true;
                                                     }
                                                     catch (Exception ex)
                                                     {
                                                         Log.Logger<DataPointsActivity>(this).Error(ex.ToString());
                                                         // After an exception is logged, the callback still
                                                         // returns true, just as a successful search does.
                                                         return true;
                                                     }
                                                 },
                                                 null, 0,
                                                 delegate (object sc, EventArgs ec)
                                                 {
                                                     BaseDisposeMethods.DisposeView(nameLayout);
                                                     BaseDisposeMethods.DisposeView(pointName);
                                                     BaseDisposeMethods.DisposeView(pointNameVaue);
                                                 }, true,0,0,true
                                                 , true,true, true, false);              
            }
            catch (Exception ex)
            {
                Log.Logger<DataPointsActivity>(this).Error(ex.ToString());
            }
        }

        private void FilterPoints(object sender, System.EventArgs e)
        {
            // The fragment is created here on first use and reused afterwards.
            if (pointFilterFragment == null)
            {
                pointFilterFragment = new PointFilterFragment();
                pointFilterFragment.OnCancel += new Action(pointFilterFragment_OnCancel);
                pointFilterFragment.OnOk += new Action<Services.Pcl.Utils.FeatureSourceType, Trimble.Ems.Definition.FeatureFlag, Services.Pcl.Utils.SolutionType>(pointFilterFragment_OnOk);
            }
            // If the filter is already showing, a second tap does nothing, so the same fragment is
            // never added twice.
            if (pointFilterFragment.IsAdded)
            {
                return;
            }
            // The filter fragment is seeded with the list's current filter so it opens showing the
            // active values.
            pointFilterFragment.flag = dataPointsFragment.FilterFlag;
            pointFilterFragment.sourceType = dataPointsFragment.FilterSource;
            pointFilterFragment.solutionType = dataPointsFragment.FilterSolutionType;

            var transaction = FragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.rootLayout, pointFilterFragment);
            transaction.Commit();

            // The first action view stays hidden while the filter overlay is open;
            // RemoveFilterFragment makes it visible again.
            if (actionViewList != null && actionViewList.Count > 0)
            {
                actionViewList[0].Visibility = ViewStates.Gone;
            }
        }

        private void pointFilterFragment_OnCancel()
        {
            RemoveFilterFragment();
        }

        private void pointFilterFragment_OnOk(Services.Pcl.Utils.FeatureSourceType sourceType, Trimble.Ems.Definition.FeatureFlag flag, Services.Pcl.Utils.SolutionType solutionType)
        {
            // The overlay is removed before the new filter is applied, and the list is then
            // refreshed with all three values.
            RemoveFilterFragment();
            dataPointsFragment.FilterFlag = flag;
            dataPointsFragment.FilterSource = sourceType;
            dataPointsFragment.FilterSolutionType = solutionType;
            dataPointsFragment.RefreshDataPointList();
            // The select-all checkbox is cleared after the refresh so it does not stay checked
            // against a newly filtered list.
            dataPointsFragment.selectAllCheck.Checked = false;
        }

        private void RemoveFilterFragment()
        {
            var transaction = FragmentManager.BeginTransaction();
            transaction.Remove(pointFilterFragment);
            transaction.Commit();

            if (actionViewList != null && actionViewList.Count > 0)
            {
                actionViewList[0].Visibility = ViewStates.Visible;
            }
        }
        #endregion

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    // In multiple-selection mode, Back only returns the list to single selection
                    // and consumes the key, so the activity stays open.
                    if (dataPointsFragment.isMultiple)
                    {
                        dataPointsFragment.BackToSingle();
                        return true;
                    }
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Log.Logger<DataPointsActivity>(this).Error(ex.ToString());
                // On an exception, the key is reported as not handled.
                return false;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        #region Base methods

        protected override void FindViews()
        {
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
        }

        protected override void InitViews()
        {
        }

        #endregion        
    }
}

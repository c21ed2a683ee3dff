/*
 * Lets the user pick the stakeout guide type, Distance or Direction, from a spinner of localized
 * strings. The choice is saved to the stakeout service and also returned as the activity result.
 * Setup fills the spinner's item list through the adapter and preselects the type the service
 * currently holds. The spinner's text selection is mapped back to the enum by comparing it with
 * the same string resources. Confirming saves the type, returns it as JSON under NavBackKey to the
 * activity type from the navigation parameter, and closes.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Collections.Generic;
using Base.Droid.Methods;
using Base.Droid.Utils;
using App.Droid.Utils;
using Android.Content;
using Android.Widget;
using Services.Pcl.Utils;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
using App.Droid.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "StakeoutSettingsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection))]
    public class StakeoutSettingsActivity : AtomBaseActivity
    {
        #region Members

        /// <summary>
        /// The spinner; the SelectedGuideTypeItem setter uses it, so that setter fails with a null
        /// reference if it runs before FindViews assigns this field.
        /// </summary>
        Spinner guideType;
        ArrayAdapter<string> guideTypeAdapter; 
        Button ok;
        /// <summary>
        /// The adapter is built over this list, so InitFields changes it through the adapter-aware
        /// CollectionView helpers instead of directly.
        /// </summary>
        private List<string> guideTypeItems = new List<string>();
        ActivityNavParam param = null;

        #endregion

        #region Base Methods

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.StakeoutSettings);
        }

        protected override void Initialize()
        {
            // The param's typeActivity becomes the target of the result intent built in ok_Click.
            param = JsonConvert.DeserializeObject<ActivityNavParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, this.Resources.GetString(Resource.String.AtomSettings_StakeoutGuide),
                                              PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (guideType != null) { guideType.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(guideType_ItemSelected); }
            if (ok != null) { ok.Click -= new EventHandler(ok_Click); }
        }

        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(guideTypeAdapter);
        }

        protected override void FindViews()
        {
            try
            {
                guideType = viewList.FindViewById<Spinner>(this, Resource.Id.guideType);
                guideTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerItemText, GuideTypeItems);
                guideTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerItemDropdownText);
                guideType.Adapter = guideTypeAdapter;

                ok = viewList.FindViewById<Button>(this, Resource.Id.ok);
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutSettingsActivity>(this).Error(ex.ToString());
            }
        }

        protected override void InitFields()
        {
            // The order of items matters: index 0 is Distance and index 1 is Direction, and
            // ItemSelected maps e.Position straight into this list.
            GuideTypeItems.CollectionViewClear(guideTypeAdapter);
            GuideTypeItems.CollectionViewAdd(guideTypeAdapter, this.Resources.GetString(Resource.String.StakeoutSettings_GuideType_Distance));
            GuideTypeItems.CollectionViewAdd(guideTypeAdapter, this.Resources.GetString(Resource.String.StakeoutSettings_GuideType_Direction));
        }

        protected override void InitConfig()
        {
            // This local enum hides the spinner field of the same name; if the service returns
            // neither known value, nothing is preselected.
            StakeoutGuideType guideType = PlateauService.stakeoutService.GetGuideType();

            if (guideType == StakeoutGuideType.Direction)
            {
                this.SelectedGuideTypeItem = this.Resources.GetString(Resource.String.StakeoutSettings_GuideType_Direction);
            }
            else if (guideType == StakeoutGuideType.Distance)
            {
                this.SelectedGuideTypeItem = this.Resources.GetString(Resource.String.StakeoutSettings_GuideType_Distance);
            }
        }

        protected override void InitViews()
        {
            guideType.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(guideType_ItemSelected);
            ok.Click += new EventHandler(ok_Click);
        }

        #endregion

        #region Event Methods

        void guideType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selection is copied only when the spinner's Tag is null or holds a position
                // other than e.Position; a Tag equal to the position skips the update.
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    this.SelectedGuideTypeItem = GuideTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutSettingsActivity>(this).Error(ex.ToString());
            }
        }


        void ok_Click(object sender, EventArgs e)
        {
            try
            {
                // Direction is the fallback, so a null selection or one matching neither resource
                // string saves Direction.
                StakeoutGuideType guideType = StakeoutGuideType.Direction;

                if (SelectedGuideTypeItem == this.Resources.GetString(Resource.String.StakeoutSettings_GuideType_Direction))
                {
                    guideType = StakeoutGuideType.Direction;
                }
                else if (SelectedGuideTypeItem == this.Resources.GetString(Resource.String.StakeoutSettings_GuideType_Distance))
                {
                    guideType = StakeoutGuideType.Distance;
                }

                // The type is saved to the service before the result intent is built, so the
                // service holds the new type even though the caller also receives it.
                PlateauService.stakeoutService.SetGuideType(guideType);
                Intent intent = new Intent(this, param.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(guideType));
                SetResult(Result.Ok, intent);
                Close();
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutSettingsActivity>(this).Error(ex.ToString());
            }
        }

        #endregion

        #region Properties

        public List<String> GuideTypeItems
        {
            get
            {
                return this.guideTypeItems;
            }
            set
            {
                this.guideTypeItems = value;
            }
        }

        private string selectedGuideTypeItem;
        public string SelectedGuideTypeItem
        {
            get
            {
                return this.selectedGuideTypeItem;
            }
            set
            {
                // The string is mapped to an index and the spinner is moved there; the value is
                // stored only when SetSpinnerSelection returns true, otherwise the previous
                // selection stays.
                if (this.guideType.SetSpinnerSelection(this.GuideTypeItems.GetConstIndex(value)))
                {
                    this.selectedGuideTypeItem = value;
                }
            }
        }

        #endregion
    }
}

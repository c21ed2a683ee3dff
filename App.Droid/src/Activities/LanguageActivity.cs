/*
 * Lets the user pick the app language from a two-entry radio list, saves and applies the choice,
 * then opens the About screen. InitConfig fills the list, ticks the row for the current language
 * and replaces Intent with one aimed at AboutActivity. Selection changes show or hide Continue.
 * Continue turns the ticked row's Tag into an index into the LanguageChoice array, and that
 * entry's string is both stored in history and passed to SetCurrentLanguage. InitConfig and
 * InitViews both use the list and button that FindViews looks up.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.FormEntity;
using Base.Droid.Methods;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// Unlike the other screens, ScreenSize and LayoutDirection are not handled here, so those
    /// changes recreate the activity.
    /// </summary>
    [Activity(Label = ActivityLabel.LanguageActivity,
        Icon = AtomConst.AtomIcon,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.Orientation)]
    public class LanguageActivity : AtomBaseActivity
    {
        #region Field

        private TextView languageContext;
        private DataListView languageList;
        private Button languageContinue;
        #endregion

        #region Event

        #region Lifecircle

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.LanguageLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.SettingLanguage), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Each unhook is null-checked, so this is harmless if the views were never found.
            if (languageContinue != null)
            {
                languageContinue.Click -= languageContinue_Click;
            }
            if (languageList != null)
            {
                languageList.ItemSelectValueChanged -= LanguageList_ItemSelectValueChanged;
            }
        }

        protected override void DestroyObjects()
        {
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }
        protected override void FindViews()
        {
            languageContext = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.languageSettings);
            languageList = BaseViewMethods.FindViewById<DataListView>(viewList, this, Resource.Id.languageList);
            languageContinue = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.languageContinue);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            // Continue starts hidden and is shown only through the selection-changed handler once
            // a row is selected.
            languageContinue.Visibility = ViewStates.Gone;
            languageList.Initialize(Resources);
            // The rows must exist before the loop below, because that loop walks the list to find
            // the current language.
            languageList.SetRows(InitLanguageData());
            //默认选中一项，给出当前语言对应的项
            
            int languageCode = AtomTypeParseMethods.GetLanguageCode(Resources, CurrentLanguage.language);
            // The loop stops at the first matching row. If no LanguageChoice entry equals the
            // current language's string, no row is ticked.
            foreach (DataListRowEntity drl in languageList)
            {
                // The cast relies on every row's control being the RadioButton built in
                // InitLanguageData.
                RadioButton cb = (RadioButton)drl.Control;
                // The row's LanguageChoice entry is the name SetCurrentLanguage looks up, so the
                // row whose entry is the current language's name is ticked.
                if (Resources.GetStringArray(Resource.Array.LanguageChoice)[Convert.ToInt32(cb.Tag)] == Resources.GetString(languageCode))
                {
                    drl.Status = DataListItemStatus.Selected;
                    drl.Refresh();
                    break;
                }
            }
            // Intent is replaced so Continue always returns to AboutActivity, whatever started
            // this screen.
            Intent = new Intent(this, typeof(AboutActivity));
        }

        private List<IDataListRow> InitLanguageData()
        {
            List<string> languageResourceList = new List<string>();
            // The order here must match Resource.Array.LanguageChoice, because the tag index picks
            // the entry from that array.
            languageResourceList.Add(Resources.GetString(Resource.String.ChineseSimplified));
            languageResourceList.Add(Resources.GetString(Resource.String.English));
            // Each row wraps a RadioButton whose Tag is its position in the list, so Chinese
            // Simplified gets 0 and English gets 1. Both InitConfig and languageContinue_Click
            // read these indices back.
            List<IDataListRow> resList = languageResourceList.Select((value, index) => {
                DataListRowEntity row = BaseListMethods.InitRow();
                RadioButton cb = new RadioButton(this);
                cb.Text = value;
                cb.Tag = index;
                cb.SetPadding(cb.PaddingLeft, 0, cb.PaddingRight, 0);
                cb.Focusable = false;
                row.Control = cb;
                return row;
            }).Cast<IDataListRow>().ToList();
            return resList;
        }

        protected override void InitViews()
        {
            languageContinue.Click += languageContinue_Click;
            languageList.ItemSelectValueChanged += LanguageList_ItemSelectValueChanged;
        }

        private void LanguageList_ItemSelectValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Continue follows the selection both ways: it is shown while at least one row is
                // selected and hidden again when none is.
                languageContinue.Visibility = languageList.SelectedDataCount > 0 ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void languageContinue_Click(object sender, EventArgs e)
        {
            try
            {
                // This guard covers a click arriving while nothing is selected. The user gets a
                // toast and nothing is saved.
                if (languageList.SelectedDataCount <= 0)
                {
                    this.ToastShow(Resource.String.SelectAtLeastOneItems);
                    return;
                }
                // Only the first selected row counts. For example, a Tag of 1 reads entry 1 of
                // LanguageChoice.
                int index = languageList.SelectedDataList.FirstOrDefault().Control.Tag.ToInt();
                string selectLanguage = this.Resources.GetStringArray(Resource.Array.LanguageChoice)[index];
                // The same selectLanguage string is written to history and then applied, so the
                // stored value and the active language match.
                PlateauService.historyService.SetHistoryCurLanguageData(new HistoryCurLanguagePoco { selectLanguage = selectLanguage });
                AtomTypeParseMethods.SetCurrentLanguage(Resources, CurrentLanguage.language, selectLanguage);
                // 返回的界面
                Intent.SetFlags(ActivityFlags.NoAnimation | ActivityFlags.NoHistory | ActivityFlags.NewTask | ActivityFlags.SingleTop);
                // This Intent is the AboutActivity one set in InitConfig, not the one that opened
                // this screen. NoHistory keeps that About instance off the back stack once the
                // user leaves it.
                StartActivity(Intent);
                // Finishing here removes the language screen, so Back from About does not return
                // to it.
                Finish();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }
        #endregion

        #endregion
    }
}

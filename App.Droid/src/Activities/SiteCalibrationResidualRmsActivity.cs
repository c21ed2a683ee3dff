/*
 * Shows the RMS and the individual residuals of a site calibration, as a labeled value list.
 * Initialize reads a JSON-serialized ResidualRMSParam from the intent extra under
 * ConstValue.NavToKey before it calls the base initialization. InitConfig then reads that
 * parameter, the views found in FindViews and the list created in InitFields, so all three must be
 * ready before it runs.
 */
using Android.App;
using App.Droid.Methods;
using Base.Droid.Activities;
using System.Text;
using Android.Content.PM;
using System.Collections.Generic;
using Android.Util;
using Base.Droid.Utils;
using Java.Util;
using System.Globalization;
using Base.Droid.Methods;
using App.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Android.Widget;
using Base.Droid.CustomViews;
using Base.Droid.Adapters;
using Android.Views;
using Java.Lang;
using Trimble.Ems.Cross;
using System;
using static Trimble.Ems.Cross.Log;
using Base.Droid;
using Android.Content;
using Android.OS;
using Services.Pcl;

namespace App.Droid.Activities
{
    [Activity(Label = "ResidualRmsActivity", Icon = "@drawable/ic_action_atom", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SiteCalibrationResidualRmsActivity : AtomBaseActivity
    {
        DistanceTextView rms;
        ListView residual;
        ListViewExAdapter residualAdapter;
        ResidualRMSParam residualRmsParam;
        List<List<string>> residuals;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.site_calibration_resuidual_rms);
        }

        protected override void Initialize()
        {
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(this.ActionBar, Resources.GetString(Resource.String.proj_rms), PlateauService.jobService.ActiveJob ?? null);
            }

            // residualRmsParam must be set here, since InitConfig dereferences it without a null
            // check.
            residualRmsParam = JsonConvert.DeserializeObject<ResidualRMSParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }

        #region 以下为iiBaseActivity所需方法
        protected override void FindViews()
        {
            this.rms = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.rms_rms);
            this.residual = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.rms_list);
        }

        protected override void InitFields()
        {
            // Each entry is one row of two strings: a label and a value.
            residuals = new List<List<string>>();
        }

        protected override void InitConfig()
        {
            // Clearing first means a repeated InitConfig rebuilds the rows instead of appending
            // duplicates.
            this.residuals.Clear();
            // Invariant culture keeps a dot as the decimal separator, e.g. 0.012 and not 0,012
            // under a comma locale.
            rms.DistanceText = residualRmsParam.residualRms.RMS.ToString(CultureInfo.InvariantCulture);
            // With no residuals the list stays empty, but an adapter is still attached below.
            if(residualRmsParam.residualRms.Reziduals != null)
            {
                for (int i = 0; i < residualRmsParam.residualRms.Reziduals.Count; i++)
                {
                    List<string> list = new List<string>();
                    // Labels are 1-based: three residuals give rows labeled with the residual text
                    // followed by 1, 2 and 3, each paired with its value.
                    list.Add(Resources.GetString(Resource.String.Residual) + (i + 1).ToString(CultureInfo.InvariantCulture));
                    list.Add(residualRmsParam.residualRms.Reziduals[i].ToString(CultureInfo.InvariantCulture));

                    residuals.Add(list);
                }
            }

            // The adapter is built only after all rows are filled, so the list shows every row
            // from the start.
            residualAdapter = new ListViewExAdapter(this, Resource.Layout.listview_horizontal, residuals, false);
            residual.Adapter = residualAdapter;
        }

        protected override void InitViews()
        {

        }
        #endregion

        protected override void DestroyEvents()
        {

        }

        protected override void DestroyObjects()
        {

        }

    }
}

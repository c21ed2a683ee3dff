/*
 * Shows the software agreement text, read from a UTF-16 stream, in one of two modes chosen by the
 * ActivityNavParam carried in the launching intent. When opened from AboutActivity it only
 * displays the text. Opened from anywhere else, it hides the action bar and blocks Back. The user
 * must tick the check row to reveal Continue, which stores the agreement with the current version
 * code and runs the license check; Exit resets the platform and finishes. FindViews, OnKeyUp and
 * the title logic all read param, so Initialize must parse it first.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using System.IO;
using System.Text;
using Trimble.Ems;
using Trimble.Ems.Cross;

using ConfigChanges = Android.Content.PM.ConfigChanges;
using ScreenOrientation = Android.Content.PM.ScreenOrientation;

namespace App.Droid.Activities
{
    [Activity(Label = ActivityLabel.AgreementActivity,
            Icon = AtomConst.AtomIcon,
            ScreenOrientation = ScreenOrientation.Portrait,
            ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class AgreementActivity : AtomBaseActivity
    {
        #region Field

        private TextView agreementContext;
        private CheckBox agreementCheck;
        private LinearLayout agreementCheckLayout;
        private Button agreementContinue;
        private Button agreementExit;

        /// <summary>
        /// Parsed from the intent in Initialize; its typeActivity decides between the read-only and
        /// the agreement-required mode.
        /// </summary>
        private ActivityNavParam param;
        #endregion

        #region Event

        #region lifecircle

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.AgreementLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.SoftwareAgreement), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void Initialize()
        {
            // param is parsed before base.Initialize because FindViews and OnKeyUp read
            // param.typeActivity without a null check.
            param = JsonConvert.DeserializeObject<ActivityNavParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));
            // In any mode other than read-only the action bar is hidden, which removes the usual
            // way to navigate away.
            if (param.typeActivity != typeof(AboutActivity))
            {
                if (ActionBar != null)
                {
                    ActionBar.Hide();
                }
            }
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            // The exit button's handler is attached in InitViews but is not detached here.
            if (agreementCheckLayout != null)
            {
                agreementCheckLayout.Click -= agreementCheckLayout_Click;
            }

            if (agreementContinue != null)
            {
                agreementContinue.Click -= continueOp_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true without adding items leaves the options menu empty.
            return true;
        }
        protected override void FindViews()
        {
            agreementContext = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.agreementContext);
            agreementCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.agreementCheck);
            // Starts unticked with Continue hidden and Exit shown, so Continue appears only after
            // the user ticks the row.
            agreementCheck.Checked = false;
            agreementCheckLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.agreementCheckLayout);
            agreementContinue = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.agreementContinue);
            agreementExit = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.agreementExit);
            agreementContinue.Visibility = ViewStates.Gone;
            agreementExit.Visibility = ViewStates.Visible;
            // In read-only mode all three controls are hidden and only the text stays visible.
            if (param.typeActivity == typeof(AboutActivity))
            {
                agreementCheckLayout.Visibility = ViewStates.Gone;
                agreementContinue.Visibility = ViewStates.Gone;
                agreementExit.Visibility = ViewStates.Gone;
            }
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            ReadAgreement();
        }

        private void ReadAgreement()
        {
            string result = string.Empty;
            Stream agreementStreamReader = AppMethods.GetAgreementStream(this);
            // Each 256-byte chunk is decoded as UTF-16 by a stateful decoder, which carries a
            // trailing odd byte over to the next chunk.
            int readUnit = 256;
            byte[] buffer = new byte[readUnit];
            // Encoding.Unicode is little-endian UTF-16. A full 256-byte chunk gives 128 chars; a
            // 255-byte chunk gives 127, with the last byte held in the decoder. The 256-char
            // buffer is therefore always large enough.
            Decoder decoder = System.Text.Encoding.Unicode.GetDecoder();
            char[] chars = new char[readUnit];
            int actualReadCount = agreementStreamReader.Read(buffer, 0, readUnit);
            while (actualReadCount > 0)
            {
                int charCount = decoder.GetChars(buffer, 0, actualReadCount, chars, 0);
                // The text is built by repeated string concatenation, so each chunk copies
                // everything read so far.
                result += new string(chars, 0, charCount);
                actualReadCount = agreementStreamReader.Read(buffer, 0, readUnit);
            }
            // The stream is closed only after the loop; an exception while reading skips this
            // line.
            agreementStreamReader.Close();
            agreementContext.Text = result;
        }


        protected override void InitViews()
        {
            // The handlers use views found in FindViews, so this must run after it.
            agreementCheckLayout.Click += agreementCheckLayout_Click;
            agreementContinue.Click += continueOp_Click;
            agreementExit.Click += agreementExit_Click;
        }

        private void agreementCheckLayout_Click(object sender, EventArgs e)
        {
            try
            {
                // The buttons are set from the state before the toggle: an unticked box becomes
                // ticked and shows Continue, and a ticked one becomes unticked and shows Exit
                // again.
                if (agreementCheck.Checked)
                {
                    agreementContinue.Visibility = ViewStates.Gone;
                    agreementExit.Visibility = ViewStates.Visible;
                }
                else
                {
                    agreementContinue.Visibility = ViewStates.Visible;
                    agreementExit.Visibility = ViewStates.Gone;
                }
                // The click lands on the surrounding layout, so the checkbox is flipped here by
                // code.
                agreementCheck.Checked = !agreementCheck.Checked;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 继续操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void continueOp_Click(object sender, EventArgs e)
        {
            try
            {
                // The agreement is stored with the current package version code, marking which
                // version the user agreed to, before the license check is run.
                int versionCode = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                PlateauService.agreementService.SetVersionCheck(new AgreementCheckPoco { Agreed = true, VersionNo = versionCode });
                AtomLicenseMethod.CheckAppLicense(this);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void agreementExit_Click(object sender, EventArgs e)
        {
            try
            {
                exit();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void exit()
        {
            // The instrument events are cleared and the platform is reset before Finish closes the
            // activity.
            ClearInstrumentEvent();
            PlatBase.Reset();
            Finish();
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Returning true keeps the base key handling from running, so Back cannot leave the
            // screen unless it was opened from AboutActivity.
            if (keyCode == Keycode.Back && param.typeActivity != typeof(AboutActivity))
            {
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }
        #endregion

        #endregion
    }
}

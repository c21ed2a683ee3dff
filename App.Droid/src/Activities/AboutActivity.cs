using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.License;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Trimble.Ems.Cross;

using Timer = System.Timers.Timer;

namespace App.Droid.Activities
{
    [Activity(Label = ActivityLabel.AboutActivity,
        Icon = AtomConst.AtomIcon,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class AboutActivity : AtomBaseActivity
    {
        #region field
        private TextView versionInfo, versionDate, copyright;
        private TableRow languageRow;
        private TextView language;
        private TableRow licenseRow;
        private TextView license;
        private TableRow agreementRow, contactUsRow;
        private TableRow checkNewVersionRow, userManualRow;
        private ImageView corporationLogo;

        /// <summary>
        /// One dialog is created in InitFields and reused for every version check; DestroyObjects
        /// dismisses it so it does not outlive the activity.
        /// </summary>
        private ProgressDialogView progress;
        
        /// <summary>
        /// Each timer is one-shot (AutoReset false) and started only on the first click of a burst,
        /// giving a two-minute window in which the click count must pass
        /// AtomConst.positionReportThreshold.
        /// </summary>
        private Timer hideTimer;
        private Timer showTimer;
        private int hidePositionReportCount;
        private int showPositionReportCount;
        /// <summary>
        /// Kept in a field so DestroyObjects can recycle the decoded logo when the screen is
        /// destroyed.
        /// </summary>
        private Bitmap logoBitmap;
        #endregion

        #region Event

        #region LifeCircle

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.AboutLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.About), PlateauService.jobService.ActiveJob);
            }
            // Runs on every resume, so the license text is read again whenever the screen comes
            // back to the front, for example after returning from a license screen.
            ShowLicense();
        }

        protected override void DestroyEvents()
        {
            // Each view is null-checked because FindViews may not have found it; detaching the
            // handlers lets the views release their references to this activity.
            if (checkNewVersionRow != null)
            {
                // 检查新的版本
                checkNewVersionRow.Click -= checkNewVersionRow_Click;
            }
            if (userManualRow != null)
            {
                // 用户手册
                userManualRow.Click -= userManualRow_Click;
            }
            if (contactUsRow != null)
            {
                // 联系我们
                contactUsRow.Click -= contactUsRow_Click;
            }
            if (versionInfo != null)
            {
                // 版本信息
                versionInfo.Click -= versionInfo_Click;
            }
            if (languageRow != null)
            {
                // 语言版本
                languageRow.Click -= LanguageRow_Click;
            }
            if (agreementRow != null)
            {
                // 终端用户协议
                agreementRow.Click -= AgreementRow_Click;
            }
            if (copyright != null)
            {
                // 版权
                copyright.Click -= copyright_Click;
            }

            // 移除计时器定义的函数
            if (hideTimer != null)
            {
                // The handler is detached before Stop so that a timer already counting down cannot
                // call back into a destroyed activity.
                hideTimer.Elapsed -= hideTimer_Elapsed;
                hideTimer.Stop();
            }
            if (showTimer != null)
            {
                showTimer.Elapsed -= showTimer_Elapsed;
                showTimer.Stop();
            }
        }
       
        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
            // The IsRecycled check keeps an already recycled logo from being recycled a second
            // time.
            if (logoBitmap != null && !logoBitmap.IsRecycled)
            {
                logoBitmap.Recycle();
            }
            System.GC.Collect();
        }

        protected override void FindViews()
        {
            versionInfo = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.versionInfo);
            versionDate = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.versionDate);
            copyright = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.copyRight);
            checkNewVersionRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.checkNewVersionRow);
            userManualRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.userManualRow);
            corporationLogo = BaseViewMethods.FindViewById<ImageView>(viewList, this, Resource.Id.logo);
            // The options come from the logo resource and are passed with 400 and 150 to
            // BaseImageMethods, which returns the bitmap shown in the logo view.
            BitmapFactory.Options options = BaseImageMethods.GetBitmapOptions(Resources, Resource.Drawable.CorporationLogo);
            logoBitmap = BaseImageMethods.LoadScaledBitmap(Resources, Resource.Drawable.CorporationLogo, options, 400, 150);
            corporationLogo.SetImageBitmap(logoBitmap);
            contactUsRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.contactUsRow);
            
            languageRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.languageRow);
            language = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.languageText);
            agreementRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.agreementRow);
            licenseRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.licenseRow);
            license = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.licenseText);
        }

        protected override void InitFields()
        {
            // One dialog serves every version check; it is shown after the check starts and
            // dismissed when it ends.
            progress = new ProgressDialogView(this, Resource.String.CheckingVersion, true, false);
            hideTimer = new Timer();
            // 120000 ms is the two-minute window; with AutoReset false each timer fires once per
            // Start.
            hideTimer.Interval = 120000;
            hideTimer.AutoReset = false;
            hideTimer.Elapsed += hideTimer_Elapsed;
            
            showTimer = new Timer();
            showTimer.Interval = 120000;
            showTimer.AutoReset = false;
            showTimer.Elapsed += showTimer_Elapsed;
        }

        protected override void InitConfig()
        {
            // Needs FindViews to have run first, since every view written here is dereferenced
            // without a null check.
            PackageInfo packageInfo = PackageManager.GetPackageInfo(PackageName, 0);
            ApplicationInfo app = PackageManager.GetApplicationInfo(ApplicationInfo.PackageName, 0);
            // The app label and the version name taken from VersionName are joined by one space,
            // for example "Label 1.2".
            versionInfo.Text = PackageManager.GetApplicationLabel(app) + " " + AtomLicenseMethod.GetVersionNameFromPackage(packageInfo.VersionName);
            versionDate.Text = AtomLicenseMethod.GetVersionCreatedDateExactlyFromPackage(packageInfo.VersionName);
            language.Text = AtomTypeParseMethods.GetLanguageNativeString(Resources, CurrentLanguage.language);
            // Both rows are hidden here, even though InitViews still attaches their click
            // handlers.
            checkNewVersionRow.Visibility = ViewStates.Gone;
            userManualRow.Visibility = ViewStates.Gone;
        }

        private void ShowLicense()
        {
            try
            {
                if (license != null)
                {
                    // Trial mode wins over expiry: a trial license shows the trial text without
                    // the expiry date being checked.
                    if (LicenseManager.Instance().IsTrialMode)
                    {
                        license.Text = Resources.GetString(Resource.String.TrialVersion);
                    }
                    else
                    {
                        if (LicenseManager.Instance().IsExpired(DateTime.Now))
                        {
                            license.Text = Resources.GetString(Resource.String.FormalVersionExpiry);
                        }
                        else
                        {
                            license.Text = Resources.GetString(Resource.String.FormalVersion);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged and the license text keeps whatever value it had before.
                Log.Logger(this).Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            // The handlers dereference views found in FindViews, so this must run after it.
            checkNewVersionRow.Click += checkNewVersionRow_Click;
            userManualRow.Click += userManualRow_Click;

            versionInfo.Click += versionInfo_Click;
            copyright.Click += copyright_Click;
            
            contactUsRow.Click += contactUsRow_Click;
            languageRow.Click += LanguageRow_Click;

            agreementRow.Click += AgreementRow_Click;
            licenseRow.Click += LicenseRow_Click;
        }

        private void checkNewVersionRow_Click(object sender, EventArgs e)
        {
            try
            {
                int versionCode = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                Upgrade upgrade = new Upgrade(this,versionCode);
                
                // The continuation is posted to the UI synchronization context captured here, so
                // it can safely show dialogs. Because the handler itself runs on that context, the
                // continuation cannot run before progress.Show below.
                upgrade.CheckNewVersion().ContinueWith(x =>
                {
                    progress.Dismiss();
                    // A faulted or cancelled check, or a null result, falls through to the generic
                    // version-check error alert.
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        if (x.Result != null)
                        {
                            // Result codes: 0 offers the upgrade, -1, -2 and -3 each show their
                            // own alert, and -4 shows a "no new version" toast. Any other code
                            // closes the dialog and shows nothing.
                            if (x.Result.result == 0)
                            {
                                this.AlertConfirm(Resource.String.ConfirmUpgradeQuestion, Resource.String.AppInformation, ()=>
                                {
                                    // The APK address is the upgrade domain followed by "/app/",
                                    // the app name and ".apk"; the view intent passes it to
                                    // whatever app handles that address.
                                    var uri = Android.Net.Uri.Parse(upgrade.Domain + "/app/" + AppName.SurveyMobile + ".apk");
                                    var intent = new Intent(Intent.ActionView, uri);
                                    StartActivity(intent);
                                    return true;
                                });
                            }
                            else if (x.Result.result == -1)
                            {
                                this.AlertOK(Resource.String.NoRecommendForOperation);
                            }
                            else if (x.Result.result == -2)
                            {
                                this.AlertOK(Resource.String.NoCompatibilityForOperation);
                            }
                            else if (x.Result.result == -3)
                            {
                                this.AlertOK(Resource.String.CheckNewVersionError);
                            }
                            else if (x.Result.result == -4)
                            {
                                this.ToastShow(Resource.String.NoNewVersion);
                            }
                        }
                        else
                        {
                            this.AlertOK(Resource.String.CheckNewVersionError);
                        }
                    }
                    else
                    {
                        this.AlertOK(Resource.String.CheckNewVersionError);
                    }
                },TaskScheduler.FromCurrentSynchronizationContext());
                progress.Show();
            }
            catch (Exception ex)
            {
                // If the check throws before it starts, the dialog may not be showing, so it is
                // dismissed only when IsShowing is true.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void userManualRow_Click(object sender, EventArgs e)
        {
            try
            {
                int versionCode = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                // The Upgrade instance is used here only for its Domain, which together with the
                // version code gives the manual address.
                Upgrade upgrade = new Upgrade(this, versionCode);
                this.AlertConfirm(Resource.String.ConfirmUserManualQuestion, Resource.String.AppInformation, () => {
                    Intent intent = new Intent(Intent.ActionView, AppMethods.GetUserManualUri(upgrade.Domain, versionCode));
                    StartActivity(intent);
                    return true;
                });
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void versionInfo_Click(object sender, EventArgs e)
        {
            // Clicking more than positionReportThreshold times turns the debug switch on and shows
            // the language row; each extra click shows the toast again.
            hidePositionReportCount++;
            if (hidePositionReportCount > AtomConst.positionReportThreshold)
            {
                this.ToastShow(Resource.String.ShowHideReportData);
                AtomConst.DebugSwitchOn = true;
                languageRow.Visibility = ViewStates.Visible;                
            }
            // The timer is started only on the first click of a burst. After a reset the count
            // reaches 1 again and a new window begins.
            if (hidePositionReportCount == 1)
            {
                hideTimer.Start();
            }
        }

        private void hideTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // 使用者 关闭界面的时候 会引发界面崩溃 防止timer 会起会调用函数 
            if (isDisposed)
            {
                return;
            }
            // A count above the threshold is left as it is, so later clicks keep showing the toast
            // and the timer is never restarted. With threshold T, click T+1 within two minutes is
            // the first to act.
            if (hidePositionReportCount <= AtomConst.positionReportThreshold)
            {
                // 在2分钟内 没有超过阈值 计数器归零 
                hidePositionReportCount = 0;
            }
        }

        private void copyright_Click(object sender, EventArgs e)
        {
            // Mirrors versionInfo_Click but clears the debug switch. It does not hide the language
            // row again.
            showPositionReportCount++;
            if (showPositionReportCount > AtomConst.positionReportThreshold)
            {
                this.ToastShow(Resource.String.HideReportData);
                AtomConst.DebugSwitchOn = false;
            }
            if (showPositionReportCount == 1)
            {
                showTimer.Start();
            }
        }

        private void showTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which can run after the
            // screen is closed; the isDisposed check stops the handler in that case.
            if (isDisposed)
            {
                return;
            }
            // As with the hide counter, a count already above the threshold is kept and the window
            // is not restarted.
            if (showPositionReportCount <= AtomConst.positionReportThreshold)
            {
                showPositionReportCount = 0;
            }
        }

        private void contactUsRow_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(ContactUsActivity));
                // ClearTop with SingleTop reuses an existing ContactUsActivity in the task,
                // closing anything above it, instead of stacking a new copy.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void LanguageRow_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(LanguageActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void AgreementRow_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(AgreementActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                // Passing this activity's type tells AgreementActivity it was opened from About,
                // which switches it to its read-only layout.
                intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam { typeActivity = this.GetType() }));
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void LicenseRow_Click(object sender, EventArgs e)
        {
            try
            {
                // A trial license opens LicenseActivity; any other license opens
                // LicenseInfoActivity.
                System.Type type = (LicenseManager.Instance().IsTrialMode ? typeof(LicenseActivity) : typeof(LicenseInfoActivity));
                Intent intent = new Intent(this, type);
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);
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

/*
 * Takes a license key, formats it while the user types, and on confirmation validates it and
 * requests a license before entering the main screen. A key that fails the format check is still
 * accepted if it equals the configured super key; that creates a local license without any network
 * check. Otherwise the app requires a connection and requests the license asynchronously while a
 * progress dialog is shown. The help link offers switching to the trial version instead. Every
 * successful path ends in EnterMainActivity, which finishes this screen.
 */
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Text;
using Android.Views;

using App.Droid.License;
using App.Droid.Methods;
using App.Droid.Utils;

using Base.Droid;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;

using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    [Activity(Label = "LicenseActivity",  // 标签文字,作为标题显示(自定义要以 UTF-8进行编码)
		Icon = "@drawable/ic_action_atom",
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges =
            Android.Content.PM.ConfigChanges.Orientation |
            Android.Content.PM.ConfigChanges.Keyboard |
            Android.Content.PM.ConfigChanges.KeyboardHidden |
            Android.Content.PM.ConfigChanges.ScreenLayout)]
    public class LicenseActivity : AtomBaseActivity
	{

        private EditText simpleLoginLicenseKey;
        private Button simpleLogin;
        private TextView help;
        private ProgressDialogView progress;

        /// <summary>
        /// 设置当前视图对应的XML文件代码
        /// </summary>
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.License);
        }

        protected override void Initialize()
        {            
            // The title is set before the base initialization, with an empty subtitle.
            BaseMethods.SetTitle(ActionBar,Resources.GetString(Resource.String.act_st_startMs),"");
            base.Initialize();
        }

		/// <summary>
		/// 摧毁界面的事件
		/// </summary>
		protected override void DestroyEvents()
        {
            if (help != null)
            {
                help.Click -= Help_Click;
            }

            if (simpleLogin != null)
            {
                simpleLogin.Click -= simpleLogin_Click;
            }
        }

        /// <summary>
        /// 摧毁界面的对象
        /// </summary>
        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// 菜单设置
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true without adding items leaves the options menu empty.
            return true;
        }

        /// <summary>
        /// 寻找界面视图的控件
        /// </summary>
        protected override void FindViews()
        {
            simpleLoginLicenseKey = viewList.FindViewById<EditText>(this, Resource.Id.license_simpleLogin_licenseKey);
            // The visible-password variation shows the key in clear text as it is typed.
            simpleLoginLicenseKey.InputType = InputTypes.TextVariationVisiblePassword;
            simpleLogin = viewList.FindViewById<Button>(this, Resource.Id.license_simpleLogin_button);
            help = viewList.FindViewById<TextView>(this, Resource.Id.license_help_button);
            help.PaintFlags = help.PaintFlags | PaintFlags.UnderlineText;
        }

        /// <summary>
        /// 初始化界面字段
        /// </summary>
        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.dialoginfo_LicenseWaiting, true, false, 
                                              null, false, false);
        }

        /// <summary>
        /// 初始化界面参数
        /// </summary>
        protected override void InitConfig()
        {
        }

        /// <summary>
        /// 初始化界面视图
        /// </summary>
        protected override void InitViews()
        {
            simpleLoginLicenseKey.TextChanged += SimpleLoginLicenseKey_TextChanged;
            simpleLogin.Click += simpleLogin_Click;
            help.Click += Help_Click;
        }

        private void Help_Click(object sender, EventArgs e)
        {
            // Two confirmations are needed before the app switches to the trial version and leaves
            // this screen.
            BasePopupMethods.AlertConfirm(this, Resource.String.dialoginfo_UsingEms, Resource.String.dialoginfo_TrialOK, () =>
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.popupMenu_ok, Resource.String.dialoginfo_AtomTrialOK, () =>
                {
                    AtomLicenseMethod.SwitchToTrialVersion(this);
                    EnterMainActivity();
                    return true;
                }, null);
                return true;
            }, null, okId: Resource.String.popupMenu_Trial);
        }

        /// <summary>
        /// This holds the last formatted text written back to the field. It lets the handler
        /// recognise its own change and a deleted dash.
        /// </summary>
        private string beforeText = "";
        private void SimpleLoginLicenseKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string cur = e.Text.ToString().ToUpperInvariant();//输入法大小写显示不同效果
                // Writing Text below raises TextChanged again, and this equality check ends that
                // second pass.
                if (beforeText.Equals(cur))
                {
                    //如果内容没有改变
                    return;
                }

                // If the previous text equals the current text plus a dash, the user deleted a
                // trailing dash, and the character before it is removed as well. For example,
                // "ABCDEF-" becomes "ABCDEF" and then "ABCDE".
                if (beforeText.Equals(cur + "-"))
                {
                    //如果是删除'-'
                    cur = cur.Remove(cur.Length - 1);
                }
                else if (cur.Length > 27)
                {
                    //用户粘贴进来的内容过长,则阻止
                    cur = beforeText;
                }

                //去除所有'-'
                cur = cur.Replace("-", "");
                // Dashes are inserted from the highest index down, so earlier inserts do not shift
                // later positions. For example, 24 raw characters "ABCDEFGHIJKLMNOPQRSTUVWX"
                // become "ABCDEF-GHIJK-LMNOP-QRSTUVWX". Because the checks use >=, exactly 6
                // characters give "ABCDEF-" with a trailing dash.
                if (cur.Length >= 16)
                {
                    cur = cur.Insert(16, "-");
                }
                if (cur.Length >= 11)
                {
                    cur = cur.Insert(11, "-");
                }
                if (cur.Length >= 6)
                {
                    cur = cur.Insert(6, "-");
                }

                // The formatted text is stored before it is written back, so the re-entrant call
                // sees it as unchanged.
                beforeText = cur;

                (sender as EditText).Text = cur;
                //将光标置于最后一位
                (sender as EditText).SetSelection((sender as EditText).Text.Length);
            }
            catch (Exception ex)
            {
                Log.Logger<LicenseActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 验证POPN-Key的正则.
        /// POPN-Key 格式限制：XXXXXX-XXXXX-XXXXX-XXXXXXXX 
        /// </summary>
        /// <param name="key">验证POPN-Key</param>
        /// <returns></returns>
        private bool CheckPopnKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return false;
            }else
            {
                // The key is trimmed before matching. It must be uppercase in groups of 6, 5, 5
                // and 8 separated by dashes, which is the shape the TextChanged handler produces.
                return new Regex(@"^[0-9|A-Z]{6}-[0-9|A-Z]{5}-[0-9|A-Z]{5}-[0-9|A-Z]{8}$").IsMatch(key.Trim());
            }
        }

        /// <summary>
        /// 简便许可证登录按键点击 触发器
        /// </summary>
        private void simpleLogin_Click(object sender, EventArgs e)
        {
            try
            {
                //隐藏软键盘
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);
                // The keyboard is hidden first, then Login runs only after the user confirms.
                BasePopupMethods.AlertConfirm(this, Resource.String.popupMenu_ok, Resource.String.dialoginfo_AtomSimpleLogin, () =>
                {
                    Login();

                    return true;
                }, null);
            }
            catch (Exception ex)
            {
                Log.Logger<LicenseActivity>(this).Error(ex.ToString());
            }

        }

        private void Login()
        {
            try
            {
                // The trimmed text is used both for the format check and for the super-key
                // comparison.
                string key = simpleLoginLicenseKey.Text.Trim();

                var idCombinedVersionNumber =  AtomLicenseMethod.GetIdCombinedVersionNumber(this, AtomConst.VersionName);
                
                //简便 Key格式校验
                if (!CheckPopnKey(key))
                {
                    // A key that fails the format check is compared with the super key, which
                    // skips the network request entirely.
                    if (key == LicenseConst.SuperKey)
                    {
                        LicenseManager.Instance().CreateDevicesSuperLicense(key, idCombinedVersionNumber);
                        EnterMainActivity();
                        return;
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.alertMessage_LicenseKeySyntaxError);
                        return;
                    }
                }

                // Only well-formed keys reach the network check, so a syntax error is reported
                // even when offline.
                if (!AtomValidateMethods.IsNetworkConnected(this))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.popupMenu_NetworkError);
                    return;
                }
                
                //简便 Key登录操作
                LicenseManager.Instance().RequestSetupPOPNLicense(key, idCombinedVersionNumber).ContinueWith((x) =>
                {
                    if (progress.IsShowing)
                    {
                        progress.Dismiss();
                    }

                        //向服务器成功请求支持
                        if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        //服务器不允许授权
                        if (x.Result != RetLicenseStatus.Ok)
                        {
                            // A completed request can still be refused; the returned status is
                            // mapped to a message for the user.
                            BasePopupMethods.AlertOK(this, AtomTypeParseMethods.GetErrorMsgByRetLicenseStatus(x.Result));
                        }
                        else
                        {
                            BasePopupMethods.ToastShow(this, AtomTypeParseMethods.GetErrorMsgByRetLicenseStatus(x.Result));
                            //授权成功，进入主界面
                            EnterMainActivity();
                        }
                    }
                    //向服务器请求支持失败
                    else
                    {
                        // A faulted or cancelled request is reported as a server-side refusal
                        // regardless of the cause.
                        BasePopupMethods.AlertOK(this, Resource.String.popupMenu_ServerSideRefused);
                        return;
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
                // The dialog is shown after the continuation is scheduled; the continuation is
                // posted to the UI thread and cannot run before this method returns.
                progress.Show();
            }
            catch (Exception ex)
            {
                Log.Logger<LicenseActivity>(this).Error(ex.ToString());
            }
        }


        private void EnterMainActivity()
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            //清除目标界面之上的所有界面
            intent.SetFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
            Finish();

        }
    }
}

/*
 * Acts as the launcher screen. It shows the splash layout and version, waits one second, and stops
 * on a CPU architecture whose name lacks "ar". Otherwise it collects any missing runtime
 * permissions before app setup runs. OnCreateHandler runs whether nothing was missing, the system
 * dialog returned a result or an exception was caught. It sets up logging, resolves the platform
 * services into static PlateauService fields, loads settings and language, then opens the
 * agreement screen or hands over to the license check. Startup reads agreementService, so
 * InitPlateau must run first.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using AppAtom.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// The launcher activity keeps its history so that it stays alive while the permission
    /// dialog is shown and receives the result.
    /// </summary>
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = false,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |
               Android.Content.PM.ConfigChanges.KeyboardHidden |
               Android.Content.PM.ConfigChanges.ScreenSize |
               Android.Content.PM.ConfigChanges.Locale |
               Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class SplashScreenActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            try
            {
                // Set first inside the try, so the shared flag is raised even if the layout or
                // version lookup below throws.
                AtomConst.mainFromStartup = true;

                SetContentView(Resource.Layout.SplashScreen);
                TextView version = FindViewById<TextView>(Resource.Id.tv_splash_screen_version);
                // The version name is derived from the package info and kept in the shared
                // AtomConst.VersionName before being formatted into the localized label.
                AtomConst.VersionName = AtomLicenseMethod.GetVersionNameFromPackage(PackageManager.GetPackageInfo(PackageName, 0).VersionName);
                version.Text = AppMethods.SetVersionNumber(Resources.GetString(Resource.String.version), AtomConst.VersionName);
            }
            catch (Exception e)
            {
                // A failure here only costs the version label; the delayed startup below is still
                // scheduled.
                this.Logger().Error(e.ToString());
            }

            // Posting to the main looper with a 1000 ms delay keeps the splash visible for about a
            // second and runs the checks on the UI thread, where dialogs can be shown.
            new Handler(MainLooper).PostDelayed(() =>
            {
                try
                {
                    string os_arch = Java.Lang.JavaSystem.GetProperty("os.arch");
                    // This is a substring test, so "armv7l" and "aarch64" pass while "x86_64" or
                    // "i686" end here.
                    if (!os_arch.ContainsCaseInsensitive("ar"))
                    {
                        // The ConstValue.StringReplaceX placeholder is replaced by the
                        // architecture name, and pressing OK finishes the activity. The return
                        // means no permission request or setup runs.
                        BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.arch_not_support).Replace(ConstValue.StringReplaceX, os_arch), Resources.GetString(Resource.String.tip), () => { Finish(); return true; });
                        return;
                    }

                    RequestPermissions();
                }
                catch (Exception e)
                {
                    // An exception in the check is logged and startup stops here without reaching
                    // OnCreateHandler.
                    this.Logger().Error(e.ToString());
                    return;

                }
            }, 1000);
        }

        /// <summary>
        /// The steps run in a fixed order because Startup uses services that InitPlateau resolves.
        /// InitLog and InitPlateau catch and log their own exceptions, so a failure in them still
        /// lets the later steps run.
        /// </summary>
        private void OnCreateHandler()
        {
            InitLog();
            InitPlateau();
            SetLanguage();
            Startup();
        }

        protected override void OnDestroy()
        {
            System.GC.Collect();
            base.OnDestroy();
        }
        /// <summary>
        /// The Activity attribute lists orientation, keyboard, screen size, locale and layout
        /// direction changes. Those changes arrive here instead of recreating the activity, and
        /// this override only passes them on.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }

        private void InitLog()
        {
            try
            {
                // AppCenter is given the application context and the device ids from the license
                // helper; a failure is logged and setup continues.
                AppAtom.Droid.Utils.AppCenter.Init(this.ApplicationContext, AtomLicenseMethod.GetDeviceIds(this));
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                return;
            }
        }

        private void InitPlateau()
        {
            try
            {
                // The platform is started with the Services.Pcl assembly before the service
                // lookups below.
                Trimble.Ems.PlatBase.StartWithAssemblies(new[] { "Services.Pcl" });

                // Each interface is resolved once into a static PlateauService field that other
                // code reads. If any lookup throws, the remaining fields, the system setting and
                // the unit setup are all skipped.
                PlateauService.jobService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IJobService>();
                PlateauService.systemSettingService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.ISystemSettingService>();
                PlateauService.coordSysService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.ICoordSysService>();
                PlateauService.surveyService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IAtomSurveyService>();
                PlateauService.stakeoutService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IStakeoutService>();
                PlateauService.dataService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IDataService>();
                PlateauService.positionService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IPositioningService>();
                PlateauService.importExportService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IImportExportService>();
                PlateauService.calculateService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.ICalculationService>();
                PlateauService.cogoService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IAtomCogoService>();
                PlateauService.unitService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IUnitService>();
                PlateauService.instrumentService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IInstrumentService>();
                PlateauService.receiverService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IReceiverService>();
                PlateauService.totalStationService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.ITotalStationService>();
                PlateauService.antennaService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IAntennaService>();
                PlateauService.communicateService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.ICommunicateService>();
                PlateauService.updateService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IUpdateService>();
                PlateauService.agreementService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IAgreementService>();
                PlateauService.utilService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IUtilService>();
                PlateauService.roadService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IRoadService>();
                PlateauService.targetService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.ITargetService>();
                PlateauService.opticalAlgorithService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IOpticalAlgorithmService>();
                PlateauService.dataEnvironmentService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IDataEnvironmentService>();
                PlateauService.historyService = Trimble.Ems.PlatBase.GetService<Services.Pcl.Interface.IHistoryService>();

                // Setting.systemSetting and UnitDecimal hold these values only once this line has
                // run; UnitDecimal copies the unit and decimal count out of the opened setting.
                Setting.systemSetting = GetSystemSetting();
                UnitDecimal.Unit = Setting.systemSetting.Unit;
                UnitDecimal.DecimalCount = Setting.systemSetting.DecimalCount;

                var packageInfo = PackageManager.GetPackageInfo(this.PackageName, 0);
                var appInfo = PackageManager.GetApplicationInfo(ApplicationInfo.PackageName, 0);
                // Writes a banner with the application label and version name, e.g. label "Survey"
                // and version "2.1" give "========Survey 2.1========".
                this.Logger().Info($"========{PackageManager.GetApplicationLabel(appInfo)} {packageInfo.VersionName}========");
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                return;
            }
        }

        /// <summary>
        /// Relies on systemSettingService having been resolved earlier in InitPlateau; a null
        /// service throws into InitPlateau's catch.
        /// </summary>
        private SystemSettingPoco GetSystemSetting()
        {
            return PlateauService.systemSettingService.Open();
        }

        private void UpdateDataBase()
        {
            int versionNoEXE = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
            int versionNoSaved = PlateauService.utilService.GetVersionNoSaved();
        }

        private void SetLanguage()
        {
            AppSpecialMethods.SetLanguage(this, false);
        }

        /// <summary>
        /// When the agreement check fails, the agreement screen is opened and the splash is
        /// finished. This activity's type is passed as JSON under ConstValue.NavToKey. Otherwise
        /// the license check takes over.
        /// </summary>
        private void Startup()
        {
            if (!CheckAgreement())
            {
                Intent intent = new Intent(this, typeof(AgreementActivity));
                // ClearTop and SingleTop reuse an existing AgreementActivity instead of stacking
                // another one.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam { typeActivity = GetType() }));
                StartActivity(intent);
                Finish();
                return;
            }

            AtomLicenseMethod.CheckAppLicense(this);
        }

        /// <summary>
        /// True only when the stored agreement version is at least the installed version code and
        /// was agreed. Stored 7 with app 8 gives false, so a newer install asks again. Any
        /// exception, such as an unresolved service, also returns false and leads to the agreement
        /// screen.
        /// </summary>
        private bool CheckAgreement()
        {
            try
            {
                int versionNoExe = PackageManager.GetPackageInfo(PackageName, 0).VersionCode;
                AgreementCheckPoco agreePoco = PlateauService.agreementService.GetVersionCheck();
                return agreePoco.VersionNo >= versionNoExe && agreePoco.Agreed;
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// permissions collects every permission not yet granted. strs collects display names only
        /// for those where Android advises a rationale, which it does after an earlier refusal.
        /// With something missing it either confirms first or requests directly; with nothing
        /// missing it goes straight to OnCreateHandler.
        /// </summary>
        private void RequestPermissions()
        {
            try
            {
                var strs = new List<string>();
                var permissions = new List<string>();
                if (RequestPermission(permissions, Manifest.Permission.AccessFineLocation)
                    && ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.AccessFineLocation))
                    strs.Add(Resources.GetString(Resource.String.gps));
                if (RequestPermission(permissions, Manifest.Permission.ReadExternalStorage)
                    && ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.ReadExternalStorage))
                    strs.Add(Resources.GetString(Resource.String.storage));
                // GET_TASKS is asked for only below Lollipop and never adds a rationale name.
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                {
                    RequestPermission(permissions, Manifest.Permission.GetTasks);
                }
                if (RequestPermission(permissions, Manifest.Permission.ReadPhoneState)
                    && ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.ReadPhoneState))
                    strs.Add(Resources.GetString(Resource.String.phone_state));
                if (RequestPermission(permissions, Manifest.Permission.Camera)
                    && ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.Camera))
                    strs.Add(Resources.GetString(Resource.String.camera));

                if (permissions.Count > 0)
                {
                    if (strs.Count > 0)
                    {
                        // The rationale names are joined with commas into the message, so names A
                        // and B read "A,B". Confirming issues the permission request, and the last
                        // handler passed runs OnCreateHandler.
                        BasePopupMethods.AlertConfirm(this, Resources.GetString(Resource.String.tip), Resources.GetString(Resource.String.msg_function_is_not_available).Replace(ConstValue.StringReplaceX, string.Join(",", strs)),
                            () => { ActivityCompat.RequestPermissions(this, permissions.ToArray(), AtomConst.permissionRequestCode); return true; },
                            null, null, (o, e) => { OnCreateHandler(); });
                        return;
                    }

                    // The answer comes back in OnRequestPermissionsResult under
                    // AtomConst.permissionRequestCode.
                    ActivityCompat.RequestPermissions(this, permissions.ToArray(), AtomConst.permissionRequestCode);
                    return;
                }

                OnCreateHandler();
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                // Setup still runs after an exception, so a failed permission request does not
                // leave the app on the splash.
                OnCreateHandler();

                return;
            }
        }

        /// <summary>
        /// Returns true only for a permission that is not yet granted, after adding it to the list.
        /// This lets the caller follow with the rationale check for that one permission.
        /// </summary>
        private bool RequestPermission(List<string> permissions, string permission)
        {
            if (ContextCompat.CheckSelfPermission(this, permission) != Permission.Granted)
            {
                permissions.Add(permission);
                return true;
            }

            return false;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                if (requestCode == AtomConst.permissionRequestCode)
                {
                    // Any refusal shows a short toast. An empty result array, which Android gives
                    // when the request is cancelled, shows nothing.
                    if (grantResults != null && grantResults.Length > 0 && !grantResults.All(x => x == Permission.Granted))
                        BasePopupMethods.ToastShow(this, Resource.String.msg_permission_request, ToastLength.Short);
                }
                else
                {
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                }

                // Setup continues whatever was granted, so the app starts with whichever
                // permissions the user allowed.
                OnCreateHandler();
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                OnCreateHandler();
                return;
            }
        }
    }
}

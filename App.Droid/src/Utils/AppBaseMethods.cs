/*
 * Static helpers shared by activities and fragments: locale switching, coordinate-system checks, a
 * progress dialog factory, an instrument picker dialog, and two-way mapping between instrument
 * series and their localized names. ChangeConext and GetLocaleByLanguage together back
 * AppBaseActivity's AttachBaseContext. GetProgress returns an unshown dialog, while
 * AlertSelectInstrument shows its own. GetInstrumentSerieName and GetInstrumentSerieByName read
 * the same five string resources, so a name produced by one maps back through the other while the
 * locale is unchanged.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Fragments;
using Base.Droid.Adapters;
using Base.Droid.Utils;
using Java.Util;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Utils.Pcl;

namespace App.Droid.Utils
{
    /// <summary>
    /// 基本方法
    /// </summary>
    public static class AppBaseMethods
    {
        public static Context ChangeConext(Context context, Java.Util.Locale newLocale)
        {
            Resources resources = context.Resources;
            Android.Content.Res.Configuration config = resources.Configuration;
            // From API 24 the locale list, not the single locale, decides resource lookup, so both
            // are set. LocaleList.Default also changes the process-wide default.
            if ((int)Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.N)
            {
                config.SetLocale(newLocale);
                LocaleList localeList = new LocaleList(newLocale);
                LocaleList.Default = localeList;
                config.Locales = localeList;
                context = context.CreateConfigurationContext(config);
            }
            else if ((int)Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
            {
                config.SetLocale(newLocale);
                // CreateConfigurationContext leaves the incoming context untouched and returns a
                // new one, so callers must use the returned value.
                context = context.CreateConfigurationContext(config);
            }
            else
            {
                // Below API 17 there is no configuration context. The shared Resources are updated
                // in place instead, and the original context is returned.
                config.Locale = newLocale;
                resources.UpdateConfiguration(config, resources.DisplayMetrics);
            }

            return context;
        }

        #region Language

        /// <summary>
        /// Maps a stored language setting to a Locale. The Auto value follows the device default;
        /// otherwise the locale uses the language alone or the language plus the country. For
        /// example, ("zh", "CN") gives zh_CN, and ("en", " ") gives en because a whitespace country
        /// counts as missing.
        /// </summary>
        public static Locale GetLocaleByLanguage(string lang, string country = "")
        {
            if (lang == LanguageList.Auto)
                return Locale.Default;
            if (string.IsNullOrWhiteSpace(country))
                return new Locale(lang);
            return new Locale(lang, country);
        }
        #endregion

        #region Cors行功能

        /// <summary>
        /// 检查是否存在
        /// </summary>
        /// <param name="coordSys"></param>
        /// <returns></returns>
        public static bool IsCoordSysExist(CoordSysPoco coordSys)
        {
            return null != coordSys;
        }

        /// <summary>
        /// 检查是否为minscale
        /// </summary>
        /// <param name="coordSys"></param>
        /// <returns></returns>
        public static bool IsGridScale(CoordSysPoco coordSys)
        {
            // True only for the customized system whose zone is named exactly "Grid scale 1.0";
            // null gives false.
            return null != coordSys && coordSys.SystemName == PlateauService.coordSysService.CustomizedSystem && coordSys.ZoneName == "Grid scale 1.0";
        }
        #endregion


        #region Fragments 附件

        #region 进度条
        /// <summary>
        /// 获取进度条
        /// </summary>
        /// <param name="context"></param>
        /// <param name="messageId"></param>
        /// <param name="indeterminate"></param>
        /// <param name="style"></param>
        /// <param name="cancelable">是否可以取消</param>
        /// <param name="cancelAction">取消事件</param>
        /// <param name="cancelOutside">触摸外层取消</param>
        /// <returns></returns>
        public static ProgressDialog GetProgress(Context context, int messageId = 0, bool indeterminate = true, ProgressDialogStyle style = ProgressDialogStyle.Spinner,
            bool cancelable = false, Action cancelAction = null, bool cancelOutside = false)
        {
            // The dialog is returned unshown; the caller must call Show and later dismiss it.
            var myProgress = new ProgressDialog(context);
            // A messageId of 0 means no message text is set.
            if (0 != messageId)
            {
                myProgress.SetMessage(context.Resources.GetString(messageId));
            }
            myProgress.SetProgressStyle(style);
            myProgress.SetCanceledOnTouchOutside(cancelOutside);
            myProgress.SetCancelable(cancelable);
            // The handler is always attached, but it calls cancelAction only when cancelable is
            // true and an action was given. A non-cancelable dialog cancelled in code therefore
            // never fires it.
            myProgress.CancelEvent += (sender, e) =>
            {
                if (cancelable && null != cancelAction)
                {
                    cancelAction();
                }
            };
            myProgress.Indeterminate = indeterminate;
            // A determinate bar starts at 0 so the caller can step it up through Progress.
            if (!indeterminate)
            {
                myProgress.Progress = 0;
            }
            return myProgress;
        }
        #endregion

        #region 仪器菜单
        /// <summary>
        /// 仪器选择列表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="itemList"></param>
        /// <param name="actionList"></param>
        /// <param name="title"></param>
        /// <param name="cancelHandler"></param>
        public static void AlertSelectInstrument(Context context, List<Tuple<int, int, PositionInstrumentType>> itemList, List<Action<PositionInstrumentType>> actionList, string title = "", EventHandler cancelHandler = null)
        {
            // Shows a list dialog where row i takes its icon and text resource ids from
            // itemList[i].Item1 and Item2. Tapping that row calls actionList[i] with
            // itemList[i].Item3. The two lists are matched by position, so actionList must be at
            // least as long as itemList.
            try
            {
                // If either list is null, the method returns without showing anything.
                if (null == itemList || null == actionList)
                    return;
                var layout = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Base.Droid.Resource.Layout.alert_dialog_select, null);
                var textTitle = layout.FindViewById<TextView>(Base.Droid.Resource.Id.alert_dialog_select_title);
                var divider = layout.FindViewById<View>(Base.Droid.Resource.Id.alert_dialog_select_title_divider);
                var listView = layout.FindViewById<ListView>(Base.Droid.Resource.Id.alert_dialog_select_list);
                // An empty or blank title hides both the title text and its divider rather than
                // leaving an empty header.
                if (string.IsNullOrWhiteSpace(title))
                {
                    textTitle.Visibility = ViewStates.Gone;
                    divider.Visibility = ViewStates.Gone;
                }
                else
                {
                    textTitle.Text = title;
                }

                listView.Adapter = new ListViewImageTextAdapter(context, itemList.Select(x => new ImageText { imageId = x.Item1, textId = x.Item2 }).ToList(), true);
                AlertDialog dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(layout);
                dialog.SetCanceledOnTouchOutside(true);
                // Touching outside cancels the dialog, which raises CancelEvent and so calls
                // cancelHandler. Choosing an item dismisses the dialog instead, which does not
                // raise it.
                dialog.CancelEvent += cancelHandler;
                dialog.Show();
                listView.ItemClick += (sender, e) =>
                {
                    try
                    {
                        // A null action still dismisses the dialog. If the action throws, the
                        // exception is logged and Dismiss is skipped, so the dialog stays open.
                        if (null != actionList[e.Position])
                        {
                            actionList[e.Position](itemList[e.Position].Item3);
                        }
                        dialog.Dismiss();
                    }
                    catch (Exception ex)
                    {
                        context.Logger().Error(ex.ToString());
                    }
                };
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// 获取仪器型号名称
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="serie"></param>
        /// <returns></returns>
        public static string GetInstrumentSerieName(Resources resources, Services.Pcl.Utils.InstrumentSeries serie)
        {
            // Five known series get localized names. Any other value falls back to its enum name,
            // which GetInstrumentSerieByName does not recognize.
            if (serie == Services.Pcl.Utils.InstrumentSeries.SpectraPrecisionGnss)
            {
                return resources.GetString(AppBase.Droid.Resource.String.spectra_precision_gnss);
            }
            else if (serie == Services.Pcl.Utils.InstrumentSeries.TrimbleR4S)
            {
                return resources.GetString(AppBase.Droid.Resource.String.trimble_r4s);
            }
            else if (serie == Services.Pcl.Utils.InstrumentSeries.TrimbleR8S)
            {
                return resources.GetString(AppBase.Droid.Resource.String.trimble_r8s);
            }
            else if (serie == Services.Pcl.Utils.InstrumentSeries.SpectraPrecisionTotalStation)
            {
                return resources.GetString(AppBase.Droid.Resource.String.spectra_precision_total_station);
            }
            else if (serie == Services.Pcl.Utils.InstrumentSeries.TrimbleTotalStation)
            {
                return resources.GetString(AppBase.Droid.Resource.String.trimble_total_station);
            }
            return serie.ToString();
        }

        /// <summary>
        /// 获取仪器型号名称
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Services.Pcl.Utils.InstrumentSeries GetInstrumentSerieByName(Resources resources, string name)
        {
            // Compares against strings resolved in the current resources, so a name saved under
            // another language won't match. Any unmatched name, including an empty one, returns
            // the same series as the third branch.
            if (name == resources.GetString(AppBase.Droid.Resource.String.spectra_precision_gnss))
            {
                return Services.Pcl.Utils.InstrumentSeries.SpectraPrecisionGnss;
            }
            else if (name == resources.GetString(AppBase.Droid.Resource.String.trimble_r4s))
            {
                return Services.Pcl.Utils.InstrumentSeries.TrimbleR4S;
            }
            else if (name == resources.GetString(AppBase.Droid.Resource.String.trimble_r8s))
            {
                return Services.Pcl.Utils.InstrumentSeries.TrimbleR8S;
            }
            else if (name == resources.GetString(AppBase.Droid.Resource.String.spectra_precision_total_station))
            {
                return Services.Pcl.Utils.InstrumentSeries.SpectraPrecisionTotalStation;
            }
            else if (name == resources.GetString(AppBase.Droid.Resource.String.trimble_total_station))
            {
                return Services.Pcl.Utils.InstrumentSeries.TrimbleTotalStation;
            }
            return Services.Pcl.Utils.InstrumentSeries.TrimbleR8S;
        }
        #endregion
    }
}

/*
 * Shows Android warning dialogs when survey measurements break configured limits, and offers small
 * view and file-picking helpers. Each check compares measured values with limits from
 * Setting.systemSetting or from passed-in settings. When every value passes, it calls the ok
 * callback directly. Otherwise it inflates a table layout, hides every row, reveals only the rows
 * for the limits that were exceeded, fills them with invariant-culture numbers, and hands the view
 * to BasePopupMethods.AlertCustomView with continue and cancel callbacks. The round checks derive
 * their figures from PlateauService.opticalAlgorithService, and the import/export helpers report a
 * chosen path through a string callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using static Trimble.Ems.Cross.Log;
using Trimble.Ssi.Core.Portable.Services.Instruments.Optical;
using Utils.Pcl;
using App.Droid.Activities;
using App.Droid.Utils;
using Base.Droid.Adapters;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using ImageView = Android.Widget.ImageView;

namespace App.Droid.Methods
{
    /// <summary>
    /// Static helpers, most of them extension methods on Context, View or Activity; the class keeps
    /// no fields and reads shared settings and services anew on each call.
    /// </summary>
    public static class AtomViewMethods
    {
        /// <summary>
        /// GNSS tolerance check that passes position and freeze straight to actionOk when the
        /// instrument service is not ready. It does the same when horizontal precision, vertical
        /// precision and PDOP are each at or below the configured limit; otherwise the user decides
        /// through a dialog. An exception anywhere in the method is logged and not rethrown.
        /// </summary>
        public static void TolerenceExceedJudgeGnss(Context context, Resources resource, PointPoco position,
                                                bool freeze, Action<PointPoco, bool> actionOk, Action actionCancel = null)
        {
            try
            {
                // With no ready instrument there is nothing to judge, so the position is accepted
                // unchecked.
                if (!PlateauService.instrumentService.IsReady)
                {
                    actionOk(position, freeze);
                    return;
                }

                // All three values must be within their limits, and equal counts as within because
                // CompareTo returns 0 then; for example, a limit of 0.02 passes a measured 0.02
                // but fails 0.021.
                if (position.HPrecision.CompareTo(Setting.systemSetting.Precision.HPrecision) <= 0 &&
                    position.VPrecision.CompareTo(Setting.systemSetting.Precision.VPrecision) <= 0 &&
                    position.PDOP.CompareTo(Setting.systemSetting.Precision.PDOP) <= 0)
                {
                    actionOk(position, freeze);
                    return;
                }
                // Inflated without a parent because the view is handed to the dialog as its
                // content.
                var view = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.dlg_tolerance_exceed_Gnss, null);
                var tbH0 = view.FindViewById<TableRow>(Resource.Id.tbH0);
                var tbH1 = view.FindViewById<TableRow>(Resource.Id.tbH1);
                var tbV0 = view.FindViewById<TableRow>(Resource.Id.tbV0);
                var tbV1 = view.FindViewById<TableRow>(Resource.Id.tbV1);
                var tbP0 = view.FindViewById<TableRow>(Resource.Id.tbP0);
                var tbP1 = view.FindViewById<TableRow>(Resource.Id.tbP1);
                // Every row pair starts hidden so the dialog lists only the limits that failed;
                // each failed check below reveals its label row and its value row.
                tbH0.Visibility = tbH1.Visibility = ViewStates.Gone;
                tbV0.Visibility = tbV1.Visibility = ViewStates.Gone;
                tbP0.Visibility = tbP1.Visibility = ViewStates.Gone;

                if (position.HPrecision.CompareTo(Setting.systemSetting.Precision.HPrecision) > 0)
                {
                    tbH0.Visibility = ViewStates.Visible;
                    tbH1.Visibility = ViewStates.Visible;
                    var textSettingHP = view.FindViewById<DistanceTextView>(Resource.Id.setting_HP);
                    var textMeasureHP = view.FindViewById<DistanceTextView>(Resource.Id.measure_HP);
                    // Limit and measurement are both formatted with the invariant culture, so the
                    // text view receives a dot decimal separator whatever the device locale.
                    textSettingHP.DistanceText = Setting.systemSetting.Precision.HPrecision.ToString(CultureInfo.InvariantCulture);
                    textMeasureHP.DistanceText = position.HPrecision.ToString(CultureInfo.InvariantCulture);
                }
                if (position.VPrecision.CompareTo(Setting.systemSetting.Precision.VPrecision) > 0)
                {
                    tbV0.Visibility = ViewStates.Visible;
                    tbV1.Visibility = ViewStates.Visible;
                    var textSettingVP = view.FindViewById<DistanceTextView>(Resource.Id.setting_VP);
                    var textMeasureVP = view.FindViewById<DistanceTextView>(Resource.Id.measure_VP);
                    textSettingVP.DistanceText = Setting.systemSetting.Precision.VPrecision.ToString(CultureInfo.InvariantCulture);
                    textMeasureVP.DistanceText = position.VPrecision.ToString(CultureInfo.InvariantCulture);
                }
                if (position.PDOP.CompareTo(Setting.systemSetting.Precision.PDOP) > 0)
                {
                    tbP0.Visibility = ViewStates.Visible;
                    tbP1.Visibility = ViewStates.Visible;
                    var textSettingPDOP = view.FindViewById<DecimalTextView>(Resource.Id.setting_PDOP);
                    var textMeasurePDOP = view.FindViewById<DecimalTextView>(Resource.Id.measure_PDOP);
                    // PDOP goes to a DecimalTextView formatted to one decimal, so 3.46 shows as
                    // 3.5.
                    textSettingPDOP.DecimalText = Setting.systemSetting.Precision.PDOP.ToString("F1", CultureInfo.InvariantCulture);
                    textMeasurePDOP.DecimalText = position.PDOP.ToString("F1", CultureInfo.InvariantCulture);
                }

                // Continue hands the original position and freeze flag to actionOk, the extra
                // button labelled nav_settings opens SettingActivity, and the cancel handler runs
                // actionCancel only when one was given.
                BasePopupMethods.AlertCustomView(context, Resource.String.app_name, view, () =>
                {
                    if (actionOk != null) actionOk(position, freeze);
                    return true;
                }, () =>
                {
                    // ClearTop together with SingleTop reuses an existing SettingActivity on the
                    // back stack instead of starting another copy, and clears the activities above
                    // it.
                    var intent = new Intent(context, typeof(SettingActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    context.StartActivity(intent);
                    return true;
                }, Resource.String.nav_settings, (sc, ec) =>
                {
                    if (actionCancel != null) actionCancel();

                }, cancelVisible: true, okId: Resource.String.atom_prompt_goon);
            }
            catch (Exception e)
            {
                // If building the dialog fails, the error is logged against the context and no
                // callback is called.
                Logger(context).Error(e.ToString());
            }
        }

        /// <summary>
        /// Total-station counterpart of the GNSS check: it compares the horizontal-angle,
        /// vertical-angle and slope-distance precisions with their limits and passes only the
        /// position to actionOk, with no freeze flag.
        /// </summary>
        public static void TolerenceExceedJudgeOptical(Context context, Resources resource, PointPoco position, Action<PointPoco> actionOk, Action actionCancel = null)
        {
            try
            {
                if (!PlateauService.instrumentService.IsReady)
                {
                    actionOk(position);
                    return;
                }

                // Same rule as the GNSS check: when each value is at or below its limit, the point
                // goes through without a dialog.
                if (position.HAPrecision.CompareTo(Setting.systemSetting.Precision.HorizontalAngle) <= 0 &&
                    position.VAPrecision.CompareTo(Setting.systemSetting.Precision.VerticalAngle) <= 0 &&
                    position.SDPrecision.CompareTo(Setting.systemSetting.Precision.SlopDistance) <= 0)
                {
                    actionOk(position);
                    return;
                }
                var view = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.dlg_tolerance_exceed_Tps, null);

                var tbSettingHA = view.FindViewById<TableRow>(Resource.Id.tb_SettingHA);
                // A colon is appended to each limit label at run time; every call inflates a fresh
                // layout, so it is added once per dialog.
                view.FindViewById<TextView>(Resource.Id.dlg_atom_ToleranceExceed_SettingHA).Text += ":";
                var tbMeasureHA = view.FindViewById<TableRow>(Resource.Id.tb_MeasureHA);

                var tbSettingVA = view.FindViewById<TableRow>(Resource.Id.tb_SettingVA);
                view.FindViewById<TextView>(Resource.Id.dlg_atom_ToleranceExceed_SettingVA).Text += ":";
                var tbMeasureVA = view.FindViewById<TableRow>(Resource.Id.tb_MeasureVA);

                var tbSettingSD = view.FindViewById<TableRow>(Resource.Id.tb_SettingSD);
                view.FindViewById<TextView>(Resource.Id.dlg_atom_ToleranceExceed_SettingSD).Text += ":";
                var tbMeasureSD = view.FindViewById<TableRow>(Resource.Id.tb_MeasureSD);
                // All rows start hidden, and each exceeded limit below reveals its own pair.
                tbSettingHA.Visibility = tbMeasureHA.Visibility = ViewStates.Gone;
                tbSettingVA.Visibility = tbMeasureVA.Visibility = ViewStates.Gone;
                tbSettingSD.Visibility = tbMeasureSD.Visibility = ViewStates.Gone;

                // The angle rows fill AngleTextView controls with the raw number as text; the
                // slope-distance row further down uses a DistanceTextView instead.
                if (position.HAPrecision.CompareTo(Setting.systemSetting.Precision.HorizontalAngle) > 0)
                {
                    tbSettingHA.Visibility = ViewStates.Visible;
                    tbMeasureHA.Visibility = ViewStates.Visible;
                    var textSettingHP = view.FindViewById<AngleTextView>(Resource.Id.setting_HP);
                    var textMeasureHP = view.FindViewById<AngleTextView>(Resource.Id.measure_HP);
                    textSettingHP.AngleText = Setting.systemSetting.Precision.HorizontalAngle.ToString(CultureInfo.InvariantCulture);
                    textMeasureHP.AngleText = position.HAPrecision.ToString(CultureInfo.InvariantCulture);
                }
                if (position.VAPrecision.CompareTo(Setting.systemSetting.Precision.VerticalAngle) > 0)
                {
                    tbSettingVA.Visibility = ViewStates.Visible;
                    tbMeasureVA.Visibility = ViewStates.Visible;
                    var textSettingVP = view.FindViewById<AngleTextView>(Resource.Id.setting_VP);
                    var textMeasureVP = view.FindViewById<AngleTextView>(Resource.Id.measure_VP);
                    textSettingVP.AngleText = Setting.systemSetting.Precision.VerticalAngle.ToString(CultureInfo.InvariantCulture);
                    textMeasureVP.AngleText = position.VAPrecision.ToString(CultureInfo.InvariantCulture);
                }
                if (position.SDPrecision.CompareTo(Setting.systemSetting.Precision.SlopDistance) > 0)
                {
                    tbSettingSD.Visibility = ViewStates.Visible;
                    tbMeasureSD.Visibility = ViewStates.Visible;
                    var textSettingSD = view.FindViewById<DistanceTextView>(Resource.Id.setting_PDOP);
                    var textMeasureSD = view.FindViewById<DistanceTextView>(Resource.Id.measure_PDOP);
                    textSettingSD.DistanceText = Setting.systemSetting.Precision.SlopDistance.ToString(CultureInfo.InvariantCulture);
                    textMeasureSD.DistanceText = position.SDPrecision.ToString(CultureInfo.InvariantCulture);
                }
                // The buttons behave as in the GNSS dialog: continue passes the position on, the
                // second button opens SettingActivity, and cancel runs actionCancel if one was
                // given.
                BasePopupMethods.AlertCustomView(context, Resource.String.app_name, view, () =>
                {
                    if (actionOk != null) actionOk(position);
                    return true;
                }, () =>
                {
                    var intent = new Intent(context, typeof(SettingActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    context.StartActivity(intent);
                    return true;
                }, Resource.String.cancel, (sc, ec) =>
                {
                    if (actionCancel != null) actionCancel();
                }, cancelVisible: true, okId: Resource.String.atom_prompt_goon);
            }
            catch (Exception e)
            {
                Logger(context).Error(e.ToString());
            }
        }

        /// <summary>
        /// Checks one face-one/face-two pair against four round limits: the 2C within the pair, the
        /// horizontal-angle offset against earlier rounds, the slope-distance offset within the
        /// pair, and the slope-distance offset against earlier rounds. pointList holds the earlier
        /// rounds as (F1, F2) tuples; when it is empty, only the two in-pair checks apply. If no
        /// limit is broken, actionOk runs directly.
        /// </summary>
        public static void MeasureRoundsF2TolerenceExceed(this Context context, MeasureRoundsSettings measureRoundsSettings, PointPoco pointF1, PointPoco pointF2,
            List<Tuple<PointPoco, PointPoco>> pointList, Action actionOk, Action actionCancel = null)
        {
            try
            {
                // The face-two horizontal angle is first transformed into face-one terms, and
                // Calc2C then compares it with the face-one reading; the later test uses only its
                // magnitude, but the signed value is what gets displayed.
                var twoc = (PlateauService.opticalAlgorithService.Calc2C(
                    PlateauService.opticalAlgorithService.TransformHAF2ToHAF1(pointF2.HA), pointF1.HA));

                // Starts at double.MinValue so the first offset over the limit always replaces it;
                // it is read only when the exceed flag is set, so this starting value is never
                // shown.
                var maxcAngleOffsetBetweenRounds = double.MinValue;
                var exceedcAngleOffsetBetweenRounds = false;
                // The combined horizontal angle of the current round from both faces, used as the
                // reference against each earlier round.
                var haFD = PlateauService.opticalAlgorithService.CalcHAByF1F2(pointF1.HA, pointF2.HA);
                if (pointList.Count > 0)
                {
                    // One combined angle per earlier round, in pointList order.
                    var haFsOfRounds = pointList.Select(x => PlateauService.opticalAlgorithService.CalcHAByF1F2(x.Item1.HA, x.Item2.HA)).ToList();
                    var cAngleOffsetOfRounds = PlateauService.opticalAlgorithService.CalcAngleOffsetBetweenRounds(haFD, haFsOfRounds);
                    for (int i = 0; i < cAngleOffsetOfRounds.Count; i++)
                    {
                        // Only offsets strictly above the limit count, and the dialog reports the
                        // largest of them; for example, offsets 3, 8 and 6 with a limit of 5 set
                        // the flag and keep 8.
                        if (cAngleOffsetOfRounds[i] > measureRoundsSettings.AngleOffsetBetweenRounds)
                        {
                            exceedcAngleOffsetBetweenRounds = true;
                            if (cAngleOffsetOfRounds[i] > maxcAngleOffsetBetweenRounds)
                                maxcAngleOffsetBetweenRounds = cAngleOffsetOfRounds[i];
                        }
                    }
                }


                // The slope-distance difference between the two faces of this round.
                var sdOffsetInRound = (PlateauService.opticalAlgorithService.CalcSlopDistanceOffsetInRound(pointF1.SD, pointF2.SD));
                var maxcSDOffsetBetweenRounds = double.MinValue;
                var exceedcSDOffsetBetweenRounds = false;
                // Same pattern as the angle check: a combined slope distance per round, offsets
                // from the current one, and a flag plus the largest value above
                // SDOffsetBetweenRounds.
                var sdF = PlateauService.opticalAlgorithService.CalcSDByF1F2(pointF1.SD, pointF2.SD);
                if (pointList.Count > 0)
                {
                    var sdsOfRounds = pointList.Select(x => PlateauService.opticalAlgorithService.CalcSDByF1F2(x.Item1.SD, x.Item2.SD)).ToList();
                    var cSlopDistanceOffsetBetweenRounds = PlateauService.opticalAlgorithService.CalcSlopDistanceOffsetBetweenRounds(sdF, sdsOfRounds);
                    for (int i = 0; i < cSlopDistanceOffsetBetweenRounds.Count; i++)
                    {
                        if (cSlopDistanceOffsetBetweenRounds[i] > measureRoundsSettings.SDOffsetBetweenRounds)
                        {
                            exceedcSDOffsetBetweenRounds = true;
                            if (cSlopDistanceOffsetBetweenRounds[i] > maxcSDOffsetBetweenRounds)
                                maxcSDOffsetBetweenRounds = cSlopDistanceOffsetBetweenRounds[i];
                        }
                    }
                }

                // Any one of the four breaches opens the dialog; 2C is tested by absolute value,
                // so -12 against a limit of 10 counts as a breach and is shown as -12.
                if ((Math.Abs(twoc) > measureRoundsSettings.Twoc || exceedcAngleOffsetBetweenRounds || sdOffsetInRound > measureRoundsSettings.SDOffsetInRounds) || exceedcSDOffsetBetweenRounds)
                {
                    var tableLayout = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService))
                        .Inflate(Resource.Layout.dlg_measureRounds_tem_F2, null);
                    var tbTwoC = tableLayout.FindViewById<TableRow>(Resource.Id.tb_TwoC);
                    var tbSettingTwoC = tableLayout.FindViewById<TableRow>(Resource.Id.tb_SettingTwoC);
                    var tbMeasureTowC = tableLayout.FindViewById<TableRow>(Resource.Id.tb_MeasureTwoC);
                    var tbHARounds = tableLayout.FindViewById<TableRow>(Resource.Id.tb_HARounds);
                    var tbSettingHARounds = tableLayout.FindViewById<TableRow>(Resource.Id.tb_SettingHARounds);
                    var tbMeasureHARounds = tableLayout.FindViewById<TableRow>(Resource.Id.tb_MeasureHARounds);
                    var tbSD = tableLayout.FindViewById<TableRow>(Resource.Id.tb_SD);
                    var tbSettingSD = tableLayout.FindViewById<TableRow>(Resource.Id.tb_SettingSD);
                    var tbMeasureSD = tableLayout.FindViewById<TableRow>(Resource.Id.tb_MeasureSD);

                    var tbSDRounds = tableLayout.FindViewById<TableRow>(Resource.Id.tb_SDRounds);
                    var tbSettingSDRounds = tableLayout.FindViewById<TableRow>(Resource.Id.tb_SettingSDRounds);
                    var tbMeasureSDRounds = tableLayout.FindViewById<TableRow>(Resource.Id.tb_MeasureSDRounds);
                    // All twelve rows start hidden, and each breach below reveals its heading,
                    // limit and measured rows.
                    tbTwoC.Visibility = tbSettingTwoC.Visibility = tbMeasureTowC.Visibility = ViewStates.Gone;
                    tbHARounds.Visibility = tbSettingHARounds.Visibility = tbMeasureHARounds.Visibility = ViewStates.Gone;
                    tbSD.Visibility = tbSettingSD.Visibility = tbMeasureSD.Visibility = ViewStates.Gone;

                    tbSDRounds.Visibility = tbSettingSDRounds.Visibility = tbMeasureSDRounds.Visibility = ViewStates.Gone;
                    if (Math.Abs(twoc) > measureRoundsSettings.Twoc)
                    {
                        tbTwoC.Visibility = ViewStates.Visible;
                        tbSettingTwoC.Visibility = ViewStates.Visible;
                        tbMeasureTowC.Visibility = ViewStates.Visible;

                        var settingTextView = tableLayout.FindViewById<AngleTextView>(Resource.Id.setting_TwoC);
                        settingTextView.AngleText = (measureRoundsSettings.Twoc.ToString(CultureInfo.InvariantCulture));
                        var measureTextView = tableLayout.FindViewById<AngleTextView>(Resource.Id.measure_TwoC);
                        measureTextView.AngleText = twoc.ToString(CultureInfo.InvariantCulture);
                    }

                    if (exceedcAngleOffsetBetweenRounds)
                    {
                        tbHARounds.Visibility = ViewStates.Visible;
                        tbSettingHARounds.Visibility = ViewStates.Visible;
                        tbMeasureHARounds.Visibility = ViewStates.Visible;
                        var settingTextView = tableLayout.FindViewById<AngleTextView>(Resource.Id.setting_HARounds);
                        settingTextView.AngleText = (measureRoundsSettings.AngleOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture));
                        var measureTextView = tableLayout.FindViewById<AngleTextView>(Resource.Id.measure_HARounds);
                        measureTextView.AngleText = (maxcAngleOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture));
                    }

                    if (sdOffsetInRound > measureRoundsSettings.SDOffsetInRounds)
                    {
                        tbSD.Visibility = ViewStates.Visible;
                        tbSettingSD.Visibility = ViewStates.Visible;
                        tbMeasureSD.Visibility = ViewStates.Visible;
                        var settingTextView = tableLayout.FindViewById<DistanceTextView>(Resource.Id.setting_SD);
                        settingTextView.DistanceText = measureRoundsSettings.SDOffsetInRounds.ToString(CultureInfo.InvariantCulture);
                        var measureTextView = tableLayout.FindViewById<DistanceTextView>(Resource.Id.measure_SD);
                        measureTextView.DistanceText = sdOffsetInRound.ToString(CultureInfo.InvariantCulture);
                    }

                    if (exceedcSDOffsetBetweenRounds)
                    {
                        tbSDRounds.Visibility = ViewStates.Visible;
                        tbSettingSDRounds.Visibility = ViewStates.Visible;
                        tbMeasureSDRounds.Visibility = ViewStates.Visible;
                        var settingTextView = tableLayout.FindViewById<DistanceTextView>(Resource.Id.setting_SDRounds);
                        settingTextView.DistanceText = measureRoundsSettings.SDOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture);
                        var measureTextView = tableLayout.FindViewById<DistanceTextView>(Resource.Id.measure_SDRounds);
                        measureTextView.DistanceText = maxcSDOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture);
                    }

                    // This dialog has no extra button (null action, id 0); continue runs actionOk,
                    // and cancel runs actionCancel when one was supplied.
                    BasePopupMethods.AlertCustomView(context, Resource.String.app_name, tableLayout, () =>
                    {
                        if (actionOk != null) actionOk();
                        return true;
                    }, null, 0, (sc, ec) =>
                    {
                        if (actionCancel != null) actionCancel();

                    }, cancelVisible: true, okId: Resource.String.atom_prompt_goon);

                }
                else
                {
                    // Nothing was exceeded, so the caller proceeds without a dialog.
                    actionOk();
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, and the caller then gets no callback.
                Logger(context).Error(e.ToString());
            }
        }

        /// <summary>
        /// Collects a 2C value for each measured direction of a rounds set, the backsight first
        /// when it is included and then each foresight pair by index, and lets the shared handler
        /// judge how far they spread.
        /// </summary>
        public static void TwoCDiscrepancyExceedTolerance(this Activity activity, MeasureRoundsData data, double tolerance, Action actionOk, Action actionCancel)
        {
            var twoCs = new List<double>();
            if (data.BacksightIncluded)
            {
                twoCs.Add(PlateauService.opticalAlgorithService.Calc2C(
                    PlateauService.opticalAlgorithService.TransformHAF2ToHAF1(data.BacksightF2.HA), data.BacksightF1.HA));
            }
            // ForesightsF2 is indexed up to the F1 count, so it needs at least as many entries as
            // ForesightsF1 or the loop throws; this method has no catch, so such an exception
            // reaches the caller.
            for (int i = 0; i < data.ForesightsF1.Count; i++)
            {
                twoCs.Add(PlateauService.opticalAlgorithService.Calc2C(
                    PlateauService.opticalAlgorithService.TransformHAF2ToHAF1(data.ForesightsF2[i].HA), data.ForesightsF1[i].HA));
            }
            TwoCDiscrepancyExceedToleranceHandler(activity, tolerance, actionOk, actionCancel, twoCs);
        }

        /// <summary>
        /// Traverse variant that adds at most one backsight pair plus exactly one foresight pair,
        /// so the list holds one or two values.
        /// </summary>
        public static void TwoCDiscrepancyExceedTolerance(this Activity activity, TraverseMeasureRoundsData data, double tolerance, Action actionOk, Action actionCancel)
        {
            var twoCs = new List<double>();
            if (data.BacksightIncluded)
            {
                twoCs.Add(PlateauService.opticalAlgorithService.Calc2C(
                    PlateauService.opticalAlgorithService.TransformHAF2ToHAF1(data.BacksightF2.HA), data.BacksightF1.HA));
            }
            twoCs.Add(PlateauService.opticalAlgorithService.Calc2C(
                    PlateauService.opticalAlgorithService.TransformHAF2ToHAF1(data.ForesightF2.HA), data.ForesightF1.HA));
            TwoCDiscrepancyExceedToleranceHandler(activity, tolerance, actionOk, actionCancel, twoCs);
        }

        /// <summary>
        /// Shared judge: Calc2CDiscrepancy reduces the list to a single number; above the tolerance
        /// the user chooses in a dialog, otherwise actionOk runs at once, and either callback may
        /// be null.
        /// </summary>
        static void TwoCDiscrepancyExceedToleranceHandler(Activity activity, double tolerance, Action actionOk, Action actionCancel, List<double> twoCs)
        {
            var discrepancy = PlateauService.opticalAlgorithService.Calc2CDiscrepancy(twoCs);
            // The test is strictly greater, so a discrepancy equal to the tolerance is accepted
            // without a dialog.
            if (discrepancy > tolerance)
            {
                // The result is cast to TableLayout, so the layout root must be one; it is
                // inflated through the activity's own inflater.
                var tableLayout = (TableLayout)activity.LayoutInflater.Inflate(Resource.Layout.dlg_serviceTolerance_exceed_twoc, null);
                var twocName = tableLayout.FindViewById<TextView>(Resource.Id.twocName);
                var twocSetting = tableLayout.FindViewById<AngleTextView>(Resource.Id.setting_TwoC);
                var twocMeasure = tableLayout.FindViewById<AngleTextView>(Resource.Id.measure_TwoC);
                // The row heading is filled in code from the twocDiscrepancy string.
                twocName.Text = activity.Resources.GetString(Resource.String.twocDiscrepancy);
                twocSetting.AngleText = (tolerance.ToString(CultureInfo.InvariantCulture));
                twocMeasure.AngleText = discrepancy.ToString(CultureInfo.InvariantCulture);
                // Both button labels are given explicitly here, with atom_prompt_goon for continue
                // and atom_cancel for cancel.
                BasePopupMethods.AlertCustomView(activity, Resource.String.app_name, tableLayout, () =>
                {
                    if (actionOk != null) actionOk();
                    return true;
                }, null, 0, (o, e) =>
                {
                    if (actionCancel != null) actionCancel();
                }, cancelVisible: true, okId: Resource.String.atom_prompt_goon, cancelId: Resource.String.atom_cancel);
            }
            else
            {
                if (actionOk != null) actionOk();
            }
        }

        /// <summary>
        /// Rotates the view about its own centre (pivot 0.5, 0.5 relative to itself) at constant
        /// speed; FillAfter keeps the final angle after the animation ends instead of snapping
        /// back. Callers in this class turn from 0 to 90 degrees when a menu opens and from 90 back
        /// to 0 when it closes.
        /// </summary>
        public static void SetViewAnimation(View view, float fromAngle, float toAngle, long duration = 300, int repeatCount = 0, bool fillAfter = true)
        {
            var animation0 = new RotateAnimation(fromAngle, toAngle, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
            animation0.Interpolator = new LinearInterpolator();
            animation0.Duration = duration;      
            animation0.RepeatCount = repeatCount;
            animation0.FillAfter = fillAfter;
            view.StartAnimation(animation0);
        }
        /// <summary>
        /// Sets the padding and swaps the background resource according to the enabled flag;
        /// passing a background id of 0 to SetBackgroundResource removes the background.
        /// </summary>
        public static void SwitchViewPaddingAndBackground(this View view, bool enabled, int enabledBackgroundId = 0, int disabledBackgroundId = 0, int left = 0, int bottom = 0, int right = 10, int top = 0)
        {
            view.SetPadding(left, bottom, right, top);
            view.SetBackgroundResource(enabled ? enabledBackgroundId : disabledBackgroundId);
        }

        /// <summary>
        /// Offers import or export destinations in a select list and reports the chosen path
        /// through callback. Export lists the default export directory first and then a file
        /// browser, while import lists only the browser. The image turns to 90 degrees while the
        /// menu is up and back to 0 when an option runs or the menu is dismissed.
        /// </summary>
        public static void GetImportExportFileSystemInfo(this Context context, ImageView imageAnimation, Action<string> callback, ImportExport importExport)
        {
            try
            {
                AtomViewMethods.SetViewAnimation(imageAnimation, 0, 90);
                // Titles and actions are parallel lists whose entries pair by index, so they are
                // always added together.
                var mTitles = new List<string>();
                var mActions = new List<Action>();
                if (importExport == ImportExport.Export)
                {
                    mTitles.Add(context.GetString(Resource.String.menu_options_exportToDefault));
                    mActions.Add(() =>
                    {
                        AtomViewMethods.SetViewAnimation(imageAnimation, 90, 0);
                        // Reports the service's export directory as it is, with no browsing.
                        if (callback != null) callback(PlateauService.importExportService.ExportDirectory);
                    });
                }
                mTitles.Add(importExport == ImportExport.Import ? context.GetString(Resource.String.menu_options_importFromSD) : context.GetString(Resource.String.menu_options_exportToSD));
                // Browser option: builds a file manager view and shows it in a second dialog.
                mActions.Add(() =>
                {
                    AtomViewMethods.SetViewAnimation(imageAnimation, 90, 0);
                    var view = (LinearLayout)((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.view_file_manager, null);
                    var path = view.FindViewById<TextView>(Resource.Id.view_file_manager_path);
                    var fileManager = view.FindViewById<FileManagerView>(Resource.Id.view_file_manager);
                    var root = view.FindViewById<EditText>(Resource.Id.view_file_manager_root);
                    // Captured by both the selection handler and the OK handler, so OK sees the
                    // latest picked entry; it stays null until the user picks something.
                    FileSystemInfo fi = null;
                    fileManager.OnSelectPath += (x) =>
                    {
                        fi = x;
                        path.Text = x.FullName;
                    };
                    // Import and export set up the file manager differently: import hides the path
                    // text, while export shows it so the picked full name is visible.
                    if (importExport == ImportExport.Import)
                    {
                        fileManager.ShowSelected(true);
                        fileManager.FileInfoType = FileInfoType.Folder;
                        path.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        fileManager.ShowSelected(false);
                        fileManager.FileInfoType = FileInfoType.File;
                        path.Visibility = ViewStates.Visible;
                    }
                    fileManager.Refresh();
                    ((View)root.Parent).Visibility = ViewStates.Gone;
                    // Continue refuses when nothing was picked, showing a prompt and returning
                    // false; otherwise it passes FullName to the callback and returns true, and an
                    // exception here is logged and also yields false.
                    BasePopupMethods.AlertCustomView(context, Resource.String.alertTitle_selectPath, view, () =>
                    {
                        try
                        {
                            if (fi == null)
                            {
                                BasePopupMethods.AlertOK(context, importExport == ImportExport.Import ? Resource.String.selectImportFilePath : Resource.String.selectExportFilePath);
                                return false;
                            }
                            if (callback != null) callback(fi.FullName);
                            return true;
                        }
                        catch (Exception e)
                        {

                            Logger("GetImportExportFileSystemInfo").Error(e.ToString());
                            return false;
                        }

                    }, null, 0, null, cancelVisible: true);
                });

                // An empty string is passed as the select dialog's title, and its dismiss handler
                // rotates the image back.
                BasePopupMethods.AlertSelect(context, mTitles, mActions, "", (sC, eC) =>
                {
                    AtomViewMethods.SetViewAnimation(imageAnimation, 90, 0);
                });
            }
            catch (Exception e)
            {
                Logger("GetImportExportFileSystemInfo").Error(e.ToString());
            }
        }

        /// <summary>
        /// Shows the same file manager as the export browser, starting in defaultPath, and hands
        /// the picked full path to callback; it has no outer try, so errors while building the view
        /// reach the caller.
        /// </summary>
        public static void SelectPath(this Context context, string defaultPath, Action<string> callback)
        {
            var view = (LinearLayout)((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.view_file_manager, null);
            var path = view.FindViewById<TextView>(Resource.Id.view_file_manager_path);
            var fileManager = view.FindViewById<FileManagerView>(Resource.Id.view_file_manager);
            var root = view.FindViewById<EditText>(Resource.Id.view_file_manager_root);
            FileSystemInfo fi = null;
            fileManager.OnSelectPath += (x) =>
            {
                fi = x;
                path.Text = x.FullName;
            };
            fileManager.ShowSelected(false);
            fileManager.FileInfoType = FileInfoType.File;
            path.Visibility = ViewStates.Visible;
            // CurrDir is set before Refresh so that the first listing shows defaultPath.
            fileManager.CurrDir = defaultPath;
            fileManager.Refresh();
            ((View)root.Parent).Visibility = ViewStates.Gone;
            BasePopupMethods.AlertCustomView(context, Resource.String.alertTitle_selectPath, view, () =>
            {
                try
                {
                    // With nothing picked, the user is prompted with selectExportFilePath and
                    // false is returned.
                    if (fi == null)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.selectExportFilePath);
                        return false;
                    }
                    if (callback != null) callback(fi.FullName);
                    return true;
                }
                catch (Exception e)
                {

                    Logger("GetImportExportFileSystemInfo").Error(e.ToString());
                    return false;
                }

            }, null, 0, null, cancelVisible: true);
        }
    }
}

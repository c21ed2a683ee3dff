/*
 * Shows the tools menu, whose four tappable rows open the import, export, definition and COGO
 * screens. It plugs into AtomBaseActivity through override hooks. SetContentView supplies the
 * layout, FindViews looks up the rows, InitViews attaches the click handlers and DestroyEvents
 * detaches them. The define row builds a selection list that depends on the active job and
 * instrument type. The COGO row first checks the active job's coordinate system. The title is
 * refreshed from the active job on every resume.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Trimble.Ems.Bsi.Sensors;

namespace App.Droid.Activities
{
    [Activity(
        Label = "ToolsActivity",
        Icon = "@drawable/ic_action_atom",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |
               Android.Content.PM.ConfigChanges.KeyboardHidden |
               Android.Content.PM.ConfigChanges.ScreenSize |
               Android.Content.PM.ConfigChanges.Locale |
               Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class ToolsActivity : AtomBaseActivity
    {
        /// <summary>
        /// Row views found in FindViews; they stay null until then, which is why DestroyEvents
        /// checks each one.
        /// </summary>
        private RelativeLayout import;
        private RelativeLayout export;
        private RelativeLayout define;
        private RelativeLayout cogo;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.Tools);
        }

        /// <summary>
        /// The title is set on each resume, so coming back after the active job changed shows the
        /// new job. ActionBar is null when the theme has none.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.tools), PlateauService.jobService.ActiveJob);
            }
        }

        /// <summary>
        /// Removes each handler that InitViews added; the null checks cover a row that was never
        /// found.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (import != null) { import.Click -= import_Click; }
            if (export != null) { export.Click -= export_Click; }
            if (define != null) { define.Click -= define_Click; }
            if (cogo != null) { cogo.Click -= cogo_Click; }
        }

        protected override void DestroyObjects()
        {

        }

        /// <summary>
        /// Must run before InitViews, which subscribes to these rows without null checks.
        /// </summary>
        protected override void FindViews()
        {
            import = BaseViewMethods.FindViewById<RelativeLayout>(viewList, this, Resource.Id.rl_tools_import);
            export = BaseViewMethods.FindViewById<RelativeLayout>(viewList, this, Resource.Id.rl_tools_export);
            define = BaseViewMethods.FindViewById<RelativeLayout>(viewList, this, Resource.Id.rl_tools_define);
            cogo = BaseViewMethods.FindViewById<RelativeLayout>(viewList, this, Resource.Id.rl_tools_cogo);
        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {

        }

        /// <summary>
        /// A row still null here throws a NullReferenceException.
        /// </summary>
        protected override void InitViews()
        {
            import.Click += import_Click;
            export.Click += export_Click;
            define.Click += define_Click;
            cogo.Click += cogo_Click;
        }

        /// <summary>
        /// Only a missing job, or a job whose coordinate system neither exists nor is a grid scale,
        /// gets the not-available alert. For example, a job without a coordinate system but with a
        /// grid scale still opens CogoManageActivity.
        /// </summary>
        private void cogo_Click(object sender, System.EventArgs e)
        {
            var job = PlateauService.jobService.GetActiveJob();
            if (job == null || (
                job != null &&
                !AtomValidateMethods.IsCoordSysExist(job.CoordSys) &&
                !AtomValidateMethods.IsGridScale(job.CoordSys)))
            {
                BasePopupMethods.AlertOK(this, Resource.String.cogo_scope_not_available);
                return;
            }

            Intent intent = new Intent(this, typeof(CogoManageActivity));
            // ClearTop and SingleTop bring an existing instance forward instead of stacking a
            // duplicate.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        private void define_Click(object sender, System.EventArgs e)
        {
            // Without an active job the definition menu is not shown at all.
            if (PlateauService.jobService.GetActiveJob() == null)
            {
                BasePopupMethods.AlertOK(this, Resource.String.no_job_selected);
                return;
            }

            // Labels and actions are parallel lists, and the label at index i runs the action at
            // index i. Entries must therefore be added to both in the same order. Five entries are
            // always present, and traverse is appended as a sixth only for a Tsc3 instrument.
            var arrayStrings = new List<string>();
            arrayStrings.Add(Resources.GetString(Resource.String.point_point_dot));
            arrayStrings.Add(Resources.GetString(Resource.String.line_dot));
            arrayStrings.Add(Resources.GetString(Resource.String.arc_dot));
            arrayStrings.Add(Resources.GetString(Resource.String.transition_dot));
            arrayStrings.Add(Resources.GetString(Resource.String.horizontal_dot));

            var actions = new List<System.Action>();
            actions.Add(() => { AtomNavMethods.StartDefinePointActivity(this, new DefineParam(), -1); });
            // Straight line, arc and transition all open DefineLineActivity and differ only in the
            // LineType sent as JSON under NavToKey.
            actions.Add(() =>
            {
                Intent intent = new Intent(this, typeof(DefineLineActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DefineLinesParam { lineType = LineType.StraightLine }));
                StartActivity(intent);
            });
            actions.Add(() =>
            {
                Intent intent = new Intent(this, typeof(DefineLineActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DefineLinesParam { lineType = LineType.Arc }));
                StartActivity(intent);
            });
            actions.Add(() =>
            {
                Intent intent = new Intent(this, typeof(DefineLineActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DefineLinesParam { lineType = LineType.Transition }));
                StartActivity(intent);
            });
            // The horizontal entry opens a second selection, line-line or line-arc, each starting
            // AlignmentHorizontalActivity with OperationType.Add.
            actions.Add(() =>
            {
                var arrAlign = new List<string>();
                arrAlign.Add(Resources.GetString(Resource.String.string_line));
                arrAlign.Add(Resources.GetString(Resource.String.arc_align));
                var actionsAlign = new List<Action>();
                actionsAlign.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new AlignmentDefineParam
                        {
                            method = AlignmentHorizontalDefineMethod.LineLine,
                            type = OperationType.Add,
                        }));
                    StartActivity(intent);
                });
                actionsAlign.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new AlignmentDefineParam
                        {
                            method = AlignmentHorizontalDefineMethod.LineArc,
                            type = OperationType.Add,
                        }));
                    StartActivity(intent);
                });
                BasePopupMethods.AlertSelect(this, arrAlign, actionsAlign, "", null);
            });
            // Traverse is listed only for a Tsc3 instrument and checked again when tapped. Without
            // a ready instrument it shows an alert instead of starting TraverseNewActivity with
            // fromDefine set.
            if (PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Tsc3)
            {
                arrayStrings.Add(Resources.GetString(Resource.String.traverse));
                actions.Add(() =>
                {
                    if (!PlateauService.instrumentService.IsReady)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.msg_please_connect_instrument);
                        return;
                    }

                    Intent intent = new Intent(this, typeof(TraverseNewActivity));
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new TraverseNewParam
                    {
                        fromDefine = true
                    }));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                });
            }
            BasePopupMethods.AlertSelect(this, arrayStrings, actions, "", null);
        }

        private void export_Click(object sender, System.EventArgs e)
        {
            // Opens the export manager, reusing an instance already on the stack.
            Intent intent = new Intent(this, typeof(ExportManageActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        private void import_Click(object sender, System.EventArgs e)
        {
            // Opens the import manager, reusing an instance already on the stack.
            Intent intent = new Intent(this, typeof(ImportManageActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }
    }
}

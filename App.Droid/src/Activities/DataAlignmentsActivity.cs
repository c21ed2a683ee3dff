/*
 * Lists the alignments of one job and lets the user pick, view, edit or delete them. Initialize
 * reads a ViewAlignmentsParam from the launching intent, and InitConfig uses its job to load the
 * alignments into the alignments list, which the list adapter is built from. A tap either returns
 * the tapped alignment to the caller or opens it read-only, depending on the param's mode. A long
 * press offers an edit screen, launched for a result, or a confirmed delete. Both change the
 * alignments list and then refresh the adapter.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using System;
using Trimble.Ems.Cross;
using System.Collections.Generic;
using System.Text;

namespace App.Droid.Activities
{
    /// <summary>
    /// Screen listing the alignments of the job passed in the param; it can return a tapped
    /// alignment, open it for viewing, edit it or delete it.
    /// </summary>
    [Activity(Label = "DataAlignmentsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Locale | ConfigChanges.LayoutDirection | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class DataAlignmentsActivity : AtomBaseActivity
    {
        /// <summary>
        /// Set by FindViews; InitConfig, InitViews and DestroyEvents all use it.
        /// </summary>
        ListView alignmentTable;
        ListViewAlignmentListAdapter alignmentTableAdapter;

        JobPoco jobPoco;
        /// <summary>
        /// Row order here is the order the adapter shows, so e.Position from any list event indexes
        /// straight into it.
        /// </summary>
        List<AlignmentHorizontal> alignments;
                        
        /// <summary>
        /// Holds the mode that decides what a tap does, plus the activity type that receives a
        /// selection.
        /// </summary>
        ViewAlignmentsParam param;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.DataAlignmentData);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.AlignmentDataView_Title), PlateauService.jobService.ActiveJob == null ? null : PlateauService.jobService.ActiveJob);
            }

            // The caller must put a serialized ViewAlignmentsParam under NavToKey.
            param = JsonConvert.DeserializeObject<ViewAlignmentsParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            // The null check lets teardown run when the list view was never found, without
            // detaching from a null object.
            if(alignmentTable != null)
            {
                alignmentTable.ItemClick -= alignmentTable_ItemClick;
                alignmentTable.ItemLongClick -= alignmentTable_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            alignmentTable = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.v_alignment_data_horizontal_listView);
        }

        protected override void InitFields()
        {
            // Starting with an empty list keeps the field non-null if InitConfig fails to load the
            // job or throws.
            alignments = new List<AlignmentHorizontal>();
        }
        
        protected override void InitConfig()
        {
            try
            {
                // list
                jobPoco = PlateauService.jobService.GetJobInfo(param.jobPoco);

                // With no job info, no adapter is set, the list stays blank and
                // alignmentTableAdapter stays null.
                if(jobPoco != null)
                {
                    // The sort direction comes from the app-wide descending-order setting.
                    alignments = PlateauService.roadService.ListAlignmentInfo(jobPoco, AtomMiscMethods.IsDataOrderDesending());
                    alignmentTableAdapter = new ListViewAlignmentListAdapter(this, alignments);
                    alignmentTable.Adapter = alignmentTableAdapter;
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the screen stays open with whatever list
                // state was reached.
                this.Logger().Error(ex.ToString());
            }
        }
        
        protected override void InitViews()
        {
            alignmentTable.ItemClick += alignmentTable_ItemClick;
            alignmentTable.ItemLongClick += alignmentTable_ItemLongClick;
        }

        /// <summary>
        /// A mode other than ViewAndSelect or ViewOnly makes a tap do nothing.
        /// </summary>
        void alignmentTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // 선형 선택 모드
            if(param.viewAlignmentsType == ViewAlignmentsType.ViewAndSelect)
            {
                // The result intent is built with the param's typeActivity, and the tapped
                // alignment goes back to the caller as JSON under NavBackKey.
                var backIntent = new Intent(this, param.typeActivity);
                backIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(alignments[e.Position]));
                SetResult(Result.Ok, backIntent);
                Close();
            }
            // 선형 보기 모드
            else if(param.viewAlignmentsType == ViewAlignmentsType.ViewOnly)
            {
                Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
                // NewTask with ClearTop starts the view screen in a new task and clears activities
                // above an existing instance of it.
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new AlignmentDefineParam
                {
                    poco = alignments[e.Position],
                    type = OperationType.View
                }));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// The two popup lists are paired by index: text 0 (View) runs action 0, and text 1
        /// (Delete) runs action 1.
        /// </summary>
        void alignmentTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            List<string> popupText = new List<string>();
            popupText.Add(Resources.GetString(Resource.String.Common_View));
            popupText.Add(Resources.GetString(Resource.String.Common_Delete));
            List<Action> popupAction = new List<Action>();
            // 보기
            popupAction.Add(() =>
            {
                Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
                // Unlike the tap path, this uses only ClearTop and starts the screen for a result
                // under alignment_edit, so the saved alignment comes back through
                // OnActivityResult.
                intent.SetFlags(ActivityFlags.ClearTop);
                // The alignment is sent with OperationType.Edit and its own define method.
                // GetType() names this activity as the one the edit screen reports back to.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new AlignmentDefineParam
                {
                    method = alignments[e.Position].horizontalDefineMethod,
                    poco = alignments[e.Position],
                    type = OperationType.Edit,
                    typeActivity = GetType()
                }));
                StartActivityForResult(intent, AtomRequestCode.alignment_edit);
            });
            // 삭제
            popupAction.Add(() =>
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.AppName, Resource.String.AlignmentDataView_Message_DeleteAlignmentQuestion, () =>
                {
                    // Delete runs on the UI thread, then the row is removed from the shared list
                    // the adapter reads.
                    PlateauService.roadService.DeleteAlignment(alignments[e.Position], jobPoco);
                    // e.Position was captured at the long press. After RemoveAt, later rows shift
                    // down by one; for example, deleting index 1 of [A, B, C] leaves [A, C].
                    alignments.RemoveAt(e.Position);
                    alignmentTableAdapter.NotifyDataSetChanged();
                    // Returning true is the confirm callback's result after the delete has
                    // finished.
                    return true;
                });
            });
            BasePopupMethods.AlertSelect(this, popupText, popupAction, Resources.GetString(Resource.String.Popup_Common_MenuTitle), null);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.alignment_edit)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The edit screen returns only a NamePoco; the matching row is found by
                        // name, so only the first alignment with that name is reloaded.
                        NamePoco result = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        // Only the first match is replaced. For names [A, B, A] and a returned
                        // name A, only index 0 is reopened.
                        for (int i = 0; i < alignments.Count; i++)
                        {
                            if (alignments[i].Name == result.Name)
                            {
                                // The edited alignment is reopened from storage so the row shows
                                // the saved values.
                                alignments[i] = PlateauService.roadService.OpenAlignment(result, jobPoco);
                                alignmentTableAdapter.NotifyDataSetChanged();
                                break;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // This also catches a missing result intent or extra, because data.GetStringExtra
                // on a null intent throws and is logged here.
                this.Logger().Error(ex.ToString());
            }
        }
    }
}

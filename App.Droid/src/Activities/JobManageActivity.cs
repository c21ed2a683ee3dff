/*
 * Shows the stored jobs in a list and lets the user create, open, modify, close or delete them, or
 * open the site calibration view for the active job. The job service is the source of truth.
 * jobPocos and jobInfo are parallel lists in list-view order, so every click position indexes
 * both, and every insert or remove is applied to both. The active job is always moved to row 0 and
 * flagged isActive, and CloseJob relies on that. Results from the new-job and open-job screens
 * come back through OnActivityResult, which reorders both lists in place rather than reloading
 * them.
 */
using Android.App;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.Content;
using Android.Runtime;
using Android.Widget;
using Base.Droid;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Android.Views;
using System.Threading.Tasks;
using App.Droid.Methods;
using Utils.Pcl;
using App.Droid.Utils;
using App.Droid.Adapters;

namespace App.Droid.Activities
{
    [Activity(Label = "JobManageActivity", // 标签文字,作为标题显示(自定义要以 UTF-8进行编码)
        Icon = "@drawable/ic_action_atom",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges =
            Android.Content.PM.ConfigChanges.Orientation |
            Android.Content.PM.ConfigChanges.Keyboard |
            Android.Content.PM.ConfigChanges.KeyboardHidden |
            Android.Content.PM.ConfigChanges.ScreenLayout)]
    /// <summary>
    ///  作业管理界面类
    /// </summary>
    public class JobManageActivity : AtomBaseActivity
    {
        #region 字段
        private RelativeLayout newJob;  //新建作业
        private ListView jobs;  //作业列表
        private RelativeLayout siteCalibration;  //已有坐标系统校正点
        protected ListViewJobAdapter jobsAdapter;  //用来办理作业列表的Adapter
        protected List<NamePoco> jobPocos;  //作业poco列表 
        protected List<JobListItem> jobInfo; //作业列表（一个作业两行：第一行名字，第二行修改日期）
        private ProgressDialogView progress;
        #endregion 字段

        /// <summary>
        /// 设置当前视图对应的XML文件代码
        /// </summary>
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.JobManageView);
        }

        /// <summary>
        /// 重启界面为Active状态
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // The title shows the active job, so it is refreshed on every resume, including the
            // return from screens that may have changed the active job.
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.act_st_job),
                    PlateauService.jobService.ActiveJob);

            }
        }

        /// <summary>
        /// 摧毁界面的事件
        /// </summary>
        protected override void DestroyEvents()
        {
            // Only the list handlers are detached here; the null check covers teardown before
            // FindViews has assigned the list.
            if (jobs != null)
            {
                jobs.ItemClick -= jobs_ItemClick;
                jobs.ItemLongClick -= jobs_ItemLongClick;
            }
        }

        /// <summary>
        /// 摧毁界面的对象
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                // Dismissing here keeps the deletion progress dialog from being left attached to a
                // destroyed activity.
                progress.Dismiss();
            }
        }

        /// <summary>
        /// 寻找界面视图的控件
        /// </summary>
        protected override void FindViews()
        {
            newJob = viewList.FindViewById<RelativeLayout>(this, Resource.Id.job_newJob);  //寻找作业-新建作业按钮
            jobs = viewList.FindViewById<ListView>(this, Resource.Id.main_listview_job);  //寻找作业列表
            siteCalibration = viewList.FindViewById<RelativeLayout>(this, Resource.Id.job_siteCalibration);  //已有坐标系统校正点按钮

            //已有坐标系统校正点按钮 如果当前是CS系列 则隐藏已有坐标系统校正点按钮
            if (PlateauService.utilService.GetInstrumentType() == Trimble.Ems.Bsi.Sensors.PositionInstrumentType.SurveyorDirect)
            {
                siteCalibration.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// 初始化界面字段
        /// </summary>
        protected override void InitFields()
        {
            // This single dialog instance is reused by every deletion started in DeleteHandler.
            progress = new ProgressDialogView(this, Resource.String.dialoginfo_Deleting, true, false, null, false, false);
            jobPocos = new List<NamePoco>();  //作业poco列表
            jobInfo = new List<JobListItem>();
        }

        /// <summary>
        /// 初始化界面参数
        /// </summary>
        protected override void InitConfig()
        {
            // This method reads jobs and jobInfo, so FindViews and InitFields must already have
            // run. Any exception, including one from moving the active job, is logged and leaves
            // the list without an adapter.
            try
            {
                JobPoco activeJob = PlateauService.jobService.GetActiveJob();  //找激活的作业
                jobPocos = PlateauService.jobService.List();  //作业poco列表

                if (jobPocos != null)
                {
                    //将激活作业列表中的作业，将NamePoco换成JobPoco
                    if (activeJob != null)
                    {
                        int i;
                        // The search stops at the first job whose name equals the active job's
                        // name. Names, not ids, link the two objects here.
                        for (i = 0; i < jobPocos.Count; i++)
                        {
                            if (activeJob.Name == jobPocos[i].Name)
                            {
                                break;
                            }
                        }

                        // Inserting a copy at the front and then removing the old slot, which has
                        // shifted up by one, moves the item. For example, [A,B,C,D] with i = 2
                        // becomes [C,A,B,C,D] and then [C,A,B,D].
                        jobPocos.Insert(0, jobPocos[i]);
                        jobPocos.RemoveAt(i + 1);
                    }

                    //ListView
                    foreach (var jobPoco in jobPocos)
                    {
                        var item = new JobListItem();
                        item.items.Add(jobPoco.Name);
                        // The second row is the local update time formatted with the invariant
                        // culture, so its format does not follow the device locale.
                        item.items.Add(jobPoco.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture));

                        // The row is flagged by name, which after the move above is row 0.
                        if (activeJob != null && activeJob.Name == jobPoco.Name)
                        {
                            item.isActive = true;
                        }

                        jobInfo.Add(item);
                    }
                }

                jobsAdapter = new ListViewJobAdapter(this, jobInfo);  //与作业列表绑定
                jobs.Adapter = jobsAdapter;
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<JobManageActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 初始化界面视图
        /// </summary>
        protected override void InitViews()
        {
            //新建作业按键点击 触发器
            newJob.Click += newJob_Click;
            //作业列表项点击 触发器
            jobs.ItemClick += jobs_ItemClick;
            //作业列表项长按 触发器
            jobs.ItemLongClick += jobs_ItemLongClick;
            //已有坐标系统校正点按键点击 触发器
            siteCalibration.Click += siteCalibration_Click;
        }

        /// <summary>
        /// 已有坐标系统校正点
        /// </summary>
        private void siteCalibration_Click(object sender, EventArgs e)
        {
            JobPoco jobPoco = PlateauService.jobService.GetActiveJob();
            // Calibration is only offered when there is an active job and its coordinate system
            // passes either of the checks in IsGridCoordSysExist.
            if (jobPoco == null || (jobPoco != null && !IsGridCoordSysExist(jobPoco)))
            {
                BasePopupMethods.AlertOK(this, Resource.String.dialoginfo_nocrdsys_not_support);
                return;
            }

            Intent intent = new Intent(this, typeof(SiteCalibrationActivity));
            // SingleTop with ClearTop reuses an existing instance of the target activity and
            // removes any activities above it, instead of stacking a duplicate.
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            SiteCalibrationParam siteCalibrationParam = new SiteCalibrationParam
            {
                typeActivity = GetType(),
                type = OperationType.View
            };
            // The parameters travel as a JSON string under NavToKey, so the target must
            // deserialize them into the same type.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(siteCalibrationParam));
            StartActivity(intent);
        }

        private bool IsGridCoordSysExist(JobPoco activeJob)
        {
            // The system is accepted if either check passes; false means neither applies.
            if (AtomValidateMethods.IsCoordSysExist(activeJob.CoordSys)) return true;
            if (AtomValidateMethods.IsNoDatumNoProjection(activeJob.CoordSys)) return true;
            return false;
        }

        /// <summary>
        /// 新建作业按键点击 触发器
        /// </summary>
        private void newJob_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(JobActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            JobParam jobParam = new JobParam
            {
                operationType = JobOperationType.New,
                typeActivity = GetType()
            };
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(jobParam));
            // The new_job request code routes the result to the first branch of OnActivityResult.
            StartActivityForResult(intent, AtomRequestCode.new_job);
        }

        /// <summary>
        /// 作业列表项点击 触发器
        /// </summary>
        private void jobs_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(JobActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

            JobParam jobParam = new JobParam
            {
                operationType = JobOperationType.Open,
                poco = jobPocos[e.Position],  //作业列表项对应的作业poco
                typeActivity = GetType()
            };
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(jobParam));
            // The open_job result moves the opened job to the top of both lists in
            // OnActivityResult.
            StartActivityForResult(intent, AtomRequestCode.open_job);
        }

        /// <summary>
        /// 作业列表项长按 触发器
        /// </summary>
        private void jobs_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            JobPoco activeJobPoco = PlateauService.jobService.GetActiveJob();  //找激活的作业
            // The row's first text item is the job name. Only the active job's menu adds Close,
            // and each action in a list must stay at the same index as its label.
            if (activeJobPoco != null && jobInfo[e.Position].items[0] == activeJobPoco.Name)
            {
                BasePopupMethods.AlertSelect(this, new List<string>()
                    {
                        Resources.GetString(Resource.String.popupMenu_Modify),
                        Resources.GetString(Resource.String.popupMenu_Close),
                        Resources.GetString(Resource.String.popupMenu_Delete)
                    },
                    new List<Action>
                    {
                        () => ModifyJob(e.Position),
                        CloseJob,
                        () => DeleteItem(e.Position)
                    },
                    Resources.GetString(Resource.String.jobmgr_longpress_job_title), null);
                return;
            }

            BasePopupMethods.AlertSelect(this, new List<string>()
                {
                    Resources.GetString(Resource.String.popupMenu_Modify),
                    Resources.GetString(Resource.String.popupMenu_Delete)
                },
                new List<Action>
                {
                    () => ModifyJob(e.Position),
                    () => DeleteItem(e.Position)
                },
                Resources.GetString(Resource.String.jobmgr_longpress_job_title), null);
        }

        /// <summary>
        /// 修改作业
        /// </summary>
        private void ModifyJob(int position)
        {
            Intent intent = new Intent(this, typeof(JobActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            // The activity is started without a result code, so changes made there are not written
            // back into this list by this class.
            JobParam jobParam = new JobParam
            {
                operationType = JobOperationType.Modify,
                poco = jobPocos[position]  //列表项对应的作业poco
            };
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(jobParam));
            StartActivity(intent);
        }

        /// <summary>
        /// 关闭作业
        /// </summary>
        private void CloseJob()
        {
            // The view is only updated when the service reports that the job was closed.
            if (PlateauService.jobService.CloseActiveJob())
            {
                if (ActionBar != null)
                {
                    AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.act_st_job),
                        PlateauService.jobService.ActiveJob);
                }

                if (jobInfo.Count > 0)
                {
                    // Row 0 is cleared because the active job is always kept at the top; with an
                    // empty list there is nothing to clear.
                    jobInfo[0].isActive = false;
                    jobsAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// 删除作业中的条目
        /// </summary>
        private void DeleteItem(int position)
        {
            //删除操作确认
            BasePopupMethods.AlertConfirm(this,
                Resource.String.popupMenu_ok,  //确认
                Resource.String.dialoginfo_Delete,  //删除数据操作
                () =>
                {
                    try
                    {
                        //删除激活作业时再次确认
                        if(PlateauService.jobService.ActiveJob != null
                            && PlateauService.jobService.ActiveJob.Name == jobPocos[position].Name
                            && PlateauService.jobService.ActiveJob.Id == jobPocos[position].Id)
                        {
                            BasePopupMethods.AlertConfirm(this,
                                Resource.String.popupMenu_ok,  //确认
                                Resource.String.dialoginfo_Delete_Active,  //作业状态中删除数据
                                () =>
                                {
                                    // DeleteHandler only starts the asynchronous deletion, so
                                    // CloseJob runs straight away, before the data removal has
                                    // finished.
                                    DeleteHandler(position);
                                    CloseJob();
                                    return true;
                                });
                        }
                        else
                        {
                            DeleteHandler(position);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown inside the confirmation callback are logged here
                        // rather than propagated to the dialog helper.
                        Trimble.Ems.Cross.Log.Logger<JobManageActivity>(this).Error(ex.ToString());
                    }

                    return true;
                }, null);
        }

        private void DeleteHandler(int position)
        {
            // Job data is deleted first, then the job record. The continuation runs on the UI
            // synchronization context so it may update the adapter and show alerts. The captured
            // position must still index the same row when the continuation runs.
            AtomDataMethods.DeleteJobData(PlateauService.jobService.GetJobInfo(jobPocos[position])).ContinueWith((t) =>
            {
                progress.Dismiss();
                if(t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    // A false result from Delete means the record was refused, and both lists are
                    // left unchanged.
                    if (PlateauService.jobService.Delete(jobPocos[position]))
                    {
                        // Both parallel lists drop the same index so positions stay aligned for
                        // later clicks.
                        jobInfo.RemoveAt(position);
                        jobPocos.RemoveAt(position);
                        jobsAdapter.NotifyDataSetChanged();
                        
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.alertMessage_databaseOperationRefused);
                    }
                }
                else
                {
                    // A faulted or cancelled data deletion does not reach Delete, so the job
                    // record is kept.
                    BasePopupMethods.AlertOK(this, Resource.String.alertMessage_databaseOperationFailed);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // The dialog is shown after the continuation is scheduled. Because the continuation is
            // posted to the UI thread, it cannot run before this method returns.
            progress.Show();
        }

        /// <summary>
        /// 判断当前Activity是否开启，及相关操作所需参数的接续功能接口
        /// </summary>
        /// <param name="requestCode">请求代码</param>
        /// <param name="resultCode">结果进程</param>
        /// <param name="data">意图数据</param>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == AtomRequestCode.new_job)
                {
                    if (resultCode == Result.Ok)  //调用setResult(Result.Ok, intent)
                    {
                        // The returned job is read from the JSON under NavBackKey. It is inserted
                        // at the top and marked active, because the new job takes over as the
                        // active one.
                        NamePoco newJob = (NamePoco)JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        jobPocos.Insert(0, newJob);  //将新作业添加到首个列表项

                        // The previous active job, if any, is at row 0, and its flag is cleared
                        // before the new row is inserted above it.
                        if (jobInfo.Count > 0 && jobInfo[0].isActive)
                        {
                            jobInfo[0].isActive = false;
                        }

                        JobListItem item = new JobListItem();
                        item.items.Add(newJob.Name);
                        item.items.Add(newJob.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture));
                        item.isActive = true;
                        jobInfo.Insert(0, item);
                        jobsAdapter.NotifyDataSetChanged();
                    }
                }
                else if (requestCode == AtomRequestCode.open_job)
                {
                    if (resultCode == Result.Ok)  //调用setResult(Result.Ok, intent)
                    {
                        NamePoco openJob = (NamePoco)JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        int i;
                        // The opened job is matched by name. If it is not in the list, the method
                        // returns without reordering.
                        for (i = 0; i < jobPocos.Count; i++)
                        {
                            if (jobPocos[i].Name == openJob.Name)
                            {
                                break;
                            }
                        }

                        if (i >= jobPocos.Count) return;

                        jobPocos.Insert(0, jobPocos[i]);
                        jobPocos.RemoveAt(i + 1);

                        // The old active flag at row 0 is cleared before the move. The same
                        // insert-then-remove step as in InitConfig then lifts row i to the top of
                        // both lists. With i = 0 the list ends unchanged and the row is simply
                        // re-flagged.
                        jobInfo[0].isActive = false;
                        jobInfo.Insert(0, jobInfo[i]);
                        jobInfo[0].isActive = true;
                        jobInfo.RemoveAt(i + 1);

                        jobsAdapter.NotifyDataSetChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<JobManageActivity>(this).Error(ex.ToString());
            }
        }
    }
}

/*
 * Lists the files stored on the connected receiver, as reported by the receiver service, and lets
 * the user download one, delete one or delete all of them from a long-press menu. InitConfig
 * subscribes to download progress and starts the file-list request; its continuation fills the
 * shared files list and binds it to the ListView through the adapter. Each menu action starts a
 * service call, shows a progress dialog and handles the result in a continuation on the UI
 * synchronization context, which then edits files and refreshes the adapter. DestroyEvents and
 * DestroyObjects undo the subscriptions and dismiss the dialogs.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Views;
using System.Linq;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using Trimble.Ems.Definition;
using Trimble.Ems.Cross;
using Trimble.Ssi.Core.Definition;
using Base.Droid.CustomViews;
using App.Droid.Fragments;
using Base.Droid.Methods;
using App.Droid.Utils;
using App.Droid.Adapters;
using System.IO;
using Android.Widget;
using App.Droid.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "DataLinesActivity",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.LayoutDirection | ConfigChanges.ScreenSize,
        Icon = "@drawable/ic_action_atom")]
    public class ReceiverFilesActivity : AtomBaseActivity
    {
        private ListView fileTable;
        private ListViewFileListAdapter fileTableAdapter;
        /// <summary>
        /// Three dialogs: a spinner for the list request, one shared by both delete actions, and
        /// one for downloads that also carries a cancel callback.
        /// </summary>
        private ProgressDialogView progressLoading;
        private ProgressDialogView progressDelete;
        private ProgressDialogView progressDownload;

        /// <summary>
        /// Backing list for the adapter. It stays null until the list request returns at least one
        /// file, and the delete actions edit it in place, so the adapter sees each change once
        /// NotifyDataSetChanged is called.
        /// </summary>
        private List<ReceiverFileInfo> files;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ReceiverFiles);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                // The single action-bar button opens the local folder where downloaded files are
                // saved.
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Layout.HelpFrame, new EventHandler(ShowDownloadFolder))
                };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.ActionBarHelp, actions);
            }

            base.Initialize();
        }

        private void ShowDownloadFolder(object sender, EventArgs e)
        {
            BaseFileMethods.OpenFolder(this, PlateauService.receiverService.DownloadDirectory);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
            {
                // Set on every resume, so the title reflects the active job as it is when the user
                // comes back to this screen.
                ActionBar.SetTitle(Resources.GetString(Resource.String.files_download), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (fileTable != null)
            {
                fileTable.ItemLongClick -= FileTable_ItemLongClick;
            }

            PlateauService.receiverService.OnDownloadFileProgress -= InstrumentService_OnDownloadFileProgress;
        }

        protected override void DestroyObjects()
        {
            // Each dialog is dismissed so none stays open once the activity is torn down; each is
            // null-checked in case InitFields never created it.
            if (progressLoading != null)
            {
                progressLoading.Dismiss();
            }

            if (progressDelete != null)
            {
                progressDelete.Dismiss();
            }

            if (progressDownload != null)
            {
                progressDownload.Dismiss();
            }
        }

        protected override void FindViews()
        {
            fileTable = viewList.FindViewById<ListView>(this, Resource.Id.files_download_ListView);
        }

        protected override void InitFields()
        {
            progressLoading = new ProgressDialogView(this, Resource.String.loading_file_list, true, false);

            progressDelete = new ProgressDialogView(this, Resource.String.deleting_file, true, false);

            // Besides the message, this dialog gets a callback that asks the service to cancel the
            // running download.
            progressDownload = new ProgressDialogView(this, Resource.String.downloding_file, true, true, (o, e) =>
            {
                PlateauService.receiverService.CancelDownloadReceiverFile();
            }, false, false, 100, 1);
        }

        protected override void InitConfig()
        {
            // Relies on InitFields and FindViews having run first, since it uses progressLoading
            // and fileTable.
            try
            {
                // The progress handler is subscribed before any download can start. It is
                // removed in DestroyEvents, so the service drops this handler when the screen
                // closes.
                PlateauService.receiverService.OnDownloadFileProgress += InstrumentService_OnDownloadFileProgress;
                PlateauService.receiverService.GetReceiverFileInfos().ContinueWith((x) =>
                {
                    progressLoading.Dismiss();

                    // If the call faults, is cancelled, or returns null or no files, no adapter is
                    // attached and files stays null, so the list stays empty and no row can be
                    // long-pressed.
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                    {
                        files = x.Result.ToList();

                        fileTableAdapter = new ListViewFileListAdapter(this, files);
                        fileTable.Adapter = fileTableAdapter;
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());

                progressLoading.Show();
            }
            catch (Exception e)
            {
                // Dismissed only if it is showing, because the exception can be thrown before Show
                // is reached.
                if (progressLoading.IsShowing)
                {
                    progressLoading.Dismiss();
                }
                Log.Logger<ReceiverFilesActivity>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// obj is a percentage; values outside 1 to 100, including 0, leave the message unchanged.
        /// For 42 the message becomes the downloading text followed by (42%). RunOnUiThread is used
        /// because the handler changes a dialog, which must happen on the UI thread.
        /// </summary>
        private void InstrumentService_OnDownloadFileProgress(int obj)
        {
            RunOnUiThread(() =>
            {
                if (progressDownload != null && obj > 0 && obj <= 100)
                {
                    progressDownload.SetMessage(Resources.GetString(Resource.String.downloding_file) + "(" + obj + "%)");
                }
            });
        }

        protected override void InitViews()
        {
            fileTable.ItemLongClick += FileTable_ItemLongClick;
        }

        /// <summary>
        /// Builds a three-entry menu for the pressed row. Labels and actions are added in the same
        /// order, so the label at each index must stay paired with the action at that index.
        /// </summary>
        private void FileTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            ReceiverFilesActivity currentActivity = this;

            List<string> listArray = new List<string>();
            listArray.Add(Resources.GetString(Resource.String.receiver_file_download));
            listArray.Add(Resources.GetString(Resource.String.receiver_file_delete));
            listArray.Add(Resources.GetString(Resource.String.receiver_files_delete));

            List<Action> actionArray = new List<Action>();
            actionArray.Add(() =>
            {
                try
                {
                    // The row index is copied before the asynchronous call, so the success branch
                    // builds the saved file's path from the same entry that was requested.
                    var position = e.Position;
                    PlateauService.receiverService.DownloadReceiverFile(files[position].FileName, PlateauService.receiverService.DownloadDirectory).ContinueWith((t) =>
                    {
                        progressDownload.Dismiss();

                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result.IsSuccess())
                            {
                                // Resets the dialog text, dropping the last percentage, so the
                                // next download starts with the plain message.
                                progressDownload.SetMessage(Resources.GetString(Resource.String.downloding_file));
                                BasePopupMethods.ToastShow(this, Resource.String.downloding_file_end, ToastLength.Short);
                                // The saved file is located by joining the download directory and
                                // the receiver file name with Path.Combine.
                                AtomMiscMethods.FourceFileVisble(this, Path.Combine(PlateauService.receiverService.DownloadDirectory, files[position].FileName));
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.receiver_file_alert1);
                            }
                        }
                        else
                        {
                            // A faulted or cancelled task gets the same alert as a download the
                            // service reports as failed.
                            BasePopupMethods.AlertOK(this, Resource.String.receiver_file_alert1);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    progressDownload.Show();
                }
                catch (Exception ex)
                {
                    if (progressDownload.IsShowing)
                    {
                        progressDownload.Dismiss();
                    }

                    Log.Logger<ReceiverFilesActivity>(this).Error(ex.ToString());
                    BasePopupMethods.AlertOK(this, Resource.String.receiver_file_alert1);
                }
            });

            actionArray.Add(() =>
            {
                try
                {
                    // The pressed row is removed from files only after the service reports
                    // success, so a failed delete leaves the list and the view unchanged.
                    PlateauService.receiverService.DeleteFile(files[e.Position].FileName).ContinueWith((t) =>
                    {
                        progressDelete.Dismiss();

                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result.IsSuccess())
                            {
                                files.RemoveAt(e.Position);
                                fileTableAdapter.NotifyDataSetChanged();
                                BasePopupMethods.ToastShow(this, Resource.String.receiver_file_delete_done, ToastLength.Short);
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.receiver_file_delete_alert1);
                            }
                        }
                        else
                        {
                            // A faulted or cancelled task gets the same alert as a delete the
                            // service reports as failed.
                            BasePopupMethods.AlertOK(this, Resource.String.receiver_file_delete_alert1);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    progressDelete.Show();
                }
                catch (Exception ex)
                {
                    if (progressDelete.IsShowing)
                    {
                        progressDelete.Dismiss();
                    }

                    Log.Logger<ReceiverFilesActivity>(this).Error(ex.ToString());
                    BasePopupMethods.AlertOK(this, Resource.String.receiver_file_delete_alert1);
                }
            });

            actionArray.Add(() =>
            {
                try
                {
                    PlateauService.receiverService.DeleteAllFiles().ContinueWith((t) =>
                    {
                        // Shares progressDelete with the single-file delete. On success the list
                        // is cleared in place rather than reloaded from the receiver.
                        progressDelete.Dismiss();

                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result.IsSuccess())
                            {
                                files.Clear();
                                fileTableAdapter.NotifyDataSetChanged();
                                BasePopupMethods.ToastShow(this, Resource.String.receiver_files_delete_done, ToastLength.Short);
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.receiver_files_delete_alert1);
                            }
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.receiver_files_delete_alert1);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    progressDelete.Show();
                }
                catch (Exception ex)
                {
                    if (progressDelete.IsShowing)
                    {
                        progressDelete.Dismiss();
                    }

                    Log.Logger<ReceiverFilesActivity>(this).Error(ex.ToString());
                    BasePopupMethods.AlertOK(this, Resource.String.receiver_files_delete_alert1);
                }
            });

            BasePopupMethods.AlertSelect(currentActivity, listArray, actionArray, Resources.GetString(Resource.String.receiver_files_select), null);
        }
    }
}

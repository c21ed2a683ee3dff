/*
 * Browses folders under external storage in a list and reports picks through OnSelectPath. The
 * constructor inflates the layout and runs Initialize, which finds the views, sets the starting
 * folder, binds the list to an adapter over fileSystemInfos, does a first Refresh and then wires
 * the clicks. Tapping a directory moves into it, and the up button moves to the parent. In Folder
 * mode each Refresh reports the current folder; otherwise tapping a file reports that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;

namespace Base.Droid.CustomViews
{
    public class FileManagerView : LinearLayout
    {
        private LinearLayout layout;
        private ImageButton up;
        private ListView list;

        private ListViewFileManagerAdapter adapter;

        private Context context;

        public event Action<FileSystemInfo> OnSelectPath;

        protected FileManagerView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public FileManagerView(Context context) : this(context, null)
        {
        }

        public FileManagerView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        /// <summary>
        /// FileInfoType still holds its default during the Refresh run here, so a caller that sets
        /// it afterwards must call Refresh for the listing to match.
        /// </summary>
        public FileManagerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;

            Inflate(context, Resource.Layout.file_manager_view, this);

            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void Initialize()
        {
            // The order matters: Refresh, called from InitConfig, needs the views from FindViews
            // and the folder from InitFields.
            FindViews();
            InitFields();
            InitConfig();
            InitViews();
        }

        protected void FindViews()
        {
            layout = FindViewById<LinearLayout>(Resource.Id.file_manager_layout);
            up = FindViewById<ImageButton>(Resource.Id.file_manager_up);
            list = FindViewById<ListView>(Resource.Id.file_manager_list);
        }

        private void InitFields()
        {
            rootDir = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            CurrDir = rootDir;
        }

        public FileInfoType FileInfoType { get; set; }

        public string CurrDir { get; set; }

        private string rootDir;

        /// <summary>
        /// The adapter shares this list by reference, so Refresh refills it in place rather than
        /// replacing it.
        /// </summary>
        private List<FileSystemInfo> fileSystemInfos;

        private void InitConfig()
        {
            fileSystemInfos = new List<FileSystemInfo>();
            adapter = new ListViewFileManagerAdapter(context, fileSystemInfos);
            list.Adapter = adapter;
            Refresh();
        }

        private void InitViews()
        {
            up.Click += Up_Click;
            list.ItemClick += list_ItemClick;
        }

        private void Up_Click(object sender, EventArgs e)
        {
            try
            {
                // At a filesystem root Parent is null; the resulting exception is caught and
                // CurrDir stays as it was. The button is also hidden at rootDir.
                CurrDir = new DirectoryInfo(CurrDir).Parent.FullName;
                Refresh();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var fileInfo = fileSystemInfos[e.Position];
                if (fileInfo.IsDirectory())
                {
                    var prevDir = CurrDir;
                    CurrDir = fileSystemInfos[e.Position].FullName;
                    // Refresh clears the list before reading the new folder, so if that folder
                    // cannot be listed, the previous folder is restored and listed again to refill
                    // the view.
                    try
                    {
                        Refresh();
                    }
                    catch (Exception dirEx)
                    {
                        this.Logger().Error(dirEx.ToString());
                        CurrDir = prevDir;
                        Refresh();
                    }
                }
                else
                    OnSelectPath?.Invoke(fileSystemInfos[e.Position]);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        public void Refresh()
        {
            // The up button hides only when CurrDir equals rootDir as a string, so browsing upward
            // stops at the external storage root.
            up.Visibility = CurrDir == rootDir ? ViewStates.Gone : ViewStates.Visible;
            var dirInfo = new DirectoryInfo(CurrDir);
            // In Folder mode the current folder itself is the selection, so it is reported on each
            // refresh, before its contents are listed.
            if (FileInfoType == FileInfoType.Folder)
                OnSelectPath?.Invoke(dirInfo);

            fileSystemInfos.Clear();
            // Folder mode lists only directories; otherwise files and directories are listed in
            // the order GetFileSystemInfos returns them.
            fileSystemInfos.AddRange(FileInfoType == FileInfoType.Folder ? dirInfo.GetFileSystemInfos().Where(x => x.IsDirectory()) : dirInfo.GetFileSystemInfos());
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Switches between single-choice highlighting with a dark gray selector and no choice with
        /// a transparent selector.
        /// </summary>
        public void ShowSelected(bool show)
        {
            if (show)
            {
                list.ChoiceMode = ChoiceMode.Single;
                list.SetSelector(Resource.Color.darkgray);
            }
            else
            {
                list.ChoiceMode = ChoiceMode.None;
                list.SetSelector(Resource.Color.transparent_00_percent);
            }
        }
    }
}

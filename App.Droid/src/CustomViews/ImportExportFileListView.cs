/*
 * Shows the files of an import or export directory as a checkable list under a path label, with
 * popups to open a file or its folder. ListFiles asks PlateauService.importExportService for the
 * files with one extension in GetDirectory() and fills FileItems, which the adapter built in
 * FindViews displays. In import mode SetChecked leaves at most one row checked and writes that
 * file's full path into the label; GetChecked reports its index. In export mode checking is
 * disabled, and the label holds the export directory that GetDirectory reads back, so
 * ImportExportType must be set before ListFiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Utils.Pcl;

namespace App.Droid.CustomViews
{
	public class ImportExportFileListView : LinearLayout
	{
		private LinearLayout layout;
		private TextView path;
		private ListView list;

		/// <summary>
		/// The adapter is given this list instance in FindViews, so rows added to it or changed in
		/// it appear after NotifyDataSetChanged.
		/// </summary>
		private List<NameChecked> fileItems = new List<NameChecked>();

		private NameCheckedAdapter filesAdapter;
		private Context context;
		/// <summary>
		/// Names from the last non-empty listing; getNameChecksByStrings builds the rows from them.
		/// </summary>
		private List<string> fileList;
		private ImportExport importExportType;

		protected ImportExportFileListView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
		{
		}

		public ImportExportFileListView(Context context) : this(context, null)
		{
		}

		public ImportExportFileListView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
		{
			this.context = context;
		}

		public ImportExportFileListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.context = context;
			Inflate(context, Resource.Layout.ImportExportFileListView, this);
			Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// FindViews must run first, because InitViews attaches handlers to the views it looks up.
		/// </summary>
		private void Initialize()
		{
			FindViews();
			InitFields();
			InitViews();
		}

		protected void FindViews()
		{
			layout = FindViewById<LinearLayout>(Resource.Id.llRow);
			path = FindViewById<TextView>(Resource.Id.tvPath);
			list = FindViewById<ListView>(Resource.Id.lvList);

			filesAdapter = new NameCheckedAdapter(context, FileItems);
			list.Adapter = filesAdapter;
		}

		private void InitFields()
		{
			fileList = new List<string>();
		}

		private void InitViews()
		{
			layout.LongClick += layout_LongClick;
			list.ItemClick += list_ItemClick;
			list.ItemLongClick += list_ItemLongClick;
		}

		/// <summary>
		/// A long press on the path row offers one choice: open the directory that GetDirectory
		/// resolves. The button text depends on the mode.
		/// </summary>
		private void layout_LongClick(object sender, View.LongClickEventArgs e)
		{
			BasePopupMethods.AlertSelect(context, new List<string> { ImportExportType == ImportExport.Export ? Resources.GetString(Resource.String.ButtonOpenExportFolder) : Resources.GetString(Resource.String.ButtonOpenImportFolder) }, new List<Action> { () => BaseFileMethods.OpenFolder(context, GetDirectory()) }, Resources.GetString(Resource.String.TitleChoose), null);
		}

		private void list_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			try
			{
				BasePopupMethods.AlertSelect(context, new List<string>
				{
					 Resources.GetString(Resource.String.ImportExportButtonOpenFile),
						ImportExportType == ImportExport.Export ? Resources.GetString(Resource.String.ButtonOpenExportFolder) : Resources.GetString(Resource.String.ButtonOpenImportFolder)
				},
				new List<Action>
				{
					() => BaseFileMethods.OpenFile(context, Path.Combine(GetDirectory(), FileItems[e.Position].Name), "text/*"),
					() => BaseFileMethods.OpenFolder(context, GetDirectory())
				},
				Resources.GetString(Resource.String.TitleChoose), null);
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			SetChecked(e.Position);
		}

		/// <summary>
		/// Returns the index of the first checked row. It returns -1 when no row is checked, and
		/// always in export mode.
		/// </summary>
		public int GetChecked()
		{
			if (ImportExportType == ImportExport.Export) return -1;
			for (int i = 0; i < FileItems.Count; i++)
				if (FileItems[i].Checked) return i;
			return -1;
		}



		/// <summary>
		/// Toggles row pos and unchecks every other row, so tapping the checked row clears it.
		/// Example: rows a (checked) and b; SetChecked(1) clears a, checks b and shows
		/// ImportDirectory/b; calling SetChecked(1) again unchecks b and empties the label. An
		/// out-of-range pos throws and is only logged.
		/// </summary>
		public void SetChecked(int pos)
		{
			try
			{
				if (ImportExportType == ImportExport.Export) return;
				// Read before the reset below; otherwise the toggle would always end up checked.
				bool isChecked = FileItems[pos].Checked;
				FileItems.ForEach(x => x.Checked = false);
				FileItems[pos].Checked = !isChecked;
				if (FileItems[pos].Checked)
					SetPath(Path.Combine(ImportExportType == ImportExport.Import ? PlateauService.importExportService.ImportDirectory : PlateauService.importExportService.ExportDirectory, FileItems[pos].Name));
				else
					SetPath(string.Empty);
				filesAdapter.NotifyDataSetChanged();
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		public List<NameChecked> FileItems
		{
			get { return fileItems; }
			set { fileItems = value; }
		}

		/// <summary>
		/// The rows are cleared first, so an empty or failed listing leaves the list empty.
		/// Example: in import mode with ext = FileExt.csv and no matches, the CSV toast is shown;
		/// in export mode an empty result shows nothing.
		/// </summary>
		public void ListFiles(string ext)
		{
			try
			{
				BaseCollectionMethods.CollectionViewClear(FileItems, filesAdapter);
				filesAdapter.NotifyDataSetChanged();
				IEnumerable<string> files = PlateauService.importExportService.ListFiles(GetDirectory(), ext);

				if (files == null || (files != null && files.Count() == 0))
				{
					if (ImportExportType == ImportExport.Import)
					{
						if (ext == FileExt.txt) BasePopupMethods.ToastShow(context, Resource.String.ToastImportToptxtNoFiles);
						else if (ext == FileExt.csv) BasePopupMethods.ToastShow(context, Resource.String.ToastImportCSVNoFiles);
						else if (ext == FileExt.dat) BasePopupMethods.ToastShow(context, Resource.String.ToastImportTrimFileNoFiles);
						else if (ext == FileExt.scs) BasePopupMethods.ToastShow(context, Resource.String.ToastImportScaleNoFiles);
						else if (ext == FileExt.jxl) BasePopupMethods.ToastShow(context, Resource.String.ToastImportJobLayoutNoFiles);
						else if (ext == FileExt.rxl) BasePopupMethods.ToastShow(context, Resource.String.ToastImportSiteLayoutNoFiles);
						else if (ext == FileExt.dxf) BasePopupMethods.ToastShow(context, Resource.String.ToastImportDXFNoFiles);
					}
				}
				else
				{
					fileList.Clear();
					fileList.AddRange(files);

					// The second argument to getNameChecksByStrings differs by mode. A type that
					// is neither Import nor Export adds no rows.
					if (ImportExportType == ImportExport.Import)
						BaseCollectionMethods.CollectionViewAddRange(FileItems, filesAdapter, AtomPocoMethods.getNameChecksByStrings(fileList, true));
					else if (ImportExportType == ImportExport.Export)
						BaseCollectionMethods.CollectionViewAddRange(FileItems, filesAdapter, AtomPocoMethods.getNameChecksByStrings(fileList, false));
					
					filesAdapter.NotifyDataSetChanged();
				}
			}
			catch (Exception ex)
			{
				// Any failure while listing, including one in the service call, shows a fixed
				// alert and is logged.
				BasePopupMethods.AlertOK(context, Resource.String.ToastNoRightsLogFolders);
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// Setting Export also writes ExportDirectory into the label, which GetDirectory reads in
		/// that mode. Setting Import leaves the label unchanged.
		/// </summary>
		public ImportExport ImportExportType
		{
			get { return importExportType; }
			set
			{
				importExportType = value;
				if (importExportType == ImportExport.Export)
					SetPath(PlateauService.importExportService.ExportDirectory);
			}
		}


		public string GetPath()
		{
			return path.Text;
		}

		public void SetPath(string path)
		{
			this.path.Text = path;
		}

		/// <summary>
		/// Unchecks every row but leaves the path label as it is, unlike SetChecked.
		/// </summary>
		public void ClearChecks()
		{
			FileItems.ForEach(x => x.Checked = false);
			filesAdapter.NotifyDataSetChanged();
		}

		/// <summary>
		/// Import mode uses the service's ImportDirectory. Any other mode derives the directory
		/// from the label through BaseFileMethods.GetDirectoty, so it follows whatever SetPath last
		/// wrote.
		/// </summary>
		private string GetDirectory()
		{
			if (importExportType == Utils.ImportExport.Import)
				return PlateauService.importExportService.ImportDirectory;
			else
				return BaseFileMethods.GetDirectoty(GetPath());
		}
	}
}

/*
 * Lets the user pick a projection type and edit its parameters in a table, then packs the edited
 * values back into a Projection. Row 0 of the table holds a type spinner. Choosing a type asks
 * PlateauService.coordSysService for that type's parameter descriptions and default values, and
 * SetProjectionUI then rebuilds the rows after row 0, one row per parameter, with a title in
 * column 0 and an editor in column 1 picked by value type. SetConfig walks those rows in the same
 * order and reads column 1 back, so row i matches ParamDescs[i-1], and grid spinner positions
 * match the projectionGrids list. A projection set on the public field beforehand is shown instead
 * of defaults, and OnDestroy stores edits into it without alerts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;

namespace App.Droid.Fragments {
  public class CoordSysProjectionFragment : AtomV4BaseFragment
	{
		#region 主要UI变量
		private TableLayout projectionTable;
    private Spinner projType;
		#endregion
		#region 适配器
    private ArrayAdapter<string> projTypeAdapter;
		#endregion
		#region 传递数据变量
		/// <summary>
		/// Both input and output: when set before the views are built, InitConfig shows its values
		/// instead of defaults; SetProjection replaces it with type defaults, and a successful
		/// SetConfig replaces it with a new Projection holding the edited values.
		/// </summary>
		public Projection projection;
    /// <summary>
    /// Backs ProjectionTypeItems and is also the list the type spinner's adapter is built on, so
    /// its index positions are spinner positions.
    /// </summary>
    private List<string> projectionTypeItems = new List<string>();
		#endregion
		#region 成员变量
    private List<string> projTypeList;
    /// <summary>
    /// Shared by every grid-file spinner and by SetConfig, which reads Filename at the spinner's
    /// selected position, so entries must keep the order they had when the adapter was built.
    /// </summary>
    private List<ProjectionGrid> projectionGrids;
    /// <summary>
    /// Kept from OnAttach and passed to the widget setup helpers for parameter editors.
    /// </summary>
    private Android.App.Activity parentActivity;
    /// <summary>
    /// When true, numeric parameter editors get the password input variation so typed values are
    /// masked.
    /// </summary>
    public bool isEncryption = false;
    // 单选变量
    private string selectedProjectionTypeItem;
    #endregion

    #region override methods
    public override void OnCreate(Bundle savedInstanceState) {
      base.OnCreate(savedInstanceState);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
      return base.OnCreateView(inflater, container, savedInstanceState);
    }

    public override void OnDestroy()
		{
			// Passing false collects the current edits into projection without showing alerts; the
			// result is ignored, so a blank numeric field just leaves projection as it was.
			SetConfig(false);
			base.OnDestroy();
		}

		protected override void DestroyEvents() {
            if (projType != null) projType.ItemSelected -= projType_ItemSelected;
		}

		protected override void DestroyObjects() {
			BaseDisposeMethods.DisposeAdapter(projTypeAdapter);
		}

		protected override View Inflat(ViewGroup container) {
			return inflater.Inflate(Resource.Layout.CoordSysProjectionFragment, container, false);
		}
    [Obsolete]
    public override void OnAttach(Activity activity) {
      base.OnAttach(activity);
      parentActivity = activity;
    }
    protected override void FindViews() {
      try {
        projectionTable = view.FindViewById<TableLayout>(Resource.Id.ProjectionTable);
        // Converts every ProjectionTypes enum name to its display name, in enum order.
        projTypeList = Enum.GetNames(typeof(ProjectionTypes)).Select(x => AtomTypeParseMethods.GetProjectionShowName(AtomConst.ProjectionTypeList, context.Resources, x)).ToList();

        // Remove takes out only the first match and does nothing when no display name equals
        // "None".
        projTypeList.Remove("None"); //删除当前项目中不包括的投影方式。
        // Fills the list only when it is empty, so items supplied through ProjectionTypeItems
        // beforehand are kept.
        if (ProjectionTypeItems.Count == 0) {
          ProjectionTypeItems.AddRange(projTypeList);
        }

        TableRow row = new TableRow(context);
        row.SetBackgroundResource(Resource.Drawable.RowBackground);
        BaseViewMethods.SetTableRow(context, row);
        TextView titleText = new TextView(context);
        // Ids 1 and 2 are taken by this row; parameter rows use 2*i+3 and 2*i+4, so parameter 0
        // gets 3 and 4, parameter 1 gets 5 and 6, and no id repeats.
        titleText.Id = 1;
        titleText.SetText(Resource.String.projection_method);
        BaseViewMethods.SetTextViewMarginLeft(context, titleText);

        projType = new Spinner(context);
        projType.Id = 2;
        projType.SetBackgroundResource(Resource.Drawable.SpinnerBackground);
        BaseViewMethods.SetSpinner(context, projType);
        projTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.SimpleSpinnerItem, ProjectionTypeItems);
        projTypeAdapter.SetDropDownViewResource(Resource.Layout.SimpleSpinnerDropDownItem);
        projType.Adapter = projTypeAdapter;

        // projType_ItemSelected ignores any event whose position equals this tag, so a selection
        // event reporting position 0 does not reset the projection.
        projType.Tag = 0;

        row.AddView(titleText);
        row.AddView(projType);
        projectionTable.AddView(row, new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

        // With no projection given, selecting the first type through the property also builds that
        // type's default projection and its parameter rows.
        if (ProjectionTypeItems.Count > 0 && projection == null) {
          SelectedProjectionTypeItem = ProjectionTypeItems[0];
        }
      }
      catch (Exception ex) {
        Log.Logger(this).Error(ex.ToString());
      }
    }
    protected override void InitFields() {
    }

    protected override void InitConfig()
		{ 
			try
			{
        // ToList makes a local copy, so the inserts in SetProjectionUI change only this fragment's
        // list.
        projectionGrids = PlateauService.coordSysService.SupportedProjectionGrids.ToList();
        if (projection != null) {
					// Moves the spinner straight to the given projection's type without going
					// through SelectedProjectionTypeItem, so the given parameter values are shown
					// rather than replaced by defaults.
					projType.SetSpinnerSelection(ProjectionTypeItems.GetConstIndex(AtomTypeParseMethods.GetProjectionShowName(AtomConst.ProjectionTypeList, context.Resources, projection.Type.ToString())));
					SetProjectionUI(projection);
				}
			}
			catch (Exception ex)
			{
				Log.Logger(this).Error(ex.ToString());
			}
		}

		protected override void InitViews()
		{
			InitProjectionType();
		}

		#region Init
		private void InitProjectionType()
		{
			try {
                projType.ItemSelected += projType_ItemSelected;

			}
			catch (Exception ex)
			{
				Log.Logger(this).Error(ex.ToString());
			}
		}
		#endregion

		#region Construct Event
		private void projType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Skips events whose position equals the spinner's integer tag; any other position
			// goes through the property setter, which rebuilds the projection.
			if ((sender as Spinner).Tag == null || (int)((sender as Spinner).Tag) != e.Position)
			{
				SelectedProjectionTypeItem = ProjectionTypeItems[e.Position];
			}
		}
		#endregion
    

    #endregion

		#region Properties
		public List<string> ProjectionTypeItems {
			get => projectionTypeItems;
			set => projectionTypeItems = value;
		}
    // 选中项字符串
    public string SelectedProjectionTypeItem {
      get { return selectedProjectionTypeItem; }
      set {
        if (projType.SetSpinnerSelection(ProjectionTypeItems.GetConstIndex(value))) {
          selectedProjectionTypeItem = value;
          SetProjection();
        }
      }
    }
    #endregion

    #region Private Methodss
    private void SetProjection()
		{
			try
			{
				// Turns the display name back into the enum name it came from.
				string projectionRealName = AtomTypeParseMethods.GetProjectionRealName(AtomConst.ProjectionTypeList, context.Resources, SelectedProjectionTypeItem);
				// This local projType shadows the spinner field for the rest of the method.
				var projType = (ProjectionTypes)Enum.Parse(typeof(ProjectionTypes), projectionRealName);
				int i;
				// Finds the enum name's index; when no name matches, the method returns and leaves
				// projection and the rows unchanged.
				for (i = 0; i < Enum.GetNames(typeof(ProjectionTypes)).Length; i++)
				{
					if (Enum.GetNames(typeof(ProjectionTypes))[i] == projectionRealName)
					{
						break;
					}
				}
				if (i >= Enum.GetNames(typeof(ProjectionTypes)).Length)
				{
					return;
				}
				var paramsDescs = PlateauService.coordSysService.GetParamDescsByType(projType);
				// The store-only descriptions and values start as null for a freshly chosen type.
				this.projection = new Projection(projType, paramsDescs, PlateauService.coordSysService.GetDefaultParamValue(paramsDescs), null, null);
				SetProjectionUI(this.projection);
			}
			catch (Exception ex)
			{
				Log.Logger(this).Error(ex.ToString());
			}
		}

		private void SetProjectionUI(Projection projection)
    {
      // Keeps row 0, the type selector, and drops every old parameter row before new ones are
      // added.
      projectionTable.RemoveViews(1, projectionTable.ChildCount - 1);
      for (int i = 0; i < projection.ParamDescs.Count; i++)
      {
        // 每行是一个ParamDesc
        var paramDesc = projection.ParamDescs[i];
        var paramRow = new TableRow(context);
        paramRow.SetBackgroundResource(Resource.Drawable.RowBackground);
        BaseViewMethods.SetTableRow(context, paramRow);

        // title
        TextView titleText = new TextView(context);
        titleText.Id = 2 * i + 3;
        // Finds the title as a string resource named after the parameter, lower-cased with spaces
        // turned to underscores, so a name such as "Abc Def" looks up "abc_def".
        titleText.Text = GetString(Resources.GetIdentifier(paramDesc.Name.Replace(" ", "_").ToLowerInvariant(), "string", context.PackageName));
        BaseViewMethods.SetTextViewMarginLeft(context, titleText);
        paramRow.AddView(titleText);

        // value
        if (paramDesc.ValueType == ProjParamDesc.ValueTypes.Bool) {
          // CheckBox
          CheckBox checkBox = new CheckBox(context);
          checkBox.Id = 2 * i + 4;
          // The cast requires the stored value for a Bool parameter to be a boxed bool.
          checkBox.Checked = (bool)projection.ParamValues[i];
          BaseViewMethods.SetCheckBox(checkBox);
          paramRow.AddView(checkBox);
        }
        else if (paramDesc.ValueType == ProjParamDesc.ValueTypes.DefinedStringList) {
          // Spinner
          Spinner projOptSpinner = new Spinner(context);
          projOptSpinner.Id = 2 * i + 4;
          BaseViewMethods.SetSpinner(parentActivity, projOptSpinner);
          projOptSpinner.SetBackgroundResource(Resource.Drawable.SpinnerBackground);
          if (paramDesc.Options.Length != 0) {
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(context, Resource.Layout.SimpleSpinnerItem,
              paramDesc.Options.Select(xx => GetString(AtomConst.ProjectionOptionList[(string)xx])).ToList());
            adapter.SetDropDownViewResource(Resource.Layout.SimpleSpinnerDropDownItem);
            projOptSpinner.Adapter = adapter;

            // FindIndex gives -1 when no option equals the current value.
            projOptSpinner.SetSelection(paramDesc.Options.ToList().FindIndex(x => x.Equals(projection.ParamValues[i])));
          }
          paramRow.AddView(projOptSpinner);
        }
        else if (paramDesc.ValueType == ProjParamDesc.ValueTypes.GeodataFile) {
          Spinner projItemSpinner = new Spinner(context);
          projItemSpinner.Id = 2 * i + 4;
          BaseViewMethods.SetSpinner(parentActivity, projItemSpinner);
          projItemSpinner.SetBackgroundResource(Resource.Drawable.SpinnerBackground);

          if (projectionGrids != null && projectionGrids.Count > 0)
          {
            // 网格文件的值可能不在当前项目中，需要加入到项目网格文件中
            if (!projectionGrids.Exists(x => x.Filename.Equals(projection.ParamValues[i])))
            {
              // Inserts at position 1 so position 0, which the download callback falls back to,
              // keeps its entry; Count > 0 above keeps this index valid.
              projectionGrids.Insert(1, new ProjectionGrid(projection.ParamValues[i].ToString(), projection.ParamValues[i] + ".pjg", false));
            }

            ArrayAdapter<ProjectionGrid> adapter = new ArrayAdapter<ProjectionGrid>(context, Resource.Layout.SimpleSpinnerItem,
              projectionGrids);
            adapter.SetDropDownViewResource(Resource.Layout.SimpleSpinnerDropDownItem);
            projItemSpinner.Adapter = adapter;

            // Selects the entry whose filename equals the current value, or -1 when none does.
            projItemSpinner.SetSelection(projectionGrids.FindIndex(x => x.Filename.Equals(projection.ParamValues[i])));
          }
          projItemSpinner.ItemSelected += ProjItem_ItemSelected;
          paramRow.AddView(projItemSpinner);
        }
        else if (paramDesc.ValueType == ProjParamDesc.ValueTypes.Double) {
          // EditText
          if (paramDesc.Unit.Type == UnitType.Distance) {
            // 距离
            DistanceEditText distEdit = new DistanceEditText(context);
            // Both ends of the min/max range are closed, so the bounds themselves are valid
            // values.
            distEdit.IsMaxClosed = true;
            distEdit.IsMinClosed = true;
            distEdit.Id = 2 * i + 4;
            BaseViewMethods.SetRangeEditText(parentActivity, distEdit, (double)paramDesc.MinValue, (double)paramDesc.MaxValue);
            // With no values at all the field stays empty, and SetConfig then refuses to save
            // until it is filled.
            if (projection.ParamValues != null && projection.ParamValues.Count > 0)
            {
              // InvariantCulture keeps a dot as the decimal separator whatever the device locale.
              distEdit.DistanceText = ((double)projection.ParamValues[i]).ToString(CultureInfo.InvariantCulture);
            }
            if (isEncryption) {
              distEdit.InputType = distEdit.InputType | InputTypes.NumberVariationPassword;
            }
            paramRow.AddView(distEdit);
          }
          else if (paramDesc.Unit.Type == UnitType.Angle) {
            // 角度
            AngleEditText angleEdit = new AngleEditText(context);
            angleEdit.IsMaxClosed = true;
            angleEdit.IsMinClosed = true;
            angleEdit.Id = 2 * i + 4;
            BaseViewMethods.SetAngleEditText(parentActivity, angleEdit, (double)paramDesc.MinValue, (double)paramDesc.MaxValue);
            if (projection.ParamValues != null && projection.ParamValues.Count > 0)
            {
              angleEdit.AngleText = ((double)projection.ParamValues[i]).ToString(CultureInfo.InvariantCulture);
            }
            if (isEncryption) {
              angleEdit.InputType = angleEdit.InputType | InputTypes.NumberVariationPassword;
            }
            paramRow.AddView(angleEdit);
          }
          else {
            // 数字
            RangeEditText rangeEdit = new RangeEditText(context);
            rangeEdit.IsMaxClosed = true;
            rangeEdit.IsMinClosed = true;
            rangeEdit.Id = 2 * i + 4;
            BaseViewMethods.SetRangeEditText(parentActivity, rangeEdit, (double)paramDesc.MinValue, (double)paramDesc.MaxValue);
            if (projection.ParamValues != null && projection.ParamValues.Count > 0)
            {
              rangeEdit.RangeText = ((double)projection.ParamValues[i]).ToString(CultureInfo.InvariantCulture);
            }
            if (isEncryption) {
              rangeEdit.InputType = rangeEdit.InputType | InputTypes.NumberVariationPassword;
            }
            paramRow.AddView(rangeEdit);
          }
        }
        projectionTable.AddView(paramRow, new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
      }
    }
    private void ProjItem_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
      if ((sender as Spinner).Tag == null || (int)((sender as Spinner).Tag) != e.Position) {
        var grid = projectionGrids[e.Position];

        // A blank filename, "None", or a file the service already has needs no further action.
        if (!String.IsNullOrWhiteSpace(grid.Filename) && !grid.Filename.Equals("None") && !PlateauService.coordSysService.GeofileExists(grid.Filename)) {
          // Only predefined grids get a download; a missing non-predefined file is left as
          // selected.
          if (grid.IsPredefined) {
            AtomMiscMethods.DownloadGeoFiles(Activity, new List<string>() { grid.Filename }, null, () => {
              // The callback passed to the download moves this spinner back to its first entry.
              BaseViewMethods.SetSpinnerSelection(sender as Spinner, 0);
            }, true);
          }
        }
      }
    }

    /// <summary>
    /// Reads every parameter editor back into a new Projection and returns true; returns false,
    /// alerting only when warning is true, if no type is chosen or any numeric field is blank or
    /// NaN, and also on any exception.
    /// </summary>
    public override bool SetConfig(bool warning)
		{
			try
			{
				// A single row means only the type selector exists and no parameter rows were
				// built.
				if (projectionTable.ChildCount == 1)
				{
					if(warning) BasePopupMethods.AlertOK(context, Resource.String.projection_method_select);
					return false;
				}
				// One slot per parameter row, since row 0 is the type selector.
				var paramValues = new object[projectionTable.ChildCount - 1];
				for (int i = 1; i < projectionTable.ChildCount; i++)
				{
					// 每行是一个ParamDesc
          // 行0是投影方式
					var paramDesc = projection.ParamDescs[i-1];
					if (paramDesc.ValueType == ProjParamDesc.ValueTypes.Bool)
					{
						// CheckBox
            var cb = ((TableRow)projectionTable.GetChildAt(i)).GetChildAt(1) as CheckBox;
						paramValues[i-1] = cb.Checked;
					}
					else if (paramDesc.ValueType == ProjParamDesc.ValueTypes.DefinedStringList)
					{
            // Spinner
            var sp = ((TableRow)projectionTable.GetChildAt(i)).GetChildAt(1) as Spinner;
            // Stores the raw option at the selected position rather than the translated label
            // shown in the spinner.
            paramValues[i - 1] = paramDesc.Options[sp.SelectedItemPosition];
					}
					else if (paramDesc.ValueType == ProjParamDesc.ValueTypes.GeodataFile)
					{
            var sp = ((TableRow)projectionTable.GetChildAt(i)).GetChildAt(1) as Spinner;
            // Uses the selected position as an index into projectionGrids, which the adapter shows
            // in the same order.
            paramValues[i - 1] = projectionGrids[sp.SelectedItemPosition].Filename;
					}
					else if (paramDesc.ValueType == ProjParamDesc.ValueTypes.Double)
					{
						// EditText
						if(paramDesc.Unit.Type == UnitType.Distance)
            {
              // 距离
              var distEdit = (((TableRow)projectionTable.GetChildAt(i)).GetChildAt(1) as DistanceEditText);
              var distText = distEdit.DistanceText;
              if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(distText))
              {
                if (warning) BasePopupMethods.AlertOK(context, Resource.String.projection_method_select);
                return false;
              }
							paramValues[i - 1] = ValueParseMethods.DoubleParse(distText);
						}
            else if (paramDesc.Unit.Type == UnitType.Angle)
            {
              // 角度
              var angleEdit = (((TableRow)projectionTable.GetChildAt(i)).GetChildAt(1) as AngleEditText);
              var angleText = angleEdit.AngleText;
              if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(angleText))
              {
                if (warning) BasePopupMethods.AlertOK(context, Resource.String.projection_method_select);
                return false;
              }
							paramValues[i - 1]  = ValueParseMethods.DoubleParse(angleText);
            }
            else
            {
              // 数字
              var rangeEdit = (((TableRow)projectionTable.GetChildAt(i)).GetChildAt(1) as RangeEditText);
              var rangeText = rangeEdit.RangeText;
              if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(rangeText))
              {
                if (warning) BasePopupMethods.AlertOK(context, Resource.String.projection_method_select);
                return false;
              }
							paramValues[i - 1] = ValueParseMethods.DoubleParse(rangeText);
            }
					}
				}
				// Keeps the type, descriptions and store-only parts and replaces only the
				// parameter values.
				projection = new Projection(projection.Type, projection.ParamDescs, paramValues, projection.ParamDescsStoreOnly, projection.ParamValuesStoreOnly);
				return true;
			}
			catch (Exception ex)
			{
				Log.Logger(this).Error(ex.ToString());
				return false;
			}
		}
    #endregion
  }
}

/*
 * Lets the user choose a total station target type and enter a target height and prism constant,
 * either embedded in a screen or shown as a dialog. InitConfig fills the spinner with the
 * instrument's supported target types, selects the instrument's current target and fills the
 * fields from the stored OpticalTarget. Choosing a type through SelectedTargetTypeItem switches
 * between the prism rows and the direct reflex rows. OK checks the fields, creates a target of the
 * chosen type and sends it to the instrument asynchronously; on success SaveTarget stores the
 * record and OnClose is raised with closeId. Whether Dialog is null decides the layout, which
 * buttons exist and how completion is handled.
 */
using System;
using Trimble.Ems.Cross;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using System.Collections.Generic;
using App.Droid.Methods;
using Trimble.Ssi.Interfaces.TotalStation.Targets;
using Base.Droid.Methods;
using Base.Droid.CustomViews;
using System.Linq;
using Trimble.Ems.Definition;
using System.Threading.Tasks;
using Trimble.Ssi.Interfaces.TotalStation;
using Services.Pcl.Utils;
using System.Globalization;

namespace App.Droid.Fragments
{
	public class TargetFragment : AtomBaseDialogFragment
	{
		#region 控件名

		private Spinner targetType;
		private TableRow laserRow;
		private CheckBox laser;
		private TableRow targetHeightPrismLayout;
		private DistanceEditText targetHeightPrism;
		private TableRow targetHeightDRLayout;
		private DistanceEditText targetHeightDR;
		private EditText prismConstant;
		private Button ok;

		private TextView title;
		private Button cancel;
		private Button next;

		#endregion

		#region 静态变量

		/// <summary>
		/// Raised with closeId after the instrument has accepted the target and the record has been
		/// saved; closeId stays -1 unless the caller sets it.
		/// </summary>
		public event Action<int> OnClose;
		public int closeId = -1;

		#endregion

		#region 对象

		/// <summary>
		/// Holds localized display names, not enum names, and its positions match the spinner
		/// positions; the adapter is bound to this same list instance.
		/// </summary>
		private List<string> targetTypeItems = new List<string>();

		private ArrayAdapter<string> targetTypeAdapter;

		private ProgressDialogView progress;

		/// <summary>
		/// Stored target read in InitConfig; SaveTarget updates this object, or creates one when
		/// none was stored.
		/// </summary>
		private OpticalTarget targetSaved;

		#endregion

		#region 事件

		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// In dialog mode the window title is removed because the dialog layout has its own
			// title TextView.
			if (Dialog != null)
				Dialog.RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);

			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		/// <summary>
		/// The null checks are needed because cancel and next are only looked up in dialog mode,
		/// and any view may be missing if FindViews did not run.
		/// </summary>
		protected override void DestroyEvents()
		{
			if (targetType != null)
			{
				targetType.ItemSelected -= TargetType_ItemSelected;
			}
			if (ok != null)
			{
				ok.Click -= ok_Click;
			}
			if (cancel != null)
			{
				cancel.Click -= Cancel_Click;
			}
			if (next != null)
			{
				next.Click -= Next_Click;
			}
		}

		protected override void DestroyObjects()
		{
			BaseDisposeMethods.DisposeAdapter(targetTypeAdapter);
			// Dismissed here so the wait indicator does not outlive the fragment if the instrument
			// call has not finished.
			if (progress != null)
			{
				progress.Dismiss();
			}
		}

		protected override View Inflat(ViewGroup container)
		{
			// No dialog means the fragment is embedded, so the layout without title and
			// cancel/next buttons is used.
			if (Dialog == null)
				return inflater.Inflate(Resource.Layout.fragment_target, container, false);
			else
				return inflater.Inflate(Resource.Layout.fragment_target_dialog, container, false);
		}

		protected override void FindViews()
		{
			targetType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.target_type);
			// The adapter wraps the TargetTypeItems list, so InitConfig must change that list
			// through the adapter helpers for the spinner to show the new items.
			targetTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.spinner_prism_constant, TargetTypeItems);
			targetTypeAdapter.SetDropDownViewResource(Resource.Layout.spinner_dropdown_prism_constant);
			targetType.Adapter = targetTypeAdapter;

			laserRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.target_laser_row);
			laser = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.target_laser);

			targetHeightPrismLayout = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.target_height_prism_layout);
			targetHeightPrism = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.target_height_prism);
			targetHeightDRLayout = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.target_height_dr_layout);
			targetHeightDR = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.target_height_dr);

			prismConstant = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.prism_constant);

			ok = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.ok);
			// Prism rows are shown by default; SelectedTargetTypeItem switches them once a type is
			// selected.
			targetHeightPrismLayout.Visibility = ViewStates.Visible;
			targetHeightDRLayout.Visibility = ViewStates.Gone;

			// In dialog mode Next takes the place of OK and calls the same method.
			if (Dialog != null)
			{
				ok.Visibility = ViewStates.Gone;
				title = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.title);
				title.Text = base.Resources.GetString(Resource.String.Target_fill);
				cancel = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.cancel);
				next = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.next);
			}

			// Turning off state saving keeps Android from restoring old field values over those
			// loaded in InitConfig.
			targetType.SaveEnabled = false;
			laser.SaveEnabled = false;
			targetHeightPrism.SaveEnabled = false;
			targetHeightDR.SaveEnabled = false;
			prismConstant.SaveEnabled = false;
		}

		protected override void InitFields()
		{
			progress = new ProgressDialogView(context, Resource.String.Target_Set_Please_Wait);
		}

		protected override void InitConfig()
		{
			try
			{
				// When the instrument is not ready the spinner stays empty and no fields are
				// filled.
				if (!PlateauService.instrumentService.IsReady)
				{
					return;
				}
				// Clears and refills the list with display names, e.g. each supported enum value
				// mapped through AtomConst.TargetList to its shown text.
				BaseCollectionMethods.CollectionViewClear((IList<string>)TargetTypeItems, targetTypeAdapter);
				IEnumerable<object> list = PlateauService.totalStationService.ListSupportedTargetTypes();
				BaseCollectionMethods.CollectionViewAddRange(TargetTypeItems, targetTypeAdapter,
					list.Select(t => AtomTypeParseMethods.GetShowName(AtomConst.TargetList, Resources, t.ToString())).ToList());
				// The laser checkbox mirrors the current target: the three Mini360 horizontal
				// modes use UseLaserPointer, and the green laser counts as on for any LaserMode
				// whose integer value is not 0.
				ITarget temp = (ITarget)PlateauService.totalStationService.GetTarget();
				if (temp != null)
				{
					SelectedTargetTypeItem = AtomTypeParseMethods.GetShowName(AtomConst.TargetList, Resources, temp.TargetType.ToString());
					if (temp.TargetType == TargetType.Mini360HorizontalMountedBicycleMode ||
						temp.TargetType == TargetType.Mini360HorizontalMountedHandheldMode ||
						temp.TargetType == TargetType.Mini360HorizontalMountedTripodMode)
					{
						IDirectReflexTarget _target = (IDirectReflexTarget)temp;
						laser.Checked = _target.UseLaserPointer;
					}
					else if (temp.TargetType == TargetType.GreenHighPowerLaser)
					{
						IGreenHighPowerLaserTarget _target = (IGreenHighPowerLaserTarget)temp;
						laser.Checked = (int)_target.LaserMode != 0;
					}
				}
				else
				{
					// With no current target the first type is chosen; an empty list throws here
					// and is only logged below.
					SelectedTargetTypeItem = TargetTypeItems[0];
				}
				// NaN means a value was never set, so that field is left blank.
				targetSaved = PlateauService.targetService.GetTarget();

				if (targetSaved != null)
				{
					if (!double.IsNaN(targetSaved.TargetHightPrism))
					{
						// Invariant culture keeps a dot as decimal separator, e.g. 1.5 rather than
						// "1,5", whatever the device locale.
						targetHeightPrism.DistanceText = (targetSaved.TargetHightPrism).ToString(CultureInfo.InvariantCulture);
					}
					if (!double.IsNaN(targetSaved.TargetHightDR))
					{
						targetHeightDR.DistanceText = (targetSaved.TargetHightDR).ToString(CultureInfo.InvariantCulture);
					}
					if (!Double.IsNaN(targetSaved.PrismConstantDisplay))
					{
						prismConstant.Text = (targetSaved.PrismConstantDisplay).ToString(CultureInfo.InvariantCulture);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Logger<TargetFragment>(this).Error(ex.ToString());
			}
		}

		protected override void InitViews()
		{
			targetType.ItemSelected += TargetType_ItemSelected;
			// Clicking anywhere on the laser row toggles the checkbox.
			laserRow.Click += LaserRow_Click;
			ok.Click += ok_Click;
			if (Dialog != null)
			{
				cancel.Click += Cancel_Click;
				next.Click += Next_Click;
			}
		}

		void LaserRow_Click(object sender, EventArgs e)
		{
			laser.Checked = !laser.Checked;
		}

		void TargetType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				// When the spinner's Tag equals the chosen position the selection is ignored;
				// otherwise the setter applies the new type and updates the rows.
				if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
				{
					SelectedTargetTypeItem = TargetTypeItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				Log.Logger<TargetFragment>(this).Error(ex.ToString());
			}
		}

		#endregion

		#region 字段属性
		/// <summary>
		/// 标靶列表
		/// </summary>
		public List<string> TargetTypeItems { get { return targetTypeItems; } set { targetTypeItems = value; } }

		private string selectedTargetTypeItem;
		/// <summary>
		/// 选中的标靶类型
		/// </summary>
		public string SelectedTargetTypeItem
		{
			get { return selectedTargetTypeItem; }
			// The value is only stored when SetSpinnerSelection succeeds for its index; Enum.Parse
			// then needs the mapped real name to be a TargetType name, or it throws.
			set
			{
				if (BaseViewMethods.SetSpinnerSelection(targetType, BaseCollectionMethods.GetConstIndex(TargetTypeItems, value)))
				{
					selectedTargetTypeItem = value;
					var tmp = AtomTypeParseMethods.GetRealName(AtomConst.TargetList, Resources, SelectedTargetTypeItem);
					var type = (TargetType)Enum.Parse(typeof(TargetType), tmp);
					// The three corner cube types are prisms: they show the prism constant and
					// prism height rows and hide the laser row; every other type shows the laser
					// row and the direct reflex height.
					if (type == TargetType.CornerCubeRound1_5Inch || type == TargetType.CornerCubeRound62_5mm || type == TargetType.CornerCubeCoin38mm)
					{
						//棱镜
						this.prismConstant.Hint = Resources.GetString(Resource.String.Prism_Constant_hint);
						(this.prismConstant.Parent as View).Visibility = ViewStates.Visible;
						(this.laser.Parent as View).Visibility = ViewStates.Gone;
						targetHeightPrismLayout.Visibility = ViewStates.Visible;
						targetHeightDRLayout.Visibility = ViewStates.Gone;
					}
					else
					{
						(this.prismConstant.Parent as View).Visibility = ViewStates.Gone;
						(this.laser.Parent as View).Visibility = ViewStates.Visible;
						targetHeightPrismLayout.Visibility = ViewStates.Gone;
						targetHeightDRLayout.Visibility = ViewStates.Visible;
					}
				}
			}
		}
		#endregion

		private void Next_Click(object sender, EventArgs e)
		{
			OK();
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Dismiss();
		}

		void ok_Click(object sender, EventArgs e)
		{
			OK();
		}

		/// <summary>
		/// Checks run before anything is sent: the Mini360 and green laser types need a direct
		/// reflex height, other types need a prism height, and the prism constant is required only
		/// for the three corner cube types; a failed check shows an alert and leaves the fragment
		/// open.
		/// </summary>
		public void OK()
		{
			try
			{
				var selectedTarget = AtomTypeParseMethods.GetRealName(AtomConst.TargetList, Resources, SelectedTargetTypeItem);
				var selectedTargetType = (TargetType)Enum.Parse(typeof(TargetType), selectedTarget);
				// The laser setting is written into the new target object before the instrument
				// call, using the type-specific interface.
				ITarget target = (ITarget)PlateauService.totalStationService.CreateTarget(selectedTargetType);

				if (selectedTargetType == TargetType.Mini360HorizontalMountedBicycleMode ||
					selectedTargetType == TargetType.Mini360HorizontalMountedHandheldMode ||
					selectedTargetType == TargetType.Mini360HorizontalMountedTripodMode)
				{
					//Mini
					((IDirectReflexTarget)target).UseLaserPointer = laser.Checked;
					if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetHeightDR.DistanceText))
					{
						BasePopupMethods.AlertOK(context, Resource.String.Target_empty);
						return;
					}
				}
				else if (selectedTargetType == TargetType.GreenHighPowerLaser)
				{
					((IGreenHighPowerLaserTarget)target).LaserMode = laser.Checked ? GreenHighPowerLaserMode.Active : GreenHighPowerLaserMode.GuidewayGuide;
					if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetHeightDR.DistanceText))
					{
						BasePopupMethods.AlertOK(context, Resource.String.Target_empty);
						return;
					}
				}
				else
				{
					if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetHeightPrism.DistanceText))
					{
						BasePopupMethods.AlertOK(context, Resource.String.Target_empty);
						return;
					}
				}
				if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(prismConstant.Text))
				{
					if (selectedTargetType == TargetType.CornerCubeRound1_5Inch || selectedTargetType == TargetType.CornerCubeRound62_5mm || selectedTargetType == TargetType.CornerCubeCoin38mm)
					{
						BasePopupMethods.AlertOK(context, Resource.String.Target_empty);
						return;
					}
				}
				if (Dialog != null)
				{
					// In dialog mode the target is saved and the dialog closes only once the
					// instrument has accepted it; a failure shows the alert and keeps the dialog
					// open.
					PlateauService.totalStationService.SetTargetAsync(target).ContinueWith(x =>
					{
						// A faulted or canceled task counts as failure, and Result is read only
						// after the task ran to completion.
						if (x.Status == TaskStatus.RanToCompletion && x.Result.IsSuccess())
						{
							SaveTarget(selectedTarget, selectedTargetType);
							if (OnClose != null)
							{
								OnClose(closeId);
							}
							Dismiss();
						}
						else
						{
							BasePopupMethods.AlertOK(context, Resource.String.Target_set_failure);
						}
					}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
				}
				else
				{
					// Embedded mode shows a wait indicator while the instrument call runs; the
					// continuation dismisses it whatever the outcome, on the captured UI context.
					PlateauService.totalStationService.SetTargetAsync(target).ContinueWith(x =>
					{
						progress.Dismiss();
						// Success shows a toast, saves the record and raises OnClose; an
						// unsuccessful result or a failed task shows the failure alert.
						if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
						{
							if (x.Result.IsSuccess())
							{
								BasePopupMethods.ToastShow(context, Resource.String.Target_set_success, ToastLength.Short);
								SaveTarget(selectedTarget, selectedTargetType);
								if (Dialog != null)
								{
									Dismiss();
								}
								if (OnClose != null)
								{
									OnClose(closeId);
								}
							}
							else
							{
								BasePopupMethods.AlertOK(context, Resource.String.Target_set_failure);
								return;
							}
						}
						else
						{
							BasePopupMethods.AlertOK(context, Resource.String.Target_set_failure);
						}
					}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
					progress.Show();
				}


			}
			catch (Exception ex)
			{
				// Exceptions thrown before the call returns, such as a parse or cast failure or an
				// error from CreateTarget, show the failure alert and are logged.
				BasePopupMethods.AlertOK(context, Resource.String.Target_set_failure);
				Log.Logger<TargetFragment>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Stores the enum name, not the display name, as TargetType, and keeps the typed prism
		/// constant as PrismConstantDisplay, 0 when blank, for every type.
		/// </summary>
		private void SaveTarget(string selectedTarget, TargetType selectedTargetType)
		{
			if (targetSaved == null)
			{
				targetSaved = new OpticalTarget();
			}

			targetSaved.TargetType = selectedTarget;
			targetSaved.IsLayserOn = laser.Checked;
			targetSaved.PrismConstantDisplay = BaseValidateMethods.IsNullWhiteSpaceOrNaN(prismConstant.Text) ? 0.0 : global::Utils.Pcl.Methods.ValueParseMethods.DoubleParse(prismConstant.Text);

			// Only the height for the chosen kind is updated; the other height keeps its earlier
			// stored value.
			if (selectedTargetType == TargetType.Mini360HorizontalMountedBicycleMode ||
				selectedTargetType == TargetType.Mini360HorizontalMountedHandheldMode ||
				selectedTargetType == TargetType.Mini360HorizontalMountedTripodMode ||
				selectedTargetType == TargetType.GreenHighPowerLaser)
			{
				//Mini
				targetSaved.IsDR = true;
				// Mini 360 and green laser types are direct reflex targets, so their working
				// constant is 0 whatever the field shows.
				targetSaved.PrismConstant = 0;
				targetSaved.TargetHightDR = global::Utils.Pcl.Methods.ValueParseMethods.DoubleParse(targetHeightDR.DistanceText);
			}
			else
			{
				targetSaved.IsDR = false;
				// For prisms the working constant equals the typed value, e.g. "-30" gives -30,
				// and a blank field gives 0.
				targetSaved.PrismConstant = BaseValidateMethods.IsNullWhiteSpaceOrNaN(prismConstant.Text) ? 0.0 : global::Utils.Pcl.Methods.ValueParseMethods.DoubleParse(prismConstant.Text);
				targetSaved.TargetHightPrism = global::Utils.Pcl.Methods.ValueParseMethods.DoubleParse(targetHeightPrism.DistanceText);
			}

			// Updates the service's current target first, then writes a target record through
			// AtomDataMethods.
			PlateauService.targetService.SetTarget(targetSaved);
			AtomDataMethods.SaveTargetRecord(targetSaved);
		}
	}
}

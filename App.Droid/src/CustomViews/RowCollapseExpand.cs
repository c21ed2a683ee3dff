/*
 * Header row that swaps between a collapse and an expand icon on each tap, reports the swap
 * through OnCollapseExpand and exposes its label as Text.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Trimble.Ems.Cross;

namespace App.Droid.CustomViews
{

	public class RowCollapseExpand : RelativeLayout
	{
		private RelativeLayout layout;
		private TextView text;
		private ImageView collapse;
		private ImageView expand;

		/// <summary>
		/// Raised after each swap with whether the collapse icon was visible before it; true means
		/// the row now shows the expand icon.
		/// </summary>
		public event Action<bool> OnCollapseExpand = null;

		private Context context;

		protected RowCollapseExpand(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
		{
		}

		public RowCollapseExpand(Context context) : this(context, null)
		{
		}

		public RowCollapseExpand(Context context, IAttributeSet attrs) : this(context, attrs, 0)
		{
			this.context = context;
		}

		public RowCollapseExpand(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.context = context;
			Inflate(context, Resource.Layout.RowCollapseExpand, this);
			Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void Initialize()
		{
			FindViews();
			InitFields();
			InitViews();
		}

		private void FindViews()
		{
			layout = FindViewById<RelativeLayout>(Resource.Id.Row);
			text = FindViewById<TextView>(Resource.Id.RowText);
			collapse = FindViewById<ImageView>(Resource.Id.RowImageCollapse);
			expand = FindViewById<ImageView>(Resource.Id.RowImageExpand);
		}

		private void InitFields()
		{

		}

		private void InitViews()
		{
			layout.Click += layout_Click;
		}

		private void layout_Click(object sender, EventArgs e)
		{
			try
			{
				setCollapseExpandVisibility(collapse.Visibility == ViewStates.Visible);
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// Hides the icon the argument says was visible and shows the other one. Both taps and the
		/// CollapseVisibility setter go through here, so both raise the event.
		/// </summary>
		private void setCollapseExpandVisibility(bool isCollapseVisible)
		{
			if (isCollapseVisible)
			{
				collapse.Visibility = ViewStates.Gone;
				expand.Visibility = ViewStates.Visible;
			}
			else
			{
				collapse.Visibility = ViewStates.Visible;
				expand.Visibility = ViewStates.Gone;
			}

			if (OnCollapseExpand != null)
				OnCollapseExpand(isCollapseVisible);
		}

		public string Text
		{
			get
			{
				return text.Text;
			}
			set
			{
				text.Text = value;
			}
		}

		/// <summary>
		/// Setting true shows the collapse icon: the setter passes !value, so true becomes false
		/// and takes the else branch. The event fires even when nothing changes.
		/// </summary>
		public bool CollapseVisibility
		{
			get
			{
				return collapse.Visibility == ViewStates.Visible;
			}
			set
			{
				setCollapseExpandVisibility(!value);
			}
		}
	}
}

/*
 * Holds the app's Android resource ids for styles and styleable attributes, along with small data
 * holders and constant lookup tables for the Android UI layer. The nested Resource classes expose
 * ids as int constants or static int arrays. Each has a static constructor that calls the Android
 * runtime's ResourceIdManager.UpdateIdValues before its static members are first used, and a
 * private constructor that blocks instances. The Utils namespace adds a broadcast receiver that
 * forwards to a delegate, holder classes for selections and measure rounds with their collections
 * created up front, and static tables that map keywords, projections, targets, satellites and
 * languages to string resource ids or abbreviations. Holders do no validation, and each static
 * table is built once, when its class is first touched.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

namespace App.Droid {
	
	
	/// <summary>
	/// Class containing all compiled resource ids.
	/// </summary>
	public partial class Resource {
		
		/// <summary>
		/// String resources
		/// </summary>
		public partial class String {
			
			/// <summary>
			/// Runs once, before the first read of a non-const static member or the first instance.
			/// Reads of const fields are compile-time constants and do not trigger it, so only
			/// static, non-const members are affected by the id update done here.
			/// </summary>
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Private, so the class works only as a container of static ids and cannot be created
			/// from outside.
			/// </summary>
			private String() {
			}
		}
		
		/// <summary>
		/// Style resources
		/// </summary>
		public partial class Style {
			
			// aapt resource value: 0x7f0a002f
			public const int ActionBarDivider = 2131361839;
			
			// aapt resource value: 0x7f0a0037
			public const int Animations_FromBottomLeft_ToTopRight = 2131361847;
			
			// aapt resource value: 0x7f0a0039
			public const int Animations_FromBottomRight_ToTopLeft = 2131361849;
			
			// aapt resource value: 0x7f0a003a
			public const int Animations_FromTopLeft_ToBottomRight = 2131361850;
			
			// aapt resource value: 0x7f0a0038
			public const int Animations_FromTopRight_ToBottomLeft = 2131361848;
			
			// aapt resource value: 0x7f0a0040
			public const int AtomActionBar = 2131361856;
			
			// aapt resource value: 0x7f0a003f
			public const int AtomActionBarTheme = 2131361855;
			
			// aapt resource value: 0x7f0a0041
			public const int AtomActionBarTitleText = 2131361857;
			
			// aapt resource value: 0x7f0a0021
			public const int AutoCompleteTextView = 2131361825;
			
			// aapt resource value: 0x7f0a0004
			public const int Button = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int ButtonDialog = 2131361797;
			
			// aapt resource value: 0x7f0a0008
			public const int ButtonInTable = 2131361800;
			
			// aapt resource value: 0x7f0a0006
			public const int ButtonMargin = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int ButtonMarginLeft = 2131361799;
			
			// aapt resource value: 0x7f0a0029
			public const int CheckBox = 2131361833;
			
			// aapt resource value: 0x7f0a0032
			public const int DividerHorizontal = 2131361842;
			
			// aapt resource value: 0x7f0a0033
			public const int DividerVertical = 2131361843;
			
			// aapt resource value: 0x7f0a0018
			public const int EditText = 2131361816;
			
			// aapt resource value: 0x7f0a001e
			public const int EditTextDecimal = 2131361822;
			
			// aapt resource value: 0x7f0a0019
			public const int EditTextLicense = 2131361817;
			
			// aapt resource value: 0x7f0a001c
			public const int EditTextNoHint = 2131361820;
			
			// aapt resource value: 0x7f0a001d
			public const int EditTextNum = 2131361821;
			
			// aapt resource value: 0x7f0a001b
			public const int EditTextProjection = 2131361819;
			
			// aapt resource value: 0x7f0a001f
			public const int EditTextSignedDecimal = 2131361823;
			
			// aapt resource value: 0x7f0a001a
			public const int EditTextUID = 2131361818;
			
			// aapt resource value: 0x7f0a0035
			public const int GridLayoutBorder = 2131361845;
			
			// aapt resource value: 0x7f0a0034
			public const int GridLayoutButton = 2131361844;
			
			// aapt resource value: 0x7f0a002a
			public const int ImageView = 2131361834;
			
			// aapt resource value: 0x7f0a0001
			public const int LayoutHorizontalFill = 2131361793;
			
			// aapt resource value: 0x7f0a003c
			public const int LayoutMainHorizontalBackground = 2131361852;
			
			// aapt resource value: 0x7f0a003b
			public const int LayoutMainVerticalBackground = 2131361851;
			
			// aapt resource value: 0x7f0a0000
			public const int LayoutVerticalFill = 2131361792;
			
			// aapt resource value: 0x7f0a0003
			public const int LayoutWhiteHorizontalBackground = 2131361795;
			
			// aapt resource value: 0x7f0a0002
			public const int LayoutWhiteVerticalBackground = 2131361794;
			
			// aapt resource value: 0x7f0a002b
			public const int ListViewItem = 2131361835;
			
			// aapt resource value: 0x7f0a002c
			public const int ListViewTable = 2131361836;
			
			// aapt resource value: 0x7f0a002d
			public const int ListViewTableColumnDivider = 2131361837;
			
			// aapt resource value: 0x7f0a002e
			public const int ListViewTableRowDivider = 2131361838;
			
			// aapt resource value: 0x7f0a0023
			public const int Row = 2131361827;
			
			// aapt resource value: 0x7f0a0025
			public const int RowGroup = 2131361829;
			
			// aapt resource value: 0x7f0a0024
			public const int RowGroupNoMargin = 2131361828;
			
			// aapt resource value: 0x7f0a0026
			public const int RowMarginTopBottom = 2131361830;
			
			// aapt resource value: 0x7f0a0022
			public const int RowNoMargin = 2131361826;
			
			// aapt resource value: 0x7f0a0027
			public const int RowPressed = 2131361831;
			
			// aapt resource value: 0x7f0a0020
			public const int Spinner = 2131361824;
			
			// aapt resource value: 0x7f0a0036
			public const int Status = 2131361846;
			
			// aapt resource value: 0x7f0a0030
			public const int Table = 2131361840;
			
			// aapt resource value: 0x7f0a0009
			public const int TextView = 2131361801;
			
			// aapt resource value: 0x7f0a0014
			public const int TextViewActionBar = 2131361812;
			
			// aapt resource value: 0x7f0a000c
			public const int TextViewActionStatus = 2131361804;
			
			// aapt resource value: 0x7f0a0013
			public const int TextViewGravityRight = 2131361811;
			
			// aapt resource value: 0x7f0a000d
			public const int TextViewGrid = 2131361805;
			
			// aapt resource value: 0x7f0a0015
			public const int TextViewGroup = 2131361813;
			
			// aapt resource value: 0x7f0a000b
			public const int TextViewInAnotherView = 2131361803;
			
			// aapt resource value: 0x7f0a000f
			public const int TextViewMarginLeft = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public const int TextViewMarginLeftSmallTextSize = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public const int TextViewMarginRight = 2131361809;
			
			// aapt resource value: 0x7f0a000e
			public const int TextViewPaddingTopBottom = 2131361806;
			
			// aapt resource value: 0x7f0a000a
			public const int TextViewProjection = 2131361802;
			
			// aapt resource value: 0x7f0a0016
			public const int TextViewRowGroup = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public const int TextViewSlideViewPager = 2131361815;
			
			// aapt resource value: 0x7f0a0012
			public const int TextViewTable = 2131361810;
			
			// aapt resource value: 0x7f0a003d
			public const int Theme_Splash = 2131361853;
			
			// aapt resource value: 0x7f0a003e
			public const int ThemeTransparent = 2131361854;
			
			// aapt resource value: 0x7f0a0031
			public const int ToggleButton = 2131361841;
			
			// aapt resource value: 0x7f0a0028
			public const int ViewPager = 2131361832;
			
			/// <summary>
			/// Every id declared in Style here is a const, so reading those ids by themselves never
			/// runs this constructor; the update call only matters for non-const static members.
			/// </summary>
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}

		/// <summary>
		/// Attributes resources
		/// </summary>
		public class Styleable
		{
			// aapt resource value: { 0x7f010000,0x7f010001,0x7f010002,0x7f010003,0x7f010004,0x7f010005,0x7f010006 }
			public static int[] GridLayout = new int[] {
		  2130771968,
		  2130771969,
		  2130771970,
		  2130771971,
		  2130771972,
		  2130771973,
		  2130771974};

			/// <summary>
			/// Index constants are positions inside the GridLayout array, not resource ids. They
			/// follow the array's ascending id order, so GridLayout_columnCount = 2 selects
			/// GridLayout[2] = 2130771970, the third entry. Passing the array to Android's
			/// ObtainStyledAttributes gives a TypedArray in that same order, and these indexes read
			/// from it.
			/// </summary>
			public const int GridLayout_alignmentMode = 4;

			public const int GridLayout_columnCount = 2;

			public const int GridLayout_columnOrderPreserved = 6;

			/// <summary>
			/// Index 0 picks the lowest id, 2130771968. Then come rowCount (1), columnCount (2),
			/// useDefaultMargins (3), alignmentMode (4), rowOrderPreserved (5) and
			/// columnOrderPreserved (6), so the seven indexes cover each slot of the seven-element
			/// array exactly once.
			/// </summary>
			public const int GridLayout_orientation = 0;

			public const int GridLayout_rowCount = 1;

			public const int GridLayout_rowOrderPreserved = 5;

			public const int GridLayout_useDefaultMargins = 3;

			// aapt resource value: { 0x010100f4,0x010100f5,0x010100f6,0x010100f7,0x010100f8,0x010100f9,0x010100fa,0x7f010007,0x7f010008,0x7f010009,0x7f01000a,0x7f01000b,0x7f01000c,0x7f01000d }
			public static int[] GridLayout_Layout = new int[] {
		  16842996,
		  16842997,
		  16842998,
		  16842999,
		  16843000,
		  16843001,
		  16843002,
		  2130771975,
		  2130771976,
		  2130771977,
		  2130771978,
		  2130771979,
		  2130771980,
		  2130771981};

			/// <summary>
			/// The first seven slots of GridLayout_Layout hold platform attribute ids, the ones
			/// with the 0x0101 prefix in the aapt line. Because the array is sorted ascending, they
			/// come before the app's own ids. So the android_ constants use indexes 0 to 6 (width
			/// 0, height 1, margin 2, marginLeft 3, marginTop 4, marginRight 5, marginBottom 6),
			/// and the app-defined layout_ constants use 7 to 13.
			/// </summary>
			public const int GridLayout_Layout_android_layout_height = 1;

			public const int GridLayout_Layout_android_layout_margin = 2;

			public const int GridLayout_Layout_android_layout_marginBottom = 6;

			public const int GridLayout_Layout_android_layout_marginLeft = 3;

			public const int GridLayout_Layout_android_layout_marginRight = 5;

			public const int GridLayout_Layout_android_layout_marginTop = 4;

			public const int GridLayout_Layout_android_layout_width = 0;

			/// <summary>
			/// Worked example: layout_column = 10 reads GridLayout_Layout[10] = 2130771978. Any
			/// index of 14 or more would fall outside the fourteen-element array.
			/// </summary>
			public const int GridLayout_Layout_layout_column = 10;

			public const int GridLayout_Layout_layout_columnSpan = 11;

			public const int GridLayout_Layout_layout_columnWeight = 12;

			public const int GridLayout_Layout_layout_gravity = 13;

			/// <summary>
			/// The first app-defined slot, right after the seven platform attributes:
			/// GridLayout_Layout[7] = 2130771975. rowSpan (8) and rowWeight (9) follow it, then
			/// column (10), columnSpan (11), columnWeight (12) and gravity (13).
			/// </summary>
			public const int GridLayout_Layout_layout_row = 7;

			public const int GridLayout_Layout_layout_rowSpan = 8;

			public const int GridLayout_Layout_layout_rowWeight = 9;

			// aapt resource value: { 0x7f01000e,0x7f01000f }
			public static int[] Range = new int[] {
		  2130771982,
		  2130771983};

			/// <summary>
			/// Range has two slots: max = 1 reads Range[1] = 2130771983, and min = 0 reads Range[0]
			/// = 2130771982.
			/// </summary>
			public const int Range_max = 1;

			public const int Range_min = 0;

			// aapt resource value: { 0x7f010010,0x7f010011,0x7f010012,0x7f010013,0x7f010014 }
			public static int[] Unit = new int[] {
		  2130771984,
		  2130771985,
		  2130771986,
		  2130771987,
		  2130771988};

			/// <summary>
			/// The Unit indexes are length 0, area 1, angle 2, temperature 3 and pressure 4 across
			/// the five-element Unit array, so angle = 2 reads Unit[2] = 2130771986.
			/// </summary>
			public const int Unit_angle = 2;

			public const int Unit_area = 1;

			public const int Unit_length = 0;

			public const int Unit_pressure = 4;

			public const int Unit_temperature = 3;

			/// <summary>
			/// Unlike Style, Styleable exposes public static arrays, so the first read of
			/// GridLayout, GridLayout_Layout, Range or Unit runs this constructor. Static field
			/// initializers run before a static constructor's body, so the arrays are already
			/// filled with their literal ids when UpdateIdValues is called. The index constants are
			/// const and are not affected.
			/// </summary>
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable() {
			}
		}
	}
}
namespace App.Droid.Utils
{
    /// <summary>
    /// Lets a caller handle broadcasts with a lambda instead of writing a dedicated subclass: the
    /// delegate given at construction receives every intent delivered to this receiver. The class
    /// never registers or unregisters itself, so that stays with the caller, for example through
    /// Context.RegisterReceiver with an IntentFilter.
    /// </summary>
    public class ActionReceiver : Android.Content.BroadcastReceiver
    {
        /// <summary>
        /// Set once by the constructor and never replaced. The receiver keeps the delegate, and
        /// anything the lambda captures, reachable for as long as the receiver itself is alive.
        /// </summary>
        Action<Android.Content.Context, Android.Content.Intent> action;

        public ActionReceiver(Action<Android.Content.Context, Android.Content.Intent> action)
            : base()
        {
            this.action = action;
        }

        /// <summary>
        /// Passes the context and intent on unchanged and does not filter by intent action. A
        /// lambda registered for several actions has to check intent.Action itself. If the
        /// constructor was given null, this call throws NullReferenceException when a broadcast
        /// arrives.
        /// </summary>
        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {
            this.action(context, intent);
        }
    }


    /// <summary>
    /// Row model made of a string list and an active flag. items starts empty and isActive starts
    /// false, so a new instance needs no further setup. Both are public fields that callers change
    /// directly.
    /// </summary>
    public class JobListItem
    {

        public JobListItem()
        {
        }

        public List<String> items = new List<string>();

        public bool isActive = false;
    }
    /// <summary>
    /// Row model for a satellite table. Every column except SatelliteType and Enabled is a string,
    /// so values arrive already formatted and no numeric conversion happens here.
    /// </summary>
    public class SatelliteTableData
    {

        public SatelliteTableData()
        {
        }

        public Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType SatelliteType
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// A public delegate field with no default; it stays null until a caller assigns one, so
        /// any code that invokes it must check for null first. Enabled is a plain auto-property, so
        /// changing Enabled does not raise this delegate.
        /// </summary>
        public Action<int, bool> OnEnableChanged;

        public string Used
        {
            get;
            set;
        }

        public string Azimuth
        {
            get;
            set;
        }

        public string Elevation
        {
            get;
            set;
        }

        public string Snr1
        {
            get;
            set;
        }

        public string Snr2
        {
            get;
            set;
        }

        public string Snr2c
        {
            get;
            set;
        }

        public string Snr5
        {
            get;
            set;
        }
    }
    /// <summary>
    /// A filter option that bundles a display name, a source type, a flag, a solution type and a
    /// checked state. Checked starts false and the other properties start at their defaults until a
    /// caller sets them.
    /// </summary>
    public class PointFilterChecked
    {

        public PointFilterChecked()
        {
        }

        public string Name
        {
            get;
            set;
        }

        // 图层类型
        public Services.Pcl.Utils.FeatureSourceType SourceType
        {
            get;
            set;
        }

        // 过滤条件
        public Trimble.Ems.Definition.FeatureFlag Flag
        {
            get;
            set;
        }

        // 解类型
        public Services.Pcl.Utils.SolutionType SolutionType
        {
            get;
            set;
        }

        // 是否选中
        public bool Checked
        {
            get;
            set;
        }

        /// <summary>
        /// Returns Name, so list controls that render items through ToString, such as Android's
        /// ArrayAdapter, show the filter's name. If Name was never set, this returns null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Pairs one point with a selection flag for checkable lists. IsChecked starts false and point
    /// starts null. LineCheck, TraverseCheck and RoadCheck below follow the same pattern for their
    /// own types.
    /// </summary>
    public class PointCheck
    {
        public Services.Pcl.Poco.PointPoco point
        {
            get;
            set;
        }

        public bool IsChecked
        {
            get;
            set;
        }
    }

    public class LineCheck
    {
        public Services.Pcl.Poco.LinePoco line
        {
            get;
            set;
        }
        public bool IsChecked
        {
            get;
            set;
        }
    }

    public class TraverseCheck
    {
        public Services.Pcl.Poco.TraversePoco traverse
        {
            get;
            set;
        }
        public bool IsChecked
        {
            get;
            set;
        }
    }

    public class RoadCheck
    {
        public Services.Pcl.Poco.RoadPoco road
        {
            get;
            set;
        }

        public bool IsChecked
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Used as the key type of AtomConst.ZoneKeywordList. ZoneShow does not override Equals or
    /// GetHashCode, so keys compare by reference: a newly built ZoneShow with the same Name and
    /// IsEnd never finds an entry by key. Entries can be reached only by enumerating the
    /// dictionary.
    /// </summary>
    public class ZoneShow
    {
        public string Name
        {
            get;
            set;
        }

        public bool IsEnd
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Descriptive record for one background map dataset. The constructor sets nothing, so
    /// ElementsNumber starts at 0, Visibility at false and Name at null.
    /// </summary>
    public class BackgroundMapInfo
    {
        public BackgroundMapInfo()
        {
        }

        public int DatasetId { get; set; }

        public string Name { get; set; }

        public int ElementsNumber { get; set; }

        public bool Visibility { get; set; }
    }

    /// <summary>
    /// Holds one measure round: the backsight points BacksightF1 and BacksightF2, and the foresight
    /// lists ForesightsF1 and ForesightsF2.
    /// </summary>
    public class MeasureRoundsData
    {
        /// <summary>
        /// Creates both foresight lists empty so callers can Add without null checks, and clears
        /// Deleted. The backsight points stay null and BacksightIncluded stays false until set.
        /// </summary>
        public MeasureRoundsData()
        {
            ForesightsF1 = new List<Services.Pcl.Poco.PointPoco>();
            ForesightsF2 = new List<Services.Pcl.Poco.PointPoco>();
            Deleted = false;
        }
        public bool BacksightIncluded
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco BacksightF1
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco BacksightF2
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing here keeps ForesightsF1 and ForesightsF2 the same length or pairs their entries,
        /// so any code that matches them by index must keep them aligned itself.
        /// </summary>
        public List<Services.Pcl.Poco.PointPoco> ForesightsF1
        {
            get;
            set;
        }

        public List<Services.Pcl.Poco.PointPoco> ForesightsF2
        {
            get;
            set;
        }

        /// <summary>
        /// Only a flag. Setting it removes nothing from any collection, so code that walks rounds
        /// has to test it.
        /// </summary>
        public bool Deleted
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Unlike MeasureRoundsData, this starts with a non-null Backsight, an empty PointPoco, even
    /// while BacksightIncluded is false. Whether a backsight is present must therefore be read from
    /// BacksightIncluded, not from a null check.
    /// </summary>
    public class MeasureRoundsResultData
    {
        public MeasureRoundsResultData()
        {
            Backsight = new Services.Pcl.Poco.PointPoco();
            Foresights = new List<Services.Pcl.Poco.PointPoco>();
        }

        public bool BacksightIncluded
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco Backsight
        {
            get;
            set;
        }

        public List<Services.Pcl.Poco.PointPoco> Foresights
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Single-point counterpart of MeasureRoundsData, with one ForesightF1 and one ForesightF2
    /// instead of lists. The empty constructor leaves all four points null and both flags false.
    /// </summary>
    public class TraverseMeasureRoundsData
    {
        public TraverseMeasureRoundsData()
        {
        }

        public bool BacksightIncluded
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco BacksightF1
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco BacksightF2
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco ForesightF1
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco ForesightF2
        {
            get;
            set;
        }

        public bool Deleted
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds one backsight with its height and related error and delta values. The constructor sets
    /// nothing, so every double starts at 0, HasError at false, and Backsight and TargetRecordName
    /// at null.
    /// </summary>
    public class StationSetupPoint
    {
        public StationSetupPoint()
        {

        }

        public Trimble.Ems.Definition.MeasurementType MeasurementType
        {
            get;
            set;
        }

        public Services.Pcl.Poco.PointPoco Backsight
        {
            get;
            set;
        }

        public double BacksightHeight
        {
            get;
            set;
        }

        public bool HasError
        {
            get;
            set;
        }

        public double HDError
        {
            get;
            set;
        }

        public double VDError
        {
            get;
            set;
        }

        public double DeltaNorth
        {
            get;
            set;
        }

        public double DeltaEast
        {
            get;
            set;
        }

        public double CoordinateDistanceError
        {
            get;
            set;
        }

        public string TargetRecordName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One result row. The constructor creates Point, so Point is never null unless a caller
    /// assigns null. The other members start at false or 0.
    /// </summary>
    public class MeasureRoundsResultPoint
    {
        public MeasureRoundsResultPoint()
        {
            Point = new Services.Pcl.Poco.PointPoco();
        }

        public Services.Pcl.Poco.PointPoco Point
        {
            get;
            set;
        }

        public bool IsBacksight
        {
            get;
            set;
        }

        /// <summary>
        /// HasStd and the three Std values are independent properties: setting HAStd, VAStd or
        /// SDStd does not set HasStd, and clearing HasStd does not reset the values.
        /// </summary>
        public bool HasStd
        {
            get;
            set;
        }

        public double HAStd
        {
            get;
            set;
        }

        public double VAStd
        {
            get;
            set;
        }

        public double SDStd
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The constructor creates three empty lists. They are independent, so nothing keeps HAList,
    /// VAList and SDList the same length or aligned by index.
    /// </summary>
    public class StdRawData
    {
        public StdRawData()
        {
            HAList = new List<double>();
            VAList = new List<double>();
            SDList = new List<double>();
        }
        public List<double> HAList
        {
            get;
            set;
        }
        public List<double> VAList
        {
            get;
            set;
        }
        public List<double> SDList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// DeleteIndexes starts empty, not null, and TraversePoint starts null. The indexes are plain
    /// ints with no bounds or duplicate check here. Code that removes items from one list by these
    /// indexes should go from highest to lowest, so that earlier removals do not shift the
    /// positions of later ones.
    /// </summary>
    public class MRResultFeedback {
        public MRResultFeedback()
        {
            DeleteIndexes = new List<int>();
        }

        public MRResultOprationType MRResultOprType
        {
            get;
            set;
        }

        public List<int> DeleteIndexes
        {
            get;
            set;
        }

        public Services.Pcl.Poco.TraversePoint TraversePoint
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Has no constructor, so TraverseResultOprationType starts at its enum's default, the member
    /// whose value is 0.
    /// </summary>
    public class TraverseResultFeedback
    {

        public TraverseResultOprationType TraverseResultOprationType
        {
            get;
            set;
        }
    }


    /// <summary>
    /// Process-wide constants and lookup tables. Fields marked static readonly are fixed once the
    /// type is initialized. ChinaBoundary, DebugSwitchOn, VersionName, autoConnect,
    /// CalibrationFolderName, mainFromStartup and CameraColor are plain statics: any code can
    /// reassign them, and every caller sees the new value. All static initializers run once, on
    /// first use of AtomConst; if one throws, for example on a duplicate dictionary key, it
    /// surfaces as TypeInitializationException and the whole class becomes unusable.
    /// </summary>
    public class AtomConst
    {
        public const string AtomIcon = "@drawable/ic_action_atom";

        public static readonly int DropDownListWidth = 900;

        /// <summary>
        /// This and the other numeric settings here are static readonly, not const, so they are
        /// read at run time and cannot serve as switch labels or attribute arguments. Their units
        /// are not stated in this class.
        /// </summary>
        public static readonly int ClearThreshold = 3;

        public static readonly int FreezeThreshold = 1;

        public static readonly int BaseInfoThreshold = 60;

        public static readonly int positionReportThreshold = 5;

		public static readonly int StaticDuration = 2592000;

		public static readonly double MaxAntennaHeight = 999;

        public static string ChinaBoundary = String.Empty;

        public static readonly string checkTag = "CheckBox";

        public static readonly string CoordSysManageType = "CoordSysManageType";

        public static readonly string StaticSurvey = "Static";

        public static readonly String StopAndGoSurvey = "FastStatic";

        public static readonly string RtkRadioSymbol = "radio";

        public static readonly string RtkNetSymbol = "internet";

        public static readonly string RtxSymbol = "rtx";

        public static readonly string ControllerInternetSymbol = "controllerinternet";

        public static readonly string InternalInternetSymbol = "internalinternet";

        //true为打开调试模式，false为关闭
        public static bool DebugSwitchOn = false;

        public static readonly string AntennaFragmentTag = "AntennaFragmentTag";

        public static readonly string TargetFragmentTag = "TargetFragmentTag";

        public static string VersionName = "V1.0.0.000";

        //年许授权从此版本开始
        public static readonly string YearlyLicenseStartVersion = "V1.2";

        public static readonly int permissionRequestCode = 0;

        //调试时自动连接设备
        public static bool autoConnect = false;

        public static string CalibrationFolderName = "CamCal";

        public static bool mainFromStartup = false;

        public static Android.Graphics.Color CameraColor = Android.Graphics.Color.Green;

        /// <summary>
        /// readonly fixes only the field's reference, not the NamePoco it points to. Every user
        /// receives this same instance, with an empty Name and Success as Status.
        /// </summary>
        public static readonly Services.Pcl.Poco.NamePoco NullPoco = new Services.Pcl.Poco.NamePoco()
        {
            Name = String.Empty,
            Status = Trimble.Ems.Definition.ReturnCode.Success
        };

        public static readonly string SPace = "SPace";

        public static readonly string SPacePackageName = "com.garviro.android.space";

        public static readonly string GnssLoader = "GnssLoader";

        public static readonly string GnssLoaderPackageName = "com.garviro.gnssloader";

        /// <summary>
        /// Maps keyword text to a string resource id; for example, the Name 'UTM' maps to
        /// dialog_bt_keyword_utm. IsEnd is true only for the four single letters E, W, N and S.
        /// 'zone' and 'Zone' are both listed, each with its own id. Keys compare by reference, so
        /// match by enumerating and testing Key.Name. Dictionary does not promise enumeration
        /// order, so iteration may not follow the listed order.
        /// </summary>
        public static readonly Dictionary<ZoneShow, int> ZoneKeywordList = new Dictionary<ZoneShow, int>()
        {
            { new ZoneShow(){ Name= "3-deg", IsEnd=false }, Resource.String.dialog_bt_keyword_3},

            { new ZoneShow(){ Name= "zone", IsEnd=false }, Resource.String.dialog_bt_keyword_zone1},

            { new ZoneShow(){ Name= "Zone", IsEnd=false }, Resource.String.dialog_bt_keyword_zone2},

            { new ZoneShow(){ Name= "GK", IsEnd=false }, Resource.String.dialog_bt_keyword_gk},

            { new ZoneShow(){ Name= "CM", IsEnd=false }, Resource.String.dialog_bt_keyword_cm},

            { new ZoneShow(){ Name= "E", IsEnd=true }, Resource.String.dialog_bt_keyword_east},

            { new ZoneShow(){ Name= "W", IsEnd=true }, Resource.String.dialog_bt_keyword_west},

            { new ZoneShow(){ Name= "N", IsEnd=true }, Resource.String.dialog_bt_keyword_north},

            { new ZoneShow(){ Name= "S", IsEnd=true }, Resource.String.dialog_bt_keyword_south},

            { new ZoneShow(){ Name= "UTM", IsEnd=false }, Resource.String.dialog_bt_keyword_utm},

            { new ZoneShow(){ Name= "Beijing 1954", IsEnd=false }, Resource.String.coordinate_geo_Beijing_1954},

            { new ZoneShow(){ Name= "Xian 1980", IsEnd=false }, Resource.String.coordinate_geo_Xian_1980},

            { new ZoneShow(){ Name= "CGCS2000", IsEnd=false }, Resource.String.coordinate_geo_CGCS2000},

            { new ZoneShow(){ Name= "WGS 84", IsEnd=false }, Resource.String.coordinate_geo_WGS_84},
        };

        /// <summary>
        /// Keyed by the projection enum, so lookups use value equality and each member can appear
        /// only once. The table has eighteen entries. Reading a member that is not listed through
        /// the indexer throws KeyNotFoundException, so use TryGetValue when the type may be
        /// missing.
        /// </summary>
        public static readonly Dictionary<Trimble.Ems.Lsi.ProjectionTypes, int> ProjectionTypeList = new Dictionary<Trimble.Ems.Lsi.ProjectionTypes, int>()
        {
            { Trimble.Ems.Lsi.ProjectionTypes.ObliqueMercator, Resource.String.projection_type_oblique_mercator},

            { Trimble.Ems.Lsi.ProjectionTypes.TransverseMercator, Resource.String.projection_type_transverse_mercator},

            { Trimble.Ems.Lsi.ProjectionTypes.TransverseCylindrical, Resource.String.projection_type_transverse_cylindrical},

            { Trimble.Ems.Lsi.ProjectionTypes.LambertConic, Resource.String.projection_type_lambert_conic},

            { Trimble.Ems.Lsi.ProjectionTypes.AlbersConic, Resource.String.projection_type_albers_conic},

            { Trimble.Ems.Lsi.ProjectionTypes.PolarStereographic, Resource.String.projection_type_polar_stereographic},

            { Trimble.Ems.Lsi.ProjectionTypes.StereographicObliqueConformal, Resource.String.projection_type_stereographic_oblique_conformal},

            { Trimble.Ems.Lsi.ProjectionTypes.ObliqueOrthomorphic, Resource.String.projection_type_oblique_orthomorphic},

            { Trimble.Ems.Lsi.ProjectionTypes.EquidistantAzimuthal, Resource.String.projection_type_equidistant_azimuthal},

            { Trimble.Ems.Lsi.ProjectionTypes.ObliqueEquidistantAzimuthal, Resource.String.projection_type_oblique_equidistant_azimuthal},

            { Trimble.Ems.Lsi.ProjectionTypes.TransverseOrthomorphic, Resource.String.projection_type_transverse_orthomorphic},

            { Trimble.Ems.Lsi.ProjectionTypes.MercatorI, Resource.String.projection_type_mercator1},

            { Trimble.Ems.Lsi.ProjectionTypes.TransverseInverseMercator, Resource.String.projection_type_transverse_inverse_mercator},

            { Trimble.Ems.Lsi.ProjectionTypes.lambert_conformal_conic_1sp, Resource.String.projection_type_lambert_conformal_conic_1sp},

            { Trimble.Ems.Lsi.ProjectionTypes.lambert_conformal_conic_2sp_belgium, Resource.String.projection_type_lambert_conformal_conic_2sp_belgium},

            { Trimble.Ems.Lsi.ProjectionTypes.orthographic_azimuthal, Resource.String.projection_type_orthographic_azimuthal},

            { Trimble.Ems.Lsi.ProjectionTypes.robinson, Resource.String.projection_type_robinson},

            { Trimble.Ems.Lsi.ProjectionTypes.cassini_soldner, Resource.String.projection_type_cassini_soldner},
        };

        /// <summary>
        /// Keys are exact option texts, compared with the default ordinal, case-sensitive string
        /// comparer: 'North' matches but 'north' does not. Example: 'Jutland' maps to
        /// projection_type_system34_1_jutland.
        /// </summary>
        public static readonly Dictionary<String, int> ProjectionOptionList = new Dictionary<string, int>()
        {
            { "Origin at equator", Resource.String.projection_type_cassini},
            { "Origin at center of projection", Resource.String.option_origin_at_center},
            { "North", Resource.String.projection_type_lambert_conformal_conic_2sp_michigan_north},
            { "South", Resource.String.projection_type_lambert_conformal_conic_2sp_michigan_south},
            { "Jutland", Resource.String.projection_type_system34_1_jutland},
            { "Zeeland", Resource.String.projection_type_system34_1_zeeland},
            { "Bornholm", Resource.String.projection_type_system34_1_bornholm},
        };

        /// <summary>
        /// Six target keys, compared case-sensitively and as whole strings. 'Prism' and 'PrismId'
        /// are separate keys, and neither one matches the other by prefix.
        /// </summary>
        public static readonly Dictionary<string, int> TargetList = new Dictionary<string, int>()
        {
            { "DirectReflex", Resource.String.stakeout_laser_1},
            { "DirectReflexHighPowerLaser", Resource.String.stakeout_laser_2},
            { "DirectReflexAdvanced", Resource.String.stakeout_laser_3},
            { "GreenHighPowerLaser", Resource.String.stakeout_laser_5},
            { "Prism", Resource.String.prism_target},
            { "PrismId", Resource.String.prism_id},
        };

        /// <summary>
        /// Keys are the enum member names that ToString produces; for example, SatelliteType.GPS
        /// becomes the key 'GPS' and maps to 'G'. Lookups must use the same ToString() form,
        /// because a string with different case or a numeric string will not match.
        /// </summary>
        public static readonly Dictionary<String, String> SatelliteAbbr = new Dictionary<string, string>
        {
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.GPS.ToString(), "G"},
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.GLONASS.ToString(), "R"},
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.Beidou.ToString(), "C"},
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.Galileo.ToString(), "E"},
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.QZSS .ToString(), "J"},
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.SBAS.ToString(), "S"},
            { Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteType.NAVIC.ToString(), "O"},
        };

        /// <summary>
        /// Works the other way from the tables above: keyed by string resource ids, with a
        /// LanguagePoco as each value. There are fourteen entries, and only the Portuguese one sets
        /// Country (Brazil); all others use an empty Country. readonly stops the field from being
        /// replaced, but the dictionary itself can still be changed with Add or Remove, and every
        /// user sees those changes.
        /// </summary>
        public static readonly Dictionary<int, Services.Pcl.Poco.LanguagePoco> LanguageTable = new Dictionary<int, Services.Pcl.Poco.LanguagePoco>()
        {
            {
                Resource.String.settings_display_units_language_auto,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Auto,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_English,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.English,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Chinese,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Chinese,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_French,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.French,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_German,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.German,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Italian,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Italian,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Spanish,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Spanish,
                    Country = String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Portuguese,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Portuguese,
                    Country= global::Utils.Pcl.CountryList.Brazil}
            },
            {
                Resource.String.settings_display_units_language_Russian,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Russian,
                    Country= String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Polish,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Polish,
                    Country= String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Japanese,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Japanese,
                    Country= String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Turkish,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Turkish,
                    Country= String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Greek,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Greek,
                    Country= String.Empty}
            },
            {
                Resource.String.settings_display_units_language_Serbian,
                new Services.Pcl.Poco.LanguagePoco(){
                    Language = global::Utils.Pcl.LanguageList.Serbian,
                    Country= String.Empty}
            },
        };
    }

    public class Setting
    {
        /// <summary>
        /// One process-wide settings object in a public static field. It is null until some code
        /// assigns it, and every reader shares the same instance, so a change made through it is
        /// visible everywhere.
        /// </summary>
        public static Services.Pcl.Poco.SystemSettingPoco systemSetting;
    }

    /// <summary>
    /// Integer codes grouped by screen, following the section comments. Values repeat across groups
    /// (main_job, new_job, job_coordinate_system, map_settings and others are all 0), so a code
    /// means something only together with the screen that issued it. They are static readonly
    /// rather than const, so they cannot be switch case labels; compare them with equality checks
    /// instead.
    /// </summary>
    public class AtomRequestCode
    {
        /// <summary>
        /// Creating an instance yields an object with no data, because every member is static.
        /// </summary>
        public AtomRequestCode()
        {
        }

        //main
        public static readonly int main_job = 0;

        public static readonly int main_manage = 1;

        public static readonly int main_survey = 2;

        public static readonly int main_stakeout = 3;

        public static readonly int main_import = 4;

        public static readonly int main_export = 5;

        public static readonly int main_define = 6;

        public static readonly int main_setting = 7;

        public static readonly int main_calc = 8;

        public static readonly int main_cogo = 9;

        public static readonly int main_more = 10;

        public static readonly int main_about = 11;

        //job
        public static readonly int new_job = 0;

        public static readonly int open_job = 1;

        public static readonly int job_coordinate_system = 0;

        public static readonly int job_base_connection = 1;

        //stakeout
        public static readonly int stakeout_settings = 1;

        //简易测量
        public static readonly int  map_settings = 0;

        //背景图管理 2018.11.20
        public static readonly int map_background_map_management = 1;

        public static readonly int stakeout_line_select_from_list = 0;

        public static readonly int stakeout_line_select_from_map = 1;

        public static readonly int stakeout_line_define = 2;

        public static readonly int stakeout_arc_select_from_list = 3;

        public static readonly int stakeout_arc_select_from_map = 4;

        public static readonly int stakeout_arc_define = 5;

        public static readonly int stakeout_transition_select_from_list = 6;

        public static readonly int stakeout_transition_select_from_map = 7;

        public static readonly int stakeout_transition_define = 8;

        public static readonly int stakeout_line_settings = 9;

        /// <summary>
        /// Equal to stakeout_line_define (2). These two groups overlap, so a handler that receives
        /// 2 has to know which of them it issued.
        /// </summary>
        public static readonly int stakeout_alignment_select = 2;

        public static readonly int stakeout_alignment_define = 3;

        public static readonly int stakeout_road_select = 4;

        public static readonly int stakeout_road_define = 5;

        public static readonly int stakeout_alignment_settings = 6;

        public static readonly int cross_section_survey_select = 0;

        public static readonly int cross_section_survey_road_select = 1;

        public static readonly int cross_section_survey_road_define = 2;

        //光信号放样
        public static readonly int stakeout_alignment_optical_select = 1;

        public static readonly int stakeout_alignment_optical_define = 2;

        public static readonly int stakeout_road_optical_select = 3;

        public static readonly int stakeout_road_optical_define = 4;

        public static readonly int stakeout_alignment_optical_settings = 5;

        //survey
        public static readonly int survey_offset_survey_azimuth = 0;

        public static readonly int survey_preview_point_list = 1;

        public static readonly int survey_stop_and_go = 2;

        public static readonly int survey_measure_in_map = 3;

        //define
        public static readonly int edit_road = 0;

        //setting
        public static readonly int site_calibration_pair_modify = 0;

        //tectonic plate
        public static readonly int tectonic_plate_point_select = 0;

        public static readonly int tectonic_plate_point_define = 1;

        public static readonly int tectonic_plate_point_measure = 2;

        //quick start
        public static readonly int quick_start_point_select = 3;

        public static readonly int quick_start_point_define = 4;

        public static readonly int quick_start_point_measure = 5;

        //manage
        public static readonly int manage_coordinate_system_new = 0;

        public static readonly int manage_coordinate_system_view_edit_new_from_exist = 1;

        //review define points
        public static readonly int define_points_review = 0;

        public static readonly int review_define_points_modify = 0;

        //dxf
        public static readonly int dxf_background_map_import_dxf = 0;

        public static readonly int dxf_background_map_modify_dxf = 1;

        public static readonly int dxf_background_map_adjust_orientation = 2;

        //导入dxf
        public static readonly int import_dxf_edit = 0;

        public static readonly int import_customization = 0;

        public static readonly int export_customization = 0;

        public static readonly int export_filter_point = 1;

        public static readonly int export_coordinate_system_list = 0;

        //clac
        public static readonly int calc_point_pair_list = 0;

        //receiver 
        //new device
        public static readonly int receiver_new_device = 0;

        public static readonly int manage_device_new_device = 1;

        public static readonly int license_request_online = 1;

        //连接
        public static readonly int receiver_rtk_radio = 0;

        /// <summary>
        /// The receiver group leaves out 1: receiver_rtk_radio is 0, and network, rover select, rtx
        /// and bluetooth take 2 to 5.
        /// </summary>
        public static readonly int receiver_rtk_network = 2;

        public static readonly int receiver_rover_select = 3;

        public static readonly int receiver_rtx = 4;

        public static readonly int receiver_rtk_bluetooth = 5;

        //blue tooth
        public static readonly int receiver_bluetooth_new_device = 0;

        //连接 基站
        public static readonly int receiver_base_rtk_radio = 0;

        public static readonly int receiver_base_rtk_network = 1;

        public static readonly int receiver_base_rtk_bluetooth = 2;

        public static readonly int receiver_base_site_select = 3;

        public static readonly int receiver_base_site_measure = 4;

        public static readonly int receiver_base_site_define = 5;

        public static readonly int receiver_base_select = 6;

        public static readonly int data_points_point_detail = 0;

        public static readonly int station_setup_survey_setting = 0;

		//光信号测量
		public static readonly int survey_optical_settings = 0;

		public static readonly int survey_optical_preview = 1;

		public static readonly int survey_optical_measure_in_map = 2;

		public static readonly int survey_optical_measure_rounds_result = 3;

        //光信号放样
		public static readonly int stakeout_optical_point_setting = 0;

		/// <summary>
		/// Shares 0 with stakeout_optical_point_setting just above. The line, arc and transition
		/// codes that follow run 0 to 10 within this group.
		/// </summary>
		public static readonly int stakeout_optical_line_select_from_list = 0;

		public static readonly int stakeout_optical_arc_select_from_list = 1;

		public static readonly int stakeout_optical_transition_select_from_list = 2;

		public static readonly int stakeout_optical_line_select_from_map = 3;

		public static readonly int stakeout_optical_arc_select_from_map = 4;

		public static readonly int stakeout_optical_transition_select_from_map = 5;

		public static readonly int stakeout_optical_line_define = 6;

		public static readonly int stakeout_optical_arc_define = 7;

		public static readonly int stakeout_optical_transition_define = 8;

		public static readonly int stakeout_optical_line_measure = 9;

		public static readonly int stakeout_optical_line_settings = 10;

		//traverse
		public static readonly int traverse_settings = 0;

		public static readonly int traverse_measure_rounds_result = 1;

		/// <summary>
		/// Equal to traverse_settings (0), so the two can only be told apart by the screen that
		/// issued the request.
		/// </summary>
		public static readonly int traverse_points_result = 0;

		//alignment
		public static readonly int alignment_edit = 0;

		//取点
		public static readonly int get_point_select_from_list = 0;

		public static readonly int get_point_select_from_map = 1;

		public static readonly int get_point_define = 2;

		public static readonly int get_point_measure = 3;

    }

    /// <summary>
    /// Names of geographic coordinate systems. Beijing1954 and CGCS2000 carry a 'China/' prefix,
    /// while Xian1980 and WGS84 do not, so comparisons must use these exact strings.
    /// </summary>
    public class CoordSysGeographic
    {
        public static readonly string Beijing1954 = "China/Beijing 1954";

        public static readonly string Xian1980 = "Xian 1980";

        public static readonly string CGCS2000 = "China/CGCS2000";

        public static readonly string WGS84 = "WGS 84";

        /// <summary>
        /// Built from the four fields above during type initialization. Static initializers run in
        /// textual order, so those fields must stay declared before this list; any field declared
        /// after it would still be null here. The list order is Beijing1954, Xian1980, CGCS2000,
        /// WGS84.
        /// </summary>
        public static readonly List<string> GeographicList = new List<string>(){
            Beijing1954, Xian1980, CGCS2000, WGS84
        };

        /// <summary>
        /// Differs from CGCS2000 above only by having no 'China/' prefix. It equals the 'CGCS2000'
        /// Name used in AtomConst.ZoneKeywordList.
        /// </summary>
        public static readonly string CGCS2000_Zone = "CGCS2000";
    }
}

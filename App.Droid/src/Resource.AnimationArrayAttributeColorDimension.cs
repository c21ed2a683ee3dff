#pragma warning disable 1591

namespace App.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		public partial class Animation
		{
			public const int activity_slide_in_from_bottom = 2130968576;
			public const int activity_slide_in_from_left = 2130968577;
			public const int activity_slide_in_from_right = 2130968578;
			public const int activity_slide_in_from_top = 2130968579;
			public const int activity_slide_out_to_bottom = 2130968580;
			public const int activity_slide_out_to_left = 2130968581;
			public const int activity_slide_out_to_right = 2130968582;
			public const int activity_slide_out_to_top = 2130968583;
			public const int disappear = 2130968584;
			public const int fragment_slide_in_from_bottom = 2130968585;
			public const int fragment_slide_in_from_left = 2130968586;
			public const int fragment_slide_in_from_right = 2130968587;
			public const int fragment_slide_in_from_top = 2130968588;
			public const int fragment_slide_out_to_bottom = 2130968589;
			public const int fragment_slide_out_to_left = 2130968590;
			public const int fragment_slide_out_to_right = 2130968591;
			public const int fragment_slide_out_to_top = 2130968592;
			public const int grow_from_bottom = 2130968593;
			public const int grow_from_bottomleft_to_topright = 2130968594;
			public const int grow_from_bottomright_to_topleft = 2130968595;
			public const int grow_from_top = 2130968596;
			public const int grow_from_topleft_to_bottomright = 2130968597;
			public const int grow_from_topright_to_bottomleft = 2130968598;
			public const int pump_bottom = 2130968599;
			public const int pump_top = 2130968600;
			public const int rail = 2130968601;
			public const int shrink_from_bottom = 2130968602;
			public const int shrink_from_bottomleft_to_topright = 2130968603;
			public const int shrink_from_bottomright_to_topleft = 2130968604;
			public const int shrink_from_top = 2130968605;
			public const int shrink_from_topleft_to_bottomright = 2130968606;
			public const int shrink_from_topright_to_bottomleft = 2130968607;

			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation()
			{
			}
		}

		public partial class Array
		{
			public const int province_item = 2131427328;

			static Array()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Array()
			{
			}
		}

		public partial class Attribute
		{
			public const int alignmentMode = 2130771972;
			public const int angle = 2130771986;
			public const int area = 2130771985;
			public const int columnCount = 2130771970;
			public const int columnOrderPreserved = 2130771974;
			public const int layout_column = 2130771978;
			public const int layout_columnSpan = 2130771979;
			public const int layout_columnWeight = 2130771980;
			public const int layout_gravity = 2130771981;
			public const int layout_row = 2130771975;
			public const int layout_rowSpan = 2130771976;
			public const int layout_rowWeight = 2130771977;
			public const int length = 2130771984;
			public const int max = 2130771983;
			public const int min = 2130771982;
			public const int orientation = 2130771968;
			public const int pressure = 2130771988;
			public const int rowCount = 2130771969;
			public const int rowOrderPreserved = 2130771973;
			public const int temperature = 2130771987;
			public const int useDefaultMargins = 2130771971;

			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}
		}

		public partial class Color
		{
			public const int actionbar_background = 2131230876;
			public const int actionbar_text = 2131230877;
			public const int actionbar_view = 2131230878;
			public const int aliceblue = 2131230774;
			public const int antiquewhite = 2131230764;
			public const int aqua = 2131230860;
			public const int aquamarine = 2131230829;
			public const int azure = 2131230772;
			public const int base_color = 2131230720;
			public const int base_color_light = 2131230721;
			public const int base_color_translucent = 2131230722;
			public const int beidou = 2131230913;
			public const int beidou_light = 2131230914;
			public const int beige = 2131230769;
			public const int bisque = 2131230743;
			public const int black = 2131230875;
			public const int blanchedalmond = 2131230741;
			public const int blue = 2131230871;
			public const int blueviolet = 2131230821;
			public const int brown = 2131230810;
			public const int burlywood = 2131230782;
			public const int button_text = 2131230728;
			public const int cadetblue = 2131230843;
			public const int chartreuse = 2131230830;
			public const int chocolate = 2131230793;
			public const int coral = 2131230753;
			public const int cornflowerblue = 2131230842;
			public const int cornsilk = 2131230737;
			public const int crimson = 2131230785;
			public const int cyan = 2131230861;
			public const int darkblue = 2131230873;
			public const int darkcyan = 2131230867;
			public const int darkgoldenrod = 2131230801;
			public const int darkgray = 2131230808;
			public const int darkgreen = 2131230870;
			public const int darkgrey = 2131230809;
			public const int darkkhaki = 2131230798;
			public const int darkmagenta = 2131230819;
			public const int darkolivegreen = 2131230844;
			public const int darkorange = 2131230752;
			public const int darkorchid = 2131230812;
			public const int darkred = 2131230820;
			public const int darksalmon = 2131230779;
			public const int darkseagreen = 2131230817;
			public const int darkslateblue = 2131230847;
			public const int darkslategray = 2131230853;
			public const int darkslategrey = 2131230854;
			public const int darkturquoise = 2131230865;
			public const int darkviolet = 2131230814;
			public const int deeppink = 2131230757;
			public const int deepskyblue = 2131230866;
			public const int dialog_button_text = 2131230900;
			public const int dimgray = 2131230839;
			public const int dimgrey = 2131230840;
			public const int dodgerblue = 2131230858;
			public const int firebrick = 2131230802;
			public const int floralwhite = 2131230735;
			public const int forestgreen = 2131230856;
			public const int fuchsia = 2131230758;
			public const int gainsboro = 2131230784;
			public const int galileo = 2131230915;
			public const int galileo_light = 2131230916;
			public const int ghostwhite = 2131230766;
			public const int glonass = 2131230911;
			public const int glonass_light = 2131230912;
			public const int gold = 2131230747;
			public const int goldenrod = 2131230787;
			public const int gps = 2131230909;
			public const int gps_light = 2131230910;
			public const int gray = 2131230824;
			public const int green = 2131230869;
			public const int green_translucent = 2131230922;
			public const int greenyellow = 2131230806;
			public const int grey = 2131230825;
			public const int honeydew = 2131230773;
			public const int hotpink = 2131230754;
			public const int indianred = 2131230795;
			public const int indigo = 2131230845;
			public const int input = 2131230897;
			public const int ivory = 2131230731;
			public const int khaki = 2131230775;
			public const int lavender = 2131230780;
			public const int lavenderblush = 2131230739;
			public const int lawngreen = 2131230831;
			public const int layout_row = 2131230726;
			public const int layout_row_group = 2131230727;
			public const int lemonchiffon = 2131230736;
			public const int lightblue = 2131230807;
			public const int lightcoral = 2131230776;
			public const int lightcyan = 2131230781;
			public const int lightgoldenrodyellow = 2131230762;
			public const int lightgray = 2131230790;
			public const int lightgreen = 2131230816;
			public const int lightgrey = 2131230791;
			public const int lightpink = 2131230749;
			public const int lightsalmon = 2131230751;
			public const int lightseagreen = 2131230857;
			public const int lightskyblue = 2131230822;
			public const int lightslategray = 2131230833;
			public const int lightslategrey = 2131230834;
			public const int lightsteelblue = 2131230804;
			public const int lightyellow = 2131230732;
			public const int lime = 2131230863;
			public const int limegreen = 2131230852;
			public const int linen = 2131230763;
			public const int magenta = 2131230759;
			public const int main_background = 2131230723;
			public const int main_background_end = 2131230725;
			public const int main_background_start = 2131230724;
			public const int main_grid_button_background = 2131230881;
			public const int main_grid_stroke = 2131230879;
			public const int main_list_divider = 2131230880;
			public const int maroon = 2131230828;
			public const int mediumaquamarine = 2131230841;
			public const int mediumblue = 2131230872;
			public const int mediumorchid = 2131230800;
			public const int mediumpurple = 2131230815;
			public const int mediumseagreen = 2131230851;
			public const int mediumslateblue = 2131230832;
			public const int mediumspringgreen = 2131230864;
			public const int mediumturquoise = 2131230846;
			public const int mediumvioletred = 2131230796;
			public const int midnightblue = 2131230859;
			public const int mintcream = 2131230767;
			public const int mistyrose = 2131230742;
			public const int moccasin = 2131230744;
			public const int navajowhite = 2131230745;
			public const int navy = 2131230874;
			public const int oldlace = 2131230761;
			public const int olive = 2131230826;
			public const int olivedrab = 2131230837;
			public const int orange = 2131230750;
			public const int orangered = 2131230756;
			public const int orchid = 2131230788;
			public const int palegoldenrod = 2131230777;
			public const int palegreen = 2131230813;
			public const int paleturquoise = 2131230805;
			public const int palevioletred = 2131230786;
			public const int papayawhip = 2131230740;
			public const int peachpuff = 2131230746;
			public const int peru = 2131230794;
			public const int pink = 2131230748;
			public const int plum = 2131230783;
			public const int point_detail_stroke = 2131230905;
			public const int powderblue = 2131230803;
			public const int purple = 2131230827;
			public const int qzss = 2131230917;
			public const int qzss_light = 2131230918;
			public const int red = 2131230760;
			public const int red_translucent = 2131230921;
			public const int rosybrown = 2131230799;
			public const int royalblue = 2131230849;
			public const int saddlebrown = 2131230818;
			public const int salmon = 2131230765;
			public const int sandybrown = 2131230771;
			public const int sbas = 2131230919;
			public const int sbas_light = 2131230920;
			public const int seagreen = 2131230855;
			public const int seashell = 2131230738;
			public const int sienna = 2131230811;
			public const int silver = 2131230797;
			public const int skyblue = 2131230823;
			public const int slateblue = 2131230838;
			public const int slategray = 2131230835;
			public const int slategrey = 2131230836;
			public const int slide_cursor_background = 2131230902;
			public const int slide_tab_background = 2131230901;
			public const int slide_under_line_background = 2131230903;
			public const int slide_upper_line_background = 2131230904;
			public const int snow = 2131230734;
			public const int spinner = 2131230898;
			public const int spinner_drop_down = 2131230899;
			public const int springgreen = 2131230862;
			public const int steelblue = 2131230848;
			public const int tan = 2131230792;
			public const int teal = 2131230868;
			public const int textview = 2131230895;
			public const int textview_group = 2131230729;
			public const int textview_map = 2131230896;
			public const int thistle = 2131230789;
			public const int tomato = 2131230755;
			public const int transparent_00_percent = 2131230882;
			public const int transparent_00_percent_white = 2131230888;
			public const int transparent_05_percent = 2131230883;
			public const int transparent_05_percent_white = 2131230889;
			public const int transparent_10_percent = 2131230884;
			public const int transparent_10_percent_white = 2131230890;
			public const int transparent_20_percent = 2131230885;
			public const int transparent_25_percent = 2131230886;
			public const int transparent_25_percent_white = 2131230891;
			public const int transparent_40_percent_white = 2131230892;
			public const int transparent_60_percent = 2131230887;
			public const int transparent_60_percent_white = 2131230893;
			public const int transparent_90_percent_white = 2131230894;
			public const int turquoise = 2131230850;
			public const int view_activated = 2131230908;
			public const int view_default = 2131230907;
			public const int view_pressed = 2131230906;
			public const int violet = 2131230778;
			public const int wheat = 2131230770;
			public const int white = 2131230730;
			public const int whitesmoke = 2131230768;
			public const int yellow = 2131230733;

			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}
		}

		public partial class Dimension
		{
			public const int alert_title_text_size = 2131099660;
			public const int auto_complete_text_view_text_size = 2131099657;
			public const int button_text_size = 2131099649;
			public const int content_background_margin = 2131099662;
			public const int default_gap = 2131099648;
			public const int edit_text_text_size = 2131099656;
			public const int map_button_margin = 2131099661;
			public const int spinner_text_size = 2131099659;
			public const int text_view_action_bar_text_size = 2131099655;
			public const int text_view_action_status_text_size = 2131099652;
			public const int text_view_grid_text_size = 2131099653;
			public const int text_view_in_another_view_text_size = 2131099651;
			public const int text_view_margin_left_small_size_text_size = 2131099654;
			public const int text_view_text_size = 2131099650;
			public const int toggle_button_text_size = 2131099658;

			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension()
			{
			}
		}
	}
}

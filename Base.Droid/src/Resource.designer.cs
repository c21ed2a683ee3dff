#pragma warning disable 1591

namespace Base.Droid {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public Resource() {
		}

		public partial class Animation {

			// aapt resource value: 0x7f040000
			public static int activity_slide_in_from_bottom = 2130968576;

			// aapt resource value: 0x7f040001
			public static int activity_slide_in_from_left = 2130968577;

			// aapt resource value: 0x7f040002
			public static int activity_slide_in_from_right = 2130968578;

			// aapt resource value: 0x7f040003
			public static int activity_slide_in_from_top = 2130968579;

			// aapt resource value: 0x7f040004
			public static int activity_slide_out_to_bottom = 2130968580;

			// aapt resource value: 0x7f040005
			public static int activity_slide_out_to_left = 2130968581;

			// aapt resource value: 0x7f040006
			public static int activity_slide_out_to_right = 2130968582;

			// aapt resource value: 0x7f040007
			public static int activity_slide_out_to_top = 2130968583;

			// aapt resource value: 0x7f040008
			public static int disappear = 2130968584;

			// aapt resource value: 0x7f040009
			public static int fragment_slide_in_from_bottom = 2130968585;

			// aapt resource value: 0x7f04000a
			public static int fragment_slide_in_from_left = 2130968586;

			// aapt resource value: 0x7f04000b
			public static int fragment_slide_in_from_right = 2130968587;

			// aapt resource value: 0x7f04000c
			public static int fragment_slide_in_from_top = 2130968588;

			// aapt resource value: 0x7f04000d
			public static int fragment_slide_out_to_bottom = 2130968589;

			// aapt resource value: 0x7f04000e
			public static int fragment_slide_out_to_left = 2130968590;

			// aapt resource value: 0x7f04000f
			public static int fragment_slide_out_to_right = 2130968591;

			// aapt resource value: 0x7f040010
			public static int fragment_slide_out_to_top = 2130968592;

			// aapt resource value: 0x7f040011
			public static int grow_from_bottom = 2130968593;

			// aapt resource value: 0x7f040012
			public static int grow_from_bottomleft_to_topright = 2130968594;

			// aapt resource value: 0x7f040013
			public static int grow_from_bottomright_to_topleft = 2130968595;

			// aapt resource value: 0x7f040014
			public static int grow_from_top = 2130968596;

			// aapt resource value: 0x7f040015
			public static int grow_from_topleft_to_bottomright = 2130968597;

			// aapt resource value: 0x7f040016
			public static int grow_from_topright_to_bottomleft = 2130968598;

			// aapt resource value: 0x7f040017
			public static int pump_bottom = 2130968599;

			// aapt resource value: 0x7f040018
			public static int pump_top = 2130968600;

			// aapt resource value: 0x7f040019
			public static int rail = 2130968601;

			// aapt resource value: 0x7f04001a
			public static int shrink_from_bottom = 2130968602;

			// aapt resource value: 0x7f04001b
			public static int shrink_from_bottomleft_to_topright = 2130968603;

			// aapt resource value: 0x7f04001c
			public static int shrink_from_bottomright_to_topleft = 2130968604;

			// aapt resource value: 0x7f04001d
			public static int shrink_from_top = 2130968605;

			// aapt resource value: 0x7f04001e
			public static int shrink_from_topleft_to_bottomright = 2130968606;

			// aapt resource value: 0x7f04001f
			public static int shrink_from_topright_to_bottomleft = 2130968607;

			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation() {
			}
		}
		
		public partial class Attribute {

			// aapt resource value: 0x7f010004
			public static int angle = 2130771972;

			// aapt resource value: 0x7f010003
			public static int area = 2130771971;

			// aapt resource value: 0x7f010002
			public static int length = 2130771970;

			// aapt resource value: 0x7f010001
			public static int max = 2130771969;

			// aapt resource value: 0x7f010000
			public static int min = 2130771968;

			// aapt resource value: 0x7f010006
			public static int pressure = 2130771974;

			// aapt resource value: 0x7f010005
			public static int temperature = 2130771973;

			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute() {
			}
		}
		
		public partial class Color {

			// aapt resource value: 0x7f06009c
			public static int actionbar_background = 2131099804;

			// aapt resource value: 0x7f06009d
			public static int actionbar_text = 2131099805;

			// aapt resource value: 0x7f06009e
			public static int actionbar_view = 2131099806;

			// aapt resource value: 0x7f060036
			public static int aliceblue = 2131099702;

			// aapt resource value: 0x7f06002c
			public static int antiquewhite = 2131099692;

			// aapt resource value: 0x7f06008c
			public static int aqua = 2131099788;

			// aapt resource value: 0x7f06006d
			public static int aquamarine = 2131099757;

			// aapt resource value: 0x7f060034
			public static int azure = 2131099700;

			// aapt resource value: 0x7f060000
			public static int base_color = 2131099648;

			// aapt resource value: 0x7f060001
			public static int base_color_light = 2131099649;

			// aapt resource value: 0x7f060002
			public static int base_color_translucent = 2131099650;

			// aapt resource value: 0x7f0600c1
			public static int beidou = 2131099841;

			// aapt resource value: 0x7f0600c2
			public static int beidou_light = 2131099842;

			// aapt resource value: 0x7f060031
			public static int beige = 2131099697;

			// aapt resource value: 0x7f060017
			public static int bisque = 2131099671;

			// aapt resource value: 0x7f06009b
			public static int black = 2131099803;

			// aapt resource value: 0x7f060015
			public static int blanchedalmond = 2131099669;

			// aapt resource value: 0x7f060097
			public static int blue = 2131099799;

			// aapt resource value: 0x7f060065
			public static int blueviolet = 2131099749;

			// aapt resource value: 0x7f06005a
			public static int brown = 2131099738;

			// aapt resource value: 0x7f06003e
			public static int burlywood = 2131099710;

			// aapt resource value: 0x7f060008
			public static int button_text = 2131099656;

			// aapt resource value: 0x7f06007b
			public static int cadetblue = 2131099771;

			// aapt resource value: 0x7f06006e
			public static int chartreuse = 2131099758;

			// aapt resource value: 0x7f060049
			public static int chocolate = 2131099721;

			// aapt resource value: 0x7f060021
			public static int coral = 2131099681;

			// aapt resource value: 0x7f06007a
			public static int cornflowerblue = 2131099770;

			// aapt resource value: 0x7f060011
			public static int cornsilk = 2131099665;

			// aapt resource value: 0x7f060041
			public static int crimson = 2131099713;

			// aapt resource value: 0x7f06008d
			public static int cyan = 2131099789;

			// aapt resource value: 0x7f060099
			public static int darkblue = 2131099801;

			// aapt resource value: 0x7f060093
			public static int darkcyan = 2131099795;

			// aapt resource value: 0x7f060051
			public static int darkgoldenrod = 2131099729;

			// aapt resource value: 0x7f060058
			public static int darkgray = 2131099736;

			// aapt resource value: 0x7f060096
			public static int darkgreen = 2131099798;

			// aapt resource value: 0x7f060059
			public static int darkgrey = 2131099737;

			// aapt resource value: 0x7f06004e
			public static int darkkhaki = 2131099726;

			// aapt resource value: 0x7f060063
			public static int darkmagenta = 2131099747;

			// aapt resource value: 0x7f06007c
			public static int darkolivegreen = 2131099772;

			// aapt resource value: 0x7f060020
			public static int darkorange = 2131099680;

			// aapt resource value: 0x7f06005c
			public static int darkorchid = 2131099740;

			// aapt resource value: 0x7f060064
			public static int darkred = 2131099748;

			// aapt resource value: 0x7f06003b
			public static int darksalmon = 2131099707;

			// aapt resource value: 0x7f060061
			public static int darkseagreen = 2131099745;

			// aapt resource value: 0x7f06007f
			public static int darkslateblue = 2131099775;

			// aapt resource value: 0x7f060085
			public static int darkslategray = 2131099781;

			// aapt resource value: 0x7f060086
			public static int darkslategrey = 2131099782;

			// aapt resource value: 0x7f060091
			public static int darkturquoise = 2131099793;

			// aapt resource value: 0x7f06005e
			public static int darkviolet = 2131099742;

			// aapt resource value: 0x7f060025
			public static int deeppink = 2131099685;

			// aapt resource value: 0x7f060092
			public static int deepskyblue = 2131099794;

			// aapt resource value: 0x7f0600b4
			public static int dialog_button_text = 2131099828;

			// aapt resource value: 0x7f060077
			public static int dimgray = 2131099767;

			// aapt resource value: 0x7f060078
			public static int dimgrey = 2131099768;

			// aapt resource value: 0x7f06008a
			public static int dodgerblue = 2131099786;

			// aapt resource value: 0x7f060052
			public static int firebrick = 2131099730;

			// aapt resource value: 0x7f06000f
			public static int floralwhite = 2131099663;

			// aapt resource value: 0x7f060088
			public static int forestgreen = 2131099784;

			// aapt resource value: 0x7f060026
			public static int fuchsia = 2131099686;

			// aapt resource value: 0x7f060040
			public static int gainsboro = 2131099712;

			// aapt resource value: 0x7f0600c3
			public static int galileo = 2131099843;

			// aapt resource value: 0x7f0600c4
			public static int galileo_light = 2131099844;

			// aapt resource value: 0x7f06002e
			public static int ghostwhite = 2131099694;

			// aapt resource value: 0x7f0600bf
			public static int glonass = 2131099839;

			// aapt resource value: 0x7f0600c0
			public static int glonass_light = 2131099840;

			// aapt resource value: 0x7f06001b
			public static int gold = 2131099675;

			// aapt resource value: 0x7f060043
			public static int goldenrod = 2131099715;

			// aapt resource value: 0x7f0600bd
			public static int gps = 2131099837;

			// aapt resource value: 0x7f0600be
			public static int gps_light = 2131099838;

			// aapt resource value: 0x7f060068
			public static int gray = 2131099752;

			// aapt resource value: 0x7f060095
			public static int green = 2131099797;

			// aapt resource value: 0x7f0600ca
			public static int green_translucent = 2131099850;

			// aapt resource value: 0x7f060056
			public static int greenyellow = 2131099734;

			// aapt resource value: 0x7f060069
			public static int grey = 2131099753;

			// aapt resource value: 0x7f060035
			public static int honeydew = 2131099701;

			// aapt resource value: 0x7f060022
			public static int hotpink = 2131099682;

			// aapt resource value: 0x7f06004b
			public static int indianred = 2131099723;

			// aapt resource value: 0x7f06007d
			public static int indigo = 2131099773;

			// aapt resource value: 0x7f0600b1
			public static int input = 2131099825;

			// aapt resource value: 0x7f06000b
			public static int ivory = 2131099659;

			// aapt resource value: 0x7f060037
			public static int khaki = 2131099703;

			// aapt resource value: 0x7f06003c
			public static int lavender = 2131099708;

			// aapt resource value: 0x7f060013
			public static int lavenderblush = 2131099667;

			// aapt resource value: 0x7f06006f
			public static int lawngreen = 2131099759;

			// aapt resource value: 0x7f060006
			public static int layout_row = 2131099654;

			// aapt resource value: 0x7f060007
			public static int layout_row_group = 2131099655;

			// aapt resource value: 0x7f060010
			public static int lemonchiffon = 2131099664;

			// aapt resource value: 0x7f060057
			public static int lightblue = 2131099735;

			// aapt resource value: 0x7f060038
			public static int lightcoral = 2131099704;

			// aapt resource value: 0x7f06003d
			public static int lightcyan = 2131099709;

			// aapt resource value: 0x7f06002a
			public static int lightgoldenrodyellow = 2131099690;

			// aapt resource value: 0x7f060046
			public static int lightgray = 2131099718;

			// aapt resource value: 0x7f060060
			public static int lightgreen = 2131099744;

			// aapt resource value: 0x7f060047
			public static int lightgrey = 2131099719;

			// aapt resource value: 0x7f06001d
			public static int lightpink = 2131099677;

			// aapt resource value: 0x7f06001f
			public static int lightsalmon = 2131099679;

			// aapt resource value: 0x7f060089
			public static int lightseagreen = 2131099785;

			// aapt resource value: 0x7f060066
			public static int lightskyblue = 2131099750;

			// aapt resource value: 0x7f060071
			public static int lightslategray = 2131099761;

			// aapt resource value: 0x7f060072
			public static int lightslategrey = 2131099762;

			// aapt resource value: 0x7f060054
			public static int lightsteelblue = 2131099732;

			// aapt resource value: 0x7f06000c
			public static int lightyellow = 2131099660;

			// aapt resource value: 0x7f06008f
			public static int lime = 2131099791;

			// aapt resource value: 0x7f060084
			public static int limegreen = 2131099780;

			// aapt resource value: 0x7f06002b
			public static int linen = 2131099691;

			// aapt resource value: 0x7f060027
			public static int magenta = 2131099687;

			// aapt resource value: 0x7f060003
			public static int main_background = 2131099651;

			// aapt resource value: 0x7f060005
			public static int main_background_end = 2131099653;

			// aapt resource value: 0x7f060004
			public static int main_background_start = 2131099652;

			// aapt resource value: 0x7f0600a1
			public static int main_grid_button_background = 2131099809;

			// aapt resource value: 0x7f06009f
			public static int main_grid_stroke = 2131099807;

			// aapt resource value: 0x7f0600a0
			public static int main_list_divider = 2131099808;

			// aapt resource value: 0x7f06006c
			public static int maroon = 2131099756;

			// aapt resource value: 0x7f060079
			public static int mediumaquamarine = 2131099769;

			// aapt resource value: 0x7f060098
			public static int mediumblue = 2131099800;

			// aapt resource value: 0x7f060050
			public static int mediumorchid = 2131099728;

			// aapt resource value: 0x7f06005f
			public static int mediumpurple = 2131099743;

			// aapt resource value: 0x7f060083
			public static int mediumseagreen = 2131099779;

			// aapt resource value: 0x7f060070
			public static int mediumslateblue = 2131099760;

			// aapt resource value: 0x7f060090
			public static int mediumspringgreen = 2131099792;

			// aapt resource value: 0x7f06007e
			public static int mediumturquoise = 2131099774;

			// aapt resource value: 0x7f06004c
			public static int mediumvioletred = 2131099724;

			// aapt resource value: 0x7f06008b
			public static int midnightblue = 2131099787;

			// aapt resource value: 0x7f06002f
			public static int mintcream = 2131099695;

			// aapt resource value: 0x7f060016
			public static int mistyrose = 2131099670;

			// aapt resource value: 0x7f060018
			public static int moccasin = 2131099672;

			// aapt resource value: 0x7f060019
			public static int navajowhite = 2131099673;

			// aapt resource value: 0x7f06009a
			public static int navy = 2131099802;

			// aapt resource value: 0x7f060029
			public static int oldlace = 2131099689;

			// aapt resource value: 0x7f06006a
			public static int olive = 2131099754;

			// aapt resource value: 0x7f060075
			public static int olivedrab = 2131099765;

			// aapt resource value: 0x7f06001e
			public static int orange = 2131099678;

			// aapt resource value: 0x7f060024
			public static int orangered = 2131099684;

			// aapt resource value: 0x7f060044
			public static int orchid = 2131099716;

			// aapt resource value: 0x7f060039
			public static int palegoldenrod = 2131099705;

			// aapt resource value: 0x7f06005d
			public static int palegreen = 2131099741;

			// aapt resource value: 0x7f060055
			public static int paleturquoise = 2131099733;

			// aapt resource value: 0x7f060042
			public static int palevioletred = 2131099714;

			// aapt resource value: 0x7f060014
			public static int papayawhip = 2131099668;

			// aapt resource value: 0x7f06001a
			public static int peachpuff = 2131099674;

			// aapt resource value: 0x7f06004a
			public static int peru = 2131099722;

			// aapt resource value: 0x7f06001c
			public static int pink = 2131099676;

			// aapt resource value: 0x7f06003f
			public static int plum = 2131099711;

			// aapt resource value: 0x7f0600b9
			public static int point_detail_stroke = 2131099833;

			// aapt resource value: 0x7f060053
			public static int powderblue = 2131099731;

			// aapt resource value: 0x7f06006b
			public static int purple = 2131099755;

			// aapt resource value: 0x7f0600c5
			public static int qzss = 2131099845;

			// aapt resource value: 0x7f0600c6
			public static int qzss_light = 2131099846;

			// aapt resource value: 0x7f060028
			public static int red = 2131099688;

			// aapt resource value: 0x7f0600c9
			public static int red_translucent = 2131099849;

			// aapt resource value: 0x7f06004f
			public static int rosybrown = 2131099727;

			// aapt resource value: 0x7f060081
			public static int royalblue = 2131099777;

			// aapt resource value: 0x7f060062
			public static int saddlebrown = 2131099746;

			// aapt resource value: 0x7f06002d
			public static int salmon = 2131099693;

			// aapt resource value: 0x7f060033
			public static int sandybrown = 2131099699;

			// aapt resource value: 0x7f0600c7
			public static int sbas = 2131099847;

			// aapt resource value: 0x7f0600c8
			public static int sbas_light = 2131099848;

			// aapt resource value: 0x7f060087
			public static int seagreen = 2131099783;

			// aapt resource value: 0x7f060012
			public static int seashell = 2131099666;

			// aapt resource value: 0x7f06005b
			public static int sienna = 2131099739;

			// aapt resource value: 0x7f06004d
			public static int silver = 2131099725;

			// aapt resource value: 0x7f060067
			public static int skyblue = 2131099751;

			// aapt resource value: 0x7f060076
			public static int slateblue = 2131099766;

			// aapt resource value: 0x7f060073
			public static int slategray = 2131099763;

			// aapt resource value: 0x7f060074
			public static int slategrey = 2131099764;

			// aapt resource value: 0x7f0600b6
			public static int slide_cursor_background = 2131099830;

			// aapt resource value: 0x7f0600b5
			public static int slide_tab_background = 2131099829;

			// aapt resource value: 0x7f0600b7
			public static int slide_under_line_background = 2131099831;

			// aapt resource value: 0x7f0600b8
			public static int slide_upper_line_background = 2131099832;

			// aapt resource value: 0x7f06000e
			public static int snow = 2131099662;

			// aapt resource value: 0x7f0600b2
			public static int spinner = 2131099826;

			// aapt resource value: 0x7f0600b3
			public static int spinner_drop_down = 2131099827;

			// aapt resource value: 0x7f06008e
			public static int springgreen = 2131099790;

			// aapt resource value: 0x7f060080
			public static int steelblue = 2131099776;

			// aapt resource value: 0x7f060048
			public static int tan = 2131099720;

			// aapt resource value: 0x7f060094
			public static int teal = 2131099796;

			// aapt resource value: 0x7f0600af
			public static int textview = 2131099823;

			// aapt resource value: 0x7f060009
			public static int textview_group = 2131099657;

			// aapt resource value: 0x7f0600b0
			public static int textview_map = 2131099824;

			// aapt resource value: 0x7f060045
			public static int thistle = 2131099717;

			// aapt resource value: 0x7f060023
			public static int tomato = 2131099683;

			// aapt resource value: 0x7f0600a2
			public static int transparent_00_percent = 2131099810;

			// aapt resource value: 0x7f0600a8
			public static int transparent_00_percent_white = 2131099816;

			// aapt resource value: 0x7f0600a3
			public static int transparent_05_percent = 2131099811;

			// aapt resource value: 0x7f0600a9
			public static int transparent_05_percent_white = 2131099817;

			// aapt resource value: 0x7f0600a4
			public static int transparent_10_percent = 2131099812;

			// aapt resource value: 0x7f0600aa
			public static int transparent_10_percent_white = 2131099818;

			// aapt resource value: 0x7f0600a5
			public static int transparent_20_percent = 2131099813;

			// aapt resource value: 0x7f0600a6
			public static int transparent_25_percent = 2131099814;

			// aapt resource value: 0x7f0600ab
			public static int transparent_25_percent_white = 2131099819;

			// aapt resource value: 0x7f0600ac
			public static int transparent_40_percent_white = 2131099820;

			// aapt resource value: 0x7f0600a7
			public static int transparent_60_percent = 2131099815;

			// aapt resource value: 0x7f0600ad
			public static int transparent_60_percent_white = 2131099821;

			// aapt resource value: 0x7f0600ae
			public static int transparent_90_percent_white = 2131099822;

			// aapt resource value: 0x7f060082
			public static int turquoise = 2131099778;

			// aapt resource value: 0x7f0600bc
			public static int view_activated = 2131099836;

			// aapt resource value: 0x7f0600bb
			public static int view_default = 2131099835;

			// aapt resource value: 0x7f0600ba
			public static int view_pressed = 2131099834;

			// aapt resource value: 0x7f06003a
			public static int violet = 2131099706;

			// aapt resource value: 0x7f060032
			public static int wheat = 2131099698;

			// aapt resource value: 0x7f06000a
			public static int white = 2131099658;

			// aapt resource value: 0x7f060030
			public static int whitesmoke = 2131099696;

			// aapt resource value: 0x7f06000d
			public static int yellow = 2131099661;

			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}
		
		public partial class Dimension {

			// aapt resource value: 0x7f07000b
			public static int alert_title_text_size = 2131165195;

			// aapt resource value: 0x7f070008
			public static int auto_complete_text_view_text_size = 2131165192;

			// aapt resource value: 0x7f070000
			public static int button_text_size = 2131165184;

			// aapt resource value: 0x7f07000d
			public static int content_background_margin = 2131165197;

			// aapt resource value: 0x7f070007
			public static int edit_text_text_size = 2131165191;

			// aapt resource value: 0x7f07000c
			public static int map_button_margin = 2131165196;

			// aapt resource value: 0x7f07000a
			public static int spinner_text_size = 2131165194;

			// aapt resource value: 0x7f070006
			public static int text_view_action_bar_text_size = 2131165190;

			// aapt resource value: 0x7f070003
			public static int text_view_action_status_text_size = 2131165187;

			// aapt resource value: 0x7f070004
			public static int text_view_grid_text_size = 2131165188;

			// aapt resource value: 0x7f070002
			public static int text_view_in_another_view_text_size = 2131165186;

			// aapt resource value: 0x7f070005
			public static int text_view_margin_left_small_size_text_size = 2131165189;

			// aapt resource value: 0x7f070001
			public static int text_view_text_size = 2131165185;

			// aapt resource value: 0x7f070009
			public static int toggle_button_text_size = 2131165193;

			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension() {
			}
		}
		
		public partial class Drawable {

			// aapt resource value: 0x7f020000
			public static int animation_map_measure = 2130837504;

			// aapt resource value: 0x7f020001
			public static int custom_button = 2130837505;

			// aapt resource value: 0x7f020002
			public static int custom_button_back_no_margin = 2130837506;

			// aapt resource value: 0x7f020003
			public static int custom_button_back_no_margin_green = 2130837507;

			// aapt resource value: 0x7f020004
			public static int custom_button_back_no_margin_pressed = 2130837508;

			// aapt resource value: 0x7f020005
			public static int custom_button_back_no_margin_pressed_green = 2130837509;

			// aapt resource value: 0x7f020006
			public static int custom_button_back_no_margin_pressed_red = 2130837510;

			// aapt resource value: 0x7f020007
			public static int custom_button_back_no_margin_red = 2130837511;

			// aapt resource value: 0x7f020008
			public static int custom_button_camera = 2130837512;

			// aapt resource value: 0x7f020009
			public static int custom_button_camera_calibrate = 2130837513;

			// aapt resource value: 0x7f02000a
			public static int custom_button_camera_calibrate_active = 2130837514;

			// aapt resource value: 0x7f02000b
			public static int custom_button_camera_calibrate_default = 2130837515;

			// aapt resource value: 0x7f02000c
			public static int custom_button_camera_calibrate_pressed = 2130837516;

			// aapt resource value: 0x7f02000d
			public static int custom_button_camera_pressed = 2130837517;

			// aapt resource value: 0x7f02000e
			public static int custom_button_camera_red = 2130837518;

			// aapt resource value: 0x7f02000f
			public static int custom_button_collapse = 2130837519;

			// aapt resource value: 0x7f020010
			public static int custom_button_collapse_pressed = 2130837520;

			// aapt resource value: 0x7f020011
			public static int custom_button_delete = 2130837521;

			// aapt resource value: 0x7f020012
			public static int custom_button_delete_pressed = 2130837522;

			// aapt resource value: 0x7f020013
			public static int custom_button_down_list = 2130837523;

			// aapt resource value: 0x7f020014
			public static int custom_button_down_list_pressed = 2130837524;

			// aapt resource value: 0x7f020015
			public static int custom_button_edit = 2130837525;

			// aapt resource value: 0x7f020016
			public static int custom_button_edit_pressed = 2130837526;

			// aapt resource value: 0x7f020017
			public static int custom_button_expand = 2130837527;

			// aapt resource value: 0x7f020018
			public static int custom_button_expand_pressed = 2130837528;

			// aapt resource value: 0x7f020019
			public static int custom_button_format = 2130837529;

			// aapt resource value: 0x7f02001a
			public static int custom_button_format_pressed = 2130837530;

			// aapt resource value: 0x7f02001b
			public static int custom_button_go = 2130837531;

			// aapt resource value: 0x7f02001c
			public static int custom_button_go_no_margin = 2130837532;

			// aapt resource value: 0x7f02001d
			public static int custom_button_go_no_margin_green = 2130837533;

			// aapt resource value: 0x7f02001e
			public static int custom_button_go_no_margin_pressed = 2130837534;

			// aapt resource value: 0x7f02001f
			public static int custom_button_go_no_margin_pressed_green = 2130837535;

			// aapt resource value: 0x7f020020
			public static int custom_button_go_no_margin_pressed_red = 2130837536;

			// aapt resource value: 0x7f020021
			public static int custom_button_go_no_margin_red = 2130837537;

			// aapt resource value: 0x7f020022
			public static int custom_button_go_pressed = 2130837538;

			// aapt resource value: 0x7f020023
			public static int custom_button_input = 2130837539;

			// aapt resource value: 0x7f020024
			public static int custom_button_input_pressed = 2130837540;

			// aapt resource value: 0x7f020025
			public static int custom_button_left = 2130837541;

			// aapt resource value: 0x7f020026
			public static int custom_button_left_pressed = 2130837542;

			// aapt resource value: 0x7f020027
			public static int custom_button_list = 2130837543;

			// aapt resource value: 0x7f020028
			public static int custom_button_list_pressed = 2130837544;

			// aapt resource value: 0x7f020029
			public static int custom_button_map_extends = 2130837545;

			// aapt resource value: 0x7f02002a
			public static int custom_button_map_extends_default = 2130837546;

			// aapt resource value: 0x7f02002b
			public static int custom_button_map_extends_pressed = 2130837547;

			// aapt resource value: 0x7f02002c
			public static int custom_button_map_layer = 2130837548;

			// aapt resource value: 0x7f02002d
			public static int custom_button_map_layer_default = 2130837549;

			// aapt resource value: 0x7f02002e
			public static int custom_button_map_layer_pressed = 2130837550;

			// aapt resource value: 0x7f02002f
			public static int custom_button_map_line_center_point = 2130837551;

			// aapt resource value: 0x7f020030
			public static int custom_button_map_line_center_point_activated = 2130837552;

			// aapt resource value: 0x7f020031
			public static int custom_button_map_line_center_point_default = 2130837553;

			// aapt resource value: 0x7f020032
			public static int custom_button_map_line_center_point_pressed = 2130837554;

			// aapt resource value: 0x7f020033
			public static int custom_button_map_line_cross_point = 2130837555;

			// aapt resource value: 0x7f020034
			public static int custom_button_map_line_cross_point_activated = 2130837556;

			// aapt resource value: 0x7f020035
			public static int custom_button_map_line_cross_point_default = 2130837557;

			// aapt resource value: 0x7f020036
			public static int custom_button_map_line_cross_point_pressed = 2130837558;

			// aapt resource value: 0x7f020037
			public static int custom_button_map_line_end_point = 2130837559;

			// aapt resource value: 0x7f020038
			public static int custom_button_map_line_end_point_activated = 2130837560;

			// aapt resource value: 0x7f020039
			public static int custom_button_map_line_end_point_default = 2130837561;

			// aapt resource value: 0x7f02003a
			public static int custom_button_map_line_end_point_pressed = 2130837562;

			// aapt resource value: 0x7f02003b
			public static int custom_button_map_line_intersection_point = 2130837563;

			// aapt resource value: 0x7f02003c
			public static int custom_button_map_line_intersection_point_activated = 2130837564;

			// aapt resource value: 0x7f02003d
			public static int custom_button_map_line_intersection_point_default = 2130837565;

			// aapt resource value: 0x7f02003e
			public static int custom_button_map_line_intersection_point_pressed = 2130837566;

			// aapt resource value: 0x7f02003f
			public static int custom_button_map_line_middle_point = 2130837567;

			// aapt resource value: 0x7f020040
			public static int custom_button_map_line_middle_point_activated = 2130837568;

			// aapt resource value: 0x7f020041
			public static int custom_button_map_line_middle_point_default = 2130837569;

			// aapt resource value: 0x7f020042
			public static int custom_button_map_line_middle_point_pressed = 2130837570;

			// aapt resource value: 0x7f020043
			public static int custom_button_map_line_nearest_point = 2130837571;

			// aapt resource value: 0x7f020044
			public static int custom_button_map_line_nearest_point_activated = 2130837572;

			// aapt resource value: 0x7f020045
			public static int custom_button_map_line_nearest_point_default = 2130837573;

			// aapt resource value: 0x7f020046
			public static int custom_button_map_line_nearest_point_pressed = 2130837574;

			// aapt resource value: 0x7f020047
			public static int custom_button_map_line_remove_point = 2130837575;

			// aapt resource value: 0x7f020048
			public static int custom_button_map_line_remove_point_default = 2130837576;

			// aapt resource value: 0x7f020049
			public static int custom_button_map_line_remove_point_pressed = 2130837577;

			// aapt resource value: 0x7f02004a
			public static int custom_button_map_location = 2130837578;

			// aapt resource value: 0x7f02004b
			public static int custom_button_map_location_default = 2130837579;

			// aapt resource value: 0x7f02004c
			public static int custom_button_map_location_pressed = 2130837580;

			// aapt resource value: 0x7f02004d
			public static int custom_button_map_measure = 2130837581;

			// aapt resource value: 0x7f02004e
			public static int custom_button_map_measure_default = 2130837582;

			// aapt resource value: 0x7f02004f
			public static int custom_button_map_measure_ext = 2130837583;

			// aapt resource value: 0x7f020050
			public static int custom_button_map_measure_pressed = 2130837584;

			// aapt resource value: 0x7f020051
			public static int custom_button_map_measure_working = 2130837585;

			// aapt resource value: 0x7f020052
			public static int custom_button_map_my_location = 2130837586;

			// aapt resource value: 0x7f020053
			public static int custom_button_map_my_location_default = 2130837587;

			// aapt resource value: 0x7f020054
			public static int custom_button_map_my_location_pressed = 2130837588;

			// aapt resource value: 0x7f020055
			public static int custom_button_map_point = 2130837589;

			// aapt resource value: 0x7f020056
			public static int custom_button_map_point_default = 2130837590;

			// aapt resource value: 0x7f020057
			public static int custom_button_map_point_pressed = 2130837591;

			// aapt resource value: 0x7f020058
			public static int custom_button_map_select_point = 2130837592;

			// aapt resource value: 0x7f020059
			public static int custom_button_map_select_point_activated = 2130837593;

			// aapt resource value: 0x7f02005a
			public static int custom_button_map_select_point_default = 2130837594;

			// aapt resource value: 0x7f02005b
			public static int custom_button_map_select_point_pressed = 2130837595;

			// aapt resource value: 0x7f02005c
			public static int custom_button_map_survey_config = 2130837596;

			// aapt resource value: 0x7f02005d
			public static int custom_button_map_survey_config_default = 2130837597;

			// aapt resource value: 0x7f02005e
			public static int custom_button_map_survey_config_pressed = 2130837598;

			// aapt resource value: 0x7f02005f
			public static int custom_button_measure = 2130837599;

			// aapt resource value: 0x7f020060
			public static int custom_button_measure_pressed = 2130837600;

			// aapt resource value: 0x7f020061
			public static int custom_button_more_horizontal = 2130837601;

			// aapt resource value: 0x7f020062
			public static int custom_button_more_horizontal_pressed = 2130837602;

			// aapt resource value: 0x7f020063
			public static int custom_button_near_me = 2130837603;

			// aapt resource value: 0x7f020064
			public static int custom_button_near_me_pressed = 2130837604;

			// aapt resource value: 0x7f020065
			public static int custom_button_new = 2130837605;

			// aapt resource value: 0x7f020066
			public static int custom_button_new_pressed = 2130837606;

			// aapt resource value: 0x7f020067
			public static int custom_button_open = 2130837607;

			// aapt resource value: 0x7f020068
			public static int custom_button_open_pressed = 2130837608;

			// aapt resource value: 0x7f020069
			public static int custom_button_refresh = 2130837609;

			// aapt resource value: 0x7f02006a
			public static int custom_button_refresh_pressed = 2130837610;

			// aapt resource value: 0x7f02006b
			public static int custom_button_right = 2130837611;

			// aapt resource value: 0x7f02006c
			public static int custom_button_right_pressed = 2130837612;

			// aapt resource value: 0x7f02006d
			public static int custom_button_transparent = 2130837613;

			// aapt resource value: 0x7f02006e
			public static int custom_button_upload = 2130837614;

			// aapt resource value: 0x7f02006f
			public static int custom_button_upload_pressed = 2130837615;

			// aapt resource value: 0x7f020070
			public static int custom_checkbox = 2130837616;

			// aapt resource value: 0x7f020071
			public static int custom_checkbox_no_margin = 2130837617;

			// aapt resource value: 0x7f020072
			public static int custom_content_background = 2130837618;

			// aapt resource value: 0x7f020073
			public static int custom_dialog = 2130837619;

			// aapt resource value: 0x7f020074
			public static int custom_general_item = 2130837620;

			// aapt resource value: 0x7f020075
			public static int custom_gridlayout_button = 2130837621;

			// aapt resource value: 0x7f020076
			public static int custom_gridlayout_button_border = 2130837622;

			// aapt resource value: 0x7f020077
			public static int custom_gridlayout_button_border_dash = 2130837623;

			// aapt resource value: 0x7f020078
			public static int custom_layout_item = 2130837624;

			// aapt resource value: 0x7f020079
			public static int custom_layout_item_transparent = 2130837625;

			// aapt resource value: 0x7f02007a
			public static int custom_listview_item = 2130837626;

			// aapt resource value: 0x7f02007b
			public static int custom_main_grid = 2130837627;

			// aapt resource value: 0x7f02007c
			public static int custom_main_list = 2130837628;

			// aapt resource value: 0x7f02007d
			public static int custom_map_button = 2130837629;

			// aapt resource value: 0x7f02007e
			public static int custom_popup_window_item = 2130837630;

			// aapt resource value: 0x7f02007f
			public static int custom_row = 2130837631;

			// aapt resource value: 0x7f020080
			public static int custom_row_group = 2130837632;

			// aapt resource value: 0x7f020081
			public static int custom_slide_view_pager_title = 2130837633;

			// aapt resource value: 0x7f020082
			public static int custom_spinner_background = 2130837634;

			// aapt resource value: 0x7f020083
			public static int custom_spinner_background_pressed = 2130837635;

			// aapt resource value: 0x7f020084
			public static int custom_text_field_background = 2130837636;

			// aapt resource value: 0x7f020085
			public static int custom_text_field_background_nothing = 2130837637;

			// aapt resource value: 0x7f020086
			public static int custom_text_field_background_pressed = 2130837638;

			// aapt resource value: 0x7f020087
			public static int custom_toggle = 2130837639;

			// aapt resource value: 0x7f020088
			public static int custom_toggle_button = 2130837640;

			// aapt resource value: 0x7f020089
			public static int custom_view_pager_detail = 2130837641;

			// aapt resource value: 0x7f02008a
			public static int ic_action_about = 2130837642;

			// aapt resource value: 0x7f02008b
			public static int ic_action_accept = 2130837643;

			// aapt resource value: 0x7f02008c
			public static int ic_action_back = 2130837644;

			// aapt resource value: 0x7f02008d
			public static int ic_action_classify = 2130837645;

			// aapt resource value: 0x7f02008e
			public static int ic_action_cross_section_survey = 2130837646;

			// aapt resource value: 0x7f02008f
			public static int ic_action_cross_section_survey_optical = 2130837647;

			// aapt resource value: 0x7f020090
			public static int ic_action_delete = 2130837648;

			// aapt resource value: 0x7f020091
			public static int ic_action_edit = 2130837649;

			// aapt resource value: 0x7f020092
			public static int ic_action_export = 2130837650;

			// aapt resource value: 0x7f020093
			public static int ic_action_file = 2130837651;

			// aapt resource value: 0x7f020094
			public static int ic_action_filter = 2130837652;

			// aapt resource value: 0x7f020095
			public static int ic_action_folder = 2130837653;

			// aapt resource value: 0x7f020096
			public static int ic_action_forward = 2130837654;

			// aapt resource value: 0x7f020097
			public static int ic_action_import = 2130837655;

			// aapt resource value: 0x7f020098
			public static int ic_action_map = 2130837656;

			// aapt resource value: 0x7f020099
			public static int ic_action_new = 2130837657;

			// aapt resource value: 0x7f02009a
			public static int ic_action_overflow = 2130837658;

			// aapt resource value: 0x7f02009b
			public static int ic_action_preview = 2130837659;

			// aapt resource value: 0x7f02009c
			public static int ic_action_search = 2130837660;

			// aapt resource value: 0x7f02009d
			public static int ic_action_setting = 2130837661;

			// aapt resource value: 0x7f02009e
			public static int ic_view_back_no_margin_default = 2130837662;

			// aapt resource value: 0x7f02009f
			public static int ic_view_back_no_margin_disabled = 2130837663;

			// aapt resource value: 0x7f0200a0
			public static int ic_view_back_no_margin_green = 2130837664;

			// aapt resource value: 0x7f0200a1
			public static int ic_view_back_no_margin_red = 2130837665;

			// aapt resource value: 0x7f0200a2
			public static int ic_view_bluetooth_connected = 2130837666;

			// aapt resource value: 0x7f0200a3
			public static int ic_view_bluetooth_disconnected = 2130837667;

			// aapt resource value: 0x7f0200a4
			public static int ic_view_bluetooth_unknown = 2130837668;

			// aapt resource value: 0x7f0200a5
			public static int ic_view_camera_calibrate_active = 2130837669;

			// aapt resource value: 0x7f0200a6
			public static int ic_view_camera_calibrate_default = 2130837670;

			// aapt resource value: 0x7f0200a7
			public static int ic_view_camera_calibrate_disabled = 2130837671;

			// aapt resource value: 0x7f0200a8
			public static int ic_view_camera_default = 2130837672;

			// aapt resource value: 0x7f0200a9
			public static int ic_view_camera_disabled = 2130837673;

			// aapt resource value: 0x7f0200aa
			public static int ic_view_camera_red = 2130837674;

			// aapt resource value: 0x7f0200ab
			public static int ic_view_check_default = 2130837675;

			// aapt resource value: 0x7f0200ac
			public static int ic_view_check_no_margin_default = 2130837676;

			// aapt resource value: 0x7f0200ad
			public static int ic_view_collapse_default = 2130837677;

			// aapt resource value: 0x7f0200ae
			public static int ic_view_collapse_disabled = 2130837678;

			// aapt resource value: 0x7f0200af
			public static int ic_view_cursor = 2130837679;

			// aapt resource value: 0x7f0200b0
			public static int ic_view_delete_default = 2130837680;

			// aapt resource value: 0x7f0200b1
			public static int ic_view_delete_disabled = 2130837681;

			// aapt resource value: 0x7f0200b2
			public static int ic_view_down_list_default = 2130837682;

			// aapt resource value: 0x7f0200b3
			public static int ic_view_down_list_disabled = 2130837683;

			// aapt resource value: 0x7f0200b4
			public static int ic_view_dummy = 2130837684;

			// aapt resource value: 0x7f0200b5
			public static int ic_view_edit_default = 2130837685;

			// aapt resource value: 0x7f0200b6
			public static int ic_view_edit_disabled = 2130837686;

			// aapt resource value: 0x7f0200b7
			public static int ic_view_expand_default = 2130837687;

			// aapt resource value: 0x7f0200b8
			public static int ic_view_expand_disabled = 2130837688;

			// aapt resource value: 0x7f0200b9
			public static int ic_view_file_default = 2130837689;

			// aapt resource value: 0x7f0200ba
			public static int ic_view_file_disabled = 2130837690;

			// aapt resource value: 0x7f0200bb
			public static int ic_view_folder_default = 2130837691;

			// aapt resource value: 0x7f0200bc
			public static int ic_view_folder_disabled = 2130837692;

			// aapt resource value: 0x7f0200bd
			public static int ic_view_format_default = 2130837693;

			// aapt resource value: 0x7f0200be
			public static int ic_view_format_disabled = 2130837694;

			// aapt resource value: 0x7f0200bf
			public static int ic_view_go_default = 2130837695;

			// aapt resource value: 0x7f0200c0
			public static int ic_view_go_disabled = 2130837696;

			// aapt resource value: 0x7f0200c1
			public static int ic_view_go_no_margin_default = 2130837697;

			// aapt resource value: 0x7f0200c2
			public static int ic_view_go_no_margin_disabled = 2130837698;

			// aapt resource value: 0x7f0200c3
			public static int ic_view_go_no_margin_green = 2130837699;

			// aapt resource value: 0x7f0200c4
			public static int ic_view_go_no_margin_red = 2130837700;

			// aapt resource value: 0x7f0200c5
			public static int ic_view_here_default = 2130837701;

			// aapt resource value: 0x7f0200c6
			public static int ic_view_here_disabled = 2130837702;

			// aapt resource value: 0x7f0200c7
			public static int ic_view_input_default = 2130837703;

			// aapt resource value: 0x7f0200c8
			public static int ic_view_input_disabled = 2130837704;

			// aapt resource value: 0x7f0200c9
			public static int ic_view_left_default = 2130837705;

			// aapt resource value: 0x7f0200ca
			public static int ic_view_left_disabled = 2130837706;

			// aapt resource value: 0x7f0200cb
			public static int ic_view_line_center_point_default = 2130837707;

			// aapt resource value: 0x7f0200cc
			public static int ic_view_line_center_point_disabled = 2130837708;

			// aapt resource value: 0x7f0200cd
			public static int ic_view_line_cross_point_default = 2130837709;

			// aapt resource value: 0x7f0200ce
			public static int ic_view_line_cross_point_disabled = 2130837710;

			// aapt resource value: 0x7f0200cf
			public static int ic_view_line_end_point_default = 2130837711;

			// aapt resource value: 0x7f0200d0
			public static int ic_view_line_end_point_disabled = 2130837712;

			// aapt resource value: 0x7f0200d1
			public static int ic_view_line_intersection_point_default = 2130837713;

			// aapt resource value: 0x7f0200d2
			public static int ic_view_line_intersection_point_disabled = 2130837714;

			// aapt resource value: 0x7f0200d3
			public static int ic_view_line_middle_point_default = 2130837715;

			// aapt resource value: 0x7f0200d4
			public static int ic_view_line_middle_point_disabled = 2130837716;

			// aapt resource value: 0x7f0200d5
			public static int ic_view_line_nearest_point_default = 2130837717;

			// aapt resource value: 0x7f0200d6
			public static int ic_view_line_nearest_point_disabled = 2130837718;

			// aapt resource value: 0x7f0200d7
			public static int ic_view_line_remove_point_default = 2130837719;

			// aapt resource value: 0x7f0200d8
			public static int ic_view_line_remove_point_disabled = 2130837720;

			// aapt resource value: 0x7f0200d9
			public static int ic_view_map_extends_default = 2130837721;

			// aapt resource value: 0x7f0200da
			public static int ic_view_map_extends_disabled = 2130837722;

			// aapt resource value: 0x7f0200db
			public static int ic_view_map_layer_default = 2130837723;

			// aapt resource value: 0x7f0200dc
			public static int ic_view_map_layer_disabled = 2130837724;

			// aapt resource value: 0x7f0200dd
			public static int ic_view_map_location_default = 2130837725;

			// aapt resource value: 0x7f0200de
			public static int ic_view_map_location_disabled = 2130837726;

			// aapt resource value: 0x7f0200df
			public static int ic_view_map_measure_default = 2130837727;

			// aapt resource value: 0x7f0200e0
			public static int ic_view_map_measure_disabled = 2130837728;

			// aapt resource value: 0x7f0200e1
			public static int ic_view_map_measure_working = 2130837729;

			// aapt resource value: 0x7f0200e2
			public static int ic_view_map_my_location_default = 2130837730;

			// aapt resource value: 0x7f0200e3
			public static int ic_view_map_my_location_disabled = 2130837731;

			// aapt resource value: 0x7f0200e4
			public static int ic_view_map_point_default = 2130837732;

			// aapt resource value: 0x7f0200e5
			public static int ic_view_map_point_disabled = 2130837733;

			// aapt resource value: 0x7f0200e6
			public static int ic_view_map_survey_config_default = 2130837734;

			// aapt resource value: 0x7f0200e7
			public static int ic_view_map_survey_config_disabled = 2130837735;

			// aapt resource value: 0x7f0200e8
			public static int ic_view_more_horizontal_default = 2130837736;

			// aapt resource value: 0x7f0200e9
			public static int ic_view_more_horizontal_disabled = 2130837737;

			// aapt resource value: 0x7f0200ea
			public static int ic_view_near_me_default = 2130837738;

			// aapt resource value: 0x7f0200eb
			public static int ic_view_near_me_disabled = 2130837739;

			// aapt resource value: 0x7f0200ec
			public static int ic_view_new_default = 2130837740;

			// aapt resource value: 0x7f0200ed
			public static int ic_view_new_disabled = 2130837741;

			// aapt resource value: 0x7f0200ee
			public static int ic_view_open_default = 2130837742;

			// aapt resource value: 0x7f0200ef
			public static int ic_view_open_disabled = 2130837743;

			// aapt resource value: 0x7f0200f0
			public static int ic_view_phone_active = 2130837744;

			// aapt resource value: 0x7f0200f1
			public static int ic_view_receiver = 2130837745;

			// aapt resource value: 0x7f0200f2
			public static int ic_view_refresh_default = 2130837746;

			// aapt resource value: 0x7f0200f3
			public static int ic_view_refresh_disabled = 2130837747;

			// aapt resource value: 0x7f0200f4
			public static int ic_view_right_default = 2130837748;

			// aapt resource value: 0x7f0200f5
			public static int ic_view_right_disabled = 2130837749;

			// aapt resource value: 0x7f0200f6
			public static int ic_view_select_point_default = 2130837750;

			// aapt resource value: 0x7f0200f7
			public static int ic_view_select_point_disabled = 2130837751;

			// aapt resource value: 0x7f0200f8
			public static int ic_view_spinner_default = 2130837752;

			// aapt resource value: 0x7f0200f9
			public static int ic_view_spinner_disabled = 2130837753;

			// aapt resource value: 0x7f0200fa
			public static int ic_view_textfield_default = 2130837754;

			// aapt resource value: 0x7f0200fb
			public static int ic_view_textfield_disabled = 2130837755;

			// aapt resource value: 0x7f0200fc
			public static int ic_view_total_station = 2130837756;

			// aapt resource value: 0x7f0200fd
			public static int ic_view_uncheck_default = 2130837757;

			// aapt resource value: 0x7f0200fe
			public static int ic_view_uncheck_no_margin_default = 2130837758;

			// aapt resource value: 0x7f0200ff
			public static int ic_view_upload_default = 2130837759;

			// aapt resource value: 0x7f020100
			public static int ic_view_upload_disabled = 2130837760;

			// aapt resource value: 0x7f020101
			public static int ic_view_wifi_connected = 2130837761;

			// aapt resource value: 0x7f020102
			public static int ic_view_wifi_disconnected = 2130837762;

			// aapt resource value: 0x7f020103
			public static int ic_view_wifi_unknown = 2130837763;

			// aapt resource value: 0x7f020104
			public static int Icon = 2130837764;

			// aapt resource value: 0x7f020105
			public static int status_button_black = 2130837765;

			// aapt resource value: 0x7f020106
			public static int status_button_blue = 2130837766;

			// aapt resource value: 0x7f020107
			public static int status_button_brown = 2130837767;

			// aapt resource value: 0x7f020108
			public static int status_button_dark_green = 2130837768;

			// aapt resource value: 0x7f020109
			public static int status_button_dxf = 2130837769;

			// aapt resource value: 0x7f02010a
			public static int status_button_purple = 2130837770;

			// aapt resource value: 0x7f02010b
			public static int status_button_red = 2130837771;

			// aapt resource value: 0x7f02010c
			public static int view_button_toggle_left = 2130837772;

			// aapt resource value: 0x7f02010d
			public static int view_button_toggle_right = 2130837773;

			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable() {
			}
		}
		
		public partial class Id {

			// aapt resource value: 0x7f0a003e
			public static int Log = 2131361854;

			// aapt resource value: 0x7f0a003f
			public static int Scroll = 2131361855;

			// aapt resource value: 0x7f0a0040
			public static int Tests = 2131361856;

			// aapt resource value: 0x7f0a003d
			public static int Title = 2131361853;

			// aapt resource value: 0x7f0a0003
			public static int alert_dialog_confirm_cancel = 2131361795;

			// aapt resource value: 0x7f0a0005
			public static int alert_dialog_confirm_neutral = 2131361797;

			// aapt resource value: 0x7f0a0004
			public static int alert_dialog_confirm_neutral_layout = 2131361796;

			// aapt resource value: 0x7f0a0006
			public static int alert_dialog_confirm_ok = 2131361798;

			// aapt resource value: 0x7f0a0002
			public static int alert_dialog_confirm_text = 2131361794;

			// aapt resource value: 0x7f0a0000
			public static int alert_dialog_confirm_title = 2131361792;

			// aapt resource value: 0x7f0a0001
			public static int alert_dialog_confirm_title_divider = 2131361793;

			// aapt resource value: 0x7f0a000b
			public static int alert_dialog_custom_view_cancel = 2131361803;

			// aapt resource value: 0x7f0a0009
			public static int alert_dialog_custom_view_container = 2131361801;

			// aapt resource value: 0x7f0a000c
			public static int alert_dialog_custom_view_divider_vertical = 2131361804;

			// aapt resource value: 0x7f0a000e
			public static int alert_dialog_custom_view_neutral = 2131361806;

			// aapt resource value: 0x7f0a000d
			public static int alert_dialog_custom_view_neutral_layout = 2131361805;

			// aapt resource value: 0x7f0a000f
			public static int alert_dialog_custom_view_ok = 2131361807;

			// aapt resource value: 0x7f0a000a
			public static int alert_dialog_custom_view_operation = 2131361802;

			// aapt resource value: 0x7f0a0007
			public static int alert_dialog_custom_view_title = 2131361799;

			// aapt resource value: 0x7f0a0008
			public static int alert_dialog_custom_view_title_divider = 2131361800;

			// aapt resource value: 0x7f0a0013
			public static int alert_dialog_ok = 2131361811;

			// aapt resource value: 0x7f0a0012
			public static int alert_dialog_ok_text = 2131361810;

			// aapt resource value: 0x7f0a0010
			public static int alert_dialog_ok_title = 2131361808;

			// aapt resource value: 0x7f0a0011
			public static int alert_dialog_ok_title_divider = 2131361809;

			// aapt resource value: 0x7f0a0016
			public static int alert_dialog_select_list = 2131361814;

			// aapt resource value: 0x7f0a0014
			public static int alert_dialog_select_title = 2131361812;

			// aapt resource value: 0x7f0a0015
			public static int alert_dialog_select_title_divider = 2131361813;

			// aapt resource value: 0x7f0a0017
			public static int file_manager_layout = 2131361815;

			// aapt resource value: 0x7f0a0019
			public static int file_manager_list = 2131361817;

			// aapt resource value: 0x7f0a0018
			public static int file_manager_up = 2131361816;

			// aapt resource value: 0x7f0a001c
			public static int image_text = 2131361820;

			// aapt resource value: 0x7f0a001f
			public static int image_text_checked = 2131361823;

			// aapt resource value: 0x7f0a0022
			public static int image_text_checked_checked = 2131361826;

			// aapt resource value: 0x7f0a0020
			public static int image_text_checked_image = 2131361824;

			// aapt resource value: 0x7f0a0021
			public static int image_text_checked_text = 2131361825;

			// aapt resource value: 0x7f0a001d
			public static int image_text_image = 2131361821;

			// aapt resource value: 0x7f0a0023
			public static int image_text_image_image0 = 2131361827;

			// aapt resource value: 0x7f0a0025
			public static int image_text_image_image1 = 2131361829;

			// aapt resource value: 0x7f0a0024
			public static int image_text_image_text = 2131361828;

			// aapt resource value: 0x7f0a001e
			public static int image_text_text = 2131361822;

			// aapt resource value: 0x7f0a0026
			public static int image_text_text_image = 2131361830;

			// aapt resource value: 0x7f0a0027
			public static int image_text_text_text0 = 2131361831;

			// aapt resource value: 0x7f0a0028
			public static int image_text_text_text1 = 2131361832;

			// aapt resource value: 0x7f0a001a
			public static int main_grid_view_image = 2131361818;

			// aapt resource value: 0x7f0a001b
			public static int main_grid_view_text = 2131361819;

			// aapt resource value: 0x7f0a002d
			public static int manage_job_go = 2131361837;

			// aapt resource value: 0x7f0a0029
			public static int name = 2131361833;

			// aapt resource value: 0x7f0a002b
			public static int name_check_check = 2131361835;

			// aapt resource value: 0x7f0a002a
			public static int name_check_name = 2131361834;

			// aapt resource value: 0x7f0a0034
			public static int progress_dialog_view_button = 2131361844;

			// aapt resource value: 0x7f0a0033
			public static int progress_dialog_view_divider = 2131361843;

			// aapt resource value: 0x7f0a0031
			public static int progress_dialog_view_progress = 2131361841;

			// aapt resource value: 0x7f0a0032
			public static int progress_dialog_view_text = 2131361842;

			// aapt resource value: 0x7f0a0038
			public static int slide_view_pager_cursor = 2131361848;

			// aapt resource value: 0x7f0a0037
			public static int slide_view_pager_slide_container = 2131361847;

			// aapt resource value: 0x7f0a0036
			public static int slide_view_pager_title_container = 2131361846;

			// aapt resource value: 0x7f0a0039
			public static int slide_view_pager_under_line = 2131361849;

			// aapt resource value: 0x7f0a0035
			public static int slide_view_pager_upper_line = 2131361845;

			// aapt resource value: 0x7f0a003a
			public static int slide_view_pager_viewpager = 2131361850;

			// aapt resource value: 0x7f0a003b
			public static int spinner_dropdown = 2131361851;

			// aapt resource value: 0x7f0a003c
			public static int spinner_text = 2131361852;

			// aapt resource value: 0x7f0a002e
			public static int text_image = 2131361838;

			// aapt resource value: 0x7f0a0030
			public static int text_image_image = 2131361840;

			// aapt resource value: 0x7f0a002f
			public static int text_image_text = 2131361839;

			// aapt resource value: 0x7f0a002c
			public static int time = 2131361836;

			// aapt resource value: 0x7f0a0041
			public static int btn_measure = 2131361857;

			// aapt resource value: 0x7f0a0042
			public static int btn_point_define = 2131361858;

			// aapt resource value: 0x7f0a0043
			public static int btn_point_nearme = 2131361859;

			// aapt resource value: 0x7f0a0044
			public static int btn_select_from_list = 2131361860;

			// aapt resource value: 0x7f0a0045
			public static int btn_select_site_from_map = 2131361861;

			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}
		
		public partial class Integer {

			// aapt resource value: 0x7f080000
			public static int maxEditTextLength = 2131230720;

			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer() {
			}
		}
		
		public partial class Layout {

			// aapt resource value: 0x7f030000
			public static int alert_dialog_confirm = 2130903040;

			// aapt resource value: 0x7f030001
			public static int alert_dialog_custom_view = 2130903041;

			// aapt resource value: 0x7f030002
			public static int alert_dialog_ok = 2130903042;

			// aapt resource value: 0x7f030003
			public static int alert_dialog_select = 2130903043;

			// aapt resource value: 0x7f030004
			public static int file_manager_view = 2130903044;

			// aapt resource value: 0x7f030005
			public static int item_grid_layout_button = 2130903045;

			// aapt resource value: 0x7f030006
			public static int item_grid_layout_button_border = 2130903046;

			// aapt resource value: 0x7f030007
			public static int item_grid_view = 2130903047;

			// aapt resource value: 0x7f030008
			public static int item_image_text = 2130903048;

			// aapt resource value: 0x7f030009
			public static int item_image_text_checked = 2130903049;

			// aapt resource value: 0x7f03000a
			public static int item_image_text_image = 2130903050;

			// aapt resource value: 0x7f03000b
			public static int item_image_text_normal = 2130903051;

			// aapt resource value: 0x7f03000c
			public static int item_image_text_text = 2130903052;

			// aapt resource value: 0x7f03000d
			public static int item_name = 2130903053;

			// aapt resource value: 0x7f03000e
			public static int item_name_checked = 2130903054;

			// aapt resource value: 0x7f03000f
			public static int item_name_time = 2130903055;

			// aapt resource value: 0x7f030010
			public static int item_name_time_go = 2130903056;

			// aapt resource value: 0x7f030011
			public static int item_text_image = 2130903057;

			// aapt resource value: 0x7f030012
			public static int progress_dialog_view = 2130903058;

			// aapt resource value: 0x7f030013
			public static int progress_horizontal_dialog_view = 2130903059;

			// aapt resource value: 0x7f030014
			public static int slide_view_pager = 2130903060;

			// aapt resource value: 0x7f030015
			public static int spinner_dropdown = 2130903061;

			// aapt resource value: 0x7f030016
			public static int spinner_text = 2130903062;

			// aapt resource value: 0x7f030017
			public static int Test = 2130903063;

			// aapt resource value: 0x7f030018
			public static int TestMain = 2130903064;

			// aapt resource value: 0x7f030019
			public static int value_angle_edit_text = 2130903065;

			// aapt resource value: 0x7f03001a
			public static int value_decimal_edit_text = 2130903066;

			// aapt resource value: 0x7f03001b
			public static int value_distance_edit_text = 2130903067;

			// aapt resource value: 0x7f03001c
			public static int value_edit_text = 2130903068;

			// aapt resource value: 0x7f03001d
			public static int value_range_edit_text = 2130903069;

			// aapt resource value: 0x7f03001e
			public static int value_range_edit_text_num = 2130903070;

			// aapt resource value: 0x7f03001f
			public static int value_spinner = 2130903071;

			// aapt resource value: 0x7f030020
			public static int layout_element_item_down = 2130903072;

			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}
		
		public partial class String {

			// aapt resource value: 0x7f050001
			public static int ApplicationName = 2131034113;

			// aapt resource value: 0x7f050000
			public static int Hello = 2131034112;

			// aapt resource value: 0x7f050011
			public static int already_exists = 2131034129;

			// aapt resource value: 0x7f05000c
			public static int cancel = 2131034124;

			// aapt resource value: 0x7f050005
			public static int centimeter = 2131034117;

			// aapt resource value: 0x7f050002
			public static int feet = 2131034114;

			// aapt resource value: 0x7f050003
			public static int feet_us = 2131034115;

			// aapt resource value: 0x7f050004
			public static int hectare = 2131034116;

			// aapt resource value: 0x7f05000f
			public static int input_hint = 2131034127;

			// aapt resource value: 0x7f050010
			public static int input_string_exceed_length = 2131034128;

			// aapt resource value: 0x7f050015
			public static int input_string_is_invalid = 2131034133;

			// aapt resource value: 0x7f050009
			public static int ip = 2131034121;

			// aapt resource value: 0x7f050014
			public static int ip_is_invalid = 2131034132;

			// aapt resource value: 0x7f050006
			public static int meter = 2131034118;

			// aapt resource value: 0x7f050007
			public static int mu = 2131034119;

			// aapt resource value: 0x7f05000e
			public static int name = 2131034126;

			// aapt resource value: 0x7f050013
			public static int name_is_invalid = 2131034131;

			// aapt resource value: 0x7f050017
			public static int name_out_of_range = 2131034135;

			// aapt resource value: 0x7f05000b
			public static int ok = 2131034123;

			// aapt resource value: 0x7f05001a
			public static int open_with = 2131034138;

			// aapt resource value: 0x7f050012
			public static int please_enter = 2131034130;

			// aapt resource value: 0x7f05000a
			public static int port = 2131034122;

			// aapt resource value: 0x7f05001b
			public static int square_feet = 2131034139;

			// aapt resource value: 0x7f050008
			public static int square_meter = 2131034120;

			// aapt resource value: 0x7f05001c
			public static int square_yard = 2131034140;

			// aapt resource value: 0x7f050019
			public static int station = 2131034137;

			// aapt resource value: 0x7f050018
			public static int station_out_of_range = 2131034136;

			// aapt resource value: 0x7f050016
			public static int value_out_of_range = 2131034134;

			// aapt resource value: 0x7f05000d
			public static int warning = 2131034125;

			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String() {
			}
		}
		
		public partial class Style {

			// aapt resource value: 0x7f09002f
			public static int ActionBarDivider = 2131296303;

			// aapt resource value: 0x7f090037
			public static int Animations_FromBottomLeft_ToTopRight = 2131296311;

			// aapt resource value: 0x7f090039
			public static int Animations_FromBottomRight_ToTopLeft = 2131296313;

			// aapt resource value: 0x7f09003a
			public static int Animations_FromTopLeft_ToBottomRight = 2131296314;

			// aapt resource value: 0x7f090038
			public static int Animations_FromTopRight_ToBottomLeft = 2131296312;

			// aapt resource value: 0x7f090021
			public static int AutoCompleteTextView = 2131296289;

			// aapt resource value: 0x7f090004
			public static int Button = 2131296260;

			// aapt resource value: 0x7f090005
			public static int ButtonDialog = 2131296261;

			// aapt resource value: 0x7f090008
			public static int ButtonInTable = 2131296264;

			// aapt resource value: 0x7f090006
			public static int ButtonMargin = 2131296262;

			// aapt resource value: 0x7f090007
			public static int ButtonMarginLeft = 2131296263;

			// aapt resource value: 0x7f090029
			public static int CheckBox = 2131296297;

			// aapt resource value: 0x7f090032
			public static int DividerHorizontal = 2131296306;

			// aapt resource value: 0x7f090033
			public static int DividerVertical = 2131296307;

			// aapt resource value: 0x7f090018
			public static int EditText = 2131296280;

			// aapt resource value: 0x7f09001e
			public static int EditTextDecimal = 2131296286;

			// aapt resource value: 0x7f090019
			public static int EditTextLicense = 2131296281;

			// aapt resource value: 0x7f09001c
			public static int EditTextNoHint = 2131296284;

			// aapt resource value: 0x7f09001d
			public static int EditTextNum = 2131296285;

			// aapt resource value: 0x7f09001b
			public static int EditTextProjection = 2131296283;

			// aapt resource value: 0x7f09001f
			public static int EditTextSignedDecimal = 2131296287;

			// aapt resource value: 0x7f09001a
			public static int EditTextUID = 2131296282;

			// aapt resource value: 0x7f090035
			public static int GridLayoutBorder = 2131296309;

			// aapt resource value: 0x7f090034
			public static int GridLayoutButton = 2131296308;

			// aapt resource value: 0x7f09002a
			public static int ImageView = 2131296298;

			// aapt resource value: 0x7f090001
			public static int LayoutHorizontalFill = 2131296257;

			// aapt resource value: 0x7f090000
			public static int LayoutVerticalFill = 2131296256;

			// aapt resource value: 0x7f090003
			public static int LayoutWhiteHorizontalBackground = 2131296259;

			// aapt resource value: 0x7f090002
			public static int LayoutWhiteVerticalBackground = 2131296258;

			// aapt resource value: 0x7f09002b
			public static int ListViewItem = 2131296299;

			// aapt resource value: 0x7f09002c
			public static int ListViewTable = 2131296300;

			// aapt resource value: 0x7f09002d
			public static int ListViewTableColumnDivider = 2131296301;

			// aapt resource value: 0x7f09002e
			public static int ListViewTableRowDivider = 2131296302;

			// aapt resource value: 0x7f090023
			public static int Row = 2131296291;

			// aapt resource value: 0x7f090025
			public static int RowGroup = 2131296293;

			// aapt resource value: 0x7f090024
			public static int RowGroupNoMargin = 2131296292;

			// aapt resource value: 0x7f090026
			public static int RowMarginTopBottom = 2131296294;

			// aapt resource value: 0x7f090022
			public static int RowNoMargin = 2131296290;

			// aapt resource value: 0x7f090027
			public static int RowPressed = 2131296295;

			// aapt resource value: 0x7f090020
			public static int Spinner = 2131296288;

			// aapt resource value: 0x7f090036
			public static int Status = 2131296310;

			// aapt resource value: 0x7f090030
			public static int Table = 2131296304;

			// aapt resource value: 0x7f090009
			public static int TextView = 2131296265;

			// aapt resource value: 0x7f090014
			public static int TextViewActionBar = 2131296276;

			// aapt resource value: 0x7f09000c
			public static int TextViewActionStatus = 2131296268;

			// aapt resource value: 0x7f090013
			public static int TextViewGravityRight = 2131296275;

			// aapt resource value: 0x7f09000d
			public static int TextViewGrid = 2131296269;

			// aapt resource value: 0x7f090015
			public static int TextViewGroup = 2131296277;

			// aapt resource value: 0x7f09000b
			public static int TextViewInAnotherView = 2131296267;

			// aapt resource value: 0x7f09000f
			public static int TextViewMarginLeft = 2131296271;

			// aapt resource value: 0x7f090010
			public static int TextViewMarginLeftSmallTextSize = 2131296272;

			// aapt resource value: 0x7f090011
			public static int TextViewMarginRight = 2131296273;

			// aapt resource value: 0x7f09000e
			public static int TextViewPaddingTopBottom = 2131296270;

			// aapt resource value: 0x7f09000a
			public static int TextViewProjection = 2131296266;

			// aapt resource value: 0x7f090016
			public static int TextViewRowGroup = 2131296278;

			// aapt resource value: 0x7f090017
			public static int TextViewSlideViewPager = 2131296279;

			// aapt resource value: 0x7f090012
			public static int TextViewTable = 2131296274;

			// aapt resource value: 0x7f090031
			public static int ToggleButton = 2131296305;

			// aapt resource value: 0x7f090028
			public static int ViewPager = 2131296296;

			// aapt resource value: 0x7f09003b
			public static int PopupDownAnimation = 2131296315;

			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}
		
		public partial class Styleable {

			public static int[] Range = new int[] {
					2130771968,
					2130771969};

			// aapt resource value: 1
			public static int Range_max = 1;

			// aapt resource value: 0
			public static int Range_min = 0;

			public static int[] Unit = new int[] {
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974};

			// aapt resource value: 2
			public static int Unit_angle = 2;

			// aapt resource value: 1
			public static int Unit_area = 1;

			// aapt resource value: 0
			public static int Unit_length = 0;

			// aapt resource value: 4
			public static int Unit_pressure = 4;

			// aapt resource value: 3
			public static int Unit_temperature = 3;

			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

namespace AppSPSeries.Droid {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			Android.Runtime.ResourceIdManager.UpdateIdValues();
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
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Array {
			
			// aapt resource value: 0x7f0b0000
			public static int province_item = 2131427328;

			static Array() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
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
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f07009b
			public static int actionbar_background = 2131165339;
			
			// aapt resource value: 0x7f07009c
			public static int actionbar_text = 2131165340;
			
			// aapt resource value: 0x7f07009d
			public static int actionbar_view = 2131165341;
			
			// aapt resource value: 0x7f070035
			public static int aliceblue = 2131165237;
			
			// aapt resource value: 0x7f07002b
			public static int antiquewhite = 2131165227;
			
			// aapt resource value: 0x7f07008b
			public static int aqua = 2131165323;
			
			// aapt resource value: 0x7f07006c
			public static int aquamarine = 2131165292;
			
			// aapt resource value: 0x7f070033
			public static int azure = 2131165235;
			
			// aapt resource value: 0x7f070000
			public static int base_color = 2131165184;
			
			// aapt resource value: 0x7f070001
			public static int base_color_light = 2131165185;
			
			// aapt resource value: 0x7f0700be
			public static int beidou = 2131165374;
			
			// aapt resource value: 0x7f0700bf
			public static int beidou_light = 2131165375;
			
			// aapt resource value: 0x7f070030
			public static int beige = 2131165232;
			
			// aapt resource value: 0x7f070016
			public static int bisque = 2131165206;
			
			// aapt resource value: 0x7f07009a
			public static int black = 2131165338;
			
			// aapt resource value: 0x7f070014
			public static int blanchedalmond = 2131165204;
			
			// aapt resource value: 0x7f070096
			public static int blue = 2131165334;
			
			// aapt resource value: 0x7f070064
			public static int blueviolet = 2131165284;
			
			// aapt resource value: 0x7f070059
			public static int brown = 2131165273;
			
			// aapt resource value: 0x7f07003d
			public static int burlywood = 2131165245;
			
			// aapt resource value: 0x7f070007
			public static int button_text = 2131165191;
			
			// aapt resource value: 0x7f07007a
			public static int cadetblue = 2131165306;
			
			// aapt resource value: 0x7f07006d
			public static int chartreuse = 2131165293;
			
			// aapt resource value: 0x7f070048
			public static int chocolate = 2131165256;
			
			// aapt resource value: 0x7f070020
			public static int coral = 2131165216;
			
			// aapt resource value: 0x7f070079
			public static int cornflowerblue = 2131165305;
			
			// aapt resource value: 0x7f070010
			public static int cornsilk = 2131165200;
			
			// aapt resource value: 0x7f070040
			public static int crimson = 2131165248;
			
			// aapt resource value: 0x7f07008c
			public static int cyan = 2131165324;
			
			// aapt resource value: 0x7f070098
			public static int darkblue = 2131165336;
			
			// aapt resource value: 0x7f070092
			public static int darkcyan = 2131165330;
			
			// aapt resource value: 0x7f070050
			public static int darkgoldenrod = 2131165264;
			
			// aapt resource value: 0x7f070057
			public static int darkgray = 2131165271;
			
			// aapt resource value: 0x7f070095
			public static int darkgreen = 2131165333;
			
			// aapt resource value: 0x7f070058
			public static int darkgrey = 2131165272;
			
			// aapt resource value: 0x7f07004d
			public static int darkkhaki = 2131165261;
			
			// aapt resource value: 0x7f070062
			public static int darkmagenta = 2131165282;
			
			// aapt resource value: 0x7f07007b
			public static int darkolivegreen = 2131165307;
			
			// aapt resource value: 0x7f07001f
			public static int darkorange = 2131165215;
			
			// aapt resource value: 0x7f07005b
			public static int darkorchid = 2131165275;
			
			// aapt resource value: 0x7f070063
			public static int darkred = 2131165283;
			
			// aapt resource value: 0x7f07003a
			public static int darksalmon = 2131165242;
			
			// aapt resource value: 0x7f070060
			public static int darkseagreen = 2131165280;
			
			// aapt resource value: 0x7f07007e
			public static int darkslateblue = 2131165310;
			
			// aapt resource value: 0x7f070084
			public static int darkslategray = 2131165316;
			
			// aapt resource value: 0x7f070085
			public static int darkslategrey = 2131165317;
			
			// aapt resource value: 0x7f070090
			public static int darkturquoise = 2131165328;
			
			// aapt resource value: 0x7f07005d
			public static int darkviolet = 2131165277;
			
			// aapt resource value: 0x7f070024
			public static int deeppink = 2131165220;
			
			// aapt resource value: 0x7f070091
			public static int deepskyblue = 2131165329;
			
			// aapt resource value: 0x7f0700b2
			public static int dialog_button_text = 2131165362;
			
			// aapt resource value: 0x7f070076
			public static int dimgray = 2131165302;
			
			// aapt resource value: 0x7f070077
			public static int dimgrey = 2131165303;
			
			// aapt resource value: 0x7f070089
			public static int dodgerblue = 2131165321;
			
			// aapt resource value: 0x7f070051
			public static int firebrick = 2131165265;
			
			// aapt resource value: 0x7f07000e
			public static int floralwhite = 2131165198;
			
			// aapt resource value: 0x7f070087
			public static int forestgreen = 2131165319;
			
			// aapt resource value: 0x7f070025
			public static int fuchsia = 2131165221;
			
			// aapt resource value: 0x7f07003f
			public static int gainsboro = 2131165247;
			
			// aapt resource value: 0x7f0700c0
			public static int galileo = 2131165376;
			
			// aapt resource value: 0x7f0700c1
			public static int galileo_light = 2131165377;
			
			// aapt resource value: 0x7f07002d
			public static int ghostwhite = 2131165229;
			
			// aapt resource value: 0x7f0700bc
			public static int glonass = 2131165372;
			
			// aapt resource value: 0x7f0700bd
			public static int glonass_light = 2131165373;
			
			// aapt resource value: 0x7f07001a
			public static int gold = 2131165210;
			
			// aapt resource value: 0x7f070042
			public static int goldenrod = 2131165250;
			
			// aapt resource value: 0x7f0700ba
			public static int gps = 2131165370;
			
			// aapt resource value: 0x7f0700bb
			public static int gps_light = 2131165371;
			
			// aapt resource value: 0x7f070067
			public static int gray = 2131165287;
			
			// aapt resource value: 0x7f070094
			public static int green = 2131165332;
			
			// aapt resource value: 0x7f070055
			public static int greenyellow = 2131165269;
			
			// aapt resource value: 0x7f070068
			public static int grey = 2131165288;
			
			// aapt resource value: 0x7f070034
			public static int honeydew = 2131165236;
			
			// aapt resource value: 0x7f070021
			public static int hotpink = 2131165217;
			
			// aapt resource value: 0x7f07004a
			public static int indianred = 2131165258;
			
			// aapt resource value: 0x7f07007c
			public static int indigo = 2131165308;
			
			// aapt resource value: 0x7f0700af
			public static int input = 2131165359;
			
			// aapt resource value: 0x7f07000a
			public static int ivory = 2131165194;
			
			// aapt resource value: 0x7f070036
			public static int khaki = 2131165238;
			
			// aapt resource value: 0x7f07003b
			public static int lavender = 2131165243;
			
			// aapt resource value: 0x7f070012
			public static int lavenderblush = 2131165202;
			
			// aapt resource value: 0x7f07006e
			public static int lawngreen = 2131165294;
			
			// aapt resource value: 0x7f070005
			public static int layout_row = 2131165189;
			
			// aapt resource value: 0x7f070006
			public static int layout_row_group = 2131165190;
			
			// aapt resource value: 0x7f07000f
			public static int lemonchiffon = 2131165199;
			
			// aapt resource value: 0x7f070056
			public static int lightblue = 2131165270;
			
			// aapt resource value: 0x7f070037
			public static int lightcoral = 2131165239;
			
			// aapt resource value: 0x7f07003c
			public static int lightcyan = 2131165244;
			
			// aapt resource value: 0x7f070029
			public static int lightgoldenrodyellow = 2131165225;
			
			// aapt resource value: 0x7f070045
			public static int lightgray = 2131165253;
			
			// aapt resource value: 0x7f07005f
			public static int lightgreen = 2131165279;
			
			// aapt resource value: 0x7f070046
			public static int lightgrey = 2131165254;
			
			// aapt resource value: 0x7f07001c
			public static int lightpink = 2131165212;
			
			// aapt resource value: 0x7f07001e
			public static int lightsalmon = 2131165214;
			
			// aapt resource value: 0x7f070088
			public static int lightseagreen = 2131165320;
			
			// aapt resource value: 0x7f070065
			public static int lightskyblue = 2131165285;
			
			// aapt resource value: 0x7f070070
			public static int lightslategray = 2131165296;
			
			// aapt resource value: 0x7f070071
			public static int lightslategrey = 2131165297;
			
			// aapt resource value: 0x7f070053
			public static int lightsteelblue = 2131165267;
			
			// aapt resource value: 0x7f07000b
			public static int lightyellow = 2131165195;
			
			// aapt resource value: 0x7f07008e
			public static int lime = 2131165326;
			
			// aapt resource value: 0x7f070083
			public static int limegreen = 2131165315;
			
			// aapt resource value: 0x7f07002a
			public static int linen = 2131165226;
			
			// aapt resource value: 0x7f070026
			public static int magenta = 2131165222;
			
			// aapt resource value: 0x7f070002
			public static int main_background = 2131165186;
			
			// aapt resource value: 0x7f070004
			public static int main_background_end = 2131165188;
			
			// aapt resource value: 0x7f070003
			public static int main_background_start = 2131165187;
			
			// aapt resource value: 0x7f0700a0
			public static int main_grid_button_background = 2131165344;
			
			// aapt resource value: 0x7f07009e
			public static int main_grid_stroke = 2131165342;
			
			// aapt resource value: 0x7f07009f
			public static int main_list_divider = 2131165343;
			
			// aapt resource value: 0x7f07006b
			public static int maroon = 2131165291;
			
			// aapt resource value: 0x7f070078
			public static int mediumaquamarine = 2131165304;
			
			// aapt resource value: 0x7f070097
			public static int mediumblue = 2131165335;
			
			// aapt resource value: 0x7f07004f
			public static int mediumorchid = 2131165263;
			
			// aapt resource value: 0x7f07005e
			public static int mediumpurple = 2131165278;
			
			// aapt resource value: 0x7f070082
			public static int mediumseagreen = 2131165314;
			
			// aapt resource value: 0x7f07006f
			public static int mediumslateblue = 2131165295;
			
			// aapt resource value: 0x7f07008f
			public static int mediumspringgreen = 2131165327;
			
			// aapt resource value: 0x7f07007d
			public static int mediumturquoise = 2131165309;
			
			// aapt resource value: 0x7f07004b
			public static int mediumvioletred = 2131165259;
			
			// aapt resource value: 0x7f07008a
			public static int midnightblue = 2131165322;
			
			// aapt resource value: 0x7f07002e
			public static int mintcream = 2131165230;
			
			// aapt resource value: 0x7f070015
			public static int mistyrose = 2131165205;
			
			// aapt resource value: 0x7f070017
			public static int moccasin = 2131165207;
			
			// aapt resource value: 0x7f070018
			public static int navajowhite = 2131165208;
			
			// aapt resource value: 0x7f070099
			public static int navy = 2131165337;
			
			// aapt resource value: 0x7f070028
			public static int oldlace = 2131165224;
			
			// aapt resource value: 0x7f070069
			public static int olive = 2131165289;
			
			// aapt resource value: 0x7f070074
			public static int olivedrab = 2131165300;
			
			// aapt resource value: 0x7f07001d
			public static int orange = 2131165213;
			
			// aapt resource value: 0x7f070023
			public static int orangered = 2131165219;
			
			// aapt resource value: 0x7f070043
			public static int orchid = 2131165251;
			
			// aapt resource value: 0x7f070038
			public static int palegoldenrod = 2131165240;
			
			// aapt resource value: 0x7f07005c
			public static int palegreen = 2131165276;
			
			// aapt resource value: 0x7f070054
			public static int paleturquoise = 2131165268;
			
			// aapt resource value: 0x7f070041
			public static int palevioletred = 2131165249;
			
			// aapt resource value: 0x7f070013
			public static int papayawhip = 2131165203;
			
			// aapt resource value: 0x7f070019
			public static int peachpuff = 2131165209;
			
			// aapt resource value: 0x7f070049
			public static int peru = 2131165257;
			
			// aapt resource value: 0x7f07001b
			public static int pink = 2131165211;
			
			// aapt resource value: 0x7f07003e
			public static int plum = 2131165246;
			
			// aapt resource value: 0x7f0700b7
			public static int point_detail_stroke = 2131165367;
			
			// aapt resource value: 0x7f070052
			public static int powderblue = 2131165266;
			
			// aapt resource value: 0x7f07006a
			public static int purple = 2131165290;
			
			// aapt resource value: 0x7f0700c2
			public static int qzss = 2131165378;
			
			// aapt resource value: 0x7f0700c3
			public static int qzss_light = 2131165379;
			
			// aapt resource value: 0x7f070027
			public static int red = 2131165223;
			
			// aapt resource value: 0x7f07004e
			public static int rosybrown = 2131165262;
			
			// aapt resource value: 0x7f070080
			public static int royalblue = 2131165312;
			
			// aapt resource value: 0x7f070061
			public static int saddlebrown = 2131165281;
			
			// aapt resource value: 0x7f07002c
			public static int salmon = 2131165228;
			
			// aapt resource value: 0x7f070032
			public static int sandybrown = 2131165234;
			
			// aapt resource value: 0x7f0700c4
			public static int sbas = 2131165380;
			
			// aapt resource value: 0x7f0700c5
			public static int sbas_light = 2131165381;
			
			// aapt resource value: 0x7f070086
			public static int seagreen = 2131165318;
			
			// aapt resource value: 0x7f070011
			public static int seashell = 2131165201;
			
			// aapt resource value: 0x7f07005a
			public static int sienna = 2131165274;
			
			// aapt resource value: 0x7f07004c
			public static int silver = 2131165260;
			
			// aapt resource value: 0x7f070066
			public static int skyblue = 2131165286;
			
			// aapt resource value: 0x7f070075
			public static int slateblue = 2131165301;
			
			// aapt resource value: 0x7f070072
			public static int slategray = 2131165298;
			
			// aapt resource value: 0x7f070073
			public static int slategrey = 2131165299;
			
			// aapt resource value: 0x7f0700b4
			public static int slide_cursor_background = 2131165364;
			
			// aapt resource value: 0x7f0700b3
			public static int slide_tab_background = 2131165363;
			
			// aapt resource value: 0x7f0700b5
			public static int slide_under_line_background = 2131165365;
			
			// aapt resource value: 0x7f0700b6
			public static int slide_upper_line_background = 2131165366;
			
			// aapt resource value: 0x7f07000d
			public static int snow = 2131165197;
			
			// aapt resource value: 0x7f0700b0
			public static int spinner = 2131165360;
			
			// aapt resource value: 0x7f0700b1
			public static int spinner_drop_down = 2131165361;
			
			// aapt resource value: 0x7f07008d
			public static int springgreen = 2131165325;
			
			// aapt resource value: 0x7f07007f
			public static int steelblue = 2131165311;
			
			// aapt resource value: 0x7f070047
			public static int tan = 2131165255;
			
			// aapt resource value: 0x7f070093
			public static int teal = 2131165331;
			
			// aapt resource value: 0x7f0700ad
			public static int textview = 2131165357;
			
			// aapt resource value: 0x7f070008
			public static int textview_group = 2131165192;
			
			// aapt resource value: 0x7f0700ae
			public static int textview_map = 2131165358;
			
			// aapt resource value: 0x7f070044
			public static int thistle = 2131165252;
			
			// aapt resource value: 0x7f070022
			public static int tomato = 2131165218;
			
			// aapt resource value: 0x7f0700a1
			public static int transparent_00_percent = 2131165345;
			
			// aapt resource value: 0x7f0700a7
			public static int transparent_00_percent_white = 2131165351;
			
			// aapt resource value: 0x7f0700a2
			public static int transparent_05_percent = 2131165346;
			
			// aapt resource value: 0x7f0700a8
			public static int transparent_05_percent_white = 2131165352;
			
			// aapt resource value: 0x7f0700a3
			public static int transparent_10_percent = 2131165347;
			
			// aapt resource value: 0x7f0700a9
			public static int transparent_10_percent_white = 2131165353;
			
			// aapt resource value: 0x7f0700a4
			public static int transparent_20_percent = 2131165348;
			
			// aapt resource value: 0x7f0700a5
			public static int transparent_25_percent = 2131165349;
			
			// aapt resource value: 0x7f0700aa
			public static int transparent_25_percent_white = 2131165354;
			
			// aapt resource value: 0x7f0700a6
			public static int transparent_60_percent = 2131165350;
			
			// aapt resource value: 0x7f0700ab
			public static int transparent_60_percent_white = 2131165355;
			
			// aapt resource value: 0x7f0700ac
			public static int transparent_90_percent_white = 2131165356;
			
			// aapt resource value: 0x7f070081
			public static int turquoise = 2131165313;
			
			// aapt resource value: 0x7f0700b9
			public static int view_default = 2131165369;
			
			// aapt resource value: 0x7f0700b8
			public static int view_pressed = 2131165368;
			
			// aapt resource value: 0x7f070039
			public static int violet = 2131165241;
			
			// aapt resource value: 0x7f070031
			public static int wheat = 2131165233;
			
			// aapt resource value: 0x7f070009
			public static int white = 2131165193;
			
			// aapt resource value: 0x7f07002f
			public static int whitesmoke = 2131165231;
			
			// aapt resource value: 0x7f07000c
			public static int yellow = 2131165196;

			static Color() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f08000b
			public static int alert_title_text_size = 2131230731;
			
			// aapt resource value: 0x7f080008
			public static int auto_complete_text_view_text_size = 2131230728;
			
			// aapt resource value: 0x7f080000
			public static int button_text_size = 2131230720;
			
			// aapt resource value: 0x7f08000d
			public static int content_background_margin = 2131230733;
			
			// aapt resource value: 0x7f080007
			public static int edit_text_text_size = 2131230727;
			
			// aapt resource value: 0x7f08000c
			public static int map_button_margin = 2131230732;
			
			// aapt resource value: 0x7f08000a
			public static int spinner_text_size = 2131230730;
			
			// aapt resource value: 0x7f080006
			public static int text_view_action_bar_text_size = 2131230726;
			
			// aapt resource value: 0x7f080003
			public static int text_view_action_status_text_size = 2131230723;
			
			// aapt resource value: 0x7f080004
			public static int text_view_grid_text_size = 2131230724;
			
			// aapt resource value: 0x7f080002
			public static int text_view_in_another_view_text_size = 2131230722;
			
			// aapt resource value: 0x7f080005
			public static int text_view_margin_left_small_size_text_size = 2131230725;
			
			// aapt resource value: 0x7f080001
			public static int text_view_text_size = 2131230721;
			
			// aapt resource value: 0x7f080009
			public static int toggle_button_text_size = 2131230729;

			static Dimension() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public static int animation_map_measure = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int custom_action_status = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int custom_action_view = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int custom_button = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int custom_button_back = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int custom_button_back_pressed = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int custom_button_collapse = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int custom_button_collapse_pressed = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int custom_button_delete = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int custom_button_delete_pressed = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public static int custom_button_edit = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int custom_button_edit_pressed = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public static int custom_button_expand = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public static int custom_button_expand_pressed = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public static int custom_button_format = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public static int custom_button_format_pressed = 2130837519;
			
			// aapt resource value: 0x7f020010
			public static int custom_button_forward = 2130837520;
			
			// aapt resource value: 0x7f020011
			public static int custom_button_forward_pressed = 2130837521;
			
			// aapt resource value: 0x7f020012
			public static int custom_button_go = 2130837522;
			
			// aapt resource value: 0x7f020013
			public static int custom_button_go_pressed = 2130837523;
			
			// aapt resource value: 0x7f020014
			public static int custom_button_list = 2130837524;
			
			// aapt resource value: 0x7f020015
			public static int custom_button_list_pressed = 2130837525;
			
			// aapt resource value: 0x7f020016
			public static int custom_button_map_extends = 2130837526;
			
			// aapt resource value: 0x7f020017
			public static int custom_button_map_extends_default = 2130837527;
			
			// aapt resource value: 0x7f020018
			public static int custom_button_map_extends_pressed = 2130837528;
			
			// aapt resource value: 0x7f020019
			public static int custom_button_map_layer = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public static int custom_button_map_layer_default = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public static int custom_button_map_layer_pressed = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public static int custom_button_map_measure = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public static int custom_button_map_measure_default = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public static int custom_button_map_measure_pressed = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public static int custom_button_map_measure_working = 2130837535;
			
			// aapt resource value: 0x7f020020
			public static int custom_button_map_my_location = 2130837536;
			
			// aapt resource value: 0x7f020021
			public static int custom_button_map_my_location_default = 2130837537;
			
			// aapt resource value: 0x7f020022
			public static int custom_button_map_my_location_pressed = 2130837538;
			
			// aapt resource value: 0x7f020023
			public static int custom_button_map_point = 2130837539;
			
			// aapt resource value: 0x7f020024
			public static int custom_button_map_point_default = 2130837540;
			
			// aapt resource value: 0x7f020025
			public static int custom_button_map_point_pressed = 2130837541;
			
			// aapt resource value: 0x7f020026
			public static int custom_button_map_survey_config = 2130837542;
			
			// aapt resource value: 0x7f020027
			public static int custom_button_map_survey_config_default = 2130837543;
			
			// aapt resource value: 0x7f020028
			public static int custom_button_map_survey_config_pressed = 2130837544;
			
			// aapt resource value: 0x7f020029
			public static int custom_button_measure = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public static int custom_button_measure_pressed = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public static int custom_button_near_me = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public static int custom_button_near_me_pressed = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public static int custom_button_new = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public static int custom_button_new_pressed = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public static int custom_button_open = 2130837551;
			
			// aapt resource value: 0x7f020030
			public static int custom_button_open_pressed = 2130837552;
			
			// aapt resource value: 0x7f020031
			public static int custom_button_refresh = 2130837553;
			
			// aapt resource value: 0x7f020032
			public static int custom_button_refresh_pressed = 2130837554;
			
			// aapt resource value: 0x7f020033
			public static int custom_button_transparent = 2130837555;
			
			// aapt resource value: 0x7f020034
			public static int custom_checkbox = 2130837556;
			
			// aapt resource value: 0x7f020035
			public static int custom_checkbox_no_margin = 2130837557;
			
			// aapt resource value: 0x7f020036
			public static int custom_content_background = 2130837558;
			
			// aapt resource value: 0x7f020037
			public static int custom_dialog = 2130837559;
			
			// aapt resource value: 0x7f020038
			public static int custom_general_item = 2130837560;
			
			// aapt resource value: 0x7f020039
			public static int custom_gridlayout_button = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public static int custom_gridlayout_button_border = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public static int custom_gridlayout_button_border_dash = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public static int custom_layout_item = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public static int custom_layout_item_transparent = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public static int custom_listview_item = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public static int custom_main_grid = 2130837567;
			
			// aapt resource value: 0x7f020040
			public static int custom_main_list = 2130837568;
			
			// aapt resource value: 0x7f020041
			public static int custom_map_button = 2130837569;
			
			// aapt resource value: 0x7f020042
			public static int custom_popup_window_item = 2130837570;
			
			// aapt resource value: 0x7f020043
			public static int custom_row = 2130837571;
			
			// aapt resource value: 0x7f020044
			public static int custom_row_group = 2130837572;
			
			// aapt resource value: 0x7f020045
			public static int custom_slide_view_pager_title = 2130837573;
			
			// aapt resource value: 0x7f020046
			public static int custom_spinner_background = 2130837574;
			
			// aapt resource value: 0x7f020047
			public static int custom_spinner_background_pressed = 2130837575;
			
			// aapt resource value: 0x7f020048
			public static int custom_text_field_background = 2130837576;
			
			// aapt resource value: 0x7f020049
			public static int custom_text_field_background_nothing = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public static int custom_text_field_background_pressed = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public static int custom_toggle = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public static int custom_toggle_button = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public static int custom_view_pager_detail = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public static int ic_action_about = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public static int ic_action_accept = 2130837583;
			
			// aapt resource value: 0x7f020050
			public static int ic_action_atom = 2130837584;
			
			// aapt resource value: 0x7f020051
			public static int ic_action_back = 2130837585;
			
			// aapt resource value: 0x7f020052
			public static int ic_action_classify = 2130837586;
			
			// aapt resource value: 0x7f020053
			public static int ic_action_cross_section_survey = 2130837587;
			
			// aapt resource value: 0x7f020054
			public static int ic_action_cross_section_survey_optical = 2130837588;
			
			// aapt resource value: 0x7f020055
			public static int ic_action_delete = 2130837589;
			
			// aapt resource value: 0x7f020056
			public static int ic_action_edit = 2130837590;
			
			// aapt resource value: 0x7f020057
			public static int ic_action_export = 2130837591;
			
			// aapt resource value: 0x7f020058
			public static int ic_action_file = 2130837592;
			
			// aapt resource value: 0x7f020059
			public static int ic_action_filter = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public static int ic_action_folder = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public static int ic_action_forward = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public static int ic_action_import = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public static int ic_action_map = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public static int ic_action_new = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public static int ic_action_overflow = 2130837599;
			
			// aapt resource value: 0x7f020060
			public static int ic_action_power = 2130837600;
			
			// aapt resource value: 0x7f020061
			public static int ic_action_preview = 2130837601;
			
			// aapt resource value: 0x7f020062
			public static int ic_action_setting = 2130837602;
			
			// aapt resource value: 0x7f020063
			public static int ic_action_status_antenna = 2130837603;
			
			// aapt resource value: 0x7f020064
			public static int ic_action_status_battery_0 = 2130837604;
			
			// aapt resource value: 0x7f020065
			public static int ic_action_status_battery_100 = 2130837605;
			
			// aapt resource value: 0x7f020066
			public static int ic_action_status_battery_25 = 2130837606;
			
			// aapt resource value: 0x7f020067
			public static int ic_action_status_battery_50 = 2130837607;
			
			// aapt resource value: 0x7f020068
			public static int ic_action_status_battery_75 = 2130837608;
			
			// aapt resource value: 0x7f020069
			public static int ic_action_status_battery_unknown = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public static int ic_action_status_divider = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public static int ic_action_status_laser_off = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public static int ic_action_status_laser_on = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public static int ic_action_status_receiver_connected = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public static int ic_action_status_receiver_disconnected = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public static int ic_action_status_satellite = 2130837615;
			
			// aapt resource value: 0x7f020070
			public static int ic_action_status_target = 2130837616;
			
			// aapt resource value: 0x7f020071
			public static int ic_action_status_total_station_connected = 2130837617;
			
			// aapt resource value: 0x7f020072
			public static int ic_action_status_total_station_disconnected = 2130837618;
			
			// aapt resource value: 0x7f020073
			public static int ic_action_switch_receiver = 2130837619;
			
			// aapt resource value: 0x7f020074
			public static int ic_action_switch_total_station = 2130837620;
			
			// aapt resource value: 0x7f020075
			public static int ic_application = 2130837621;
			
			// aapt resource value: 0x7f020076
			public static int ic_corporation_logo = 2130837622;
			
			// aapt resource value: 0x7f020077
			public static int ic_launcher = 2130837623;
			
			// aapt resource value: 0x7f020078
			public static int ic_main_about = 2130837624;
			
			// aapt resource value: 0x7f020079
			public static int ic_main_add = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public static int ic_main_base = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public static int ic_main_calculation = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public static int ic_main_cogo = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public static int ic_main_define = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public static int ic_main_export = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public static int ic_main_import = 2130837631;
			
			// aapt resource value: 0x7f020080
			public static int ic_main_job = 2130837632;
			
			// aapt resource value: 0x7f020081
			public static int ic_main_management = 2130837633;
			
			// aapt resource value: 0x7f020082
			public static int ic_main_road_define = 2130837634;
			
			// aapt resource value: 0x7f020083
			public static int ic_main_road_stakeout = 2130837635;
			
			// aapt resource value: 0x7f020084
			public static int ic_main_setting = 2130837636;
			
			// aapt resource value: 0x7f020085
			public static int ic_main_stakeout = 2130837637;
			
			// aapt resource value: 0x7f020086
			public static int ic_main_survey = 2130837638;
			
			// aapt resource value: 0x7f020087
			public static int ic_main_survey_optical = 2130837639;
			
			// aapt resource value: 0x7f020088
			public static int ic_main_tools = 2130837640;
			
			// aapt resource value: 0x7f020089
			public static int ic_view_bluetooth_connected = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public static int ic_view_bluetooth_disconnected = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public static int ic_view_bluetooth_unknown = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public static int ic_view_check_default = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public static int ic_view_check_no_margin_default = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public static int ic_view_collapse_default = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public static int ic_view_collapse_disabled = 2130837647;
			
			// aapt resource value: 0x7f020090
			public static int ic_view_cursor = 2130837648;
			
			// aapt resource value: 0x7f020091
			public static int ic_view_delete_default = 2130837649;
			
			// aapt resource value: 0x7f020092
			public static int ic_view_delete_disabled = 2130837650;
			
			// aapt resource value: 0x7f020093
			public static int ic_view_dummy = 2130837651;
			
			// aapt resource value: 0x7f020094
			public static int ic_view_edit_default = 2130837652;
			
			// aapt resource value: 0x7f020095
			public static int ic_view_edit_disabled = 2130837653;
			
			// aapt resource value: 0x7f020096
			public static int ic_view_expand_default = 2130837654;
			
			// aapt resource value: 0x7f020097
			public static int ic_view_expand_disabled = 2130837655;
			
			// aapt resource value: 0x7f020098
			public static int ic_view_file_default = 2130837656;
			
			// aapt resource value: 0x7f020099
			public static int ic_view_file_disabled = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public static int ic_view_folder_default = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public static int ic_view_folder_disabled = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public static int ic_view_format_default = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public static int ic_view_format_disabled = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public static int ic_view_go_default = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public static int ic_view_go_disabled = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public static int ic_view_go_no_margin_default = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public static int ic_view_go_no_margin_disabled = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public static int ic_view_here_default = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public static int ic_view_here_disabled = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public static int ic_view_left_default = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public static int ic_view_left_disabled = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public static int ic_view_map_extends_default = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public static int ic_view_map_extends_disabled = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public static int ic_view_map_layer_default = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public static int ic_view_map_layer_disabled = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public static int ic_view_map_measure_default = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public static int ic_view_map_measure_disabled = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public static int ic_view_map_measure_working = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public static int ic_view_map_my_location_default = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public static int ic_view_map_my_location_disabled = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public static int ic_view_map_point_default = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public static int ic_view_map_point_disabled = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public static int ic_view_map_survey_config_default = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public static int ic_view_map_survey_config_disabled = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public static int ic_view_near_me_default = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public static int ic_view_near_me_disabled = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public static int ic_view_new_default = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public static int ic_view_new_disabled = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public static int ic_view_open_default = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public static int ic_view_open_disabled = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public static int ic_view_phone_active = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public static int ic_view_receiver = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public static int ic_view_refresh_default = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public static int ic_view_refresh_disabled = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public static int ic_view_right_default = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public static int ic_view_right_disabled = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public static int ic_view_spinner_default = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public static int ic_view_spinner_disabled = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public static int ic_view_textfield_default = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public static int ic_view_textfield_disabled = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public static int ic_view_total_station = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public static int ic_view_uncheck_default = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public static int ic_view_uncheck_no_margin_default = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public static int ic_view_wifi_connected = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public static int ic_view_wifi_disconnected = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public static int ic_view_wifi_unknown = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public static int Icon = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public static int splash_screen = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public static int splash_screen_layer_list = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public static int status_button_black = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public static int status_button_blue = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public static int status_button_brown = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public static int status_button_dark_green = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public static int status_button_dxf = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public static int status_button_red = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public static int view_button_toggle_left = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public static int view_button_toggle_right = 2130837715;

			static Drawable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f0c0063
			public static int Log = 2131492963;
			
			// aapt resource value: 0x7f0c0064
			public static int Scroll = 2131492964;
			
			// aapt resource value: 0x7f0c0065
			public static int Tests = 2131492965;
			
			// aapt resource value: 0x7f0c0062
			public static int Title = 2131492962;
			
			// aapt resource value: 0x7f0c0005
			public static int about_agreement_row = 2131492869;
			
			// aapt resource value: 0x7f0c0008
			public static int about_check_new_version = 2131492872;
			
			// aapt resource value: 0x7f0c0007
			public static int about_check_new_version_row = 2131492871;
			
			// aapt resource value: 0x7f0c0006
			public static int about_contact_us_row = 2131492870;
			
			// aapt resource value: 0x7f0c000b
			public static int about_coporation_logo = 2131492875;
			
			// aapt resource value: 0x7f0c000c
			public static int about_copyright = 2131492876;
			
			// aapt resource value: 0x7f0c0001
			public static int about_language_row = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public static int about_language_value = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public static int about_license_row = 2131492867;
			
			// aapt resource value: 0x7f0c0004
			public static int about_license_value = 2131492868;
			
			// aapt resource value: 0x7f0c000a
			public static int about_user_manual = 2131492874;
			
			// aapt resource value: 0x7f0c0009
			public static int about_user_manual_row = 2131492873;
			
			// aapt resource value: 0x7f0c0000
			public static int about_version_no = 2131492864;
			
			// aapt resource value: 0x7f0c0010
			public static int action_status_battery_text = 2131492880;
			
			// aapt resource value: 0x7f0c000e
			public static int action_status_correction_text = 2131492878;
			
			// aapt resource value: 0x7f0c0013
			public static int action_status_laser_text = 2131492883;
			
			// aapt resource value: 0x7f0c0016
			public static int action_status_receiver_text = 2131492886;
			
			// aapt resource value: 0x7f0c0018
			public static int action_status_satellite_text = 2131492888;
			
			// aapt resource value: 0x7f0c001a
			public static int action_status_target_text = 2131492890;
			
			// aapt resource value: 0x7f0c001d
			public static int action_status_total_station_text = 2131492893;
			
			// aapt resource value: 0x7f0c0022
			public static int alert_dialog_confirm_cancel = 2131492898;
			
			// aapt resource value: 0x7f0c0024
			public static int alert_dialog_confirm_neutral = 2131492900;
			
			// aapt resource value: 0x7f0c0023
			public static int alert_dialog_confirm_neutral_layout = 2131492899;
			
			// aapt resource value: 0x7f0c0025
			public static int alert_dialog_confirm_ok = 2131492901;
			
			// aapt resource value: 0x7f0c0021
			public static int alert_dialog_confirm_text = 2131492897;
			
			// aapt resource value: 0x7f0c001f
			public static int alert_dialog_confirm_title = 2131492895;
			
			// aapt resource value: 0x7f0c0020
			public static int alert_dialog_confirm_title_divider = 2131492896;
			
			// aapt resource value: 0x7f0c0029
			public static int alert_dialog_custom_view_cancel = 2131492905;
			
			// aapt resource value: 0x7f0c0028
			public static int alert_dialog_custom_view_container = 2131492904;
			
			// aapt resource value: 0x7f0c002b
			public static int alert_dialog_custom_view_neutral = 2131492907;
			
			// aapt resource value: 0x7f0c002a
			public static int alert_dialog_custom_view_neutral_layout = 2131492906;
			
			// aapt resource value: 0x7f0c002c
			public static int alert_dialog_custom_view_ok = 2131492908;
			
			// aapt resource value: 0x7f0c0026
			public static int alert_dialog_custom_view_title = 2131492902;
			
			// aapt resource value: 0x7f0c0027
			public static int alert_dialog_custom_view_title_divider = 2131492903;
			
			// aapt resource value: 0x7f0c0030
			public static int alert_dialog_ok = 2131492912;
			
			// aapt resource value: 0x7f0c002f
			public static int alert_dialog_ok_text = 2131492911;
			
			// aapt resource value: 0x7f0c002d
			public static int alert_dialog_ok_title = 2131492909;
			
			// aapt resource value: 0x7f0c002e
			public static int alert_dialog_ok_title_divider = 2131492910;
			
			// aapt resource value: 0x7f0c0033
			public static int alert_dialog_select_list = 2131492915;
			
			// aapt resource value: 0x7f0c0031
			public static int alert_dialog_select_title = 2131492913;
			
			// aapt resource value: 0x7f0c0032
			public static int alert_dialog_select_title_divider = 2131492914;
			
			// aapt resource value: 0x7f0c000d
			public static int antenna_icon = 2131492877;
			
			// aapt resource value: 0x7f0c001e
			public static int atom_action_switch = 2131492894;
			
			// aapt resource value: 0x7f0c000f
			public static int battery_icon = 2131492879;
			
			// aapt resource value: 0x7f0c0045
			public static int image_text_checked_checked = 2131492933;
			
			// aapt resource value: 0x7f0c0043
			public static int image_text_checked_image = 2131492931;
			
			// aapt resource value: 0x7f0c0044
			public static int image_text_checked_text = 2131492932;
			
			// aapt resource value: 0x7f0c0042
			public static int image_text_image = 2131492930;
			
			// aapt resource value: 0x7f0c0046
			public static int image_text_image_image0 = 2131492934;
			
			// aapt resource value: 0x7f0c0048
			public static int image_text_image_image1 = 2131492936;
			
			// aapt resource value: 0x7f0c0047
			public static int image_text_image_text = 2131492935;
			
			// aapt resource value: 0x7f0c0049
			public static int image_text_text_image = 2131492937;
			
			// aapt resource value: 0x7f0c004a
			public static int image_text_text_text0 = 2131492938;
			
			// aapt resource value: 0x7f0c004b
			public static int image_text_text_text1 = 2131492939;
			
			// aapt resource value: 0x7f0c0035
			public static int internal_internet_apn = 2131492917;
			
			// aapt resource value: 0x7f0c0034
			public static int internal_internet_layout = 2131492916;
			
			// aapt resource value: 0x7f0c0038
			public static int internal_internet_password = 2131492920;
			
			// aapt resource value: 0x7f0c0036
			public static int internal_internet_pin = 2131492918;
			
			// aapt resource value: 0x7f0c0037
			public static int internal_internet_user = 2131492919;
			
			// aapt resource value: 0x7f0c0039
			public static int ip_port_ip = 2131492921;
			
			// aapt resource value: 0x7f0c003a
			public static int ip_port_port = 2131492922;
			
			// aapt resource value: 0x7f0c003c
			public static int ip_port_user_password_ip = 2131492924;
			
			// aapt resource value: 0x7f0c003b
			public static int ip_port_user_password_layout = 2131492923;
			
			// aapt resource value: 0x7f0c003f
			public static int ip_port_user_password_password = 2131492927;
			
			// aapt resource value: 0x7f0c003d
			public static int ip_port_user_password_port = 2131492925;
			
			// aapt resource value: 0x7f0c003e
			public static int ip_port_user_password_user = 2131492926;
			
			// aapt resource value: 0x7f0c0012
			public static int laser_off = 2131492882;
			
			// aapt resource value: 0x7f0c0011
			public static int laser_on = 2131492881;
			
			// aapt resource value: 0x7f0c0040
			public static int main_grid_view_image = 2131492928;
			
			// aapt resource value: 0x7f0c0041
			public static int main_grid_view_text = 2131492929;
			
			// aapt resource value: 0x7f0c0054
			public static int manage_device_list = 2131492948;
			
			// aapt resource value: 0x7f0c0050
			public static int manage_job_go = 2131492944;
			
			// aapt resource value: 0x7f0c004c
			public static int name = 2131492940;
			
			// aapt resource value: 0x7f0c004e
			public static int name_check_check = 2131492942;
			
			// aapt resource value: 0x7f0c004d
			public static int name_check_name = 2131492941;
			
			// aapt resource value: 0x7f0c0014
			public static int receiver_connect = 2131492884;
			
			// aapt resource value: 0x7f0c0055
			public static int receiver_connect_device_name_value = 2131492949;
			
			// aapt resource value: 0x7f0c0056
			public static int receiver_connect_device_new = 2131492950;
			
			// aapt resource value: 0x7f0c0015
			public static int receiver_disconnect = 2131492885;
			
			// aapt resource value: 0x7f0c0057
			public static int receiver_disconnect_expand = 2131492951;
			
			// aapt resource value: 0x7f0c0017
			public static int satellite_icon = 2131492887;
			
			// aapt resource value: 0x7f0c005b
			public static int slide_view_pager_cursor = 2131492955;
			
			// aapt resource value: 0x7f0c005a
			public static int slide_view_pager_slide_container = 2131492954;
			
			// aapt resource value: 0x7f0c0059
			public static int slide_view_pager_title_container = 2131492953;
			
			// aapt resource value: 0x7f0c005c
			public static int slide_view_pager_under_line = 2131492956;
			
			// aapt resource value: 0x7f0c0058
			public static int slide_view_pager_upper_line = 2131492952;
			
			// aapt resource value: 0x7f0c005d
			public static int slide_view_pager_viewpager = 2131492957;
			
			// aapt resource value: 0x7f0c005e
			public static int spinner_dropdown = 2131492958;
			
			// aapt resource value: 0x7f0c005f
			public static int spinner_text = 2131492959;
			
			// aapt resource value: 0x7f0c0060
			public static int splash_screen_version_number = 2131492960;
			
			// aapt resource value: 0x7f0c0061
			public static int switch_selection_switch_to = 2131492961;
			
			// aapt resource value: 0x7f0c0019
			public static int target_icon = 2131492889;
			
			// aapt resource value: 0x7f0c0051
			public static int text_image = 2131492945;
			
			// aapt resource value: 0x7f0c0053
			public static int text_image_image = 2131492947;
			
			// aapt resource value: 0x7f0c0052
			public static int text_image_text = 2131492946;
			
			// aapt resource value: 0x7f0c004f
			public static int time = 2131492943;
			
			// aapt resource value: 0x7f0c001b
			public static int total_station_connect = 2131492891;
			
			// aapt resource value: 0x7f0c001c
			public static int total_station_disconnect = 2131492892;

			static Id() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f090000
			public static int maxEditTextLength = 2131296256;

			static Integer() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public static int about = 2130903040;
			
			// aapt resource value: 0x7f030001
			public static int action_status_antenna = 2130903041;
			
			// aapt resource value: 0x7f030002
			public static int action_status_battery = 2130903042;
			
			// aapt resource value: 0x7f030003
			public static int action_status_laser = 2130903043;
			
			// aapt resource value: 0x7f030004
			public static int action_status_receiver = 2130903044;
			
			// aapt resource value: 0x7f030005
			public static int action_status_satellite = 2130903045;
			
			// aapt resource value: 0x7f030006
			public static int action_status_target = 2130903046;
			
			// aapt resource value: 0x7f030007
			public static int action_status_total_station = 2130903047;
			
			// aapt resource value: 0x7f030008
			public static int action_switch = 2130903048;
			
			// aapt resource value: 0x7f030009
			public static int alert_dialog_confirm = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public static int alert_dialog_custom_view = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public static int alert_dialog_ok = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public static int alert_dialog_select = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public static int contact_us = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public static int internal_internet = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public static int ip_port = 2130903055;
			
			// aapt resource value: 0x7f030010
			public static int ip_port_user_password = 2130903056;
			
			// aapt resource value: 0x7f030011
			public static int item_grid_layout_button = 2130903057;
			
			// aapt resource value: 0x7f030012
			public static int item_grid_layout_button_border = 2130903058;
			
			// aapt resource value: 0x7f030013
			public static int item_grid_view = 2130903059;
			
			// aapt resource value: 0x7f030014
			public static int item_image_text_checked = 2130903060;
			
			// aapt resource value: 0x7f030015
			public static int item_image_text_image = 2130903061;
			
			// aapt resource value: 0x7f030016
			public static int item_image_text_text = 2130903062;
			
			// aapt resource value: 0x7f030017
			public static int item_name = 2130903063;
			
			// aapt resource value: 0x7f030018
			public static int item_name_checked = 2130903064;
			
			// aapt resource value: 0x7f030019
			public static int item_name_time = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public static int item_name_time_go = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public static int item_text_image = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public static int manage_device = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public static int receiver_connect = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public static int slide_view_pager = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public static int spinner_dropdown = 2130903071;
			
			// aapt resource value: 0x7f030020
			public static int spinner_text = 2130903072;
			
			// aapt resource value: 0x7f030021
			public static int splash_screen = 2130903073;
			
			// aapt resource value: 0x7f030022
			public static int switch_selection = 2130903074;
			
			// aapt resource value: 0x7f030023
			public static int Test = 2130903075;
			
			// aapt resource value: 0x7f030024
			public static int TestMain = 2130903076;
			
			// aapt resource value: 0x7f030025
			public static int value_angle_edit_text = 2130903077;
			
			// aapt resource value: 0x7f030026
			public static int value_decimal_edit_text = 2130903078;
			
			// aapt resource value: 0x7f030027
			public static int value_distance_edit_text = 2130903079;
			
			// aapt resource value: 0x7f030028
			public static int value_edit_text = 2130903080;
			
			// aapt resource value: 0x7f030029
			public static int value_range_edit_text = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public static int value_range_edit_text_num = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public static int value_spinner = 2130903083;

			static Layout() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f050000
			public static int Agreement = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int ChinaBoundary = 2131034113;
			
			// aapt resource value: 0x7f050002
			public static int error = 2131034114;
			
			// aapt resource value: 0x7f050003
			public static int failed = 2131034115;
			
			// aapt resource value: 0x7f050004
			public static int success = 2131034116;
			
			// aapt resource value: 0x7f050005
			public static int warning = 2131034117;

			static Raw() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			public static int ApplicationName = 2131099649;
			public static int Hello = 2131099648;
			public static int Initialized = 2131099891;
			public static int ab_east = 2131100494;
			public static int ab_elevation = 2131100497;
			public static int ab_height = 2131100500;
			public static int ab_horizontal_precision = 2131101118;
			public static int ab_latitude = 2131100499;
			public static int ab_longitude = 2131100498;
			public static int ab_north = 2131100493;
			public static int ab_solution_type = 2131101120;
			public static int ab_south = 2131100495;
			public static int ab_vertical_precision = 2131101119;
			public static int ab_west = 2131100496;
			public static int abandon = 2131100190;
			public static int about = 2131100561;
			public static int action_accept = 2131100453;
			public static int action_classify = 2131100459;
			public static int action_edit = 2131100454;
			public static int action_file = 2131100461;
			public static int action_filter = 2131100457;
			public static int action_map = 2131100458;
			public static int action_new = 2131100455;
			public static int action_preview = 2131100456;
			public static int action_setting = 2131100460;
			public static int activation_date = 2131100406;
			public static int active = 2131100354;
			public static int active_already = 2131100356;
			public static int active_failed = 2131100357;
			public static int active_get_code = 2131100375;
			public static int add = 2131100596;
			public static int add_failed = 2131099867;
			public static int add_point_failed = 2131099735;
			public static int add_point_success = 2131099736;
			public static int add_round = 2131101005;
			public static int add_success = 2131100431;
			public static int adjust_orientation = 2131100411;
			public static int adjust_orientation_after_changing_distance_unit = 2131100424;
			public static int adjust_orientation_failed = 2131100422;
			public static int adjusted_orientation = 2131100410;
			public static int adjusted_orientation_success = 2131100419;
			public static int adjusting_orientation = 2131100421;
			public static int agree_terms = 2131100426;
			public static int agreement = 2131100349;
			public static int air_link_speed = 2131099938;
			public static int albers_conic_equal_area = 2131100703;
			public static int alignment = 2131101172;
			public static int alignment_exit_info = 2131101175;
			public static int alignment_list = 2131101180;
			public static int alignment_vertical_intersection_point = 2131101164;
			public static int alignments = 2131101173;
			public static int all = 2131100809;
			public static int already_exists = 2131099665;
			public static int americas_address = 2131100327;
			public static int americas_division = 2131100324;
			public static int americas_phone = 2131100330;
			public static int angle = 2131100575;
			public static int angle_closure_error = 2131101043;
			public static int angle_from_rectified_to_skew_grid = 2131100736;
			public static int angle_offset = 2131100949;
			public static int angle_offset_between_rounds = 2131100974;
			public static int angle_offset_between_rounds_tolerance = 2131100978;
			public static int angles = 2131101083;
			public static int angles_and_distance = 2131101084;
			public static int antenna = 2131100607;
			public static int antenna_ab = 2131100616;
			public static int antenna_height = 2131100610;
			public static int antenna_height_error = 2131099904;
			public static int antenna_set_failed = 2131099842;
			public static int antenna_set_success = 2131099841;
			public static int antenna_type = 2131100608;
			public static int antenna_type_empty = 2131099843;
			public static int apn = 2131099930;
			public static int app_quit_info = 2131100436;
			public static int app_quit_title = 2131100435;
			public static int application = 2131100664;
			public static int apply = 2131100778;
			public static int apply_single_point_site_calibration_failed = 2131099739;
			public static int apply_single_point_site_calibration_success = 2131099738;
			public static int arc = 2131100505;
			public static int arc_list = 2131101140;
			public static int arc_point = 2131101123;
			public static int arc_three_points = 2131101127;
			public static int arc_two_points_and_center_point = 2131101125;
			public static int arc_two_points_and_radius = 2131101126;
			public static int arcs = 2131101121;
			public static int area = 2131100746;
			public static int area_2d = 2131100524;
			public static int area_3d = 2131100525;
			public static int area_perimeter_2d = 2131100528;
			public static int area_perimeter_3d = 2131100529;
			public static int area_size = 2131100574;
			public static int asia_pacific_address = 2131100329;
			public static int asia_pacific_division = 2131100326;
			public static int asia_pacific_phone = 2131100332;
			public static int auth_failed = 2131100362;
			public static int auth_reject = 2131100361;
			public static int auto_cad_dxf = 2131100155;
			public static int auto_language = 2131100336;
			public static int auto_scroll = 2131100824;
			public static int autonomous = 2131100766;
			public static int available_device = 2131100566;
			public static int average = 2131101006;
			public static int azimuth = 2131100533;
			public static int azimuth_of_initial_line = 2131100735;
			public static int azimuth_origin = 2131100739;
			public static int azimuth_to_target_point = 2131099754;
			public static int azimuth_type = 2131100851;
			public static int back_to_home = 2131101155;
			public static int background_map = 2131100413;
			public static int background_map_management = 2131100414;
			public static int backsight = 2131100911;
			public static int backsight_azimuth = 2131101079;
			public static int backsight_height = 2131100926;
			public static int backsight_included = 2131100988;
			public static int backsight_not_measured = 2131100931;
			public static int backsight_of_start_point = 2131101028;
			public static int backward = 2131100835;
			public static int backward_forward_offset = 2131100954;
			public static int backward_offset_to_target = 2131099820;
			public static int base_ = 2131100584;
			public static int base_config_delete_failed = 2131101092;
			public static int base_index = 2131100585;
			public static int base_index_error = 2131099900;
			public static int base_index_out_of_range_cmr_cmrplus_rtcm23 = 2131099905;
			public static int base_info = 2131099913;
			public static int base_line = 2131099912;
			public static int base_mode = 2131099909;
			public static int base_site = 2131100586;
			public static int base_site_coordinate_not_match_current_position = 2131101094;
			public static int battery = 2131100612;
			public static int battery_ab = 2131100614;
			public static int baudrate_115200 = 2131099966;
			public static int baudrate_1200 = 2131099959;
			public static int baudrate_150 = 2131099956;
			public static int baudrate_19200 = 2131099963;
			public static int baudrate_230400 = 2131099967;
			public static int baudrate_2400 = 2131099960;
			public static int baudrate_300 = 2131099957;
			public static int baudrate_38400 = 2131099964;
			public static int baudrate_4800 = 2131099961;
			public static int baudrate_57600 = 2131099965;
			public static int baudrate_600 = 2131099958;
			public static int baudrate_75 = 2131099955;
			public static int baudrate_9600 = 2131099962;
			public static int beidou = 2131100508;
			public static int beijing_1954 = 2131100678;
			public static int bits_4 = 2131099968;
			public static int bits_5 = 2131099969;
			public static int bits_6 = 2131099970;
			public static int bits_7 = 2131099971;
			public static int bits_8 = 2131099972;
			public static int blank = 2131100182;
			public static int blm = 2131100695;
			public static int bluetooth = 2131100568;
			public static int bluetooth_modem = 2131100635;
			public static int bottom_of_antenna_mount = 2131100759;
			public static int broadcast_format = 2131100589;
			public static int calc = 2131100559;
			public static int calc_3_7_param = 2131099706;
			public static int calc_centerline_error = 2131100237;
			public static int calc_constant = 2131099708;
			public static int calc_constant_failed = 2131099718;
			public static int calc_datum_failed = 2131099716;
			public static int calc_failed = 2131099715;
			public static int calc_inclined_plane = 2131099709;
			public static int calc_inclined_plane_failed = 2131099719;
			public static int calc_left_right_point_name_same = 2131099725;
			public static int calc_left_right_point_value_same = 2131099726;
			public static int calc_new_coordinate_system_create_apply = 2131099723;
			public static int calc_original_point = 2131099742;
			public static int calc_plane_trans = 2131099707;
			public static int calc_plane_trans_constant = 2131099710;
			public static int calc_plane_trans_failed = 2131099717;
			public static int calc_plane_trans_inclined_plane = 2131099711;
			public static int calc_point = 2131099722;
			public static int calc_point_number_less_than_one = 2131099713;
			public static int calc_point_number_less_than_two = 2131099714;
			public static int calc_result = 2131099702;
			public static int calc_result_apply_failed = 2131099721;
			public static int calc_result_apply_success = 2131099720;
			public static int calc_single_point = 2131099712;
			public static int calc_start_station = 2131101181;
			public static int calc_station_from_1_point = 2131100256;
			public static int calc_station_from_2_point = 2131100257;
			public static int calc_station_point_failed_by_resection = 2131100942;
			public static int calc_sub_type = 2131099701;
			public static int calc_target_point = 2131099743;
			public static int calc_type = 2131099700;
			public static int calculate = 2131100795;
			public static int calculate_station_point_coordinate_success_by_resection = 2131100943;
			public static int calculating = 2131101081;
			public static int cancel = 2131099660;
			public static int cancel_current_round = 2131101003;
			public static int cancel_measuring_success = 2131101067;
			public static int cancel_rtx_quick_start_failed = 2131099894;
			public static int cancel_rtx_quick_start_success = 2131099893;
			public static int cancel_single_point_site_calibration_failed = 2131099741;
			public static int cancel_single_point_site_calibration_success = 2131099740;
			public static int canceling = 2131100653;
			public static int cannot_delete_average_result = 2131101011;
			public static int cassini_soldner = 2131100708;
			public static int category = 2131100773;
			public static int celsius_name = 2131100898;
			public static int center_at_chord = 2131101130;
			public static int center_point = 2131101124;
			public static int centerline = 2131100274;
			public static int centerline_has_been_measured = 2131101193;
			public static int centimeter = 2131099653;
			public static int cgcs_2000 = 2131100681;
			public static int change_face = 2131101069;
			public static int change_face_to_measure = 2131101070;
			public static int charging = 2131099825;
			public static int check = 2131100665;
			public static int check_failed_line = 2131100186;
			public static int check_new_version = 2131100309;
			public static int check_new_version_failed = 2131100310;
			public static int check_new_version_failed_no_permission = 2131100311;
			public static int check_road = 2131100262;
			public static int checking = 2131100646;
			public static int chinese = 2131100338;
			public static int circle = 2131100504;
			public static int circle_radius = 2131100253;
			public static int clear_receiver_memory = 2131099797;
			public static int clear_receiver_memory_failed = 2131099799;
			public static int clear_receiver_memory_successfully = 2131099798;
			public static int clearing = 2131100651;
			public static int clockwise = 2131101128;
			public static int close = 2131100790;
			public static int closed_traverse = 2131101040;
			public static int closed_traverse_station_number_at_least_four = 2131101062;
			public static int clothoid = 2131101157;
			public static int cm = 2131100689;
			public static int cogo = 2131100560;
			public static int cogo_calc_area_perimeter = 2131100211;
			public static int cogo_calc_azimuth = 2131100207;
			public static int cogo_calc_distance_azimuth = 2131100208;
			public static int cogo_calc_distance_azimuth_by_point_to_line = 2131100210;
			public static int cogo_calc_distance_azimuth_by_point_to_point = 2131100209;
			public static int cogo_calc_point_by_distance_azimuth = 2131100205;
			public static int cogo_calc_point_by_distance_distance = 2131101110;
			public static int cogo_calc_point_by_distance_turned_angle = 2131100206;
			public static int cogo_move_down_n_rows = 2131100217;
			public static int cogo_move_down_one_row = 2131100216;
			public static int cogo_move_up_n_rows = 2131100215;
			public static int cogo_move_up_one_row = 2131100214;
			public static int comma = 2131100181;
			public static int config = 2131100599;
			public static int config_cors_null = 2131099855;
			public static int config_network_single_base_null = 2131099856;
			public static int config_rtk = 2131099862;
			public static int config_rtk_bluetooth_null = 2131099854;
			public static int config_rtk_network_null = 2131099853;
			public static int config_rtk_or_rtx = 2131099863;
			public static int config_rtk_radio_null = 2131099852;
			public static int config_rtk_radio_or_cors_or_network_single_base = 2131099859;
			public static int config_rtk_radio_or_network_single_base = 2131099858;
			public static int config_rtk_radio_or_rtk_network = 2131099860;
			public static int config_rtk_radio_or_rtk_network_or_rtx = 2131099861;
			public static int config_rtx_null = 2131099857;
			public static int confirm_add_round = 2131101013;
			public static int confirm_cancel_download_geodetic_file = 2131100048;
			public static int confirm_cancel_rtx_quick_start = 2131099892;
			public static int confirm_delete_round = 2131101012;
			public static int confirm_download_geodetic_file = 2131100047;
			public static int confirm_exit_continuous_survey = 2131101117;
			public static int confirm_import = 2131100191;
			public static int confirm_last_station = 2131101066;
			public static int confirm_stop_continuous_survey = 2131101116;
			public static int confirm_stop_stop_and_go_survey = 2131099796;
			public static int connect = 2131100542;
			public static int connect_failed = 2131100550;
			public static int connect_failed_check_leveling = 2131100881;
			public static int connect_instrument_first = 2131101068;
			public static int connect_receiver_first = 2131099778;
			public static int connect_success = 2131100549;
			public static int connect_to_network = 2131101103;
			public static int connect_type = 2131100548;
			public static int connected = 2131100546;
			public static int connecting = 2131100643;
			public static int connecting_traverse = 2131101041;
			public static int connecting_traverse_station_number_at_least_three = 2131101061;
			public static int connection = 2131100553;
			public static int constant = 2131100029;
			public static int constant_no_residual_rms = 2131099733;
			public static int constant_parameter_incomplete = 2131100027;
			public static int contact_us = 2131100320;
			public static int continue_ = 2131100807;
			public static int controller_internet = 2131100632;
			public static int controller_modem = 2131100634;
			public static int coordinate = 2131100842;
			public static int coordinate_distance_error = 2131100939;
			public static int coordinate_from = 2131100197;
			public static int coordinate_not_in_selected_tectonic_plate = 2131099896;
			public static int coordinate_system = 2131100671;
			public static int coordinate_system_create_failed = 2131100035;
			public static int coordinate_system_create_success = 2131100036;
			public static int coordinate_system_delete_failed = 2131100038;
			public static int coordinate_system_name = 2131100043;
			public static int coordinate_system_not_support_rtx_transformation = 2131099762;
			public static int coordinate_system_transform_failed = 2131100039;
			public static int coordinate_system_update_failed = 2131100037;
			public static int coordinate_system_used_by_job_can_not_delete = 2131100044;
			public static int coordinate_system_used_by_job_modify = 2131100045;
			public static int coordinate_systems = 2131100672;
			public static int coordinates = 2131100843;
			public static int copyright0 = 2131100314;
			public static int copyright1 = 2131100315;
			public static int correction = 2131100785;
			public static int correction_age = 2131100492;
			public static int corrections = 2131100917;
			public static int cors = 2131099850;
			public static int counterclockwise = 2131101129;
			public static int covered_distance = 2131101115;
			public static int create = 2131100590;
			public static int create_alignment_failed = 2131101178;
			public static int create_alignment_success = 2131101176;
			public static int create_layer_failed = 2131100294;
			public static int create_license_file_failed = 2131100400;
			public static int create_no_datum_no_projection_coordinate_system_failed = 2131099698;
			public static int create_road_model_error = 2131100236;
			public static int create_time = 2131100844;
			public static int create_traverse_failed = 2131101031;
			public static int create_traverse_success = 2131101030;
			public static int cross_section = 2131101188;
			public static int cross_section_alignment = 2131100224;
			public static int cross_section_default_name = 2131101191;
			public static int cross_section_list = 2131101192;
			public static int cross_section_management = 2131101190;
			public static int cross_section_offset = 2131100273;
			public static int cross_section_pointname_pointcode_nee_template = 2131101199;
			public static int cross_section_pointname_pointcode_offset_elevation_template = 2131101200;
			public static int cross_section_settings = 2131100263;
			public static int cross_section_survey = 2131101189;
			public static int crs_name = 2131100113;
			public static int csv = 2131100099;
			public static int csv_uppercase = 2131100106;
			public static int cubic_parabola = 2131101156;
			public static int current_station = 2131100285;
			public static int current_value = 2131100662;
			public static int curvature = 2131100920;
			public static int curve_radius = 2131100229;
			public static int custom_coordinate_system = 2131100041;
			public static int custom_offset = 2131100277;
			public static int customize_template = 2131100194;
			public static int customized_geodetic_file_lost = 2131100049;
			public static int dat = 2131100100;
			public static int dat_uppercase = 2131100107;
			public static int data = 2131100597;
			public static int data_order = 2131101088;
			public static int data_receiving = 2131099906;
			public static int date_time = 2131101109;
			public static int datum = 2131099991;
			public static int datum_3_parameter_incomplete = 2131100007;
			public static int datum_7_parameter_incomplete = 2131100008;
			public static int datum_ab = 2131099993;
			public static int datum_grid = 2131100005;
			public static int datum_grid_parameter_incomplete = 2131100006;
			public static int datum_heightFileName = 2131100004;
			public static int datum_latFileName = 2131100002;
			public static int datum_lonFileName = 2131100003;
			public static int datum_rotation_x = 2131099998;
			public static int datum_rotation_y = 2131099999;
			public static int datum_rotation_z = 2131100000;
			public static int datum_scale = 2131100001;
			public static int datum_template = 2131099992;
			public static int datum_translation_x = 2131099995;
			public static int datum_translation_y = 2131099996;
			public static int datum_translation_z = 2131099997;
			public static int datum_type = 2131099994;
			public static int debug_mode_switch_off = 2131100319;
			public static int debug_mode_switch_on = 2131100318;
			public static int @decimal = 2131100576;
			public static int default_template = 2131100193;
			public static int define = 2131100801;
			public static int define_alignment = 2131101174;
			public static int define_arc = 2131101131;
			public static int define_arc_failed = 2131101132;
			public static int define_arc_success = 2131101133;
			public static int define_elements = 2131100258;
			public static int define_horizontal_alignment_first = 2131101170;
			public static int define_intersection_points = 2131100259;
			public static int define_line = 2131100057;
			public static int define_line_error = 2131100068;
			public static int define_line_error_interval = 2131100069;
			public static int define_line_failed = 2131100073;
			public static int define_line_success = 2131100072;
			public static int define_point = 2131100079;
			public static int define_point_failed = 2131100075;
			public static int define_point_list = 2131100071;
			public static int define_point_success = 2131100074;
			public static int define_transition = 2131101134;
			public static int define_transition_failed = 2131101135;
			public static int define_transition_success = 2131101136;
			public static int define_type = 2131100070;
			public static int degree_name = 2131100628;
			public static int delele_all_files_success = 2131099805;
			public static int delele_file_success = 2131099803;
			public static int delete = 2131100591;
			public static int delete_alignment_confirm = 2131101186;
			public static int delete_all = 2131100592;
			public static int delete_all_files_failed = 2131099806;
			public static int delete_all_or_not = 2131100595;
			public static int delete_all_points_in_job = 2131100594;
			public static int delete_arc_confirm = 2131101184;
			public static int delete_background_map_failed = 2131100416;
			public static int delete_background_map_success = 2131100415;
			public static int delete_cross_section_confirm = 2131101194;
			public static int delete_device_failed = 2131099865;
			public static int delete_file_failed = 2131099804;
			public static int delete_job_delete_survey_data = 2131099693;
			public static int delete_line_confirm = 2131101183;
			public static int delete_or_not = 2131100593;
			public static int delete_point_code_confirm = 2131099756;
			public static int delete_point_confirm = 2131101182;
			public static int delete_road_confirm = 2131101187;
			public static int delete_round = 2131101004;
			public static int delete_transition_confirm = 2131101185;
			public static int delete_traverse_confirm = 2131101054;
			public static int delete_traverse_point_confirm = 2131101055;
			public static int deleting = 2131100645;
			public static int delimiter = 2131100185;
			public static int delta_east = 2131100938;
			public static int delta_north = 2131100937;
			public static int denmark = 2131100718;
			public static int design_elevation = 2131100061;
			public static int device = 2131100562;
			public static int device_connected = 2131100569;
			public static int device_connected_not_delete = 2131099871;
			public static int device_disconnected = 2131100570;
			public static int device_disconnected_cannot_refresh_mount_point = 2131099879;
			public static int devices = 2131100563;
			public static int dgps = 2131100763;
			public static int diagram = 2131101205;
			public static int differential = 2131100762;
			public static int direct_reflex = 2131100884;
			public static int direct_reflex_advanced = 2131100886;
			public static int direct_reflex_high_power_laser = 2131100885;
			public static int direction = 2131100250;
			public static int disable = 2131100788;
			public static int disconnect = 2131100543;
			public static int disconnect_failed = 2131100552;
			public static int disconnect_reboot = 2131100545;
			public static int disconnect_shutdown = 2131100544;
			public static int disconnect_success = 2131100551;
			public static int disconnected = 2131100547;
			public static int disconnecting = 2131100644;
			public static int distance = 2131100572;
			public static int distance_azimuth_offset = 2131100661;
			public static int distance_closure_error = 2131101044;
			public static int distance_interval = 2131100226;
			public static int distance_offset = 2131100952;
			public static int distance_offset_between_rounds = 2131100975;
			public static int distance_offset_between_rounds_tolerance = 2131100980;
			public static int distance_offset_in_round = 2131100973;
			public static int distance_offset_in_rounds_tolerance = 2131100979;
			public static int distance_relative_closure_error = 2131101045;
			public static int distance_to_target_point = 2131099753;
			public static int distance_unit = 2131100573;
			public static int dms_name = 2131100629;
			public static int do_setting = 2131101204;
			public static int down = 2131100965;
			public static int down_up_offset = 2131100955;
			public static int download = 2131100846;
			public static int download_failed = 2131100826;
			public static int download_file_failed = 2131099802;
			public static int download_file_success = 2131099801;
			public static int download_geodetic_file = 2131100046;
			public static int download_success = 2131100825;
			public static int download_user_manual = 2131100317;
			public static int downloading = 2131100654;
			public static int drag_button_to_reorder_or_delete = 2131100199;
			public static int drag_button_to_the_list_to_delete = 2131100200;
			public static int driver_unlicensed = 2131100389;
			public static int duplicated_operation = 2131101098;
			public static int dxf = 2131100101;
			public static int dxf_map = 2131100420;
			public static int dxf_name = 2131100179;
			public static int dxf_name_existed = 2131100177;
			public static int dxf_number_limited_in_trial_version = 2131100452;
			public static int dxf_point = 2131100418;
			public static int dxf_properties = 2131100180;
			public static int dxf_uppercase = 2131100108;
			public static int dxf_version = 2131100198;
			public static int e_coordinate_system = 2131100690;
			public static int east = 2131100478;
			public static int east_offset = 2131100657;
			public static int east_positive_direction = 2131100724;
			public static int edit = 2131100816;
			public static int elapse_time = 2131099774;
			public static int element = 2131100251;
			public static int element_settings = 2131100245;
			public static int elements = 2131101159;
			public static int elements_number = 2131100412;
			public static int elevation = 2131100479;
			public static int elevation_mask = 2131100514;
			public static int elevation_offset = 2131100659;
			public static int ellipsoid = 2131099985;
			public static int ellipsoid_flattening = 2131099988;
			public static int ellipsoid_must_be_config = 2131099990;
			public static int ellipsoid_parameter_incomplete = 2131099989;
			public static int ellipsoid_semi_major = 2131099987;
			public static int ellipsoid_type = 2131099986;
			public static int enable = 2131100787;
			public static int enable_bluetooth = 2131101101;
			public static int enable_wifi = 2131101102;
			public static int encryption = 2131100831;
			public static int end = 2131100780;
			public static int end_and_save = 2131100781;
			public static int end_azimuth = 2131101142;
			public static int end_date = 2131099923;
			public static int end_define_point_in_line_failed = 2131100077;
			public static int end_define_point_in_line_success = 2131100076;
			public static int end_face = 2131100982;
			public static int end_point = 2131100539;
			public static int end_point_exists = 2131101169;
			public static int end_radius = 2131100248;
			public static int end_reference_azimuth = 2131101050;
			public static int end_reference_point = 2131101049;
			public static int end_round = 2131100983;
			public static int end_stakeout = 2131099811;
			public static int end_station = 2131100246;
			public static int end_traverse = 2131101037;
			public static int english = 2131100337;
			public static int enter_active = 2131100374;
			public static int enter_antenna_height = 2131099840;
			public static int enter_backsight_height = 2131100922;
			public static int enter_base_index = 2131099899;
			public static int enter_config_name = 2131099875;
			public static int enter_correction_parameters = 2131100924;
			public static int enter_end_station = 2131100280;
			public static int enter_foresight_height = 2131100923;
			public static int enter_instrument_height = 2131100921;
			public static int enter_ip_port = 2131099873;
			public static int enter_job_name = 2131099678;
			public static int enter_line_name = 2131100066;
			public static int enter_login = 2131100373;
			public static int enter_start_end_ref_azimuth = 2131101046;
			public static int enter_start_station = 2131100279;
			public static int enter_tolerance = 2131099813;
			public static int epoch = 2131099884;
			public static int epoches = 2131100619;
			public static int error_tpsdk_driver = 2131100391;
			public static int europe_middle_east_africa_address = 2131100328;
			public static int europe_middle_east_africa_division = 2131100325;
			public static int europe_middle_east_africa_phone = 2131100331;
			public static int exit = 2131100808;
			public static int expiration_date = 2131100407;
			public static int export = 2131100557;
			public static int export_coordinate_system = 2131100135;
			public static int export_coordinate_system_failed = 2131100117;
			public static int export_coordinate_system_success = 2131100116;
			public static int export_cross_section = 2131101198;
			public static int export_cross_section_data_invalid = 2131101203;
			public static int export_cross_section_failed = 2131101202;
			public static int export_cross_section_success = 2131101201;
			public static int export_customization = 2131100127;
			public static int export_jxl = 2131100136;
			public static int export_jxl_failed = 2131100138;
			public static int export_jxl_success = 2131100137;
			public static int export_manage = 2131100144;
			public static int export_point = 2131100134;
			public static int export_point_data_invalid = 2131100087;
			public static int export_point_failed = 2131100081;
			public static int export_point_success = 2131100082;
			public static int export_rxl = 2131100139;
			public static int export_rxl_failed = 2131100140;
			public static int export_rxl_success = 2131100141;
			public static int export_static_report = 2131100143;
			public static int export_static_survey_report_failed = 2131100119;
			public static int export_static_survey_report_success = 2131100118;
			public static int export_type = 2131100121;
			public static int exporting = 2131100648;
			public static int ext_radio_bits = 2131099952;
			public static int ext_radio_parity = 2131099953;
			public static int ext_radio_port = 2131099950;
			public static int ext_radio_rate = 2131099951;
			public static int ext_radio_stopbits = 2131099954;
			public static int external_ = 2131100641;
			public static int external_battery = 2131099827;
			public static int external_power = 2131099828;
			public static int external_radio = 2131100637;
			public static int f1 = 2131100992;
			public static int f1_all_f2_all = 2131100996;
			public static int f1_f2 = 2131100995;
			public static int f1_only = 2131100994;
			public static int f1f2_all = 2131100997;
			public static int f2 = 2131100993;
			public static int face = 2131100981;
			public static int face_error_cannot_end_face = 2131101002;
			public static int face_error_change_face = 2131101071;
			public static int face_order = 2131100985;
			public static int fahrenheit_name = 2131100899;
			public static int failed_points_line_count = 2131100189;
			public static int false_easting = 2131100730;
			public static int false_northing = 2131100731;
			public static int feet = 2131099650;
			public static int feet_name = 2131100623;
			public static int feet_us = 2131099651;
			public static int feet_us_name = 2131100624;
			public static int ferro_constant = 2131100745;
			public static int file_name = 2131100601;
			public static int file_name_existed = 2131100122;
			public static int file_name_part = 2131100602;
			public static int file_type = 2131100603;
			public static int filter_flag = 2131100298;
			public static int filter_instrument_name = 2131101086;
			public static int filter_library = 2131100299;
			public static int filter_solution_type = 2131100300;
			public static int firmware_expire_date = 2131099928;
			public static int firmware_warranty_date = 2131099929;
			public static int first_123_then_123 = 2131100998;
			public static int first_123_then_321 = 2131100999;
			public static int first_element_must_be_start_point = 2131101165;
			public static int first_intersection_point = 2131101161;
			public static int float_type = 2131100761;
			public static int folder = 2131100847;
			public static int foresight = 2131100910;
			public static int foresight_azimuth = 2131101080;
			public static int foresight_height = 2131100927;
			public static int foresight_of_end_point = 2131101029;
			public static int forward = 2131100834;
			public static int forward_error_correction = 2131099941;
			public static int forward_leftward = 2131099824;
			public static int forward_offset_to_target = 2131099819;
			public static int free_tryout = 2131100393;
			public static int french = 2131100339;
			public static int from_prism = 2131100969;
			public static int from_station = 2131100968;
			public static int ft_us = 2131100696;
			public static int galileo = 2131100510;
			public static int gauss_kruger = 2131100688;
			public static int general = 2131100775;
			public static int geofencing_only_used_in_china = 2131100430;
			public static int geoid = 2131100667;
			public static int geoid_type = 2131100668;
			public static int german = 2131100340;
			public static int get_active_job_failed = 2131099688;
			public static int get_files_failed = 2131100088;
			public static int get_job_info_failed = 2131099689;
			public static int get_point_pair_failed = 2131099737;
			public static int getting_properties = 2131100655;
			public static int glonass = 2131100509;
			public static int gon_name = 2131100897;
			public static int google_mercator = 2131100701;
			public static int gprs_password = 2131099933;
			public static int gprs_user = 2131099932;
			public static int gps = 2131100507;
			public static int greek = 2131101072;
			public static int green_high_power_laser = 2131100887;
			public static int grid_azimuth_out_of_range = 2131100213;
			public static int grid_direction = 2131100852;
			public static int grid_file = 2131100747;
			public static int grid_nee = 2131100677;
			public static int grid_projection = 2131100721;
			public static int grs1980 = 2131100686;
			public static int gsm_modem_not_available = 2131101095;
			public static int h_angle = 2131100859;
			public static int h_angle_offset = 2131100950;
			public static int h_distance = 2131100531;
			public static int h_precision = 2131100488;
			public static int ha = 2131100861;
			public static int ha_expected = 2131100862;
			public static int ha_not_equal_first_observation = 2131100963;
			public static int ha_offset = 2131100866;
			public static int ha_precision = 2131100872;
			public static int ha_std = 2131101008;
			public static int hd_error = 2131100935;
			public static int hd_rtk = 2131100765;
			public static int hectare = 2131099652;
			public static int hectare_name = 2131100627;
			public static int height = 2131100482;
			public static int height_rtx = 2131100485;
			public static int high = 2131099945;
			public static int hold_hd_ha_of_first_observation = 2131100961;
			public static int hold_hd_of_first_observation = 2131100959;
			public static int hold_sd_va_of_first_observation = 2131100960;
			public static int horizontal_adjustment = 2131100015;
			public static int horizontal_adjustment_ab = 2131100016;
			public static int horizontal_alignment = 2131100222;
			public static int horizontal_angle = 2131100856;
			public static int horizontal_angle_offset = 2131100863;
			public static int horizontal_angle_precision = 2131100869;
			public static int horizontal_precision = 2131100486;
			public static int horizontal_precision_tolerance = 2131100427;
			public static int horizontal_tolerance = 2131100579;
			public static int horizontal_tolerance_cm = 2131100578;
			public static int horizontal_vertical_adjustment = 2131100019;
			public static int hotine_oblique_mercator = 2131100709;
			public static int hungarianEOV = 2131100719;
			public static int iag_1975 = 2131100685;
			public static int import_ = 2131100802;
			public static int import_coordinate_system = 2131100130;
			public static int import_coordinate_system_failed = 2131100115;
			public static int import_coordinate_system_success = 2131100114;
			public static int import_customization = 2131100128;
			public static int import_dxf = 2131100178;
			public static int import_dxf_complete = 2131100175;
			public static int import_dxf_failed = 2131100176;
			public static int import_dxf_success = 2131100174;
			public static int import_jxl = 2131100131;
			public static int import_jxl_crs_failed = 2131100161;
			public static int import_jxl_failed = 2131100160;
			public static int import_jxl_success = 2131100159;
			public static int import_manage = 2131100133;
			public static int import_point = 2131100129;
			public static int import_point_complete = 2131100085;
			public static int import_point_data_invalid = 2131100086;
			public static int import_point_failed = 2131100083;
			public static int import_point_preview = 2131100192;
			public static int import_point_success = 2131100084;
			public static int import_result = 2131100201;
			public static int import_rxl = 2131100132;
			public static int import_rxl_failed = 2131100163;
			public static int import_rxl_failed_bad_file = 2131100166;
			public static int import_rxl_failed_not_found = 2131100164;
			public static int import_rxl_failed_parse_error = 2131100165;
			public static int import_rxl_failed_type_not_match = 2131100168;
			public static int import_rxl_failed_unsupport_mutil_transverse = 2131100172;
			public static int import_rxl_failed_unsupport_road_scale = 2131100167;
			public static int import_rxl_failed_unsupport_spiral = 2131100171;
			public static int import_rxl_failed_unsupport_superelevation = 2131100170;
			public static int import_rxl_failed_unsupport_widening = 2131100169;
			public static int import_rxl_success = 2131100162;
			public static int import_type = 2131100120;
			public static int importing = 2131100647;
			public static int inch_mercury_name = 2131100901;
			public static int inclined_plane = 2131100030;
			public static int inclined_plane_no_residual_rms = 2131099734;
			public static int inclined_plane_parameter_incomplete = 2131100028;
			public static int info = 2131100768;
			public static int init_failed = 2131100437;
			public static int init_tpsdk_driver = 2131100390;
			public static int initializable = 2131099889;
			public static int initializing = 2131099890;
			public static int input_code = 2131100377;
			public static int input_coordinate_system_name = 2131100042;
			public static int input_hint = 2131099663;
			public static int input_incompleted = 2131100434;
			public static int input_organization = 2131100395;
			public static int input_phone = 2131100376;
			public static int input_province = 2131100396;
			public static int input_string_exceed_length = 2131099664;
			public static int input_string_is_invalid = 2131099669;
			public static int input_username = 2131100394;
			public static int insert = 2131100830;
			public static int installed_memory = 2131099926;
			public static int instrument_height = 2131100925;
			public static int interior_angle = 2131101036;
			public static int internal_ = 2131100640;
			public static int internal_battery = 2131099826;
			public static int internal_gps = 2131100767;
			public static int internal_internet = 2131100631;
			public static int internal_modem = 2131100633;
			public static int internal_radio = 2131100636;
			public static int internal_radio_configuration = 2131099935;
			public static int intersection_point = 2131101160;
			public static int intersection_points = 2131101162;
			public static int intersection_points_settings = 2131101163;
			public static int interval = 2131100060;
			public static int interval_less_than_arc_length = 2131101138;
			public static int interval_less_than_transition_length = 2131101139;
			public static int invalid_parameters = 2131100827;
			public static int invalid_security_code = 2131100369;
			public static int invisible = 2131100841;
			public static int ip = 2131099657;
			public static int ip_is_invalid = 2131099668;
			public static int italian = 2131100341;
			public static int japanese = 2131100346;
			public static int job = 2131100555;
			public static int job_coordinate_system_changed = 2131099686;
			public static int job_create_failed = 2131099680;
			public static int job_create_failed_datum = 2131099681;
			public static int job_delete_data_failed = 2131099684;
			public static int job_delete_failed = 2131099683;
			public static int job_grid_coordinate_system_not_exist = 2131099685;
			public static int job_is_actived_continue = 2131099687;
			public static int job_list = 2131099695;
			public static int job_modify_failed = 2131099682;
			public static int job_name = 2131099677;
			public static int job_name_exists = 2131099679;
			public static int job_number_limited_in_trial_version = 2131100447;
			public static int job_point = 2131100417;
			public static int jxl = 2131100103;
			public static int jxl_uppercase = 2131100110;
			public static int known_azimuth = 2131100915;
			public static int known_point = 2131100914;
			public static int krassowsky_1940 = 2131100684;
			public static int krovak = 2131100704;
			public static int lambert_conic_conformal_1sp = 2131100706;
			public static int lambert_conic_conformal_2sp = 2131100707;
			public static int language = 2131100335;
			public static int laser = 2131100875;
			public static int laser_ab = 2131100878;
			public static int laser_set_failed = 2131100895;
			public static int laser_set_success = 2131100896;
			public static int last_element_must_be_end_point = 2131101166;
			public static int last_station = 2131101064;
			public static int last_station_can_only_checked_at_start_of_round = 2131101065;
			public static int latitude = 2131100481;
			public static int latitude_of_false_origin = 2131100727;
			public static int latitude_of_first_standard_parallel = 2131100732;
			public static int latitude_of_natural_origin = 2131100725;
			public static int latitude_of_pseudo_standard_parallel = 2131100734;
			public static int latitude_of_second_standard_parallel = 2131100733;
			public static int latitude_rtx = 2131100484;
			public static int layer_id = 2131100468;
			public static int left = 2131100966;
			public static int left_angle = 2131101034;
			public static int left_edge = 2131100275;
			public static int left_edge_point_count = 2131101196;
			public static int left_equal_to_right = 2131100282;
			public static int left_offset_to_alignment = 2131101151;
			public static int left_offset_to_arc = 2131101147;
			public static int left_offset_to_line = 2131099817;
			public static int left_offset_to_road = 2131101153;
			public static int left_offset_to_transition = 2131101149;
			public static int left_right_offset = 2131100953;
			public static int left_slope = 2131100267;
			public static int left_width = 2131100266;
			public static int leftward = 2131100832;
			public static int length = 2131100062;
			public static int lic_server_not_response = 2131100370;
			public static int lic_setup_failed = 2131100372;
			public static int lic_success = 2131100355;
			public static int lic_system_error = 2131100371;
			public static int license = 2131100350;
			public static int license_error_license_time_invaild = 2131100386;
			public static int license_error_not_found_product = 2131100384;
			public static int license_error_ok = 2131100381;
			public static int license_error_parse_xml_failed = 2131100382;
			public static int license_error_signature_not_correct = 2131100385;
			public static int license_error_sn_not_match = 2131100383;
			public static int license_expired = 2131100405;
			public static int license_expired_confirm = 2131101107;
			public static int license_expired_switch_to_trial_version = 2131100404;
			public static int license_information = 2131100408;
			public static int license_logout = 2131100379;
			public static int license_logout_message = 2131100380;
			public static int license_note = 2131100352;
			public static int license_version_date_confirm = 2131100403;
			public static int licese_error_verify_failed = 2131100387;
			public static int line = 2131100502;
			public static int line_azimuth = 2131100063;
			public static int line_end_point = 2131100059;
			public static int line_list = 2131100605;
			public static int line_name = 2131100053;
			public static int line_name_existed = 2131100433;
			public static int line_number_in_job_limited_in_trial_version = 2131100450;
			public static int line_offset = 2131100055;
			public static int line_offset_note = 2131100056;
			public static int line_point_number_more_than_two = 2131100078;
			public static int line_start_point = 2131100058;
			public static int line_start_station = 2131100064;
			public static int line_station = 2131100054;
			public static int lines = 2131100305;
			public static int link_type = 2131099845;
			public static int list = 2131100598;
			public static int listed_number = 2131100296;
			public static int load_more = 2131100290;
			public static int loading = 2131100642;
			public static int log_duration = 2131099766;
			public static int log_file = 2131099772;
			public static int log_interval = 2131099767;
			public static int log_ongoing_cannot_exit = 2131099795;
			public static int log_ongoing_cannot_stop = 2131099794;
			public static int log_point = 2131099775;
			public static int log_raw_data = 2131099764;
			public static int log_state = 2131099769;
			public static int logging = 2131099770;
			public static int logging_point_cannot_log_again = 2131099776;
			public static int login = 2131100353;
			public static int login_failed = 2131100360;
			public static int login_failed_already_use = 2131100368;
			public static int login_failed_invalid_uid = 2131100366;
			public static int login_failed_not_match = 2131100367;
			public static int login_out_of_max_device_number = 2131100359;
			public static int logout_failed = 2131100365;
			public static int longitude = 2131100480;
			public static int longitude_of_false_origin = 2131100728;
			public static int longitude_of_natural_origin = 2131100726;
			public static int longitude_rtx = 2131100483;
			public static int low = 2131099943;
			public static int manage = 2131100556;
			public static int map = 2131100822;
			public static int map_settings = 2131100823;
			public static int max_limitation = 2131100281;
			public static int measure = 2131100797;
			public static int measure_h_angle = 2131100956;
			public static int measure_h_angle_v_angle = 2131100958;
			public static int measure_method = 2131100611;
			public static int measure_rounds = 2131100947;
			public static int measure_rounds_completed = 2131101001;
			public static int measure_rounds_completed_not_save = 2131101016;
			public static int measure_rounds_not_completed = 2131101014;
			public static int measure_rounds_result = 2131100991;
			public static int measure_rounds_settings = 2131100990;
			public static int measure_to_empty = 2131099844;
			public static int measure_v_angle = 2131100957;
			public static int measuring = 2131101082;
			public static int medium = 2131099944;
			public static int mercator = 2131100698;
			public static int mercator_1sp = 2131100699;
			public static int mercator_2sp = 2131100700;
			public static int message = 2131100837;
			public static int meter = 2131099654;
			public static int meter_name = 2131100622;
			public static int method = 2131100666;
			public static int millibar_name = 2131100900;
			public static int millimeter_mercury_name = 2131100902;
			public static int minute = 2131100812;
			public static int miscellaneous = 2131101085;
			public static int modify = 2131100815;
			public static int modify_tolerance = 2131099745;
			public static int more = 2131100769;
			public static int more_ = 2131100770;
			public static int mount_point = 2131100581;
			public static int mu = 2131099655;
			public static int mu_name = 2131100626;
			public static int n_coordinate_system = 2131100692;
			public static int name = 2131099662;
			public static int name_exists_confirm = 2131099876;
			public static int name_is_invalid = 2131099667;
			public static int name_out_of_range = 2131099671;
			public static int nearest_station = 2131099816;
			public static int network_connection_loss = 2131100313;
			public static int network_exception = 2131100388;
			public static int network_or_service_not_available_or_config_error = 2131101096;
			public static int network_single_base = 2131099849;
			public static int new_ = 2131100796;
			public static int new_beijing = 2131100679;
			public static int new_job = 2131099694;
			public static int new_license = 2131101104;
			public static int new_station_setup = 2131101077;
			public static int new_traverse = 2131101026;
			public static int new_version_is_checked = 2131100308;
			public static int newzealand_map_grid = 2131100717;
			public static int next = 2131100783;
			public static int no = 2131100792;
			public static int no_actived_job = 2131099690;
			public static int no_adjust_orientation_exist = 2131100423;
			public static int no_bluetooth_device_selected = 2131099898;
			public static int no_csv_file = 2131100090;
			public static int no_dat_file = 2131100091;
			public static int no_datum_no_projection = 2131099697;
			public static int no_device_selected = 2131099872;
			public static int no_dxf_file = 2131100095;
			public static int no_failed_line = 2131100202;
			public static int no_file_selected = 2131100446;
			public static int no_jxl_file = 2131100093;
			public static int no_last_traverse = 2131101051;
			public static int no_more_point = 2131100291;
			public static int no_new_version = 2131100312;
			public static int no_position_receiving = 2131099751;
			public static int no_rxl_exists = 2131100142;
			public static int no_rxl_file = 2131100094;
			public static int no_scs_file = 2131100092;
			public static int no_static_survey_report_exists = 2131100123;
			public static int no_supported_link_type = 2131099864;
			public static int no_txt_file = 2131100089;
			public static int non_logging = 2131099771;
			public static int none = 2131100813;
			public static int north = 2131100477;
			public static int north_and_east = 2131100854;
			public static int north_azimuth = 2131100853;
			public static int north_east_elevation_or_latitude_longitude_height_is_mondatory = 2131100204;
			public static int north_east_up_offset = 2131100660;
			public static int north_offset = 2131100656;
			public static int north_positive_direction = 2131100723;
			public static int northward_eastward = 2131099823;
			public static int not_find_road_error = 2131100270;
			public static int not_find_transverse = 2131100271;
			public static int not_initializable = 2131099888;
			public static int not_listed_number = 2131100297;
			public static int ntrip = 2131100582;
			public static int number = 2131100828;
			public static int number_in_job_limited_in_trial_version = 2131101108;
			public static int number_of_channels = 2131099927;
			public static int number_of_rounds = 2131100987;
			public static int oblique_conformal_cylindrical = 2131100713;
			public static int oblique_mercator = 2131100710;
			public static int oblique_mercator_angle = 2131100711;
			public static int oblique_mercator_two_points = 2131100712;
			public static int oblique_stereographic = 2131100714;
			public static int observation_order = 2131100986;
			public static int occupation_time = 2131099773;
			public static int off = 2131099946;
			public static int offical_version = 2131100402;
			public static int offset = 2131101146;
			public static int offset_east = 2131100302;
			public static int offset_north = 2131100301;
			public static int offset_survey_param_incomplete = 2131099752;
			public static int offset_to_road = 2131100286;
			public static int offset_up = 2131100303;
			public static int ok = 2131099659;
			public static int omnistar = 2131100513;
			public static int on = 2131099947;
			public static int only_defined_point_coordinate_can_be_modified = 2131100080;
			public static int open = 2131100789;
			public static int open_a_job = 2131099692;
			public static int open_a_job_with_projection_coordinate_system = 2131099696;
			public static int open_a_traverse = 2131101207;
			public static int open_export_path = 2131100097;
			public static int open_file = 2131100112;
			public static int open_import_path = 2131100096;
			public static int open_last_station_setup = 2131101076;
			public static int open_last_traverse = 2131101027;
			public static int open_traverse = 2131101042;
			public static int open_traverse_station_number_at_least_one = 2131101060;
			public static int open_with = 2131099674;
			public static int operation = 2131100786;
			public static int option = 2131099924;
			public static int option_bornholm = 2131100754;
			public static int option_jutland = 2131100752;
			public static int option_north = 2131100750;
			public static int option_origin_at_center = 2131100749;
			public static int option_origin_at_equator = 2131100748;
			public static int option_south = 2131100751;
			public static int option_zeeland = 2131100753;
			public static int optional = 2131100799;
			public static int optional_brackets = 2131100800;
			public static int orientation = 2131100838;
			public static int origin_east = 2131100032;
			public static int origin_location = 2131100738;
			public static int origin_north = 2131100031;
			public static int original_orientation = 2131100409;
			public static int out_of_tolerance = 2131099812;
			public static int output_power = 2131099942;
			public static int param_3 = 2131099704;
			public static int param_7 = 2131099705;
			public static int param_measure_to = 2131100609;
			public static int parameter = 2131100537;
			public static int parity_even = 2131099975;
			public static int parity_mark = 2131099976;
			public static int parity_none = 2131099973;
			public static int parity_odd = 2131099974;
			public static int parity_space = 2131099977;
			public static int pascal_name = 2131101087;
			public static int password = 2131100794;
			public static int pdop = 2131100491;
			public static int pdop_tolerance = 2131100429;
			public static int phone_invaild = 2131100399;
			public static int pi_ls1 = 2131100254;
			public static int pi_ls2 = 2131100255;
			public static int pin = 2131099931;
			public static int plane_trans = 2131100014;
			public static int plane_trans_east_transform = 2131100023;
			public static int plane_trans_no_residual_rms = 2131099732;
			public static int plane_trans_north_transform = 2131100022;
			public static int plane_trans_origin_east = 2131100021;
			public static int plane_trans_origin_north = 2131100020;
			public static int plane_trans_parameter_incomplete = 2131100026;
			public static int plane_trans_rotation_angle = 2131100024;
			public static int plane_trans_scale = 2131100025;
			public static int please_enter = 2131099666;
			public static int point = 2131100501;
			public static int point_1_latitude = 2131100740;
			public static int point_1_longitude = 2131100741;
			public static int point_2_latitude = 2131100742;
			public static int point_2_longitude = 2131100743;
			public static int point_already_measured_remeasure = 2131101063;
			public static int point_code = 2131100464;
			public static int point_control_point = 2131100467;
			public static int point_coordinate_incompleted = 2131100432;
			public static int point_count = 2131101075;
			public static int point_delete_failed = 2131100292;
			public static int point_list = 2131100604;
			public static int point_name = 2131100463;
			public static int point_name_is_mondatory = 2131100203;
			public static int point_names_cannot_be_same = 2131101137;
			public static int point_not_calculate = 2131101111;
			public static int point_number_cannot_less_than_two = 2131100288;
			public static int point_number_in_job_limited_in_trial_version = 2131100449;
			public static int point_pair = 2131099729;
			public static int point_pair_close = 2131099731;
			public static int point_pair_list = 2131099730;
			public static int point_type = 2131100466;
			public static int pointname_code_ha_va_sd_hi_ht_sf_template = 2131101073;
			public static int pointname_code_llh_template = 2131100195;
			public static int pointname_code_nee_template = 2131100196;
			public static int points = 2131100304;
			public static int polar_stereographic = 2131100715;
			public static int pole = 2131100744;
			public static int polish = 2131100345;
			public static int polyconic = 2131100705;
			public static int polygon = 2131100503;
			public static int port = 2131099658;
			public static int port_1 = 2131099981;
			public static int port_2 = 2131099982;
			public static int port_3 = 2131099983;
			public static int port_a = 2131099984;
			public static int port_out_of_range = 2131099874;
			public static int portuguese_brazil = 2131100343;
			public static int position = 2131100821;
			public static int power = 2131100776;
			public static int ppm = 2131100918;
			public static int prerimeter_2d = 2131100526;
			public static int prerimeter_3d = 2131100527;
			public static int pressure = 2131100904;
			public static int preview = 2131100777;
			public static int preview_success_points = 2131100187;
			public static int previous = 2131100784;
			public static int prism = 2131100888;
			public static int prism_constant = 2131100883;
			public static int prism_id = 2131100889;
			public static int processor_architecture_not_support = 2131100829;
			public static int product_name = 2131099675;
			public static int product_name_no_space = 2131099676;
			public static int projection = 2131100009;
			public static int projection_ab = 2131100010;
			public static int projection_must_be_config = 2131100013;
			public static int projection_parameter_incomplete = 2131100012;
			public static int projection_type = 2131100011;
			public static int property = 2131099914;
			public static int property_antenna_serial_number = 2131099919;
			public static int property_firmware_version = 2131099917;
			public static int property_internal_antenna_id = 2131099920;
			public static int property_mode = 2131099918;
			public static int property_serial_number = 2131099916;
			public static int property_system_name = 2131099915;
			public static int protocol_index = 2131099937;
			public static int protocol_type = 2131099934;
			public static int pseudo_mercator = 2131100697;
			public static int pt_name = 2131100462;
			public static int pt_type = 2131100465;
			public static int pt_type_calculated = 2131100472;
			public static int pt_type_defined = 2131100471;
			public static int pt_type_imported = 2131100473;
			public static int pt_type_measured = 2131100469;
			public static int pt_type_staked_out = 2131100470;
			public static int quick_start = 2131099882;
			public static int qzss = 2131100511;
			public static int radian_name = 2131100630;
			public static int radio_channel_id = 2131099936;
			public static int radio_frequency = 2131100588;
			public static int radio_sensitivity = 2131099939;
			public static int radio_type = 2131100587;
			public static int radius = 2131100249;
			public static int rd_stereographic = 2131100716;
			public static int receiver = 2131100613;
			public static int receiver_ab = 2131100617;
			public static int receiver_disconnect_switch_data_source = 2131099869;
			public static int receiver_disconnected_connect_again = 2131099870;
			public static int receiver_files = 2131099800;
			public static int receiver_id = 2131099925;
			public static int receiver_memory_available = 2131099777;
			public static int receiver_not_connected = 2131101099;
			public static int receiver_not_support_static = 2131099779;
			public static int receiver_not_support_stop_and_go = 2131099780;
			public static int receiver_ready_switch_data_source = 2131099868;
			public static int receiving = 2131099907;
			public static int receiving_not = 2131099908;
			public static int rectified_coordinates = 2131100737;
			public static int ref_point = 2131100535;
			public static int reference_frame = 2131099880;
			public static int refraction = 2131100919;
			public static int refresh = 2131100771;
			public static int region_americas = 2131100321;
			public static int region_asia_pacific = 2131100323;
			public static int region_europe_middle_east_africa = 2131100322;
			public static int remeasure = 2131101053;
			public static int remeasure_backsight_if_any_change = 2131100944;
			public static int resection = 2131100916;
			public static int resection_point_number_cannot_larger_than_3 = 2131100940;
			public static int resection_point_number_must_be_2_or_3 = 2131100941;
			public static int residual = 2131100620;
			public static int residual_rms = 2131099728;
			public static int right = 2131100967;
			public static int right_angle = 2131101035;
			public static int right_edge = 2131100276;
			public static int right_edge_point_count = 2131101197;
			public static int right_offset_to_alignment = 2131101152;
			public static int right_offset_to_arc = 2131101148;
			public static int right_offset_to_line = 2131099818;
			public static int right_offset_to_road = 2131101154;
			public static int right_offset_to_transition = 2131101150;
			public static int right_slope = 2131100265;
			public static int right_width = 2131100264;
			public static int rightward = 2131100833;
			public static int rms = 2131100621;
			public static int road = 2131100218;
			public static int road_define = 2131100220;
			public static int road_define_input_error = 2131100230;
			public static int road_define_interval_out_of_range = 2131100234;
			public static int road_define_length_error = 2131100231;
			public static int road_define_not_input_interval = 2131100233;
			public static int road_define_not_input_name = 2131100232;
			public static int road_define_success = 2131100238;
			public static int road_define_vertical_station_error = 2131100235;
			public static int road_exit_info = 2131100284;
			public static int road_exit_warning = 2131100283;
			public static int road_list = 2131100606;
			public static int road_management = 2131100289;
			public static int road_map = 2131100287;
			public static int road_model = 2131100219;
			public static int road_name = 2131100225;
			public static int road_name_exists = 2131100173;
			public static int road_not_support_by_optical = 2131101074;
			public static int road_number_limited_in_trial_version = 2131100448;
			public static int road_stakeout = 2131100221;
			public static int round = 2131100984;
			public static int round_x_completed = 2131101000;
			public static int rounds_completed_not_save = 2131101017;
			public static int rounds_not_completed = 2131101015;
			public static int rounds_result = 2131101007;
			public static int rover = 2131100583;
			public static int rover_base_config = 2131101091;
			public static int rover_config = 2131099877;
			public static int rover_config_delete_failed = 2131099878;
			public static int rover_mode = 2131099910;
			public static int rtk_active = 2131100618;
			public static int rtk_bluetooth = 2131099848;
			public static int rtk_fixed = 2131100764;
			public static int rtk_net = 2131099847;
			public static int rtk_radio = 2131099846;
			public static int rtx = 2131100836;
			public static int rtx_initialization_state = 2131099887;
			public static int rtx_position_type = 2131099897;
			public static int rtx_quick_start_failed = 2131099886;
			public static int rtx_quick_start_not_supported = 2131099895;
			public static int rtx_quick_start_success = 2131099885;
			public static int rtx_satellite = 2131100638;
			public static int russian = 2131100344;
			public static int rxl = 2131100104;
			public static int rxl_uppercase = 2131100111;
			public static int s_coordinate_system = 2131100693;
			public static int satellite = 2131100506;
			public static int satellite_ab = 2131100615;
			public static int satellite_az = 2131100518;
			public static int satellite_disable_failed = 2131099838;
			public static int satellite_disable_success = 2131099837;
			public static int satellite_elev = 2131100519;
			public static int satellite_enable_failed = 2131099836;
			public static int satellite_enable_success = 2131099835;
			public static int satellite_no = 2131100516;
			public static int satellite_set_elevation_mask_failed = 2131099834;
			public static int satellite_set_elevation_mask_success = 2131099833;
			public static int satellite_set_track_failed = 2131099832;
			public static int satellite_set_track_success = 2131099831;
			public static int satellite_setting = 2131099839;
			public static int satellite_snr1 = 2131100520;
			public static int satellite_snr2 = 2131100521;
			public static int satellite_snr2c = 2131100522;
			public static int satellite_snr5 = 2131100523;
			public static int satellite_used = 2131100517;
			public static int satellites_tracked = 2131099829;
			public static int satellites_used = 2131099830;
			public static int save = 2131100600;
			public static int save_alignment_failed = 2131101179;
			public static int save_alignment_success = 2131101177;
			public static int save_failed = 2131100438;
			public static int save_line_failed = 2131099749;
			public static int save_line_success = 2131099748;
			public static int save_measure_rounds_points_success = 2131101019;
			public static int save_point_and_exit_measure_rounds = 2131101020;
			public static int save_point_and_exit_rounds = 2131101021;
			public static int save_point_and_exit_traverse = 2131101058;
			public static int save_point_failed = 2131099747;
			public static int save_point_success = 2131099746;
			public static int save_success = 2131100439;
			public static int sbas = 2131100512;
			public static int sbase_satellite = 2131100639;
			public static int scale_1_0 = 2131100850;
			public static int scale_factor = 2131101078;
			public static int scale_factor_at_natural_origin = 2131100729;
			public static int scan = 2131100818;
			public static int scanning = 2131100819;
			public static int scrambler = 2131099940;
			public static int scs = 2131100102;
			public static int scs_uppercase = 2131100109;
			public static int sd_offset = 2131100868;
			public static int sd_precision = 2131100874;
			public static int sd_std = 2131101010;
			public static int search = 2131100564;
			public static int searching = 2131100565;
			public static int second = 2131100811;
			public static int section = 2131100814;
			public static int select_a_job = 2131099691;
			public static int select_all = 2131100806;
			public static int select_job_with_grid_coordinate_system = 2131099724;
			public static int select_points = 2131100212;
			public static int selected_coordinate_sys_is_neh = 2131099903;
			public static int semicolon = 2131100184;
			public static int set_base_site_failed = 2131099902;
			public static int set_base_site_success = 2131099901;
			public static int set_end_point_and_end_point_foresight = 2131101056;
			public static int set_internal_radio_failed = 2131099949;
			public static int set_internal_radio_success = 2131099948;
			public static int set_start_point_and_start_point_backsight = 2131101057;
			public static int set_station_point = 2131100930;
			public static int setting = 2131100558;
			public static int setting_get_system_setting_failed = 2131100050;
			public static int setting_laser = 2131100894;
			public static int setting_save_system_setting_failed = 2131100051;
			public static int setting_system_setting_null = 2131100052;
			public static int setting_target = 2131100890;
			public static int setup_station_first = 2131100934;
			public static int setup_type = 2131100913;
			public static int shiftgrid = 2131100669;
			public static int shiftgrid_type = 2131100670;
			public static int show_map_failed = 2131101206;
			public static int single = 2131099851;
			public static int site_calibration = 2131099699;
			public static int site_calibration_result = 2131099703;
			public static int size = 2131100845;
			public static int sky_plot = 2131100515;
			public static int slant_measure_mark = 2131100760;
			public static int slop_distance = 2131100858;
			public static int slop_distance_offset = 2131100865;
			public static int slop_distance_precision = 2131100871;
			public static int slope = 2131100541;
			public static int slope_distance = 2131100540;
			public static int slope_east = 2131100034;
			public static int slope_elevation = 2131100228;
			public static int slope_north = 2131100033;
			public static int slope_station = 2131100227;
			public static int smax_geo = 2131100758;
			public static int software_is_expired = 2131100358;
			public static int solution_type = 2131100490;
			public static int source_point = 2131100530;
			public static int south_and_west = 2131100855;
			public static int south_azimuth = 2131100722;
			public static int south_cass_point_dat = 2131100152;
			public static int sp60 = 2131100757;
			public static int sp80 = 2131100755;
			public static int sp80_uhf = 2131100756;
			public static int spanish = 2131100342;
			public static int specify_epochs = 2131099750;
			public static int spso_survey_data_dxf = 2131100153;
			public static int square_meter = 2131099656;
			public static int square_meter_name = 2131100625;
			public static int stakeout = 2131100798;
			public static int stakeout_alignment = 2131101158;
			public static int stakeout_arc = 2131101144;
			public static int stakeout_guide_type = 2131099822;
			public static int stakeout_line = 2131099815;
			public static int stakeout_perspective = 2131100970;
			public static int stakeout_point = 2131099814;
			public static int stakeout_settings = 2131099821;
			public static int stakeout_station = 2131100272;
			public static int stakeout_success = 2131099810;
			public static int stakeout_to_east = 2131099808;
			public static int stakeout_to_north = 2131099807;
			public static int stakeout_to_up = 2131099809;
			public static int stakeout_transition = 2131101145;
			public static int stakeout_type = 2131100278;
			public static int stakout_failed_with_station_error = 2131100065;
			public static int standard_coordinate_system = 2131100040;
			public static int start = 2131100779;
			public static int start_azimuth = 2131100244;
			public static int start_date = 2131099922;
			public static int start_east = 2131100243;
			public static int start_log_failed = 2131099790;
			public static int start_log_success = 2131099789;
			public static int start_north = 2131100242;
			public static int start_point = 2131100538;
			public static int start_point_equals_to_end_point = 2131100067;
			public static int start_point_exists = 2131101168;
			public static int start_radius = 2131100247;
			public static int start_reference_azimuth = 2131101048;
			public static int start_reference_point = 2131101047;
			public static int start_rtk_failed = 2131100442;
			public static int start_rtk_success = 2131100443;
			public static int start_settings = 2131100240;
			public static int start_static_survey_failed = 2131099782;
			public static int start_static_survey_success = 2131099781;
			public static int start_station = 2131100241;
			public static int start_stop_and_go_survey_failed = 2131099786;
			public static int start_stop_and_go_survey_success = 2131099785;
			public static int start_time = 2131099768;
			public static int starting = 2131100649;
			public static int static_ = 2131100820;
			public static int static_running_confirm_start_stop_and_go = 2131099763;
			public static int static_survey = 2131099765;
			public static int static_survey_report = 2131100124;
			public static int station = 2131099673;
			public static int station_code = 2131100906;
			public static int station_coordinate_not_calculated = 2131100929;
			public static int station_east = 2131100908;
			public static int station_elevation = 2131100909;
			public static int station_name = 2131100905;
			public static int station_name_empty = 2131100928;
			public static int station_north = 2131100907;
			public static int station_number_limited_in_trial_version = 2131100451;
			public static int station_out_of_range = 2131099672;
			public static int station_point = 2131101195;
			public static int station_setup = 2131100912;
			public static int station_setup_failed = 2131100933;
			public static int station_setup_not_completed = 2131100945;
			public static int station_setup_success = 2131100932;
			public static int status = 2131100774;
			public static int stereographic_double = 2131100720;
			public static int stop = 2131100782;
			public static int stop_log_failed = 2131099792;
			public static int stop_log_failed_try_to_stop_stop_and_go_survey = 2131099793;
			public static int stop_log_success = 2131099791;
			public static int stop_rtk_failed = 2131100444;
			public static int stop_rtk_success = 2131100445;
			public static int stop_static_survey_failed = 2131099784;
			public static int stop_static_survey_success = 2131099783;
			public static int stop_stop_and_go_survey_failed = 2131099788;
			public static int stop_stop_and_go_survey_success = 2131099787;
			public static int stopbits_dive = 2131099980;
			public static int stopbits_one = 2131099978;
			public static int stopbits_two = 2131099979;
			public static int stoping = 2131100650;
			public static int straight_line = 2131101143;
			public static int stream = 2131099883;
			public static int subscriptions = 2131099921;
			public static int success_points_line_count = 2131100188;
			public static int success_tpsdk_driver = 2131100392;
			public static int survey = 2131100554;
			public static int survey_continuous = 2131101112;
			public static int survey_ctrl_point = 2131099758;
			public static int survey_measure_point_failed = 2131099744;
			public static int survey_measure_point_failed_control_point = 2131101093;
			public static int survey_mobile_coordinate_system_scs = 2131100149;
			public static int survey_mobile_point = 2131100145;
			public static int survey_mobile_point_csv = 2131100147;
			public static int survey_mobile_point_txt = 2131100146;
			public static int survey_mobile_static_report_txt = 2131100148;
			public static int survey_offset = 2131099759;
			public static int survey_point = 2131099757;
			public static int survey_settings = 2131100989;
			public static int survey_static = 2131099760;
			public static int survey_stop_and_go = 2131099761;
			public static int switch_language_failed = 2131100348;
			public static int switch_to_gnss = 2131100849;
			public static int switch_to_optical = 2131100848;
			public static int tab = 2131100183;
			public static int target = 2131100876;
			public static int target_ab = 2131100879;
			public static int target_height = 2131100882;
			public static int target_point = 2131100536;
			public static int target_set_failed = 2131100892;
			public static int target_set_success = 2131100893;
			public static int target_type = 2131100891;
			public static int tbc_survey_data_dxf = 2131100154;
			public static int tectonic_plate = 2131099881;
			public static int temperature = 2131100903;
			public static int template = 2131100817;
			public static int three_degree = 2131100687;
			public static int time = 2131101113;
			public static int time_ascending = 2131101089;
			public static int time_descending = 2131101090;
			public static int time_interval = 2131101114;
			public static int to_the_left = 2131101209;
			public static int to_the_right = 2131101208;
			public static int tolerance = 2131100577;
			public static int tools = 2131100663;
			public static int topo_point_survey = 2131100946;
			public static int topographic_survey = 2131099755;
			public static int total_number = 2131100295;
			public static int total_station = 2131100877;
			public static int total_station_ab = 2131100880;
			public static int transition = 2131100252;
			public static int transition_list = 2131101141;
			public static int transitions = 2131101122;
			public static int transverse_mercator = 2131100702;
			public static int traverse = 2131101022;
			public static int traverse_list = 2131101024;
			public static int traverse_name = 2131101025;
			public static int traverse_point_existed_update_confirm = 2131101059;
			public static int traverse_points = 2131101052;
			public static int traverse_result = 2131101038;
			public static int traverse_settings = 2131101032;
			public static int traverse_survey = 2131100948;
			public static int traverse_type = 2131101039;
			public static int traverses = 2131101023;
			public static int trial_period = 2131100398;
			public static int trial_version = 2131100401;
			public static int brimeto_jxl = 2131100150;
			public static int brimeto_road_design_rxl = 2131100151;
			public static int tryout = 2131100397;
			public static int tryout_already_try = 2131100364;
			public static int tryout_invaild_info = 2131100363;
			public static int turkish = 2131100347;
			public static int turn_angle_type = 2131101033;
			public static int turned_angle = 2131100534;
			public static int two_c = 2131100971;
			public static int two_c_discrepancy = 2131100972;
			public static int two_c_discrepancy_tolerance = 2131100977;
			public static int two_c_tolerance = 2131100976;
			public static int txt = 2131100098;
			public static int txt_uppercase = 2131100105;
			public static int type = 2131100772;
			public static int uid_text = 2131100351;
			public static int unit = 2131100571;
			public static int unknow_mode = 2131099911;
			public static int unknown = 2131100803;
			public static int unused = 2131100805;
			public static int up = 2131100964;
			public static int up_offset = 2131100658;
			public static int update = 2131100307;
			public static int update_connection_type_failed = 2131099866;
			public static int update_dxf_properties_failed = 2131100425;
			public static int update_failed = 2131100440;
			public static int update_layer_failed = 2131100293;
			public static int update_success = 2131100441;
			public static int updating = 2131100652;
			public static int use_coordinate_system_name_by_default = 2131100126;
			public static int use_dxf_file_me_by_default = 2131100158;
			public static int use_file_name_by_default = 2131100125;
			public static int use_opened_job_name_by_default = 2131100156;
			public static int use_road_name_in_the_file_by_default = 2131100157;
			public static int use_trial_version = 2131101105;
			public static int use_trial_version_confirm = 2131101106;
			public static int used = 2131100804;
			public static int user = 2131100793;
			public static int user_manual = 2131100316;
			public static int username_password_error = 2131101097;
			public static int utm = 2131100694;
			public static int uuid_phone_code_error = 2131100378;
			public static int v_angle = 2131100860;
			public static int v_angle_offset = 2131100951;
			public static int v_distance = 2131100532;
			public static int v_precision = 2131100489;
			public static int va_not_equal_first_observation = 2131100962;
			public static int va_offset = 2131100867;
			public static int va_precision = 2131100873;
			public static int va_std = 2131101009;
			public static int value_out_of_range = 2131099670;
			public static int value_range = 2131101171;
			public static int vd_error = 2131100936;
			public static int version_update = 2131100306;
			public static int vertical_adjustment = 2131100017;
			public static int vertical_adjustment_ab = 2131100018;
			public static int vertical_alignment = 2131100223;
			public static int vertical_alignment_at_least_three_elements = 2131101167;
			public static int vertical_angle = 2131100857;
			public static int vertical_angle_offset = 2131100864;
			public static int vertical_angle_precision = 2131100870;
			public static int vertical_parameters_setting = 2131100239;
			public static int vertical_precision = 2131100487;
			public static int vertical_precision_tolerance = 2131100428;
			public static int vertical_tolerance = 2131100580;
			public static int view = 2131100810;
			public static int view_element = 2131100260;
			public static int view_pi = 2131100261;
			public static int view_residual_rms = 2131099727;
			public static int view_result = 2131101018;
			public static int visibility = 2131100839;
			public static int visible = 2131100840;
			public static int w_coordinate_system = 2131100691;
			public static int wait_calc_pile = 2131100269;
			public static int warning = 2131099661;
			public static int website = 2131100333;
			public static int website_spectra_precision = 2131100334;
			public static int wgs84_llh = 2131100675;
			public static int wgs84_xyz = 2131100676;
			public static int wgs_72 = 2131100683;
			public static int wgs_84 = 2131100682;
			public static int width = 2131100268;
			public static int wifi = 2131100567;
			public static int wrong_static_log_session = 2131101100;
			public static int x = 2131100474;
			public static int xian_80 = 2131100680;
			public static int y = 2131100475;
			public static int yes = 2131100791;
			public static int z = 2131100476;
			public static int zone = 2131100673;
			public static int zone_ = 2131100674;
			
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f0a002f
			public static int ActionBarDivider = 2131361839;
			
			// aapt resource value: 0x7f0a0037
			public static int Animations_FromBottomLeft_ToTopRight = 2131361847;
			
			// aapt resource value: 0x7f0a0039
			public static int Animations_FromBottomRight_ToTopLeft = 2131361849;
			
			// aapt resource value: 0x7f0a003a
			public static int Animations_FromTopLeft_ToBottomRight = 2131361850;
			
			// aapt resource value: 0x7f0a0038
			public static int Animations_FromTopRight_ToBottomLeft = 2131361848;
			
			// aapt resource value: 0x7f0a0021
			public static int AutoCompleteTextView = 2131361825;
			
			// aapt resource value: 0x7f0a0004
			public static int Button = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public static int ButtonDialog = 2131361797;
			
			// aapt resource value: 0x7f0a0008
			public static int ButtonInTable = 2131361800;
			
			// aapt resource value: 0x7f0a0006
			public static int ButtonMargin = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public static int ButtonMarginLeft = 2131361799;
			
			// aapt resource value: 0x7f0a0029
			public static int CheckBox = 2131361833;
			
			// aapt resource value: 0x7f0a0032
			public static int DividerHorizontal = 2131361842;
			
			// aapt resource value: 0x7f0a0033
			public static int DividerVertical = 2131361843;
			
			// aapt resource value: 0x7f0a0018
			public static int EditText = 2131361816;
			
			// aapt resource value: 0x7f0a001e
			public static int EditTextDecimal = 2131361822;
			
			// aapt resource value: 0x7f0a0019
			public static int EditTextLicense = 2131361817;
			
			// aapt resource value: 0x7f0a001c
			public static int EditTextNoHint = 2131361820;
			
			// aapt resource value: 0x7f0a001d
			public static int EditTextNum = 2131361821;
			
			// aapt resource value: 0x7f0a001b
			public static int EditTextProjection = 2131361819;
			
			// aapt resource value: 0x7f0a001f
			public static int EditTextSignedDecimal = 2131361823;
			
			// aapt resource value: 0x7f0a001a
			public static int EditTextUID = 2131361818;
			
			// aapt resource value: 0x7f0a0035
			public static int GridLayoutBorder = 2131361845;
			
			// aapt resource value: 0x7f0a0034
			public static int GridLayoutButton = 2131361844;
			
			// aapt resource value: 0x7f0a002a
			public static int ImageView = 2131361834;
			
			// aapt resource value: 0x7f0a0001
			public static int LayoutHorizontalFill = 2131361793;
			
			// aapt resource value: 0x7f0a003c
			public static int LayoutMainHorizontalBackground = 2131361852;
			
			// aapt resource value: 0x7f0a003b
			public static int LayoutMainVerticalBackground = 2131361851;
			
			// aapt resource value: 0x7f0a0000
			public static int LayoutVerticalFill = 2131361792;
			
			// aapt resource value: 0x7f0a0003
			public static int LayoutWhiteHorizontalBackground = 2131361795;
			
			// aapt resource value: 0x7f0a0002
			public static int LayoutWhiteVerticalBackground = 2131361794;
			
			// aapt resource value: 0x7f0a002b
			public static int ListViewItem = 2131361835;
			
			// aapt resource value: 0x7f0a002c
			public static int ListViewTable = 2131361836;
			
			// aapt resource value: 0x7f0a002d
			public static int ListViewTableColumnDivider = 2131361837;
			
			// aapt resource value: 0x7f0a002e
			public static int ListViewTableRowDivider = 2131361838;
			
			// aapt resource value: 0x7f0a0023
			public static int Row = 2131361827;
			
			// aapt resource value: 0x7f0a0025
			public static int RowGroup = 2131361829;
			
			// aapt resource value: 0x7f0a0024
			public static int RowGroupNoMargin = 2131361828;
			
			// aapt resource value: 0x7f0a0026
			public static int RowMarginTopBottom = 2131361830;
			
			// aapt resource value: 0x7f0a0022
			public static int RowNoMargin = 2131361826;
			
			// aapt resource value: 0x7f0a0027
			public static int RowPressed = 2131361831;
			
			// aapt resource value: 0x7f0a0020
			public static int Spinner = 2131361824;
			
			// aapt resource value: 0x7f0a0036
			public static int Status = 2131361846;
			
			// aapt resource value: 0x7f0a0030
			public static int Table = 2131361840;
			
			// aapt resource value: 0x7f0a0009
			public static int TextView = 2131361801;
			
			// aapt resource value: 0x7f0a0014
			public static int TextViewActionBar = 2131361812;
			
			// aapt resource value: 0x7f0a000c
			public static int TextViewActionStatus = 2131361804;
			
			// aapt resource value: 0x7f0a0013
			public static int TextViewGravityRight = 2131361811;
			
			// aapt resource value: 0x7f0a000d
			public static int TextViewGrid = 2131361805;
			
			// aapt resource value: 0x7f0a0015
			public static int TextViewGroup = 2131361813;
			
			// aapt resource value: 0x7f0a000b
			public static int TextViewInAnotherView = 2131361803;
			
			// aapt resource value: 0x7f0a000f
			public static int TextViewMarginLeft = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public static int TextViewMarginLeftSmallTextSize = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public static int TextViewMarginRight = 2131361809;
			
			// aapt resource value: 0x7f0a000e
			public static int TextViewPaddingTopBottom = 2131361806;
			
			// aapt resource value: 0x7f0a000a
			public static int TextViewProjection = 2131361802;
			
			// aapt resource value: 0x7f0a0016
			public static int TextViewRowGroup = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public static int TextViewSlideViewPager = 2131361815;
			
			// aapt resource value: 0x7f0a0012
			public static int TextViewTable = 2131361810;
			
			// aapt resource value: 0x7f0a0031
			public static int ToggleButton = 2131361841;
			
			// aapt resource value: 0x7f0a0028
			public static int ViewPager = 2131361832;

			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			// aapt resource value: { 0x7F010000,0x7F010001 }
			public static int[] Range = new int[] {
					2130771968,
					2130771969};
			
			// aapt resource value: 1
			public static int Range_max = 1;
			
			// aapt resource value: 0
			public static int Range_min = 0;
			
			// aapt resource value: { 0x7F010002,0x7F010003,0x7F010004,0x7F010005,0x7F010006 }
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
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591

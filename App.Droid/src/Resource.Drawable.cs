#pragma warning disable 1591

namespace App.Droid {
	
	
	public partial class Resource {
		
		public partial class Drawable
		{
			/// <summary>
			/// Each drawable id is one more than the one before it. The first is 2130837504 and the
			/// last is 2130837873, so there are 2130837873 − 2130837504 + 1 = 370 entries. Adding
			/// or removing a drawable shifts every id after it.
			/// </summary>
			public const int action_bar_back_layer_list = 2130837504;
			
			public const int animation_map_measure = 2130837505;
			
			/// <summary>
			/// The constants are ordered by name. A new entry belongs at its name's place in that
			/// order, and every later id moves up by one.
			/// </summary>
			public const int color_beidou_gradient = 2130837506;
			
			public const int color_glileo_gradient = 2130837507;
			
			public const int color_glonass_gradient = 2130837508;
			
			public const int color_gps_gradient = 2130837509;
			
			public const int color_qzss_gradient = 2130837510;
			
			public const int color_sbas_gradient = 2130837511;
			
			public const int custom_action_status = 2130837512;
			
			public const int custom_action_view = 2130837513;
			
			public const int custom_button = 2130837514;
			
			public const int custom_button_back_no_margin = 2130837515;
			
			public const int custom_button_back_no_margin_green = 2130837516;
			
			public const int custom_button_back_no_margin_pressed = 2130837517;
			
			public const int custom_button_back_no_margin_pressed_green = 2130837518;
			
			public const int custom_button_back_no_margin_pressed_red = 2130837519;
			
			public const int custom_button_back_no_margin_red = 2130837520;
			
			public const int custom_button_camera = 2130837521;
			
			public const int custom_button_camera_calibrate = 2130837522;
			
			public const int custom_button_camera_calibrate_active = 2130837523;
			
			public const int custom_button_camera_calibrate_default = 2130837524;
			
			public const int custom_button_camera_calibrate_pressed = 2130837525;
			
			public const int custom_button_camera_pressed = 2130837526;
			
			public const int custom_button_camera_red = 2130837527;
			
			public const int custom_button_collapse = 2130837528;
			
			public const int custom_button_collapse_pressed = 2130837529;
			
			public const int custom_button_delete = 2130837530;
			
			public const int custom_button_delete_pressed = 2130837531;
			
			public const int custom_button_down_list = 2130837532;
			
			public const int custom_button_down_list_pressed = 2130837533;
			
			public const int custom_button_edit = 2130837534;
			
			public const int custom_button_edit_pressed = 2130837535;
			
			public const int custom_button_expand = 2130837536;
			
			public const int custom_button_expand_pressed = 2130837537;
			
			public const int custom_button_format = 2130837538;
			
			public const int custom_button_format_pressed = 2130837539;
			
			public const int custom_button_go = 2130837540;
			
			public const int custom_button_go_no_margin = 2130837541;
			
			public const int custom_button_go_no_margin_green = 2130837542;
			
			public const int custom_button_go_no_margin_pressed = 2130837543;
			
			public const int custom_button_go_no_margin_pressed_green = 2130837544;
			
			public const int custom_button_go_no_margin_pressed_red = 2130837545;
			
			public const int custom_button_go_no_margin_red = 2130837546;
			
			public const int custom_button_go_pressed = 2130837547;
			
			public const int custom_button_input = 2130837548;
			
			public const int custom_button_input_pressed = 2130837549;
			
			public const int custom_button_left = 2130837550;
			
			public const int custom_button_left_pressed = 2130837551;
			
			public const int custom_button_list = 2130837552;
			
			public const int custom_button_list_pressed = 2130837553;
			
			public const int custom_button_map_extends = 2130837554;
			
			public const int custom_button_map_extends_default = 2130837555;
			
			public const int custom_button_map_extends_pressed = 2130837556;
			
			public const int custom_button_map_layer = 2130837557;
			
			public const int custom_button_map_layer_default = 2130837558;
			
			public const int custom_button_map_layer_pressed = 2130837559;
			
			public const int custom_button_map_line_center_point = 2130837560;
			
			public const int custom_button_map_line_center_point_activated = 2130837561;
			
			public const int custom_button_map_line_center_point_default = 2130837562;
			
			public const int custom_button_map_line_center_point_pressed = 2130837563;
			
			public const int custom_button_map_line_cross_point = 2130837564;
			
			public const int custom_button_map_line_cross_point_activated = 2130837565;
			
			public const int custom_button_map_line_cross_point_default = 2130837566;
			
			public const int custom_button_map_line_cross_point_pressed = 2130837567;
			
			public const int custom_button_map_line_end_point = 2130837568;
			
			public const int custom_button_map_line_end_point_activated = 2130837569;
			
			public const int custom_button_map_line_end_point_default = 2130837570;
			
			public const int custom_button_map_line_end_point_pressed = 2130837571;
			
			public const int custom_button_map_line_intersection_point = 2130837572;
			
			public const int custom_button_map_line_intersection_point_activated = 2130837573;
			
			public const int custom_button_map_line_intersection_point_default = 2130837574;
			
			public const int custom_button_map_line_intersection_point_pressed = 2130837575;
			
			public const int custom_button_map_line_middle_point = 2130837576;
			
			public const int custom_button_map_line_middle_point_activated = 2130837577;
			
			public const int custom_button_map_line_middle_point_default = 2130837578;
			
			public const int custom_button_map_line_middle_point_pressed = 2130837579;
			
			public const int custom_button_map_line_nearest_point = 2130837580;
			
			public const int custom_button_map_line_nearest_point_activated = 2130837581;
			
			public const int custom_button_map_line_nearest_point_default = 2130837582;
			
			public const int custom_button_map_line_nearest_point_pressed = 2130837583;
			
			public const int custom_button_map_line_remove_point = 2130837584;
			
			public const int custom_button_map_line_remove_point_default = 2130837585;
			
			public const int custom_button_map_line_remove_point_pressed = 2130837586;
			
			public const int custom_button_map_location = 2130837587;
			
			public const int custom_button_map_location_default = 2130837588;
			
			public const int custom_button_map_location_pressed = 2130837589;
			
			public const int custom_button_map_measure = 2130837590;
			
			public const int custom_button_map_measure_default = 2130837591;
			
			public const int custom_button_map_measure_ext = 2130837592;
			
			public const int custom_button_map_measure_pressed = 2130837593;
			
			public const int custom_button_map_measure_working = 2130837594;
			
			public const int custom_button_map_my_location = 2130837595;
			
			public const int custom_button_map_my_location_default = 2130837596;
			
			public const int custom_button_map_my_location_pressed = 2130837597;
			
			public const int custom_button_map_point = 2130837598;
			
			public const int custom_button_map_point_default = 2130837599;
			
			public const int custom_button_map_point_pressed = 2130837600;
			
			public const int custom_button_map_select_point = 2130837601;
			
			public const int custom_button_map_select_point_activated = 2130837602;
			
			public const int custom_button_map_select_point_default = 2130837603;
			
			public const int custom_button_map_select_point_pressed = 2130837604;
			
			public const int custom_button_map_survey_config = 2130837605;
			
			public const int custom_button_map_survey_config_default = 2130837606;
			
			public const int custom_button_map_survey_config_pressed = 2130837607;
			
			public const int custom_button_measure = 2130837608;
			
			public const int custom_button_measure_pressed = 2130837609;
			
			public const int custom_button_more_horizontal = 2130837610;
			
			public const int custom_button_more_horizontal_pressed = 2130837611;
			
			public const int custom_button_near_me = 2130837612;
			
			public const int custom_button_near_me_pressed = 2130837613;
			
			public const int custom_button_new = 2130837614;
			
			public const int custom_button_new_pressed = 2130837615;
			
			public const int custom_button_open = 2130837616;
			
			public const int custom_button_open_pressed = 2130837617;
			
			public const int custom_button_refresh = 2130837618;
			
			public const int custom_button_refresh_pressed = 2130837619;
			
			public const int custom_button_right = 2130837620;
			
			public const int custom_button_right_pressed = 2130837621;
			
			public const int custom_button_transparent = 2130837622;
			
			public const int custom_button_upload = 2130837623;
			
			public const int custom_button_upload_pressed = 2130837624;
			
			public const int custom_checkbox = 2130837625;
			
			public const int custom_checkbox_no_margin = 2130837626;
			
			public const int custom_content_background = 2130837627;
			
			public const int custom_dialog = 2130837628;
			
			public const int custom_general_item = 2130837629;
			
			public const int custom_gridlayout_button = 2130837630;
			
			public const int custom_gridlayout_button_border = 2130837631;
			
			public const int custom_gridlayout_button_border_dash = 2130837632;
			
			public const int custom_layout_item = 2130837633;
			
			public const int custom_layout_item_transparent = 2130837634;
			
			public const int custom_listview_item = 2130837635;
			
			public const int custom_main_grid = 2130837636;
			
			public const int custom_main_list = 2130837637;
			
			public const int custom_map_button = 2130837638;
			
			public const int custom_popup_window_item = 2130837639;
			
			public const int custom_row = 2130837640;
			
			public const int custom_row_group = 2130837641;
			
			public const int custom_slide_view_pager_title = 2130837642;
			
			public const int custom_spinner_background = 2130837643;
			
			public const int custom_spinner_background_pressed = 2130837644;
			
			public const int custom_text_field_background = 2130837645;
			
			public const int custom_text_field_background_nothing = 2130837646;
			
			public const int custom_text_field_background_pressed = 2130837647;
			
			public const int custom_toggle = 2130837648;
			
			public const int custom_toggle_button = 2130837649;
			
			public const int custom_view_pager_detail = 2130837650;
			
			public const int ic_action_about = 2130837651;
			
			public const int ic_action_accept = 2130837652;
			
			public const int ic_action_atom = 2130837653;
			
			public const int ic_action_back = 2130837654;
			
			public const int ic_action_classify = 2130837655;
			
			public const int ic_action_cross_section_survey = 2130837656;
			
			public const int ic_action_cross_section_survey_optical = 2130837657;
			
			public const int ic_action_delete = 2130837658;
			
			public const int ic_action_edit = 2130837659;
			
			public const int ic_action_export = 2130837660;
			
			public const int ic_action_file = 2130837661;
			
			public const int ic_action_filter = 2130837662;
			
			public const int ic_action_folder = 2130837663;
			
			public const int ic_action_forward = 2130837664;
			
			public const int ic_action_import = 2130837665;
			
			public const int ic_action_map = 2130837666;
			
			public const int ic_action_new = 2130837667;
			
			public const int ic_action_overflow = 2130837668;
			
			public const int ic_action_power = 2130837669;
			
			public const int ic_action_preview = 2130837670;
			
			public const int ic_action_search = 2130837671;
			
			public const int ic_action_setting = 2130837672;
			
			public const int ic_action_status_antenna = 2130837673;
			
			public const int ic_action_status_battery_0 = 2130837674;
			
			public const int ic_action_status_battery_100 = 2130837675;
			
			public const int ic_action_status_battery_25 = 2130837676;
			
			public const int ic_action_status_battery_50 = 2130837677;
			
			public const int ic_action_status_battery_75 = 2130837678;
			
			public const int ic_action_status_battery_unknown = 2130837679;
			
			public const int ic_action_status_divider = 2130837680;
			
			public const int ic_action_status_handheld_connected = 2130837681;
			
			public const int ic_action_status_handheld_disconnected = 2130837682;
			
			public const int ic_action_status_laser_off = 2130837683;
			
			public const int ic_action_status_laser_on = 2130837684;
			
			public const int ic_action_status_receiver_connected = 2130837685;
			
			public const int ic_action_status_receiver_disconnected = 2130837686;
			
			public const int ic_action_status_satellite = 2130837687;
			
			public const int ic_action_status_target = 2130837688;
			
			public const int ic_action_status_total_station_connected = 2130837689;
			
			public const int ic_action_status_total_station_disconnected = 2130837690;
			
			public const int ic_action_switch_handheld = 2130837691;
			
			public const int ic_action_switch_receiver = 2130837692;
			
			public const int ic_action_switch_total_station = 2130837693;
			
			public const int ic_application = 2130837694;
			
			public const int ic_background_map = 2130837695;
			
			public const int ic_cogo = 2130837696;
			
			public const int ic_corporation_logo = 2130837697;
			
			public const int ic_define = 2130837698;
			
			public const int ic_export = 2130837699;
			
			public const int ic_export_coordinate_system = 2130837700;
			
			public const int ic_export_point = 2130837701;
			
			public const int ic_export_static_report = 2130837702;
			
			public const int ic_gnss_stakeout_alignment = 2130837703;
			
			public const int ic_gnss_stakeout_line = 2130837704;
			
			public const int ic_gnss_stakeout_point = 2130837705;
			
			public const int ic_gnss_survey_continuous = 2130837706;
			
			public const int ic_gnss_survey_control_point = 2130837707;
			
			public const int ic_gnss_survey_offset = 2130837708;
			
			public const int ic_gnss_survey_point = 2130837709;
			
			public const int ic_gnss_survey_static = 2130837710;
			
			public const int ic_gnss_survey_stop_and_go = 2130837711;
			
			public const int ic_import = 2130837712;
			
			public const int ic_import_coordinate_system = 2130837713;
			
			public const int ic_import_point = 2130837714;
			
			public const int ic_launcher = 2130837715;
			
			public const int ic_main_about = 2130837716;
			
			public const int ic_main_add = 2130837717;
			
			public const int ic_main_base = 2130837718;
			
			public const int ic_main_calculation = 2130837719;
			
			public const int ic_main_cogo = 2130837720;
			
			public const int ic_main_define = 2130837721;
			
			public const int ic_main_export = 2130837722;
			
			public const int ic_main_import = 2130837723;
			
			public const int ic_main_job = 2130837724;
			
			public const int ic_main_management = 2130837725;
			
			public const int ic_main_road_define = 2130837726;
			
			public const int ic_main_road_stakeout = 2130837727;
			
			public const int ic_main_setting = 2130837728;
			
			public const int ic_main_stakeout = 2130837729;
			
			public const int ic_main_survey = 2130837730;
			
			public const int ic_main_survey_optical = 2130837731;
			
			public const int ic_main_tools = 2130837732;
			
			public const int ic_manage_coordinate_system = 2130837733;
			
			public const int ic_manage_data = 2130837734;
			
			public const int ic_manage_device = 2130837735;
			
			public const int ic_manage_job = 2130837736;
			
			public const int ic_manage_rover_config = 2130837737;
			
			public const int ic_optical_measure_rounds = 2130837738;
			
			public const int ic_optical_offset_survey = 2130837739;
			
			public const int ic_optical_stakeout_alignment = 2130837740;
			
			public const int ic_optical_stakeout_line = 2130837741;
			
			public const int ic_optical_stakeout_point = 2130837742;
			
			public const int ic_optical_station_setup = 2130837743;
			
			public const int ic_optical_station_setupc = 2130837744;
			
			public const int ic_optical_topo_point_survey = 2130837745;
			
			public const int ic_optical_traverse_survey = 2130837746;
			
			public const int ic_road = 2130837747;
			
			public const int ic_road_cross_section_manage = 2130837748;
			
			public const int ic_road_cross_section_survey = 2130837749;
			
			public const int ic_road_cross_section_survey_optical = 2130837750;
			
			public const int ic_road_define = 2130837751;
			
			public const int ic_road_stakeout = 2130837752;
			
			public const int ic_setting = 2130837753;
			
			public const int ic_site_calibration = 2130837754;
			
			public const int ic_view_back_no_margin_default = 2130837755;
			
			public const int ic_view_back_no_margin_disabled = 2130837756;
			
			public const int ic_view_back_no_margin_green = 2130837757;
			
			public const int ic_view_back_no_margin_red = 2130837758;
			
			public const int ic_view_bluetooth_connected = 2130837759;
			
			public const int ic_view_bluetooth_disconnected = 2130837760;
			
			public const int ic_view_bluetooth_unknown = 2130837761;
			
			public const int ic_view_camera_calibrate_active = 2130837762;
			
			public const int ic_view_camera_calibrate_default = 2130837763;
			
			public const int ic_view_camera_calibrate_disabled = 2130837764;
			
			public const int ic_view_camera_default = 2130837765;
			
			public const int ic_view_camera_disabled = 2130837766;
			
			public const int ic_view_camera_red = 2130837767;
			
			public const int ic_view_check_default = 2130837768;
			
			public const int ic_view_check_no_margin_default = 2130837769;
			
			public const int ic_view_collapse_default = 2130837770;
			
			public const int ic_view_collapse_disabled = 2130837771;
			
			public const int ic_view_cursor = 2130837772;
			
			public const int ic_view_delete_default = 2130837773;
			
			public const int ic_view_delete_disabled = 2130837774;
			
			public const int ic_view_down_list_default = 2130837775;
			
			public const int ic_view_down_list_disabled = 2130837776;
			
			public const int ic_view_dummy = 2130837777;
			
			public const int ic_view_edit_default = 2130837778;
			
			public const int ic_view_edit_disabled = 2130837779;
			
			public const int ic_view_expand_default = 2130837780;
			
			public const int ic_view_expand_disabled = 2130837781;
			
			public const int ic_view_file_default = 2130837782;
			
			public const int ic_view_file_disabled = 2130837783;
			
			public const int ic_view_folder_default = 2130837784;
			
			public const int ic_view_folder_disabled = 2130837785;
			
			public const int ic_view_format_default = 2130837786;
			
			public const int ic_view_format_disabled = 2130837787;
			
			public const int ic_view_go_default = 2130837788;
			
			public const int ic_view_go_disabled = 2130837789;
			
			public const int ic_view_go_no_margin_default = 2130837790;
			
			public const int ic_view_go_no_margin_disabled = 2130837791;
			
			public const int ic_view_go_no_margin_green = 2130837792;
			
			public const int ic_view_go_no_margin_red = 2130837793;
			
			public const int ic_view_here_default = 2130837794;
			
			public const int ic_view_here_disabled = 2130837795;
			
			public const int ic_view_input_default = 2130837796;
			
			public const int ic_view_input_disabled = 2130837797;
			
			public const int ic_view_jxl = 2130837798;
			
			public const int ic_view_left_default = 2130837799;
			
			public const int ic_view_left_disabled = 2130837800;
			
			public const int ic_view_line_center_point_default = 2130837801;
			
			public const int ic_view_line_center_point_disabled = 2130837802;
			
			public const int ic_view_line_cross_point_default = 2130837803;
			
			public const int ic_view_line_cross_point_disabled = 2130837804;
			
			public const int ic_view_line_end_point_default = 2130837805;
			
			public const int ic_view_line_end_point_disabled = 2130837806;
			
			public const int ic_view_line_intersection_point_default = 2130837807;
			
			public const int ic_view_line_intersection_point_disabled = 2130837808;
			
			public const int ic_view_line_middle_point_default = 2130837809;
			
			public const int ic_view_line_middle_point_disabled = 2130837810;
			
			public const int ic_view_line_nearest_point_default = 2130837811;
			
			public const int ic_view_line_nearest_point_disabled = 2130837812;
			
			public const int ic_view_line_remove_point_default = 2130837813;
			
			public const int ic_view_line_remove_point_disabled = 2130837814;
			
			public const int ic_view_map_extends_default = 2130837815;
			
			public const int ic_view_map_extends_disabled = 2130837816;
			
			public const int ic_view_map_layer_default = 2130837817;
			
			public const int ic_view_map_layer_disabled = 2130837818;
			
			public const int ic_view_map_location_default = 2130837819;
			
			public const int ic_view_map_location_disabled = 2130837820;
			
			public const int ic_view_map_measure_default = 2130837821;
			
			public const int ic_view_map_measure_disabled = 2130837822;
			
			public const int ic_view_map_measure_working = 2130837823;
			
			public const int ic_view_map_my_location_default = 2130837824;
			
			public const int ic_view_map_my_location_disabled = 2130837825;
			
			public const int ic_view_map_point_default = 2130837826;
			
			public const int ic_view_map_point_disabled = 2130837827;
			
			public const int ic_view_map_survey_config_default = 2130837828;
			
			public const int ic_view_map_survey_config_disabled = 2130837829;
			
			public const int ic_view_more_horizontal_default = 2130837830;
			
			public const int ic_view_more_horizontal_disabled = 2130837831;
			
			public const int ic_view_near_me_default = 2130837832;
			
			public const int ic_view_near_me_disabled = 2130837833;
			
			public const int ic_view_new_default = 2130837834;
			
			public const int ic_view_new_disabled = 2130837835;
			
			public const int ic_view_open_default = 2130837836;
			
			public const int ic_view_open_disabled = 2130837837;
			
			public const int ic_view_phone_active = 2130837838;
			
			public const int ic_view_points = 2130837839;
			
			public const int ic_view_receiver = 2130837840;
			
			public const int ic_view_refresh_default = 2130837841;
			
			public const int ic_view_refresh_disabled = 2130837842;
			
			public const int ic_view_report = 2130837843;
			
			public const int ic_view_right_default = 2130837844;
			
			public const int ic_view_right_disabled = 2130837845;
			
			public const int ic_view_rxl = 2130837846;
			
			public const int ic_view_select_point_default = 2130837847;
			
			public const int ic_view_select_point_disabled = 2130837848;
			
			public const int ic_view_spinner_default = 2130837849;
			
			public const int ic_view_spinner_disabled = 2130837850;
			
			public const int ic_view_textfield_default = 2130837851;
			
			public const int ic_view_textfield_disabled = 2130837852;
			
			public const int ic_view_total_station = 2130837853;
			
			public const int ic_view_uncheck_default = 2130837854;
			
			public const int ic_view_uncheck_no_margin_default = 2130837855;
			
			public const int ic_view_upload_default = 2130837856;
			
			public const int ic_view_upload_disabled = 2130837857;
			
			public const int ic_view_wifi_connected = 2130837858;
			
			public const int ic_view_wifi_disconnected = 2130837859;
			
			public const int ic_view_wifi_unknown = 2130837860;
			
			/// <summary>
			/// "Icon" sorts among the lowercase names because the order ignores case. It is still a
			/// separate constant from "ic_launcher" and the other lowercase names.
			/// </summary>
			public const int Icon = 2130837861;
			
			public const int splash_screen = 2130837862;
			
			public const int splash_screen_layer_list = 2130837863;
			
			public const int status_button_black = 2130837864;
			
			public const int status_button_blue = 2130837865;
			
			public const int status_button_brown = 2130837866;
			
			public const int status_button_dark_green = 2130837867;
			
			public const int status_button_dxf = 2130837868;
			
			public const int status_button_purple = 2130837869;
			
			public const int status_button_red = 2130837870;
			
			public const int transparent_actionbar_background = 2130837871;
			
			public const int view_button_toggle_left = 2130837872;
			
			/// <summary>
			/// This last value sets the top of the consecutive range that starts at
			/// action_bar_back_layer_list.
			/// </summary>
			public const int view_button_toggle_right = 2130837873;
			
			/// <summary>
			/// The static constructor runs before any constant here is read through reflection or
			/// other code. It asks the Android runtime's ResourceIdManager to update the id values.
			/// </summary>
			static Drawable()
			{
				// Const fields are copied into every assembly that reads them when that assembly
				// is built. Code already built against other values keeps those values, whatever
				// this call changes at run time.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// The private constructor stops any instance being made. The class only groups the
			/// drawable ids under Resource.Drawable, beside the other nested resource classes of
			/// the partial Resource class.
			/// </summary>
			private Drawable()
			{
			}
		}
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

namespace App.Droid {
	
	
	/// <summary>
	///  Auto-generated class by Xamarin Android to store strings, colors, etc.
	/// </summary>
	public partial class Resource {
		
		public partial class Id {
			
			static Id() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f090000
			public const int maxEditTextLength = 2131296256;
			
			// aapt resource value: 0x7f090001
			public const int version_number = 2131296257;
			
			static Integer() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int about = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int action_accept = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int action_classify = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int action_edit = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int action_file = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int action_filter = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int action_folder = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int action_map = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int action_map_accept = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int action_new = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int action_preview = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int action_preview_map = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int action_search_filter = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int action_setting = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int action_setting_accept = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int action_setting_classify = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int action_setting_map = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int action_setting_map_cross_section = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int action_setting_map_cross_section_optical = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int action_setting_preview_map = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int action_status_antenna = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int action_status_battery = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int action_status_handheld = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int action_status_laser = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int action_status_receiver = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int action_status_satellite = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int action_status_target = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int action_status_total_station = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int action_switch = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int agreement = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int alert_dialog_confirm = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int alert_dialog_custom_view = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int alert_dialog_ok = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int alert_dialog_select = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int alignment_cross_section_fragment = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int alignment_cross_section_item = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int alignment_horizontal = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int alignment_horizontal_element_fragment = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int alignment_horizontal_element_item = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int alignment_horizontal_intersection_calc_start_station = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int alignment_horizontal_intersection_fragment = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int alignment_horizontal_intersection_item = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int alignment_vertical_fragment = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int alignment_vertical_item = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int alignments = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int alignments_item = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int antenna = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int antenna_dialog = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int application_activity = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int arcs = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int arcs_item = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int background_map_item = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int background_map_management = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int backsight_points_item = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int battery = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int bubble_leveling = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int camera_fragment = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int cogo_calculate_area_perimeter = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int cogo_calculate_distance_azimuth = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int cogo_calculate_point = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int cogo_data_points_table = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int cogo_manage = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int contact_us = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int coordinate_system_datum = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int coordinate_system_fragment = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int coordinate_system_horizontal_adjustment = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int coordinate_system_projection = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int coordinate_system_vertical_adjustment = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int cross_sections = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int cross_sections_item = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int define_line = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int define_point = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int define_point_review = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int define_points_item = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int device_scan = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int dxf_adjust_orientation = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int dxf_adjust_orientation_point_pair_item = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int dxf_properties_activity = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int export_coordinate_system_activity = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int export_cross_section_activity = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int export_customization_activity = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int export_jxl_activity = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int export_manage_activity = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int export_point_activity = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int export_rxl_activity = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int export_static_report_activity = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int external_radio = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int file_manager_view = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int geoid_and_direction = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int get_coordinate = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int get_element_horizontal_fragment = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int get_element_vertical_fragment = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int get_element_vertical_list = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int import_coordinate_system_activity = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int import_dxf_activity = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int import_export_list_view = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int import_jxl_activity = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int import_manage_activity = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int import_point_activity = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int import_point_preview_activity = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int import_point_result = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int import_rxl_activity = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int internal_internet = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int internal_radio = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int internal_radio_config_activity = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int ip_port = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int ip_port_user_password = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int item_grid_layout_button = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int item_grid_layout_button_border = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int item_grid_view = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int item_image_text = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int item_image_text_checked = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int item_image_text_image = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int item_image_text_normal = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int item_image_text_text = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int item_name = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int item_name_checked = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int item_name_time = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int item_name_time_go = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int item_residual_rms = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int item_table_calc_point_pair_list = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int item_text_image = 2130903161;
			
			// aapt resource value: 0x7f03007a
			public const int job = 2130903162;
			
			// aapt resource value: 0x7f03007b
			public const int job_manage = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int language_activity = 2130903164;
			
			// aapt resource value: 0x7f03007d
			public const int license_activity = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int license_information = 2130903166;
			
			// aapt resource value: 0x7f03007f
			public const int lines = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int lines_item = 2130903168;
			
			// aapt resource value: 0x7f030081
			public const int list_footer = 2130903169;
			
			// aapt resource value: 0x7f030082
			public const int main = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int manage = 2130903171;
			
			// aapt resource value: 0x7f030084
			public const int manage_coordinate_system = 2130903172;
			
			// aapt resource value: 0x7f030085
			public const int manage_data = 2130903173;
			
			// aapt resource value: 0x7f030086
			public const int manage_device = 2130903174;
			
			// aapt resource value: 0x7f030087
			public const int manage_item = 2130903175;
			
			// aapt resource value: 0x7f030088
			public const int manage_rover_base_config = 2130903176;
			
			// aapt resource value: 0x7f030089
			public const int map_activity = 2130903177;
			
			// aapt resource value: 0x7f03008a
			public const int map_classify = 2130903178;
			
			// aapt resource value: 0x7f03008b
			public const int map_layout = 2130903179;
			
			// aapt resource value: 0x7f03008c
			public const int map_settings = 2130903180;
			
			// aapt resource value: 0x7f03008d
			public const int map_snap_to_actions = 2130903181;
			
			// aapt resource value: 0x7f03008e
			public const int map_snap_to_location = 2130903182;
			
			// aapt resource value: 0x7f03008f
			public const int measure_rounds_result = 2130903183;
			
			// aapt resource value: 0x7f030090
			public const int measure_rounds_settings = 2130903184;
			
			// aapt resource value: 0x7f030091
			public const int measure_rounds_settings_content = 2130903185;
			
			// aapt resource value: 0x7f030092
			public const int name_value = 2130903186;
			
			// aapt resource value: 0x7f030093
			public const int one_fragment = 2130903187;
			
			// aapt resource value: 0x7f030094
			public const int optical_correction = 2130903188;
			
			// aapt resource value: 0x7f030095
			public const int optical_survey_settings = 2130903189;
			
			// aapt resource value: 0x7f030096
			public const int point_detail = 2130903190;
			
			// aapt resource value: 0x7f030097
			public const int point_filter = 2130903191;
			
			// aapt resource value: 0x7f030098
			public const int point_filter_layout = 2130903192;
			
			// aapt resource value: 0x7f030099
			public const int point_name_code = 2130903193;
			
			// aapt resource value: 0x7f03009a
			public const int points = 2130903194;
			
			// aapt resource value: 0x7f03009b
			public const int points_item = 2130903195;
			
			// aapt resource value: 0x7f03009c
			public const int points_measure_rounds_item = 2130903196;
			
			// aapt resource value: 0x7f03009d
			public const int position_report = 2130903197;
			
			// aapt resource value: 0x7f03009e
			public const int progress_dialog_view = 2130903198;
			
			// aapt resource value: 0x7f03009f
			public const int progress_horizontal_dialog_view = 2130903199;
			
			// aapt resource value: 0x7f0300a0
			public const int receiver_base = 2130903200;
			
			// aapt resource value: 0x7f0300a1
			public const int receiver_connect = 2130903201;
			
			// aapt resource value: 0x7f0300a2
			public const int receiver_file_item = 2130903202;
			
			// aapt resource value: 0x7f0300a3
			public const int receiver_files = 2130903203;
			
			// aapt resource value: 0x7f0300a4
			public const int receiver_fragment = 2130903204;
			
			// aapt resource value: 0x7f0300a5
			public const int receiver_property = 2130903205;
			
			// aapt resource value: 0x7f0300a6
			public const int receiver_rover = 2130903206;
			
			// aapt resource value: 0x7f0300a7
			public const int receiver_status = 2130903207;
			
			// aapt resource value: 0x7f0300a8
			public const int residual_rms = 2130903208;
			
			// aapt resource value: 0x7f0300a9
			public const int road_define_check_fragment = 2130903209;
			
			// aapt resource value: 0x7f0300aa
			public const int road_define_fragment = 2130903210;
			
			// aapt resource value: 0x7f0300ab
			public const int roads_item = 2130903211;
			
			// aapt resource value: 0x7f0300ac
			public const int row_collapse_expand = 2130903212;
			
			// aapt resource value: 0x7f0300ad
			public const int rtk_bluetooth = 2130903213;
			
			// aapt resource value: 0x7f0300ae
			public const int rtk_network = 2130903214;
			
			// aapt resource value: 0x7f0300af
			public const int rtk_radio = 2130903215;
			
			// aapt resource value: 0x7f0300b0
			public const int rtx = 2130903216;
			
			// aapt resource value: 0x7f0300b1
			public const int satellite = 2130903217;
			
			// aapt resource value: 0x7f0300b2
			public const int satellite_diagram = 2130903218;
			
			// aapt resource value: 0x7f0300b3
			public const int satellite_diagram_item = 2130903219;
			
			// aapt resource value: 0x7f0300b4
			public const int satellite_list = 2130903220;
			
			// aapt resource value: 0x7f0300b5
			public const int satellite_list_item = 2130903221;
			
			// aapt resource value: 0x7f0300b6
			public const int satellite_plot = 2130903222;
			
			// aapt resource value: 0x7f0300b7
			public const int select_file = 2130903223;
			
			// aapt resource value: 0x7f0300b8
			public const int settings = 2130903224;
			
			// aapt resource value: 0x7f0300b9
			public const int site_calibration = 2130903225;
			
			// aapt resource value: 0x7f0300ba
			public const int site_calibration_point_pair = 2130903226;
			
			// aapt resource value: 0x7f0300bb
			public const int site_calibration_point_pair_item = 2130903227;
			
			// aapt resource value: 0x7f0300bc
			public const int site_calibration_result = 2130903228;
			
			// aapt resource value: 0x7f0300bd
			public const int slide_view_pager = 2130903229;
			
			// aapt resource value: 0x7f0300be
			public const int spinner_dropdown = 2130903230;
			
			// aapt resource value: 0x7f0300bf
			public const int spinner_text = 2130903231;
			
			// aapt resource value: 0x7f0300c0
			public const int splash_screen = 2130903232;
			
			// aapt resource value: 0x7f0300c1
			public const int stakeout_alignment = 2130903233;
			
			// aapt resource value: 0x7f0300c2
			public const int stakeout_alignment_operation = 2130903234;
			
			// aapt resource value: 0x7f0300c3
			public const int stakeout_alignment_optical = 2130903235;
			
			// aapt resource value: 0x7f0300c4
			public const int stakeout_line = 2130903236;
			
			// aapt resource value: 0x7f0300c5
			public const int stakeout_line_operation = 2130903237;
			
			// aapt resource value: 0x7f0300c6
			public const int stakeout_line_optical = 2130903238;
			
			// aapt resource value: 0x7f0300c7
			public const int stakeout_navigation = 2130903239;
			
			// aapt resource value: 0x7f0300c8
			public const int stakeout_navigation_optical = 2130903240;
			
			// aapt resource value: 0x7f0300c9
			public const int stakeout_point = 2130903241;
			
			// aapt resource value: 0x7f0300ca
			public const int stakeout_point_operation = 2130903242;
			
			// aapt resource value: 0x7f0300cb
			public const int stakeout_point_optical = 2130903243;
			
			// aapt resource value: 0x7f0300cc
			public const int stakeout_settings = 2130903244;
			
			// aapt resource value: 0x7f0300cd
			public const int static_survey = 2130903245;
			
			// aapt resource value: 0x7f0300ce
			public const int station_setup = 2130903246;
			
			// aapt resource value: 0x7f0300cf
			public const int stop_and_go_activity = 2130903247;
			
			// aapt resource value: 0x7f0300d0
			public const int subscription_item = 2130903248;
			
			// aapt resource value: 0x7f0300d1
			public const int survey = 2130903249;
			
			// aapt resource value: 0x7f0300d2
			public const int survey_cross_section_operation_fragment = 2130903250;
			
			// aapt resource value: 0x7f0300d3
			public const int survey_manage = 2130903251;
			
			// aapt resource value: 0x7f0300d4
			public const int survey_operation_fragment = 2130903252;
			
			// aapt resource value: 0x7f0300d5
			public const int survey_optical = 2130903253;
			
			// aapt resource value: 0x7f0300d6
			public const int target = 2130903254;
			
			// aapt resource value: 0x7f0300d7
			public const int target_dialog = 2130903255;
			
			// aapt resource value: 0x7f0300d8
			public const int Test = 2130903256;
			
			// aapt resource value: 0x7f0300d9
			public const int TestMain = 2130903257;
			
			// aapt resource value: 0x7f0300da
			public const int tolerance_exceed = 2130903258;
			
			// aapt resource value: 0x7f0300db
			public const int tolerance_exceed_angle = 2130903259;
			
			// aapt resource value: 0x7f0300dc
			public const int tolerance_exceed_distance = 2130903260;
			
			// aapt resource value: 0x7f0300dd
			public const int tolerance_exceed_measure_rounds = 2130903261;
			
			// aapt resource value: 0x7f0300de
			public const int tolerance_exceed_optical = 2130903262;
			
			// aapt resource value: 0x7f0300df
			public const int tools_activity = 2130903263;
			
			// aapt resource value: 0x7f0300e0
			public const int transitions = 2130903264;
			
			// aapt resource value: 0x7f0300e1
			public const int transitions_item = 2130903265;
			
			// aapt resource value: 0x7f0300e2
			public const int traverse = 2130903266;
			
			// aapt resource value: 0x7f0300e3
			public const int traverse_detail = 2130903267;
			
			// aapt resource value: 0x7f0300e4
			public const int traverse_new = 2130903268;
			
			// aapt resource value: 0x7f0300e5
			public const int traverse_point_detail = 2130903269;
			
			// aapt resource value: 0x7f0300e6
			public const int traverse_points = 2130903270;
			
			// aapt resource value: 0x7f0300e7
			public const int traverse_points_item = 2130903271;
			
			// aapt resource value: 0x7f0300e8
			public const int traverse_result = 2130903272;
			
			// aapt resource value: 0x7f0300e9
			public const int traverse_result_points = 2130903273;
			
			// aapt resource value: 0x7f0300ea
			public const int traverse_settings = 2130903274;
			
			// aapt resource value: 0x7f0300eb
			public const int traverses = 2130903275;
			
			// aapt resource value: 0x7f0300ec
			public const int traverses_item = 2130903276;
			
			// aapt resource value: 0x7f0300ed
			public const int value_angle_edit_text = 2130903277;
			
			// aapt resource value: 0x7f0300ee
			public const int value_decimal_edit_text = 2130903278;
			
			// aapt resource value: 0x7f0300ef
			public const int value_distance_edit_text = 2130903279;
			
			// aapt resource value: 0x7f0300f0
			public const int value_edit_text = 2130903280;
			
			// aapt resource value: 0x7f0300f1
			public const int value_range_edit_text = 2130903281;
			
			// aapt resource value: 0x7f0300f2
			public const int value_range_edit_text_num = 2130903282;
			
			// aapt resource value: 0x7f0300f3
			public const int value_spinner = 2130903283;
			
			static Layout() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f0c0000
			public const int action_status_gnss = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int action_status_handheld = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int action_status_optical = 2131492866;
			
			static Menu() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f050000
			public const int Agreement = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int ChinaBoundary = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int error = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int failed = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int success = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int warning = 2131034117;
			
			static Raw() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
	}
}
#pragma warning restore 1591

#pragma warning disable 1591

namespace App.Droid
{
	public partial class Resource
	{

		public partial class Id
		{

			public const int Log = 2131560180;

			public const int Scroll = 2131560181;

			public const int Tests = 2131560182;

			public const int Title = 2131560179;

			public const int about_agreement_row = 2131558424;

			public const int about_check_new_version = 2131558427;

			public const int about_check_new_version_row = 2131558426;

			public const int about_contact_us_row = 2131558425;

			public const int about_coporation_logo = 2131558430;

			public const int about_copyright = 2131558431;

			public const int about_language_row = 2131558420;

			public const int about_language_value = 2131558421;

			public const int about_license_row = 2131558422;

			public const int about_license_value = 2131558423;

			public const int about_user_manual = 2131558429;

			public const int about_user_manual_row = 2131558428;

			public const int about_version_date = 2131558419;

			public const int about_version_no = 2131558418;

			public const int action_status_antenna = 2131560356;

			public const int action_status_battery = 2131560354;

			public const int action_status_battery_text = 2131558447;

			public const int action_status_correction_text = 2131558445;

			public const int action_status_laser = 2131560358;

			public const int action_status_laser_text = 2131558453;

			public const int action_status_receiver = 2131560357;

			public const int action_status_receiver_text = 2131558450;

			public const int action_status_satellite = 2131560355;

			public const int action_status_satellite_text = 2131558455;

			public const int action_status_target = 2131560359;

			public const int action_status_target_text = 2131558457;

			public const int action_status_total_station = 2131560360;

			public const int action_status_total_station_text = 2131558460;

			public const int add = 2131558929;

			public const int agreement_check = 2131558464;

			public const int agreement_check_layout = 2131558463;

			public const int agreement_context = 2131558462;

			public const int agreement_continue = 2131558465;

			public const int agreement_exit = 2131558466;

			public const int alert_dialog_confirm_cancel = 2131558470;

			public const int alert_dialog_confirm_neutral = 2131558472;

			public const int alert_dialog_confirm_neutral_layout = 2131558471;

			public const int alert_dialog_confirm_ok = 2131558473;

			public const int alert_dialog_confirm_text = 2131558469;

			public const int alert_dialog_confirm_title = 2131558467;

			public const int alert_dialog_confirm_title_divider = 2131558468;

			public const int alert_dialog_custom_view_cancel = 2131558478;

			public const int alert_dialog_custom_view_container = 2131558476;

			public const int alert_dialog_custom_view_divider_vertical = 2131558479;

			public const int alert_dialog_custom_view_neutral = 2131558481;

			public const int alert_dialog_custom_view_neutral_layout = 2131558480;

			public const int alert_dialog_custom_view_ok = 2131558482;

			public const int alert_dialog_custom_view_operation = 2131558477;

			public const int alert_dialog_custom_view_title = 2131558474;

			public const int alert_dialog_custom_view_title_divider = 2131558475;

			public const int alert_dialog_ok = 2131558486;

			public const int alert_dialog_ok_text = 2131558485;

			public const int alert_dialog_ok_title = 2131558483;

			public const int alert_dialog_ok_title_divider = 2131558484;

			public const int alert_dialog_select_list = 2131558489;

			public const int alert_dialog_select_title = 2131558487;

			public const int alert_dialog_select_title_divider = 2131558488;

			public const int alignBounds = 2131558402;

			public const int alignMargins = 2131558403;

			public const int alignment_cross_section_left_add = 2131558494;

			public const int alignment_cross_section_left_layout = 2131558491;

			public const int alignment_cross_section_left_list = 2131558495;

			public const int alignment_cross_section_left_slope = 2131558493;

			public const int alignment_cross_section_left_width = 2131558492;

			public const int alignment_cross_section_right_add = 2131558499;

			public const int alignment_cross_section_right_layout = 2131558496;

			public const int alignment_cross_section_right_list = 2131558500;

			public const int alignment_cross_section_right_slope = 2131558498;

			public const int alignment_cross_section_right_width = 2131558497;

			public const int alignment_horizontal_calc_start_station_pi_point = 2131558544;

			public const int alignment_horizontal_calc_start_station_pi_point_container = 2131558545;

			public const int alignment_horizontal_calc_start_station_pi_point_station = 2131558546;

			public const int alignment_horizontal_element_settings = 2131558517;

			public const int alignment_horizontal_element_settings_add = 2131558531;

			public const int alignment_horizontal_element_settings_cancel = 2131558530;

			public const int alignment_horizontal_element_settings_direction = 2131558522;

			public const int alignment_horizontal_element_settings_direction_row = 2131558521;

			public const int alignment_horizontal_element_settings_end_radius = 2131558528;

			public const int alignment_horizontal_element_settings_end_radius_max = 2131558529;

			public const int alignment_horizontal_element_settings_end_radius_row = 2131558527;

			public const int alignment_horizontal_element_settings_length = 2131558520;

			public const int alignment_horizontal_element_settings_length_row = 2131558519;

			public const int alignment_horizontal_element_settings_row = 2131558516;

			public const int alignment_horizontal_element_settings_start_radius = 2131558525;

			public const int alignment_horizontal_element_settings_start_radius_max = 2131558526;

			public const int alignment_horizontal_element_settings_start_radius_row = 2131558523;

			public const int alignment_horizontal_element_settings_type = 2131558518;

			public const int alignment_horizontal_element_start_azimuth = 2131558514;

			public const int alignment_horizontal_element_start_parameters_setting_row = 2131558508;

			public const int alignment_horizontal_element_start_point = 2131558510;

			public const int alignment_horizontal_element_start_point_container = 2131558511;

			public const int alignment_horizontal_element_start_point_east = 2131558513;

			public const int alignment_horizontal_element_start_point_north = 2131558512;

			public const int alignment_horizontal_element_start_settings_table = 2131558509;

			public const int alignment_horizontal_element_start_station = 2131558515;

			public const int alignment_horizontal_interval = 2131558506;

			public const int alignment_horizontal_name = 2131558505;

			public const int alignment_horizontal_pi_element_list = 2131558532;

			public const int alignment_horizontal_pi_item_ls1 = 2131558569;

			public const int alignment_horizontal_pi_item_ls2 = 2131558570;

			public const int alignment_horizontal_pi_item_point = 2131558566;

			public const int alignment_horizontal_pi_item_radius = 2131558568;

			public const int alignment_horizontal_pi_item_station = 2131558567;

			public const int alignment_horizontal_pi_item_type = 2131558565;

			public const int alignment_horizontal_pi_settings_add = 2131558562;

			public const int alignment_horizontal_pi_settings_cancel = 2131558561;

			public const int alignment_horizontal_pi_settings_ls1 = 2131558557;

			public const int alignment_horizontal_pi_settings_ls2 = 2131558559;

			public const int alignment_horizontal_pi_settings_operation = 2131558560;

			public const int alignment_horizontal_pi_settings_point = 2131558549;

			public const int alignment_horizontal_pi_settings_point_container = 2131558550;

			public const int alignment_horizontal_pi_settings_radius = 2131558555;

			public const int alignment_horizontal_pi_settings_row = 2131558547;

			public const int alignment_horizontal_pi_settings_station = 2131558552;

			public const int alignment_horizontal_pi_settings_station_calc = 2131558553;

			public const int alignment_horizontal_pi_settings_table = 2131558543;

			public const int alignment_horizontal_pi_settings_type = 2131558548;

			public const int alignment_horizontal_station_row = 2131558551;

			public const int alignment_vertical_curve_radius = 2131558576;

			public const int alignment_vertical_elevation = 2131558575;

			public const int alignment_vertical_item_curve_radius = 2131558586;

			public const int alignment_vertical_item_index = 2131558581;

			public const int alignment_vertical_item_index_check = 2131558582;

			public const int alignment_vertical_item_slop_elevation = 2131558585;

			public const int alignment_vertical_item_slop_station = 2131558584;

			public const int alignment_vertical_item_type = 2131558583;

			public const int alignment_vertical_layout = 2131558572;

			public const int alignment_vertical_layout_operation = 2131558577;

			public const int alignment_vertical_list = 2131558580;

			public const int alignment_vertical_settings_row = 2131558571;

			public const int alignment_vertical_station = 2131558574;

			public const int alignment_vertical_type = 2131558573;

			public const int antenna_antenna_height_value = 2131558605;

			public const int antenna_dialog_cancel = 2131558609;

			public const int antenna_dialog_next = 2131558610;

			public const int antenna_dialog_ok_title = 2131558607;

			public const int antenna_dialog_ok_title_divider = 2131558608;

			public const int antenna_horizontal_offset = 2131558602;

			public const int antenna_horizontal_offset_row = 2131558601;

			public const int antenna_icon = 2131558444;

			public const int antenna_measure_to_row = 2131558599;

			public const int antenna_measure_to_value = 2131558600;

			public const int antenna_model = 2131558598;

			public const int antenna_ok = 2131558606;

			public const int antenna_type = 2131558597;

			public const int antenna_type_row = 2131558596;

			public const int antenna_vertical_offset = 2131558604;

			public const int antenna_vertical_offset_row = 2131558603;

			public const int application_road_cross_section_manage = 2131558623;

			public const int application_road_cross_section_manage_go = 2131558625;

			public const int application_road_cross_section_manage_image = 2131558624;

			public const int application_road_cross_section_survey = 2131558620;

			public const int application_road_cross_section_survey_go = 2131558622;

			public const int application_road_cross_section_survey_image = 2131558621;

			public const int application_road_define = 2131558611;

			public const int application_road_define_go = 2131558613;

			public const int application_road_define_image = 2131558612;

			public const int application_road_manage = 2131558617;

			public const int application_road_manage_go = 2131558619;

			public const int application_road_manage_image = 2131558618;

			public const int application_road_stakeout = 2131558614;

			public const int application_road_stakeout_go = 2131558616;

			public const int application_road_stakeout_image = 2131558615;

			public const int arc_number = 2131558945;

			public const int atom_action_accept = 2131558432;

			public const int atom_action_classify = 2131558433;

			public const int atom_action_cross_section = 2131558443;

			public const int atom_action_edit = 2131558434;

			public const int atom_action_file = 2131558435;

			public const int atom_action_filter = 2131558436;

			public const int atom_action_folder = 2131558437;

			public const int atom_action_map = 2131558438;

			public const int atom_action_new = 2131558439;

			public const int atom_action_preview = 2131558440;

			public const int atom_action_search = 2131558441;

			public const int atom_action_setting = 2131558442;

			public const int atom_action_switch = 2131558461;

			public const int background_map_item_elements_number = 2131558642;

			public const int background_map_item_name = 2131558641;

			public const int background_map_item_visibility = 2131558643;

			public const int background_map_management_maps = 2131558644;

			public const int backsight_coordinate_distance_error = 2131558653;

			public const int backsight_delta_east = 2131558652;

			public const int backsight_delta_north = 2131558651;

			public const int backsight_horizontal_angle = 2131558646;

			public const int backsight_horizontal_hd_error = 2131558649;

			public const int backsight_point_name = 2131558645;

			public const int backsight_slop_distance = 2131558648;

			public const int backsight_vertical_angle = 2131558647;

			public const int backsight_vertical_vd_error = 2131558650;

			public const int battery_icon = 2131558446;

			public const int blue_tooth_available_device = 2131558911;

			public const int blue_tooth_available_device_list = 2131558913;

			public const int blue_tooth_available_device_progress = 2131558912;

			public const int blue_tooth_local = 2131558910;

			public const int blue_tooth_local_device = 2131558909;

			public const int blue_tooth_search = 2131558908;

			public const int bottom = 2131558404;

			public const int bubble_leveling_bubble = 2131558660;

			public const int bubble_leveling_reference = 2131558659;

			public const int calc_add = 2131559680;

			public const int calc_apply = 2131559681;

			public const int calc_blh_table_left = 2131559657;

			public const int calc_blh_table_right = 2131559672;

			public const int calc_cancel = 2131559682;

			public const int calc_east_value_left = 2131559651;

			public const int calc_east_value_right = 2131559666;

			public const int calc_elevation_value_left = 2131559652;

			public const int calc_elevation_value_right = 2131559667;

			public const int calc_height_value_left = 2131559660;

			public const int calc_height_value_right = 2131559675;

			public const int calc_latitude_value_left = 2131559658;

			public const int calc_latitude_value_right = 2131559673;

			public const int calc_left_point_container = 2131559647;

			public const int calc_longitude_value_left = 2131559659;

			public const int calc_longitude_value_right = 2131559674;

			public const int calc_neh_table_left = 2131559649;

			public const int calc_neh_table_right = 2131559664;

			public const int calc_north_value_left = 2131559650;

			public const int calc_north_value_right = 2131559665;

			public const int calc_point_name_value_left = 2131559648;

			public const int calc_point_name_value_right = 2131559663;

			public const int calc_point_pair_calc = 2131559684;

			public const int calc_point_pair_list = 2131559683;

			public const int calc_point_pair_point0_east_value = 2131559688;

			public const int calc_point_pair_point0_elevation_value = 2131559689;

			public const int calc_point_pair_point0_height_value = 2131559692;

			public const int calc_point_pair_point0_latitude_value = 2131559690;

			public const int calc_point_pair_point0_longitude_value = 2131559691;

			public const int calc_point_pair_point0_name_value = 2131559686;

			public const int calc_point_pair_point0_north_value = 2131559687;

			public const int calc_point_pair_point0_table = 2131559685;

			public const int calc_point_pair_point0_x_value = 2131559693;

			public const int calc_point_pair_point0_y_value = 2131559694;

			public const int calc_point_pair_point0_z_value = 2131559695;

			public const int calc_point_pair_point1_east_value = 2131559699;

			public const int calc_point_pair_point1_elevation_value = 2131559700;

			public const int calc_point_pair_point1_height_value = 2131559703;

			public const int calc_point_pair_point1_latitude_value = 2131559701;

			public const int calc_point_pair_point1_longitude_value = 2131559702;

			public const int calc_point_pair_point1_name_value = 2131559697;

			public const int calc_point_pair_point1_north_value = 2131559698;

			public const int calc_point_pair_point1_table = 2131559696;

			public const int calc_point_pair_point1_x_value = 2131559704;

			public const int calc_point_pair_point1_y_value = 2131559705;

			public const int calc_point_pair_point1_z_value = 2131559706;

			public const int calc_point_type_value_left = 2131559646;

			public const int calc_point_type_value_right = 2131559661;

			public const int calc_result_table = 2131558695;

			public const int calc_right_point_container = 2131559662;

			public const int calc_single_point_result = 2131559676;

			public const int calc_single_point_result_east_value = 2131559678;

			public const int calc_single_point_result_elevation_value = 2131559679;

			public const int calc_single_point_result_north_value = 2131559677;

			public const int calc_sub_type_value = 2131559645;

			public const int calc_type_layout = 2131559643;

			public const int calc_type_value = 2131559644;

			public const int calc_x_value_left = 2131559654;

			public const int calc_x_value_right = 2131559669;

			public const int calc_xyz_table_left = 2131559653;

			public const int calc_xyz_table_right = 2131559668;

			public const int calc_y_value_left = 2131559655;

			public const int calc_y_value_right = 2131559670;

			public const int calc_z_value_left = 2131559656;

			public const int calc_z_value_right = 2131559671;

			public const int camera_bubble_layout = 2131559192;

			public const int camera_view_calibrate = 2131558662;

			public const int camera_view_cancel = 2131558664;

			public const int camera_view_ok = 2131558665;

			public const int camera_view_take_picture = 2131558663;

			public const int camera_view_texture = 2131558661;

			public const int center = 2131558405;

			public const int center_horizontal = 2131558406;

			public const int center_vertical = 2131558407;

			public const int check_azimuth_value = 2131559527;

			public const int check_east_value = 2131559525;

			public const int check_elevation_value = 2131559526;

			public const int check_north_value = 2131559524;

			public const int check_road_station_value = 2131559528;

			public const int circle_number = 2131558944;

			public const int circle_radius = 2131558554;

			public const int clip_horizontal = 2131558408;

			public const int clip_vertical = 2131558409;

			public const int cogo_calc_area_2d_row = 2131558667;

			public const int cogo_calc_area_2d_value = 2131558668;

			public const int cogo_calc_area_3d_row = 2131558669;

			public const int cogo_calc_area_3d_value = 2131558670;

			public const int cogo_calc_area_perimeter = 2131558768;

			public const int cogo_calc_area_perimeter_2d_go = 2131558770;

			public const int cogo_calc_area_perimeter_2d_row = 2131558769;

			public const int cogo_calc_area_perimeter_3d_go = 2131558772;

			public const int cogo_calc_area_perimeter_3d_row = 2131558771;

			public const int cogo_calc_area_perimeter_calculate = 2131558675;

			public const int cogo_calc_area_perimeter_container = 2131558666;

			public const int cogo_calc_distance_azimuth = 2131558763;

			public const int cogo_calc_distance_azimuth_azimuth_value = 2131558699;

			public const int cogo_calc_distance_azimuth_by_point_to_line_go = 2131558767;

			public const int cogo_calc_distance_azimuth_by_point_to_line_row = 2131558766;

			public const int cogo_calc_distance_azimuth_by_point_to_point_go = 2131558765;

			public const int cogo_calc_distance_azimuth_by_point_to_point_row = 2131558764;

			public const int cogo_calc_distance_azimuth_calculate = 2131558704;

			public const int cogo_calc_distance_azimuth_end_point_container = 2131558684;

			public const int cogo_calc_distance_azimuth_end_point_east_value = 2131558686;

			public const int cogo_calc_distance_azimuth_end_point_elevation_value = 2131558687;

			public const int cogo_calc_distance_azimuth_end_point_north_value = 2131558685;

			public const int cogo_calc_distance_azimuth_end_point_row = 2131558682;

			public const int cogo_calc_distance_azimuth_end_point_value = 2131558683;

			public const int cogo_calc_distance_azimuth_horizontal_distance_value = 2131558696;

			public const int cogo_calc_distance_azimuth_ref_point_container = 2131558691;

			public const int cogo_calc_distance_azimuth_ref_point_east_value = 2131558693;

			public const int cogo_calc_distance_azimuth_ref_point_elevation_value = 2131558694;

			public const int cogo_calc_distance_azimuth_ref_point_north_value = 2131558692;

			public const int cogo_calc_distance_azimuth_ref_point_row = 2131558689;

			public const int cogo_calc_distance_azimuth_ref_point_table = 2131558688;

			public const int cogo_calc_distance_azimuth_ref_point_value = 2131558690;

			public const int cogo_calc_distance_azimuth_slop_distance_row = 2131558700;

			public const int cogo_calc_distance_azimuth_slop_distance_value = 2131558701;

			public const int cogo_calc_distance_azimuth_slop_row = 2131558702;

			public const int cogo_calc_distance_azimuth_slop_value = 2131558703;

			public const int cogo_calc_distance_azimuth_start_point_container = 2131558678;

			public const int cogo_calc_distance_azimuth_start_point_east_value = 2131558680;

			public const int cogo_calc_distance_azimuth_start_point_elevation_value = 2131558681;

			public const int cogo_calc_distance_azimuth_start_point_north_value = 2131558679;

			public const int cogo_calc_distance_azimuth_start_point_row = 2131558676;

			public const int cogo_calc_distance_azimuth_start_point_value = 2131558677;

			public const int cogo_calc_distance_azimuth_vertical_distance_row = 2131558697;

			public const int cogo_calc_distance_azimuth_vertical_distance_value = 2131558698;

			public const int cogo_calc_point = 2131558756;

			public const int cogo_calc_point_azimuth_row = 2131558728;

			public const int cogo_calc_point_azimuth_value = 2131558729;

			public const int cogo_calc_point_by_distance_azimuth_go = 2131558758;

			public const int cogo_calc_point_by_distance_azimuth_row = 2131558757;

			public const int cogo_calc_point_by_distance_distance_go = 2131558762;

			public const int cogo_calc_point_by_distance_distance_row = 2131558761;

			public const int cogo_calc_point_by_distance_turned_angle_go = 2131558760;

			public const int cogo_calc_point_by_distance_turned_angle_row = 2131558759;

			public const int cogo_calc_point_calculate = 2131558747;

			public const int cogo_calc_point_h_distance_row = 2131558722;

			public const int cogo_calc_point_h_distance_text = 2131558723;

			public const int cogo_calc_point_h_distance_value = 2131558724;

			public const int cogo_calc_point_ref_point_container = 2131558718;

			public const int cogo_calc_point_ref_point_east_value = 2131558720;

			public const int cogo_calc_point_ref_point_elevation_value = 2131558721;

			public const int cogo_calc_point_ref_point_north_value = 2131558719;

			public const int cogo_calc_point_ref_point_row = 2131558715;

			public const int cogo_calc_point_ref_point_row_text = 2131558714;

			public const int cogo_calc_point_ref_point_table = 2131558713;

			public const int cogo_calc_point_ref_point_text = 2131558716;

			public const int cogo_calc_point_ref_point_value = 2131558717;

			public const int cogo_calc_point_save = 2131558746;

			public const int cogo_calc_point_source_point_container = 2131558709;

			public const int cogo_calc_point_source_point_east_value = 2131558711;

			public const int cogo_calc_point_source_point_elevation_value = 2131558712;

			public const int cogo_calc_point_source_point_north_value = 2131558710;

			public const int cogo_calc_point_source_point_row = 2131558706;

			public const int cogo_calc_point_source_point_row_text = 2131558705;

			public const int cogo_calc_point_source_point_text = 2131558707;

			public const int cogo_calc_point_source_point_value = 2131558708;

			public const int cogo_calc_point_target_point_b_check = 2131558742;

			public const int cogo_calc_point_target_point_b_east_value = 2131558744;

			public const int cogo_calc_point_target_point_b_elevation_value = 2131558745;

			public const int cogo_calc_point_target_point_b_north_value = 2131558743;

			public const int cogo_calc_point_target_point_b_table = 2131558739;

			public const int cogo_calc_point_target_point_b_text = 2131558741;

			public const int cogo_calc_point_target_point_b_text_row = 2131558740;

			public const int cogo_calc_point_target_point_check = 2131558735;

			public const int cogo_calc_point_target_point_east_value = 2131558737;

			public const int cogo_calc_point_target_point_elevation_value = 2131558738;

			public const int cogo_calc_point_target_point_north_value = 2131558736;

			public const int cogo_calc_point_target_point_table = 2131558732;

			public const int cogo_calc_point_target_point_text = 2131558734;

			public const int cogo_calc_point_target_point_text_row = 2131558733;

			public const int cogo_calc_point_turned_angle_row = 2131558730;

			public const int cogo_calc_point_turned_angle_value = 2131558731;

			public const int cogo_calc_point_v_distance_row = 2131558725;

			public const int cogo_calc_point_v_distance_text = 2131558726;

			public const int cogo_calc_point_v_distance_value = 2131558727;

			public const int cogo_calc_prerimeter_2d_row = 2131558671;

			public const int cogo_calc_prerimeter_2d_value = 2131558672;

			public const int cogo_calc_prerimeter_3d_row = 2131558673;

			public const int cogo_calc_prerimeter_3d_value = 2131558674;

			public const int cogo_data_point_list_code_value = 2131558750;

			public const int cogo_data_point_list_ctrl_point_value = 2131558752;

			public const int cogo_data_point_list_east_value = 2131558754;

			public const int cogo_data_point_list_elevation_value = 2131558755;

			public const int cogo_data_point_list_north_value = 2131558753;

			public const int cogo_data_point_list_point_name = 2131558748;

			public const int cogo_data_point_list_point_name_check = 2131558749;

			public const int cogo_data_point_list_type_value = 2131558751;

			public const int coordinate_system_datum_ellipsoid_flattening_value = 2131558778;

			public const int coordinate_system_datum_ellipsoid_layout = 2131558775;

			public const int coordinate_system_datum_ellipsoid_row = 2131558774;

			public const int coordinate_system_datum_ellipsoid_semi_major_value = 2131558777;

			public const int coordinate_system_datum_ellipsoid_type_value = 2131558776;

			public const int coordinate_system_datum_epsg_id_layout = 2131558801;

			public const int coordinate_system_datum_epsg_id_row = 2131558800;

			public const int coordinate_system_datum_geoid_layout = 2131558793;

			public const int coordinate_system_datum_geoid_row = 2131558792;

			public const int coordinate_system_datum_geoid_upload = 2131558795;

			public const int coordinate_system_datum_geoid_value = 2131558794;

			public const int coordinate_system_datum_global_datum_epsg_id = 2131558802;

			public const int coordinate_system_datum_shift_grid_upload = 2131558799;

			public const int coordinate_system_datum_shiftgrid_layout = 2131558797;

			public const int coordinate_system_datum_shiftgrid_row = 2131558796;

			public const int coordinate_system_datum_shiftgrid_value = 2131558798;

			public const int coordinate_system_datum_transform_row = 2131558779;

			public const int coordinate_system_datum_trasformation_layout = 2131558780;

			public const int coordinate_system_datum_type = 2131558773;

			public const int coordinate_system_layout = 2131558803;

			public const int coordinate_system_name_table = 2131558804;

			public const int coordinate_system_name_value = 2131558805;

			public const int coordinate_system_slide_view_pager = 2131558806;

			public const int data_alignment_list_end_station = 2131558593;

			public const int data_alignment_list_interval = 2131558595;

			public const int data_alignment_list_length = 2131558594;

			public const int data_alignment_list_method = 2131558589;

			public const int data_alignment_list_name = 2131558588;

			public const int data_alignment_list_start_azimuth = 2131558591;

			public const int data_alignment_list_start_point = 2131558590;

			public const int data_alignment_list_start_station = 2131558592;

			public const int data_alignments_alignment_list = 2131558587;

			public const int data_arc_list_arc_name = 2131558627;

			public const int data_arc_list_arc_point = 2131558633;

			public const int data_arc_list_center_at_chord = 2131558630;

			public const int data_arc_list_center_point = 2131558637;

			public const int data_arc_list_direction = 2131558629;

			public const int data_arc_list_end_azimuth = 2131558640;

			public const int data_arc_list_end_point = 2131558632;

			public const int data_arc_list_interval = 2131558635;

			public const int data_arc_list_length = 2131558634;

			public const int data_arc_list_radius = 2131558638;

			public const int data_arc_list_start_azimuth = 2131558639;

			public const int data_arc_list_start_point = 2131558631;

			public const int data_arc_list_start_station = 2131558636;

			public const int data_arc_list_type = 2131558628;

			public const int data_arcs_arc_list = 2131558626;

			public const int data_cross_section_list_left_edge_point_count = 2131558831;

			public const int data_cross_section_list_name = 2131558827;

			public const int data_cross_section_list_right_edge_point_count = 2131558832;

			public const int data_cross_section_list_road_name = 2131558828;

			public const int data_cross_section_list_station = 2131558829;

			public const int data_cross_section_list_station_point = 2131558830;

			public const int data_cross_sections_list = 2131558826;

			public const int data_lines_line_list = 2131559146;

			public const int data_lines_list_line_azimuthn_value = 2131559153;

			public const int data_lines_list_line_end_point_value = 2131559149;

			public const int data_lines_list_line_interval_value = 2131559150;

			public const int data_lines_list_line_length_value = 2131559152;

			public const int data_lines_list_line_name = 2131559147;

			public const int data_lines_list_line_start_point_value = 2131559148;

			public const int data_lines_list_start_station = 2131559151;

			public const int data_point_detail_antenna_height_value = 2131559266;

			public const int data_point_detail_cancel = 2131559285;

			public const int data_point_detail_code_value = 2131559244;

			public const int data_point_detail_ctrl_point_value = 2131559246;

			public const int data_point_detail_east_value = 2131559249;

			public const int data_point_detail_elevation_value = 2131559250;

			public const int data_point_detail_h_precision_value = 2131559262;

			public const int data_point_detail_height_rtx_value = 2131559257;

			public const int data_point_detail_height_value = 2131559253;

			public const int data_point_detail_horizontal_angle = 2131559268;

			public const int data_point_detail_horizontal_angle_precision = 2131559271;

			public const int data_point_detail_latitude_rtx_value = 2131559255;

			public const int data_point_detail_latitude_value = 2131559251;

			public const int data_point_detail_layer_id_value = 2131559247;

			public const int data_point_detail_layout_general = 2131559242;

			public const int data_point_detail_layout_gnss = 2131559254;

			public const int data_point_detail_layout_last = 2131559282;

			public const int data_point_detail_layout_optical = 2131559267;

			public const int data_point_detail_layout_stakeout = 2131559278;

			public const int data_point_detail_longitude_rtx_value = 2131559256;

			public const int data_point_detail_longitude_value = 2131559252;

			public const int data_point_detail_next = 2131559287;

			public const int data_point_detail_north_value = 2131559248;

			public const int data_point_detail_offset_east_value = 2131559280;

			public const int data_point_detail_offset_north_value = 2131559279;

			public const int data_point_detail_offset_up_value = 2131559281;

			public const int data_point_detail_pdop_value = 2131559264;

			public const int data_point_detail_point_date_time = 2131559283;

			public const int data_point_detail_point_name_value = 2131559243;

			public const int data_point_detail_previous = 2131559286;

			public const int data_point_detail_reference_frame = 2131559258;

			public const int data_point_detail_reference_system_epoch = 2131559259;

			public const int data_point_detail_reference_system_tectonic_plate = 2131559260;

			public const int data_point_detail_rtx_position_type = 2131559261;

			public const int data_point_detail_slop_distance = 2131559270;

			public const int data_point_detail_slop_distance_precision = 2131559273;

			public const int data_point_detail_solution_type_value = 2131559265;

			public const int data_point_detail_station_east = 2131559276;

			public const int data_point_detail_station_elevation = 2131559277;

			public const int data_point_detail_station_name = 2131559274;

			public const int data_point_detail_station_north = 2131559275;

			public const int data_point_detail_type_value = 2131559245;

			public const int data_point_detail_update = 2131559284;

			public const int data_point_detail_v_precision_value = 2131559263;

			public const int data_point_detail_vertical_angle = 2131559269;

			public const int data_point_detail_vertical_angle_precision = 2131559272;

			public const int data_point_list_code_value = 2131559311;

			public const int data_point_list_ctrl_point_value = 2131559313;

			public const int data_point_list_east_value = 2131559315;

			public const int data_point_list_elevation_value = 2131559316;

			public const int data_point_list_height_value = 2131559319;

			public const int data_point_list_latitude_value = 2131559317;

			public const int data_point_list_longitude_value = 2131559318;

			public const int data_point_list_north_value = 2131559314;

			public const int data_point_list_point_date_time = 2131559309;

			public const int data_point_list_point_name = 2131559308;

			public const int data_point_list_point_name_check = 2131559310;

			public const int data_point_list_type_value = 2131559312;

			public const int data_points_delete = 2131559304;

			public const int data_points_delete_all = 2131559305;

			public const int data_points_footer_text = 2131559307;

			public const int data_points_point_footer = 2131559306;

			public const int data_points_point_list = 2131559303;

			public const int data_points_select_all_check = 2131559302;

			public const int data_points_select_all_layout = 2131559301;

			public const int data_roads_list_road_interval_value = 2131559545;

			public const int data_roads_list_road_name = 2131559542;

			public const int data_roads_list_road_start_station_value = 2131559543;

			public const int data_transition_list_azimuth = 2131560253;

			public const int data_transition_list_direction = 2131560251;

			public const int data_transition_list_end_radius = 2131560256;

			public const int data_transition_list_interval = 2131560257;

			public const int data_transition_list_length = 2131560254;

			public const int data_transition_list_start_point = 2131560252;

			public const int data_transition_list_start_radius = 2131560255;

			public const int data_transition_list_start_station = 2131560258;

			public const int data_transition_list_transition_name = 2131560249;

			public const int data_transition_list_type = 2131560250;

			public const int data_transitions_transition_list = 2131560248;

			public const int data_traverse_detail_backsight_of_start_point_name = 2131560278;

			public const int data_traverse_detail_end_point_name = 2131560279;

			public const int data_traverse_detail_foresight_of_end_point_name = 2131560280;

			public const int data_traverse_detail_name = 2131560276;

			public const int data_traverse_detail_point_list = 2131560281;

			public const int data_traverse_detail_start_point_name = 2131560277;

			public const int data_traverse_point_detail_backsight_east = 2131560304;

			public const int data_traverse_point_detail_backsight_elevation = 2131560305;

			public const int data_traverse_point_detail_backsight_horizontal_angle = 2131560306;

			public const int data_traverse_point_detail_backsight_north = 2131560303;

			public const int data_traverse_point_detail_backsight_point_name = 2131560302;

			public const int data_traverse_point_detail_backsight_slop_distance = 2131560308;

			public const int data_traverse_point_detail_backsight_vertical_angle = 2131560307;

			public const int data_traverse_point_detail_foresight_east = 2131560312;

			public const int data_traverse_point_detail_foresight_elevation = 2131560313;

			public const int data_traverse_point_detail_foresight_horizontal_angle = 2131560314;

			public const int data_traverse_point_detail_foresight_north = 2131560311;

			public const int data_traverse_point_detail_foresight_point_name = 2131560310;

			public const int data_traverse_point_detail_foresight_slop_distance = 2131560316;

			public const int data_traverse_point_detail_foresight_vertical_angle = 2131560315;

			public const int data_traverse_point_detail_layout_backsight = 2131560301;

			public const int data_traverse_point_detail_layout_foresight = 2131560309;

			public const int data_traverse_point_detail_layout_station = 2131560293;

			public const int data_traverse_point_detail_next = 2131560318;

			public const int data_traverse_point_detail_previous = 2131560317;

			public const int data_traverse_point_detail_station_east = 2131560296;

			public const int data_traverse_point_detail_station_elevation = 2131560297;

			public const int data_traverse_point_detail_station_horizontal_angle = 2131560298;

			public const int data_traverse_point_detail_station_north = 2131560295;

			public const int data_traverse_point_detail_station_point_name = 2131560294;

			public const int data_traverse_point_detail_station_slop_distance = 2131560300;

			public const int data_traverse_point_detail_station_vertical_angle = 2131560299;

			public const int data_traverses_traverse_list = 2131560349;

			public const int data_traverses_traverse_name = 2131560350;

			public const int data_traverses_traverse_point_count = 2131560352;

			public const int data_traverses_traverse_points = 2131560353;

			public const int data_traverses_traverse_type = 2131560351;

			public const int datum_heightFileName_value = 2131558791;

			public const int datum_latFileName_value = 2131558789;

			public const int datum_lonFileName_value = 2131558790;

			public const int datum_rotation_x_value = 2131558785;

			public const int datum_rotation_y_value = 2131558786;

			public const int datum_rotation_z_value = 2131558787;

			public const int datum_scale_value = 2131558788;

			public const int datum_transformation_method_value = 2131558781;

			public const int datum_translation_x_value = 2131558782;

			public const int datum_translation_y_value = 2131558783;

			public const int datum_translation_z_value = 2131558784;

			public const int ddata_roads_list_road_end_station_value = 2131559544;

			public const int define_add = 2131558890;

			public const int define_blh_table = 2131558885;

			public const int define_coor_type_value = 2131558876;

			public const int define_east_value = 2131558879;

			public const int define_elevation_value = 2131558880;

			public const int define_height_value = 2131558888;

			public const int define_latitude_value = 2131558886;

			public const int define_line_add = 2131558869;

			public const int define_line_arc_point = 2131558847;

			public const int define_line_arc_point_container = 2131558848;

			public const int define_line_arc_point_row = 2131558846;

			public const int define_line_arc_radius = 2131558856;

			public const int define_line_arc_radius_row = 2131558855;

			public const int define_line_arc_type = 2131558836;

			public const int define_line_arc_type_row = 2131558835;

			public const int define_line_azimuth = 2131558858;

			public const int define_line_azimuth_row = 2131558857;

			public const int define_line_center_at_chord = 2131558842;

			public const int define_line_center_at_chord_row = 2131558841;

			public const int define_line_center_point = 2131558853;

			public const int define_line_center_point_container = 2131558854;

			public const int define_line_center_point_row = 2131558852;

			public const int define_line_direction = 2131558840;

			public const int define_line_direction_row = 2131558839;

			public const int define_line_end_point = 2131558850;

			public const int define_line_end_point_container = 2131558851;

			public const int define_line_end_point_row = 2131558849;

			public const int define_line_end_radius = 2131558865;

			public const int define_line_end_radius_max = 2131558866;

			public const int define_line_end_radius_row = 2131558864;

			public const int define_line_interval = 2131558867;

			public const int define_line_length = 2131558860;

			public const int define_line_length_row = 2131558859;

			public const int define_line_name = 2131558834;

			public const int define_line_name_row = 2131558833;

			public const int define_line_start_point = 2131558844;

			public const int define_line_start_point_container = 2131558845;

			public const int define_line_start_point_row = 2131558843;

			public const int define_line_start_radius = 2131558862;

			public const int define_line_start_radius_max = 2131558863;

			public const int define_line_start_radius_row = 2131558861;

			public const int define_line_start_station_value = 2131558868;

			public const int define_line_transition_type = 2131558838;

			public const int define_line_transition_type_row = 2131558837;

			public const int define_longitude_value = 2131558887;

			public const int define_neh_table = 2131558877;

			public const int define_north_value = 2131558878;

			public const int define_operation = 2131558889;

			public const int define_point_code_row = 2131558872;

			public const int define_point_code_value = 2131558873;

			public const int define_point_control_point_row = 2131558874;

			public const int define_point_control_point_value = 2131558875;

			public const int define_point_name_row = 2131558870;

			public const int define_point_name_value = 2131558871;

			public const int define_points_code_value = 2131558894;

			public const int define_points_ctrl_point_value = 2131558896;

			public const int define_points_east_value = 2131558898;

			public const int define_points_elevation_value = 2131558899;

			public const int define_points_height_value = 2131558902;

			public const int define_points_latitude_value = 2131558900;

			public const int define_points_longitude_value = 2131558901;

			public const int define_points_north_value = 2131558897;

			public const int define_points_point_list = 2131558891;

			public const int define_points_point_name = 2131558892;

			public const int define_points_point_name_check = 2131558893;

			public const int define_points_type_value = 2131558895;

			public const int define_points_x_value = 2131558903;

			public const int define_points_y_value = 2131558904;

			public const int define_points_z_value = 2131558905;

			public const int define_x_value = 2131558882;

			public const int define_xyz_table = 2131558881;

			public const int define_y_value = 2131558883;

			public const int define_z_value = 2131558884;

			public const int device_blue_tooth = 2131558906;

			public const int device_ok = 2131558907;

			public const int device_wifi = 2131558914;

			public const int distance_unit = 2131558946;

			public const int dxf_map_container = 2131558949;

			public const int east_direction_checked = 2131559013;

			public const int east_value_left = 2131558921;

			public const int east_value_right = 2131558927;

			public const int elevation_value_left = 2131558922;

			public const int elevation_value_right = 2131558928;

			public const int end = 2131558410;

			public const int export_cross_section_export_expand = 2131558962;

			public const int export_cross_section_file_list = 2131558963;

			public const int export_cross_section_file_name = 2131558960;

			public const int export_cross_section_file_type = 2131558957;

			public const int export_cross_section_start_export = 2131558961;

			public const int export_cross_section_template = 2131558958;

			public const int export_cross_section_unit_distance = 2131558959;

			public const int export_crs_export_expand = 2131558954;

			public const int export_crs_file_list = 2131558955;

			public const int export_crs_file_name_value = 2131558952;

			public const int export_crs_list = 2131558951;

			public const int export_crs_start_export = 2131558953;

			public const int export_crs_value = 2131558950;

			public const int export_customization_delimiter = 2131558964;

			public const int export_customization_divider = 2131558967;

			public const int export_customization_drop_to_delete_text = 2131558968;

			public const int export_customization_gridlayout = 2131558966;

			public const int export_customization_list = 2131558969;

			public const int export_customization_ok = 2131558970;

			public const int export_customization_reorder_delete_text = 2131558965;

			public const int export_dxf_points_as_blocks_check = 2131558984;

			public const int export_dxf_points_as_blocks_row = 2131558983;

			public const int export_jxl_export_expand = 2131558973;

			public const int export_jxl_file_list = 2131558974;

			public const int export_jxl_file_name_value = 2131558971;

			public const int export_jxl_start_export = 2131558972;

			public const int export_manage_list = 2131558975;

			public const int export_point_dxf_version_row = 2131558981;

			public const int export_point_dxf_version_value = 2131558982;

			public const int export_point_export_expand = 2131558988;

			public const int export_point_file_list = 2131558989;

			public const int export_point_file_name_value = 2131558986;

			public const int export_point_file_type_row = 2131558976;

			public const int export_point_file_type_value = 2131558977;

			public const int export_point_start_export = 2131558987;

			public const int export_point_template_go = 2131558980;

			public const int export_point_template_row = 2131558978;

			public const int export_point_template_value = 2131558979;

			public const int export_point_unit_distance = 2131558985;

			public const int export_rxl_export_expand = 2131558993;

			public const int export_rxl_file_list = 2131558994;

			public const int export_rxl_file_name_value = 2131558991;

			public const int export_rxl_road_value = 2131558990;

			public const int export_rxl_start_export = 2131558992;

			public const int export_static_report_export_expand = 2131558998;

			public const int export_static_report_file_list = 2131558999;

			public const int export_static_report_file_name_value = 2131558996;

			public const int export_static_report_start_export = 2131558997;

			public const int export_static_report_unit_distance = 2131558995;

			public const int external_battery_power_value = 2131558658;

			public const int external_power = 2131558657;

			public const int external_radio_bits = 2131559004;

			public const int external_radio_broadcast_format = 2131559001;

			public const int external_radio_layout = 2131559000;

			public const int external_radio_parity = 2131559005;

			public const int external_radio_port = 2131559002;

			public const int external_radio_rate = 2131559003;

			public const int external_radio_stopbits = 2131559006;

			public const int file_manager_layout = 2131559007;

			public const int file_manager_list = 2131559009;

			public const int file_manager_up = 2131559008;

			public const int fill = 2131558411;

			public const int fill_horizontal = 2131558412;

			public const int fill_vertical = 2131558413;

			public const int filter_layout = 2131559291;

			public const int filter_layout_content = 2131559296;

			public const int filter_layout_title = 2131559292;

			public const int filter_layout_title_flag = 2131559293;

			public const int filter_layout_title_library = 2131559294;

			public const int filter_layout_title_solution_type = 2131559295;

			public const int fragment_container = 2131558507;

			public const int get_element_define = 2131559023;

			public const int get_element_down_list = 2131559026;

			public const int get_element_measure = 2131559024;

			public const int get_element_near_me = 2131559025;

			public const int get_element_select_from_list = 2131559021;

			public const int get_element_select_from_map = 2131559022;

			public const int horizontal = 2131558400;

			public const int horizontal_adjustment_method_value = 2131558807;

			public const int horizontal_adjustment_plane_trans_easting_transform_value = 2131558812;

			public const int horizontal_adjustment_plane_trans_layout = 2131558808;

			public const int horizontal_adjustment_plane_trans_northing_transform_value = 2131558811;

			public const int horizontal_adjustment_plane_trans_origin_easting_value = 2131558810;

			public const int horizontal_adjustment_plane_trans_origin_northing_value = 2131558809;

			public const int horizontal_adjustment_plane_trans_rotation_angle_value = 2131558813;

			public const int horizontal_adjustment_plane_trans_scale_value = 2131558814;

			public const int image_text = 2131559088;

			public const int image_text_checked = 2131559091;

			public const int image_text_checked_checked = 2131559094;

			public const int image_text_checked_image = 2131559092;

			public const int image_text_checked_text = 2131559093;

			public const int image_text_image = 2131559089;

			public const int image_text_image_image0 = 2131559095;

			public const int image_text_image_image1 = 2131559097;

			public const int image_text_image_text = 2131559096;

			public const int image_text_text = 2131559090;

			public const int image_text_text_image = 2131559098;

			public const int image_text_text_text0 = 2131559099;

			public const int image_text_text_text1 = 2131559100;

			public const int import_crs_file_list = 2131559030;

			public const int import_crs_import_expand = 2131559029;

			public const int import_crs_name_value = 2131559027;

			public const int import_crs_start_import = 2131559028;

			public const int import_dxf_file_list = 2131559035;

			public const int import_dxf_import_expand = 2131559034;

			public const int import_dxf_name_value = 2131559032;

			public const int import_dxf_start_import = 2131559033;

			public const int import_dxf_unit_distance = 2131559031;

			public const int import_export_list_view_layout = 2131559036;

			public const int import_export_list_view_list = 2131559038;

			public const int import_export_list_view_path = 2131559037;

			public const int import_jxl_file_list = 2131559042;

			public const int import_jxl_import_expand = 2131559041;

			public const int import_jxl_name_value = 2131559039;

			public const int import_jxl_start_import = 2131559040;

			public const int import_manage_list = 2131559043;

			public const int import_point_coordinate_from_table_row = 2131559047;

			public const int import_point_coordinate_from_value = 2131559048;

			public const int import_point_file_list = 2131559052;

			public const int import_point_file_type_value = 2131559044;

			public const int import_point_import_expand = 2131559051;

			public const int import_point_layout = 2131558956;

			public const int import_point_preview_footer = 2131559054;

			public const int import_point_preview_footer_text = 2131559055;

			public const int import_point_preview_list = 2131559053;

			public const int import_point_result_failed_line = 2131559057;

			public const int import_point_result_statistics = 2131559056;

			public const int import_point_result_success_points = 2131559058;

			public const int import_point_start_import = 2131559050;

			public const int import_point_template = 2131559045;

			public const int import_point_template_go = 2131559046;

			public const int import_point_unit_distance = 2131559049;

			public const int import_rxl_file_list = 2131559062;

			public const int import_rxl_import_expand = 2131559061;

			public const int import_rxl_name_value = 2131559059;

			public const int import_rxl_start_import = 2131559060;

			public const int internal_battery = 2131558654;

			public const int internal_battery_charging_value = 2131558656;

			public const int internal_battery_power_value = 2131558655;

			public const int internal_internet_apn = 2131559064;

			public const int internal_internet_layout = 2131559063;

			public const int internal_internet_password = 2131559067;

			public const int internal_internet_pin = 2131559065;

			public const int internal_internet_user = 2131559066;

			public const int internal_radio_broadcast_format = 2131559071;

			public const int internal_radio_config_air_link_speed = 2131559073;

			public const int internal_radio_config_forward_error_correction = 2131559076;

			public const int internal_radio_config_ok = 2131559078;

			public const int internal_radio_config_output_power = 2131559077;

			public const int internal_radio_config_protocol_index = 2131559072;

			public const int internal_radio_config_radio_sensitivity = 2131559074;

			public const int internal_radio_config_scrambler = 2131559075;

			public const int internal_radio_layout = 2131559068;

			public const int internal_radio_radio_frequency = 2131559069;

			public const int internal_radio_refresh = 2131559070;

			public const int ip_port_ip = 2131559079;

			public const int ip_port_port = 2131559080;

			public const int ip_port_user_password_ip = 2131559082;

			public const int ip_port_user_password_layout = 2131559081;

			public const int ip_port_user_password_password = 2131559085;

			public const int ip_port_user_password_port = 2131559083;

			public const int ip_port_user_password_user = 2131559084;

			public const int job_azimuth_type = 2131559124;

			public const int job_broadcast_rtcm = 2131559111;

			public const int job_broadcast_rtcm_row = 2131559110;

			public const int job_coordinate_system_new = 2131559114;

			public const int job_coordinate_system_row = 2131559112;

			public const int job_coordinate_system_value = 2131559113;

			public const int job_geoid_row = 2131559117;

			public const int job_geoid_upload = 2131559119;

			public const int job_geoid_value = 2131559118;

			public const int job_grid_direction = 2131559126;

			public const int job_grid_direction_row = 2131559125;

			public const int job_manage_job_list = 2131559135;

			public const int job_manage_new_job = 2131559129;

			public const int job_manage_new_job_go = 2131559131;

			public const int job_manage_new_job_image = 2131559130;

			public const int job_manage_site_calibration = 2131559132;

			public const int job_manage_site_calibration_go = 2131559134;

			public const int job_manage_site_calibration_image = 2131559133;

			public const int job_name_value = 2131559109;

			public const int job_ok = 2131559127;

			public const int job_open = 2131559128;

			public const int job_shift_grid_row = 2131559120;

			public const int job_shift_grid_upload = 2131559122;

			public const int job_shiftgrid_value = 2131559121;

			public const int job_south_azimuth_type_row = 2131559123;

			public const int job_zone_row = 2131559115;

			public const int job_zone_value = 2131559116;

			public const int language_list = 2131559136;

			public const int language_ok = 2131559137;

			public const int laser_off = 2131558452;

			public const int laser_on = 2131558451;

			public const int left = 2131558414;

			public const int left_equal_to_right = 2131558490;

			public const int left_point_container = 2131558917;

			public const int license_activation_date = 2131559142;

			public const int license_expiration_date = 2131559143;

			public const int license_information_help = 2131559145;

			public const int license_information_license = 2131559141;

			public const int license_information_new_license = 2131559144;

			public const int line_number = 2131558942;

			public const int list_footer_progress = 2131559154;

			public const int login_license_help = 2131559140;

			public const int login_license_key = 2131559138;

			public const int login_ok = 2131559139;

			public const int main_fragment_layout_vertical = 2131559155;

			public const int main_grid_view = 2131559156;

			public const int main_grid_view_image = 2131559086;

			public const int main_grid_view_text = 2131559087;

			public const int manage_background_map = 2131559172;

			public const int manage_background_map_go = 2131559174;

			public const int manage_background_map_image = 2131559173;

			public const int manage_coordinate_system = 2131559160;

			public const int manage_coordinate_system_encryption_check = 2131559177;

			public const int manage_coordinate_system_encryption_layout = 2131559176;

			public const int manage_coordinate_system_go = 2131559162;

			public const int manage_coordinate_system_image = 2131559161;

			public const int manage_coordinate_system_standard_geographic_row = 2131559183;

			public const int manage_coordinate_system_standard_geographic_value = 2131559184;

			public const int manage_custom_coordinate_system_layout = 2131559178;

			public const int manage_custom_coordinate_system_list = 2131559180;

			public const int manage_custom_coordinate_system_row = 2131559179;

			public const int manage_data = 2131559163;

			public const int manage_data_go = 2131559165;

			public const int manage_data_image = 2131559164;

			public const int manage_data_list = 2131559186;

			public const int manage_device = 2131559166;

			public const int manage_device_go = 2131559168;

			public const int manage_device_image = 2131559167;

			public const int manage_device_list = 2131559187;

			public const int manage_item_container = 2131559188;

			public const int manage_job_go = 2131559105;

			public const int manage_job_layout = 2131559175;

			public const int manage_rover_base_config = 2131559169;

			public const int manage_rover_base_config_go = 2131559171;

			public const int manage_rover_base_config_image = 2131559170;

			public const int manage_rover_base_config_list = 2131559190;

			public const int manage_rover_base_config_type = 2131559189;

			public const int manage_setting = 2131559157;

			public const int manage_setting_go = 2131559159;

			public const int manage_setting_image = 2131559158;

			public const int manage_standard_coordinate_system_layout = 2131559181;

			public const int manage_standard_coordinate_system_list = 2131559185;

			public const int manage_standard_coordinate_system_row = 2131559182;

			public const int map_bubble_leveling = 2131559194;

			public const int map_camera_container = 2131559193;

			public const int map_fragment_container = 2131559191;

			public const int map_position_container = 2131559195;

			public const int map_settings_auto_scroll = 2131559204;

			public const int map_settings_ok = 2131559205;

			public const int map_snap_to_line_center_point = 2131559210;

			public const int map_snap_to_line_cross_point = 2131559208;

			public const int map_snap_to_line_end_point = 2131559207;

			public const int map_snap_to_line_intersection_point = 2131559209;

			public const int map_snap_to_line_middle_point = 2131559206;

			public const int map_snap_to_line_nearest_point = 2131559211;

			public const int map_snap_to_line_remove_point = 2131559212;

			public const int map_snap_to_location = 2131559213;

			public const int map_survey_operation_container = 2131559196;

			public const int map_view = 2131559197;

			public const int map_view_extends = 2131559199;

			public const int map_view_layer = 2131559198;

			public const int map_view_measure = 2131559203;

			public const int map_view_my_location = 2131559200;

			public const int map_view_snap_to = 2131559201;

			public const int map_view_survey_config = 2131559202;

			public const int measure_rounds_result_action = 2131559216;

			public const int measure_rounds_result_add_round = 2131559218;

			public const int measure_rounds_result_code_value = 2131559321;

			public const int measure_rounds_result_delete_round = 2131559217;

			public const int measure_rounds_result_east_value = 2131559324;

			public const int measure_rounds_result_elevation_value = 2131559325;

			public const int measure_rounds_result_ha_std = 2131559329;

			public const int measure_rounds_result_horizontal_angle = 2131559326;

			public const int measure_rounds_result_north_value = 2131559323;

			public const int measure_rounds_result_ok = 2131559219;

			public const int measure_rounds_result_point_name = 2131559320;

			public const int measure_rounds_result_points = 2131559215;

			public const int measure_rounds_result_round = 2131559214;

			public const int measure_rounds_result_sd_std = 2131559331;

			public const int measure_rounds_result_slop_distance = 2131559328;

			public const int measure_rounds_result_type_value = 2131559322;

			public const int measure_rounds_result_va_std = 2131559330;

			public const int measure_rounds_result_vertical_angle = 2131559327;

			public const int measure_rounds_settings_angle_offset_between_rounds = 2131559227;

			public const int measure_rounds_settings_backsight_included = 2131559224;

			public const int measure_rounds_settings_distance_offset_between_rounds = 2131559229;

			public const int measure_rounds_settings_distance_offset_in_round = 2131559228;

			public const int measure_rounds_settings_face_order = 2131559221;

			public const int measure_rounds_settings_number_of_rounds = 2131559223;

			public const int measure_rounds_settings_observation_order = 2131559222;

			public const int measure_rounds_settings_ok = 2131559220;

			public const int measure_rounds_settings_two_c = 2131559225;

			public const int measure_rounds_settings_two_c_discrepancy = 2131559226;

			public const int name = 2131559101;

			public const int name_check_check = 2131559103;

			public const int name_check_name = 2131559102;

			public const int name_value_name = 2131559230;

			public const int name_value_value = 2131559231;

			public const int neh_table_left = 2131558919;

			public const int neh_table_right = 2131558925;

			public const int network_single_base_link_type = 2131559557;

			public const int network_single_base_protocol_type = 2131559558;

			public const int no_datum_no_projection_geoid_value = 2131559010;

			public const int north_direction_checked = 2131559012;

			public const int north_value_left = 2131558920;

			public const int north_value_right = 2131558926;

			public const int optical_correction_curvature = 2131559238;

			public const int optical_correction_ppm = 2131559235;

			public const int optical_correction_pressure = 2131559234;

			public const int optical_correction_refraction = 2131559236;

			public const int optical_correction_refraction_check = 2131559237;

			public const int optical_correction_table = 2131559232;

			public const int optical_correction_temperature = 2131559233;

			public const int optical_survey_settings_face_order = 2131559239;

			public const int optical_survey_settings_ok = 2131559241;

			public const int optical_survey_settings_stakeout_perspective = 2131559240;

			public const int orientaton = 2131558947;

			public const int pi_ls1 = 2131558556;

			public const int pi_ls2 = 2131558558;

			public const int point_code_value = 2131559300;

			public const int point_define = 2131559017;

			public const int point_filter_cancel = 2131559289;

			public const int point_filter_list = 2131559288;

			public const int point_filter_list_flag = 2131559297;

			public const int point_filter_list_library = 2131559298;

			public const int point_filter_list_solution_type = 2131559299;

			public const int point_filter_ok = 2131559290;

			public const int point_height_value = 2131559020;

			public const int point_latitude_value = 2131559018;

			public const int point_longitude_value = 2131559019;

			public const int point_measure = 2131559016;

			public const int point_name_value = 2131559014;

			public const int point_name_value_left = 2131558918;

			public const int point_name_value_right = 2131558924;

			public const int point_number = 2131558941;

			public const int point_pair_list = 2131558930;

			public const int point_pair_point0_east_value = 2131558934;

			public const int point_pair_point0_elevation_value = 2131558935;

			public const int point_pair_point0_name_value = 2131558932;

			public const int point_pair_point0_north_value = 2131558933;

			public const int point_pair_point0_table = 2131558931;

			public const int point_pair_point1_east_value = 2131558939;

			public const int point_pair_point1_elevation_value = 2131558940;

			public const int point_pair_point1_name_value = 2131558937;

			public const int point_pair_point1_north_value = 2131558938;

			public const int point_pair_point1_table = 2131558936;

			public const int point_select = 2131559015;

			public const int polygon_number = 2131558943;

			public const int position_report_collapse_expand = 2131559393;

			public const int position_report_correction_age_row = 2131559363;

			public const int position_report_correction_age_text = 2131559364;

			public const int position_report_correction_age_value = 2131559365;

			public const int position_report_east_lite_row = 2131559378;

			public const int position_report_east_lite_text = 2131559379;

			public const int position_report_east_lite_value = 2131559380;

			public const int position_report_east_row = 2131559336;

			public const int position_report_east_text = 2131559337;

			public const int position_report_east_value = 2131559338;

			public const int position_report_elevation_lite_row = 2131559381;

			public const int position_report_elevation_lite_text = 2131559382;

			public const int position_report_elevation_lite_value = 2131559383;

			public const int position_report_elevation_row = 2131559339;

			public const int position_report_elevation_text = 2131559340;

			public const int position_report_elevation_value = 2131559341;

			public const int position_report_full_table = 2131559332;

			public const int position_report_h_precision_text_lite = 2131559368;

			public const int position_report_h_precision_value = 2131559353;

			public const int position_report_h_precision_value_lite = 2131559369;

			public const int position_report_height_lite_row = 2131559390;

			public const int position_report_height_lite_text = 2131559391;

			public const int position_report_height_lite_value = 2131559392;

			public const int position_report_height_row = 2131559348;

			public const int position_report_height_text = 2131559349;

			public const int position_report_height_value = 2131559350;

			public const int position_report_horizontal_precision_row = 2131559351;

			public const int position_report_horizontal_precision_text = 2131559352;

			public const int position_report_latitude_lite_row = 2131559384;

			public const int position_report_latitude_lite_text = 2131559385;

			public const int position_report_latitude_lite_value = 2131559386;

			public const int position_report_latitude_row = 2131559342;

			public const int position_report_latitude_text = 2131559343;

			public const int position_report_latitude_value = 2131559344;

			public const int position_report_lite_expand_table = 2131559374;

			public const int position_report_lite_layout = 2131559367;

			public const int position_report_longitude_lite_row = 2131559387;

			public const int position_report_longitude_lite_text = 2131559388;

			public const int position_report_longitude_lite_value = 2131559389;

			public const int position_report_longitude_row = 2131559345;

			public const int position_report_longitude_text = 2131559346;

			public const int position_report_longitude_value = 2131559347;

			public const int position_report_north_lite_row = 2131559375;

			public const int position_report_north_lite_text = 2131559376;

			public const int position_report_north_lite_value = 2131559377;

			public const int position_report_north_row = 2131559333;

			public const int position_report_north_text = 2131559334;

			public const int position_report_north_value = 2131559335;

			public const int position_report_pdop_row = 2131559357;

			public const int position_report_pdop_text = 2131559358;

			public const int position_report_pdop_value = 2131559359;

			public const int position_report_solution_type_row = 2131559360;

			public const int position_report_solution_type_text = 2131559361;

			public const int position_report_solution_type_text_lite = 2131559372;

			public const int position_report_solution_type_value = 2131559362;

			public const int position_report_solution_type_value_lite = 2131559373;

			public const int position_report_v_precision_text_lite = 2131559370;

			public const int position_report_v_precision_value = 2131559356;

			public const int position_report_v_precision_value_lite = 2131559371;

			public const int position_report_vertical_precision_row = 2131559354;

			public const int position_report_vertical_precision_text = 2131559355;

			public const int prism_constant = 2131560173;

			public const int progress_dialog_view_button = 2131559397;

			public const int progress_dialog_view_divider = 2131559396;

			public const int progress_dialog_view_progress = 2131559394;

			public const int progress_dialog_view_text = 2131559395;

			public const int projection_layout = 2131558815;

			public const int projection_table = 2131558816;

			public const int property_subscription_list = 2131559468;

			public const int receiver_base_antenna_height = 2131559418;

			public const int receiver_base_antenna_horizontal_offset = 2131559415;

			public const int receiver_base_antenna_horizontal_offset_row = 2131559414;

			public const int receiver_base_antenna_measure_to_row = 2131559412;

			public const int receiver_base_antenna_model = 2131559411;

			public const int receiver_base_antenna_type = 2131559410;

			public const int receiver_base_antenna_type_row = 2131559409;

			public const int receiver_base_antenna_vertical_offset = 2131559417;

			public const int receiver_base_antenna_vertical_offset_row = 2131559416;

			public const int receiver_base_blh_table = 2131559431;

			public const int receiver_base_config_name = 2131559398;

			public const int receiver_base_config_save = 2131559435;

			public const int receiver_base_config_select = 2131559399;

			public const int receiver_base_coor_type_value = 2131559422;

			public const int receiver_base_east_value = 2131559425;

			public const int receiver_base_elevation_value = 2131559426;

			public const int receiver_base_height_value = 2131559434;

			public const int receiver_base_latitude_value = 2131559432;

			public const int receiver_base_longitude_value = 2131559433;

			public const int receiver_base_measure_to = 2131559413;

			public const int receiver_base_neh_table = 2131559423;

			public const int receiver_base_north_value = 2131559424;

			public const int receiver_base_rtk_bluetooth = 2131559406;

			public const int receiver_base_rtk_bluetooth_check = 2131559407;

			public const int receiver_base_rtk_bluetooth_go = 2131559408;

			public const int receiver_base_rtk_network = 2131559403;

			public const int receiver_base_rtk_network_check = 2131559404;

			public const int receiver_base_rtk_network_go = 2131559405;

			public const int receiver_base_rtk_radio = 2131559400;

			public const int receiver_base_rtk_radio_check = 2131559401;

			public const int receiver_base_rtk_radio_go = 2131559402;

			public const int receiver_base_site_base_index_value = 2131559419;

			public const int receiver_base_site_container = 2131559421;

			public const int receiver_base_site_value = 2131559420;

			public const int receiver_base_start = 2131559436;

			public const int receiver_base_stop = 2131559437;

			public const int receiver_base_x_value = 2131559428;

			public const int receiver_base_xyz_table = 2131559427;

			public const int receiver_base_y_value = 2131559429;

			public const int receiver_base_z_value = 2131559430;

			public const int receiver_connect = 2131558448;

			public const int receiver_connect_device_name_value = 2131559438;

			public const int receiver_connect_device_new = 2131559439;

			public const int receiver_detail_slide_view_pager = 2131559445;

			public const int receiver_disconnect = 2131558449;

			public const int receiver_disconnect_expand = 2131559440;

			public const int receiver_file_create_time = 2131559442;

			public const int receiver_file_item_file_name = 2131559441;

			public const int receiver_file_list = 2131559444;

			public const int receiver_file_size = 2131559443;

			public const int receiver_property_antenna_serial_number_row = 2131559458;

			public const int receiver_property_antenna_serial_number_value = 2131559459;

			public const int receiver_property_firmware_expire_date = 2131559465;

			public const int receiver_property_firmware_expire_date_row = 2131559464;

			public const int receiver_property_firmware_version_row = 2131559462;

			public const int receiver_property_firmware_version_value = 2131559463;

			public const int receiver_property_firmware_warranty_date = 2131559467;

			public const int receiver_property_firmware_warranty_date_row = 2131559466;

			public const int receiver_property_installed_memory = 2131559455;

			public const int receiver_property_installed_memory_row = 2131559454;

			public const int receiver_property_internal_antenna_id_row = 2131559460;

			public const int receiver_property_internal_antenna_id_value = 2131559461;

			public const int receiver_property_model_row = 2131559448;

			public const int receiver_property_model_value = 2131559449;

			public const int receiver_property_number_of_channels = 2131559457;

			public const int receiver_property_number_of_channels_row = 2131559456;

			public const int receiver_property_receiver_id = 2131559453;

			public const int receiver_property_receiver_id_row = 2131559452;

			public const int receiver_property_serial_number_row = 2131559450;

			public const int receiver_property_serial_number_value = 2131559451;

			public const int receiver_property_system_name_row = 2131559446;

			public const int receiver_property_system_name_value = 2131559447;

			public const int receiver_rover_config_name_value = 2131559469;

			public const int receiver_rover_config_save = 2131559483;

			public const int receiver_rover_config_start = 2131559484;

			public const int receiver_rover_config_stop = 2131559485;

			public const int receiver_rover_rtk_bluetooth = 2131559477;

			public const int receiver_rover_rtk_bluetooth_check = 2131559478;

			public const int receiver_rover_rtk_bluetooth_go = 2131559479;

			public const int receiver_rover_rtk_network = 2131559474;

			public const int receiver_rover_rtk_network_check = 2131559475;

			public const int receiver_rover_rtk_network_go = 2131559476;

			public const int receiver_rover_rtk_radio = 2131559471;

			public const int receiver_rover_rtk_radio_check = 2131559472;

			public const int receiver_rover_rtk_radio_go = 2131559473;

			public const int receiver_rover_rtx = 2131559480;

			public const int receiver_rover_rtx_check = 2131559481;

			public const int receiver_rover_rtx_go = 2131559482;

			public const int receiver_rover_select = 2131559470;

			public const int receiver_status_base_antenna_height_value = 2131559505;

			public const int receiver_status_base_height_value = 2131559504;

			public const int receiver_status_base_index_value = 2131559507;

			public const int receiver_status_base_latitude_value = 2131559502;

			public const int receiver_status_base_line_value = 2131559506;

			public const int receiver_status_base_longitude_value = 2131559503;

			public const int receiver_status_beidou_tracked_value = 2131559511;

			public const int receiver_status_beidou_used_value = 2131559518;

			public const int receiver_status_correction_age_value = 2131559493;

			public const int receiver_status_galileo_tracked_value = 2131559512;

			public const int receiver_status_galileo_used_value = 2131559519;

			public const int receiver_status_glonass_tracked_value = 2131559510;

			public const int receiver_status_glonass_used_value = 2131559517;

			public const int receiver_status_gps_tracked_value = 2131559509;

			public const int receiver_status_gps_used_value = 2131559516;

			public const int receiver_status_h_precision_value = 2131559489;

			public const int receiver_status_height_rtx = 2131559497;

			public const int receiver_status_height_value = 2131559488;

			public const int receiver_status_latitude_rtx = 2131559495;

			public const int receiver_status_latitude_value = 2131559486;

			public const int receiver_status_longitude_rtx = 2131559496;

			public const int receiver_status_longitude_value = 2131559487;

			public const int receiver_status_pdop_value = 2131559491;

			public const int receiver_status_qzss_tracked_value = 2131559514;

			public const int receiver_status_qzss_used_value = 2131559521;

			public const int receiver_status_reference_frame = 2131559498;

			public const int receiver_status_reference_system_epoch = 2131559499;

			public const int receiver_status_reference_system_tectonic_plate = 2131559500;

			public const int receiver_status_rtx_layout = 2131559494;

			public const int receiver_status_rtx_position_type = 2131559501;

			public const int receiver_status_satellites_tracked = 2131559508;

			public const int receiver_status_satellites_used = 2131559515;

			public const int receiver_status_sbas_tracked_value = 2131559513;

			public const int receiver_status_sbas_used_value = 2131559520;

			public const int receiver_status_solution_type_value = 2131559492;

			public const int receiver_status_v_precision_value = 2131559490;

			public const int residual_rms_residual_value = 2131559523;

			public const int residual_rms_rms_value = 2131559522;

			public const int right = 2131558415;

			public const int right_point_container = 2131558923;

			public const int road_calculate = 2131559541;

			public const int road_check = 2131559540;

			public const int road_define_cross_section_alignment_row = 2131559536;

			public const int road_define_horizontal_alignment_go = 2131559533;

			public const int road_define_horizontal_alignment_row = 2131559532;

			public const int road_define_horizontal_item_index = 2131558533;

			public const int road_define_horizontal_items_direction_value = 2131558542;

			public const int road_define_horizontal_items_end_radius_value = 2131558541;

			public const int road_define_horizontal_items_end_station_value = 2131558538;

			public const int road_define_horizontal_items_index_check = 2131558534;

			public const int road_define_horizontal_items_length_value = 2131558537;

			public const int road_define_horizontal_items_start_radius_text = 2131558539;

			public const int road_define_horizontal_items_start_radius_value = 2131558540;

			public const int road_define_horizontal_items_start_station_value = 2131558536;

			public const int road_define_horizontal_items_type = 2131558535;

			public const int road_define_horizontal_pi_item_index = 2131558563;

			public const int road_define_horizontal_pi_item_index_check = 2131558564;

			public const int road_define_interval = 2131559539;

			public const int road_define_interval_distance_row = 2131559538;

			public const int road_define_name_row = 2131559530;

			public const int road_define_name_value = 2131559531;

			public const int road_define_transverse_alignment_go = 2131559537;

			public const int road_define_transverse_item_index = 2131558501;

			public const int road_define_transverse_item_index_check = 2131558502;

			public const int road_define_transverse_item_slope_value = 2131558504;

			public const int road_define_transverse_item_width_value = 2131558503;

			public const int road_define_vertical_add = 2131558579;

			public const int road_define_vertical_alignment_go = 2131559535;

			public const int road_define_vertical_alignment_row = 2131559534;

			public const int road_define_vertical_cancel = 2131558578;

			public const int road_station_check = 2131559529;

			public const int row_collapse_expand_collapse = 2131559548;

			public const int row_collapse_expand_expand = 2131559549;

			public const int row_collapse_expand_layout = 2131559546;

			public const int row_collapse_expand_text = 2131559547;

			public const int rtk_bluetooth_action_layout = 2131559554;

			public const int rtk_bluetooth_available_devices = 2131559553;

			public const int rtk_bluetooth_base_layout = 2131559550;

			public const int rtk_bluetooth_base_ok = 2131559552;

			public const int rtk_bluetooth_broadcast_format = 2131559551;

			public const int rtk_bluetooth_rover_ok = 2131559556;

			public const int rtk_bluetooth_scan = 2131559555;

			public const int rtk_network_broadcast_format = 2131559563;

			public const int rtk_network_broadcast_format_layout = 2131559562;

			public const int rtk_network_mount_point_layout = 2131559559;

			public const int rtk_network_mount_point_refresh = 2131559561;

			public const int rtk_network_mount_point_value = 2131559560;

			public const int rtk_network_ok = 2131559564;

			public const int rtk_radio_internal_radio_config = 2131559567;

			public const int rtk_radio_layout = 2131559565;

			public const int rtk_radio_link_type = 2131559566;

			public const int rtk_radio_ok = 2131559568;

			public const int rtx_link_type = 2131559569;

			public const int rtx_ok = 2131559572;

			public const int rtx_stream = 2131559571;

			public const int rtx_stream_layout = 2131559570;

			public const int satellite_detail_beidou = 2131559582;

			public const int satellite_detail_beidou_checked = 2131559581;

			public const int satellite_detail_beidou_checked_row = 2131559580;

			public const int satellite_detail_elev_mask = 2131559592;

			public const int satellite_detail_elev_mask_value = 2131559593;

			public const int satellite_detail_galileo = 2131559585;

			public const int satellite_detail_galileo_checked = 2131559584;

			public const int satellite_detail_galileo_checked_row = 2131559583;

			public const int satellite_detail_glonass = 2131559579;

			public const int satellite_detail_glonass_checked = 2131559578;

			public const int satellite_detail_glonass_checked_row = 2131559577;

			public const int satellite_detail_gps = 2131559576;

			public const int satellite_detail_gps_checked = 2131559575;

			public const int satellite_detail_gps_checked_row = 2131559574;

			public const int satellite_detail_list = 2131559598;

			public const int satellite_detail_ok = 2131559594;

			public const int satellite_detail_qzss = 2131559588;

			public const int satellite_detail_qzss_checked = 2131559587;

			public const int satellite_detail_qzss_checked_row = 2131559586;

			public const int satellite_detail_sbas = 2131559591;

			public const int satellite_detail_sbas_checked = 2131559590;

			public const int satellite_detail_sbas_checked_row = 2131559589;

			public const int satellite_detail_slide_view_pager = 2131559573;

			public const int satellite_diagram = 2131559595;

			public const int satellite_diagram_name = 2131559596;

			public const int satellite_diagram_view = 2131559597;

			public const int satellite_icon = 2131558454;

			public const int satellite_list_azimuth_value = 2131559602;

			public const int satellite_list_elev_value = 2131559603;

			public const int satellite_list_enable = 2131559601;

			public const int satellite_list_no_value = 2131559599;

			public const int satellite_list_snr1_value = 2131559604;

			public const int satellite_list_snr2_value = 2131559605;

			public const int satellite_list_snr2c_value = 2131559606;

			public const int satellite_list_snr5_value = 2131559607;

			public const int satellite_list_used_value = 2131559600;

			public const int satellite_sky_plot = 2131559608;

			public const int select_file_layout = 2131559609;

			public const int select_file_list = 2131559611;

			public const int select_file_name = 2131559612;

			public const int select_file_path = 2131559610;

			public const int setting_decimal_angle = 2131559624;

			public const int setting_decimal_area = 2131559623;

			public const int setting_decimal_distance = 2131559622;

			public const int setting_decimal_pressure = 2131559626;

			public const int setting_decimal_row = 2131559620;

			public const int setting_decimal_table = 2131559621;

			public const int setting_decimal_temperature = 2131559625;

			public const int setting_misc_camera_check = 2131559640;

			public const int setting_misc_camera_row = 2131559639;

			public const int setting_misc_data_order = 2131559642;

			public const int setting_misc_data_order_row = 2131559641;

			public const int setting_misc_filter_instrument_name_check = 2131559638;

			public const int setting_misc_filter_instrument_name_row = 2131559637;

			public const int setting_misc_row = 2131559635;

			public const int setting_misc_table = 2131559636;

			public const int setting_tolerance_horizontal_angle = 2131559632;

			public const int setting_tolerance_horizontal_precision = 2131559629;

			public const int setting_tolerance_pdop = 2131559631;

			public const int setting_tolerance_row = 2131559627;

			public const int setting_tolerance_slop_distance = 2131559634;

			public const int setting_tolerance_table = 2131559628;

			public const int setting_tolerance_vertical_angle = 2131559633;

			public const int setting_tolerance_vertical_precision = 2131559630;

			public const int setting_unit_angle = 2131559617;

			public const int setting_unit_area = 2131559616;

			public const int setting_unit_distance = 2131559615;

			public const int setting_unit_pressure = 2131559619;

			public const int setting_unit_row = 2131559613;

			public const int setting_unit_table = 2131559614;

			public const int setting_unit_temperature = 2131559618;

			public const int single_point_warning = 2131559366;

			public const int site_calibration_constant_row = 2131559716;

			public const int site_calibration_constant_table = 2131559715;

			public const int site_calibration_constant_value = 2131559717;

			public const int site_calibration_inclined_plane_constant_value = 2131559724;

			public const int site_calibration_inclined_plane_origin_easting_value = 2131559721;

			public const int site_calibration_inclined_plane_origin_northing_value = 2131559720;

			public const int site_calibration_inclined_plane_row = 2131559719;

			public const int site_calibration_inclined_plane_slope_east_value = 2131559723;

			public const int site_calibration_inclined_plane_slope_north_value = 2131559722;

			public const int site_calibration_inclined_plane_table = 2131559718;

			public const int site_calibration_plane_easting_transform_value = 2131559712;

			public const int site_calibration_plane_northing_transform_value = 2131559711;

			public const int site_calibration_plane_origin_easting_value = 2131559710;

			public const int site_calibration_plane_origin_northing_value = 2131559709;

			public const int site_calibration_plane_trans_rotation_value = 2131559713;

			public const int site_calibration_plane_trans_row = 2131559708;

			public const int site_calibration_plane_trans_scale_value = 2131559714;

			public const int site_calibration_plane_trans_table = 2131559707;

			public const int site_calibration_residual_rms = 2131559725;

			public const int site_calibration_residual_rms_row = 2131559726;

			public const int site_calibration_result_apply = 2131559727;

			public const int slide_view_pager_cursor = 2131559731;

			public const int slide_view_pager_slide_container = 2131559730;

			public const int slide_view_pager_title_container = 2131559729;

			public const int slide_view_pager_under_line = 2131559732;

			public const int slide_view_pager_upper_line = 2131559728;

			public const int slide_view_pager_viewpager = 2131559733;

			public const int south_azimuth_checked = 2131559011;

			public const int spinner_dropdown = 2131559734;

			public const int spinner_text = 2131559735;

			public const int splash_screen_version_number = 2131559736;

			public const int stakeout_alignment_bubble_leveling = 2131559739;

			public const int stakeout_alignment_camera_container = 2131559738;

			public const int stakeout_alignment_camera_layout = 2131559737;

			public const int stakeout_alignment_define = 2131559746;

			public const int stakeout_alignment_design_elevation_row = 2131559762;

			public const int stakeout_alignment_elevation_value = 2131559763;

			public const int stakeout_alignment_forward_backward_row = 2131559774;

			public const int stakeout_alignment_forward_backward_text = 2131559775;

			public const int stakeout_alignment_forward_backward_value = 2131559776;

			public const int stakeout_alignment_left_right_row = 2131559777;

			public const int stakeout_alignment_left_right_text = 2131559778;

			public const int stakeout_alignment_left_right_value = 2131559779;

			public const int stakeout_alignment_name = 2131559744;

			public const int stakeout_alignment_name_row = 2131559743;

			public const int stakeout_alignment_navigation = 2131559741;

			public const int stakeout_alignment_offset = 2131559752;

			public const int stakeout_alignment_offset_row = 2131559751;

			public const int stakeout_alignment_offset_value = 2131559753;

			public const int stakeout_alignment_operation_layout = 2131559742;

			public const int stakeout_alignment_optical_define = 2131559799;

			public const int stakeout_alignment_optical_design_elevation_row = 2131559814;

			public const int stakeout_alignment_optical_elevation_value = 2131559815;

			public const int stakeout_alignment_optical_forward_backward_row = 2131559830;

			public const int stakeout_alignment_optical_forward_backward_text = 2131559831;

			public const int stakeout_alignment_optical_forward_backward_value = 2131559832;

			public const int stakeout_alignment_optical_left_right_row = 2131559833;

			public const int stakeout_alignment_optical_left_right_text = 2131559834;

			public const int stakeout_alignment_optical_left_right_value = 2131559835;

			public const int stakeout_alignment_optical_name = 2131559797;

			public const int stakeout_alignment_optical_name_row = 2131559796;

			public const int stakeout_alignment_optical_offset = 2131559804;

			public const int stakeout_alignment_optical_offset_row = 2131559803;

			public const int stakeout_alignment_optical_offset_value = 2131559805;

			public const int stakeout_alignment_optical_select = 2131559798;

			public const int stakeout_alignment_optical_station_left = 2131559801;

			public const int stakeout_alignment_optical_station_right = 2131559802;

			public const int stakeout_alignment_optical_station_value = 2131559800;

			public const int stakeout_alignment_position_container = 2131559740;

			public const int stakeout_alignment_select = 2131559745;

			public const int stakeout_alignment_station_left = 2131559749;

			public const int stakeout_alignment_station_right = 2131559750;

			public const int stakeout_alignment_station_row = 2131559747;

			public const int stakeout_alignment_station_value = 2131559748;

			public const int stakeout_cross_section_offset = 2131559757;

			public const int stakeout_cross_section_offset_row = 2131559756;

			public const int stakeout_current_station = 2131559767;

			public const int stakeout_current_station_row = 2131559766;

			public const int stakeout_east_row = 2131559760;

			public const int stakeout_easting_value = 2131559761;

			public const int stakeout_elevation_row = 2131559922;

			public const int stakeout_elevation_value = 2131559923;

			public const int stakeout_end = 2131559791;

			public const int stakeout_end_and_save = 2131559792;

			public const int stakeout_guide_type = 2131559947;

			public const int stakeout_layout = 2131559795;

			public const int stakeout_line_bubble_leveling = 2131559845;

			public const int stakeout_line_camera_container = 2131559844;

			public const int stakeout_line_camera_layout = 2131559843;

			public const int stakeout_line_define = 2131559853;

			public const int stakeout_line_design_elevation_row = 2131559861;

			public const int stakeout_line_elevation_value = 2131559862;

			public const int stakeout_line_forward_backward_row = 2131559866;

			public const int stakeout_line_forward_backward_text = 2131559867;

			public const int stakeout_line_forward_backward_value = 2131559868;

			public const int stakeout_line_left_right_row = 2131559869;

			public const int stakeout_line_left_right_text = 2131559870;

			public const int stakeout_line_left_right_value = 2131559871;

			public const int stakeout_line_name = 2131559850;

			public const int stakeout_line_name_row = 2131559849;

			public const int stakeout_line_navigation = 2131559847;

			public const int stakeout_line_offset = 2131559859;

			public const int stakeout_line_offset_row = 2131559858;

			public const int stakeout_line_offset_value = 2131559860;

			public const int stakeout_line_operation_layout = 2131559848;

			public const int stakeout_line_position_container = 2131559846;

			public const int stakeout_line_select_from_list = 2131559851;

			public const int stakeout_line_select_from_map = 2131559852;

			public const int stakeout_line_station_left = 2131559856;

			public const int stakeout_line_station_right = 2131559857;

			public const int stakeout_line_station_row = 2131559854;

			public const int stakeout_line_station_value = 2131559855;

			public const int stakeout_measure = 2131559793;

			public const int stakeout_navigation_compass = 2131559908;

			public const int stakeout_navigation_distance = 2131559907;

			public const int stakeout_navigation_horizontal_precision = 2131559903;

			public const int stakeout_navigation_pdop = 2131559905;

			public const int stakeout_navigation_point = 2131559909;

			public const int stakeout_navigation_solution_type = 2131559906;

			public const int stakeout_navigation_vertical_precision = 2131559904;

			public const int stakeout_north_row = 2131559758;

			public const int stakeout_northing_value = 2131559759;

			public const int stakeout_optical_cross_section_offset = 2131559809;

			public const int stakeout_optical_cross_section_offset_row = 2131559808;

			public const int stakeout_optical_current_station = 2131559819;

			public const int stakeout_optical_current_station_row = 2131559818;

			public const int stakeout_optical_down_up_row = 2131559836;

			public const int stakeout_optical_down_up_text = 2131559837;

			public const int stakeout_optical_down_up_value = 2131559838;

			public const int stakeout_optical_east_row = 2131559812;

			public const int stakeout_optical_easting_value = 2131559813;

			public const int stakeout_optical_elevation_row = 2131559936;

			public const int stakeout_optical_elevation_value = 2131559937;

			public const int stakeout_optical_end = 2131559840;

			public const int stakeout_optical_end_and_save = 2131559841;

			public const int stakeout_optical_horizontal_angle_offset_row = 2131559828;

			public const int stakeout_optical_horizontal_angle_offset_value = 2131559829;

			public const int stakeout_optical_horizontal_angle_row = 2131559826;

			public const int stakeout_optical_horizontal_angle_value = 2131559827;

			public const int stakeout_optical_layout = 2131559872;

			public const int stakeout_optical_line_define = 2131559878;

			public const int stakeout_optical_line_design_elevation_row = 2131559886;

			public const int stakeout_optical_line_down_up_row = 2131559900;

			public const int stakeout_optical_line_down_up_text = 2131559901;

			public const int stakeout_optical_line_down_up_value = 2131559902;

			public const int stakeout_optical_line_elevation_value = 2131559887;

			public const int stakeout_optical_line_forward_backward_row = 2131559894;

			public const int stakeout_optical_line_forward_backward_text = 2131559895;

			public const int stakeout_optical_line_forward_backward_value = 2131559896;

			public const int stakeout_optical_line_left_right_row = 2131559897;

			public const int stakeout_optical_line_left_right_text = 2131559898;

			public const int stakeout_optical_line_left_right_value = 2131559899;

			public const int stakeout_optical_line_name = 2131559875;

			public const int stakeout_optical_line_name_row = 2131559874;

			public const int stakeout_optical_line_offset = 2131559884;

			public const int stakeout_optical_line_offset_row = 2131559883;

			public const int stakeout_optical_line_offset_value = 2131559885;

			public const int stakeout_optical_line_select_from_list = 2131559876;

			public const int stakeout_optical_line_select_from_map = 2131559877;

			public const int stakeout_optical_line_station_left = 2131559881;

			public const int stakeout_optical_line_station_right = 2131559882;

			public const int stakeout_optical_line_station_row = 2131559879;

			public const int stakeout_optical_line_station_value = 2131559880;

			public const int stakeout_optical_line_table = 2131559873;

			public const int stakeout_optical_navigation = 2131559794;

			public const int stakeout_optical_north_row = 2131559810;

			public const int stakeout_optical_northing_value = 2131559811;

			public const int stakeout_optical_point_code_row = 2131559934;

			public const int stakeout_optical_point_code_value = 2131559935;

			public const int stakeout_optical_point_container = 2131559933;

			public const int stakeout_optical_point_down_up_row = 2131559944;

			public const int stakeout_optical_point_down_up_text = 2131559945;

			public const int stakeout_optical_point_down_up_value = 2131559946;

			public const int stakeout_optical_point_forward_backward_row = 2131559938;

			public const int stakeout_optical_point_forward_backward_text = 2131559939;

			public const int stakeout_optical_point_forward_backward_value = 2131559940;

			public const int stakeout_optical_point_left_right_row = 2131559941;

			public const int stakeout_optical_point_left_right_text = 2131559942;

			public const int stakeout_optical_point_left_right_value = 2131559943;

			public const int stakeout_optical_point_name_row = 2131559931;

			public const int stakeout_optical_point_name_value = 2131559932;

			public const int stakeout_optical_point_operation = 2131559839;

			public const int stakeout_optical_point_table = 2131559930;

			public const int stakeout_optical_stakeout_type_row = 2131559806;

			public const int stakeout_optical_stakeout_type_value = 2131559807;

			public const int stakeout_optical_start = 2131559842;

			public const int stakeout_optical_to_alignment_offset = 2131559822;

			public const int stakeout_optical_to_alignment_offset_row = 2131559820;

			public const int stakeout_optical_to_alignment_offset_text = 2131559821;

			public const int stakeout_optical_to_line_offset = 2131559890;

			public const int stakeout_optical_to_line_offset_row = 2131559888;

			public const int stakeout_optical_to_line_offset_text = 2131559889;

			public const int stakeout_optical_to_target_offset = 2131559825;

			public const int stakeout_optical_to_target_offset_row = 2131559823;

			public const int stakeout_optical_to_target_offset_text = 2131559824;

			public const int stakeout_optical_to_vertical_line_offset = 2131559893;

			public const int stakeout_optical_to_vertical_line_offset_row = 2131559891;

			public const int stakeout_optical_to_vertical_line_offset_text = 2131559892;

			public const int stakeout_optical_tolerance_row = 2131559816;

			public const int stakeout_optical_tolerance_value = 2131559817;

			public const int stakeout_point_bubble_leveling = 2131559912;

			public const int stakeout_point_camera_container = 2131559911;

			public const int stakeout_point_camera_layout = 2131559910;

			public const int stakeout_point_code_row = 2131559920;

			public const int stakeout_point_code_value = 2131559921;

			public const int stakeout_point_container = 2131559919;

			public const int stakeout_point_forward_backward_row = 2131559924;

			public const int stakeout_point_forward_backward_text = 2131559925;

			public const int stakeout_point_forward_backward_value = 2131559926;

			public const int stakeout_point_left_right_row = 2131559927;

			public const int stakeout_point_left_right_text = 2131559928;

			public const int stakeout_point_left_right_value = 2131559929;

			public const int stakeout_point_name_row = 2131559917;

			public const int stakeout_point_name_value = 2131559918;

			public const int stakeout_point_navigation = 2131559914;

			public const int stakeout_point_operation = 2131559789;

			public const int stakeout_point_operation_layout = 2131559915;

			public const int stakeout_point_position_container = 2131559913;

			public const int stakeout_point_table = 2131559916;

			public const int stakeout_settings_ok = 2131559948;

			public const int stakeout_stakeout_type_row = 2131559754;

			public const int stakeout_stakeout_type_value = 2131559755;

			public const int stakeout_start = 2131559790;

			public const int stakeout_to_alignment_offset = 2131559770;

			public const int stakeout_to_alignment_offset_row = 2131559768;

			public const int stakeout_to_alignment_offset_text = 2131559769;

			public const int stakeout_to_east_row = 2131559783;

			public const int stakeout_to_east_text = 2131559784;

			public const int stakeout_to_east_value = 2131559785;

			public const int stakeout_to_line_offset = 2131559865;

			public const int stakeout_to_line_offset_row = 2131559863;

			public const int stakeout_to_line_offset_text = 2131559864;

			public const int stakeout_to_north_row = 2131559780;

			public const int stakeout_to_north_text = 2131559781;

			public const int stakeout_to_north_value = 2131559782;

			public const int stakeout_to_target_offset = 2131559773;

			public const int stakeout_to_target_offset_row = 2131559771;

			public const int stakeout_to_target_offset_text = 2131559772;

			public const int stakeout_to_up_row = 2131559786;

			public const int stakeout_to_up_text = 2131559787;

			public const int stakeout_to_up_value = 2131559788;

			public const int stakeout_tolerance_row = 2131559764;

			public const int stakeout_tolerance_value = 2131559765;

			public const int start = 2131558416;

			public const int start_radius = 2131558524;

			public const int static_position_container = 2131559950;

			public const int static_position_row = 2131559949;

			public const int static_survey_clear_memory = 2131559954;

			public const int static_survey_log_duration_value = 2131559959;

			public const int static_survey_log_file_value = 2131559952;

			public const int static_survey_log_interval_value = 2131559960;

			public const int static_survey_log_state_value = 2131559951;

			public const int static_survey_path = 2131559961;

			public const int static_survey_point_code_row = 2131559957;

			public const int static_survey_point_code_value = 2131559958;

			public const int static_survey_point_name_row = 2131559955;

			public const int static_survey_point_name_value = 2131559956;

			public const int static_survey_receiver_momery_available_value = 2131559953;

			public const int static_survey_select_path = 2131559962;

			public const int static_survey_start = 2131559963;

			public const int static_survey_stop = 2131559964;

			public const int station_setup_backsight_azimuth = 2131559990;

			public const int station_setup_backsight_measure = 2131559994;

			public const int station_setup_backsight_measure_method = 2131559992;

			public const int station_setup_backsight_measure_method_row = 2131559991;

			public const int station_setup_backsight_point_code = 2131559987;

			public const int station_setup_backsight_point_code_editable = 2131559988;

			public const int station_setup_backsight_point_name = 2131559984;

			public const int station_setup_backsight_point_name_editable = 2131559985;

			public const int station_setup_backsight_points = 2131559995;

			public const int station_setup_backsight_row = 2131559982;

			public const int station_setup_backsight_table = 2131559983;

			public const int station_setup_bakcsight_container = 2131559986;

			public const int station_setup_corrections_row = 2131559966;

			public const int station_setup_resection_calc = 2131559993;

			public const int station_setup_station_container = 2131559971;

			public const int station_setup_station_east = 2131559976;

			public const int station_setup_station_east_error = 2131559979;

			public const int station_setup_station_elevation = 2131559977;

			public const int station_setup_station_elevation_error = 2131559980;

			public const int station_setup_station_instrument_height = 2131559974;

			public const int station_setup_station_north = 2131559975;

			public const int station_setup_station_north_error = 2131559978;

			public const int station_setup_station_orientation_error = 2131559981;

			public const int station_setup_station_point_code = 2131559972;

			public const int station_setup_station_point_code_editable = 2131559973;

			public const int station_setup_station_point_name = 2131559969;

			public const int station_setup_station_point_name_editable = 2131559970;

			public const int station_setup_station_row = 2131559967;

			public const int station_setup_station_table = 2131559968;

			public const int station_setup_target_height = 2131559989;

			public const int station_setup_type = 2131559965;

			public const int stop_and_go_position_container = 2131559997;

			public const int stop_and_go_position_row = 2131559996;

			public const int stop_and_go_survey_clear_memory = 2131560001;

			public const int stop_and_go_survey_elapse_time = 2131560008;

			public const int stop_and_go_survey_log_file = 2131559999;

			public const int stop_and_go_survey_log_interval = 2131560004;

			public const int stop_and_go_survey_log_point = 2131560009;

			public const int stop_and_go_survey_log_state = 2131559998;

			public const int stop_and_go_survey_occupation_time = 2131560007;

			public const int stop_and_go_survey_path = 2131560005;

			public const int stop_and_go_survey_point_code = 2131560003;

			public const int stop_and_go_survey_point_name = 2131560002;

			public const int stop_and_go_survey_receiver_momery_available = 2131560000;

			public const int stop_and_go_survey_select_path = 2131560006;

			public const int stop_and_go_survey_start = 2131560010;

			public const int stop_and_go_survey_stop = 2131560011;

			public const int subscription_item_end = 2131560014;

			public const int subscription_item_option = 2131560015;

			public const int subscription_item_start = 2131560013;

			public const int subscription_item_subscription_type = 2131560012;

			public const int survey_antenna_height_value = 2131560124;

			public const int survey_bubble_leveling = 2131560018;

			public const int survey_camera_bubble_leveling_layout = 2131560016;

			public const int survey_camera_container = 2131560017;

			public const int survey_continuous_covered_distance = 2131560119;

			public const int survey_continuous_covered_distance_row = 2131560118;

			public const int survey_continuous_distance = 2131560117;

			public const int survey_continuous_distance_row = 2131560116;

			public const int survey_continuous_elapse_time = 2131560115;

			public const int survey_continuous_elapse_time_row = 2131560114;

			public const int survey_continuous_table = 2131560109;

			public const int survey_continuous_time_interval = 2131560113;

			public const int survey_continuous_time_interval_row = 2131560112;

			public const int survey_continuous_type_row = 2131560110;

			public const int survey_continuous_type_value = 2131560111;

			public const int survey_cross_section_epoches = 2131560040;

			public const int survey_cross_section_measure = 2131560041;

			public const int survey_cross_section_name = 2131560035;

			public const int survey_cross_section_optical_east = 2131560023;

			public const int survey_cross_section_optical_elevation = 2131560024;

			public const int survey_cross_section_optical_horizontal_angle = 2131560025;

			public const int survey_cross_section_optical_layout = 2131560021;

			public const int survey_cross_section_optical_north = 2131560022;

			public const int survey_cross_section_optical_slop_distance = 2131560027;

			public const int survey_cross_section_optical_vertical_angle = 2131560026;

			public const int survey_cross_section_point_code = 2131560039;

			public const int survey_cross_section_point_name = 2131560038;

			public const int survey_cross_section_road_define = 2131560031;

			public const int survey_cross_section_road_name = 2131560029;

			public const int survey_cross_section_road_select = 2131560030;

			public const int survey_cross_section_select = 2131560036;

			public const int survey_cross_section_station = 2131560032;

			public const int survey_cross_section_station_left = 2131560033;

			public const int survey_cross_section_station_right = 2131560034;

			public const int survey_cross_section_type = 2131560037;

			public const int survey_manage_gnss_stakeout_alignment = 2131560067;

			public const int survey_manage_gnss_stakeout_alignment_go = 2131560069;

			public const int survey_manage_gnss_stakeout_alignment_image = 2131560068;

			public const int survey_manage_gnss_stakeout_line = 2131560064;

			public const int survey_manage_gnss_stakeout_line_go = 2131560066;

			public const int survey_manage_gnss_stakeout_line_image = 2131560065;

			public const int survey_manage_gnss_stakeout_point = 2131560061;

			public const int survey_manage_gnss_stakeout_point_go = 2131560063;

			public const int survey_manage_gnss_stakeout_point_image = 2131560062;

			public const int survey_manage_gnss_survey_continuous = 2131560052;

			public const int survey_manage_gnss_survey_continuous_go = 2131560054;

			public const int survey_manage_gnss_survey_continuous_image = 2131560053;

			public const int survey_manage_gnss_survey_ctrl_point = 2131560046;

			public const int survey_manage_gnss_survey_ctrl_point_go = 2131560048;

			public const int survey_manage_gnss_survey_ctrl_point_image = 2131560047;

			public const int survey_manage_gnss_survey_offset = 2131560049;

			public const int survey_manage_gnss_survey_offset_go = 2131560051;

			public const int survey_manage_gnss_survey_offset_image = 2131560050;

			public const int survey_manage_gnss_survey_point = 2131560043;

			public const int survey_manage_gnss_survey_point_go = 2131560045;

			public const int survey_manage_gnss_survey_point_image = 2131560044;

			public const int survey_manage_gnss_survey_static = 2131560058;

			public const int survey_manage_gnss_survey_static_go = 2131560060;

			public const int survey_manage_gnss_survey_static_image = 2131560059;

			public const int survey_manage_gnss_survey_stop_and_go = 2131560055;

			public const int survey_manage_gnss_survey_stop_and_go_go = 2131560057;

			public const int survey_manage_gnss_survey_stop_and_go_image = 2131560056;

			public const int survey_manage_layout_gnss = 2131560042;

			public const int survey_manage_layout_optical = 2131560070;

			public const int survey_manage_optical_measure_rounds = 2131560080;

			public const int survey_manage_optical_measure_rounds_go = 2131560082;

			public const int survey_manage_optical_measure_rounds_image = 2131560081;

			public const int survey_manage_optical_offset_survey = 2131560077;

			public const int survey_manage_optical_offset_survey_go = 2131560079;

			public const int survey_manage_optical_offset_survey_image = 2131560078;

			public const int survey_manage_optical_stakeout_alignment = 2131560089;

			public const int survey_manage_optical_stakeout_alignment_go = 2131560091;

			public const int survey_manage_optical_stakeout_alignment_image = 2131560090;

			public const int survey_manage_optical_stakeout_line = 2131560086;

			public const int survey_manage_optical_stakeout_line_go = 2131560088;

			public const int survey_manage_optical_stakeout_line_image = 2131560087;

			public const int survey_manage_optical_stakeout_point = 2131560083;

			public const int survey_manage_optical_stakeout_point_go = 2131560085;

			public const int survey_manage_optical_stakeout_point_image = 2131560084;

			public const int survey_manage_optical_station_setup = 2131560071;

			public const int survey_manage_optical_station_setup_go = 2131560073;

			public const int survey_manage_optical_station_setup_image = 2131560072;

			public const int survey_manage_optical_topo_point_survey = 2131560074;

			public const int survey_manage_optical_topo_point_survey_go = 2131560076;

			public const int survey_manage_optical_topo_point_survey_image = 2131560075;

			public const int survey_manage_optical_traverse_survey = 2131560092;

			public const int survey_manage_optical_traverse_survey_go = 2131560094;

			public const int survey_manage_optical_traverse_survey_image = 2131560093;

			public const int survey_measure = 2131560131;

			public const int survey_offset_east_row = 2131560100;

			public const int survey_offset_east_value = 2131560101;

			public const int survey_offset_grid_azimuth_get = 2131560104;

			public const int survey_offset_grid_azimuth_row = 2131560102;

			public const int survey_offset_grid_azimuth_value = 2131560103;

			public const int survey_offset_grid_distance_row = 2131560105;

			public const int survey_offset_grid_distance_value = 2131560106;

			public const int survey_offset_north_row = 2131560098;

			public const int survey_offset_north_value = 2131560099;

			public const int survey_offset_table = 2131560095;

			public const int survey_offset_type_row = 2131560096;

			public const int survey_offset_type_value = 2131560097;

			public const int survey_offset_up_row = 2131560107;

			public const int survey_offset_up_value = 2131560108;

			public const int survey_operation_container = 2131560020;

			public const int survey_optical_backward_forward_offset = 2131560146;

			public const int survey_optical_backward_forward_offset_row = 2131560145;

			public const int survey_optical_cancel = 2131560162;

			public const int survey_optical_down_up_offset = 2131560148;

			public const int survey_optical_down_up_offset_row = 2131560147;

			public const int survey_optical_east = 2131560133;

			public const int survey_optical_elevation = 2131560134;

			public const int survey_optical_end_face = 2131560163;

			public const int survey_optical_face = 2131560159;

			public const int survey_optical_face_row = 2131560158;

			public const int survey_optical_horizontal_angle = 2131560135;

			public const int survey_optical_horizontal_angle_precision = 2131560138;

			public const int survey_optical_instrument_height = 2131560268;

			public const int survey_optical_left_right_offset = 2131560144;

			public const int survey_optical_left_right_offset_row = 2131560143;

			public const int survey_optical_measure = 2131560165;

			public const int survey_optical_measure_method = 2131560155;

			public const int survey_optical_measure_method_row = 2131560154;

			public const int survey_optical_north = 2131560132;

			public const int survey_optical_offset_type = 2131560142;

			public const int survey_optical_offset_type_row = 2131560141;

			public const int survey_optical_point_code = 2131560152;

			public const int survey_optical_point_code_row = 2131560151;

			public const int survey_optical_point_name = 2131560150;

			public const int survey_optical_point_name_row = 2131560149;

			public const int survey_optical_point_type = 2131560157;

			public const int survey_optical_point_type_row = 2131560156;

			public const int survey_optical_round = 2131560161;

			public const int survey_optical_round_row = 2131560160;

			public const int survey_optical_slop_distance = 2131560137;

			public const int survey_optical_slop_distance_precision = 2131560140;

			public const int survey_optical_target_height = 2131560153;

			public const int survey_optical_vertical_angle = 2131560136;

			public const int survey_optical_vertical_angle_precision = 2131560139;

			public const int survey_optical_view_measure_rounds_result = 2131560164;

			public const int survey_point_code_row = 2131560122;

			public const int survey_point_code_value = 2131560123;

			public const int survey_point_epoches = 2131560126;

			public const int survey_point_epoches_row = 2131560125;

			public const int survey_point_log_raw_data = 2131560128;

			public const int survey_point_log_raw_data_file = 2131560130;

			public const int survey_point_log_raw_data_file_row = 2131560129;

			public const int survey_point_log_raw_data_row = 2131560127;

			public const int survey_point_name_row = 2131560120;

			public const int survey_point_name_value = 2131560121;

			public const int survey_position_container = 2131560019;

			public const int survey_table = 2131560028;

			public const int target_dialog_cancel = 2131560177;

			public const int target_dialog_next = 2131560178;

			public const int target_dialog_ok_title = 2131560175;

			public const int target_dialog_ok_title_divider = 2131560176;

			public const int target_height_dr = 2131560172;

			public const int target_height_dr_layout = 2131560171;

			public const int target_height_prism = 2131560170;

			public const int target_height_prism_layout = 2131560169;

			public const int target_icon = 2131558456;

			public const int target_laser = 2131560168;

			public const int target_laser_row = 2131560167;

			public const int target_ok = 2131560174;

			public const int target_type = 2131560166;

			public const int text_image = 2131559106;

			public const int text_image_image = 2131559108;

			public const int text_image_text = 2131559107;

			public const int time = 2131559104;

			public const int tolerance_exceed_2c_current_value = 2131560205;

			public const int tolerance_exceed_2c_row_0 = 2131560202;

			public const int tolerance_exceed_2c_row_1 = 2131560204;

			public const int tolerance_exceed_2c_title = 2131560201;

			public const int tolerance_exceed_2c_value = 2131560203;

			public const int tolerance_exceed_angle_current_value = 2131560197;

			public const int tolerance_exceed_angle_name = 2131560195;

			public const int tolerance_exceed_angle_offset_between_rounds_current_value = 2131560210;

			public const int tolerance_exceed_angle_offset_between_rounds_row_0 = 2131560207;

			public const int tolerance_exceed_angle_offset_between_rounds_row_1 = 2131560209;

			public const int tolerance_exceed_angle_offset_between_rounds_title = 2131560206;

			public const int tolerance_exceed_angle_offset_between_rounds_value = 2131560208;

			public const int tolerance_exceed_angle_value = 2131560196;

			public const int tolerance_exceed_distance_current_value = 2131560200;

			public const int tolerance_exceed_distance_name = 2131560198;

			public const int tolerance_exceed_distance_offset_between_rounds_current_value = 2131560220;

			public const int tolerance_exceed_distance_offset_between_rounds_row_0 = 2131560217;

			public const int tolerance_exceed_distance_offset_between_rounds_row_1 = 2131560219;

			public const int tolerance_exceed_distance_offset_between_rounds_title = 2131560216;

			public const int tolerance_exceed_distance_offset_between_rounds_value = 2131560218;

			public const int tolerance_exceed_distance_offset_in_rounds_current_value = 2131560215;

			public const int tolerance_exceed_distance_offset_in_rounds_row_0 = 2131560212;

			public const int tolerance_exceed_distance_offset_in_rounds_row_1 = 2131560214;

			public const int tolerance_exceed_distance_offset_in_rounds_title = 2131560211;

			public const int tolerance_exceed_distance_offset_in_rounds_value = 2131560213;

			public const int tolerance_exceed_distance_value = 2131560199;

			public const int tolerance_exceed_horizontal_angle_precision_current_value = 2131560225;

			public const int tolerance_exceed_horizontal_angle_precision_name = 2131560222;

			public const int tolerance_exceed_horizontal_angle_precision_row = 2131560223;

			public const int tolerance_exceed_horizontal_angle_precision_title = 2131560221;

			public const int tolerance_exceed_horizontal_angle_precision_tolerance_value = 2131560224;

			public const int tolerance_exceed_horizontal_precision_current_value = 2131560186;

			public const int tolerance_exceed_horizontal_precision_row = 2131560184;

			public const int tolerance_exceed_horizontal_precision_title = 2131560183;

			public const int tolerance_exceed_horizontal_precision_tolerance_value = 2131560185;

			public const int tolerance_exceed_pdop_current_value = 2131560194;

			public const int tolerance_exceed_pdop_row = 2131560192;

			public const int tolerance_exceed_pdop_title = 2131560191;

			public const int tolerance_exceed_pdop_tolerance_value = 2131560193;

			public const int tolerance_exceed_slop_distance_current_value = 2131560235;

			public const int tolerance_exceed_slop_distance_name = 2131560232;

			public const int tolerance_exceed_slop_distance_row = 2131560233;

			public const int tolerance_exceed_slop_distance_title = 2131560231;

			public const int tolerance_exceed_slop_distance_tolerance_value = 2131560234;

			public const int tolerance_exceed_vertical_angle_precision_current_value = 2131560230;

			public const int tolerance_exceed_vertical_angle_precision_name = 2131560227;

			public const int tolerance_exceed_vertical_angle_precision_row = 2131560228;

			public const int tolerance_exceed_vertical_angle_precision_title = 2131560226;

			public const int tolerance_exceed_vertical_angle_precision_tolerance_value = 2131560229;

			public const int tolerance_exceed_vertical_precision_current_value = 2131560190;

			public const int tolerance_exceed_vertical_precision_row = 2131560188;

			public const int tolerance_exceed_vertical_precision_title = 2131560187;

			public const int tolerance_exceed_vertical_precision_tolerance_value = 2131560189;

			public const int tools_cogo = 2131560245;

			public const int tools_cogo_go = 2131560247;

			public const int tools_cogo_image = 2131560246;

			public const int tools_define = 2131560242;

			public const int tools_define_go = 2131560244;

			public const int tools_define_image = 2131560243;

			public const int tools_export = 2131560239;

			public const int tools_export_go = 2131560241;

			public const int tools_export_image = 2131560240;

			public const int tools_import = 2131560236;

			public const int tools_import_go = 2131560238;

			public const int tools_import_image = 2131560237;

			public const int top = 2131558417;

			public const int total_station_connect = 2131558458;

			public const int total_station_disconnect = 2131558459;

			public const int traverse_face = 2131560270;

			public const int traverse_horizontal_angle = 2131560262;

			public const int traverse_last_station = 2131560272;

			public const int traverse_last_station_check = 2131560273;

			public const int traverse_measure = 2131560275;

			public const int traverse_name = 2131560259;

			public const int traverse_new_backsight_of_start_point_container = 2131560287;

			public const int traverse_new_backsight_of_start_point_name = 2131560286;

			public const int traverse_new_end_point_container = 2131560289;

			public const int traverse_new_end_point_name = 2131560288;

			public const int traverse_new_foresight_of_end_point_container = 2131560291;

			public const int traverse_new_foresight_of_end_point_name = 2131560290;

			public const int traverse_new_name = 2131560283;

			public const int traverse_new_ok = 2131560292;

			public const int traverse_new_start_point_container = 2131560285;

			public const int traverse_new_start_point_name = 2131560284;

			public const int traverse_new_type = 2131560282;

			public const int traverse_point_azimuth = 2131560265;

			public const int traverse_point_code = 2131560267;

			public const int traverse_point_name = 2131560266;

			public const int traverse_point_type = 2131560269;

			public const int traverse_points = 2131560325;

			public const int traverse_points_backsight_of_start_point_name = 2131560322;

			public const int traverse_points_end_point_name = 2131560323;

			public const int traverse_points_end_traverse = 2131560326;

			public const int traverse_points_foresight_of_end_point_name = 2131560324;

			public const int traverse_points_item_backsight_name = 2131560329;

			public const int traverse_points_item_foresight_name = 2131560330;

			public const int traverse_points_item_interior_angle = 2131560332;

			public const int traverse_points_item_interior_angle_name = 2131560331;

			public const int traverse_points_item_station_name = 2131560328;

			public const int traverse_points_measure = 2131560327;

			public const int traverse_points_start_point_name = 2131560321;

			public const int traverse_points_traverse_name = 2131560319;

			public const int traverse_points_traverse_type = 2131560320;

			public const int traverse_result_angle_closure_error = 2131560333;

			public const int traverse_result_distance_closure_error = 2131560334;

			public const int traverse_result_distance_relative_closure_error = 2131560335;

			public const int traverse_result_ok = 2131560337;

			public const int traverse_result_points = 2131560336;

			public const int traverse_result_points_backsight_azimuth = 2131560345;

			public const int traverse_result_points_code = 2131560339;

			public const int traverse_result_points_east = 2131560341;

			public const int traverse_result_points_elevation = 2131560342;

			public const int traverse_result_points_foresight_azimuth = 2131560346;

			public const int traverse_result_points_interior = 2131560344;

			public const int traverse_result_points_interior_name = 2131560343;

			public const int traverse_result_points_north = 2131560340;

			public const int traverse_result_points_point_name = 2131560338;

			public const int traverse_round = 2131560271;

			public const int traverse_settings_ok = 2131560348;

			public const int traverse_settings_turn_angle_type = 2131560347;

			public const int traverse_slop_distance = 2131560264;

			public const int traverse_station_code = 2131560261;

			public const int traverse_station_name = 2131560260;

			public const int traverse_vertical_angle = 2131560263;

			public const int traverse_view_measure_rounds_result = 2131560274;

			public const int vertical = 2131558401;

			public const int vertical_adjustment_constant_layout = 2131558818;

			public const int vertical_adjustment_constant_value = 2131558819;

			public const int vertical_adjustment_inclined_plane_constant_value = 2131558825;

			public const int vertical_adjustment_inclined_plane_layout = 2131558820;

			public const int vertical_adjustment_inclined_plane_original_east_value = 2131558822;

			public const int vertical_adjustment_inclined_plane_original_north_value = 2131558821;

			public const int vertical_adjustment_inclined_plane_slope_east_value = 2131558824;

			public const int vertical_adjustment_inclined_plane_slope_north_value = 2131558823;

			public const int vertical_adjustment_method_value = 2131558817;

			public const int visibility = 2131558948;

			public const int wifi_device_list = 2131558916;

			public const int wifi_search = 2131558915;
		}
	}
}
#pragma warning restore 1591

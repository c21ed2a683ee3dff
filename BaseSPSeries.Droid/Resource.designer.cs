#pragma warning disable 1591

namespace BaseSPSeries.Droid {
    
    
    /// <summary>
    ///  Auto-generated class containing reference to application resources.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        static Resource() {
            // Force Android to preload the ResourceManager, which instantiates it's IdList
            Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public Resource() {
        }
        
        public class Attribute {
            
            static Attribute() {
                // Force Android to preload the ResourceManager, which instantiates it's IdList
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Color {
            
            // aapt resource value: 0x7f030000
            public static int base_color = 2130903040;
            
            // aapt resource value: 0x7f030001
            public static int base_color_light = 2130903041;
            
            // aapt resource value: 0x7f030002
            public static int base_color_translucent = 2130903042;
            
            // aapt resource value: 0x7f030003
            public static int main_background = 2130903043;
            
            // aapt resource value: 0x7f030004
            public static int main_background_start = 2130903044;
            
            // aapt resource value: 0x7f030005
            public static int main_background_end = 2130903045;
            
            // aapt resource value: 0x7f030006
            public static int layout_row = 2130903046;
            
            // aapt resource value: 0x7f030007
            public static int layout_row_group = 2130903047;
            
            // aapt resource value: 0x7f030008
            public static int button_text = 2130903048;
            
            // aapt resource value: 0x7f030009
            public static int textview_group = 2130903049;
            
            static Color() {
                // Force Android to preload the ResourceManager, which instantiates it's IdList
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f020000
            public static int ic_action_about = 2130837504;
            
            // aapt resource value: 0x7f020001
            public static int ic_action_accept = 2130837505;
            
            // aapt resource value: 0x7f020002
            public static int ic_action_back = 2130837506;
            
            // aapt resource value: 0x7f020003
            public static int ic_action_classify = 2130837507;
            
            // aapt resource value: 0x7f020004
            public static int ic_action_cross_section_survey = 2130837508;
            
            // aapt resource value: 0x7f020005
            public static int ic_action_cross_section_survey_optical = 2130837509;
            
            // aapt resource value: 0x7f020006
            public static int ic_action_delete = 2130837510;
            
            // aapt resource value: 0x7f020007
            public static int ic_action_edit = 2130837511;
            
            // aapt resource value: 0x7f020008
            public static int ic_action_export = 2130837512;
            
            // aapt resource value: 0x7f020009
            public static int ic_action_file = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public static int ic_action_filter = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public static int ic_action_folder = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public static int ic_action_forward = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public static int ic_action_import = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public static int ic_action_map = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public static int ic_action_new = 2130837519;
            
            // aapt resource value: 0x7f020010
            public static int ic_action_overflow = 2130837520;
            
            // aapt resource value: 0x7f020011
            public static int ic_action_preview = 2130837521;
            
            // aapt resource value: 0x7f020012
            public static int ic_action_search = 2130837522;
            
            // aapt resource value: 0x7f020013
            public static int ic_action_setting = 2130837523;
            
            // aapt resource value: 0x7f020014
            public static int ic_view_bluetooth_connected = 2130837524;
            
            // aapt resource value: 0x7f020015
            public static int ic_view_bluetooth_disconnected = 2130837525;
            
            // aapt resource value: 0x7f020016
            public static int ic_view_bluetooth_unknown = 2130837526;
            
            // aapt resource value: 0x7f020017
            public static int ic_view_check_default = 2130837527;
            
            // aapt resource value: 0x7f020018
            public static int ic_view_check_no_margin_default = 2130837528;
            
            // aapt resource value: 0x7f020019
            public static int ic_view_collapse_default = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public static int ic_view_collapse_disabled = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public static int ic_view_edit_default = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public static int ic_view_edit_disabled = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public static int ic_view_expand_default = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public static int ic_view_expand_disabled = 2130837534;
            
            // aapt resource value: 0x7f02001f
            public static int ic_view_file_default = 2130837535;
            
            // aapt resource value: 0x7f020020
            public static int ic_view_file_disabled = 2130837536;
            
            // aapt resource value: 0x7f020021
            public static int ic_view_folder_default = 2130837537;
            
            // aapt resource value: 0x7f020022
            public static int ic_view_folder_disabled = 2130837538;
            
            // aapt resource value: 0x7f020023
            public static int ic_view_format_default = 2130837539;
            
            // aapt resource value: 0x7f020024
            public static int ic_view_format_disabled = 2130837540;
            
            // aapt resource value: 0x7f020025
            public static int ic_view_go_default = 2130837541;
            
            // aapt resource value: 0x7f020026
            public static int ic_view_go_disabled = 2130837542;
            
            // aapt resource value: 0x7f020027
            public static int ic_view_here_default = 2130837543;
            
            // aapt resource value: 0x7f020028
            public static int ic_view_here_disabled = 2130837544;
            
            // aapt resource value: 0x7f020029
            public static int ic_view_left_default = 2130837545;
            
            // aapt resource value: 0x7f02002a
            public static int ic_view_left_disabled = 2130837546;
            
            // aapt resource value: 0x7f02002b
            public static int ic_view_new_default = 2130837547;
            
            // aapt resource value: 0x7f02002c
            public static int ic_view_new_disabled = 2130837548;
            
            // aapt resource value: 0x7f02002d
            public static int ic_view_open_default = 2130837549;
            
            // aapt resource value: 0x7f02002e
            public static int ic_view_open_disabled = 2130837550;
            
            // aapt resource value: 0x7f02002f
            public static int ic_view_phone_active = 2130837551;
            
            // aapt resource value: 0x7f020030
            public static int ic_view_receiver = 2130837552;
            
            // aapt resource value: 0x7f020031
            public static int ic_view_refresh_default = 2130837553;
            
            // aapt resource value: 0x7f020032
            public static int ic_view_refresh_disabled = 2130837554;
            
            // aapt resource value: 0x7f020033
            public static int ic_view_right_default = 2130837555;
            
            // aapt resource value: 0x7f020034
            public static int ic_view_right_disabled = 2130837556;
            
            // aapt resource value: 0x7f020035
            public static int ic_view_spinner_default = 2130837557;
            
            // aapt resource value: 0x7f020036
            public static int ic_view_spinner_disabled = 2130837558;
            
            // aapt resource value: 0x7f020037
            public static int ic_view_textfield_default = 2130837559;
            
            // aapt resource value: 0x7f020038
            public static int ic_view_textfield_disabled = 2130837560;
            
            // aapt resource value: 0x7f020039
            public static int ic_view_total_station = 2130837561;
            
            // aapt resource value: 0x7f02003a
            public static int ic_view_uncheck_default = 2130837562;
            
            // aapt resource value: 0x7f02003b
            public static int ic_view_uncheck_no_margin_default = 2130837563;
            
            // aapt resource value: 0x7f02003c
            public static int ic_view_wifi_connected = 2130837564;
            
            // aapt resource value: 0x7f02003d
            public static int ic_view_wifi_disconnected = 2130837565;
            
            // aapt resource value: 0x7f02003e
            public static int ic_view_wifi_unknown = 2130837566;
            
            // aapt resource value: 0x7f02003f
            public static int view_button_toggle_left = 2130837567;
            
            // aapt resource value: 0x7f020040
            public static int view_button_toggle_right = 2130837568;
            
            static Drawable() {
                // Force Android to preload the ResourceManager, which instantiates it's IdList
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
    }
}
#pragma warning restore 1591

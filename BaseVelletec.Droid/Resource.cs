/*
 * Holds integer resource identifiers for the app's colors and drawables in nested classes, read as
 * Resource.Color.x or Resource.Drawable.y. Each class has a static constructor that calls
 * ResourceIdManager.UpdateIdValues, so that call runs before the first use of any of its static
 * fields. Warning 1591, about missing XML comments on public members, is turned off for the whole
 * file and restored at its end.
 */
#pragma warning disable 1591

namespace BaseVelletec.Droid
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {
        static Resource() {
            // An explicit static constructor makes C# run it once, before the first access to any
            // static member of Resource.
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        /// <summary>
        /// Public, unlike the nested classes' private constructors, so Resource itself can be
        /// instantiated even though it holds no instance state.
        /// </summary>
        public Resource() {
        }

        public class Attribute {
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            /// <summary>
            /// The private constructor stops outside code from creating instances, so only the
            /// class's static members can be reached.
            /// </summary>
            private Attribute() {
            }
        }

        public class Color {
            /// <summary>
            /// These are mutable static ints, not constants, so the values assigned here can be
            /// overwritten at runtime. Callers read the current value rather than one compiled into
            /// their own code.
            /// </summary>
            public static int base_color = 2130903040;

            public static int base_color_light = 2130903041;

            public static int base_color_translucent = 2130903042;

            public static int button_text = 2130903048;

            public static int layout_row = 2130903046;

            public static int layout_row_group = 2130903047;

            public static int main_background = 2130903043;

            public static int main_background_end = 2130903045;

            public static int main_background_start = 2130903044;

            public static int textview_group = 2130903049;
            
            /// <summary>
            /// Each nested class repeats the update call because reading Resource.Color.x runs only
            /// Color's static constructor, not the outer Resource one.
            /// </summary>
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }

        public class Drawable {
            public static int ic_action_about = 2130837504;

            public static int ic_action_accept = 2130837505;

            public static int ic_action_back = 2130837506;

            public static int ic_action_classify = 2130837507;

            public static int ic_action_cross_section_survey = 2130837508;

            public static int ic_action_cross_section_survey_optical = 2130837509;

            public static int ic_action_delete = 2130837510;

            public static int ic_action_edit = 2130837511;

            public static int ic_action_export = 2130837512;

            public static int ic_action_file = 2130837513;

            public static int ic_action_filter = 2130837514;

            public static int ic_action_folder = 2130837515;

            public static int ic_action_forward = 2130837516;

            public static int ic_action_import = 2130837517;

            public static int ic_action_map = 2130837518;

            public static int ic_action_new = 2130837519;

            public static int ic_action_overflow = 2130837520;

            public static int ic_action_preview = 2130837521;

            public static int ic_action_search = 2130837522;

            public static int ic_action_setting = 2130837523;

            public static int ic_view_check_default = 2130837524;

            public static int ic_view_check_no_margin_default = 2130837525;

            public static int ic_view_collapse_default = 2130837526;

            public static int ic_view_expand_default = 2130837527;

            public static int ic_view_phone_active = 2130837528;

            public static int ic_view_receiver = 2130837529;

            public static int ic_view_total_station = 2130837530;

            public static int ic_view_uncheck_default = 2130837531;

            public static int ic_view_uncheck_no_margin_default = 2130837532;
            
            /// <summary>
            /// Drawable needs its own update call for the same reason as Color: its fields can be
            /// read without touching Resource or Color first.
            /// </summary>
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
    }
}
#pragma warning restore 1591

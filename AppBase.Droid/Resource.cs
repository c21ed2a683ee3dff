/*
 * Holds resource ids for code in the AppBase.Droid namespace, grouped by kind in the nested
 * Drawable, Raw and String classes as public static int fields. The outer class and each nested
 * class have a static constructor that calls UpdateIdValues, so whichever of them is touched first
 * fills the ids before any field is read. The private constructors keep the nested classes from
 * being instantiated; only their static fields are used.
 */
#pragma warning disable 1591

namespace AppBase.Droid
{
	// Library Resource class of the AppBase code: its fields are 0 until Android.Runtime.ResourceIdManager.UpdateIdValues()
	// sets each one, by name, to the app's id of the same kind (App.Droid.Resource).
	public partial class Resource
	{
		static Resource()
		{
			// A static constructor runs before the first access to the class, so the ids are
			// filled before they are read.
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Drawable
		{
			public static int ic_view_go_default;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public partial class Raw
		{
			public static int error;
			public static int failed;
			public static int success;
			public static int warning;

			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Raw()
			{
			}
		}

		public partial class String
		{
			public static int about;
			public static int application;
			public static int auto_cad_dxf;
			public static int auto_language;
			public static int bottom_of_antenna;
			public static int bottom_of_antenna_mount;
			public static int bottom_of_mono_pole_adapter;
			public static int bottom_of_uhf_extension;
			public static int center_of_bumper;
			public static int chinese;
			public static int cross_section;
			public static int english;
			public static int french;
			public static int german;
			public static int greek;
			public static int italian;
			public static int japanese;
			public static int job;
			public static int lever_of_150m_extension;
			public static int manage;
			public static int open_a_job_with_projection_coordinate_system;
			public static int polish;
			public static int port_2;
			public static int port_3;
			public static int port_a;
			public static int portuguese_brazil;
			public static int russian;
			public static int slant_measure_mark;
			public static int south_cass_point_dat;
			public static int spanish;
			public static int spectra_precision_gnss;
			public static int spectra_precision_total_station;
			public static int survey;
			public static int survey_mobile_coordinate_system_scs;
			public static int survey_mobile_point;
			public static int survey_mobile_static_report_txt;
			public static int tbc_survey_data_dxf;
			public static int tools;
			public static int top_of_notch;
			public static int trimble_jxl;
			public static int trimble_r4s;
			public static int trimble_r8s;
			public static int trimble_road_design_rxl;
			public static int trimble_total_station;
			public static int turkish;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}
	}
}

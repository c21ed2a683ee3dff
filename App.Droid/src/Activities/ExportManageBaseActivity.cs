/*
 * Builds the ordered list of export formats for an export menu and turns a chosen entry's text
 * resource id into the parameters the next screen needs. A derived activity can fill its list from
 * GetExportCategories and use the Is checks to classify a tapped item's textId. It can then call
 * IntentPutExtra to attach a JSON-serialized ExportSurveyDataParam under ConstValue.NavToKey
 * before starting the intent. The only outside state read is the instrument type, fetched when the
 * list is built, and the coordinate system the caller passes in.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using AppSPSeries.Droid;

namespace App.Droid.Activities
{
    /// <summary>
    /// Listing locale, keyboard, orientation, screen size and layout direction changes makes
    /// Android hand them to the activity instead of recreating it. The screen itself is locked to
    /// portrait.
    /// </summary>
    [Activity(Label = "ExportManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public abstract class ExportManageBaseActivity : AppBaseActivity
    {
        /// <summary>
        /// Order matters because the list is shown in this order. The static report item is left
        /// out for the BC615 base instrument type.
        /// </summary>
        protected List<TextImage> GetExportCategories()
        {
            List<TextImage> categories = new List<TextImage>();
            // Read on each call, so the list matches the instrument type at build time. With a
            // BC615 base the list has 7 entries, otherwise 8.
            PositionInstrumentType posInstType = PlateauService.utilService.GetInstrumentType();

            // Every entry uses the same drawable. Only the textId tells entries apart, and it is
            // what the checks below compare.
            categories.Add(new TextImage() {textId = AppBase.Droid.Resource.String.survey_mobile_point, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() {textId = AppBase.Droid.Resource.String.south_cass_point_dat, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() {textId = AppBase.Droid.Resource.String.auto_cad_dxf, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() {textId = AppBase.Droid.Resource.String.trimble_jxl, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() {textId = AppBase.Droid.Resource.String.trimble_road_design_rxl, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() { textId = AppBase.Droid.Resource.String.survey_mobile_coordinate_system_scs, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default });
            if (posInstType != PositionInstrumentType.Type_BaseAtBC615)
            {
                categories.Add(new TextImage() { textId = AppBase.Droid.Resource.String.survey_mobile_static_report_txt, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default });
            }
            // Appended after the optional static report, so cross section stays last in both
            // cases.
            categories.Add(new TextImage() {textId = AppBase.Droid.Resource.String.cross_section, imageId = AppBase.Droid.Resource.Drawable.ic_view_go_default});

            return categories;
        }

        /// <summary>
        /// Compares against ids from both resource classes. Some ids listed here are never offered
        /// by GetExportCategories.
        /// </summary>
        protected bool IsSurveyDataRelatedItem(int textId)
        {
            // The CASS .dat and AutoCAD DXF ids from the category list are among the six compared
            // here. The JXL, RXL, SCS, static report and cross section ids are not.
            return textId == Resource.String.survey_mobile_point ||
                    textId == Resource.String.survey_mobile_point_csv ||
                    textId == AppBase.Droid.Resource.String.south_cass_point_dat ||
                    textId == Resource.String.spso_survey_data_dxf ||
                    textId == AppBase.Droid.Resource.String.tbc_survey_data_dxf ||
                    textId == AppBase.Droid.Resource.String.auto_cad_dxf;
        }

        protected bool IsCrsItem(int textId)
        {
            // Compares against the unqualified Resource class, while the list is built from
            // AppBase.Droid.Resource ids.
            return textId == Resource.String.survey_mobile_coordinate_system_scs;
        }

        protected bool IsStaticReportItem(int textId)
        {
            return textId == Resource.String.survey_mobile_static_report_txt;
        }    
        
        /// <summary>
        /// Returns false after showing an alert when the CASS export has no usable coordinate
        /// system. The caller should then not start the intent. Other ids add no extra and return
        /// true.
        /// </summary>
        protected bool IntentPutExtra(Intent intent, int textId, CoordSysPoco coordSys)
        {

            // Branches are tried in order and at most one adds an extra.
            if (textId == Resource.String.survey_mobile_point)
            {
                // The point export requests the txt_csv variant. The receiver reads it back as
                // JSON text under ConstValue.NavToKey.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ExportSurveyDataParam {exportPointType = ExportSurveyData.txt_csv}));
            }
            else if (textId == AppBase.Droid.Resource.String.south_cass_point_dat)
            {

                // The alert shows only when both checks fail. Either an existing coordinate system
                // or a grid scale is enough.
                if (!AppBaseMethods.IsCoordSysExist(coordSys) && !AppBaseMethods.IsGridScale(coordSys))
                {
                    BasePopupMethods.AlertOK(this, AppBase.Droid.Resource.String.open_a_job_with_projection_coordinate_system);
                    // Returning here skips PutExtra, so the intent carries no NavToKey extra.
                    return false;
                }

                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ExportSurveyDataParam {exportPointType = ExportSurveyData.dat}));
            }
            else if (textId == AppBase.Droid.Resource.String.auto_cad_dxf)
            {
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ExportSurveyDataParam {exportPointType = ExportSurveyData.auto_cad_dxf}));
            }

            // Reached for every id except a failed CASS check, including ids that matched no
            // branch, such as JXL or cross section.
            return true;
        }        
        
        protected bool IsEncrypted()
        {
            // Constant result: no input or state affects it.
            return false;
        }
    }
}

/*
 * Abstract base for point-export activities that holds no state and supplies one check on an
 * ExportSurveyData value: whether file type and template selection is shown.
 */
using Android.App;
using Android.Content.PM;
using AppSPSeries.Droid;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Utils;

namespace App.Droid.Activities
{
    [Activity(Label = "ExportPointActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public abstract class ExportPointBaseActivity : AppBaseActivity
    {
        /// <summary>
        /// The CASS and AutoCAD DXF exports get no file type or template selection.
        /// </summary>
        protected bool IsHideFileTypeAndTemplate(ExportSurveyData exportPointType)
        {
            // Any other value, txt_csv included, gives false, so those options stay visible.
            return exportPointType == ExportSurveyData.dat || exportPointType == ExportSurveyData.auto_cad_dxf;
        }
    }
}

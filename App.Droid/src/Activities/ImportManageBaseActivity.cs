/*
 * Abstract activity base that builds the list of import categories for an import screen and offers
 * checks that recognise two of them. Each category is a TextImage that pairs a string resource id
 * from AppBase.Droid with the same drawable. Subclasses pass an entry's textId to IsPoint or IsScs
 * to decide how to handle it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using App.Droid.Utils;
using Base.Droid.Utils;
using Resource = AppBase.Droid.Resource;

namespace App.Droid.Activities
{
    [Activity(Label = "ImportManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public abstract class ImportManageBaseActivity : AppBaseActivity
    {
        /// <summary>
        /// A new list is built on each call, so callers may change it freely. Entries appear in
        /// insertion order: point, DXF, JXL, RXL, then coordinate system.
        /// </summary>
        protected List<TextImage> GetImportCategories()
        {
            List<TextImage> categories = new List<TextImage>();

            categories.Add(new TextImage() {textId = Resource.String.survey_mobile_point, imageId = Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() {textId = Resource.String.auto_cad_dxf, imageId = Resource.Drawable.ic_view_go_default});
            categories.Add(new TextImage() { textId = Resource.String.trimble_jxl,imageId = Resource.Drawable.ic_view_go_default });
            categories.Add(new TextImage() { textId = Resource.String.trimble_road_design_rxl, imageId = Resource.Drawable.ic_view_go_default });
            categories.Add(new TextImage() { textId = Resource.String.survey_mobile_coordinate_system_scs, imageId = Resource.Drawable.ic_view_go_default });

            return categories;
        }

        /// <summary>
        /// Matches by string resource id rather than list position, so reordering
        /// GetImportCategories does not affect this check or IsScs.
        /// </summary>
        protected bool IsPoint(int textId)
        {
            return textId == Resource.String.survey_mobile_point;
        }

        protected bool IsScs(int textId)
        {
            return textId == Resource.String.survey_mobile_coordinate_system_scs;
        }
    }
}

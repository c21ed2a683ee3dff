/*
 * Lets the user enter a station on the road and shows the north, east, elevation and azimuth that
 * the road service computes there. The host supplies the road through OnGetRoadPoco and the screen
 * title through OnShowTitle. FindViews finds the views, InitViews wires the check button and
 * DestroyEvents unwires it.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Utils.Pcl.Methods;
using Base.Droid.CustomViews;
using System.Globalization;

namespace App.Droid.Fragments
{
    public class RoadDefineCheckFragment : AtomBaseFragment
    {
        DistanceTextView north;
        DistanceTextView east;
        DistanceTextView elevation;
        AngleTextView azimuth;
        DistanceEditText station;
        Button check;

        /// <summary>
        /// The host supplies the road. It is invoked on every click, so the range check and the
        /// calculation use the road as it is at that moment.
        /// </summary>
        public event Func<RoadPoco> OnGetRoadPoco;
        public event Action<string> OnShowTitle;

        #region Overrides of AtomBaseFragment

        protected override void DestroyEvents()
        {
            if (check != null)
            {
                check.Click -= check_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.main_roaddefine_checkfragment, container, false);
        }

        protected override void FindViews()
        {
            north = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.main_road_checkresult_north);
            east = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.main_road_checkresult_east);
            elevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.main_road_checkresult_elevation);
            azimuth = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.main_road_checkresult_azimuth);
            station = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.main_road_checkresult_station);
            check = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.main_road_checkresult_check);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            OnShowTitle?.Invoke(Resources.GetString(Resource.String.main_road_define_check_title));
            // Clears the station input whenever the config runs, so an earlier entry is not
            // carried over.
            station.DistanceText = "";
        }

        protected override void InitViews()
        {
            check.Click += check_Click;
        }

        #endregion

        void check_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

            var poco = OnGetRoadPoco?.Invoke();
            var dou = ValueParseMethods.DoubleParse(station.DistanceText.Trim());
            // Text that does not parse comes back as NaN and is rejected. Any other value must lie
            // in [StartStation, EndStation], ends included. For example, a road from 0 to 500
            // accepts 500 but rejects 500.1 with the range alert.
            if (Double.IsNaN(dou) || dou < poco.StartStation || dou > poco.EndStation)
            {
                BasePopupMethods.AlertOK(context, Resource.String.main_road_element_station_range);
                return;
            }
            var array = PlateauService.roadService.CalcRoadStationCentralPillar(poco, dou);
            // A null result returns silently, and whatever outputs were shown before stay on
            // screen.
            if (array == null)
            {
                return;
            }
            // The result array is read by position: 0 north, 1 east, 2 elevation, 3 azimuth. The
            // invariant culture writes '.' as the decimal separator whatever the device locale.
            north.DistanceText = array[0].ToString(CultureInfo.InvariantCulture);
            east.DistanceText = array[1].ToString(CultureInfo.InvariantCulture);
            elevation.DistanceText = array[2].ToString(CultureInfo.InvariantCulture);
            azimuth.AngleText = array[3].ToString(CultureInfo.InvariantCulture);
        }
    }
}

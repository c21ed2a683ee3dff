using System;
using App.Droid.Methods;
using App.Droid.Utils;
using Android.OS;
using Android.Views;
using Base.Droid.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// SatellitePlotFragment class を定義。
    /// </summary>
    public class SatellitePlotFragment : AtomV4BaseFragment
    {
        /// <summary>
        /// OnPlotInit event。
        /// </summary>
        public event Action OnPlotInit;

        /// <summary>
        /// skyPlot 変数。
        /// </summary>
        public CustomViews.SkyPlotImage skyPlot;

        /// <summary>
        /// OnCreate メソッド。
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            // No work of its own; setup runs through the Inflat, FindViews and Init overrides.
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// OnCreateView メソッド。
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// DestroyEvents メソッド。
        /// </summary>
        protected override void DestroyEvents()
        {
            //なにもしない
        }

        /// <summary>
        /// DestroyObject メソッド。
        /// </summary>
        protected override void DestroyObjects()
        {
            //なにもしない
        }

        /// <summary>
        /// Inflat メソッド。
        /// </summary>
        /// <param name="container"></param>
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.SatelliteSkyLayout, container, false);
        }

        /// <summary>
        /// FindViews メソッド。
        /// </summary>
        protected override void FindViews()
        {
            // skyPlot is public so the owner can draw satellites on it once OnPlotInit fires.
            skyPlot = BaseViewMethods.FindViewById<CustomViews.SkyPlotImage>(viewList, view, Resource.Id.satelliteSkyPlot);
        }

        /// <summary>
        /// InitFields メソッド。
        /// </summary>
        protected override void InitFields()
        {
            //なにもしない
        }

        /// <summary>
        /// InitConfig メソッド。
        /// </summary>
        protected override void InitConfig()
        {
            // Raised on every InitConfig, after which the owner is expected to use skyPlot. It is
            // skipped when nothing has subscribed.
            OnPlotInit?.Invoke();
        }

        /// <summary>
        /// InitViews メソッド。
        /// </summary>
        protected override void InitViews()
        {
            //なにもしない
        }
    }
}

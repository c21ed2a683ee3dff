using System;
using System.Collections.Generic;
using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;
using Android.OS;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// SatelliteListFragment class を定義。
    /// </summary>
    public class SatelliteListFragment : AtomV4BaseFragment
    {
        /// <summary>
        /// OnListInit event。
        /// </summary>
        public event Action OnListInit;

        /// <summary>
        /// satelliteList 変数。
        /// </summary>
        public ListView satelliteList;

        /// <summary>
        /// satelliteListAdapter 変数。
        /// </summary>
        public ListViewSatelliteAdapter satelliteListAdapter;

        /// <summary>
        /// satelliteDatas プロパティ。
        /// </summary>
        public List<SatelliteTableData> SatelliteDatas { get => satelliteDatas; set => satelliteDatas = value; }

        /// <summary>
        /// satelliteDatas　変数。
        /// </summary>
        private List<SatelliteTableData> satelliteDatas = new List<SatelliteTableData>();

        /// <summary>
        /// OnCreate メソッド。
        /// </summary>
        /// <param name="savedInstanceState"></param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            // Layout work goes through the Inflat, FindViews and Init overrides below.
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
            // The layout must contain a ListView with the id satelliteList for FindViews.
            return inflater.Inflate(Resource.Layout.SatelliteList, container, false);
        }

        /// <summary>
        /// FindViews メソッド。
        /// </summary>
        protected override void FindViews()
        {
            satelliteList = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.satelliteList);
            // The adapter gets the list held at this moment. Assigning a new list to
            // SatelliteDatas later does not reach this adapter.
            satelliteListAdapter = new ListViewSatelliteAdapter(context, SatelliteDatas);
            satelliteList.Adapter = satelliteListAdapter;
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
            // Raised on every InitConfig so the owner can fill or refresh the satellite rows. It
            // is skipped when nothing has subscribed.
            OnListInit?.Invoke();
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

/*
 * Shows satellite data in a ListView drawn by a ListViewSatelliteDiagramAdapter. FindViews hands
 * the list held in SatelliteDatas at that moment to the adapter's constructor and binds the
 * adapter to the view; InitConfig then raises OnListInit so the owner can supply the data.
 */
using System;
using System.Collections.Generic;
using App.Droid.Adapters;
using App.Droid.Utils;
using Android.OS;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// The satellites screen's diagram tab: one SNR bar per satellite.
    /// </summary>
    public class SatelliteDiagramFragment : AtomV4BaseFragment
    {
        /// <summary>
        /// Raised from InitConfig with no arguments, after FindViews has bound the adapter.
        /// </summary>
        public event Action OnListInit;

        public ListView satelliteDiagram;

        public ListViewSatelliteDiagramAdapter satelliteDiagramAdapter;

        /// <summary>
        /// Starts as an empty list; a list assigned here before FindViews is the one handed to the
        /// adapter.
        /// </summary>
        public List<SatelliteTableData> SatelliteDatas { get => satelliteDatas; set => satelliteDatas = value; }

        private List<SatelliteTableData> satelliteDatas = new List<SatelliteTableData>();

        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// The diagram shows in the list layout of the list tab; ListViewSatelliteDiagramAdapter draws the rows.
        /// </summary>
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.SatelliteList, container, false);
        }

        protected override void FindViews()
        {
            satelliteDiagram = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.satelliteList);
            // The adapter is built from the list held at this moment.
            satelliteDiagramAdapter = new ListViewSatelliteDiagramAdapter(context, SatelliteDatas);
            satelliteDiagram.Adapter = satelliteDiagramAdapter;
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            OnListInit?.Invoke();
        }

        protected override void InitViews()
        {
        }
    }
}

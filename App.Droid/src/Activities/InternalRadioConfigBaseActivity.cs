/*
 * Abstract activity base for internal radio configuration that fills a protocol list and its
 * adapter with a fixed set of radio air protocol names. Each name goes through
 * BaseCollectionMethods.CollectionViewAdd, which receives the backing list and the ArrayAdapter
 * together. The protocol values come from XDLRadioAirProtocal in the sensor library.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Fragments;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using AppSPSeries.Droid;
using Trimble.Ems.Bsi.Sensors;

namespace App.Droid.Activities
{
    [Activity(Label = "InternalRadioConfigActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public abstract class InternalRadioConfigBaseActivity : AppBaseActivity
    {
        /// <summary>
        /// Add instrument protocol to list.
        /// </summary>
        protected void AddProtocol(List<string> ProtocolIndexItems, ArrayAdapter<string> protocolIndexAdapter)
        {
            // Seven protocols are passed in this fixed order, and code that maps a position in the
            // list or adapter back to a protocol depends on that order. Neither the list nor the
            // adapter is cleared first, so a second call passes every protocol again.
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.TransparentEOT);
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.TrimTalk_450s);
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.Satel);
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.TRIMMARK2);
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.TT450S_HW);
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.TRIMMARK3);
            BaseCollectionMethods.CollectionViewAdd(ProtocolIndexItems, protocolIndexAdapter,XDLRadioAirProtocal.Transparent_FST);
        }

    }
}

/*
 * Helpers for RTK radio settings screens. They hide the broadcast format row in rover mode and
 * fill the internal and external format pickers from the base or rover lists, leaving out three
 * RTCM 2.x constants. They also map external radio port labels to the numbers 1–3 and back, and
 * list the external ports for a receiver model. Port labels come from string resources, so every
 * comparison follows the current locale's text.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Utils;
using AppSPSeries.Droid;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Text;
using Android.Views.InputMethods;
using Android.Views;
using App.Droid.Methods;
using Android.Content;

namespace App.Droid.Activities
{
    [Activity(Label = "RtkRadioActivity" ,ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
    Icon = "@drawable/ic_action_atom")]
    public abstract class RtkRadioBaseActivity : AppBaseActivity
    {
        #region RTK电台

        /// <summary>
        /// Only Rover hides the view. Other modes leave its visibility unchanged, so a view hidden
        /// earlier is not shown again here.
        /// </summary>
        protected void SetBroadcastFormatVisibility(BaseRover baseRoverMode, View broadcastFormatView)
        {
            if (baseRoverMode == BaseRover.Rover)
            {
                broadcastFormatView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Base mode reads the two base lists and Rover mode reads the two rover lists; any other
        /// mode adds nothing. Before CollectionViewAddRange adds a list to its items and adapter,
        /// RTCM21, RTCM22 and RTCM23 are removed from it. For example, a rover list {RTCM21, A, B}
        /// adds only A and B.
        /// </summary>
        protected void AddRtkRadioBroadcastFormat(BaseRover baseRoverMode, List<string> internalBroadcastFormatItems,
            ArrayAdapter<string> internalBroadcastFormatAdapter, List<string> internalRadioBaseDataFormat,
            List<string> internalRadioRoverDataFormat, List<string> externalBroadcastFormatItems,
            ArrayAdapter<string> externalBroadcastFormatAdapter, List<string> externalRadioBaseDataFormat,
            List<string> externalRadioRoverDataFormat)
        {
            if (baseRoverMode == BaseRover.Base)
            {
                BaseCollectionMethods.CollectionViewAddRange(internalBroadcastFormatItems, internalBroadcastFormatAdapter, 
                    internalRadioBaseDataFormat.Where((t) => t != CorrectionDataFormatString.RTCM21 && 
                        t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ToList());
                BaseCollectionMethods.CollectionViewAddRange(externalBroadcastFormatItems, externalBroadcastFormatAdapter, 
                    externalRadioBaseDataFormat.Where((t) => t != CorrectionDataFormatString.RTCM21 && 
                        t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ToList());
            }
            else if (baseRoverMode == BaseRover.Rover)
            {
                BaseCollectionMethods.CollectionViewAddRange(internalBroadcastFormatItems, internalBroadcastFormatAdapter, 
                    internalRadioRoverDataFormat.Where((t) => t != CorrectionDataFormatString.RTCM21 && 
                        t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ToList());
                BaseCollectionMethods.CollectionViewAddRange(externalBroadcastFormatItems, externalBroadcastFormatAdapter, 
                    externalRadioRoverDataFormat.Where((t) => t != CorrectionDataFormatString.RTCM21 && 
                        t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ToList());
            }
        }

        /// <summary>
        /// Compares the label with the localized port strings: port_a gives 1, port_2 gives 2 and
        /// port_3 gives 3. Any other label, including null or text from another locale, gives 0.
        /// </summary>
        protected int TranslateExtRadioPort(Android.Content.Res.Resources resources, string port)
        {
            if (port == resources.GetString(AppBase.Droid.Resource.String.port_a))
            {
                return 1;
            }
            else if (port == resources.GetString(AppBase.Droid.Resource.String.port_2))
            {
                return 2;
            }
            else if (port == resources.GetString(AppBase.Droid.Resource.String.port_3))
            {
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// Reverses TranslateExtRadioPort for the numbers 1–3. Any other number, including 0, gives
        /// an empty string.
        /// </summary>
        protected string GetPortString(Android.Content.Res.Resources resources, int port)
        {
            if (port == 1)
            {
                return resources.GetString(AppBase.Droid.Resource.String.port_a);
            }
            else if (port == 2)
            {
                return resources.GetString(AppBase.Droid.Resource.String.port_2);
            }
            else if (port == 3)
            {
                return resources.GetString(AppBase.Droid.Resource.String.port_3);
            }

            return "";
        }

        /// <summary>
        /// Returns a list holding only the port_a label when the model contains one of the three
        /// substrings tested below; otherwise the list is empty. The match is case-sensitive, and a
        /// null model throws.
        /// </summary>
        protected List<string> GetExtRadioPort(string model, Android.Content.Res.Resources resources)
        {
            var extPort = new List<string>();

            if (model.Contains("SP80") || model.Contains("SP60") || model.Contains("SMAX"))
            {
                extPort.Add(resources.GetString(Resource.String.port_a));
            }

            return extPort;
        }

        #endregion
    }
}

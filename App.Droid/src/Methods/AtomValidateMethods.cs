/*
 * Static validation helpers for an Android survey app. They check coordinate systems, where two
 * named zones under the customized system count as having no real system. They also check antenna
 * heights for slope measurements, point flags, network, Bluetooth and Wi-Fi availability, job and
 * instrument readiness, device list lookups, empty name input, face matching and whether the rover
 * workflow applies. Many methods show an OK alert through BasePopupMethods when a check fails and
 * then return false, so callers only need to stop on false. Shared state is read from the services
 * on PlateauService, and nothing is stored here.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.Net.Wifi;
using System.Collections.Generic;
using App.Droid.Utils;
using Base.Droid.Methods;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;

namespace App.Droid.Methods
{
    public static class AtomValidateMethods
    {
        #region Coordinate System

        /// <summary>
        /// True only when the system is non-null and is not one of the two customized placeholder
        /// zones. For broadcast RTCM, both the system name and the zone name must also be
        /// non-blank. For example, CustomizedSystem with zone "Grid scale 1.0" gives false.
        /// </summary>
        public static bool IsCoordSysExist(this CoordSysPoco coordSys)
        {
            if (coordSys == null)
                return false;

            if (IsNoDatumNoProjection(coordSys))
                return false;

            if (IsGridScale(coordSys))
                return false;

            if (coordSys.IsBroadcastRtcm && (string.IsNullOrWhiteSpace(coordSys.SystemName) || string.IsNullOrWhiteSpace(coordSys.ZoneName)))
                return false;

            return true;
        }

        public static bool IsNoDatumNoProjection(this CoordSysPoco coordSys)
        {
            if (coordSys == null)
                return false;
            // Both comparisons are exact, case-sensitive string equality, so the zone text must
            // match the literal character for character.
            return coordSys.SystemName == PlateauService.coordSysService.CustomizedSystem && coordSys.ZoneName == "No datum no projection";
        }

        /// <summary>
        /// Overload for callers that hold only the names. String == tolerates null, so a null name
        /// simply yields false.
        /// </summary>
        public static bool IsNoDatumNoProjection(string systemName, string zoneName)
        {
            return systemName == PlateauService.coordSysService.CustomizedSystem && zoneName == "No datum no projection";
        }

        public static bool IsGridScale(this CoordSysPoco coordSys)
        {
            if (coordSys == null)
                return false;
            return coordSys.SystemName == PlateauService.coordSysService.CustomizedSystem && coordSys.ZoneName == "Grid scale 1.0";
        }

        public static bool IsGridScale(string systemName, string zoneName)
        {
            return systemName == PlateauService.coordSysService.CustomizedSystem && zoneName == "Grid scale 1.0";
        }

        /// <summary>
        /// Two nulls count as the same system, and exactly one null counts as different. Otherwise
        /// only SystemName and ZoneName are compared, and any other fields are ignored.
        /// </summary>
        public static bool IsSameCoordSys(CoordSysPoco src, CoordSysPoco dst)
        {
            if (src == null && dst == null)
                return true;
            else if (src != null && dst != null)
                return src.SystemName == dst.SystemName && src.ZoneName == dst.ZoneName;
            return false;
        }
        #endregion

        #region Geofencing
        /// <summary>
        /// The lambda runs the supplied function from the alert's OK callback, and its bool result
        /// is discarded.
        /// </summary>
        public static void GeofencingNotInChina(Context context, System.Func<bool> action)
        {
            BasePopupMethods.AlertOK(context, Resource.String.records_out_of_china, () => action());
        }
        #endregion

        #region Total Station

        public static bool IsAntennaHeightInRange(Context context, Resources resources, AntennaModel antennaModel, string measureToShowName,
            double antennaHeight)
        {
            // Maps the displayed measure-to name back to its real name, then looks up the height
            // offset for that antenna type and method.
            string measureType = AtomTypeParseMethods.GetRealName(AntennaModelConst.MeasureToList, resources, measureToShowName);
            double hOffset = PlateauService.antennaService.GetHOffsetWithMethod(antennaModel.TypeCode, measureType);
            // Heights are range-checked only for slope measurements. Any other measure type
            // returns true without a check.
            if (PlateauService.antennaService.IsSlopeHeight(antennaModel.TypeCode, measureType))
            {
                // Both IsInRange calls use the same bounds, from hOffset up to MaxAntennaHeight,
                // and differ only in the fifth flag (false here, true below). Both calls must
                // pass.
                if (!BaseValidateMethods.IsInRange(context, antennaHeight, hOffset, AtomConst.MaxAntennaHeight,
                    resources.GetString(Resource.String.antenna_height), false, true))
                {
                    return false;
                }
                if (!BaseValidateMethods.IsInRange(context, antennaHeight, hOffset, AtomConst.MaxAntennaHeight,
                    resources.GetString(Resource.String.antenna_height), true, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Overload that takes the offset directly. Whether the height is a slope height is decided
        /// from the offset alone.
        /// </summary>
        public static bool IsAntennaHeightInRange(Context context, Resources resources, double hOffset,
            double antennaHeight)
        {
            if (PlateauService.antennaService.IsSlopeHeight(hOffset))
            {
                if (!BaseValidateMethods.IsInRange(context, antennaHeight, hOffset, AtomConst.MaxAntennaHeight,
                    resources.GetString(Resource.String.antenna_height), false, true))
                {
                    return false;
                }
                if (!BaseValidateMethods.IsInRange(context, antennaHeight, hOffset, AtomConst.MaxAntennaHeight,
                    resources.GetString(Resource.String.antenna_height), true, true))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Ctrl

        /// <summary>
        /// Validate if current point is control point
        /// </summary>
        /// <returns>Text telling whether the point is a control point</returns>
        public static string IsCtrlPoint(this PointPoco point, Resources resources)
        {
            // Bitwise flag test. Points without ControlFlag get the "not control" text, so the
            // caller receives localized text rather than a bool.
            if ((point.Flags & PointFlagsEnum.ControlFlag) != PointFlagsEnum.ControlFlag)
            {
                return resources.GetString(Resource.String.look_csl_not_ctrl);
            }
            return resources.GetString(Resource.String.look_csl_is_ctrl);
        }

        public static bool IsAngleOnlyPoint(this PointPoco point, Resources resources)
        {
            // True only when the AngleOnly bit is set in Flags.
            return (point.Flags & PointFlagsEnum.AngleOnly) == PointFlagsEnum.AngleOnly;
        }
        #endregion

        #region Network
        public static bool IsNetworkConnected(Context context)
        {
            var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            // ActiveNetworkInfo is null when there is no active network, so both the manager and
            // the info are checked before IsConnected is read.
            return (connectivityManager != null && connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsConnected);
        }
        #endregion

        #region Instrument
        /// <summary>
		/// Check if component of the device is available
		/// </summary>
        public static bool IsComponentAvailable(Context context, InstrumentConnectionType connectionType)
        {
            // Bluetooth requires a default adapter that is enabled, and Wi-Fi requires an enabled
            // WifiManager. Every other connection type returns true with no check.
            if (connectionType == InstrumentConnectionType.Bluetooth)
            {
                return BluetoothAdapter.DefaultAdapter != null && BluetoothAdapter.DefaultAdapter.IsEnabled;
            }
            else if (connectionType == InstrumentConnectionType.WiFi)
            {
                WifiManager wifiManager = (WifiManager)context.GetSystemService(Context.WifiService);
                return wifiManager != null && wifiManager.IsWifiEnabled;
            }
            return true;
        }

        /// <summary>
        /// Validate the network is availability or not for auto connection.
        /// </summary>
        /// <returns>True if the network is available.</returns>
        public static bool ValidateNetwork(Context context)
        {
            // Shows the "network not available" alert before returning false, so callers need no
            // message of their own.
            if (!AtomValidateMethods.IsNetworkConnected(context))
            {
                BasePopupMethods.AlertOK(context, Resource.String.network_not_available);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate a task can do or not, just for optical
        /// </summary>
        public static bool CanDoOpticalSurvey(Context context, JobPoco jobPoco)
        {
            // The job and instrument check runs first and shows its own alert. It also guarantees
            // a non-null job before GetStationSetup is called.
            if (!IsInstrumentAndJobAvailable(context, jobPoco))
                return false;
            // A default station setup means no instrument setup has been done yet, so the survey
            // is refused with a prompt to set up the instrument.
            if (PlateauService.jobService.GetStationSetup(jobPoco).IsDefault)
            {
                BasePopupMethods.AlertOK(context, Resource.String.main_stake_out_set_up_instrument);
                return false;
            }
            return true;
        }

        public static bool IsInstrumentAndJobAvailable(Context context, JobPoco jobPoco)
        {
            // Checked in this order: a missing job is reported before instrument readiness, so
            // only one alert is shown per call.
            if (jobPoco == null)
            {
                BasePopupMethods.AlertOK(context, Resource.String.no_selected_job);
                return false;
            }
            if (!PlateauService.instrumentService.IsReady)
            {
                BasePopupMethods.AlertOK(context, Resource.String.instrument_not_ready);
                return false;
            }
            return true;
        }
        #endregion
        #region Geodimeter
        /// <summary>
        /// Matches on both Name and MacAddress, and the first match wins. A match with a different
        /// connection type still returns true, with isConnectTypeMatch set to false. On a match,
        /// the stored Id is copied into poco. When there is no match or the list is null, index is
        /// int.MaxValue.
        /// </summary>
        public static bool IsDeviceExist(this List<DevicePoco> deviceList, DevicePoco poco, out int index, out bool isConnectTypeMatch)
        {
            if (deviceList == null)
            {
                index = int.MaxValue;
                isConnectTypeMatch = false;
                return false;
            }
            for (int i = 0; i < deviceList.Count; i++)
            {
                if (deviceList[i].Name == poco.Name && deviceList[i].MacAddress == poco.MacAddress)
                {
                    isConnectTypeMatch = deviceList[i].connectionType == poco.connectionType;
                    index = i;
                    poco.Id = deviceList[i].Id;
                    return true;
                }
            }
            isConnectTypeMatch = false;
            index = int.MaxValue;
            return false;
        }
        #endregion

        #region Input name
        public static bool IsInputEmptyOrOnlySpace(Context context, NamePoco inputValue, int inputNameId)
        {
            // Resolves the resource id to its text and delegates to the string overload.
            return IsInputEmptyOrOnlySpace(context, inputValue, context.GetString(inputNameId));
        }
        public static bool IsInputEmptyOrOnlySpace(Context context, NamePoco inputValue, string inputName)
        {
            bool result = false;
            // Emptiness is decided by AtomPocoMethods.IsNullNamePoco. When it is empty, the
            // empty-input message naming the field is shown and true is returned.
            if (AtomPocoMethods.IsNullNamePoco(inputValue))
            {
                result = true;
            }
            if (result)
            {
                BaseValidateMethods.ShowEmptyInput(context, inputName);
            }
            return result;
        }

        #endregion

        public static bool IsPositionMatchFace(Context context, PointPoco point, FaceType faceType)
        {
            // The face is derived from the point's vertical angle. Any mismatch returns false, but
            // the alert appears only when Face1 was expected.
            if (PlateauService.opticalAlgorithService.GetFace(point.VA) != faceType)
            {
                if (faceType == FaceType.Face1)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.point_match_face);
                }
                return false;
            }
            return true;
        }

        public static bool IsTrotterWorkflow(PositionInstrumentType instrumentType, AntennaPoco antennaPoco = null)
        {
            // When no antenna is supplied, the antenna for the current instrument series is looked
            // up.
            if (antennaPoco == null)
            {
                antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
            }
            if (antennaPoco == null ||antennaPoco.antenna == null)
            {
                return false;
            }
            // True only for a ROVER instrument whose antenna is internal. A missing antenna or
            // antenna model returns false.
            return instrumentType == PositionInstrumentType.ROVER && antennaPoco.antenna.IsInternal ;
        }
    }
}

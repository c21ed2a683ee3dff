/*
 * Reads and writes application settings in the key-value store behind IConfigureManager, with each
 * value serialized to a string by ServiceMethod. The older settings (optical license date,
 * instrument type, language, saved version number, map settings) share one pattern. Get tries the
 * key and, when it is missing, calls a matching Create method that adds a default. It logs any
 * exception and returns a fallback. Set calls only Update. The later settings use the generic
 * GetValue and SetValue, which add or update as needed. The service also tests whether a position
 * lies inside a polygon read from WKT text, using a winding-number count.
 */
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl;
using Utils.Pcl.Methods;

namespace Services.Pcl.Services
{
    /// <summary>
    /// IUtilService
    /// </summary>
    [Export(typeof(IUtilService))]
    [Shared]
    public class UtilService : Trimble.Ems.Lsi.ServiceBase, IUtilService
    {
        /// <summary>
        /// configManager
        /// </summary>
        IConfigureManager configManager;

        /// <summary>
        /// UtilService
        /// </summary>
        /// <param name="configManager">configManager</param>
        [ImportingConstructor]
        public UtilService(IConfigureManager configManager)
        {
            // Supplied by the composition container through the importing constructor; every
            // method reads and writes through it. With [Shared], the container hands out a single
            // instance of this service.
            this.configManager = configManager;
        }

        #region IUtilService

        /// <summary>
        /// GetOpticalLicenseDate
        /// </summary>
        /// <returns></returns>
        public DateTime GetOpticalLicenseDate()
        {
            // DateTime.MinValue comes back in three cases: the key was missing, the stored text
            // could not be deserialized, or the store threw. Callers cannot tell these apart from
            // a stored MinValue.
            try
            {
                string strOpticalLicenseDate;
                if (!configManager.TryGetValue(ConfigTags.OpticalLicenseDate, out strOpticalLicenseDate).IsSuccess())
                {
                    return CreateOpticalLicenseDate();
                }
                return ServiceMethod.DeserialContent<DateTime>(strOpticalLicenseDate);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Stores a serialized DateTime.MinValue as the first value and returns MinValue on every
        /// branch; the branches differ only in whether the key ends up stored.
        /// </summary>
        private DateTime CreateOpticalLicenseDate()
        {
            string defaultVal = ServiceMethod.SerialContent(DateTime.MinValue);
            if (configManager.Add(ConfigTags.OpticalLicenseDate, defaultVal).IsSuccess())
            {
                string strOpticalLicenseDate;
                if (!configManager.TryGetValue(ConfigTags.OpticalLicenseDate, out strOpticalLicenseDate).IsSuccess())
                {
                    // If the key was added but cannot be read back, it is removed again, so the
                    // store is left without the key and the next Get goes through this add once
                    // more.
                    configManager.Remove(ConfigTags.OpticalLicenseDate);
                    return DateTime.MinValue;
                }
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// SetOpticalLicenseDate
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool SetOpticalLicenseDate(DateTime date)
        {
            try
            {
                // Serialized with the same ServiceMethod the getter uses, so the stored text
                // round-trips. Only Update is called; it is the getter's Create step that adds the
                // key when it is missing.
                string saveStrDate = ServiceMethod.SerialContent(date);
                return configManager.Update(ConfigTags.OpticalLicenseDate, saveStrDate).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// GetInstrumentType
        /// </summary>
        /// <returns></returns>
        public PositionInstrumentType GetInstrumentType()
        {
            // On a store with no entry, the first call saves RTK and returns RTK. If the add or
            // the read-back fails, it returns None, and any exception also gives None.
            try
            {
                string strInstrumentType;
                if (!configManager.TryGetValue(ConfigTags.InstrumentType, out strInstrumentType).IsSuccess())
                {
                    return CreateInstrumentType();
                }
                return ServiceMethod.DeserialContent<PositionInstrumentType>(strInstrumentType);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return PositionInstrumentType.None;
            }
        }

        /// <summary>
        /// SetInstrumentType
        /// </summary>
        /// <param name="instrumentType"></param>
        /// <returns></returns>
        public bool SetInstrumentType(PositionInstrumentType instrumentType)
        {
            try
            {

                string saveStrType = ServiceMethod.SerialContent(instrumentType);
                return configManager.Update(ConfigTags.InstrumentType, saveStrType).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        private PositionInstrumentType CreateInstrumentType()
        {
            string defaultVal = ServiceMethod.SerialContent(PositionInstrumentType.RTK);
            if (configManager.Add(ConfigTags.InstrumentType, defaultVal).IsSuccess())
            {
                string strInstrumentType;
                if (!configManager.TryGetValue(ConfigTags.InstrumentType, out strInstrumentType).IsSuccess())
                {
                    configManager.Remove(ConfigTags.InstrumentType);
                    return PositionInstrumentType.None;
                }
                // Returns the default it just stored instead of deserializing the text it read
                // back.
                return PositionInstrumentType.RTK;
            }
            return PositionInstrumentType.None;
        }

        /// <summary>
        /// GetLanguage
        /// </summary>
        /// <returns></returns>
        public LanguagePoco GetLanguage()
        {
            // Declared outside the try so that the catch can log the raw stored text that failed
            // to deserialize, next to the exception; null is returned on any failure.
            string strLanguagePoco = string.Empty;
            try
            {
                if (!configManager.TryGetValue(ConfigTags.Language, out strLanguagePoco).IsSuccess())
                {
                    return CreateLanguage();
                }
                return ServiceMethod.DeserialContent<LanguagePoco>(strLanguagePoco);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                Log.Logger(this).Error(strLanguagePoco);
                return null;
            }
        }

        /// <summary>
        /// SetLanguage
        /// </summary>
        /// <param name="languagePoco"></param>
        /// <returns></returns>
        public bool SetLanguage(LanguagePoco languagePoco)
        {
            try
            {
                string saveStrLanguagePoco = ServiceMethod.SerialContent(languagePoco);

                return configManager.Update(ConfigTags.Language, saveStrLanguagePoco).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// Builds a LanguagePoco set to LanguageList.Auto, with Country keeping its own default,
        /// saves it and returns that same object; the result is null when the add or the read-back
        /// fails.
        /// </summary>
        LanguagePoco CreateLanguage()
        {
            LanguagePoco defaultVal = new LanguagePoco
            {
                Language = LanguageList.Auto
            };
            string saveStrLanguagePoco = ServiceMethod.SerialContent(defaultVal);

            if (configManager.Add(ConfigTags.Language, saveStrLanguagePoco).IsSuccess())
            {
                string strLanguagePoco;
                if (!configManager.TryGetValue(ConfigTags.Language, out strLanguagePoco).IsSuccess())
                {
                    configManager.Remove(ConfigTags.Language);
                    return null;
                }
                return defaultVal;
            }
            return null;
        }

        /// <summary>
        /// GetVersionNoSaved
        /// </summary>
        /// <returns></returns>
        public int GetVersionNoSaved()
        {
            // 0 is the answer for a missing key, a fresh default, an unreadable value and an
            // exception alike.
            try
            {
                string strVer;
                if (!configManager.TryGetValue(ConfigTags.VersionNoSaved, out strVer).IsSuccess())
                {
                    return CreateVersionNoSaved();
                }
                return ServiceMethod.DeserialContent<int>(strVer);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// SetVersionNoSaved
        /// </summary>
        /// <param name="versionNoSaved"></param>
        /// <returns></returns>
        public bool SetVersionNoSaved(int versionNoSaved)
        {
            try
            {
                string saveStrLanguagePoco = ServiceMethod.SerialContent(versionNoSaved);

                return configManager.Update(ConfigTags.VersionNoSaved, saveStrLanguagePoco).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        int CreateVersionNoSaved()
        {
            // Zero is both the stored default and the return value on every branch below.
            string defaultVal = ServiceMethod.SerialContent(0);

            if (configManager.Add(ConfigTags.VersionNoSaved, defaultVal).IsSuccess())
            {
                string strVersionNoSaved;
                if (!configManager.TryGetValue(ConfigTags.VersionNoSaved, out strVersionNoSaved).IsSuccess())
                {
                    configManager.Remove(ConfigTags.VersionNoSaved);
                    return 0;
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// GetMapSettings
        /// </summary>
        /// <returns></returns>
        public MapSettingsPoco GetMapSettings()
        {
            // Null comes back when the stored text cannot be deserialized, when the store throws,
            // or when the Create step fails to add or read back the default.
            try
            {
                string strValue;
                if (!configManager.TryGetValue(ConfigTags.MapSettings, out strValue).IsSuccess())
                {
                    return CreateMapSettings();
                }
                return ServiceMethod.DeserialContent<MapSettingsPoco>(strValue);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// SetMapSettings
        /// </summary>
        /// <param name="poco"></param>
        /// <returns></returns>
        public bool SetMapSettings(MapSettingsPoco poco)
        {
            try
            {
                string saveStr = ServiceMethod.SerialContent(poco);

                return configManager.Update(ConfigTags.MapSettings, saveStr).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        MapSettingsPoco CreateMapSettings()
        {
            // Default settings written once, on the first read: both zoom levels 18 and auto
            // scroll off; other fields keep what the MapSettingsPoco constructor gives them.
            MapSettingsPoco defaultVal = new MapSettingsPoco();
            defaultVal.ZoomLevel = 18;
            defaultVal.RoadMapZoomLevel = 18;
            defaultVal.AutoScroll = false;
            string saveStr = ServiceMethod.SerialContent(defaultVal);

            if (configManager.Add(ConfigTags.MapSettings, saveStr).IsSuccess())
            {
                string strVersionNoSaved;
                if (!configManager.TryGetValue(ConfigTags.MapSettings, out strVersionNoSaved).IsSuccess())
                {
                    configManager.Remove(ConfigTags.MapSettings);
                    return null;
                }
                return defaultVal;
            }
            return null;
        }

        /// <summary>
        /// IsInChina
        /// </summary>
        /// <param name="position"></param>
        /// <param name="wkt"></param>
        /// <returns></returns>
        public bool IsInChina(PointPoco position, string wkt)
        {
            // The WKT text is parsed again on every call. A nonzero winding number means inside,
            // which accepts a ring in either orientation: a counterclockwise ring gives +1 for an
            // inside point and a clockwise ring gives -1.
            return wn_PnPoly(position, ReadWkt(wkt)) != 0;
        }

        #endregion

        List<PointPoco> ReadWkt(string wkt)
        {
            // E.g. POLYGON ((72.004 0.8347, 136.088 0.8347, 136.088 55.84470, 72.004 55.84470, 72.004 0.8347))
            var pointsList = new List<PointPoco>();
            // Takes the text between the last "(" and the first ")", so with a polygon's double
            // parentheses only the coordinate list remains; e.g. "POLYGON ((1 2, 3 4, 1 2))"
            // yields "1 2, 3 4, 1 2". Each comma-separated pair is then split on spaces, with the
            // first value as longitude and the second as latitude.
            string[] wktInfos = wkt.Substring(wkt.LastIndexOf("(") + 1, wkt.IndexOf(")") - wkt.LastIndexOf("(") - 1).Split(',').ToArray();
            foreach (var wktInfo in wktInfos)
            {
                string[] lonLat = wktInfo.Trim().Split(' ').ToArray();
                pointsList.Add(new PointPoco
                {
                    Longitude = ValueParseMethods.DoubleParse(lonLat[0].Trim()),
                    Latitude = ValueParseMethods.DoubleParse(lonLat[1].Trim()),
                });
            }
            // Points keep their text order, including the repeated closing vertex. The edge loop
            // needs that vertex, because it stops at Count - 1 and only pairs V[i] with V[i + 1].
            return pointsList;
        }

        /// <summary>
        /// Twice the signed area of the triangle p0, p1, p2: positive when p2 is left of the line
        /// from p0 to p1, negative when it is right, zero when it lies on the line. E.g. p0 (0,0),
        /// p1 (1,0), p2 (0,1) gives 1*1 - 0*0 = 1, so p2 is left.
        /// </summary>
        private double isLeft(PointPoco p0, PointPoco p1, PointPoco p2)
        {
            // X-Y ==> Longitude-Latitude
            return (p1.Longitude - p0.Longitude) * (p2.Latitude - p0.Latitude)
                    - (p2.Longitude - p0.Longitude) * (p1.Latitude - p0.Latitude);
        }
        //===================================================================
        // cn_PnPoly(): crossing number test for a point in a polygon
        //      Input:   P = a point,
        //               V[] = vertex points of a polygon V[n+1] with V[n]=V[0]
        //      Return:  0 = outside, 1 = inside
        private double cn_PnPoly(PointPoco P, List<PointPoco> V)
        {
            int cn = 0;    // the  crossing number counter

            // loop through all edges of the polygon
            for (int i = 0; i < V.Count - 1; i++)
            {    // edge from V[i]  to V[i+1]
                if (((V[i].Latitude.CompareTo(P.Latitude)) <= 0 && (V[i + 1].Latitude.CompareTo(P.Latitude)) > 0) ||
                     ((V[i].Latitude.CompareTo(P.Latitude)) > 0 && (V[i + 1].Latitude.CompareTo(P.Latitude)) <= 0))
                {

                    double vt = (P.Latitude - V[i].Latitude) / (V[i + 1].Latitude - V[i].Latitude);
                    if (P.Longitude.CompareTo(V[i].Longitude + (vt * (V[i + 1].Longitude - V[i].Longitude))) < 0)
                        ++cn;   // a valid crossing of y=P.Latitude right of P.Longitude
                }
            }
            return (cn & 1);    // 0 if even (out), and 1 if  odd (in)
        }

        //===================================================================
        // wn_PnPoly(): winding number test for a point in a polygon
        //      Input:   P = a point,
        //               V[] = vertex points of a polygon V[n+1] with V[n]=V[0]
        //      Return:  wn = the winding number (=0 only when P is outside)
        private int wn_PnPoly(PointPoco P, List<PointPoco> V)
        {
            // Each edge that crosses the horizontal line through P counts +1 when it goes upward
            // with P on its left, and -1 when it goes downward with P on its right. E.g. take the
            // square (0,0),(2,0),(2,2),(0,2),(0,0) and P (1,1). The edge (2,0) to (2,2) gives
            // isLeft 2, so +1. The edge (0,2) to (0,0) also gives 2, which is not negative, so
            // there is no change. The horizontal edges never cross, and the result 1 means inside.
            int wn = 0;    // the  winding number counter

            // loop through all edges of the polygon
            for (int i = 0; i < V.Count - 1; i++)
            {   // edge from V[i] to  V[i+1]
                if (V[i].Latitude.CompareTo(P.Latitude) <= 0)
                {         // start y <= P[1]
                    if (V[i + 1].Latitude.CompareTo(P.Latitude) > 0)      // an upward crossing
                        if (isLeft(V[i], V[i + 1], P).CompareTo(0) > 0)  // P left of  edge
                            ++wn;            // have  a valid up intersect
                }
                else
                {                       // start y > P[1] (no test needed)
                    if (V[i + 1].Latitude.CompareTo(P.Latitude) <= 0)     // a downward crossing
                        if (isLeft(V[i], V[i + 1], P).CompareTo(0) < 0)  // P right of  edge
                            --wn;            // have  a valid down intersect
                }
            }
            return wn;
        }

        /// <summary>
        /// These keys are written through SetValue, which adds them on the first save, so they need
        /// no Create method; a missing key reads as the type's default.
        /// </summary>
        private const string LicenseOnlineCheckDate = "atom_license_online_check_date";
        private const string PostProcessingDirectory = "atom_post_processing_directory";
        private const string CameraViewParameters = "atom_camera_view_parameters";

        public DateTime GetLicenseOnlineCheckDate()
        {
            // default(DateTime?) is null, so a missing or unreadable value becomes
            // DateTime.MinValue here.
            var date = GetValue<DateTime?>(LicenseOnlineCheckDate);
            return date.HasValue ? date.Value : DateTime.MinValue;
        }

        public bool SetLicenseOnlineCheckDate(DateTime date)
        {
            return SetValue(LicenseOnlineCheckDate, date);
        }

        public string GetPostProcessingDirectory()
        {
            // Null from a missing key becomes an empty string, so callers never get null.
            return GetValue<string>(PostProcessingDirectory) ?? string.Empty;
        }

        public bool SetPostProcessingDirectory(string directory)
        {
            return SetValue(PostProcessingDirectory, directory);
        }

        public CameraViewParameter GetCameraViewParameters()
        {
            // A missing or unreadable entry falls back to the generic parameters, which are
            // returned but not stored.
            return GetValue<CameraViewParameter>(CameraViewParameters) ?? GetCameraViewGenericParameters();
        }

        /// <summary>
        /// No offset and no scaling: the bubble is drawn at the centre of the camera view.
        /// </summary>
        public CameraViewParameter GetCameraViewGenericParameters()
        {
            return new CameraViewParameter { Ax = 0, Ay = 0, Bx = 0, By = 0, Scale = 1, Tx = 0, Ty = 0 };
        }

        public bool SetCameraViewParameters(CameraViewParameter parameter)
        {
            return SetValue(CameraViewParameters, parameter);
        }

        /// <summary>
        /// The stored value, or the default of T when the key is missing or cannot be read.
        /// </summary>
        private T GetValue<T>(string key)
        {
            // Exceptions from reading or deserializing are logged and swallowed, so a failure
            // looks the same as a missing key.
            try
            {
                string str;
                if (configManager.TryGetValue(key, out str).IsSuccess())
                {
                    return ServiceMethod.DeserialContent<T>(str);
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
            return default(T);
        }

        /// <summary>
        /// Adds the key the first time and updates it afterwards.
        /// </summary>
        private bool SetValue<T>(string key, T value)
        {
            try
            {
                // Serializing first means a value that cannot be serialized leaves the store
                // untouched. The read only checks whether the key exists, and its text is
                // discarded.
                string content = ServiceMethod.SerialContent(value);
                string str;
                if (configManager.TryGetValue(key, out str).IsSuccess())
                {
                    return configManager.Update(key, content).IsSuccess();
                }
                return configManager.Add(key, content).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }
    }
}

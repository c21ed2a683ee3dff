/*
 * Wraps a coordinate-system manager and a configuration store as one shared service. Most members
 * pass straight through to the manager. Around those calls it adds a few rules: an id of zero
 * means no coordinate system, the hidden zone "DefaultCrs_" is kept out of zone lists, and
 * creating is followed by saving, while updating deletes and then saves, re-saving the old system
 * if that save fails. Failed transforms come back as NaN triples, the default system is created
 * lazily and cached, and a serialized password string is kept under a configuration tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Composition;
using System.IO;
using Services.Pcl.Interface;
using Services.Pcl.Utils;

using Trimble.Ems.Lsi;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace Services.Pcl.Services
{
    /// <summary>
    /// With Shared, the composition container hands every importer the same instance, so the cached
    /// defaultCrs is common to all consumers.
    /// </summary>
    [Shared]
    [Export(typeof(ICoordSysService))]
    public class CoordSysService : ServiceBase, ICoordSysService
    {
        #region member
        private ICrsManager crsManager;
        private IConfigureManager configManager;
        /// <summary>
        /// Filled on first read of DefaultCrs. It stays null if lookup and creation both fail, and
        /// is then retried on the next read.
        /// </summary>
        private ICrs defaultCrs;
        #endregion

        #region constructor
        /// <summary>
        /// The composition container supplies both managers through this constructor.
        /// </summary>
        [ImportingConstructor]
        public CoordSysService(ICrsManager crsManager, IConfigureManager configManager)
        {
            this.crsManager = crsManager;
            this.configManager = configManager; 
        }
        #endregion

        #region condition comboboxes data
        public IReadOnlyList<Ellipsoid> SupportedEllipsoids
        {
            get { return crsManager.EllipsoidList; }
        }

        public IReadOnlyList<Datum> SupportedDatums
        {
            get { return crsManager.DatumList; }
        }

        public IReadOnlyList<GeoidModel> SupportedGeoids
        {
            get { return crsManager.GeoidModelList; }
        }

        public IReadOnlyList<ShiftGrid> SupportedShiftGrids
        {
            get { return crsManager.ShiftGridList; }
        }

        /// <summary>
        /// The descriptors returned here are the input that GetDefaultParamValue turns into an
        /// initial value array for a projection type.
        /// </summary>
        public IReadOnlyList<ProjParamDesc> GetParamDescsByType(ProjectionTypes type)
        {
            return crsManager.GetParamDescsByType(type);
        }

        public IReadOnlyList<ProjectionGrid> SupportedProjectionGrids
        {
            get { return crsManager.ProjectionGridList; }
        }

        public IReadOnlyList<DatumGrid> SupportedDatumGrids
        {
            get { return crsManager.DatumGridList; }
        }

        public Datum Wgs84Datum
        {
            get { return crsManager.Wgs84Datum; }
        }

        public Ellipsoid Wgs84Ellipsoid
        {
            get { return crsManager.Wgs84Ellipsoid; }
        }

        /// <summary>
        /// create the Coordinate system and save it
        /// </summary>
        /// <returns>the coordinate system if create and save succeed, else return null</returns>
        public ICrs CreateCoordSys(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid, Projection projection, HorizontalAdjustment horiAdjust, VerticalAdjustment vertAdjust)
        {
            // A null from creation returns at once and nothing is saved. A failed save also
            // returns null even though cs was built, so the caller cannot tell which step failed.
            ICrs cs = crsManager.CreateCustomizedCrs(name, datum, geoid, shiftGrid, projection, horiAdjust, vertAdjust);
            if (null == cs)
            {
                return null;
            }
            if (ReturnCodeExt.IsSuccess(crsManager.SaveCustomizedCrs(cs)))
            {
                return cs;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// create the coordinate system without saving it
        /// </summary>
        /// <returns>Return only the coordinate system, regardless of the validity of the save.</returns>
        public ICrs CreateCoordSysOnly(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid, Projection projection, HorizontalAdjustment horiAdjust, VerticalAdjustment vertAdjust)
        {
            return crsManager.CreateCustomizedCrs(name, datum, geoid, shiftGrid, projection, horiAdjust, vertAdjust);
        }

        /// <summary>
        /// save coordinate system
        /// </summary>
        public ReturnCode SaveCoordSys(ICrs crs)
        {
            return crsManager.SaveCustomizedCrs(crs);
        }

        /// <summary>
        /// check whether this coordinate system have full transform factor
        /// </summary>
        public bool CheckCrsCanTransform(int crsId)
        {
            // Zero is treated as "no coordinate system" here and in GetCrsInfoById and the geofile
            // lists, so the manager is never asked for id 0.
            if (crsId == 0)
            {
                return false;
            }
            ICrs crs = GetCrsInfoById(crsId);
            // An unknown id gives a null crs and therefore false, not an exception.
            return (null != crs) && crs.CanTransform;
        }

        /// <summary>
        /// get coordinate system information
        /// </summary>
        public ICrs GetCrsInfoById(int crsId)
        {
            if (crsId == 0)
            {
                return null;
            }
            return crsManager.GetCrsById(crsId);
        }

        /// <summary>
        /// Lists the predefined geofiles of the system that are not yet on the device, which are
        /// the names DownloadGeodataAsync can fetch. An id of 0 or an unknown id gives an empty
        /// list.
        /// </summary>
        public IReadOnlyList<string> GeoFileDowloadListByCrs(int crsId)
        {
            List<string> list = new List<string>();
            if (crsId == 0)
            {
                return list;
            }
            ICrs cs = crsManager.GetCrsById(crsId);
            if (null == cs)
            {
                return list;
            }
            list.AddRange(cs.PreDefinedGeofiles.Where(x => !crsManager.GeofileExists(x)));
            return list;
        }

        /// <summary>
        /// Lists the customized geofiles the system refers to that the manager reports as absent.
        /// Empty for id 0 or an unknown id.
        /// </summary>
        public IReadOnlyList<string> CustomizedGeoFileLostList(int crsId)
        {
            List<string> list = new List<string>();
            if (crsId == 0)
            {
                return list;
            }
            ICrs cs = crsManager.GetCrsById(crsId);
            if (null == cs)
            {
                return list;
            }
            list.AddRange(cs.CustomizedGeofiles.Where(x => !crsManager.GeofileExists(x)));

            return list;
        }
       
        /// <summary>
        /// Delete the coordinate system by name
        /// </summary>
        public ReturnCode DeleteCoordSys(string name)
        {
            // The id is looked up by name only inside the customized system. Whatever id the
            // manager returns for an unknown name is passed to the delete, and its return code
            // reports the outcome.
            return crsManager.DeleteCustomizedCrs(crsManager.GetCrsIdByName(crsManager.CustomizedSystem, name));
        }

        public ReturnCode DeleteCoordSysByName(string name)
        {
            return DeleteCoordSys(name);
        }

        /// <summary>
        /// The coordinate systems of the customized system, in the order of their zone names.
        /// </summary>
        public IReadOnlyList<ICrs> GetAllCustomizedSystem()
        {
            // Zones whose lookup returns null are dropped, so the result can be shorter than the
            // zone list. Because this calls the manager directly rather than the filtering
            // GetZoneNamesOfSystem below, the hidden default system is included when it exists.
            return crsManager.GetZoneNamesOfSystem(crsManager.CustomizedSystem)
                .Select(x => crsManager.GetCrsByName(crsManager.CustomizedSystem, x))
                .Where(x => x != null)
                .ToList();
        }

        public string GeodataDirPath
        {
            // Every read creates the geodata folder under the device folder if it is missing, then
            // returns its absolute path.
            get { return Directory.CreateDirectory(Path.Combine(DeviceFolder.Path, "geodata")).FullName; }
        }

        /// <summary>
        /// WGS 84 (EPSG 4326) and the global datums the known datums refer to.
        /// </summary>
        public IReadOnlyList<int> GlobalDatumEPSGIDList
        {
            get
            {
                // Distinct keeps the first occurrence, so 4326 stays at index 0 even when the
                // database also lists it. For example, a database list of [4258, 4326] yields
                // [4326, 4258].
                return new[] { WGS84Epsg }.Concat(DatabaseGlobalDatumEPSGIDList).Distinct().ToList();
            }
        }

        public IReadOnlyList<int> DatabaseGlobalDatumEPSGIDList
        {
            get
            {
                // Non-positive values are skipped and the rest are de-duplicated and sorted
                // ascending. For example, datum values 6, 0, 4, 6 give [4, 6].
                return crsManager.DatumList.Select(x => x.GlobalDatumEPSG).Where(x => x > 0).Distinct().OrderBy(x => x).ToList();
            }
        }

        private const int WGS84Epsg = 4326;

        /// <summary>
        /// update the coordinate system by delete old and create new.
        /// </summary>
        /// <returns>if update success, return the new coordinate system, else return null</returns>
        public ICrs UpdateCoordSys(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid, Projection projection, HorizontalAdjustment horiAdjust, VerticalAdjustment vertAdjust)
        {
            //create first, then delete the old one and save the new one; the old one is saved back if that fails
            ICrs oldCrs = GetCoordSys(crsManager.CustomizedSystem, name);
            // The old system is captured before anything is deleted so it can be saved back. If
            // building the new one fails, the old one is left untouched.
            ICrs cs = CreateCoordSysOnly(name, datum, geoid, shiftGrid, projection, horiAdjust, vertAdjust);
            if (null == cs)
            {
                return null;
            }
            // If the delete fails, null is returned and the old system stays stored unchanged.
            if (ReturnCodeExt.IsSuccess(DeleteCoordSys(name)))
            {
                if (ReturnCodeExt.IsSuccess(crsManager.SaveCustomizedCrs(cs)))
                {
                    return cs;
                }
                if (null != oldCrs)
                {
                    // The result of this restore is ignored, and null is returned whether or not
                    // it worked.
                    crsManager.SaveCustomizedCrs(oldCrs);
                }
            }
            return null;
        }

        /// <summary>
        /// get the coordinate system by system name and zone name
        /// </summary>
        public ICrs GetCoordSys(string system, string zone)
        {
            return crsManager.GetCrsByName(system, zone);
        }

        /// <summary>
        /// return all coordinate system names
        /// </summary>
        public List<string> ListCoordSys(bool withCustomized = false)
        {
            // With withCustomized set, the manager's names come back in their original order,
            // including the customized system. Otherwise that name is removed and the rest are
            // sorted with the default string comparer.
            IReadOnlyList<string> systems = crsManager.GetSystemNames();
            if (withCustomized)
            {
                return systems.ToList<string>();
            }
            var sortList = systems.ToList<string>();
            // List.Remove drops only the first matching entry.
            sortList.Remove(crsManager.CustomizedSystem);
            sortList.Sort();
            return sortList; 
        }

        /// <summary>
        /// get zone names by system name
        /// </summary>
        public IReadOnlyList<string> GetZoneNamesOfSystem(string system)
        {
            try
            {
                // Any exception from the manager is logged and turned into an empty list, so
                // callers see an error the same way as a system with no zones.
                List<string> zoneList = crsManager.GetZoneNamesOfSystem(system).ToList();
                //zone named DefaultCrs_ is the default coordinate system, it saves in the database.
                //and it will not show to user, set it as a invisible coordinate system. so remove it.
                zoneList.Remove("DefaultCrs_");
                return zoneList;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return new List<string>();
            }      
        }

        /// <summary>
        /// get coordinate system id by system name and zone name
        /// </summary>
        /// <returns>success return id, else return zero</returns>
        public int GetCrsIdByName(string system, string name)
        {
            return crsManager.GetCrsIdByName(system, name);
        }

        public byte[] GetBytesFromCrs(ICrs crs)
        {
            return crsManager.GetBytesFromCrs(crs);
        }

        public ICrs GetCrsFromBytes(byte[] bytes)
        {
            return crsManager.GetCrsFromBytes(bytes);
        }

        public double[] Transform(ICrs crs, double[] from)
        {
            // This shorthand always converts geographic LLH input to grid coordinates.
            return Transform(crs, from, CoordinateTypes.LLH, CoordinateTypes.Grid);
        }

        /// <summary>
        /// transform coordinate
        /// </summary>
        public double[] Transform(ICrs crs, double[] from, CoordinateTypes fromType, CoordinateTypes toType)
        {
            if (null == crs)
            {
                Log.Logger(this).Error("crs is null in coordinate system transform");
            }
            else
            {
                double[] to = new double[3]; 
                // The input needs at least three elements. A height for which IsDefaultValue holds
                // is passed in as 0.
                if (crs.Transform(fromType, from[0], from[1], from[2].IsDefaultValue() ? 0 : from[2], toType, out to[0], out to[1], out to[2]))
                {
                    // A default output height is reported as NaN, so callers test the height for
                    // NaN rather than for the default marker.
                    if (to[2].IsDefaultValue())
                    {
                        to[2] = Double.NaN;
                    }
                    return to;
                }
                else
                {
                    Log.Logger(this).Error("Coordinate system transformation return false, fromType is " + fromType.ToString() + " toType is " + toType.ToString());
                }
            }
            // Three NaNs mean failure, whether the crs was null or the transform returned false.
            // The reason is only in the log.
            return new double[] { Double.NaN, Double.NaN, Double.NaN };
        }

        /// <summary>
        /// transform coordinate
        /// </summary>
        public double[] Transform(ICrs crs, double[] from, CoordinateTypes fromType, ref double fromTime, CoordinateTypes toType, ref double toTime)
        {
            if (null == crs)
            {
                Log.Logger(this).Error("crs is null in coordinate system transform");
            }
            else
            {
                double[] to = new double[3];
                // The epoch overload passes fromTime and toTime by ref, so the crs may change the
                // caller's variables. The outputs are filled through ref slots of the new array.
                if (crs.Transform(fromType, ref fromTime, from[0], from[1], from[2].IsDefaultValue() ? 0 : from[2], toType, ref toTime, ref to[0], ref to[1], ref to[2]))
                {
                    if (to[2].IsDefaultValue())
                    {
                        to[2] = Double.NaN;
                    }
                    return to;
                }
                else
                {
                    Log.Logger(this).Error("Coordinate system transformation return false, fromType is " + fromType.ToString() + " toType is " + toType.ToString());
                }
            }
            return new double[] { Double.NaN, Double.NaN, Double.NaN };
        }

        /// <summary>
        /// obtain combined scale factor
        /// </summary>
        public double GetCombinedFactor(ICrs crs, CoordinateTypes fromType, double lat, double lon, double height)
        {
            // Unlike Transform, crs is used without a null check, so a null crs throws. A failed
            // CombinedFactor call gives the neutral factor 1.
            double factor = 1;
            if (crs.CombinedFactor(fromType, lat, lon, height, ref factor))
            {
                return factor;
            }
            return 1;
        }

        #endregion

        #region Update geo file
        public bool GeofileExists(string fileName)
        {
            return crsManager.GeofileExists(fileName);
        }

        /// <summary>
        /// Progress reporting and cancellation are handled entirely by the manager's task.
        /// </summary>
        public Task<ReturnCode> DownloadGeodataAsync(string fileName, IProgress<DownloadProgress> progessReporter, CancellationToken ct)
        {
            return crsManager.DownloadGeodataAsync(fileName, progessReporter, ct);
        }
        #endregion

        #region for ui
        public string CustomizedSystem
        {
            get
            {
                return crsManager.CustomizedSystem;
            }
        }

        public object[] GetDefaultParamValue(IReadOnlyList<ProjParamDesc> paramDescs)
        {
            // Slot i matches descriptor i. A value type that none of the branches lists leaves its
            // slot null. Each cast unboxes Default, so it must hold exactly that type. For
            // example, a Double descriptor whose Default is a boxed 500000.0 yields 500000.0.
            object[] retObj = new object[paramDescs.Count];
            for (int i = 0; i < paramDescs.Count; i++)
            {
                if (paramDescs[i].ValueType == ProjParamDesc.ValueTypes.String)
                {
                    retObj[i] = (string)paramDescs[i].Default;
                }
                else if (paramDescs[i].ValueType == ProjParamDesc.ValueTypes.Double)
                {
                    retObj[i] = (double)paramDescs[i].Default;
                }
                else if (paramDescs[i].ValueType == ProjParamDesc.ValueTypes.Bool)
                {
                    retObj[i] = (bool)paramDescs[i].Default;
                }
                else if (paramDescs[i].ValueType == ProjParamDesc.ValueTypes.Key)
                {
                    retObj[i] = (string)paramDescs[i].Default;
                }
                else if (paramDescs[i].ValueType == ProjParamDesc.ValueTypes.Int)
                {
                    retObj[i] = (int)paramDescs[i].Default;
                }
            }
            return retObj;
        }

        public ICrs DefaultCrs
        {
            get
            {
                // A null cache, whether never filled or left null by a failed attempt, makes every
                // read call GetDefaultCrs again.
                if (null == defaultCrs)
                {
                    GetDefaultCrs();
                }
                return defaultCrs;
            }
        }

        private void GetDefaultCrs()
        {
            try
            {
                // The hidden zone is looked up in the customized system. If it is absent, a copy
                // of the reference system's datum, geoid, shift grid, projection and adjustments
                // is created and saved under that zone name.
                defaultCrs = GetCoordSys(crsManager.CustomizedSystem, "DefaultCrs_");
                if (null == defaultCrs)
                {
                    ICrs refCrs = crsManager.GetCrsByName("China/CGCS2000", "CGCS2000 - 3-deg GK CM 108E");
                    // CreateCoordSys both creates and saves, and its result is not used. The
                    // lookup after it returns null if either step failed.
                    CreateCoordSys("DefaultCrs_", refCrs.Datum, refCrs.Geoid, refCrs.ShiftGrid, refCrs.Projection, refCrs.HorizAdjustment, refCrs.VertAdjustment);
                    defaultCrs = GetCoordSys(crsManager.CustomizedSystem, "DefaultCrs_");
                }
            }
            catch(Exception ex)
            {
                // Exceptions are logged, and defaultCrs keeps whatever was last assigned to it,
                // possibly null.
                Log.Logger(this).Error(ex.ToString());
            }
        }

        public string GetPassword()
        {
            try
            {
                string content;
                string contentKey = ConfigTags.CoordinateSystemEncryption;
                // A missing or unreadable entry starts CreatePassword, which stores an empty
                // value. Stored values are serialized by ServiceMethod and deserialized here.
                if (!configManager.TryGetValue(contentKey, out content).IsSuccess())
                {
                    //if the password haven't saved, create the empty one for user
                    return CreatePassword();
                }
                return ServiceMethod.DeserialContent<string>(content);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                // Null means an exception was logged. An empty string means the stored password is
                // empty.
                return null;
            }
        }

        public bool SetPassword(string password)
        {
            try
            {
                // Serialized the same way GetPassword reads it back. Update reports its result as
                // a ReturnCode, which becomes true or false here.
                string content = ServiceMethod.SerialContent<string>(password);
                return configManager.Update(ConfigTags.CoordinateSystemEncryption, content).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        private string CreatePassword()
        {
            string content = ServiceMethod.SerialContent<string>(string.Empty);
            // After a successful add the value is read back. If that read fails, the entry is
            // removed so a later GetPassword tries again from scratch, and null is returned.
            if (configManager.Add(ConfigTags.CoordinateSystemEncryption, content, false).IsSuccess())
            {
                string res;
                if (!configManager.TryGetValue(ConfigTags.CoordinateSystemEncryption, out res).IsSuccess())
                {
                    configManager.Remove(ConfigTags.CoordinateSystemEncryption);
                    return null;
                }
                // Returns the same empty value that was just stored, so the first GetPassword call
                // returns an empty string.
                return string.Empty;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}

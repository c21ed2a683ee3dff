// Stand-in of the vendor SDK: the coordinate-system manager (Trimble.Ems.Lsi.ICrsManager): built-in library, customized systems kept in the device folder.
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace Trimble.Ems.Lsi
{
    public interface ICrsManager
    {
        string CustomizedSystem { get; }
        IReadOnlyList<Ellipsoid> EllipsoidList { get; }
        IReadOnlyList<Datum> DatumList { get; }
        IReadOnlyList<GeoidModel> GeoidModelList { get; }
        IReadOnlyList<ShiftGrid> ShiftGridList { get; }
        IReadOnlyList<ProjectionGrid> ProjectionGridList { get; }
        IReadOnlyList<DatumGrid> DatumGridList { get; }
        Datum Wgs84Datum { get; }
        Ellipsoid Wgs84Ellipsoid { get; }
        IReadOnlyList<ProjParamDesc> GetParamDescsByType(ProjectionTypes type);
        ICrs CreateCustomizedCrs(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid, Projection projection, HorizontalAdjustment horizAdjustment, VerticalAdjustment vertAdjustment);
        ReturnCode SaveCustomizedCrs(ICrs crs);
        ReturnCode DeleteCustomizedCrs(int id);
        ICrs GetCrsById(int id);
        ICrs GetCrsByName(string system, string zone);
        int GetCrsIdByName(string system, string zone);
        IReadOnlyList<string> GetSystemNames();
        IReadOnlyList<string> GetZoneNamesOfSystem(string system);
        byte[] GetBytesFromCrs(ICrs crs);
        ICrs GetCrsFromBytes(byte[] bytes);
        bool GeofileExists(string filename);
        Task<ReturnCode> DownloadGeodataAsync(string filename, IProgress<DownloadProgress> progress, CancellationToken cancellationToken);
    }

    [Export(typeof(ICrsManager))]
    [Shared]
    public class CrsManager : ICrsManager
    {
        private const int FirstCustomizedId = 1000000;
        private readonly object storeLock = new object();
        private List<CrsRecord> customized;
        private string loadedPath;

        internal class ProjectionRecord
        {
            public ProjectionTypes Type { get; set; }
            public object[] ParamValues { get; set; }
            public object[] ParamValuesStoreOnly { get; set; }
        }

        internal class CrsRecord
        {
            public int Id { get; set; }
            public string SystemName { get; set; }
            public string Name { get; set; }
            public DateTime UpdatedUtc { get; set; }
            public Datum Datum { get; set; }
            public GeoidModel Geoid { get; set; }
            public ShiftGrid ShiftGrid { get; set; }
            public ProjectionRecord Projection { get; set; }
            public HorizontalAdjustment HorizAdjustment { get; set; }
            public VerticalAdjustment VertAdjustment { get; set; }
        }

        public string CustomizedSystem
        {
            get { return "Customized"; }
        }

        public IReadOnlyList<Ellipsoid> EllipsoidList { get { return CrsLibrary.Instance.Ellipsoids; } }
        public IReadOnlyList<Datum> DatumList { get { return CrsLibrary.Instance.Datums; } }
        public IReadOnlyList<GeoidModel> GeoidModelList
        {
            get { return CrsLibrary.Instance.Geoids.Concat(UserGeofiles(".ggf", CrsLibrary.Instance.Geoids.Select(x => x.Filename)).Select(x => new GeoidModel(Path.GetFileNameWithoutExtension(x), x, false))).ToList(); }
        }

        public IReadOnlyList<ShiftGrid> ShiftGridList
        {
            get { return CrsLibrary.Instance.ShiftGrids.Concat(UserGeofiles(".sgf", CrsLibrary.Instance.ShiftGrids.Select(x => x.Filename)).Select(x => new ShiftGrid(Path.GetFileNameWithoutExtension(x), x, false))).ToList(); }
        }

        /// <summary>The files of one kind the user placed in the geodata folder that the library does not name.</summary>
        private static IEnumerable<string> UserGeofiles(string extension, IEnumerable<string> predefined)
        {
            string folder = Path.GetDirectoryName(GeofilePath("x"));
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder).Select(Path.GetFileName).Where(x => string.Equals(Path.GetExtension(x), extension, StringComparison.OrdinalIgnoreCase)).Except(predefined).OrderBy(x => x)
                : Enumerable.Empty<string>();
        }
        public IReadOnlyList<ProjectionGrid> ProjectionGridList { get { return CrsLibrary.Instance.ProjectionGrids; } }
        public IReadOnlyList<DatumGrid> DatumGridList { get { return CrsLibrary.Instance.DatumGrids; } }
        public Datum Wgs84Datum { get { return CrsLibrary.Instance.Datums.First(); } }
        public Ellipsoid Wgs84Ellipsoid { get { return CrsLibrary.Instance.Ellipsoids.First(); } }

        internal static string GeofilePath(string filename)
        {
            return Path.Combine(DeviceFolder.Path, "geodata", filename);
        }

        internal static bool GeofileExistsOnDevice(string filename)
        {
            return !string.IsNullOrEmpty(filename) && File.Exists(GeofilePath(filename));
        }

        private static string StorePath
        {
            get { return Path.Combine(DeviceFolder.Path, "crs", "customized.json"); }
        }

        private List<CrsRecord> Customized
        {
            get
            {
                if (customized == null || loadedPath != StorePath)
                {
                    loadedPath = StorePath;
                    customized = File.Exists(StorePath)
                        ? JsonConvert.DeserializeObject<List<CrsRecord>>(File.ReadAllText(StorePath), JsonSettings) ?? new List<CrsRecord>()
                        : new List<CrsRecord>();
                }
                return customized;
            }
        }

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };

        private void SaveStore()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(customized, Formatting.Indented, JsonSettings));
        }

        public IReadOnlyList<ProjParamDesc> GetParamDescsByType(ProjectionTypes type)
        {
            return ProjectionParameters.GetParamDescs(type);
        }

        public ICrs CreateCustomizedCrs(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid, Projection projection, HorizontalAdjustment horizAdjustment, VerticalAdjustment vertAdjustment)
        {
            if (string.IsNullOrEmpty(name) || projection == null)
            {
                return null;
            }
            return new Crs(0, CustomizedSystem, name, datum, geoid, shiftGrid, projection, horizAdjustment, vertAdjustment, true);
        }

        public ReturnCode SaveCustomizedCrs(ICrs crs)
        {
            if (crs == null || string.IsNullOrEmpty(crs.Name))
            {
                return ReturnCode.ParamError;
            }
            lock (storeLock)
            {
                if (Customized.Any(x => x.Name == crs.Name && x.Id != crs.Id))
                {
                    return ReturnCode.AlreadyExists;
                }
                var record = ToRecord(crs);
                record.SystemName = CustomizedSystem;
                record.UpdatedUtc = DateTime.UtcNow;
                record.Id = crs.Id >= FirstCustomizedId ? crs.Id : (Customized.Count == 0 ? FirstCustomizedId : Customized.Max(x => x.Id) + 1);
                Customized.RemoveAll(x => x.Id == record.Id);
                Customized.Add(record);
                SaveStore();
                var saved = crs as Crs;
                if (saved != null)
                {
                    saved.Id = record.Id;
                    saved.SystemName = CustomizedSystem;
                    saved.UpdatedUtc = record.UpdatedUtc;
                }
                return ReturnCode.Success;
            }
        }

        public ReturnCode DeleteCustomizedCrs(int id)
        {
            lock (storeLock)
            {
                if (Customized.RemoveAll(x => x.Id == id) == 0)
                {
                    return ReturnCode.NotFound;
                }
                SaveStore();
                return ReturnCode.Success;
            }
        }

        public ICrs GetCrsById(int id)
        {
            if (id >= FirstCustomizedId)
            {
                lock (storeLock)
                {
                    var record = Customized.FirstOrDefault(x => x.Id == id);
                    return record == null ? null : FromRecord(record, true);
                }
            }
            var zones = CrsLibrary.Instance.Zones;
            if (id < 1 || id > zones.Count)
            {
                return null;
            }
            var zone = zones[id - 1];
            return new Crs(id, zone.SystemName, zone.ZoneName, zone.Datum, null, null, zone.Projection, null, null, false);
        }

        public int GetCrsIdByName(string system, string zone)
        {
            if (system == CustomizedSystem)
            {
                lock (storeLock)
                {
                    var record = Customized.FirstOrDefault(x => x.Name == zone);
                    return record == null ? 0 : record.Id;
                }
            }
            int index = CrsLibrary.Instance.Zones.FindIndex(x => x.SystemName == system && x.ZoneName == zone);
            return index < 0 ? 0 : index + 1;
        }

        public ICrs GetCrsByName(string system, string zone)
        {
            int id = GetCrsIdByName(system, zone);
            return id == 0 ? null : GetCrsById(id);
        }

        public IReadOnlyList<string> GetSystemNames()
        {
            var names = CrsLibrary.Instance.Zones.Select(x => x.SystemName).Distinct().ToList();
            names.Add(CustomizedSystem);
            return names;
        }

        public IReadOnlyList<string> GetZoneNamesOfSystem(string system)
        {
            if (system == CustomizedSystem)
            {
                lock (storeLock)
                {
                    return Customized.Select(x => x.Name).ToList();
                }
            }
            return CrsLibrary.Instance.Zones.Where(x => x.SystemName == system).Select(x => x.ZoneName).ToList();
        }

        public byte[] GetBytesFromCrs(ICrs crs)
        {
            return crs == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ToRecord(crs), JsonSettings));
        }

        public ICrs GetCrsFromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }
            try
            {
                var record = JsonConvert.DeserializeObject<CrsRecord>(Encoding.UTF8.GetString(bytes), JsonSettings);
                // An imported system is a new one: the Id the file carries is the exporting device's record.
                if (record != null) record.Id = 0;
                return record == null || record.Projection == null ? null : FromRecord(record, record.SystemName == CustomizedSystem);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public bool GeofileExists(string filename)
        {
            return GeofileExistsOnDevice(filename);
        }

        /// <summary>There is no geodata server here: the download always fails and says so in the log.</summary>
        public Task<ReturnCode> DownloadGeodataAsync(string filename, IProgress<DownloadProgress> progress, CancellationToken cancellationToken)
        {
            Log.Logger(this).Error("No geodata server is reachable from this device; " + filename + " was not downloaded. Copy it to " + GeofilePath(filename) + " instead.");
            return Task.FromResult(ReturnCode.NoServer);
        }

        private static CrsRecord ToRecord(ICrs crs)
        {
            return new CrsRecord
            {
                Id = crs.Id,
                SystemName = crs.SystemName,
                Name = crs.Name,
                UpdatedUtc = crs.UpdatedUtc,
                Datum = crs.Datum,
                Geoid = crs.Geoid,
                ShiftGrid = crs.ShiftGrid,
                Projection = crs.Projection == null ? null : new ProjectionRecord
                {
                    Type = crs.Projection.Type,
                    ParamValues = crs.Projection.ParamValues?.ToArray(),
                    ParamValuesStoreOnly = crs.Projection.ParamValuesStoreOnly?.ToArray()
                },
                HorizAdjustment = crs.HorizAdjustment,
                VertAdjustment = crs.VertAdjustment
            };
        }

        private static Crs FromRecord(CrsRecord record, bool isCustomized)
        {
            var descs = ProjectionParameters.GetParamDescs(record.Projection.Type);
            var values = new object[descs.Count];
            for (int i = 0; i < descs.Count; i++)
            {
                object value = record.Projection.ParamValues != null && i < record.Projection.ParamValues.Length ? record.Projection.ParamValues[i] : descs[i].Default;
                values[i] = ConvertValue(value, descs[i].ValueType);
            }
            var projection = new Projection(record.Projection.Type, descs, values, null, record.Projection.ParamValuesStoreOnly);
            var crs = new Crs(record.Id, record.SystemName, record.Name, record.Datum, record.Geoid, record.ShiftGrid, projection,
                record.HorizAdjustment, record.VertAdjustment, isCustomized);
            crs.UpdatedUtc = record.UpdatedUtc;
            return crs;
        }

        private static object ConvertValue(object value, ProjParamDesc.ValueTypes type)
        {
            if (value == null)
            {
                return null;
            }
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            switch (type)
            {
                case ProjParamDesc.ValueTypes.Double: return Convert.ToDouble(value, culture);
                case ProjParamDesc.ValueTypes.Int: return Convert.ToInt32(value, culture);
                case ProjParamDesc.ValueTypes.Bool: return Convert.ToBoolean(value, culture);
                default: return Convert.ToString(value, culture);
            }
        }
    }
}

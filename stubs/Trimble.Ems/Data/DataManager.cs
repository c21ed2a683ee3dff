// Stand-in of the vendor SDK: data sets and geo-features (Trimble.Ems.Lsi.IDataManager), kept as files in the device folder, one file a data set.
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;

namespace Trimble.Ems.Lsi
{
    public interface IDataSetMetadata
    {
        int Id { get; }
        string Name { get; }
        int Srid { get; set; }
        DataSetType Type { get; }
    }

    public interface IGeoFeature
    {
        int Id { get; }
        int DataSetId { get; }
        FeatureFlag Flags { get; set; }
        IGeometry Geometry { get; set; }
        Dictionary<string, string> Attributes { get; set; }
        DateTime UpdatedUtc { get; }
    }

    public interface IDataManager
    {
        IDataSetMetadata CreateDataSet(string name, int srid, DataSetType type);
        ReturnCode AddDataSet(IDataSetMetadata dataSet);
        ReturnCode UpdateDataSet(IDataSetMetadata dataSet);
        ReturnCode RemoveDataSet(int id);
        ReturnCode RemoveDataSetWithFeatures(int id);
        ReturnCode RemoveDataSetAllFeatures(int id);
        ReturnCode TryGetDataSet(int id, out IDataSetMetadata dataSet);
        /// <summary>Data sets whose (name, type) pass the filter.</summary>
        IEnumerable<IDataSetMetadata> GetDataSets(Func<string, DataSetType, bool> filter);
        IGeoFeature CreateFeature(int dataSetId, FeatureFlag flags);
        ReturnCode AddFeature(IGeoFeature feature);
        ReturnCode AddFeature(List<IGeoFeature> features);
        ReturnCode UpdateFeature(IGeoFeature feature);
        ReturnCode UpdateFeature(List<IGeoFeature> features);
        ReturnCode RemoveFeature(int id);
        ReturnCode TryGetFeature(int id, out IGeoFeature feature);
        /// <summary>Features, in the order they were added, whose (data set id, geometry type, flags) pass the filter.</summary>
        IEnumerable<IGeoFeature> GetFeatures(Func<int, GeometryType, FeatureFlag, bool> filter);
    }

    internal class DataSetMetadata : IDataSetMetadata
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Srid { get; set; }
        public DataSetType Type { get; set; }
    }

    internal class GeoFeature : IGeoFeature
    {
        public int Id { get; set; }
        public int DataSetId { get; set; }
        public FeatureFlag Flags { get; set; }
        public IGeometry Geometry { get; set; }
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        public DateTime UpdatedUtc { get; set; }
    }

    [Export(typeof(IDataManager))]
    [Shared]
    public class DataManager : IDataManager
    {
        private class CoordinateRecord
        {
            public double X, Y, Z = double.NaN, Latitude = double.NaN, Longitude = double.NaN, Height = double.NaN;
            public CoordinateType Type;
        }

        private class GeometryRecord
        {
            public GeometryType Type;
            public List<CoordinateRecord> Coordinates;
            public double Radius, StartAngle, EndAngle, Azimuth, Length, StartRadius, EndRadius;
            public TransitionType TransitionType;
            public LineDirection Direction;
            public CoordinateRecord Start, End;
        }

        private class FeatureRecord
        {
            public int Id;
            public FeatureFlag Flags;
            public GeometryRecord Geometry;
            public Dictionary<string, string> Attributes;
            public DateTime UpdatedUtc;
        }

        private class DataSetFile
        {
            public DataSetMetadata Metadata;
            public List<FeatureRecord> Features = new List<FeatureRecord>();
        }

        private class Catalog
        {
            public int NextDataSetId = 1;
            public int NextFeatureId = 1;
            public List<DataSetMetadata> DataSets = new List<DataSetMetadata>();
        }

        private readonly object storeLock = new object();
        private Catalog catalog;
        private string loadedPath;
        private readonly Dictionary<int, List<GeoFeature>> features = new Dictionary<int, List<GeoFeature>>();

        private static string Folder
        {
            get { return Path.Combine(DeviceFolder.Path, "data"); }
        }

        private static string CatalogPath
        {
            get { return Path.Combine(Folder, "datasets.json"); }
        }

        private static string DataSetPath(int id)
        {
            return Path.Combine(Folder, "dataset-" + id + ".json");
        }

        private Catalog Store
        {
            get
            {
                if (catalog == null || loadedPath != CatalogPath)
                {
                    loadedPath = CatalogPath;
                    features.Clear();
                    catalog = File.Exists(CatalogPath) ? JsonConvert.DeserializeObject<Catalog>(File.ReadAllText(CatalogPath)) ?? new Catalog() : new Catalog();
                    foreach (var dataSet in catalog.DataSets)
                    {
                        var path = DataSetPath(dataSet.Id);
                        var file = File.Exists(path) ? JsonConvert.DeserializeObject<DataSetFile>(File.ReadAllText(path)) : null;
                        features[dataSet.Id] = file == null ? new List<GeoFeature>() : file.Features.Select(x => FromRecord(x, dataSet.Id)).ToList();
                    }
                }
                return catalog;
            }
        }

        private static void WriteFile(string path, object content)
        {
            Directory.CreateDirectory(Folder);
            var temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(content));
            File.Copy(temp, path, true);
            File.Delete(temp);
        }

        private void SaveCatalog()
        {
            WriteFile(CatalogPath, catalog);
        }

        private void SaveDataSet(int id)
        {
            var metadata = Store.DataSets.FirstOrDefault(x => x.Id == id);
            if (metadata == null)
            {
                return;
            }
            WriteFile(DataSetPath(id), new DataSetFile { Metadata = metadata, Features = features[id].Select(ToRecord).ToList() });
        }

        public IDataSetMetadata CreateDataSet(string name, int srid, DataSetType type)
        {
            return new DataSetMetadata { Id = 0, Name = name, Srid = srid, Type = type };
        }

        public ReturnCode AddDataSet(IDataSetMetadata dataSet)
        {
            var metadata = dataSet as DataSetMetadata;
            if (metadata == null || string.IsNullOrEmpty(metadata.Name))
            {
                return ReturnCode.ParamError;
            }
            lock (storeLock)
            {
                if (Store.DataSets.Any(x => x.Name == metadata.Name))
                {
                    return ReturnCode.AlreadyExists;
                }
                metadata.Id = Store.NextDataSetId++;
                Store.DataSets.Add(metadata);
                features[metadata.Id] = new List<GeoFeature>();
                SaveCatalog();
                SaveDataSet(metadata.Id);
                return ReturnCode.Success;
            }
        }

        public ReturnCode UpdateDataSet(IDataSetMetadata dataSet)
        {
            lock (storeLock)
            {
                var stored = dataSet == null ? null : Store.DataSets.FirstOrDefault(x => x.Id == dataSet.Id);
                if (stored == null)
                {
                    return ReturnCode.NotFound;
                }
                stored.Name = dataSet.Name;
                stored.Srid = dataSet.Srid;
                stored.Type = dataSet.Type;
                SaveCatalog();
                SaveDataSet(stored.Id);
                return ReturnCode.Success;
            }
        }

        /// <summary>Removes an empty data set; one that still holds features stays.</summary>
        public ReturnCode RemoveDataSet(int id)
        {
            lock (storeLock)
            {
                if (!Store.DataSets.Any(x => x.Id == id))
                {
                    return ReturnCode.NotFound;
                }
                if (features[id].Count > 0)
                {
                    return ReturnCode.ServiceInvalidInput;
                }
                return RemoveDataSetWithFeatures(id);
            }
        }

        public ReturnCode RemoveDataSetWithFeatures(int id)
        {
            lock (storeLock)
            {
                if (Store.DataSets.RemoveAll(x => x.Id == id) == 0)
                {
                    return ReturnCode.NotFound;
                }
                features.Remove(id);
                SaveCatalog();
                if (File.Exists(DataSetPath(id)))
                {
                    File.Delete(DataSetPath(id));
                }
                return ReturnCode.Success;
            }
        }

        public ReturnCode RemoveDataSetAllFeatures(int id)
        {
            lock (storeLock)
            {
                if (!Store.DataSets.Any(x => x.Id == id))
                {
                    return ReturnCode.NotFound;
                }
                features[id].Clear();
                SaveDataSet(id);
                return ReturnCode.Success;
            }
        }

        public ReturnCode TryGetDataSet(int id, out IDataSetMetadata dataSet)
        {
            lock (storeLock)
            {
                dataSet = Store.DataSets.FirstOrDefault(x => x.Id == id);
                return dataSet == null ? ReturnCode.NotFound : ReturnCode.Success;
            }
        }

        public IEnumerable<IDataSetMetadata> GetDataSets(Func<string, DataSetType, bool> filter)
        {
            lock (storeLock)
            {
                return Store.DataSets.Where(x => filter(x.Name, x.Type)).Cast<IDataSetMetadata>().ToList();
            }
        }

        public IGeoFeature CreateFeature(int dataSetId, FeatureFlag flags)
        {
            return new GeoFeature { Id = 0, DataSetId = dataSetId, Flags = flags, UpdatedUtc = DateTime.UtcNow };
        }

        private ReturnCode AddOne(IGeoFeature feature)
        {
            var geoFeature = feature as GeoFeature;
            if (geoFeature == null || !Store.DataSets.Any(x => x.Id == geoFeature.DataSetId))
            {
                return ReturnCode.ParamError;
            }
            geoFeature.Id = Store.NextFeatureId++;
            geoFeature.UpdatedUtc = DateTime.UtcNow;
            features[geoFeature.DataSetId].Add(geoFeature);
            return ReturnCode.Success;
        }

        public ReturnCode AddFeature(IGeoFeature feature)
        {
            return AddFeature(new List<IGeoFeature> { feature });
        }

        public ReturnCode AddFeature(List<IGeoFeature> list)
        {
            lock (storeLock)
            {
                if (list == null || list.Any(x => !(x is GeoFeature) || !Store.DataSets.Any(d => d.Id == x.DataSetId)))
                {
                    return ReturnCode.ParamError;
                }
                foreach (var feature in list)
                {
                    AddOne(feature);
                }
                SaveCatalog();
                foreach (var id in list.Select(x => x.DataSetId).Distinct())
                {
                    SaveDataSet(id);
                }
                return ReturnCode.Success;
            }
        }

        public ReturnCode UpdateFeature(IGeoFeature feature)
        {
            return UpdateFeature(new List<IGeoFeature> { feature });
        }

        public ReturnCode UpdateFeature(List<IGeoFeature> list)
        {
            lock (storeLock)
            {
                if (list == null)
                {
                    return ReturnCode.ParamError;
                }
                var _ = Store;
                var touched = new HashSet<int>();
                foreach (var feature in list)
                {
                    List<GeoFeature> inSet;
                    if (feature == null || !features.TryGetValue(feature.DataSetId, out inSet))
                    {
                        return ReturnCode.NotFound;
                    }
                    int index = inSet.FindIndex(x => x.Id == feature.Id);
                    if (index < 0)
                    {
                        return ReturnCode.NotFound;
                    }
                    var stored = inSet[index];
                    stored.Flags = feature.Flags;
                    stored.Geometry = feature.Geometry;
                    stored.Attributes = feature.Attributes;
                    stored.UpdatedUtc = DateTime.UtcNow;
                    touched.Add(feature.DataSetId);
                }
                foreach (var id in touched)
                {
                    SaveDataSet(id);
                }
                return ReturnCode.Success;
            }
        }

        public ReturnCode RemoveFeature(int id)
        {
            lock (storeLock)
            {
                var _ = Store;
                foreach (var pair in features)
                {
                    if (pair.Value.RemoveAll(x => x.Id == id) > 0)
                    {
                        SaveDataSet(pair.Key);
                        return ReturnCode.Success;
                    }
                }
                return ReturnCode.NotFound;
            }
        }

        public ReturnCode TryGetFeature(int id, out IGeoFeature feature)
        {
            lock (storeLock)
            {
                var _ = Store;
                feature = features.Values.SelectMany(x => x).FirstOrDefault(x => x.Id == id);
                return feature == null ? ReturnCode.NotFound : ReturnCode.Success;
            }
        }

        public IEnumerable<IGeoFeature> GetFeatures(Func<int, GeometryType, FeatureFlag, bool> filter)
        {
            lock (storeLock)
            {
                var _ = Store;
                return features.Values.SelectMany(x => x)
                    .Where(x => x.Geometry != null && filter(x.DataSetId, x.Geometry.Type, x.Flags))
                    .OrderBy(x => x.Id)
                    .Cast<IGeoFeature>()
                    .ToList();
            }
        }

        private static CoordinateRecord ToRecord(Coordinate coordinate)
        {
            if (coordinate == null)
            {
                return null;
            }
            var withZ = coordinate as CoordinateZ;
            return new CoordinateRecord
            {
                X = coordinate.X, Y = coordinate.Y, Z = withZ == null ? double.NaN : withZ.Z,
                Latitude = coordinate.Latitude, Longitude = coordinate.Longitude, Height = coordinate.Height, Type = coordinate.CoordinateType
            };
        }

        private static Coordinate FromRecord(CoordinateRecord record)
        {
            return record == null ? null : Coordinates.Create(record.X, record.Y, record.Z, record.Type, record.Latitude, record.Longitude, record.Height);
        }

        private static CoordinateZ FromRecordZ(CoordinateRecord record)
        {
            return record == null ? null : new CoordinateZ(record.X, record.Y, record.Z, record.Type, record.Latitude, record.Longitude, record.Height);
        }

        private static FeatureRecord ToRecord(GeoFeature feature)
        {
            var record = new FeatureRecord { Id = feature.Id, Flags = feature.Flags, Attributes = feature.Attributes, UpdatedUtc = feature.UpdatedUtc };
            var geometry = feature.Geometry;
            if (geometry == null)
            {
                return record;
            }
            var g = new GeometryRecord { Type = geometry.Type, Coordinates = new List<CoordinateRecord>() };
            var point = geometry as Point;
            var polygon = geometry as Polygon;
            var circle = geometry as Circle;
            var arc = geometry as Arc;
            var transition = geometry as Transition;
            var line = geometry as LineString;
            if (point != null) g.Coordinates.Add(ToRecord(point.Coordinate));
            if (polygon != null) g.Coordinates.AddRange(polygon.Shell.Coordinates.Select(ToRecord));
            if (line != null) g.Coordinates.AddRange(line.Coordinates.Select(ToRecord));
            if (circle != null) { g.Coordinates.Add(ToRecord(circle.Center)); g.Radius = circle.Radius; }
            if (arc != null) { g.Coordinates.Add(ToRecord(arc.Center)); g.Radius = arc.Radius; g.StartAngle = arc.StartAngle; g.EndAngle = arc.EndAngle; }
            if (transition != null)
            {
                g.TransitionType = transition.TransitionType;
                g.Direction = transition.Direction;
                g.Start = ToRecord(transition.StartPoint);
                g.End = ToRecord(transition.EndPoint);
                g.Azimuth = transition.Azimuth;
                g.Length = transition.Length;
                g.StartRadius = transition.StartRadius;
                g.EndRadius = transition.EndRadius;
            }
            record.Geometry = g;
            return record;
        }

        private static GeoFeature FromRecord(FeatureRecord record, int dataSetId)
        {
            var feature = new GeoFeature
            {
                Id = record.Id, DataSetId = dataSetId, Flags = record.Flags,
                Attributes = record.Attributes ?? new Dictionary<string, string>(), UpdatedUtc = record.UpdatedUtc
            };
            var g = record.Geometry;
            if (g == null)
            {
                return feature;
            }
            var coordinates = g.Coordinates.Select(FromRecord).ToList();
            switch (g.Type)
            {
                case GeometryType.Point:
                    feature.Geometry = new Point(coordinates.FirstOrDefault());
                    break;
                case GeometryType.LineString:
                    feature.Geometry = new LineString(coordinates);
                    break;
                case GeometryType.Polygon:
                    feature.Geometry = new Polygon(new LineString(coordinates));
                    break;
                case GeometryType.Circle:
                    feature.Geometry = new Circle { Center = FromRecordZ(g.Coordinates[0]), Radius = g.Radius };
                    break;
                case GeometryType.Arc:
                    feature.Geometry = new Arc { Center = FromRecordZ(g.Coordinates[0]), Radius = g.Radius, StartAngle = g.StartAngle, EndAngle = g.EndAngle };
                    break;
                case GeometryType.Transition:
                    feature.Geometry = new Transition
                    {
                        Coordinates = new CoordinateSequence(coordinates), TransitionType = g.TransitionType, Direction = g.Direction,
                        StartPoint = FromRecordZ(g.Start), EndPoint = FromRecordZ(g.End), Azimuth = g.Azimuth, Length = g.Length,
                        StartRadius = g.StartRadius, EndRadius = g.EndRadius
                    };
                    break;
            }
            return feature;
        }
    }
}

// Stand-in of the vendor SDK: import/export of features and files (Trimble.Ems.Lsi.IImportExportManager, Trimble.Ems.Base.Interfaces.IImporter/IExporter).
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Definition.Enums;
using Trimble.Ems.Io.RoadXML;
using Trimble.Ems.Lsi;

namespace Trimble.Ems.Definition.Enums
{
    public enum ExportMode
    {
        Overwrite = 0,
        Append
    }

    public enum ImportMode
    {
        Append = 0,
        Overwrite
    }
}

namespace Trimble.Ems.Base.Interfaces
{
    /// <summary>Reads features from a file, one block at a time.</summary>
    public interface IImporter : IDisposable
    {
        bool ReadBegin(string name, Func<string, Stream> streamCreator, int srid, bool isWgs84, bool isFromLlh);
        /// <summary>Next block; false when the block could not be read (the import goes on until finish).</summary>
        bool ReadNext(out List<IGeometry> geometries, out Dictionary<string, string> attributes, out bool finish);
        bool ReadEnd(bool finish);
    }

    /// <summary>Writes features to a file, one at a time.</summary>
    public interface IExporter : IDisposable
    {
        bool WriteBegin(string name, Func<string, Stream> streamCreator, int srid, ICrs crsDefault = null);
        bool WriteNext(IGeometry geometry, Dictionary<string, string> attributes, bool isNoCoordinate = false);
        bool WriteEnd(bool success);
    }

    public class ImportExportResult
    {
        public string FileName { get; set; }
        /// <summary>Features read or written.</summary>
        public int SucceededCount { get; set; }
        /// <summary>Blocks or features that failed.</summary>
        public int FailedCount { get; set; }
    }

    public interface ICommonIOFile
    {
        bool FileExists(string path);
    }

    [Export(typeof(ICommonIOFile))]
    [Shared]
    public class CommonIOFile : ICommonIOFile
    {
        public bool FileExists(string path)
        {
            return File.Exists(path);
        }
    }
}

namespace Trimble.Ems.Lsi
{
    public interface IImportExportManager
    {
        string ImportDirectory { get; set; }
        string ExportDirectory { get; set; }
        /// <summary>Exports the features that pass the filter; null when the export failed.</summary>
        Task<ImportExportResult> ExportToAsync(string name, Func<IGeoFeature, bool> filter, int targetSrid, ICrs crsDefault, IExporter exporter, ExportMode mode, CancellationToken cancellationToken);
        /// <summary>Imports into a data set; null when the import failed.</summary>
        Task<ImportExportResult> ImportFromAsync(string name, IDataSetMetadata toDataSet, int sourceSrid, bool isWgs84, bool isFromLlh, IImporter importer, ImportMode mode, CancellationToken cancellationToken);
        IEnumerable<string> ListFiles(bool importOrExport, string searchPattern);
        ReturnCode ImportContent(string name, out byte[] content);
        ReturnCode ExportContent(string name, byte[] content);
        ReturnCode ExportStaticSurveyReport(string name, string ext, string content);
        ReturnCode ExportRoadXml(string name, TrimbleRoad road);
        ReturnCode ImportRoadXml(string path, out TrimbleRoad road);
    }

    [Export(typeof(IImportExportManager))]
    [Shared]
    public class ImportExportManager : IImportExportManager
    {
        private readonly IDataManager dataManager;
        private string importDirectory;
        private string exportDirectory;

        [ImportingConstructor]
        public ImportExportManager(IDataManager dataManager)
        {
            this.dataManager = dataManager;
        }

        public string ImportDirectory
        {
            get { return Directory.CreateDirectory(importDirectory ?? Path.Combine(DeviceFolder.Path, "import")).FullName; }
            set { importDirectory = value; }
        }

        public string ExportDirectory
        {
            get { return Directory.CreateDirectory(exportDirectory ?? Path.Combine(DeviceFolder.Path, "export")).FullName; }
            set { exportDirectory = value; }
        }

        private string ImportPath(string name)
        {
            return Path.Combine(ImportDirectory, name);
        }

        private string ExportPath(string name)
        {
            var path = Path.Combine(ExportDirectory, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        public Task<ImportExportResult> ExportToAsync(string name, Func<IGeoFeature, bool> filter, int targetSrid, ICrs crsDefault, IExporter exporter, ExportMode mode, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                var path = ExportPath(name);
                var result = new ImportExportResult { FileName = path };
                bool success = false;
                try
                {
                    var features = dataManager.GetFeatures((id, type, flags) => true).Where(filter).ToList();
                    if (!exporter.WriteBegin(path, x => new FileStream(x, mode == ExportMode.Append ? FileMode.Append : FileMode.Create, FileAccess.Write), targetSrid, crsDefault))
                    {
                        return null;
                    }
                    foreach (var feature in features)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        if (exporter.WriteNext(feature.Geometry, feature.Attributes))
                        {
                            result.SucceededCount++;
                        }
                        else
                        {
                            result.FailedCount++;
                        }
                    }
                    success = true;
                    exporter.WriteEnd(true);
                    return result;
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    Log.Logger(this).Error(ex.ToString());
                    if (!success)
                    {
                        exporter.WriteEnd(false);
                    }
                    return null;
                }
                finally
                {
                    exporter.Dispose();
                }
            }, cancellationToken);
        }

        public Task<ImportExportResult> ImportFromAsync(string name, IDataSetMetadata toDataSet, int sourceSrid, bool isWgs84, bool isFromLlh, IImporter importer, ImportMode mode, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                var path = ImportPath(name);
                var result = new ImportExportResult { FileName = path };
                try
                {
                    if (toDataSet == null || !File.Exists(path))
                    {
                        return null;
                    }
                    if (mode == ImportMode.Overwrite)
                    {
                        dataManager.RemoveDataSetAllFeatures(toDataSet.Id);
                    }
                    if (!importer.ReadBegin(path, x => File.OpenRead(x), sourceSrid, isWgs84, isFromLlh))
                    {
                        return null;
                    }
                    bool finish = false;
                    while (!finish)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        List<IGeometry> geometries;
                        Dictionary<string, string> attributes;
                        if (!importer.ReadNext(out geometries, out attributes, out finish) || geometries == null)
                        {
                            result.FailedCount++;
                            continue;
                        }
                        var features = new List<IGeoFeature>();
                        foreach (var geometry in geometries.Where(x => x != null))
                        {
                            var feature = dataManager.CreateFeature(toDataSet.Id, FeatureFlag.None);
                            feature.Geometry = geometry;
                            feature.Attributes = attributes == null ? new Dictionary<string, string>() : new Dictionary<string, string>(attributes);
                            features.Add(feature);
                        }
                        if (features.Count > 0 && dataManager.AddFeature(features).IsSuccess())
                        {
                            result.SucceededCount += features.Count;
                        }
                        else if (features.Count > 0)
                        {
                            result.FailedCount += features.Count;
                        }
                    }
                    importer.ReadEnd(true);
                    return result;
                }
                catch (Exception ex) when (!(ex is OperationCanceledException))
                {
                    Log.Logger(this).Error(ex.ToString());
                    return null;
                }
                finally
                {
                    importer.Dispose();
                }
            }, cancellationToken);
        }

        public IEnumerable<string> ListFiles(bool importOrExport, string searchPattern)
        {
            var folder = importOrExport ? ImportDirectory : ExportDirectory;
            return Directory.GetFiles(folder, searchPattern ?? "*.*").Select(Path.GetFileName).OrderBy(x => x).ToList();
        }

        public ReturnCode ImportContent(string name, out byte[] content)
        {
            content = null;
            var path = ImportPath(name);
            if (!File.Exists(path))
            {
                return ReturnCode.TrimbleImExLoadFileNotFound;
            }
            content = File.ReadAllBytes(path);
            return ReturnCode.Success;
        }

        public ReturnCode ExportContent(string name, byte[] content)
        {
            if (string.IsNullOrEmpty(name) || content == null)
            {
                return ReturnCode.ParamError;
            }
            File.WriteAllBytes(ExportPath(name), content);
            return ReturnCode.Success;
        }

        public ReturnCode ExportStaticSurveyReport(string name, string ext, string content)
        {
            if (string.IsNullOrEmpty(name))
            {
                return ReturnCode.ParamError;
            }
            File.WriteAllText(ExportPath(name + ext), content ?? string.Empty, Encoding.UTF8);
            return ReturnCode.Success;
        }

        public ReturnCode ExportRoadXml(string name, TrimbleRoad road)
        {
            if (string.IsNullOrEmpty(name) || road == null)
            {
                return ReturnCode.TrimbleAppMgrParameterFormatError;
            }
            try
            {
                using (var writer = XmlWriter.Create(ExportPath(name), new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
                {
                    RoadXmlFile.Serializer.Serialize(writer, new RoadXmlFile { Road = road });
                }
                return ReturnCode.Success;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return ReturnCode.XmlOperationFailed;
            }
        }

        public ReturnCode ImportRoadXml(string path, out TrimbleRoad road)
        {
            road = null;
            var fullPath = File.Exists(path) ? path : ImportPath(path);
            if (!File.Exists(fullPath))
            {
                return ReturnCode.TrimbleImExLoadFileNotFound;
            }
            try
            {
                using (var reader = XmlReader.Create(fullPath))
                {
                    var file = RoadXmlFile.Serializer.Deserialize(reader) as RoadXmlFile;
                    road = file?.Road;
                }
                return road == null ? ReturnCode.TrimbleImExLoadFileFormatError : ReturnCode.Success;
            }
            catch (InvalidOperationException ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return ReturnCode.TrimbleImExLoadFileFormatError;
            }
        }
    }
}

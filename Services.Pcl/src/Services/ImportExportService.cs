/*
 * Lets callers move survey data between the app's data sets and files on disk. CSV-style import
 * and export, CRS content files and report files are passed to the injected import/export manager,
 * with filters built here that choose which features to export. JobXML import and export are done
 * here: points are read into a new data set or gathered from data sets, and their attribute
 * dictionaries are translated between the two key sets by a pair of mapping methods. Customize
 * templates are kept as serialized text in the configuration store under one of four keys. A
 * default template is created and stored on first read.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Files;
using Trimble.Ems.Lsi;
using Trimble.Ems.Io.JobXml;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Definition.Enums;
using Trimble.Ems.Geometries;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Services.Pcl.ImportExport;
using Utils.Pcl;
namespace Services.Pcl.Services
{
    [Shared, Export(typeof(IImportExportService))]
    public class ImportExportService : Trimble.Ems.Lsi.ServiceBase, IImportExportService
    {
        #region Constructors

        /// <summary>
        /// Injected through composition. The class is marked Shared, so the container hands out one
        /// instance and every caller shares the same manager references and the same JobXML host.
        /// </summary>
        [ImportingConstructor]
        public ImportExportService(
            IImportExportManager importExportManager,
            IDataManager dataManager,
            IConfigureManager configManager,
            ICrsManager crsManager,
            ICommonIOFile fileSystem)
        {
            this.importExportManager = importExportManager;
            this.dataManager = dataManager;
            this.configManager = configManager;
            this.crsManager = crsManager;
            this.fileSystem = fileSystem;

            // The JobXML host is built here, not injected. It serves all JobXML reads and writes
            // for this instance, including those run through Task.Factory.StartNew.
            jobxmHoster = new JobXMLHoster();
        }
        #endregion        

        /// <summary>
        /// Get or set import directory. A null value is ignored.
        /// </summary>
        public string ImportDirectory
        {
            get
            {
                return importExportManager.ImportDirectory;
            }
            set
            {
                if (value != null)
                    importExportManager.ImportDirectory = value;
            }
        }

        /// <summary>
        /// Get or set export directory. A null value is ignored.
        /// </summary>
        public string ExportDirectory
        {
            get
            {
                return importExportManager.ExportDirectory;
            }
            set
            {
                if (value != null)
                    importExportManager.ExportDirectory = value;
            }
        }

        /// <summary>
        /// Export data from specific data set in specific coordinates.
        /// This functionality can be canceled
        /// </summary>
        /// <param name="name">Export destination folder or file name(without extension)</param>
        /// <param name="datasetids">Data Set Ids that need to be exported.</param>
        /// <param name="targetSrid">The coordinate system ID that geo Features will be converted in.</param>
        /// <param name="exporter">Export approach ,can be implemented by users according to their need</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>An async task with the result of the export</returns> 
        public Task<ImportExportResult> ExportToAsync(string name, int[] datasetids, int targetSrid, ICrs crsDefault, IExporter exporter, CancellationToken ct,
                                                        FeatureFlag flag = FeatureFlag.AscendingMask,SolutionType solutionType = SolutionType.All)
        {
            //create a delegator that determine which features should be exported according to datasetid and flag.
            Func<IGeoFeature, bool> deleg = x => ((x.Geometry.Type == GeometryType.GeoPolyline && datasetids.Contains(x.DataSetId))
                || (x.Geometry.Type == GeometryType.GeoPoint && datasetids.Contains(x.DataSetId) && ServiceMethod.PointTypeContains(x.Flags, flag) && solutionType.Contains(ServiceMethod.GetSolutionType(GetExportPointSolutionType(x)))));

            // The filter keeps every polyline whose data set is listed, whatever the flag or
            // solution type. Points must also match the flag through PointTypeContains and have a
            // solution type inside solutionType. A point that yields no point poco gets an empty
            // solution string before conversion. The export always overwrites the destination.
            return importExportManager.ExportToAsync(name, deleg, targetSrid, crsDefault, exporter, ExportMode.Overwrite, ct);
        }

        /// <summary>
        /// Used for basic export template of Optical&GNSS survey,get solution type from GeoFeature exported
        /// </summary>
        private string GetExportPointSolutionType(IGeoFeature x)
        {
            var poco = ServiceMethod.PointToPointPoco(x);
            if (poco != null)
                return poco.SolutionType;
            else
                return string.Empty;
        }

        /// <summary>
        /// Import data from specific file to data set in specific coordinates
        /// </summary>
        /// <param name="name">Import source file name!</param>
        /// <param name="toDataset">Target dataset that data will go to</param>
        /// <param name="sourceSrid">The source coordinate system of data need to be imprted </param>
        /// <param name="importer">Import approach,can be implemented by users according to their need</param>
        /// <param name="ct">cancellation token</param>
        /// <param name="isFromLlh">Check whether is imported from LLH file</param>
        /// <param name="isWgs84">Check whether the source coordinate system is WGS84 completely</param>
        /// <returns>An async task with the result of the import</returns> 
        public Task<ImportExportResult> ImportFromAsync(string name, IDataSetMetadata toDataset, int sourceSrid, bool isWgs84,
                                                        bool isFromLlh, IImporter importer, CancellationToken ct)
        {
            // Import always appends into the given data set. It never replaces the features
            // already there, so calling it twice with the same file adds the points twice.
            return importExportManager.ImportFromAsync(name, toDataset, sourceSrid, isWgs84, isFromLlh, importer, ImportMode.Append, ct);
        }

        /// <summary>
        /// List the files under the import or export directory.
        /// </summary>
        /// <param name=" importOrExport">Check whether this item is for import or export.</param>
        /// <param name="searchPattern">Filename filter</param>
        /// <returns>Filename list that contains file extensions</returns>
        public IEnumerable<string> ListFiles(bool importOrExport, string searchPattern = "*.*")
        {
            // The manager is always asked for every file. Any other pattern is used as a
            // case-insensitive substring after its first character is dropped. For example,
            // "*.csv" becomes ".csv" and keeps "a.CSV" as well as "b.csv.bak". A pattern without a
            // leading "*" loses a real character.
            if (searchPattern == "*.*")
                return importExportManager.ListFiles(importOrExport, "*.*");
            else
                return importExportManager.ListFiles(importOrExport, "*.*").Where(x => x.ContainsCaseInsensitive(searchPattern.Substring(1)));
        }

        /// <summary>
        /// Unlike the overload above, this one reads the file system directly, not the manager, and
        /// uses the pattern as a real wildcard.
        /// </summary>
        public IEnumerable<string> ListFiles(string directory, string searchPattern)
        {
            // A missing or empty directory gives an empty list rather than an exception, so
            // callers can enumerate without checking first.
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return new List<string>();
            }
            // Only bare file names are returned, sorted with the default string comparer. ToList
            // takes a snapshot, so later file changes don't alter the result.
            return Directory.GetFiles(directory, searchPattern).Select(Path.GetFileName).OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Load a content from within the import directory
        /// </summary>
        /// <param name="fileName">Filename</param>
        /// <param name="ext">extension of the file</param>
        /// <param name="content">The configure content in defaut folder</param>
        /// <returns>The ReturnCode describing the result of the operation.</returns>
        public ReturnCode ImportCrs(string fileName, string ext, out byte[] content)
        {
            // The name is a plain concatenation, so ext must carry its own dot. For example,
            // "site" + ".cal" gives "site.cal", while "cal" would give "sitecal".
            return importExportManager.ImportContent(fileName + ext, out content);
        }


        /// <summary>
        /// Save a file with a configure content in default directory.
        /// </summary>
        /// <param name="fileName">Filename</param>
        /// <param name="ext">extension of the file</param>
        /// <param name="content">the configure content for crs</param>
        /// <returns>The ReturnCode describing the result of the operation.</returns>
        public ReturnCode ExportCrs(string fileName, string ext, byte[] content)
        {
            return importExportManager.ExportContent(fileName + ext, content);
        }

        /// <summary>
        /// Passes an empty extension, so fileName must already contain the full name with its
        /// extension.
        /// </summary>
        public ReturnCode ImportCrs(string fileName, out byte[] content)
        {
            return ImportCrs(fileName, string.Empty, out content);
        }

        /// <summary>
        /// Same as the overload above, for writing: fileName is used exactly as given.
        /// </summary>
        public ReturnCode ExportCrs(string fileName, byte[] content)
        {
            return ExportCrs(fileName, string.Empty, content);
        }

        /// <summary>
        /// Export static survey report file.
        /// </summary>
        /// <param name="name">Filename</param>
        /// <param name="ext">extension of the file</param>
        /// <param name="content">the report content</param>
        /// <returns>The ReturnCode describing the result of the operation.</returns>
        public ReturnCode ExportStaticSurveyReport(string name, string ext, string content)
        {
            // Name and extension go to the manager separately; this method joins nothing.
            return importExportManager.ExportStaticSurveyReport(name, ext, content);
        }

        #region import/export customization
        /// <summary>
        /// There are four templates, chosen by the two flags. The stored text is used when it
        /// exists. Otherwise a default is built and stored. Any exception is logged and turned into
        /// null, so callers must handle a null template.
        /// </summary>
        public ImportExportCustomizePoco GetCustomizeTemplate(bool isImport, bool isOptical)
        {
            try
            {
                Tuple<string, DateTime, DateTime> content_ltime;
                // Item1 of the tuple is the serialized template and Item3 is the time used for
                // UpdateTime. Item2 is not read.
                if (configManager.TryGetValueWithTime(GetCustomizeTemplateKey(isImport, isOptical), out content_ltime).IsSuccess())
                {
                    var result = ServiceMethod.DeserialContent<ImportExportCustomizePoco>(content_ltime.Item1);
                    // The stored time is converted to local time. Only templates read from the
                    // store get a real time here; a freshly created default keeps its empty
                    // UpdateTime.
                    result.UpdateTime = content_ltime.Item3.ToLocalTime();
                    return result;
                }
                else
                    return CreateImportExportCustomizeTemplate(isImport,isOptical);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// The template is serialized and written with Update, not Add. Exceptions are logged and
        /// give false, the same as a failed update.
        /// </summary>
        public bool SetCustomizeTemplate(ImportExportCustomizePoco paramPoco, bool isImport, bool isOptical)
        {
            try
            {
                var paramContent = ServiceMethod.SerialContent(paramPoco);
                return configManager.Update(GetCustomizeTemplateKey(isImport,isOptical), paramContent).IsSuccess();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds the default template for one of the four keys, saves it with Add, then reads it
        /// back to confirm it is stored. Null means the template could not be saved.
        /// </summary>
        private ImportExportCustomizePoco CreateImportExportCustomizeTemplate(bool isImport, bool isOptical)
        {
            var key = GetCustomizeTemplateKey(isImport, isOptical);
            ImportExportCustomizePoco template;
            // Both defaults use comma delimiters and share the name, code, grid and geodetic
            // columns. Optical adds angle, distance, height and scale columns, and GNSS adds
            // precision, PDOP and solution columns. DateTime comes last in both.
            if (isOptical)
            {
                template = new ImportExportCustomizePoco
                {
                    UpdateTime = new DateTime(),
                    Delimiter = Delimiter.comma,
                    ImportExportColNameList = new List<string> {
                                ImportExportColName.Name,
                                ImportExportColName.Code,
                                ImportExportColName.North,
                                ImportExportColName.East,
                                ImportExportColName.Elevation,
                                ImportExportColName.Latitude,
                                ImportExportColName.Longitude,
                                ImportExportColName.Height,
                                ImportExportColNameOptical.HA,
                                ImportExportColNameOptical.VA,
                                ImportExportColNameOptical.SD,
                                ImportExportColNameOptical.InstrumentHeight,
                                ImportExportColNameOptical.TargetHeight,
                                ImportExportColNameOptical.ScaleFactor,
                                ImportExportColName.DateTime
                            },
                };
            }
            else
            {
                template = new ImportExportCustomizePoco
                {
                    UpdateTime = new DateTime(),
                    Delimiter = Delimiter.comma,
                    ImportExportColNameList = new List<string> {
                                ImportExportColName.Name,
                                ImportExportColName.Code,
                                ImportExportColName.North,
                                ImportExportColName.East,
                                ImportExportColName.Elevation,
                                ImportExportColName.Latitude,
                                ImportExportColName.Longitude,
                                ImportExportColName.Height,
                                ImportExportColNameGnss.H_Precision,
                                ImportExportColNameGnss.V_Precision,
                                ImportExportColNameGnss.PDOP,
                                ImportExportColNameGnss.Solution,
                                ImportExportColName.DateTime
                            },
                };
            }

            string content = ServiceMethod.SerialContent(template);
            // Add fails if the key cannot be added, and the method then returns null without
            // trying Update. A failed write therefore leaves GetCustomizeTemplate returning null.
            if (configManager.Add(key, content, false).IsSuccess())
            {
                Tuple<string, DateTime, DateTime> content_ltime;
                // The read-back is only a check. Its content is discarded and the in-memory
                // template is returned. If the check fails, the just-added entry is removed so
                // that no unreadable template stays under the key.
                if (configManager.TryGetValueWithTime(key, out content_ltime).IsSuccess())
                    return template;
                else
                {
                    configManager.Remove(key);
                    return null;

                }
            }
            else
                return null;
        }

        /// <summary>
        /// Maps the two flags to one of four config keys: optical import, optical export, GNSS
        /// import and GNSS export. Each pair of flag values has its own stored template.
        /// </summary>
        private string GetCustomizeTemplateKey(bool isImport, bool isOptical)
        {
            string importORexportkey;
            if (isOptical)
            {
                if (isImport)
                    importORexportkey = ConfigTags.ImportCustomizeTemplateOptical;
                else
                    importORexportkey = ConfigTags.ExportCustomizeTemplateOptical;
            }
            else
            {
                if (isImport)
                    importORexportkey = ConfigTags.ImportCustomizeTemplate;
                else
                    importORexportkey = ConfigTags.ExportCustomizeTemplate;
            }
            return importORexportkey;
        }
        #endregion

        #region JobXML export
        public ICrs ImportJobXMLCrs(string fileName)
        {
            // File names are always resolved against the import directory. A missing file gives
            // null, not an exception.
            string filepath = Path.Combine(importExportManager.ImportDirectory, fileName);
            if (!fileSystem.FileExists(filepath))
                return null;
            return jobxmHoster.GetCrsFromJxl(filepath);
        }

        /// <summary>
        /// wrapper translation for using DataFeature instead of JxlFeature out of service
        /// </summary>
        public ImportJxlResult ImportJobXMLData(string fileName, ICrs crs, ICrs crsDefault, string dataSetName)
        {
            ImportJxlResult result = new ImportJxlResult();
            // The data set is created and added before the file is checked. A missing or
            // unreadable file therefore still leaves an empty data set registered and returned in
            // result.dataSet, with isSuccess still false.
            IDataSetMetadata dataSet = dataManager.CreateDataSet(dataSetName, 0, DataSetType.Vector);
            if (dataManager.AddDataSet(dataSet).IsSuccess())
                result.dataSet = dataSet;
            else
                return result;

            string filepath = Path.Combine(importExportManager.ImportDirectory, fileName);
            if (!fileSystem.FileExists(filepath))
                return result;
            // A null result or missing environment stops the import with isSuccess false. Grid
            // flag and CRS are copied only after this check.
            var jxl = jobxmHoster.GetDataFromJxl(filepath, crs, crsDefault);
            if (jxl == null || jxl.Environment == null) return result;
            result.CoordinateFromGrid = jxl.CoordinateFromGrid;
            result.crs = jxl.Environment.CoordinateSystem;
            // Each reduction is handled on its own. A null point, a null geometry, a failed
            // feature creation or a failed add counts as an error, and its index in
            // Reductions.Items is recorded. The loop then moves on, so one bad point never stops
            // the rest.
            if (jxl.Reductions != null && jxl.Reductions.Items != null)
            {
                for (int i = 0; i < jxl.Reductions.Items.Count; i++)
                {
                    JxlPoint point = jxl.Reductions.Items[i];
                    if (point == null || point.Geometry == null)
                    {
                        result.errorPointCount++;
                        result.errorPointIndex.Add(i);
                        continue;
                    }
                    // Every imported point is created in the new data set with the ControlPoint
                    // flag, whatever its classification in the file.
                    IGeoFeature geometry = dataManager.CreateFeature(result.dataSet.Id, FeatureFlag.ControlPoint);
                    if (geometry == null)
                    {
                        result.errorPointCount++;
                        result.errorPointIndex.Add(i);
                        continue;
                    }
                    geometry.Geometry = point.Geometry;
                    // Attributes are translated to the app's column keys, not copied. Any JobXML
                    // key not in the mapping is dropped.
                    geometry.Attributes = JxlAttrToGeoFeatureAttr(point.Attributes);
                    if (!dataManager.AddFeature(geometry).IsSuccess())
                    {
                        result.errorPointCount++;
                        result.errorPointIndex.Add(i);
                        continue;
                    }
                    result.correctPointCount++;
                }
            }
            // Success only means the file was read. It is set even when every point failed, so
            // callers should look at correctPointCount and errorPointCount.
            result.isSuccess = true;
            return result;
        }

        public Task<ICrs> ImportJobXMLCrsAsync(string fileName)
        {
            // The synchronous import runs on a pool thread, and the task returns the same
            // null-on-missing-file result.
            return Task.Factory.StartNew(() => ImportJobXMLCrs(fileName));
        }

        public Task<ImportJxlResult> ImportJobXMLDataAsync(string fileName, ICrs crs, ICrs crsDefault, string dataSetName)
        {
            return Task.Factory.StartNew(() => ImportJobXMLData(fileName, crs, crsDefault, dataSetName));
        }

        public Task<ReturnCode> ExportJobXMLAsync(string fileName,JxlExportInfo jxlExportInfo)
        {
            return Task.Factory.StartNew(() => ExportJobXML(fileName, jxlExportInfo));
        }

        /// <summary>
        /// The copy callback is called only after a successful export, for a BroadcastRtcm system
        /// with a non-empty RTD file name. A false return from the callback turns the result into
        /// InternalError, even though the JobXML file has already been written.
        /// </summary>
        public Task<ReturnCode> ExportJobXMLAsync(string fileName, JxlExportInfo jxlExportInfo, DataEnvironment dataEnvironment, Func<string, bool> copyRtdFile)
        {
            // The JobXML writer has no section for the environment records, so they are not
            // written; the points and the coordinate system are.
            return Task.Factory.StartNew(() =>
            {
                var code = ExportJobXML(fileName, jxlExportInfo);
                if (code.IsSuccess() && jxlExportInfo.CoordinateSystemType == CoordinateSystemType.BroadcastRtcm
                    && !string.IsNullOrEmpty(jxlExportInfo.RtdFileName) && !copyRtdFile(jxlExportInfo.RtdFileName))
                {
                    return ReturnCode.InternalError;
                }
                return code;
            });
        }

        /// <summary>
        /// Builds the whole job in memory and writes it in one call. Points come from the requested
        /// data sets, and the coordinate systems are looked up by id from the export info.
        /// </summary>
        public ReturnCode ExportJobXML(string fileName, JxlExportInfo jxlExportInfo)
        {
            JobFile jxl = new JobFile();
            jxl.JobName = jxlExportInfo.JobName;
            jxl.VersionField = 5.1;
            jxl.ProductField = jxlExportInfo.ProductName;
            jxl.ProductVersionField = jxlExportInfo.ProductVersion;
            // The time stamp is local time from DateTime.Now, not UTC; the time zone written above
            // gives its offset.
            jxl.TimeStampField = DateTime.Now;
            jxl.SchemaLocation = "http://www.trimble.com/schema/JobXML/5_1 http://www.trimble.com/schema/JobXML/5_1/JobXMLSchema-5.1.xsd";
            //environment
            jxl.Environment = new Trimble.Ems.Io.JobXml.Environment();

            //environment/TimeZone
            jxl.Environment.TimeZone = new Trimble.Ems.Io.JobXml.TimeZone();
            jxl.Environment.TimeZone.ZoneName = jxlExportInfo.TimeZoneName;
            jxl.Environment.TimeZone.HoursToUTC = jxlExportInfo.TimeZoneHoursToUTC;

            //reductions
            jxl.Reductions = new Reductions();
            jxl.Reductions.Items = new List<JxlPoint>();
            // The filter receives each feature's id, geometry type and flag, and keeps only points
            // whose data set id is listed. Polylines are never exported to JobXML. ToList takes
            // the features before any are translated.
            foreach (IGeoFeature point in dataManager.GetFeatures(delegate(int id, GeometryType type, FeatureFlag flag)
            {
                return jxlExportInfo.DatasetIds.Contains(id) && type == GeometryType.GeoPoint;
            })
                                        .ToList())
            {
                JxlPoint jxl_point = new JxlPoint();
                jxl_point.Geometry = point.Geometry;
                jxl_point.Attributes = GeoFeatureAttrToJxlAttr(point);
                jxl.Reductions.Items.Add(jxl_point);
            }

            //environment
            jxl.Environment.CoordinateSystem = crsManager.GetCrsById(jxlExportInfo.crsId);
            jxl.Environment.CoordinateSystemDefault = crsManager.GetCrsById(jxlExportInfo.crsDefaultId);
            jxl.Environment.IsSouthAzimuthGridOnly = jxlExportInfo.IsSouthAzimuthGridOnly;
            jxl.Environment.CoordinateSystemType = jxlExportInfo.CoordinateSystemType;

            //write
            if(!jobxmHoster.WriteJxl(jxl, Path.Combine(importExportManager.ExportDirectory, fileName)))
                return ReturnCode.XmlOperationFailed;

            // Success is returned only after the writer has confirmed the file; a writer failure
            // gives XmlOperationFailed instead.
            return ReturnCode.Success;
        }
        #endregion
        /// <summary>
        /// Reverse of GeoFeatureAttrToJxlAttr for the keys handled here. Name and Code are always
        /// present, with empty defaults. SurveyMethod becomes a SolutionType string, and precision,
        /// PDOP, HDOP and VDOP move to short column keys. The other quality-control and ECEF keys
        /// keep their JobXML names.
        /// </summary>
        private Dictionary<string, string> JxlAttrToGeoFeatureAttr(Dictionary<string, string> jxl_attr)
        {
            Dictionary<string, string> geo_feature_attr = new Dictionary<string, string>();
            geo_feature_attr.Add(ImportExportColName.Name, GetValueFromDict(jxl_attr, "Name", ""));
            geo_feature_attr.Add(ImportExportColName.Code, GetValueFromDict(jxl_attr, "Code", ""));
            string temp = "";
            if (jxl_attr.TryGetValue("SurveyMethod", out temp))
                geo_feature_attr.Add(ImportExportColNameGnss.Solution, SurveyMethodToSolutionType(temp).ToString());
            temp = "";
            if (jxl_attr.TryGetValue("Precision.Horizontal", out temp))
                geo_feature_attr.Add(ImportExportColNameGnss.H_Precision, temp);
            temp = "";
            if (jxl_attr.TryGetValue("Precision.Vertical", out temp))
                geo_feature_attr.Add(ImportExportColNameGnss.V_Precision, temp);
            temp = "";
            if (jxl_attr.TryGetValue("ECEFDeltas.DeltaX", out temp))
                geo_feature_attr.Add("ECEFDeltas.DeltaX", temp);
            temp = "";
            if (jxl_attr.TryGetValue("ECEFDeltas.DeltaY", out temp))
                geo_feature_attr.Add("ECEFDeltas.DeltaY", temp);
            temp = "";
            if (jxl_attr.TryGetValue("ECEFDeltas.DeltaZ", out temp))
                geo_feature_attr.Add("ECEFDeltas.DeltaZ", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.NumberOfSatellites", out temp))
                geo_feature_attr.Add("QualityControl1.NumberOfSatellites", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.RelativeDOPs", out temp))
                geo_feature_attr.Add("QualityControl1.RelativeDOPs", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.PDOP", out temp))
                geo_feature_attr.Add(ImportExportColNameGnss.PDOP, temp);
            temp = "";
            // HDOP and VDOP are stored under bare keys, and export looks for exactly these keys to
            // rebuild the QualityControl1 block.
            if (jxl_attr.TryGetValue("QualityControl1.HDOP", out temp))
                geo_feature_attr.Add("HDOP", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.VDOP", out temp))
                geo_feature_attr.Add("VDOP", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.RMS", out temp))
                geo_feature_attr.Add("QualityControl1.RMS", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.NumberOfPositionsUsed", out temp))
                geo_feature_attr.Add("QualityControl1.NumberOfPositionsUsed", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.HorizontalStandardDeviation", out temp))
                geo_feature_attr.Add("QualityControl1.HorizontalStandardDeviation", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.VerticalStandardDeviation", out temp))
                geo_feature_attr.Add("QualityControl1.VerticalStandardDeviation", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.StartTime.GPSWeek", out temp))
                geo_feature_attr.Add("QualityControl1.StartTime.GPSWeek", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.StartTime.Seconds", out temp))
                geo_feature_attr.Add("QualityControl1.StartTime.Seconds", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.EndTime.GPSWeek", out temp))
                geo_feature_attr.Add("QualityControl1.EndTime.GPSWeek", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.EndTime.Seconds", out temp))
                geo_feature_attr.Add("QualityControl1.EndTime.Seconds", temp);
            temp = "";
            if (jxl_attr.TryGetValue("QualityControl1.MonitorStatus", out temp))
                geo_feature_attr.Add("QualityControl1.MonitorStatus", temp);
            return geo_feature_attr;

        }

        /// <summary>
        /// Always writes Name, Code, SurveyMethod, Method and Classification. Precision and ECEF
        /// deltas are written only when present, and the quality-control block only when the
        /// feature has PDOP, HDOP or VDOP.
        /// </summary>
        private Dictionary<string, string> GeoFeatureAttrToJxlAttr(IGeoFeature geo_feature)
        {
            Dictionary<string, string> feature_attr = geo_feature.Attributes;
            Dictionary<string, string> jxl_attr = new Dictionary<string, string>();
            jxl_attr["Name"] = GetValueFromDict(feature_attr, ImportExportColName.Name, "");
            jxl_attr["Code"] = GetValueFromDict(feature_attr, ImportExportColName.Code, "");
            string temp = "";
            // A missing Solution attribute or one that is not a SolutionType name becomes KeyedIn.
            // For example, "RtkFixed" gives "Fix" and "abc" gives "KeyedIn".
            if (feature_attr.TryGetValue(ImportExportColNameGnss.Solution, out temp))
            {
                SolutionType solution_type = SolutionType.None;
                if (Enum.TryParse<SolutionType>(temp, out solution_type))
                    jxl_attr["SurveyMethod"] = SolutionTypeToSurveyMethod(solution_type);
                else
                    jxl_attr["SurveyMethod"] = "KeyedIn";
            }
            else
                jxl_attr["SurveyMethod"] = "KeyedIn";

            string h_precision = "";
            if (feature_attr.TryGetValue(ImportExportColNameGnss.H_Precision, out h_precision))
                jxl_attr.Add("Precision.Horizontal", h_precision);

            string v_precision = "";
            if (feature_attr.TryGetValue(ImportExportColNameGnss.V_Precision, out v_precision))
                jxl_attr.Add("Precision.Vertical", v_precision);

            // Method is always Coordinates, because only the point geometry and attributes are
            // exported, not the observations behind them.
            jxl_attr.Add("Method", "Coordinates");

            jxl_attr.Add("Classification", FeatureFlagToClassification(geo_feature.Flags));

            string temp_attr = "";
            if (feature_attr.TryGetValue("ECEFDeltas.DeltaX", out temp_attr))
                jxl_attr.Add("ECEFDeltas.DeltaX", temp_attr);

            temp_attr = "";
            if (feature_attr.TryGetValue("ECEFDeltas.DeltaY", out temp_attr))
                jxl_attr.Add("ECEFDeltas.DeltaY", temp_attr);

            temp_attr = "";
            if (feature_attr.TryGetValue("ECEFDeltas.DeltaZ", out temp_attr))
                jxl_attr.Add("ECEFDeltas.DeltaZ", temp_attr);

            // Once any DOP value exists, the full set of QualityControl1 keys is written. Missing
            // counts and deviations become empty strings, missing GPS week and seconds become "0",
            // and a missing monitor status becomes NotMonitored.
            if (feature_attr.ContainsKey(ImportExportColNameGnss.PDOP) || feature_attr.ContainsKey("HDOP") || feature_attr.ContainsKey("VDOP"))
            {
                jxl_attr["QualityControl1.NumberOfSatellites"] = GetValueFromDict(feature_attr, "QualityControl1.NumberOfSatellites", "");
                jxl_attr["QualityControl1.RelativeDOPs"] = GetValueFromDict(feature_attr, "QualityControl1.RelativeDOPs", "");
                jxl_attr["QualityControl1.PDOP"] = GetValueFromDict(feature_attr, ImportExportColNameGnss.PDOP, "");
                jxl_attr["QualityControl1.HDOP"] = GetValueFromDict(feature_attr, "HDOP", "");
                jxl_attr["QualityControl1.VDOP"] = GetValueFromDict(feature_attr, "VDOP", "");
                jxl_attr["QualityControl1.RMS"] = GetValueFromDict(feature_attr, "QualityControl1.RMS", "");
                jxl_attr["QualityControl1.NumberOfPositionsUsed"] = GetValueFromDict(feature_attr, "QualityControl1.NumberOfPositionsUsed", "");
                jxl_attr["QualityControl1.HorizontalStandardDeviation"] = GetValueFromDict(feature_attr, "QualityControl1.HorizontalStandardDeviation", "");
                jxl_attr["QualityControl1.VerticalStandardDeviation"] = GetValueFromDict(feature_attr, "QualityControl1.VerticalStandardDeviation", "");
                jxl_attr["QualityControl1.StartTime.GPSWeek"] = GetValueFromDict(feature_attr, "QualityControl1.StartTime.GPSWeek", "0");
                jxl_attr["QualityControl1.StartTime.Seconds"] = GetValueFromDict(feature_attr, "QualityControl1.StartTime.Seconds", "0");
                jxl_attr["QualityControl1.EndTime.GPSWeek"] = GetValueFromDict(feature_attr, "QualityControl1.EndTime.GPSWeek", "0");
                jxl_attr["QualityControl1.EndTime.Seconds"] = GetValueFromDict(feature_attr, "QualityControl1.EndTime.Seconds", "0");
                jxl_attr["QualityControl1.MonitorStatus"] = GetValueFromDict(feature_attr, "QualityControl1.MonitorStatus", "NotMonitored");
            }
            return jxl_attr;
        }


        /// <summary>
        /// Returns the default instead of throwing on a missing key. A key that is present with a
        /// null value still returns null.
        /// </summary>
        private string GetValueFromDict(Dictionary<string, string> dict, string key, string default_value)
        {
            string value;
            if (dict.TryGetValue(key, out value))
                return value;
            else
                return default_value;
        }

        /// <summary>
        /// Autonomous must match exactly, while Float and Fix are substring tests. Float is tested
        /// first, so a method name containing both words maps to FloatType. Anything else,
        /// including KeyedIn, gives None.
        /// </summary>
        private SolutionType SurveyMethodToSolutionType(string survey_method)
        {
            if (survey_method == "Autonomous")
                return SolutionType.Auto;
            if (survey_method.Contains("Float"))
                return SolutionType.FloatType;
            if (survey_method.Contains("Fix"))
                return SolutionType.RtkFixed;
            return SolutionType.None;
        }

        /// <summary>
        /// Checked in order of precedence, so a value that contains RtkFixed gives "Fix" even if it
        /// also contains the others. Float comes next, then Autonomous. Anything else, including
        /// None, is written as KeyedIn.
        /// </summary>
        private string SolutionTypeToSurveyMethod(SolutionType solution_type)
        {
            if (solution_type.Contains(SolutionType.RtkFixed))
                return "Fix";
            if (solution_type.Contains(SolutionType.FloatType))
                return "Float";
            if (solution_type.Contains(SolutionType.Auto))
                return "Autonomous";
            return "KeyedIn";
        }

        /// <summary>
        /// StakeCenter is checked before ControlPoint, so a feature carrying both is classed as
        /// Stakeout. Every imported point gets ControlPoint, so it comes back as Control unless a
        /// stake flag was added later.
        /// </summary>
        private string FeatureFlagToClassification(FeatureFlag flag)
        {
            if (flag.Contains(FeatureFlag.StakeCenter))
                return "Stakeout";
            if (flag.Contains(FeatureFlag.ControlPoint))
                return "Control";
            return "Normal";
        }


        #region cross-section export
        /// <summary>
        /// Export cross-section of point features
        /// </summary>
        /// <param name="name">Export destination folder or file name(without extension)</param>
        /// <param name="datasetids">Data Set Ids that need to be exported.</param>
        /// <param name="targetSrid">The coordinate system ID that geo Features will be converted in.</param>
        /// <param name="exporter">Export approach ,can be implemented by users according to their need</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>An async task with the result of the export</returns>
        public Task<ImportExportResult> ExportCrossSectionAsync(string name, int[] datasetids, int targetSrid, ICrs crsDefault, IExporter exporter, CancellationToken ct,
                                                        FeatureFlag flag = FeatureFlag.AscendingMask, SolutionType solutionType = SolutionType.All)
        {
            //create a delegator that determine which points should be exported according to datasetid and flag.
            Func<IGeoFeature, bool> deleg = x => (x.Geometry.Type == GeometryType.GeoPoint && datasetids.Contains(x.DataSetId) && ServiceMethod.PointTypeContains(x.Flags, flag) && solutionType.Contains(ServiceMethod.GetSolutionType(GetExportPointSolutionType(x))));
           
            // Same as ExportToAsync but points only: the filter has no polyline branch. Points
            // must still match a listed data set, the flag and the solution type, and the
            // destination is overwritten.
            return importExportManager.ExportToAsync(name, deleg, targetSrid, crsDefault, exporter, ExportMode.Overwrite, ct);
        }

        #endregion

        #region private parameters
        /// <summary>
        /// Set once in the constructor and shared by every call. It supplies both directories, so
        /// changing ImportDirectory or ExportDirectory affects all later JobXML and CRS file paths.
        /// </summary>
        private IImportExportManager importExportManager;
        private IDataManager dataManager;
        private readonly ICrsManager crsManager;
        /// <summary>
        /// Created by this class, not injected. It handles every JobXML read and write.
        /// </summary>
        private JobXMLHoster jobxmHoster;
        private ICommonIOFile fileSystem;
        private IConfigureManager configManager;
        #endregion
    }
}

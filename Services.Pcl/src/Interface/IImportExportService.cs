namespace Services.Pcl.Interface
{
    #region

    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Trimble.Ems.Base.Interfaces;
    using Trimble.Ems.Lsi;
    using Poco;
    using Trimble.Ems.Definition;
    using Utils;

    #endregion

    /// <summary>
    /// Contract for file import and export, coordinate system files, JobXML and reports.
    /// ImportDirectory and ExportDirectory are settable, and ListFiles picks one of them through
    /// its importOrExport flag, with a search pattern that defaults to "*.*" so a bare call lists
    /// every file. ImportFromAsync, ExportToAsync and ExportCrossSectionAsync take a required
    /// CancellationToken placed before the optional flag and solutionType, so positional callers
    /// must supply the token before they can override those filters. ImportCrs hands the file bytes
    /// back through an out parameter alongside a ReturnCode, so callers should check the code
    /// before using content. The JobXML members come in sync and async pairs with identical
    /// parameters that are meant to stay aligned. The customize template get and set members are
    /// keyed by both isImport and isOptical, giving four independent templates.
    /// </summary>
    public interface IImportExportService : IService
    {
        /// <summary>
        /// The import directory.
        /// </summary>
        string ImportDirectory { get; set; }

        /// <summary>
        /// The export directory.
        /// </summary>
        string ExportDirectory { get; set; }

        /// <summary>
        /// The import from async.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="toDataset">
        /// The to dataset.
        /// </param>
        /// <param name="sourceSrid">
        /// The source srid.
        /// </param>
        /// <param name="isWgs84">
        /// The is wgs 84.
        /// </param>
        /// <param name="isFromLlh">
        /// The is from llh.
        /// </param>
        /// <param name="importer">
        /// The importer.
        /// </param>
        /// <param name="ct">
        /// The ct.
        /// </param>
        /// <returns>
        /// The <see cref="Task{ImportExportResult}"/>.
        /// </returns>
        Task<ImportExportResult> ImportFromAsync(string name, IDataSetMetadata toDataset,
            int sourceSrid, bool isWgs84, bool isFromLlh, IImporter importer, CancellationToken ct);

        /// <summary>
        /// The export to async.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="datasetids">
        /// The datasetids.
        /// </param>
        /// <param name="targetSrid">
        /// The target srid.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="exporter">
        /// The exporter.
        /// </param>
        /// <param name="ct">
        /// The ct.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <returns>
        /// The <see cref="Task{ImportExportResult}"/>.
        /// </returns>
        Task<ImportExportResult> ExportToAsync(string name, int[] datasetids, int targetSrid, ICrs crsDefault,
            IExporter exporter, CancellationToken ct,
            FeatureFlag flag = FeatureFlag.All, SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The list files.
        /// </summary>
        /// <param name="importOrExport">
        /// The import or export.
        /// </param>
        /// <param name="serachPattern">
        /// The serach pattern.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{String}"/>.
        /// </returns>
        IEnumerable<string> ListFiles(bool importOrExport, string serachPattern = "*.*");

        /// <summary>
        /// Names (with extension) of the files in the folder that match the pattern, e.g. "*.csv";
        /// none for a folder that does not exist.
        /// </summary>
        IEnumerable<string> ListFiles(string directory, string searchPattern);

        /// <summary>
        /// The import crs.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="ext">
        /// The ext.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <returns>
        /// The <see cref="ReturnCode"/>.
        /// </returns>
        ReturnCode ImportCrs(string fileName, string ext, out byte[] content);

        /// <summary>
        /// As above, for a file name that already carries its extension.
        /// </summary>
        ReturnCode ImportCrs(string fileName, out byte[] content);

        /// <summary>
        /// The export crs.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="ext">
        /// The ext.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <returns>
        /// The <see cref="ReturnCode"/>.
        /// </returns>
        ReturnCode ExportCrs(string fileName, string ext, byte[] content);

        /// <summary>
        /// As above, for a file name that already carries its extension.
        /// </summary>
        ReturnCode ExportCrs(string fileName, byte[] content);

        /// <summary>
        /// The export static survey report.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="ext">
        /// The ext.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <returns>
        /// The <see cref="ReturnCode"/>.
        /// </returns>
        ReturnCode ExportStaticSurveyReport(string name, string ext, string content);

        /// <summary>
        /// Template Operate
        /// </summary>
        ImportExportCustomizePoco GetCustomizeTemplate(bool isImport, bool isOptical);

        /// <summary>
        /// Set Template
        /// </summary>
        bool SetCustomizeTemplate(ImportExportCustomizePoco paramPoco, bool isImport, bool isOptical);

        /// <summary>
        /// Import job XML Crs file
        /// </summary>
        /// <param name="fileName">
        /// file name
        /// </param>
        /// <returns>
        /// job XML Crs
        /// </returns>
        ICrs ImportJobXMLCrs(string fileName);

        /// <summary>
        /// Import job XML Crs file
        /// </summary>
        /// <param name="fileName">
        /// file name
        /// </param>
        /// <returns>
        /// job XML Crs
        /// </returns>
        Task<ICrs> ImportJobXMLCrsAsync(string fileName);

        /// <summary>
        /// Import job XML data file
        /// </summary>
        /// <param name="fileName">
        /// file name
        /// </param>
        /// <param name="crs">
        /// Coordinate reference system
        /// </param>
        /// <param name="crsDefault">
        /// Coordinate reference system Default
        /// </param>
        /// <param name="dataSetName">
        /// data set name
        /// </param>
        /// <returns>
        /// Result of import job XML data file
        /// </returns>
        ImportJxlResult ImportJobXMLData(string fileName, ICrs crs, ICrs crsDefault, string dataSetName);

        /// <summary>
        /// Import job XML data file
        /// </summary>
        /// <param name="fileName">
        /// file name
        /// </param>
        /// <param name="crs">
        /// Coordinate reference system
        /// </param>
        /// <param name="crsDefault">
        /// Coordinate reference system Default
        /// </param>
        /// <param name="dataSetName">
        /// data set name
        /// </param>
        /// <returns>
        /// Result of import job XML data file
        /// </returns>
        Task<ImportJxlResult> ImportJobXMLDataAsync(string fileName, ICrs crs, ICrs crsDefault, string dataSetName);

        /// <summary>
        /// Export JobXML file
        /// </summary>
        /// <param name="fileName">
        /// export file name
        /// </param>
        /// <param name="jxlExportInfo">
        /// jxlExportInfo
        /// </param>
        /// <returns>
        /// The result of Export JobXML.
        /// </returns>
        Task<ReturnCode> ExportJobXMLAsync(string fileName, JxlExportInfo jxlExportInfo);

        /// <summary>
        /// Export JobXML file
        /// </summary>
        /// <param name="fileName">
        /// export file name
        /// </param>
        /// <param name="jxlExportInfo">
        /// jxlExportInfo
        /// </param>
        /// <returns>
        /// The result of Export JobXML.
        /// </returns>
        ReturnCode ExportJobXML(string fileName, JxlExportInfo jxlExportInfo);

        /// <summary>
        /// Export JobXML file of a job with its environment records; for a broadcast RTCM job the
        /// datum file (jxlExportInfo.RtdFileName) is handed to copyRtdFile, and a failed copy fails
        /// the export.
        /// </summary>
        Task<ReturnCode> ExportJobXMLAsync(string fileName, JxlExportInfo jxlExportInfo, DataEnvironment dataEnvironment, System.Func<string, bool> copyRtdFile);

        /// <summary>
        /// The export cross section async.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="datasetids">
        /// The dataset ids.
        /// </param>
        /// <param name="targetSrid">
        /// The target srid.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="exporter">
        /// The exporter.
        /// </param>
        /// <param name="ct">
        /// The ct.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<ImportExportResult> ExportCrossSectionAsync(string name, int[] datasetids, int targetSrid,
            ICrs crsDefault,
            IExporter exporter, CancellationToken ct,FeatureFlag flag = FeatureFlag.All, SolutionType solutionType = SolutionType.All);
    }
}

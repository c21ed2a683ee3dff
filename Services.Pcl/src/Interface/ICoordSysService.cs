using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Manages coordinate reference systems, meaning their parts, storage, transforms and the geoid
    /// or grid files they need.
    /// </summary>
    public interface ICoordSysService : IService
    {
        #region SupportedXXs

        /// <summary>
        /// These lists are the catalogue of the parts a CRS can be built from, to be passed to
        /// CreateCoordSys and UpdateCoordSys.
        /// </summary>
        IReadOnlyList<Ellipsoid> SupportedEllipsoids { get; }
        IReadOnlyList<Datum> SupportedDatums { get; }

        IReadOnlyList<GeoidModel> SupportedGeoids { get; }
        IReadOnlyList<ShiftGrid> SupportedShiftGrids { get; }
        IReadOnlyList<ProjectionGrid> SupportedProjectionGrids { get; }
        IReadOnlyList<DatumGrid> SupportedDatumGrids { get; }

        Datum Wgs84Datum { get; }
        Ellipsoid Wgs84Ellipsoid { get; }

        /// <summary>
        /// Each projection type has its own set of parameters. Pair this method with
        /// GetDefaultParamValue to get the starting values.
        /// </summary>
        IReadOnlyList<ProjParamDesc> GetParamDescsByType(ProjectionTypes type);

        #endregion

        #region CRS

        /// <summary>
        ///     Create a new CRS with the specified name, datum, shift grids, project, horizontal and vertical adjustment.
        /// </summary>
        /// <returns>
        ///     return a crs if successful; otherwise an exception will be thrown.
        ///     exception code:
        ///     EMTERR_COMMON_FAIL: the parameters are illegal
        ///     EMTERR_COMMON_NOMEM: not enough memory
        /// </returns>
        ICrs CreateCoordSys(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid,
            Projection projection, HorizontalAdjustment horiAdjust, VerticalAdjustment vertAdjust);

        /// <summary>
        ///     Create a new CRS only, but doesn't save it into database; If you need to save it, please call the SaveCoordSys.
        /// </summary>
        /// <returns>
        ///     return a crs if successful; otherwise an exception will be thrown.
        ///     exception code:
        ///     EMTERR_COMMON_FAIL: the parameters are illegal
        ///     EMTERR_COMMON_NOMEM: not enough memory
        /// </returns>
        ICrs CreateCoordSysOnly(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid,
            Projection projection, HorizontalAdjustment horiAdjust, VerticalAdjustment vertAdjust);

        /// <summary>
        ///     Save the specified coordinate system into database.
        /// </summary>
        ReturnCode SaveCoordSys(ICrs crs);

        /// <summary>
        ///     Delete the coordinate system which its name equals the specified one.
        /// </summary>
        ReturnCode DeleteCoordSys(string name);
        ReturnCode DeleteCoordSysByName(string name);
        IReadOnlyList<ICrs> GetAllCustomizedSystem();

        /// <summary>
        /// Replaces the parts of the stored system with this name and returns the updated CRS.
        /// </summary>
        ICrs UpdateCoordSys(string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid,
            Projection projection, HorizontalAdjustment horiAdjust, VerticalAdjustment vertAdjust);

        /// <summary>
        ///     Get the specified crs, the method will load the crs from database if system exists,
        ///     otherwise it will construct an ad-hoc coordinate system.
        /// </summary>
        /// <returns>
        ///     return a crs if successful; otherwise an exception will be thrown.
        ///     exception code:
        ///     EMTERR_COMMON_FAIL: the parameters are illegal or the zone is not found
        ///     EMTERR_COMMON_NOMEM: not enough memory
        /// </returns>
        ICrs GetCoordSys(string system, string zone);

        /// <summary>
        ///     List all the stored coordinate system in the database
        /// </summary>
        /// <param name="withCustomized">if true, the returning list will contain the customized</param>
        List<string> ListCoordSys(bool withCustomized = false);

        /// <summary>
        ///     Get all the zone names of the system
        /// </summary>
        IReadOnlyList<string> GetZoneNamesOfSystem(string system);

        /// <summary>
        /// Looks up the numeric id of the CRS, which the id-based download and file checks below
        /// take as input.
        /// </summary>
        int GetCrsIdByName(string system, string name);

        /// <summary>
        /// GetBytesFromCrs and GetCrsFromBytes are a matching pair for storing or sending a CRS as
        /// bytes.
        /// </summary>
        byte[] GetBytesFromCrs(ICrs crs);

        ICrs GetCrsFromBytes(byte[] bytes);

        /// <summary>
        ///     Transform a source coordinate into a new coordinate in the specified type.
        /// </summary>
        double[] Transform(ICrs crs, double[] from, CoordinateTypes fromType, CoordinateTypes toType);

        /// <summary>
        ///     Transform a source coordinate into a new coordinate
        ///     with the specified coordinate type and adjustment time base.
        /// </summary>
        double[] Transform(ICrs crs, double[] from, CoordinateTypes fromType, ref double fromTime, CoordinateTypes toType,
            ref double toTime);

        /// <summary>
        ///     Get the combined factor.
        /// </summary>
        /// <summary>
        /// Latitude, longitude and height to north, east and elevation of the system.
        /// </summary>
        double[] Transform(ICrs crs, double[] from);
        double GetCombinedFactor(ICrs crs, CoordinateTypes fromType, double lat, double lon, double height);

        /// <summary>
        ///     Get the localized name for the customized system
        /// </summary>
        string CustomizedSystem { get; }

        /// <summary>
        /// Returns one value for each descriptor, in the same order as paramDescs.
        /// </summary>
        object[] GetDefaultParamValue(IReadOnlyList<ProjParamDesc> paramDescs);

        /// <summary>
        /// The CRS used when no other system has been chosen.
        /// </summary>
        ICrs DefaultCrs { get; }

        #endregion

        #region GeoFile

        /// <summary>
        ///     Whether the geofiles is in device.
        /// </summary>
        bool GeofileExists(string fileName);

        /// <summary>
        /// Folder of the geoid, grid and datum files.
        /// </summary>
        string GeodataDirPath { get; }

        /// <summary>
        /// EPSG codes of the global datums (reference frames): of all datums, and of the datums of
        /// the coordinate system database.
        /// </summary>
        IReadOnlyList<int> GlobalDatumEPSGIDList { get; }
        IReadOnlyList<int> DatabaseGlobalDatumEPSGIDList { get; }

        /// <summary>
        ///     When this file is not exist in the device, try to download the corresponding file from the from FusionCorsLocator
        /// </summary>
        /// <returns>
        ///     return a emt_error_code_t type result:
        ///     EMTERR_SUCCESS: download successfully
        ///     EMTERR_LSI_DOWNLOAD_NO_FILE: can't find such geofile from the locator.
        ///     EMTERR_LSI_DOWNLOAD_FAIL: download some errors.
        ///     EMTERR_LSI_DOWNLOAD_SECTION_NOT_MATCH: the section isn't match. Can't find such file.
        ///     EMTERR_EVENT_CANCEL: fail to download.
        /// </returns>
        Task<ReturnCode> DownloadGeodataAsync(string fileName, IProgress<DownloadProgress> progessReporter,
            System.Threading.CancellationToken ct);

        #endregion

        #region Crs-CanDownload

        /// <summary>
        ///     Check whether the Crs can download or not. Only the Crs which from public library can be download.
        /// </summary>
        /// <param name="crsId">The Id of Crs.</param>
        bool CheckCrsCanTransform(int crsId);

        /// <summary>
        ///     Get CRS information by Crs Id
        /// </summary>
        /// <param name="crsId">The Id of Crs.</param>
        ICrs GetCrsInfoById(int crsId);

        /// <summary>
        ///     Get the file need to be downloaded by Crs Id.
        /// </summary>
        /// <param name="crsId">The Id of Crs.</param>
        IReadOnlyList<string> GeoFileDowloadListByCrs(int crsId);

        /// <summary>
        /// Get the customized files which are lost in cache.
        /// </summary>
        /// <param name="crsId">The Id of Crs.</param>
        IReadOnlyList<string> CustomizedGeoFileLostList(int crsId);
        #endregion

        /// <summary>
        /// These methods read and write a stored password, and SetPassword reports whether the new
        /// value was stored.
        /// </summary>
        string GetPassword();
        bool SetPassword(string password); 
    }
}

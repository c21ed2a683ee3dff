namespace Services.Pcl.Interface
{
    #region

    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Trimble.Ems.Base.Interfaces;
    using Trimble.Ems.Definition;
    using Trimble.Ems.Lsi;
    using Poco;
    using Utils;

    #endregion

    public interface IDataService : IService
    {
        #region Dataset functions

        /// <summary>
        /// CreateDataSet
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="srid">
        /// The srid.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// The <see cref="IDataSetMetadata"/>.
        /// </returns>
        IDataSetMetadata CreateDataSet(string name, int srid, DataSetType type);

        /// <summary>
        /// The delete data set.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool DeleteDataSet(int id);

        /// <summary>
        /// The delete data set with features.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool DeleteDataSetWithFeatures(int id);


        /// <summary>
        /// The delete data set all features.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool DeleteDataSetAllFeatures(int id);

        /// <summary>
        /// The get data set.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="IDataSetMetadata"/>.
        /// </returns>
        IDataSetMetadata GetDataSet(int id);

        /// <summary>
        /// The update data set.
        /// </summary>
        /// <param name="dataset">
        /// The dataset.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool UpdateDataSet(IDataSetMetadata dataset);
        #endregion

        #region GeoFeature functions

        /// <summary>
        /// The get geo feature.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="IGeoFeature"/>.
        /// </returns>
        IGeoFeature GetGeoFeature(int id);

        /// <summary>
        /// The set geo feature.
        /// </summary>
        /// <param name="geoFeature">
        /// The geo feature.
        /// </param>
        /// <param name="position">
        /// The position.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool SetGeoFeature(IGeoFeature geoFeature, PointPoco position);

        /// <summary>
        /// The update geo feature.
        /// </summary>
        /// <param name="feature">
        /// The feature.
        /// </param>
        /// <returns>
        /// The <see cref="ReturnCode"/>.
        /// </returns>
        ReturnCode UpdateGeoFeature(IGeoFeature feature);
        #endregion

        #region List functions
        /// <summary>
        /// The list map sets.
        /// </summary>
        /// <returns>
        /// The <see cref="List{IDataSetMetadata}"/>.
        /// </returns>
        List<IDataSetMetadata> ListMapSets();

        /// <summary>
        /// The list vector sets.
        /// </summary>
        /// <returns>
        /// The <see cref="List{IDataSetMetadata}"/>.
        /// </returns>
        List<IDataSetMetadata> ListVectorSets();
        /// <summary>
        /// The list dxf sets.
        /// </summary>
        /// <returns>
        /// The <see cref="List{IDataSetMetadata}"/>.
        /// </returns>
        List<IDataSetMetadata> ListDxfSets();

        /// <summary>
        /// The list geometries of data set async.
        /// </summary>
        /// <param name="datasetId">
        /// The dataset id.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<IGeometry>> ListGeometriesOfDataSetAsync(
            int datasetId,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list geometries of data set.
        /// </summary>
        /// <param name="datasetId">
        /// The dataset id.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<IGeometry> ListGeometriesOfDataSet(
            int datasetId,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list geo features of data set async.
        /// </summary>
        /// <param name="datasetId">
        /// The dataset id.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<IGeoFeature>> ListGeoFeaturesOfDataSetAsync(
            int datasetId,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list geo features of data set.
        /// </summary>
        /// <param name="datasetId">
        /// The dataset id.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<IGeoFeature> ListGeoFeaturesOfDataSet(
            int datasetId,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list geometry count of data set async.
        /// </summary>
        /// <param name="datasetIds">
        /// The dataset ids.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<int>> ListGeometryCountOfDataSetAsync(
            List<int> datasetIds,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);

        /// <summary>
        /// The list geometry count of data set async.
        /// </summary>
        /// <param name="datasetId">
        /// The dataset id.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<int> ListGeometryCountOfDataSetAsync(
            int datasetId,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);

        /// <summary>
        /// The list geometry count of data set.
        /// </summary>
        /// <param name="datasetId">
        /// The dataset id.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int ListGeometryCountOfDataSet(
            int datasetId,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);

        #endregion

        #region Data Item functions  
        /// <summary>
        /// The list geometries of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<IGeometry> ListGeometriesOfJob(
            JobPoco jobPoco,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list points of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<PointPoco> ListPointsOfJob(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The list points of job async.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<PointPoco>> ListPointsOfJobAsync(
            JobPoco jobPoco,
            bool over,
            ICrs crs = null,
            FeatureFlag optsFlag = FeatureFlag.All,
            FeatureSourceType sourceTypes = FeatureSourceType.All,
            int start = 0,
            int end = 20,
            SolutionType solution = SolutionType.All);

        /// <summary>
        /// The list points of data layer.
        /// </summary>
        /// <param name="layerId">
        /// The layer id.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<PointPoco> ListPointsOfDataLayer(
            int layerId,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The list points of data layer async.
        /// </summary>
        /// <param name="layerId">
        /// The layer id.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<PointPoco>> ListPointsOfDataLayerAsync(
            int layerId,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The get points number of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int GetPointsNumberOfJob(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The get points number of job async.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<int> GetPointsNumberOfJobAsync(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The get points number of data layer.
        /// </summary>
        /// <param name="layerId">
        /// The layer id.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int GetPointsNumberOfDataLayer(
            int layerId,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The get points number of data layer async.
        /// </summary>
        /// <param name="layerId">
        /// The layer id.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="solutionType">
        /// The solution type.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<int> GetPointsNumberOfDataLayerAsync(
            int layerId,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20,
            SolutionType solutionType = SolutionType.All);

        /// <summary>
        /// The get point.
        /// </summary>
        /// <param name="pointPoco">
        /// The point poco.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <returns>
        /// The <see cref="PointPoco"/>.
        /// </returns>
        PointPoco GetPoint(NamePoco pointPoco, ICrs crs = null, ICrs crsDefault = null);
        PointPoco GetPoint(int id, ICrs crs = null, ICrs crsDefault = null);

        /// <summary>
        /// A copy of a grid point of the system crs with its latitude, longitude and height in the
        /// default system (WGS 84) filled in; the point itself is left as it is.
        /// </summary>
        PointPoco PointCoordSysToLocal(PointPoco point, ICrs crs, ICrs crsDefault);

        /// <summary>
        /// The get lines number of job async.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<int> GetLinesNumberOfJobAsync(
            JobPoco jobPoco,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);

        /// <summary>
        /// The get lines number of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int GetLinesNumberOfJob(
            JobPoco jobPoco,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);
        /// <summary>
        /// The get line.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <returns>
        /// The <see cref="LinePoco"/>.
        /// </returns>
        LinePoco GetLine(int id, ICrs crs = null, ICrs crsDefault = null);

        /// <summary>
        /// The line as straight segments: one for a line of this app, one per pair of neighbouring
        /// vertices for a polyline imported from DXF (isDxf).
        /// </summary>
        List<LinePoco> GetLines(int id, ICrs crs, ICrs crsDefault, bool isDxf);

        /// <summary>
        /// The list lines of job async.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<LinePoco>> ListLinesOfJobAsync(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list lines of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<LinePoco> ListLinesOfJob(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The get arcs number of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int GetArcsNumberOfJob(
            JobPoco jobPoco,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);
        /// <summary>
        /// The get arc.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <returns>
        /// The <see cref="ArcPoco"/>.
        /// </returns>
        ArcPoco GetArc(int id, ICrs crs = null, ICrs crsDefault = null);

        /// <summary>
        /// An arc or circle imported from DXF (isDxf) carries only its geometry; a circle becomes
        /// an arc from 0 to 360 degrees.
        /// </summary>
        ArcPoco GetArc(int id, ICrs crs, ICrs crsDefault, bool isDxf);

        /// <summary>
        /// The list arcs of job async.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<ArcPoco>> ListArcsOfJobAsync(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list arcs of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<ArcPoco> ListArcsOfJob(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The get transitions number of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int GetTransitionsNumberOfJob(
            JobPoco jobPoco,
            bool reverse,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = ServiceConst.MaxGeoObj);
        /// <summary>
        /// The get transition.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <returns>
        /// The <see cref="TransitionPoco"/>.
        /// </returns>
        TransitionPoco GetTransition(int id, ICrs crs = null, ICrs crsDefault = null);

        /// <summary>
        /// The list transitions of job async.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="Task{List}"/>.
        /// </returns>
        Task<List<TransitionPoco>> ListTransitionsOfJobAsync(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The list transitions of job.
        /// </summary>
        /// <param name="jobPoco">
        /// The job poco.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="flag">
        /// The flag.
        /// </param>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <param name="startIndex">
        /// The start index.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<TransitionPoco> ListTransitionsOfJob(
            JobPoco jobPoco,
            bool reverse,
            ICrs crsDefault = null,
            FeatureFlag flag = FeatureFlag.All,
            FeatureSourceType sourceType = FeatureSourceType.All,
            int startIndex = 0,
            int count = 20);

        /// <summary>
        /// The delete geometry.
        /// </summary>
        /// <param name="geometry">
        /// The geometry.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco DeleteGeometry(GeometryPoco geometry);

        /// <summary>
        /// The delete geometry.
        /// </summary>
        /// <param name="geoFeature">
        /// The geo feature.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco DeleteGeometry(IGeoFeature geoFeature);

        /// <summary>
        /// The delete geometry.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco DeleteGeometry(int id);
        NamePoco DeleteGeometry(int id, int dataSetId);

        /// <summary>
        /// The delete geometry async.
        /// </summary>
        /// <param name="geometry">
        /// The geometry.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<NamePoco> DeleteGeometryAsync(GeometryPoco geometry);

        /// <summary>
        /// The get datasets id by source type.
        /// </summary>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="datasets">
        /// The datasets.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        int GetDatasetIdBySourceType(FeatureSourceType sourceType, List<int> datasets);

        /// <summary>
        /// The get datasets id by source type.
        /// </summary>
        /// <param name="sourceType">
        /// The source type.
        /// </param>
        /// <param name="datasets">
        /// The datasets.
        /// </param>
        /// <returns>
        /// The dataset ids.
        /// </returns>
        int[] GetDatasetsIdByFeatureSourceType(FeatureSourceType sourceType, List<int> datasets);

        /// <summary>
        /// The save point.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SavePoint(PointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// Saves the point with the antenna height it was measured with.
        /// </summary>
        NamePoco SavePoint(PointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor, double antennaHeight);

        /// <summary>
        /// The save points.
        /// </summary>
        /// <param name="points">
        /// The points.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SavePoints(List<PointPoco> points, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The transform point coordinate.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool TransformPointCoordinate(GeometryPointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save line.
        /// </summary>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveLine(LinePoco line);

        /// <summary>
        /// The create line points.
        /// </summary>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool CreateLinePoints(LinePoco line);

        /// <summary>
        /// The save multi line.
        /// </summary>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveMultiLine(LinePoco line);

        /// <summary>
        /// The save arc.
        /// </summary>
        /// <param name="arc">
        /// The arc.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveArc(ArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save arc async.
        /// </summary>
        /// <param name="arc">
        /// The arc.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<NamePoco> SaveArcAsync(ArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save transition.
        /// </summary>
        /// <param name="arc">
        /// The arc.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveTransition(TransitionPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save transition async.
        /// </summary>
        /// <param name="arc">
        /// The arc.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<NamePoco> SaveTransitionAsync(TransitionPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save geometry point.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveGeometryPoint(GeometryPointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save geometry line.
        /// </summary>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveGeometryLine(GeometryLinePoco line, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save geometry polygon.
        /// </summary>
        /// <param name="polygon">
        /// The polygon.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveGeometryPolygon(GeometryPolygonPoco polygon, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save geometry circle.
        /// </summary>
        /// <param name="circle">
        /// The circle.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveGeometryCircle(GeometryCirclePoco circle, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save geometry arc.
        /// </summary>
        /// <param name="arc">
        /// The arc.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveGeometryArc(GeometryArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The save geometry pocos.
        /// </summary>
        /// <param name="pocos">
        /// The pocos.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco SaveGeometryPocos(List<GeometryPoco> pocos, ICrs crs, ICrs crsDefault, bool isGridCoor);

        /// <summary>
        /// The update geometry pocos.
        /// </summary>
        /// <param name="pocos">
        /// The pocos.
        /// </param>
        /// <param name="crs">
        /// The crs.
        /// </param>
        /// <param name="crsDefault">
        /// The crs default.
        /// </param>
        /// <param name="isGridCoor">
        /// The is grid coor.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco UpdateGeometryPocos(List<GeometryPoco> pocos, ICrs crs, ICrs crsDefault, bool isGridCoor);

        #endregion
    }
}

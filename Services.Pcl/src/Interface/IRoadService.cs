/*
 * Declares the contract for storing and computing roads. It covers named records for roads,
 * per-job horizontal alignments and cross sections, geometry queries that turn stations and
 * offsets into coordinates, and asynchronous import and export of road XML files. NamePoco values
 * carry a record name in, and a name, status and time back out.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Services.Pcl.Utils;

namespace Services.Pcl.Interface
{
    public interface IRoadService : IService
    {
        /// <summary>
        /// List all road in config manager, return null if no road exist.
        /// </summary>
        IEnumerable<RoadPoco> ListRoad(bool reverse);

        RoadPoco OpenRoad(NamePoco road);

        NamePoco UpdateRoad(RoadPoco road);

        NamePoco CreateRoad(RoadPoco road);

        bool DeleteRoad(NamePoco road);

        bool CalculateRoadElements(RoadPoco road);

        bool CalculateHorizontalAlignmentElements(AlignmentHorizontal alignmentHorizontal);

        double GetRoadWidth(RoadPoco roadPoco, bool isLeft);
        /// <summary>
        /// A negative offset selects the left cross sections and any other value the right. The
        /// returned array is north, east, elevation, with a NaN elevation when hasElevaction is
        /// false.
        /// </summary>
        double[] CalcRoadOffsetPillar(RoadPoco roadPoco, PointPoco centerPiller, double offset, bool hasElevaction);

        double[] CalcAlignmentOffsetPillar(PointPoco centerPillerPoint, double offset);

        /// <summary>
        /// Returns north, east, elevation and azimuth, or null when the road lacks a horizontal
        /// alignment or the station lies outside its start and end stations.
        /// </summary>
        double[] CalcRoadStationCentralPillar(RoadPoco road, double station);

        double[] CalcAlignmentStationCentralPillar(AlignmentHorizontal alignmentHorizontal, double station);

        /// <summary>
        /// Rewrites the start point and azimuth of each element after the first while sampling, so
        /// the passed list is changed.
        /// </summary>
        void CalcRoadHorizontalSamplingPoint(List<AlignmentHorizontalElement> elements, out List<PointPoco> intervalPoints, out List<PointPoco> nodePoints);

        bool GetStationAndOffsetByPoint(RoadPoco roadPoco, double[] ne, out double[] result);


        System.Threading.Tasks.Task<ReturnCode> ExportRxlRoadAsync(string fileName, RoadPoco poco);

        System.Threading.Tasks.Task<ImportRXLStatus> ImportRxlRoadAsync(string path, string rename = null);

        #region Alignment

        List<NamePoco> ListAlignment(NamePoco job);

        AlignmentHorizontal OpenAlignment(NamePoco alignment, NamePoco job);

        NamePoco UpdateAlignment(AlignmentHorizontal alignmentPoco, NamePoco job);

        NamePoco CreateAlignment(AlignmentHorizontal alignmentPoco, NamePoco job);

        bool DeleteAlignment(NamePoco alignment, NamePoco job);

        #endregion

        #region RoadCossSection

        IEnumerable<CrossSectionPoco> ListCrossSection(bool reverse);

        CrossSectionPoco OpenCrossSection(NamePoco crossSection);

        NamePoco UpdateCrossSection(CrossSectionPoco crossSectionPoco);

        NamePoco CreateCrossSection(CrossSectionPoco crossSectionPoco);

        bool DeleteCrossSection(NamePoco crossSection);

        #endregion
    }
}

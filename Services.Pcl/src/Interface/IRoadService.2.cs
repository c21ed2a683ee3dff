using System.Collections.Generic;
using System.Threading.Tasks;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Services.Pcl.Utils;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Contract for roads, alignments and cross sections, all handled by name.
    /// </summary>
    public interface IRoadService : IService
    {
        #region road

        /// <summary>
        /// Returns the name under which the road was stored.
        /// </summary>
        NamePoco CreateRoad(RoadPoco road);

        /// <summary>
        /// Opens the road that matches the given name.
        /// </summary>
        RoadPoco OpenRoad(NamePoco road);

        /// <summary>
        /// Returns the name of the road after it has been saved.
        /// </summary>
        NamePoco UpdateRoad(RoadPoco road);

        /// <summary>
        /// Returns false when nothing was deleted.
        /// </summary>
        bool DeleteRoad(NamePoco road);

        /// <summary>
        /// reverse flips the order of the list.
        /// </summary>
        IEnumerable<RoadPoco> ListRoad(bool reverse);

        /// <summary>
        /// isLeft chooses which side of the centre line to measure.
        /// </summary>
        double GetRoadWidth(RoadPoco roadPoco, bool isLeft);

        /// <summary>
        /// Offsets sideways from a centre point by offset; hasElevaction says whether a height is
        /// worked out too.
        /// </summary>
        double[] CalcRoadOffsetPillar(RoadPoco roadPoco, PointPoco centerPiller, double offset, bool hasElevaction);
        /// <summary>
        /// Like CalcRoadOffsetPillar, but taken from an alignment centre point without road data.
        /// </summary>
        double[] CalcAlignmentOffsetPillar(PointPoco centerPillerPoint, double offset);

        /// <summary>
        /// Splits the horizontal elements into points at regular intervals and points at element
        /// joins.
        /// </summary>
        void CalcRoadHorizontalSamplingPoint(List<AlignmentHorizontalElement> listHorizontalItems, out List<PointPoco> intervalPoints,
            out List<PointPoco> nodePoints);

        /// <summary>
        /// Gives the centre-line position at the given station.
        /// </summary>
        double[] CalcRoadStationCentralPillar(RoadPoco road, double station);
        /// <summary>
        /// The same as CalcRoadStationCentralPillar, but for a bare horizontal alignment.
        /// </summary>
        double[] CalcAlignmentStationCentralPillar(AlignmentHorizontal alignmentHorizontal, double station);

        /// <summary>
        /// Calculates the road elements.
        /// </summary>
        /// <param name="road">The road.</param>
        /// <returns></returns>
        bool CalculateRoadElements(RoadPoco road);

        /// <summary>
        /// Calculates the horizontal alignment elements.
        /// </summary>
        /// <param name="alignmentHorizontal">The alignment horizontal.</param>
        /// <returns></returns>
        bool CalculateHorizontalAlignmentElements(AlignmentHorizontal alignmentHorizontal);


        /// <summary>
        /// Exports the RXL road asynchronous.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="poco">The poco.</param>
        /// <returns></returns>
        Task<ReturnCode> ExportRxlRoadAsync(string fileName, RoadPoco poco);

        /// <summary>
        /// Imports the RXL road asynchronous.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="rename">The rename.</param>
        /// <returns></returns>
        Task<ImportRXLStatus> ImportRxlRoadAsync(string path, string rename = null);

        /// <summary>
        /// Gets the station and offset by point.
        /// </summary>
        /// <param name="roadPoco">The road poco.</param>
        /// <param name="ne">The ne.</param>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        bool GetStationAndOffsetByPoint(RoadPoco roadPoco, double[] ne, out double[] result);

        #endregion road

        #region alignment

        /// <summary>
        /// Alignments belong to a job, so every call here takes the job name.
        /// </summary>
        List<NamePoco> ListAlignment(NamePoco job);

        /// <summary>
        /// Returns full alignment objects instead of names only.
        /// </summary>
        List<AlignmentHorizontal> ListAlignmentInfo(NamePoco job, bool reverse = false);

        /// <summary>
        /// Opens the named alignment within the given job.
        /// </summary>
        AlignmentHorizontal OpenAlignment(NamePoco alignment, NamePoco job);

        /// <summary>
        /// Returns the name of the alignment after it has been saved.
        /// </summary>
        NamePoco UpdateAlignment(AlignmentHorizontal alignmentPoco, NamePoco job);

        /// <summary>
        /// Returns the name under which the new alignment was stored.
        /// </summary>
        NamePoco CreateAlignment(AlignmentHorizontal alignmentPoco, NamePoco job);

        /// <summary>
        /// Returns false when nothing was deleted.
        /// </summary>
        bool DeleteAlignment(NamePoco alignment, NamePoco job);

        #endregion alignment

        #region CrossSection

        /// <summary>
        /// reverse flips the order of the list.
        /// </summary>
        IEnumerable<CrossSectionPoco> ListCrossSection(bool reverse);

        /// <summary>
        /// Opens the cross section that matches the given name.
        /// </summary>
        CrossSectionPoco OpenCrossSection(NamePoco crossSection);

        /// <summary>
        /// Returns the name of the cross section after it has been saved.
        /// </summary>
        NamePoco UpdateCrossSection(CrossSectionPoco crossSectionPoco);

        /// <summary>
        /// Returns the name under which the new cross section was stored.
        /// </summary>
        NamePoco CreateCrossSection(CrossSectionPoco crossSectionPoco);

        /// <summary>
        /// Returns false when nothing was deleted.
        /// </summary>
        bool DeleteCrossSection(NamePoco crossSection);

        #endregion CrossSection
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;

using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Services.Pcl.Utils;
using Trimble.Ems.Base;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;


namespace Services.Pcl.Interface
{
    /// <summary>
    /// Stakeout guidance, plus station and offset lookup on lines, arcs, transitions and
    /// alignments.
    /// </summary>
    public interface IStakeoutService : IService
    {
        #region Measure

        /// <summary>
        /// Runs until the target is within hTolerance or ct is cancelled, reporting guidance
        /// through progress.
        /// </summary>
        Task<double[]> StakeoutAsync(double[] destination, SinglePointOffset singlePointOffset, double hTolerance, CancellationToken ct, IProgress<IStakeoutProgressInfo> progress);

        #endregion Measure

        #region line

        /// <summary>
        /// Calculates the nearest station.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        double CalcNearestStation(LinePoco line, PointPoco point);

        /// <summary>
        /// Gets the shortest distance to line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        double GetShortestDistanceToLine(LinePoco line, PointPoco point);

        /// <summary>
        /// Gets the line realtime station.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        double GetLineRealtimeStation(LinePoco line, PointPoco point);

        /// <summary>
        /// Signed distance (as GetShortestDistanceToLine) from the point to the nearest point of
        /// the segment between the line's start and end; that nearest point is returned too.
        /// </summary>
        double GetShortestDistanceToLineSegment(LinePoco line, PointPoco point, out PointPoco nearestPoint);

        #endregion line

        #region arc

        /// <summary>
        /// Gets the shortest distance to arc.
        /// </summary>
        /// <param name="arc">The arc.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        double GetShortestDistanceToArc(ArcPoco arc, PointPoco point);

        /// <summary>
        /// Gets the arc realtime station.
        /// </summary>
        /// <param name="arc">The arc.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        double GetArcRealtimeStation(ArcPoco arc, PointPoco point);

        /// <summary>
        /// The guidance type decides how the figures are presented.
        /// </summary>
        StakeoutGuideType GetGuideType();
        /// <summary>
        /// Returns false when the guidance type could not be stored.
        /// </summary>
        bool SetGuideType(StakeoutGuideType guideType);

        #endregion arc

        #region Transition

        /// <summary>
        /// Gives the station and offset of the point measured against the transition.
        /// </summary>
        void GetTransitionRealtimeStationAndOffset(TransitionPoco transitionPoco, PointPoco point, out double station, out double offset);

        /// <summary>
        /// As above, also giving the point of the transition at that station (X north, Y east) and
        /// the length along the transition from its start to it.
        /// </summary>
        void GetTransitionRealtimeStationAndOffset(TransitionPoco transitionPoco, PointPoco point, out double station, out double offset, out Coordinate nearestPoint, out double length);

        #endregion Transition

        #region Alignment

        /// <summary>
        /// The centre-line function is handed in and called for each station that is tried.
        /// </summary>
        void GetAlignmentRealtimeStationAndOffset(AlignmentHorizontal alignmentPoco, PointPoco point, Func<AlignmentHorizontal, double, double[]> calcAlignmentStationCentralPillar, out double station, out double offset);

        #endregion Alignment
    }
}

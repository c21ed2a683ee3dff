using System.Collections.Generic;
using Services.Pcl.Roads;
namespace Services.Pcl.Poco
{
    /// <summary>
    /// A road design: horizontal alignment, vertical alignments, and cross-section templates for
    /// the left and right sides.
    /// </summary>
    public class RoadPoco : NamePoco
    {
        /// <summary>
        /// Public fields; the lists are not created here and may be null.
        /// </summary>
        public AlignmentHorizontal alignmentHorizontal;
        public List<AlignmentVertical> alignmentVerticals;

        public List<AlignmentCrossSection> alignmentCrossSectionLefts;
        public List<AlignmentCrossSection> alignmentCrossSectionRights;

        /// <summary>
        /// The Start Station of the RoadPoco, from AlignmentPageExt to ProjectOptions to the AlignmentStationingNode to the AlignmentHorizontal. 
        /// </summary>
        public double StartStation { get; set; }

        /// <summary>
        /// The End Station of the RoadPoco, from AlignmentPageExt to ProjectOptions to the AlignmentStationingNode to the AlignmentHorizontal. 
        /// </summary>
        public double EndStation { get; set; }

        /// <summary>
        /// The Interval of the RoadPoco, from SectionViews expected to be an even value. 
        /// </summary>
        public double Interval { get; set; }
    }
}

/*
 * Declares coordinate geometry on survey points. It covers forward computation of new points from
 * distances and angles, and the inverse distance, azimuth and slope between two points. It also
 * gives area and perimeter of point lists and positions along lines, arcs and transitions. No
 * state is shared between members, so each call takes all its geometry in and returns results or
 * fills out parameters.
 */
using System.Collections.Generic;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Trimble.Ems.Base.Interfaces;

namespace Services.Pcl.Interface
{
    public interface IAtomCogoService : IService
    {
        GeometryPointPoco CalcPoint(GeometryPointPoco startPt, double hDistance, double vDistance,
            double azimuth);

        /// <summary>
        /// Unlike the overload above, the direction comes from a reference point plus a turn angle
        /// rather than an absolute azimuth.
        /// </summary>
        GeometryPointPoco CalcPoint(GeometryPointPoco startPt, GeometryPointPoco refPt, double hDistance,
            double vDistance, double turnAngle);

        /// <summary>
        /// Success is reported as a bool and the two result points come back through out
        /// parameters, so callers check the return before using pt2 and pt3.
        /// </summary>
        bool CalcPoint(GeometryPointPoco pt0, double radius0,
            GeometryPointPoco pt1, double radius1,
            out GeometryPointPoco pt2, out GeometryPointPoco pt3);

        double CalcSlopDistance(GeometryPointPoco startPt, GeometryPointPoco refPt);

        /// <summary>
        /// Crossing in plan of the line through p1 and p2 with the line through p3 and p4; false
        /// for parallel lines. The crossing has Z 0.
        /// </summary>
        bool LinesIntersect(IHasXYZ p1, IHasXYZ p2, IHasXYZ p3, IHasXYZ p4, out IHasXYZ intersection);

        /// <summary>
        /// The point of the arc nearest to the point in plan: on the radius towards it, or the
        /// nearer end when that radius misses the arc. Angles run counterclockwise from east.
        /// </summary>
        PointPoco GetNearestPointOnArc(ArcPoco arc, PointPoco point);
        /// <summary>
        /// The three overloads give progressively fewer out values: first dropping slope distance
        /// and slope, then vertical distance.
        /// </summary>
        void CalcDistanceAndAzimuth(GeometryPointPoco startPt,
            GeometryPointPoco refPt, out double gridHorizontalDistance,
            out double gridVerticalDistance, out double gridAzimuth,
            out double slopDistance, out double slope);
        void CalcDistanceAndAzimuth(GeometryPointPoco startPt,
            GeometryPointPoco refPt, out double gridHorizontalDistance,
            out double gridVerticalDistance, out double gridAzimuth);

        void CalcDistanceAndAzimuth(GeometryPointPoco startPt,
            GeometryPointPoco refPt, out double gridHorizontalDistance,
            out double gridAzimuth);
        double CalcHorizontalDistanceByTwoPoints(GeometryPointPoco startPt, GeometryPointPoco refPt);

        double CalcAzimuthByTwoPoints(GeometryPointPoco startPt, GeometryPointPoco refPt);
        double Calc2DArea(List<GeometryPointPoco> ptList);
        double Calc2DPerimeter(List<GeometryPointPoco> ptList);
        /// <summary>
        /// Coordinates travel as a bare double array here rather than point objects, and the
        /// azimuth is typed as Degree.
        /// </summary>
        double[] CalcLineCustomizedOffset(double[] en, Degree azimuth, double offset);

        GeometryPointPoco CalcLineCoordinateByStation(LinePoco line, double station);

        GeometryPointPoco CalcArcCoordinateByStation(ArcPoco arc, double distance);

        double TransformCartesianAngleAndGeographicAngle(double angle);

        double CalcArcLength(ArcPoco arc);

        /// <summary>
        /// Takes every defining input of an arc at once, with three enum values alongside the
        /// points and radius.
        /// </summary>
        GeometryArcPoco CalcGeometryArcPoco(ArcType arcType, LineDirection direction,
            ArcCenterLiesAtChord arcCenterLiesAtChord, GeometryPointPoco startPoint, GeometryPointPoco endPoint,
            GeometryPointPoco centerPoint, GeometryPointPoco arcPoint, double radius);
        bool IsClockwise(GeometryPointPoco startPoint, GeometryPointPoco endPoint, GeometryPointPoco arcPoint);

        GeometryPointPoco CalcTransitionCoordinateByStation(TransitionPoco transition, double distance);

        double CalcTransitionTangentAzimuth(TransitionPoco transitionPoco, double length);
    }
}

// Stand-in of the vendor SDK: coordinate geometry (Trimble.Ems.Cogo.CogoManager) on plane east/north/elevation coordinates.
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Units;

namespace Trimble.Ems.Cogo
{
    public class SquareMeter
    {
        public SquareMeter(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    /// <summary>
    /// Plane and 3D survey computations. Points made by CreateXYZ hold X = east, Y = north, Z = elevation;
    /// azimuths are degrees clockwise from north; arc angles are degrees counter-clockwise from east.
    /// </summary>
    public static class CogoManager
    {
        private class XYZ : IHasXYZ
        {
            public XYZ(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            public double X { get; private set; }
            public double Y { get; private set; }
            public double Z { get; private set; }
        }

        private const double Epsilon = 1e-9;

        public static IHasXYZ CreateXYZ(double east, double north, double elevation)
        {
            return new XYZ(east, north, elevation);
        }

        private static double Normalize(double degrees)
        {
            double value = degrees % 360.0;
            return value < 0 ? value + 360.0 : value;
        }

        private static double AzimuthOf(IHasXYZ from, IHasXYZ to)
        {
            return Normalize(Math.Atan2(to.X - from.X, to.Y - from.Y) * 180.0 / Math.PI);
        }

        /// <summary>Cartesian angle (counter-clockwise from east) to azimuth (clockwise from north); the same formula turns it back.</summary>
        public static double TransformCartesianAngleAndGeographicAngle(double angle)
        {
            return Normalize(90.0 - angle);
        }

        public static double CalcHorizontalDistanceByTwoPoints(IHasXYZ start, IHasXYZ end)
        {
            return Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
        }

        /// <summary>Inverse between two points: horizontal distance, height difference, azimuth, slope distance and grade (rise over run).</summary>
        public static void CalcDistanceAndAzimuth(IHasXYZ start, IHasXYZ end, out Meter horizontalDistance, out Meter verticalDistance, out Degree azimuth, out Meter slopeDistance, out double slope)
        {
            double hd = CalcHorizontalDistanceByTwoPoints(start, end);
            double vd = double.IsNaN(start.Z) || double.IsNaN(end.Z) ? 0 : end.Z - start.Z;
            horizontalDistance = new Meter(hd);
            verticalDistance = new Meter(vd);
            azimuth = new Degree(AzimuthOf(start, end));
            slopeDistance = new Meter(Math.Sqrt(hd * hd + vd * vd));
            slope = hd < Epsilon ? double.NaN : vd / hd;
        }

        /// <summary>The same inverse, with the distance also in international feet.</summary>
        public static void CalcDistanceAndAzimuth(IHasXYZ start, IHasXYZ end, ref Meter distance, ref Foot distanceFoot, ref Degree azimuth, ref Foot deltaElevation, ref double slope)
        {
            Meter hd, vd, sd;
            Degree az;
            CalcDistanceAndAzimuth(start, end, out hd, out vd, out az, out sd, out slope);
            distance = hd;
            distanceFoot = new Foot(hd.Value.MeterToFeet());
            azimuth = az;
            deltaElevation = new Foot(vd.Value.MeterToFeet());
        }

        /// <summary>Point at an azimuth, horizontal distance and height difference from a start point.</summary>
        public static IHasXYZ CalcPoint(IHasXYZ start, Degree azimuth, Meter horizontalDistance, Meter verticalDistance)
        {
            double a = azimuth.Value * Math.PI / 180.0;
            return new XYZ(start.X + horizontalDistance.Value * Math.Sin(a), start.Y + horizontalDistance.Value * Math.Cos(a),
                (double.IsNaN(start.Z) ? 0 : start.Z) + (verticalDistance == null ? 0 : verticalDistance.Value));
        }

        /// <summary>Point at an angle turned clockwise at start from the direction to a reference point.</summary>
        public static IHasXYZ CalcPoint(IHasXYZ start, IHasXYZ reference, Degree turnedAngle, Meter horizontalDistance, Meter verticalDistance)
        {
            return CalcPoint(start, new Degree(Normalize(AzimuthOf(start, reference) + turnedAngle.Value)), horizontalDistance, verticalDistance);
        }

        /// <summary>Intersection of two circles (distance-distance); false when they do not meet.</summary>
        public static bool CalcPoint(IHasXYZ center0, Meter radius0, IHasXYZ center1, Meter radius1, out IHasXYZ point0, out IHasXYZ point1)
        {
            point0 = point1 = null;
            double dx = center1.X - center0.X, dy = center1.Y - center0.Y;
            double d = Math.Sqrt(dx * dx + dy * dy);
            double r0 = radius0.Value, r1 = radius1.Value;
            if (d < Epsilon || d > r0 + r1 + Epsilon || d < Math.Abs(r0 - r1) - Epsilon)
            {
                return false;
            }
            double a = (r0 * r0 - r1 * r1 + d * d) / (2 * d);
            double h = Math.Sqrt(Math.Max(0, r0 * r0 - a * a));
            double mx = center0.X + a * dx / d, my = center0.Y + a * dy / d;
            // point0 lies to the right of the line from center0 to center1, point1 to the left.
            point0 = new XYZ(mx + h * dy / d, my - h * dx / d, center0.Z);
            point1 = new XYZ(mx - h * dy / d, my + h * dx / d, center0.Z);
            return true;
        }

        /// <summary>Plan area of the polygon through the points (shoelace formula).</summary>
        public static SquareMeter Calc2DArea(List<IHasXYZ> points)
        {
            double sum = 0;
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                var q = points[(i + 1) % points.Count];
                sum += p.X * q.Y - q.X * p.Y;
            }
            return new SquareMeter(Math.Abs(sum) / 2.0);
        }

        /// <summary>Plan perimeter of the closed ring through the points.</summary>
        public static Meter Calc2DPerimeter(List<IHasXYZ> points)
        {
            double sum = 0;
            for (int i = 0; points.Count > 1 && i < points.Count; i++)
            {
                sum += CalcHorizontalDistanceByTwoPoints(points[i], points[(i + 1) % points.Count]);
            }
            return new Meter(sum);
        }

        /// <summary>True when travelling start → arcPoint → end turns clockwise.</summary>
        public static bool IsClockwise(IHasXYZ start, IHasXYZ end, IHasXYZ arcPoint)
        {
            double cross = (arcPoint.X - start.X) * (end.Y - arcPoint.Y) - (arcPoint.Y - start.Y) * (end.X - arcPoint.X);
            return cross < 0;
        }

        private static double CartesianAngle(IHasXYZ center, IHasXYZ point)
        {
            return Normalize(Math.Atan2(point.Y - center.Y, point.X - center.X) * 180.0 / Math.PI);
        }

        /// <summary>Arc angles (counter-clockwise sweep from start angle to end angle) for an arc travelled from start to end.</summary>
        private static void ArcAngles(bool clockwise, IHasXYZ center, IHasXYZ start, IHasXYZ end, out double startAngle, out double endAngle)
        {
            double a = CartesianAngle(center, start), b = CartesianAngle(center, end);
            startAngle = clockwise ? b : a;
            endAngle = clockwise ? a : b;
        }

        public static bool CalcArcByTwoPointsAndCenterPoint(bool clockwise, IHasXYZ start, IHasXYZ end, IHasXYZ center, out double startAngle, out double endAngle, ref double radius)
        {
            startAngle = endAngle = double.NaN;
            double r = CalcHorizontalDistanceByTwoPoints(center, start);
            if (r < Epsilon)
            {
                return false;
            }
            radius = r;
            ArcAngles(clockwise, center, start, end, out startAngle, out endAngle);
            return true;
        }

        public static bool CalcArcByTwoPointsAndRadius(bool clockwise, bool centerAtRight, IHasXYZ start, IHasXYZ end, double radius, out IHasXYZ center, out double startAngle, out double endAngle)
        {
            center = null;
            startAngle = endAngle = double.NaN;
            double chord = CalcHorizontalDistanceByTwoPoints(start, end);
            if (chord < Epsilon || radius <= 0 || chord > 2 * radius + Epsilon)
            {
                return false;
            }
            double ux = (end.X - start.X) / chord, uy = (end.Y - start.Y) / chord;
            double h = Math.Sqrt(Math.Max(0, radius * radius - chord * chord / 4));
            double mx = (start.X + end.X) / 2, my = (start.Y + end.Y) / 2;
            // The right-hand normal of the direction (ux, uy) is (uy, -ux).
            double side = centerAtRight ? 1 : -1;
            center = new XYZ(mx + side * h * uy, my - side * h * ux, start.Z);
            ArcAngles(clockwise, center, start, end, out startAngle, out endAngle);
            return true;
        }

        public static bool CalcArcByThreePoints(IHasXYZ start, IHasXYZ end, IHasXYZ arcPoint, out IHasXYZ center, out double startAngle, out double endAngle, out double radius, out bool radiusIsError)
        {
            center = null;
            startAngle = endAngle = radius = double.NaN;
            double ax = start.X, ay = start.Y, bx = arcPoint.X, by = arcPoint.Y, cx = end.X, cy = end.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            radiusIsError = Math.Abs(d) < Epsilon;
            if (radiusIsError)
            {
                return false;
            }
            double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            double ux = (a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d;
            double uy = (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d;
            center = new XYZ(ux, uy, start.Z);
            radius = CalcHorizontalDistanceByTwoPoints(center, start);
            ArcAngles(IsClockwise(start, end, arcPoint), center, start, end, out startAngle, out endAngle);
            return true;
        }

        private static double Curvature(double radius)
        {
            return radius == 0 || double.IsInfinity(radius) || double.IsNaN(radius) ? 0 : 1.0 / radius;
        }

        private static double Sign(Transition transition)
        {
            return transition.Direction == LineDirection.Left || transition.Direction == LineDirection.LeftCurve
                || transition.Direction == LineDirection.CounterClockwise ? -1 : 1;
        }

        /// <summary>Tangent direction change (radians) after length s along a clothoid whose curvature runs linearly between the radii.</summary>
        private static double ClothoidTurn(Transition transition, double s)
        {
            double k0 = Curvature(transition.StartRadius), k1 = Curvature(transition.EndRadius);
            double length = transition.Length <= 0 ? 1 : transition.Length;
            return Sign(transition) * (k0 * s + (k1 - k0) * s * s / (2 * length));
        }

        /// <summary>Point on a clothoid at a length from its start; X is north, Y is east.</summary>
        public static Coordinate CalcClothoidCoordinate(Transition transition, double length)
        {
            double a0 = transition.Azimuth * Math.PI / 180.0;
            const int steps = 200;
            double h = length / steps, north = 0, east = 0;
            for (int i = 0; i <= steps; i++)
            {
                double weight = i == 0 || i == steps ? 1 : (i % 2 == 1 ? 4 : 2);
                double theta = a0 + ClothoidTurn(transition, i * h);
                north += weight * Math.Cos(theta);
                east += weight * Math.Sin(theta);
            }
            north *= h / 3;
            east *= h / 3;
            return new Coordinate(transition.StartPoint.X + north, transition.StartPoint.Y + east, transition.StartPoint.CoordinateType);
        }

        /// <summary>Tangent azimuth (degrees) on a clothoid at a length from its start.</summary>
        public static double CalcClothoidAzimuth(Transition transition, double length)
        {
            return Normalize(transition.Azimuth + ClothoidTurn(transition, length) * 180.0 / Math.PI);
        }

        /// <summary>Offset from the start tangent of a cubic parabola at distance x along it.</summary>
        private static void CubicParabola(Transition transition, double x, out double offset, out double slope)
        {
            double k0 = Curvature(transition.StartRadius), k1 = Curvature(transition.EndRadius);
            double length = transition.Length <= 0 ? 1 : transition.Length;
            offset = Sign(transition) * (k0 * x * x / 2 + (k1 - k0) * x * x * x / (6 * length));
            slope = Sign(transition) * (k0 * x + (k1 - k0) * x * x / (2 * length));
        }

        /// <summary>Point on a cubic parabola at a length from its start; X is north, Y is east.</summary>
        public static Coordinate CalcCubicParabolaCoordinate(Transition transition, double length)
        {
            double offset, slope;
            CubicParabola(transition, length, out offset, out slope);
            double a0 = transition.Azimuth * Math.PI / 180.0;
            // Along the tangent (sin a, cos a) in east/north, right-hand normal (cos a, -sin a).
            double east = length * Math.Sin(a0) + offset * Math.Cos(a0);
            double north = length * Math.Cos(a0) - offset * Math.Sin(a0);
            return new Coordinate(transition.StartPoint.X + north, transition.StartPoint.Y + east, transition.StartPoint.CoordinateType);
        }

        public static double CalcCubicParabolaAzimuth(Transition transition, double length)
        {
            double offset, slope;
            CubicParabola(transition, length, out offset, out slope);
            return Normalize(transition.Azimuth + Math.Atan(slope) * 180.0 / Math.PI);
        }

        public static Coordinate CalcTransitionCoordinateByLength(Transition transition, double length)
        {
            return transition.TransitionType == TransitionType.CubicParabola
                ? CalcCubicParabolaCoordinate(transition, length)
                : CalcClothoidCoordinate(transition, length);
        }
    }
}

/*
 * Runs coordinate geometry on the service's point, line, arc and transition objects by passing
 * them to the Trimble COGO library: point from bearing, circle intersection, inverse distance and
 * azimuth, area, perimeter, coordinates at a station and arc construction. Most methods build
 * IHasXYZ values with CogoManager.CreateXYZ, mapping East to X, North to Y and Elevation to Z.
 * They then call one CogoManager routine and copy X and Y back as East and North. The station
 * methods reuse the class's own inverse and turn-angle calls, and the nearest-point-on-arc code
 * shares a degree normalizer with its point helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Composition;

using Trimble.Ems.Lsi;
using Trimble.Ems.Cogo;
using Trimble.Ems.Units;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Cross.Mathematic;

using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;

namespace Services.Pcl.Services
{
    /// <summary>
    /// 执行坐标计算的服务类
    /// </summary>
    [Export(typeof(IAtomCogoService))]
    [Shared]
    public class CogoService : ServiceBase, IAtomCogoService
    {
        /// <summary>
        /// 使用起始点坐标，根据方向和距离，计算出目标点的坐标
        /// </summary>
        /// <param name="startPt">已知点的坐标</param>
        /// <param name="hDistance">已知点与目标点之间的水平距离</param>
        /// <param name="vDistance">已知点与目标点之间的垂直距离</param>
        /// <param name="azimuth">已知点与目标点之间的方位角</param>
        /// <returns>目标点的坐标</returns>
        public GeometryPointPoco CalcPoint(GeometryPointPoco startPt, double hDistance, double vDistance, double azimuth)
        {
            // The azimuth goes in as degrees and both distances as meters; the returned X, Y and Z
            // are copied back below as East, North and Elevation.
            IHasXYZ target = CogoManager.CalcPoint(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                new Degree(azimuth),
                new Meter(hDistance),
                new Meter(vDistance));

            // The result is always marked Grid, whatever coordinate type startPt carried.
            GeometryPointPoco targetPoint = new GeometryPointPoco
            {
                East = target.X,
                North = target.Y,
                Elevation = target.Z,
                CoordinateType = CoordinateType.Grid
            };
            return targetPoint;
        }

        /// <summary>
        /// 以给定的水平角和距离和起始点，计算目标点坐标
        /// </summary>
        /// <param name="startPt">起始点坐标</param>
        /// <param name="refPt">参考点坐标</param>
        /// <param name="hDistance">水平距离</param>
        /// <param name="vDistance">垂直距离</param>
        /// <param name="turnAngle">拐角</param>
        /// <returns>目标点的坐标</returns>
        public GeometryPointPoco CalcPoint(GeometryPointPoco startPt, GeometryPointPoco refPt, double hDistance, double vDistance, double turnAngle)
        {
            // Here the direction is a turn angle relative to refPt rather than an azimuth;
            // CalcArcCoordinateByStation uses this form, passing an arc center as startPt and the
            // arc start as refPt.
            IHasXYZ target = CogoManager.CalcPoint(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                new Degree(turnAngle),
                new Meter(hDistance),
                new Meter(vDistance));

            GeometryPointPoco targetPoint = new GeometryPointPoco
            {
                East = target.X,
                North = target.Y,
                Elevation = target.Z,
                CoordinateType = CoordinateType.Grid
            };
            return targetPoint;
        }

        /// <summary>
        /// 已知两点坐标和以该两点分别为圆心的圆半径 求两圆相交点坐标
        /// </summary>
        /// <param name="pt0">圆心1坐标</param>
        /// <param name="radius0">圆半径1</param>
        /// <param name="pt1">圆心2坐标</param>
        /// <param name="radius1">圆半径2</param>
        /// <param name="pt2">结果1（空表示没有相交）</param>
        /// <param name="pt3">结果2（可以为空，如果两个圆只有一个交点）</param>
        /// <returns>有交点否 如果和相离则返回false 无交点</returns>
        public bool CalcPoint(GeometryPointPoco pt0, double radius0, GeometryPointPoco pt1, double radius1, out GeometryPointPoco pt2, out GeometryPointPoco pt3)
        {
            // location1 and location2 receive the library's two solutions; the equality test below
            // treats identical coordinates as a single touching point.
            IHasXYZ location1, location2;
            if (CogoManager.CalcPoint(CogoManager.CreateXYZ(pt0.East, pt0.North, pt0.Elevation), new Meter(radius0), CogoManager.CreateXYZ(pt1.East, pt1.North, pt1.Elevation), new Meter(radius1), out location1, out location2))
            {
                // Only East and North are copied into the results; Elevation and CoordinateType
                // keep whatever a new GeometryPointPoco sets.
                pt2 = new GeometryPointPoco();
                pt2.East = location1.X;
                pt2.North = location1.Y;
                // Exact floating-point equality decides the single-point case: pt3 is created only
                // when the two solutions differ in X or Y, otherwise it is null while the method
                // still returns true, so callers must test pt3 for null even on success.
                if (!location1.X.Equals(location2.X) || !location1.Y.Equals(location2.Y))
                {
                    pt3 = new GeometryPointPoco();
                    pt3.East = location2.X;
                    pt3.North = location2.Y;
                }
                else
                {
                    pt3 = null;
                }

                return true;
            }
            else
            {
                // Both outs must be assigned on every path, so the no-intersection branch nulls
                // them alongside the false result.
                pt2 = null;
                pt3 = null;
                return false;
            }
        }

        /// <summary>
        /// 计算两点之间的斜距 待施测点3D坐标与起点（3D）
        /// </summary>
        /// <param name="startPt">起始点的坐标</param>
        /// <param name="refPt">参考点的坐标</param>
        /// <returns>斜距</returns>
        public double CalcSlopDistance(GeometryPointPoco startPt, GeometryPointPoco refPt)
        {
            Meter horizontalDistance, verticalDistance;
            Degree azimuth;
            Meter slopDistance;
            double slope;
            // The library's inverse call yields horizontal distance, vertical distance, azimuth,
            // slope distance and slope in one go; this method keeps only the slope distance, and
            // the overloads below make the same call and differ only in which outputs they pass
            // on.
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                out horizontalDistance, out verticalDistance, out azimuth, out slopDistance, out slope);
            return slopDistance.Value;
        }

        /// <summary>
        /// 计算两点直接的平距,方位角，高差和斜距和坡度 已知两点坐标 求平距 方位角 坡度 斜距 高差
        /// </summary>
        /// <param name="startPt">起始点的坐标</param>
        /// <param name="refPt">参考点的坐标</param>
        /// <param name="gridHorizontalDistance">已知两点水平距离</param>
        /// <param name="gridVerticalDistance">已知两点垂直距离</param>
        /// <param name="gridAzimuth">已知两点方位角</param>
        /// <param name="slopDistance">已知两点斜距</param>
        /// <param name="slope">已知两点坡度</param> 
        public void CalcDistanceAndAzimuth(GeometryPointPoco startPt, GeometryPointPoco refPt,
            out double gridHorizontalDistance, out double gridVerticalDistance, out double gridAzimuth, out double slopDistance, out double slope)
        {
            Meter horizontalDistance, verticalDistance;
            Degree azimuth;
            Meter tmpslopDistance;
            // slope is forwarded straight from the library as a plain double, while the unit-typed
            // distances and azimuth are unwrapped through Value below.
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                out horizontalDistance, out verticalDistance, out azimuth, out tmpslopDistance, out slope);
            gridHorizontalDistance = horizontalDistance.Value;
            gridVerticalDistance = verticalDistance.Value;
            gridAzimuth = azimuth.Value;
            slopDistance = tmpslopDistance.Value;
        }

        /// <summary>
        /// 计算两点直接的平距,方位角和高差 已知两点坐标 求平距 方位角 高差
        /// </summary>
        /// <param name="startPt">起始点的坐标</param>
        /// <param name="refPt">参考点的坐标</param>
        /// <param name="gridHorizontalDistance">已知两点水平距离</param>
        /// <param name="gridVerticalDistance">已知两点垂直距离</param>
        /// <param name="gridAzimuth">已知两点方位角</param>
        public void CalcDistanceAndAzimuth(GeometryPointPoco startPt, GeometryPointPoco refPt,
         out double gridHorizontalDistance, out double gridVerticalDistance, out double gridAzimuth)
        {
            Meter horizontalDistance, verticalDistance;
            Degree azimuth;
            Meter slopDistance;
            double slope;
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                out horizontalDistance, out verticalDistance, out azimuth, out slopDistance, out slope);
            gridHorizontalDistance = horizontalDistance.Value;
            gridVerticalDistance = verticalDistance.Value;
            gridAzimuth = azimuth.Value;

        }

        /// <summary>
        /// 计算两点直接的平距,方位角 已知两点坐标 求平距 方位角
        /// </summary>
        /// <param name="startPt">起始点的坐标</param>
        /// <param name="refPt">参考点的坐标</param>
        /// <param name="gridHorizontalDistance">已知两点水平距离</param>
        /// <param name="gridAzimuth">已知两点方位角</param>
        public void CalcDistanceAndAzimuth(GeometryPointPoco startPt, GeometryPointPoco refPt,
            out double gridHorizontalDistance, out double gridAzimuth)
        {
            Meter horizontalDistance, verticalDistance;
            Degree azimuth;
            Meter slopDistance;
            double slope;
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                out horizontalDistance, out verticalDistance, out azimuth, out slopDistance, out slope);
            gridHorizontalDistance = horizontalDistance.Value;
            gridAzimuth = azimuth.Value;

        }

        /// <summary>
        /// 计算x轴平距已知两点坐标
        /// </summary>
        /// <param name="startPt">起始点的坐标</param>
        /// <param name="refPt">参考点的坐标</param> 
        /// <returns>平距</returns>
        public double CalcHorizontalDistanceByTwoPoints(GeometryPointPoco startPt, GeometryPointPoco refPt)
        {
            Meter horizontalDistance, verticalDistance;
            Degree azimuth;
            Meter slopDistance;
            double slope;
            // Returns the horizontal plan distance from the same inverse call, the value the
            // CalcDistanceAndAzimuth overloads report as gridHorizontalDistance.
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                out horizontalDistance, out verticalDistance, out azimuth, out slopDistance, out slope);

            return horizontalDistance.Value;
        }

        /// <summary>
        /// 计算方位角由两点坐标
        /// </summary>
        /// <param name="startPt">起始点的坐标</param>
        /// <param name="refPt">参考点的坐标</param> 
        /// <returns>方位角</returns>
        public double CalcAzimuthByTwoPoints(GeometryPointPoco startPt, GeometryPointPoco refPt)
        {
            Meter horizontalDistance, verticalDistance;
            Degree azimuth;
            Meter slopDistance;
            double slope;
            // The azimuth is returned in degrees as the library computes it;
            // CalcLineCoordinateByStation applies it with sine to east and cosine to north, that
            // is, measured clockwise from north.
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(startPt.East, startPt.North, startPt.Elevation),
                CogoManager.CreateXYZ(refPt.East, refPt.North, refPt.Elevation),
                out horizontalDistance, out verticalDistance, out azimuth, out slopDistance, out slope);

            return azimuth.Value;
        }

        /// <summary>
        /// 二维的多边形面积(顺时针逆时针闭合开口都可以计算)
        /// </summary>
        /// <param name="ptList">点集合(顺时针)</param>
        /// <returns>面积</returns>
        public Double Calc2DArea(List<GeometryPointPoco> ptList)
        {
            // Each point keeps its elevation, list order passes through unchanged, and the
            // unit-typed result is unwrapped to a plain double; a null list throws from Select
            // before the library is reached.
            return CogoManager.Calc2DArea(ptList.Select(x => CogoManager.CreateXYZ(x.East, x.North, x.Elevation)).ToList()).Value;
        }

        /// <summary>
        /// 二维的多边形周长(顺时针逆时针闭合开口都可以计算)
        /// </summary>
        /// <param name="ptList">点集合(顺时针)</param>
        /// <returns>周长</returns>
        public Double Calc2DPerimeter(List<GeometryPointPoco> ptList)
        {
            // Same conversion as Calc2DArea, only calling the perimeter routine.
            return CogoManager.Calc2DPerimeter(ptList.Select(x => CogoManager.CreateXYZ(x.East, x.North, x.Elevation)).ToList()).Value;
        }

        /// <summary>
        /// 根据桩号计算线坐标
        /// </summary>
        /// <param name="line">线</param>
        /// <param name="distance">桩号</param>
        /// <returns>坐标点</returns>
        public GeometryPointPoco CalcLineCoordinateByStation(LinePoco line, double distance)
        {
            // Returns null instead of throwing when the line is missing.
            if (line == null)
            {
                return null;
            }
            if (line.StartPosition == null || line.EndPosition == null)
            {
                return null;
            }
            // Worked case: azimuth 90 and distance 10 from E 100, N 200 give sine 1 and cosine 0
            // up to rounding, so the result is E 110, N 200. The point lies on the infinite line
            // through the two ends, so a station past the end point or below zero extrapolates,
            // and Elevation is not set.
            var azi = CalcAzimuthByTwoPoints(line.StartPosition, line.EndPosition);
            var pEast = line.StartPosition.East + distance * Math.Sin(Degree.ToRadian(azi));
            var pNorth = line.StartPosition.North + distance * Math.Cos(Degree.ToRadian(azi));
            return new GeometryPointPoco { East = pEast, North = pNorth, CoordinateType = CoordinateType.Grid };
        }

        /// <summary>
        /// 根据桩号计算圆弧坐标
        /// </summary>
        /// <param name="arc">圆弧</param>
        /// <param name="distance">桩号</param>
        /// <returns>坐标点</returns>
        public GeometryPointPoco CalcArcCoordinateByStation(ArcPoco arc, double distance)
        {
            // Returns null instead of throwing when the arc or either end point is missing.
            if (arc == null)
            {
                return null;
            }
            if (arc.StartPoint == null || arc.EndPoint == null)
            {
                return null;
            }
            // The station length becomes a central angle: distance over radius is the angle in
            // radians, converted to degrees, so radius 100 and station 50 give 0.5 rad, about
            // 28.65°. A zero radius makes this double division produce infinity or NaN rather than
            // throw.
            var turnAngle = Radian.ToDegree(distance / arc.Radius);
            // The turn-angle CalcPoint is run from the arc center with the start point as
            // reference, at a horizontal distance equal to the radius and no height change, so the
            // result lies on the circle. Clockwise arcs use the positive angle; every other
            // direction uses the negative one.
            var targetPt = CalcPoint(arc.Center, (GeometryPointPoco)arc.StartPoint, arc.Radius, 0,
                arc.Direction == LineDirection.Clockwise ? turnAngle : -turnAngle);
            return targetPt;
        }

        /// <summary>
        /// 根据桩号计算缓和曲线坐标
        /// </summary>
        /// <param name="transitionPoco">缓和曲线</param>
        /// <param name="distance">桩号</param>
        /// <returns>坐标点</returns>
        public GeometryPointPoco CalcTransitionCoordinateByStation(TransitionPoco transitionPoco, double distance)
        {
            // Returns null instead of throwing when the transition or its start point is missing.
            if (transitionPoco == null)
            {
                return null;
            }
            if (transitionPoco.StartPoint == null)
            {
                return null;
            }
            // result stays this freshly constructed Coordinate and is returned as such when the
            // transition is neither a clothoid nor a cubic parabola.
            Coordinate result = new Coordinate();
            var transition = transitionPoco.TransitionPocoToTransition(true, null);
            // The type is read from the converted transition here, whereas
            // CalcTransitionTangentAzimuth reads it from the Poco.
            if (transition.TransitionType == TransitionType.Clothoid)
            {
                result = CogoManager.CalcClothoidCoordinate(transition, distance);
            }
            else if (transition.TransitionType == TransitionType.CubicParabola)
            {
                result = CogoManager.CalcCubicParabolaCoordinate(transition, distance);
            }
            // Coordinate's X is copied to North and Y to East, the reverse of the IHasXYZ mapping
            // used elsewhere in this class. The coordinate type comes from the library result
            // rather than being forced to Grid.
            return new GeometryPointPoco
            {
                East = result.Y,
                North = result.X,
                CoordinateType = result.CoordinateType,
            };
        }

        /// <summary>
        /// 线的偏移点(线是起点到终点确定的方向)
        /// </summary>
        /// <param name="en">起始坐标</param>
        /// <param name="azimuth">方向</param>
        /// <param name="offset">偏移</param>
        /// <returns>偏移后的坐标</returns>
        public double[] CalcLineCustomizedOffset(double[] en, Degree azimuth, double offset)
        {
            // A new two-element array is always returned, so en is never modified; element 0 gets
            // the sine term and element 1 the cosine term, matching east and north for an azimuth
            // clockwise from north.
            var result = new double[2];

            if (offset != 0)
            {
                // Adding 90° turns the direction of travel to its right-hand perpendicular, so a
                // positive offset moves right and a negative one left. Example: azimuth 0 and
                // offset 5 give 90°, sine 1 and cosine 0, so the point moves 5 east.
                Degree anglePlus = 90 + azimuth;
                result[0] = en[0] + offset * anglePlus.Sin();
                result[1] = en[1] + offset * anglePlus.Cos();
            }
            else
            {
                // With zero offset the input coordinates are copied unchanged.
                result[0] = en[0];
                result[1] = en[1];
            }

            return result;
        }

        /// <summary>
        /// 笛卡尔坐标和地理坐标圆太阳北之间的转换
        /// </summary>
        /// <param name="angle">角度</param>
        /// <returns>地理坐标系圆太阳北的角度</returns>
        public double TransformCartesianAngleAndGeographicAngle(double angle)
        {
          // Delegates directly to the library with no conversion of its own.
          return  CogoManager.TransformCartesianAngleAndGeographicAngle(angle);
        }

        /// <summary>
        /// 计算圆弧的长度
        /// </summary>
        /// <param name="arc">圆弧</param>
        /// <returns>长度</returns>
        public double CalcArcLength(ArcPoco arc)
        {
            // The end-minus-start sweep in degrees is reduced with MathTool.ModPositive against
            // 360, converted to radians and multiplied by the radius. If that remainder is
            // non-negative, start 350 and end 10 give 20°, about 0.349 rad times the radius.
            return Degree.ToRadian(MathTool.ModPositive(arc.EndAngle - arc.StartAngle, 360)) * arc.Radius;
        }

        /// <summary>
        /// 计算几何圆弧
        /// </summary>
        /// <param name="arcType">圆弧计算的方式</param>
        /// <param name="direction">圆弧的线方向</param>
        /// <param name="arcCenterLiesAtChord">圆弧第三个点放置位置</param>
        /// <param name="startPoint">圆弧的起始点</param>
        /// <param name="endPoint">圆弧的终点</param>
        /// <param name="centerPoint">圆弧的中心点</param>
        /// <param name="arcPoint">圆弧的第三个点</param>
        /// <param name="radius">圆弧的半径</param>
        /// <returns>几何圆弧</returns>
        public GeometryArcPoco CalcGeometryArcPoco(ArcType arcType, LineDirection direction, ArcCenterLiesAtChord arcCenterLiesAtChord, GeometryPointPoco startPoint, GeometryPointPoco endPoint, GeometryPointPoco centerPoint, GeometryPointPoco arcPoint, double radius)
        {
            // Angles start as NaN and startCoordinate as null; each construction mode overwrites
            // what it computes, and a library call returning false ends the method with null.
            double startAngle = double.NaN;
            double endAngle = double.NaN;
            IHasXYZ startCoordinate = null;
            bool radiusIsError;
            var arc = new GeometryArcPoco();
            if (arcType == ArcType.CenterPoint)
            {
                // In center-point mode radius is passed by reference, so the library may replace
                // the caller's value. startCoordinate is not filled here, so the center must come
                // from centerPoint.
                if (!CogoManager.CalcArcByTwoPointsAndCenterPoint(
                    direction == LineDirection.Clockwise,
                    CogoManager.CreateXYZ(startPoint.East, startPoint.North, startPoint.Elevation),
                    CogoManager.CreateXYZ(endPoint.East, endPoint.North, endPoint.Elevation),
                    CogoManager.CreateXYZ(centerPoint.East, centerPoint.North, centerPoint.Elevation),
                    out startAngle, out endAngle, ref radius))
                {
                    return null;
                }
            }
            else if (arcType == ArcType.TwoPointsAndRadius)
            {
                // The right-of-chord flag selects which of the two possible centers is used. The
                // library returns the computed center through startCoordinate, which the
                // null-center branch below copies into the arc.
                if (!CogoManager.CalcArcByTwoPointsAndRadius(
                    direction == LineDirection.Clockwise,
                    arcCenterLiesAtChord == ArcCenterLiesAtChord.Right,
                    CogoManager.CreateXYZ(startPoint.East, startPoint.North, startPoint.Elevation),
                    CogoManager.CreateXYZ(endPoint.East, endPoint.North, endPoint.Elevation),
                    radius, out startCoordinate, out startAngle, out endAngle))
                {
                    return null;
                }
            }
            else if (arcType == ArcType.ThreePoints)
            {
                // Three-point mode also computes the radius, overwriting the radius argument, and
                // the radiusIsError flag it reports is discarded.
                if (!CogoManager.CalcArcByThreePoints(
                    CogoManager.CreateXYZ(startPoint.East, startPoint.North, startPoint.Elevation),
                    CogoManager.CreateXYZ(endPoint.East, endPoint.North, endPoint.Elevation),
                    CogoManager.CreateXYZ(arcPoint.East, arcPoint.North, arcPoint.Elevation),
                    out startCoordinate, out startAngle, out endAngle,
                    out radius, out radiusIsError))
                {
                    return null;
                }
            }

            // A computed center is used only when the caller passed no centerPoint; a supplied one
            // is kept in every mode. startCoordinate's X, Y and Z map back to East, North and
            // Elevation.
            if (centerPoint == null)
            {
                centerPoint = new GeometryPointPoco();
                centerPoint.North = startCoordinate.Y;
                centerPoint.East = startCoordinate.X;
                centerPoint.Elevation = startCoordinate.Z;
                centerPoint.CoordinateType = CoordinateType.Grid;
            }

            arc.StartAngle = startAngle;
            arc.EndAngle = endAngle;
            arc.Radius = radius;
            // Center is the caller's own object when one was passed, so the Grid assignment below
            // also changes that object.
            arc.Center = centerPoint;
            arc.Center.CoordinateType = CoordinateType.Grid;

            return arc;
        }

        /// <summary>
        /// 圆弧曲向性
        /// </summary>
        /// <param name="startPoint">起始点坐标</param>
        /// <param name="endPoint">终点坐标</param>
        /// <param name="arcPoint">圆弧的第三点坐标</param>
        /// <returns>是否是顺时针</returns>
        public bool IsClockwise(GeometryPointPoco startPoint, GeometryPointPoco endPoint, GeometryPointPoco arcPoint)
        {
            return CogoManager.IsClockwise(
              CogoManager.CreateXYZ(startPoint.East, startPoint.North, startPoint.Elevation),
              CogoManager.CreateXYZ(endPoint.East, endPoint.North, endPoint.Elevation),
              CogoManager.CreateXYZ(arcPoint.East, arcPoint.North, arcPoint.Elevation));
        }

        /// <summary>
        /// Returns the tangent azimuth of a transition curve at the given length by dispatching on
        /// the curve type to the clothoid or cubic parabola routine. The type is read from
        /// transitionPoco itself, and any other type yields 0.
        /// </summary>
        public double CalcTransitionTangentAzimuth(TransitionPoco transitionPoco, double length)
        {
            var transition = transitionPoco.TransitionPocoToTransition(true, null);
            if (transitionPoco.TransitionType == TransitionType.Clothoid)
            {
                return CogoManager.CalcClothoidAzimuth(transition, length);
            }
            else if (transitionPoco.TransitionType == TransitionType.CubicParabola)
            {
                return CogoManager.CalcCubicParabolaAzimuth(transition, length);

            }
            return 0;
        }

        /// <summary>
        /// Intersects the infinite lines through p1–p2 and p3–p4 in plan, using the 2D cross
        /// product of their direction vectors as the denominator; below 1e-12 in magnitude the
        /// lines count as parallel and false is returned with intersection null. t is the unclamped
        /// parameter along p1–p2, so the point may lie outside either segment, and its Z is always
        /// 0. Example: p1 (0,0), p2 (2,0), p3 (1,-1), p4 (1,1) give denominator 4, t 0.5 and point
        /// (1,0).
        /// </summary>
        public bool LinesIntersect(IHasXYZ p1, IHasXYZ p2, IHasXYZ p3, IHasXYZ p4, out IHasXYZ intersection)
        {
            intersection = null;
            double d1x = p2.X - p1.X, d1y = p2.Y - p1.Y;
            double d2x = p4.X - p3.X, d2y = p4.Y - p3.Y;
            double denominator = d1x * d2y - d1y * d2x;
            if (Math.Abs(denominator) < 1e-12)
            {
                return false;
            }
            double t = ((p3.X - p1.X) * d2y - (p3.Y - p1.Y) * d2x) / denominator;
            intersection = CogoManager.CreateXYZ(p1.X + t * d1x, p1.Y + t * d1y, 0);
            return true;
        }

        /// <summary>
        /// Projects a point onto the arc's circle along the ray from the center, or picks the
        /// nearer end when that ray falls outside the sweep; null comes back when the arc, its
        /// center or the point is missing. Angles are measured counterclockwise from east, as in
        /// PointOnArc, and the sweep runs from StartAngle toward EndAngle in that sense.
        /// </summary>
        public PointPoco GetNearestPointOnArc(ArcPoco arc, PointPoco point)
        {
            if (arc == null || arc.Center == null || point == null)
            {
                return null;
            }
            double dEast = point.East - arc.Center.East;
            double dNorth = point.North - arc.Center.North;
            // Atan2 gives -180 to 180 degrees, and a point exactly at the center gives 0, the east
            // direction. The raw angle is fine for PointOnArc because sine and cosine repeat every
            // 360°.
            double angle = Math.Atan2(dNorth, dEast) * 180 / Math.PI;
            double sweep = Normalize(arc.EndAngle - arc.StartAngle);
            // A zero sweep, for example equal start and end angles, is treated as a full circle,
            // so any direction projects onto it. Otherwise the offset from StartAngle must not
            // exceed the sweep: start 350 and end 20 give a sweep of 30, and an angle of 5 gives
            // an offset of 15, which is inside.
            if (sweep == 0 || Normalize(angle - arc.StartAngle) <= sweep)
            {
                return PointOnArc(arc, angle);
            }
            // Off the arc: the nearer of its two ends.
            var start = PointOnArc(arc, arc.StartAngle);
            var end = PointOnArc(arc, arc.EndAngle);
            // Squared distances are enough for the comparison; a tie goes to the start point.
            double toStart = Math.Pow(start.North - point.North, 2) + Math.Pow(start.East - point.East, 2);
            double toEnd = Math.Pow(end.North - point.North, 2) + Math.Pow(end.East - point.East, 2);
            return toStart <= toEnd ? start : end;
        }

        /// <summary>
        /// C# % keeps the sign of the dividend, so -30 % 360 is -30, and adding 360 turns it into
        /// 330.
        /// </summary>
        private static double Normalize(double degree)
        {
            degree %= 360;
            return degree < 0 ? degree + 360 : degree;
        }

        /// <summary>
        /// Turns a degree angle, counterclockwise from east, into the point at Radius from the
        /// center: cosine feeds East, sine feeds North, and Elevation is fixed at 0.
        /// </summary>
        private static PointPoco PointOnArc(ArcPoco arc, double degree)
        {
            return new PointPoco
            {
                North = arc.Center.North + arc.Radius * Math.Sin(degree * Math.PI / 180),
                East = arc.Center.East + arc.Radius * Math.Cos(degree * Math.PI / 180),
                Elevation = 0
            };
        }
    }
}

/*
 * Provides stakeout guidance and road geometry measurements for a single shared service instance.
 * Each StakeoutAsync call adds an entry to a lock-guarded list. Every PositionChanged event from
 * the position manager steps each entry's calculator with the new east, north and elevation and
 * reports its progress. Cancelling a call's token removes its entry and completes its task. The
 * other public methods are stateless: they compute stations and signed offsets against lines,
 * arcs, transitions and horizontal alignments. The last group reads and writes the guide type
 * through the configuration manager, creating a default entry the first time.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Composition;
using Trimble.Ems.Cross.Mathematic;
using Services.Pcl.Interface;
using System.Collections.Generic;
using Trimble.Ems.Lsi;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross.Types;
using Trimble.Ems.Base;
using Trimble.Ems.Definition;
using Trimble.Ems.Cogo;
using Trimble.Ems.Geometries;
using Trimble.Ems.Definition.Position;
using Trimble.Ems.Units;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Services.Pcl.Roads;

namespace Services.Pcl.Services
{
    [Export(typeof(IStakeoutService)), Shared]
    public class StakeoutService : ServiceBase, IStakeoutService
    {
        private readonly IPositionManager positionManager;
        private IConfigureManager configManager;
        /// <summary>
        /// Shared by the position event handler, StakeoutAsync and Finish, so every access goes
        /// through sync_obj.
        /// </summary>
        private List<StakeouterEx> stakeouters;
        /// <summary>
        /// Bundles one active stakeout: the calculator fed by positions, the caller's progress
        /// sink, and the completion source whose task StakeoutAsync returned.
        /// </summary>
        private class StakeouterEx
        {
            public IStakeoutCalculator Outer { get; set; }
            public IProgress<IStakeoutProgressInfo> Progresser { get; set; }
            public TaskCompletionSource<double[]> Tcs { get; set; }
            /// <summary>
            /// Called outside the lock on each position update. The calculator object itself is
            /// passed to Report as the progress info, so the receiver sees its state as of this
            /// step.
            /// </summary>
            public void Step(double e, double n, double h)
            {
                var arrive = Outer.Step(e, n, h);
                if (Progresser != null)
                {
                    Progresser.Report(Outer);
                }
            }
        }
        /// <summary>
        /// The only lock in the class. It is held just long enough to add, remove or copy the list,
        /// never while calculators run.
        /// </summary>
        private Object sync_obj = new Object();
        [ImportingConstructor]
        public StakeoutService(IPositionManager positionManager, IConfigureManager configManager)
        {
            this.positionManager = positionManager;
            this.configManager = configManager;

            stakeouters = new List<StakeouterEx>();

            // Subscribing here ties the service's lifetime to the position manager until
            // ReleaseManagedResources unsubscribes.
            positionManager.PositionChanged += positionManager_PositionChanged;
        }

        protected override void ReleaseManagedResources()
        {
            try
            {
                if (positionManager != null)
                {
                    positionManager.PositionChanged -= positionManager_PositionChanged;
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void positionManager_PositionChanged(object sender, Trimble.Ems.Cross.Types.EventArgs<IGnssPositionReading> e)
        {
            // Iterates backwards so that a stakeout removed during the pass does not shift the
            // entries still to visit. A copy of the list is taken under the lock that Add and
            // Remove take.
            StakeouterEx[] snapshot;
            lock (sync_obj)
            {
                // The copy lets the loop call Step without holding the lock. A stakeout removed
                // meanwhile may still get this one last step.
                snapshot = stakeouters.ToArray();
            }
            for (int i = snapshot.Length - 1; i > -1; i--)
            {
                snapshot[i].Step(e.Value.East, e.Value.North, e.Value.Elevation);
            }
        }

        /// <summary>
        /// destination needs at least three elements (east, north, elevation). The offset is added
        /// to each one to form the target, so a destination of (1000, 2000, 50) with east offset
        /// 1.5 targets (1001.5, 2000, 50).
        /// </summary>
        public Task<double[]> StakeoutAsync(double[] destination, SinglePointOffset singlePointOffset, double hTolerance, CancellationToken ct, IProgress<IStakeoutProgressInfo> progress)
        {
            var des = destination;
            var tcs = new TaskCompletionSource<double[]>();
            var outer = new StakeouterEx
            {
                Outer = new StakeoutCalculator(des[0] + singlePointOffset.eastOffset, des[1] + singlePointOffset.northOffset, des[2] + singlePointOffset.elevationOffset, hTolerance),
                Progresser = progress,
                Tcs = tcs
            };

            // Added before the token is registered, so an already cancelled token still finds the
            // entry to remove.
            AddNewStakeout(outer);

            // This callback is the only path here that completes the task. If ct is already
            // cancelled, Register runs Finish at once and the returned task is already complete.
            ct.Register(x => Finish((StakeouterEx)x), outer);
            return tcs.Task;
        }
        #region Threading Control Methods

        private void AddNewStakeout(StakeouterEx stakeout)
        {
            lock (sync_obj)
            {
                stakeouters.Add(stakeout);
            }
        }
        private void RemoveStakeout(StakeouterEx stakeout)
        {
            lock (sync_obj)
            {
                stakeouters.Remove(stakeout);
            }
        }

        /// <summary>
        /// Removal happens first so no further positions reach the calculator. TrySetResult
        /// tolerates a second call, so finishing twice does nothing more.
        /// </summary>
        private void Finish(StakeouterEx stakeout)
        {
            RemoveStakeout(stakeout);
            stakeout.Tcs.TrySetResult(stakeout.Outer.CurrPosition);
        }
        #endregion

        /// <summary>
        /// 计算改定点在路线的最近站号
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public double CalcNearestStation(LinePoco line, PointPoco point)
        {
            //计算
            double min = Double.MaxValue;
            // With an empty Points list the loop never runs and the result is StartStation. On a
            // tie, the earliest point wins because the comparison is strict.
            int index = 0;
            for (int i = 0; i < line.Points.Count; i++)
            {
                // Horizontal distance only; elevation is ignored.
                var temp = Math.Sqrt(Math.Pow(line.Points[i].East - point.East, 2) + Math.Pow(line.Points[i].North - point.North, 2));
                if (temp < min)
                {
                    min = temp;
                    index = i;
                }
            }
            // Stations are assumed evenly spaced by Interval from StartStation. For example,
            // StartStation 100, Interval 20 and nearest index 3 give 160.
            return line.StartStation + index * line.Interval;
        }

        /// <summary>
        /// 计算航向点到线端的正负距离
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public double GetShortestDistanceToLine(LinePoco line, PointPoco point)
        {
            if (line == null || point == null)
            {
                return Double.NaN;
            }
            var p1 = line.StartPosition;
            var p2 = line.EndPosition;
            // Cross product of the line direction and the point offset, divided by the line
            // length, gives the perpendicular distance to the infinite line. For a line from
            // (E0,N0) to (E0,N10), point (E5,N5) gives +5 (right of travel) and (E-5,N5) gives -5.
            // When start and end coincide, the expression is 0/0 and returns NaN.
            return ((p2.East - point.East) * (p1.North - p2.North) - (p1.East - p2.East) * (p2.North - point.North)) / Math.Sqrt(Math.Pow(p1.East - p2.East, 2) + Math.Pow(p1.North - p2.North, 2));
        }

        /// <summary>
        /// 计算航向点在路线对应的里程
        /// </summary>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public double GetLineRealtimeStation(LinePoco line, PointPoco point)
        {
            if (line == null || point == null)
            {
                return Double.NaN;
            }
            // The foot of the perpendicular may lie beyond either end; the station is not limited
            // to the line's extent.
            var p = CalculatePointOnLineByPerpendicularFromPoint(line, point);
            Meter distance, slopelength;
            Degree azimuth;
            Meter deltaZ;
            double slope;
            // Only the distance and azimuth outputs are used. With StartStation 1000 and a foot 25
            // m from the start, the result is 1025 ahead or 975 behind.
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(line.StartPosition.East, line.StartPosition.North, line.StartPosition.Elevation),
                CogoManager.CreateXYZ(p.East, p.North, p.Elevation),
                out distance, out slopelength, out azimuth, out deltaZ, out slope);

            // A foot point ahead of the start has the same azimuth as the line. One behind it is
            // about 180 degrees off, so a 10-degree window separates the two cases and the station
            // is subtracted. An azimuth near the 0/360 wrap differs by about 360 and is treated as
            // ahead.
            var azimuthDiff = Math.Abs(line.Azimuth.Value - azimuth.Value) % 360;
            if (azimuthDiff < 10 || azimuthDiff > 350)
            {
                return (line.StartStation + distance.Value);
            }
            else
            {
                return line.StartStation - distance.Value;
            }
        }

        public double GetShortestDistanceToLineSegment(LinePoco line, PointPoco point, out PointPoco nearestPoint)
        {
            nearestPoint = null;
            if (line == null || point == null)
            {
                return Double.NaN;
            }
            var p1 = line.StartPosition;
            var p2 = line.EndPosition;
            // The foot of the perpendicular is kept inside the segment: a foot before the start or
            // past the end is moved to that end point.
            double dNorth = p2.North - p1.North;
            double dEast = p2.East - p1.East;
            double lengthSquared = dNorth * dNorth + dEast * dEast;
            // t is the projection of the point onto the direction, as a fraction of the segment
            // length. For a segment from (E0,N0) to (E10,N0), point (E15,N3) gives t = 1.5, which
            // is clamped to 1.
            double t = lengthSquared == 0 ? 0 : ((point.North - p1.North) * dNorth + (point.East - p1.East) * dEast) / lengthSquared;
            t = Math.Max(0, Math.Min(1, t));
            // The nearest point carries only north and east. For the example above it is (E10,N0)
            // and the distance is √(25+9) ≈ 5.83.
            nearestPoint = new PointPoco { North = p1.North + t * dNorth, East = p1.East + t * dEast };
            double distance = Math.Sqrt(Math.Pow(point.North - nearestPoint.North, 2) + Math.Pow(point.East - nearestPoint.East, 2));
            // The sign comes from the infinite-line test: left of travel is negative, so the
            // example returns -5.83. A zero-length segment skips that test, because it would be
            // NaN, and always returns a positive value.
            return lengthSquared != 0 && GetShortestDistanceToLine(line, point) < 0 ? -distance : distance;
        }

        private PointPoco CalculatePointOnLineByPerpendicularFromPoint(LinePoco line, PointPoco point)
        {
            var p1 = line.StartPosition;
            var p2 = line.EndPosition;
            // U is the signed cross product divided by the squared length. Moving U along the
            // perpendicular vector (north += dE, east -= dN) lands on the line. For the line
            // (E0,N0)-(E0,N10) and point (E5,N5), U = 0.5 and the foot is (E0,N5). A zero-length
            // line gives NaN.
            var U = ((p2.North - p1.North) * (point.East - p1.East) - (p2.East - p1.East) * (point.North - p1.North)) / (Math.Pow(p2.North - p1.North, 2) + Math.Pow(p2.East - p1.East, 2));
            // Elevation is not set on the foot point.
            return new PointPoco { North = point.North + U * (p2.East - p1.East), East = point.East - U * (p2.North - p1.North) };
        }

        /// <summary>
        /// 计算航向点到弧端的正负距离
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public double GetShortestDistanceToArc(ArcPoco arc, PointPoco point)
        {
            if (arc == null || point == null)
            {
                return Double.NaN;
            }
            // Positive outside the circle, negative inside, zero on it. The arc's angular extent
            // is not checked, so the whole circle counts. With radius 100, a point 103 m from the
            // centre gives 3.
            return (Math.Sqrt(Math.Pow(point.North - arc.Center.North, 2) + Math.Pow(point.East - arc.Center.East, 2)) - arc.Radius);
        }

        /// <summary>
        /// 计算航向点在弧对应的里程
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public double GetArcRealtimeStation(ArcPoco arc, PointPoco point)
        {
            if (arc == null || point == null)
            {
                return Double.NaN;
            }
            Meter distance, slopelength;
            Degree azimuth;
            Meter deltaZ;
            double slope;
            // Only the azimuth from the centre to the point is used; the horizontal distance
            // output is ignored.
            CogoManager.CalcDistanceAndAzimuth(
                CogoManager.CreateXYZ(arc.Center.East, arc.Center.North, arc.Center.Elevation),
                CogoManager.CreateXYZ(point.East, point.North, point.Elevation),
                out distance, out slopelength, out azimuth, out deltaZ, out slope);

            var start = CogoManager.TransformCartesianAngleAndGeographicAngle(arc.StartAngle);
            var end = CogoManager.TransformCartesianAngleAndGeographicAngle(arc.EndAngle);
            var n = Double.NaN;
            // Arc length is measured from the geographic start of travel. The angles sweep
            // counter-clockwise from start to end, so a right (clockwise) arc starts at the end
            // angle's azimuth and a left arc at the start angle's, wrapped into [0, 360).
            if (arc.Direction == LineDirection.Right)
            {
                n = MathTool.ModPositive(azimuth.Value - end, 360);
            }
            else
            {
                n = MathTool.ModPositive(start - azimuth.Value, 360);
            }
            // Degrees swept become radians times radius. For a left arc with start 90 and point
            // azimuth 60, n = 30, and with radius 200 the station is StartStation + 104.72. A
            // point outside the sweep yields a length beyond the arc, up to almost a full turn.
            return arc.StartStation + Degree.ToRadian(n) * arc.Radius;
        }

        /// <summary>
        /// 计算航向点在缓和曲线对应的里程及偏距
        /// </summary>
        /// <param name="transitionPoco"></param>
        /// <param name="point"></param>
        /// <param name="station"></param>
        /// <param name="offset"></param>
        public void GetTransitionRealtimeStationAndOffset(TransitionPoco transitionPoco, PointPoco point, out double station, out double offset)
        {
            if (transitionPoco == null || point == null)
            {
                station = Double.NaN;
                offset = Double.NaN;
                return;
            }
            // Both null geometry and a failed conversion return NaN for station and offset.
            var transition = ServiceMethod.TransitionPocoToTransition(transitionPoco);
            if (transition == null)
            {
                station = Double.NaN;
                offset = Double.NaN;
                return;
            }
            var p = CogoManager.CreateXYZ(point.East, point.North, point.Elevation);
            var a = transitionPoco.StartStation;
            // Coordinate takes north first, so X holds north and Y holds east; that is why
            // CreateXYZ is given Y then X throughout.
            var aa = new Coordinate(transitionPoco.StartPoint.North, transitionPoco.StartPoint.East, CoordinateType.Projection);
            var aOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(aa.Y, aa.X, 0));
            var b = transitionPoco.StartStation + transitionPoco.Length;
            var bb = CogoManager.CalcTransitionCoordinateByLength(transition, b - transitionPoco.StartStation);
            var bOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(bb.Y, bb.X, 0));
            // Narrows the station interval [a, b] by halving it toward whichever end is nearer the
            // point, comparing only end distances. The check at pass i sees width Length/2^i, so
            // 30 passes settle lengths up to about 536 km. A 100 m transition settles after 17
            // halvings (about 0.76 mm). If it never settles, both outputs are NaN.
            for (int i = 0; i < 30; i++)
            {
                // 近似于收敛值
                if (Math.Abs(b - a) < 0.001)
                {
                    station = a;
                    offset = aOffset;
                    // Side is judged against the chord between the two final ends, which are less
                    // than 1 mm apart, with right of travel positive. For a zero-length transition
                    // the chord is degenerate, the test yields NaN, and the offset stays positive.
                    if (GetShortestDistanceToLine(new LinePoco { StartPosition = new PointPoco { North = aa.X, East = aa.Y }, EndPosition = new PointPoco { North = bb.X, East = bb.Y } }, point) < 0)
                    {
                        offset = -offset;
                    }
                    return;
                }
                // 否则，收敛并返回最近的值
                if (aOffset > bOffset)
                {
                    a = a + (b - a) / 2;
                    aa = CogoManager.CalcTransitionCoordinateByLength(transition, a - transitionPoco.StartStation);
                    aOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(aa.Y, aa.X, 0));
                }
                else
                {
                    b = a + (b - a) / 2;
                    bb = CogoManager.CalcTransitionCoordinateByLength(transition, b - transitionPoco.StartStation);
                    bOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(bb.Y, bb.X, 0));
                }
            }
            station = Double.NaN;
            offset = Double.NaN;
        }

        public void GetTransitionRealtimeStationAndOffset(TransitionPoco transitionPoco, PointPoco point, out double station, out double offset, out Coordinate nearestPoint, out double length)
        {
            // Reuses the search, then converts the resulting station into a length along the
            // transition and recomputes that point. nearestPoint stays null and length stays NaN
            // when the search fails.
            GetTransitionRealtimeStationAndOffset(transitionPoco, point, out station, out offset);
            nearestPoint = null;
            length = Double.NaN;
            if (double.IsNaN(station))
            {
                return;
            }
            length = station - transitionPoco.StartStation;
            var transition = ServiceMethod.TransitionPocoToTransition(transitionPoco);
            if (transition != null)
            {
                // nearestPoint stays null if the conversion fails here, even though length was
                // already set.
                nearestPoint = CogoManager.CalcTransitionCoordinateByLength(transition, length);
            }
        }

        /// <summary>
        /// 计算航向点在平曲线对应的里程及偏距
        /// </summary>
        /// <param name="alignmentPoco"></param>
        /// <param name="point"></param>
        /// <param name="calcAlignmentStationCentralPillar"></param>
        /// <param name="station"></param>
        /// <param name="offset"></param>
        public void GetAlignmentRealtimeStationAndOffset(AlignmentHorizontal alignmentPoco, PointPoco point, Func<AlignmentHorizontal, double, double[]> calcAlignmentStationCentralPillar, out double station, out double offset)
        {
            if (alignmentPoco == null || point == null)
            {
                station = Double.NaN;
                offset = Double.NaN;
                return;
            }
            var p = CogoManager.CreateXYZ(point.East, point.North, point.Elevation);
            var a = alignmentPoco.StartStation;
            // The start point comes from the first horizontal element, not from the callback, so
            // the element list must be non-empty.
            var aa = new Coordinate(alignmentPoco.alignmentHorizontalElements[0].startPoint.North, alignmentPoco.alignmentHorizontalElements[0].startPoint.East, CoordinateType.Projection);
            var aOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(aa.Y, aa.X, 0));
            var b = alignmentPoco.EndStation;
            // The callback maps a station to a centre-line point as [north, east]. A null at the
            // end station returns NaN for both outputs.
            var bb = calcAlignmentStationCentralPillar(alignmentPoco, b);
            if (bb == null)
            {
                station = Double.NaN;
                offset = Double.NaN;
                return;
            }
            var bCoordinate = new Coordinate(bb[0], bb[1], CoordinateType.Projection);
            var bOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(bCoordinate.Y, bCoordinate.X, 0));
            // Same end-nearest halving and 30-pass limit as the transition search, but points come
            // from the caller's callback, so its accuracy bounds the result.
            for (int i = 0; i < 30; i++)
            {
                // 近似于收敛值
                if (Math.Abs(b - a) < 0.001)
                {
                    station = a;
                    offset = aOffset;
                    if (GetShortestDistanceToLine(new LinePoco { StartPosition = new PointPoco { North = aa.X, East = aa.Y }, EndPosition = new PointPoco { North = bCoordinate.X, East = bCoordinate.Y } }, point) < 0)
                    {
                        offset = -offset;
                    }
                    return;
                }
                // 否则，收敛并返回最近的值
                if (aOffset > bOffset)
                {
                    a = a + (b - a) / 2;
                    // Unlike the first call, these results are used without a null check.
                    var pointA = calcAlignmentStationCentralPillar(alignmentPoco, a);
                    aa = new Coordinate(pointA[0], pointA[1], CoordinateType.Projection);
                    aOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(aa.Y, aa.X, 0));
                }
                else
                {
                    b = a + (b - a) / 2;
                    bb = calcAlignmentStationCentralPillar(alignmentPoco, b);
                    bCoordinate = new Coordinate(bb[0], bb[1], CoordinateType.Projection);
                    bOffset = CogoManager.CalcHorizontalDistanceByTwoPoints(p, CogoManager.CreateXYZ(bCoordinate.Y, bCoordinate.X, 0));
                }
            }
            station = Double.NaN;
            offset = Double.NaN;
        }

        /// <summary>
        /// 获取放样算法
        /// </summary>
        /// <returns></returns>
        public StakeoutGuideType GetGuideType()
        {
            try
            {
                string value;
                // A failed read is treated as a missing setting, and a default is created and
                // stored.
                if (!configManager.TryGetValue(ConfigTags.StakeoutGuideType, out value).IsSuccess())
                {
                    return CreateGuideType();
                }
                // Any exception, including one from deserializing a stored value, is logged and
                // falls back to ForwardLeftward.
                return ServiceMethod.DeserialContent<StakeoutGuideType>(value);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return StakeoutGuideType.ForwardLeftward;
            }
        }

        /// <summary>
        /// 设置放样算法
        /// </summary>
        /// <param name="guideType"></param>
        /// <returns></returns>
        public bool SetGuideType(StakeoutGuideType guideType)
        {
            try
            {
                // Serialized the same way GetGuideType deserializes, so a stored value reads back
                // as the same enum. Any exception is logged and reported as false.
                var valueJson = ServiceMethod.SerialContent<StakeoutGuideType>(guideType);
                return configManager.Update(ConfigTags.StakeoutGuideType, valueJson).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 创建放样算法对象
        /// </summary>
        /// <returns></returns>
        private StakeoutGuideType CreateGuideType()
        {
            // Every branch returns ForwardLeftward. The branches differ only in what remains
            // stored.
            var defaultValueJson = ServiceMethod.SerialContent<StakeoutGuideType>(StakeoutGuideType.ForwardLeftward);
            if (configManager.Add(ConfigTags.StakeoutGuideType, defaultValueJson, false).IsSuccess())
            {
                String tempGuideType;
                if (!configManager.TryGetValue(ConfigTags.StakeoutGuideType, out tempGuideType).IsSuccess())
                {
                    // If the new entry cannot be read back, it is removed so that later calls try
                    // to create it again.
                    configManager.Remove(ConfigTags.StakeoutGuideType);
                    return StakeoutGuideType.ForwardLeftward;
                }
                return StakeoutGuideType.ForwardLeftward;
            }
            else
            {
                return StakeoutGuideType.ForwardLeftward;
            }
        }
    }
}

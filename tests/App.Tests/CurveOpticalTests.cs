using System;
using System.IO;
using System.Linq;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Services.Pcl.Utils;
using Trimble.Ems.Definition;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Curves turn the way they are defined, an arc's station counts from its start, and 2C is the face 2 reading
    /// brought to face 1 minus the face 1 reading. Figures worked out by hand; the services store under DEVICE_DIR,
    /// one per process, so these run in the collection of the other tests that set it.
    /// </summary>
    [Collection("Device")]
    public class CurveOpticalTests
    {
        private static bool started;

        private static T Service<T>()
        {
            if (!started)
            {
                Environment.SetEnvironmentVariable("DEVICE_DIR", Path.Combine(Path.GetTempPath(), "curve-tests-" + Guid.NewGuid().ToString("N")));
                Trimble.Ems.PlatBase.StartWithAssemblies(new[] { "Services.Pcl" });
                started = true;
            }
            return Trimble.Ems.PlatBase.GetService<T>();
        }

        /// <summary>
        /// A left curve of radius 100 leaving N 1000 E 1000 due north: 50 m along it the bearing has turned 0.5 rad
        /// to the left about the centre N 1000 E 900, so the point is N 1000 + 100 sin 0.5, E 900 + 100 cos 0.5.
        /// </summary>
        [Fact]
        public void ALeftCurveTurnsLeftWithItsOwnRadius()
        {
            var curve = new AlignmentHorizontalElement
            {
                startStation = 0, endStation = 100, length = 100, azimuth = 0, startRadius = 100, endRadius = 100,
                startPoint = new PointPoco { North = 1000, East = 1000 }, direction = LineDirection.LeftCurve,
            };
            NEPoint point = RoadXYF.Calc_NE(50, curve);
            Assert.Equal(1047.9426, point.n, 4);
            Assert.Equal(987.7583, point.e, 4);
        }

        /// <summary>
        /// Quarter arcs of radius 50 about N 0 E 0 between the east point and the south point: a point at bearing 95
        /// from the centre is 5 deg (4.3633 m) into the clockwise arc from the east point, and 85 deg (74.1765 m) into
        /// the counter-clockwise arc from the south point.
        /// </summary>
        [Fact]
        public void AnArcsStationCountsFromItsStartEitherWay()
        {
            var east = new PointPoco { North = 0, East = 50 };
            var south = new PointPoco { North = -50, East = 0 };
            var point = new PointPoco { North = 50 * Math.Cos(Math.PI * 95 / 180), East = 50 * Math.Sin(Math.PI * 95 / 180) };
            Assert.Equal(4.3633, Station(LineDirection.Clockwise, east, south, point), 4);
            Assert.Equal(74.1765, Station(LineDirection.CounterClockwise, south, east, point), 4);
        }

        private static double Station(LineDirection direction, PointPoco start, PointPoco end, PointPoco point)
        {
            var center = new PointPoco { North = 0, East = 0 };
            GeometryArcPoco geometry = Service<IAtomCogoService>().CalcGeometryArcPoco(ArcType.CenterPoint, direction, ArcCenterLiesAtChord.Left, start, end, center, null, 50);
            var arc = new ArcPoco { Center = center, Radius = geometry.Radius, StartAngle = geometry.StartAngle, EndAngle = geometry.EndAngle, Direction = direction };
            return Service<IStakeoutService>().GetArcRealtimeStation(arc, point);
        }

        /// <summary>Face 2 reads 180 deg more than face 1 on the same target; 4" more than that is a 2C of 4".</summary>
        [Fact]
        public void TwoCIsFace2BroughtToFace1MinusFace1()
        {
            var optical = Service<IOpticalAlgorithmService>();
            Assert.Equal(0, optical.Calc2C(optical.TransformHAF2ToHAF1(216.8698976458), 36.8698976458), 9);
            Assert.Equal(4 / 3600.0, optical.Calc2C(optical.TransformHAF2ToHAF1(216.8698976458 + 4 / 3600.0), 36.8698976458), 9);
        }

        /// <summary>
        /// An angular closure of -3" over 5 angles has no whole-second share, and one of -13" a share of +2"; the
        /// remainder seconds are added too, so the corrections sum to +3" and +13". A closure of +13" takes -13".
        /// </summary>
        [Theory]
        [InlineData(-3)]
        [InlineData(-13)]
        [InlineData(13)]
        public void AllOfAnAngularClosureIsDistributed(double seconds)
        {
            var interiors = new System.Collections.Generic.List<double> { 90, 90, 90, 90, 180 };
            var legs = new System.Collections.Generic.List<Tuple<PointPoco, PointPoco>>();
            for (int i = 0; i < interiors.Count; i++)
            {
                legs.Add(Tuple.Create(new PointPoco { North = 0, East = 0 }, new PointPoco { North = 10 * (i + 1), East = 0 }));
            }
            Service<IOpticalAlgorithmService>().CorrectTraverseInteriors(interiors, seconds / 3600, legs);
            Assert.Equal(-seconds, (interiors.Sum() - 540) * 3600, 6);
        }

        /// <summary>A road of a start point and a finish point 100 m due east of it is one straight of bearing 90.</summary>
        [Fact]
        public void ARoadOfTwoIntersectionPointsRunsFromTheFirstToTheSecond()
        {
            var points = new System.Collections.Generic.List<AlignmentIntersectionPoint>
            {
                new AlignmentIntersectionPoint { type = AlignmentHorizontalIntersectionPointType.Start, station = 0, point = new PointPoco { North = 1000, East = 1000 } },
                new AlignmentIntersectionPoint { type = AlignmentHorizontalIntersectionPointType.Finish, point = new PointPoco { North = 1000, East = 1100 } },
            };
            RoadIntersection.CalcIntersectionStation(points);
            AlignmentHorizontalElement straight = Assert.Single(RoadIntersection.TransferIntersectionToXYF(points));
            Assert.Equal(90, straight.azimuth, 6);
            NEPoint end = RoadXYF.Calc_NE(100, straight);
            Assert.Equal(1000, end.n, 4);
            Assert.Equal(1100, end.e, 4);
        }
    }
}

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

        /// <summary>
        /// A closed traverse S1 (N 1000 E 1000), T1 (N 1000 E 1100), T2 (N 1100 E 1050) walked counter-clockwise with
        /// right angles, from backsight B1: its right angles are exterior, so they are complemented into left
        /// angles, and T1 is carried along the first leg of bearing 90 (the job's grid scale makes E 1100.0008).
        /// </summary>
        [Fact]
        public void AClosedTraverseOfRightAnglesComplementedTurnsLeft()
        {
            using (AppSession app = Steps.OpticalSession())
            {
                var commands = RightAngleTraverse(1, "S1 1000 1000 100", "B1 1040 1030 102.3");
                commands.AddRange(TraverseStation("1000 1000", "1040 1030", "T1", "1000 1100"));
                commands.AddRange(TraverseStation("1000 1100", "1000 1000", "T2", "1100 1050", "tap btn_continue_to_measure"));
                commands.AddRange(TraverseStation("1100 1050", "1000 1100", "S1", "1000 1000", "tap btn_continue_to_measure"));
                commands.AddRange(TraverseStation("1000 1000", "1100 1050", "T1", "1000 1100", "tap btn_continue_to_measure", "check lastStationCheck"));
                commands.Add("tap btn_finish_traverse_points");
                app.Run(commands.ToArray());
                Assert.Contains("[1] T1 | 1000.0000m | 1100.0008m |", app.Screen);
                Assert.Contains("[2] T2 | 1100.0008m | 1050.0004m |", app.Screen);
            }
        }

        /// <summary>
        /// A connecting traverse S1, T1 (N 1000 E 1100), E1 (N 1100 E 1100) of right angles, its end foresight F1
        /// sighted 20.6" clockwise of where it is: the carried end azimuth is 20.6" too big, so the right angles
        /// are made 7" bigger, turning each leg 7" anticlockwise, as left angles 7" smaller do (T1 N 1000.0013
        /// E 1100.0038).
        /// </summary>
        [Fact]
        public void AConnectingTraverseOfRightAnglesTakesOutItsAngularClosure()
        {
            using (AppSession app = Steps.OpticalSession())
            {
                var commands = RightAngleTraverse(2, "S1 1000 1000 100", "B1 1040 1030 102.3", "E1 1100 1100 100", "F1 1200 1100 100");
                commands.AddRange(TraverseStation("1000 1000", "1040 1030", "T1", "1000 1100"));
                commands.AddRange(TraverseStation("1000 1100", "1000 1000", "E1", "1100 1100", "tap btn_continue_to_measure"));
                commands.AddRange(TraverseStation("1100 1100", "1000 1100", "F1", "1200 1100.01", "tap btn_continue_to_measure", "check lastStationCheck"));
                commands.Add("tap btn_finish_traverse_points");
                app.Run(commands.ToArray());
                Assert.Contains("[1] T1 | 1000.0013m | 1100.0038m |", app.Screen);
            }
        }

        /// <summary>
        /// A job of the POINTS, SIMTS-0002 connected, and a new traverse TR1 of the type at TRAVERSETYPE on right
        /// angles, from the first point with the second as backsight (a connecting one ends on the third with the
        /// fourth as foresight); its measure screen is open.
        /// </summary>
        private static System.Collections.Generic.List<string> RightAngleTraverse(int traverseType, params string[] points)
        {
            var commands = new System.Collections.Generic.List<string> { "start JobManageActivity", "tap job_newJob", "type jobName J1", "pick coordSys 1", "tap ok" };
            commands.AddRange(Steps.Points(points));
            commands.AddRange(new[]
            {
                "start SettingActivity", "tap misc_instrumentName_row", "tap action_accept",
                "tap menu_totalStatuion", "tap newDevice", "pick select_device_bluetooth_device 1", "tap select_device_ok",
                "tap connect", "wait 1000",
                "start SurveyManageActivity", "tap traverse_survey", "pick alert_dialog_select_list 0",
                "type traverseName TR1", "pick traverseType " + traverseType, "type temperature 20", "type pressure 1013",
                "tap btn_down_list", "tap btn_select_from_list", "pick data_points_frag_point_table 0",
                "tap btn_down_list#2", "tap btn_select_from_list", "pick data_points_frag_point_table 1",
            });
            if (points.Length > 2)
            {
                commands.AddRange(new[]
                {
                    "tap btn_down_list#3", "tap btn_select_from_list", "pick data_points_frag_point_table 2",
                    "tap btn_down_list#4", "tap btn_select_from_list", "pick data_points_frag_point_table 3",
                });
            }
            commands.AddRange(new[] { "tap ok", "tap ic_action_setting", "pick FaceOrder 0", "pick TurnAngleWaySpinner 1", "tap ok" });
            return commands;
        }

        /// <summary>
        /// One traverse row, opened by the commands OPEN: the instrument at STATION ("N E"), the backsight then the
        /// foresight NAME measured to the prism placed at each, the rounds accepted.
        /// </summary>
        private static string[] TraverseStation(string station, string backsight, string name, string foresight, params string[] open)
        {
            string at = "simulator {\"stationNorth\": " + station.Replace(" ", ", \"stationEast\": ") + ", \"targetNorth\": ";
            var commands = new System.Collections.Generic.List<string>(open);
            commands.AddRange(new[]
            {
                at + backsight.Replace(" ", ", \"targetEast\": ") + ", \"targetElevation\": 100}",
                "type edtiSurveyInstrumentHeight 1.5", "type edtiSurveyTargetHeight 1.5", "tap btnSurveyMeasure", "wait 1000",
                "type edtiSurveyPointName " + name,
                at + foresight.Replace(" ", ", \"targetEast\": ") + ", \"targetElevation\": 100}",
                "tap btnSurveyMeasure", "wait 1000", "tap btMeasureRoundsResultOk", "dialog positive",
            });
            return commands.ToArray();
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

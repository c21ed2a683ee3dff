/*
 * Direct checks on the services and utility methods, without driving screens. Service<T> starts
 * the platform once per process with the Services.Pcl assembly, after pointing DEVICE_DIR at a
 * fresh temporary folder, then resolves each interface from it. Tests that call only static or
 * extension methods never start it. Tests that do share one platform and its folder, so records
 * they create are visible to later tests in the same process.
 */
using System;
using System.IO;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Utils.Pcl.Methods;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Rules the services (Services.Pcl) and the project's Utils.Pcl add on top of the SDK. The
    /// services store under DEVICE_DIR, which is one per process, so these tests run in the
    /// collection of the other tests that set it.
    /// </summary>
    [Collection("Device")]
    public class ServicesTests
    {
        /// <summary>
        /// Set once the platform has started; static, so one start serves every test in the
        /// process.
        /// </summary>
        private static bool started;

        /// <summary>
        /// The services composed as the app's start composes them, storing under a fresh device
        /// folder.
        /// </summary>
        private static T Service<T>()
        {
            if (!started)
            {
                // DEVICE_DIR must be set before the start, since the services store under it.
                Environment.SetEnvironmentVariable("DEVICE_DIR", Path.Combine(Path.GetTempPath(), "services-tests-" + Guid.NewGuid().ToString("N")));
                Trimble.Ems.PlatBase.StartWithAssemblies(new[] { "Services.Pcl" });
                started = true;
            }
            return Trimble.Ems.PlatBase.GetService<T>();
        }

        [Fact]
        public void EveryServiceTheStartAsksForIsComposed()
        {
            Assert.NotNull(Service<IJobService>());
            Assert.NotNull(Service<ISystemSettingService>());
            Assert.NotNull(Service<ICoordSysService>());
            Assert.NotNull(Service<IAtomSurveyService>());
            Assert.NotNull(Service<IStakeoutService>());
            Assert.NotNull(Service<IDataService>());
            Assert.NotNull(Service<IPositioningService>());
            Assert.NotNull(Service<IImportExportService>());
            Assert.NotNull(Service<ICalculationService>());
            Assert.NotNull(Service<IAtomCogoService>());
            Assert.NotNull(Service<IUnitService>());
            Assert.NotNull(Service<IInstrumentService>());
            Assert.NotNull(Service<IReceiverService>());
            Assert.NotNull(Service<ITotalStationService>());
            Assert.NotNull(Service<IAntennaService>());
            Assert.NotNull(Service<ICommunicateService>());
            Assert.NotNull(Service<IUpdateService>());
            Assert.NotNull(Service<IAgreementService>());
            Assert.NotNull(Service<IUtilService>());
            Assert.NotNull(Service<IRoadService>());
            Assert.NotNull(Service<ITargetService>());
            Assert.NotNull(Service<IOpticalAlgorithmService>());
            Assert.NotNull(Service<IDataEnvironmentService>());
            Assert.NotNull(Service<IHistoryService>());
        }

        [Fact]
        public void TextParsesWithTheInvariantCultureAndBadTextGivesNaNZeroOrMinValue()
        {
            // Invariant culture: the point is the decimal separator, so "1,5", letters and blank
            // text give NaN.
            Assert.Equal(1234.5, "1234.5".DoubleParse());
            Assert.True(double.IsNaN("1,5".DoubleParse()));
            Assert.True(double.IsNaN("abc".DoubleParse()));
            Assert.True(double.IsNaN(ValueParseMethods.DoubleParse(" ")));
            // Integer parsing trims spaces but refuses a decimal point, giving 0 rather than NaN.
            Assert.Equal(42, " 42 ".IntParse());
            Assert.Equal(0, "4.2".IntParse());
            // The text with Z is compared after conversion back to UTC; text that cannot be parsed
            // gives DateTime.MinValue.
            Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc), "2024-05-01T12:00:00Z".DateTimeParse().ToUniversalTime());
            Assert.Equal(DateTime.MinValue, ValueParseMethods.DateTimeParse("not a date"));
        }

        [Fact]
        public void UnitConversionsUseInternationalAndUsSurveyFeet()
        {
            // One international foot is exactly 0.3048 m; one US survey foot is 1200/3937 m, about
            // 0.3048006 m.
            Assert.Equal(0.3048, UtilsUnitMethods.FeetToMeter(1), 12);
            Assert.Equal(1200.0 / 3937.0, UtilsUnitMethods.FeetUSToMeter(1), 12);
            // 90° is a quarter circle, 100 gon; 100 °C is 212 °F; 101325 Pa is 1013.25 mbar; 1536
            // bytes is 1536 / 1024 = 1.50 KB.
            Assert.Equal(100.0, 90.0.DegreeToGon(), 12);
            Assert.Equal(212.0, 100.0.CelsiusToFahrenheit(), 12);
            Assert.Equal(1013.25, 101325.0.PascalToMillibar(), 9);
            Assert.Equal("1.50 KB", 1536L.ShowSize());
        }

        [Fact]
        public void RecordNamesJoinTheirPartsSoARecordIsFoundFromItsFields()
        {
            // The name is the serial followed directly by prism constant and target height, with
            // no separator, so a record is found again by rebuilding the name from its fields.
            Assert.Equal("S1" + 0.5 + 1.2, "S1".GetTargetRecordName(0.5, 1.2));
            var target = new TargetRecord { TotalStationSerialNumber = "S1", PrismConstant = 0.5, TargetHeight = 1.2 };
            Assert.Equal("S1".GetTargetRecordName(0.5, 1.2), target.GetTargetRecordName());
            var antenna = new AntennaRecord { ReceiverSerialNumber = string.Empty, AntennaNumber = "7", ReducedHeight = 2.0 };
            // An empty receiver serial still gives the same name from the record as from the
            // static helper.
            Assert.Equal(ServiceMethod.GetAntennaRecordName(string.Empty, "7", 2.0), antenna.GetAntennaRecordName());
        }

        [Fact]
        public void OnlyCorrectedSolutionsNeedAReferenceStation()
        {
            // RTK fixed, float and differential solutions need a reference station; Auto does not.
            Assert.True(ServiceMethod.hasReferenceStation(SolutionType.RtkFixed));
            Assert.True(ServiceMethod.hasReferenceStation(SolutionType.FloatType));
            Assert.True(ServiceMethod.hasReferenceStation(SolutionType.Differential));
            Assert.False(ServiceMethod.hasReferenceStation(SolutionType.Auto));
            // Distances within a small tolerance of zero count as equal: 0.00005 passes, 0.001
            // does not.
            Assert.True(ServiceMethod.IsDistanceLessThanOrEqual(0.00005, 0));
            Assert.False(ServiceMethod.IsDistanceLessThanOrEqual(0.001, 0));
        }

        [Fact]
        public void SourceTypeFlagsAboveSixteenBitsAddAndRemove()
        {
            // Add and Remove return the new flag value, so the result is reassigned; Remove clears
            // one flag and leaves the others set.
            var flags = FeatureSourceType.Survey.Add(FeatureSourceType.Manual).Add(FeatureSourceType.Measured);
            Assert.True(flags.Contains(FeatureSourceType.Survey));
            flags = flags.Remove(FeatureSourceType.Survey);
            Assert.False(flags.Contains(FeatureSourceType.Survey));
            Assert.True(flags.Contains(FeatureSourceType.Manual));
            // An enum holds values beyond its named members, so 65535 survives the cast both ways.
            Assert.Equal(65535, (int)(SolutionType)65535);
        }

        [Fact]
        public void ABroadcastRtcmSystemKeepsTheSystemItWasSetUpWith()
        {
            // The four-argument constructor with true marks the system as broadcast RTCM and keeps
            // its system and zone names; the five-argument one with false does not.
            var coordSys = new CoordSysPoco("Sys", "Zone", null, true);
            Assert.True(coordSys.IsBroadcastRtcm);
            Assert.Equal("Sys", coordSys.SystemNameBroadcastRtcm);
            Assert.Equal("Zone", coordSys.ZoneNameBroadcastRtcm);
            Assert.False(new CoordSysPoco("Sys", "Zone", DateTime.Now, null, false).IsBroadcastRtcm);
        }

        [Fact]
        public void FlatEcefDeltasAreStoredInTheDeltasObject()
        {
            // Setting the flat X and Z deltas creates the ECEFDeltas object and writes through to
            // it.
            var point = new PointPoco { ECEFDeltaX = 60.0, ECEFDeltaZ = -1.5 };
            Assert.NotNull(point.ECEFDeltas);
            Assert.Equal(60.0, point.ECEFDeltas.DeltaX);
            Assert.Equal(-1.5, point.ECEFDeltas.DeltaZ);
        }

        [Fact]
        public void TheNearestPointOfASegmentStaysBetweenItsEnds()
        {
            var stakeout = Service<IStakeoutService>();
            var line = new LinePoco { StartPosition = new PointPoco { North = 0, East = 0 }, EndPosition = new PointPoco { North = 0, East = 10 } };
            PointPoco nearest;
            // The point lies past the end at East 10, so the nearest point is clamped to that end,
            // (0, 10), and the distance is √(5² + 3²) = √34; its sign is not checked.
            double distance = stakeout.GetShortestDistanceToLineSegment(line, new PointPoco { North = 3, East = 15 }, out nearest);
            Assert.Equal(10, nearest.East, 9);
            Assert.Equal(0, nearest.North, 9);
            Assert.Equal(Math.Sqrt(34), Math.Abs(distance), 9);
        }

        [Fact]
        public void AnAntennaHeightWithAHorizontalOffsetIsASlopeHeight()
        {
            var antenna = Service<IAntennaService>();
            // A non-zero horizontal offset makes the height a slope height; zero does not.
            Assert.True(antenna.IsSlopeHeight(0.1));
            Assert.False(antenna.IsSlopeHeight(0));
            Assert.Equal(-1.5, antenna.GetAntennaHeightOffset(0, 0, 1.5), 12);
            // With 0.3 horizontal and 0.5 slope the vertical is √(0.25 − 0.09) = 0.4; adding 0.05
            // and negating gives −0.45. With no offset, 1.5 just becomes −1.5.
            Assert.Equal(-(0.4 + 0.05), antenna.GetAntennaHeightOffset(0.3, 0.05, 0.5), 12);
        }

        [Fact]
        public void EnvironmentRecordsAreKeptPerJobUntilDeleted()
        {
            var environment = Service<IDataEnvironmentService>();
            var job = new NamePoco { Name = "Job1" };
            // Target records are stored per job and found again by the joined name.
            Assert.True(environment.AddTargetRecord(new TargetRecord { TotalStationSerialNumber = "S1", PrismConstant = -0.03, TargetHeight = 1.5 }, job));
            Assert.NotNull(environment.GetTargetRecord("S1".GetTargetRecordName(-0.03, 1.5), job));
            Assert.Single(environment.ListTargetRecords(job));
            // Another job sees none of Job1's records, and after DeleteTargetRecords Job1 has none
            // either.
            Assert.Empty(environment.ListTargetRecords(new NamePoco { Name = "Job2" }));
            environment.DeleteTargetRecords(job);
            Assert.Empty(environment.ListTargetRecords(job));

            // Receiver records are keyed by serial number and take no job.
            Assert.True(environment.AddReceiverRecord(new ReceiverRecord { Name = "R", ReceiverSerialNumber = "123", ReceiverFirmwareVersion = "1" }));
            var receiver = environment.GetReceiver("123");
            receiver.ReceiverFirmwareVersion = "2";
            // The changed firmware is written with UpdateReceiverRecord and read back by serial.
            Assert.True(environment.UpdateReceiverRecord(receiver));
            Assert.Equal("2", environment.GetReceiver("123").ReceiverFirmwareVersion);
            Assert.True(environment.DeleteReceiverRecord("123"));
            Assert.Null(environment.GetReceiver("123"));
        }

        [Fact]
        public void AnUpdateTheManagerRefusesKeepsTheCustomizedSystem()
        {
            var coordSys = Service<ICoordSysService>();
            // The first zone of the first listed system supplies the projection used as a base.
            string system = coordSys.ListCoordSys()[0];
            var zone = coordSys.GetCoordSys(system, coordSys.GetZoneNamesOfSystem(system)[0]);
            Assert.NotNull(coordSys.CreateCoordSys("Site", coordSys.Wgs84Datum, null, null, zone.Projection, null, null));
            // An update with no projection is refused with null, and the Site system created first
            // is still listed under CustomizedSystem.
            Assert.Null(coordSys.UpdateCoordSys("Site", coordSys.Wgs84Datum, null, null, null, null, null));
            Assert.NotNull(coordSys.GetCoordSys(coordSys.CustomizedSystem, "Site"));
        }
    }
}

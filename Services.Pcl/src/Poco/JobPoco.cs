using Services.Pcl.Utils;
using System;
using System.Collections.Generic;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// JobPoco
    /// </summary>
    public class JobPoco : NamePoco
    {
        /// <summary>
        /// CoordSys
        /// </summary>
        public CoordSysPoco CoordSys { get; set; }

        /// <summary>
        /// IsSouthAzimuth
        /// </summary>
        public bool IsSouthAzimuth { get; set; }

        /// <summary>
        /// Geoid, shift grid and datum file of a job whose datum comes from broadcast RTCM; null
        /// for other jobs.
        /// </summary>
        public BroadcastRtcmInfo BroadcastRtcmInfo { get; set; }

        public JobPoco()
        {
            // Collections start empty rather than null, and azimuths are measured from north
            // unless IsSouthAzimuth is set.
            DataSetList = new List<int>();
            DxfConfigurations = new List<DxfConfiguration>();
            IsSouthAzimuth = false;
        }

        /// <summary>
        /// DataSetList
        /// </summary>
        public List<int> DataSetList { get; set; }

        /// <summary>
        /// DxfConfigurations
        /// </summary>
        public List<DxfConfiguration> DxfConfigurations { get; set; }

        /// <summary>
        /// LastTraverse
        /// </summary>
        public NamePoco LastTraverse { get; set; }

        /// <summary>
        /// LastPointNameSurvey
        /// </summary>
        public string LastPointNameSurvey { get; set; }

        /// <summary>
        /// LastTolerenceStakeout
        /// </summary>
        public string LastTolerenceStakeout { get; set; }

        /// <summary>
        /// LastPointStakeoutIndex
        /// </summary>
        public int LastPointStakeoutIndex { get; set; } = -1;

        /// <summary>
        /// LastStakeoutLine
        /// </summary>
        public LastIdStation LastStakeoutLine { get; set; } = new LastIdStation();

        /// <summary>
        /// LastStakeoutArc
        /// </summary>
        public LastIdStation LastStakeoutArc { get; set; } = new LastIdStation();

        /// <summary>
        /// LastStakeoutTransition
        /// </summary>
        public LastIdStation LastStakeoutTransition { get; set; } = new LastIdStation();

        /// <summary>
        /// LastStakeoutRoad
        /// </summary>
        public LastNameStation LastStakeoutRoad { get; set; } = new LastNameStation();

        /// <summary>
        /// LastStakeoutAlignment
        /// </summary>
        public LastNameStation LastStakeoutAlignment { get; set; } = new LastNameStation();

        /// <summary>
        /// LastCrossSection
        /// </summary>
        public NamePoco LastCrossSection { get; set; } = new NamePoco();

        /// <summary>
        /// PtCode
        /// </summary>
        public PointCode PtCode { get; set; }

        /// <summary>
        /// This is initialised to an empty list, but the setter accepts null.
        /// </summary>
        private List<PointCode> ptCodeList = new List<PointCode>();
        /// <summary>
        /// PtCodeList
        /// </summary>
        public List<PointCode> PtCodeList
        {
            get
            {
                return ptCodeList;
            }
            set
            {
                ptCodeList = value;
            }
        }

        /// <summary>
        /// PointPairList
        /// </summary>
        public List<Tuple<PointPoco, PointPoco>> PointPairList { get; set; } = new List<Tuple<PointPoco, PointPoco>>();

        /// <summary>
        /// Assign through the property, not the field, so singlePointOffset stays in step.
        /// </summary>
        private Tuple<PointPoco, PointPoco> singlePointPair;

        /// <summary>
        /// SinglePointPair
        /// </summary>
        public Tuple<PointPoco, PointPoco> SinglePointPair
        {
            get
            {
                return singlePointPair;
            }
            set
            {
                // Offsets are Item1 minus Item2 on each axis. For example, with northings 1005 and
                // 1000 the north offset is 5. Setting null resets all offsets to a new
                // SinglePointOffset.
                singlePointPair = value;
                if (singlePointPair == null)
                {
                    singlePointOffset = new SinglePointOffset();
                }
                else
                {
                    // The existing offset object is changed in place, so references obtained
                    // earlier from SinglePointOffset see the new values.
                    singlePointOffset.northOffset = singlePointPair.Item1.North - singlePointPair.Item2.North;
                    singlePointOffset.eastOffset = singlePointPair.Item1.East - singlePointPair.Item2.East;
                    singlePointOffset.elevationOffset = singlePointPair.Item1.Elevation - singlePointPair.Item2.Elevation;
                }
            }
        }

        /// <summary>
        /// This is read-only from outside; it only changes through SinglePointPair.
        /// </summary>
        SinglePointOffset singlePointOffset = new SinglePointOffset();

        /// <summary>
        /// SinglePointOffset
        /// </summary>
        public SinglePointOffset SinglePointOffset
        {
            get
            {
                return singlePointOffset;
            }
        }
    }

    public class PointCode : NamePoco
    {
        /// <summary>
        /// UsedTimes
        /// </summary>
        public int UsedTimes { get; set; }
    }

    /// <summary>
    /// Class LastIdStation.
    /// </summary>
    public class LastIdStation
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; } = -1;

        /// <summary>
        /// Gets or sets the station.
        /// </summary>
        /// <value>The station.</value>
        public double Station { get; set; }
    }

    /// <summary>
    /// Class LastNameStation.
    /// </summary>
    public class LastNameStation
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public NamePoco NamePoco { get; set; }

        /// <summary>
        /// Gets or sets the station.
        /// </summary>
        /// <value>The station.</value>
        public double Station { get; set; }
    }
}

// Stand-in of the vendor SDK (instrument interfaces): RTK/RTX correction kinds, satellite systems and total
// station targets. Where the code spells a name two ways both are the same value; the first name is the one
// ToString gives.
using System;

namespace Trimble.Ssi.Interfaces.Gnss.Rtk
{
    public enum CorrectionDataSourceType
    {
        IpBase = 0,
        OwnNetwork = 1,
        Hybrid = 2,
        RtxData = 3,
        RTXDataFromKnownStream = 4,
        RtxViaIp = 5,
    }

    public enum RTXDataStream
    {
        RtxCe = 0,
    }

    public enum ReferenceFrame
    {
        None = 0,
    }

    public enum ReferenceFrameEpoch
    {
        Unknown = 0,
    }
}

namespace Trimble.Ssi.Interfaces.Gnss.Satellites
{
    public enum SatelliteType
    {
        GPS = 0,
        Gps = GPS,
        GLONASS = 1,
        Glonass = GLONASS,
        BEIDOU = 2,
        BeiDou = BEIDOU,
        Beidou = BEIDOU,
        COMPASS = BEIDOU,
        GALILEO = 3,
        Galileo = GALILEO,
        Galelio = GALILEO,
        QZSS = 4,
        Qzss = QZSS,
        SBAS = 5,
        Sbas = SBAS,
        NAVIC = 6,
        Omnistar = 7,
    }

    public enum SatelliteMaskParameterType
    {
        Gps = 0,
        Glonass = 1,
        BeiDou = 2,
        Galileo = 3,
        Qzss = 4,
    }
}

namespace Trimble.Ssi.Interfaces.TotalStation.Targets
{
    public enum TargetType
    {
        Prism = 0,
        TRIMBLE_ROUND_PRISM = Prism,
        CornerCubeRound62_5mm = 1,
        CornerCubeRound1_5Inch = 2,
        CornerCubeCoin38mm = 3,
        PrismId = 4,
        IMAGING_PRISM = 5,
        IMAGING_PRISM_ROUND = 6,
        DirectReflex = 7,
        DIRECT_REFLEX = DirectReflex,
        DirectReflectorlessTargetRed = DirectReflex,
        DirectReflectorlessTargetIr = 8,
        DirectReflectorlessTargetBlue = 9,
        DirectReflexHighPowerLaser = 10,
        DirectReflexAdvanced = 11,
        GreenHighPowerLaser = 12,
        GreenHighPwrLaser = GreenHighPowerLaser,
        GREEN_HIGH_POWER_LASERPOINTER = GreenHighPowerLaser,
        Mini360HorizontalMountedBicycleMode = 13,
        Mini360HorizontalMountedHandheldMode = 14,
        Mini360HorizontalMountedTripodMode = 15,
    }

    public enum GreenHighPowerLaserMode
    {
        Off = 0,
        OFF = Off,
        Active = 1,
        Continuous = 2,
        GuidewayGuide = 3,
        POINTERMODE = 4,
        MEASURINGMODE = 5,
    }

    /// <summary>A target the total station aims at.</summary>
    public interface ITarget
    {
        TargetType TargetType { get; }
    }

    public interface IDirectReflexTarget : ITarget
    {
        bool UseLaserPointer { get; set; }
    }

    public interface IGreenHighPowerLaserTarget : ITarget
    {
        GreenHighPowerLaserMode LaserMode { get; set; }
    }

    /// <summary>Every target kind of the simulated total station; the laser settings apply to the kinds that have one.</summary>
    public class Target : IDirectReflexTarget, IGreenHighPowerLaserTarget
    {
        public Target(TargetType targetType)
        {
            TargetType = targetType;
        }

        public TargetType TargetType { get; private set; }
        public bool UseLaserPointer { get; set; }
        public GreenHighPowerLaserMode LaserMode { get; set; }
    }

    public class TargetChangedEventArgs : EventArgs
    {
        public TargetChangedEventArgs(ITarget target)
        {
            Target = target;
        }

        public ITarget Target { get; private set; }
    }
}

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Live guidance figures for stakeout, given relative to the current heading towards the
    /// target.
    /// </summary>
    public interface IStakeoutProgressInfo
    {
        /// <summary>
        /// Distances ahead and to the left are signed, so negative values point back or to the
        /// right.
        /// </summary>
        double ToFront { get; } // 距离向前
        double ToLeft { get; } // 距离向左
        double HoriDist { get; } // 水平距离
        double SlopeDist { get; } // 与目标的直线距离
        double TurnAngle { get; } // 转角

        /// <summary>
        /// Height difference to the target.
        /// </summary>
        double VertOffset { get; } // 高程差

        /// <summary>
        /// Grid offsets are split into east and north parts.
        /// </summary>
        double GridXOffset { get; } // 东方向偏差
        double GridYOffset { get; } // 北方向偏差

        /// <summary>
        /// Reached is based on the horizontal tolerance.
        /// </summary>
        bool Reached { get; } //是否到达
        StakeoutGuideInfo guideInfo { get; } // guidance to the target
        StakeoutOffsetInfo offsetInfo { get; } // offset from an alignment; null for a point
    }

    /// <summary>
    /// Builds guidance from successive positions; the last position is kept so the direction of
    /// travel can be found.
    /// </summary>
    public interface IStakeoutCalculator : IStakeoutProgressInfo
    {
        /// <summary>
        /// Coordinates of the target.
        /// </summary>
        double[] DestPoint { get; }

        /// <summary>
        /// Current position and the one before it.
        /// </summary>
        double[] CurrPosition { get; }
        /// <summary>
        /// The previous position gives the heading used for the front and left figures.
        /// </summary>
        double[] PrePostion { get; }

        /// <summary>
        /// Horizontal distance within which Reached becomes true.
        /// </summary>
        double HTolerance { get; }

        /// <summary>
        /// Takes a new position and returns whether the target has been reached.
        /// </summary>
        bool Step(double x, double y, double z);
    }
}

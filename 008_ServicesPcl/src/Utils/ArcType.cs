namespace Services.Pcl.Utils
{
    /// <summary>
    /// Implicit values from 0; reordering changes the meaning of stored values.
    /// </summary>
    public enum ArcType
    {
        TwoPointsAndCenterPoints,
        TwoPointsAndRadius,
        ThreePoints,
        ArcCenter,
        ArcCutAtArc,
        ArcDeflection,
        ArcPoint,
        ArcRadius,
        By3Points,
        ByChord,
        ByRadius,
        CenterInsideChordCenter,
        CenterPoint,
        ThroughPP,
        ThroughRP,
        ThroughScrew,
    }

    public enum ArcCenterLiesAtChord
    {
        Left,
        Right,
    }
}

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
        // The names the screens, the map and the arc list use for the same three kinds.
        ArcCenter = TwoPointsAndCenterPoints,
        CenterInsideChordCenter = TwoPointsAndCenterPoints,
        CenterPoint = TwoPointsAndCenterPoints,
        ThroughRP = TwoPointsAndCenterPoints,
        ByRadius = TwoPointsAndCenterPoints,
        ArcDeflection = TwoPointsAndRadius,
        ArcRadius = TwoPointsAndRadius,
        ThroughPP = TwoPointsAndRadius,
        ByChord = TwoPointsAndRadius,
        ArcCutAtArc = ThreePoints,
        ArcPoint = ThreePoints,
        By3Points = ThreePoints,
        ThroughScrew = ThreePoints,
    }

    public enum ArcCenterLiesAtChord
    {
        Left,
        Right,
    }
}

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
    }

    public enum ArcCenterLiesAtChord
    {
        Left,
        Right,
    }
}

namespace Services.Pcl.Roads
{
    /// <summary>
    /// Members take implicit values from 0, so inserting one shifts every later value.
    /// </summary>
    public enum AlignmentHorizontalElementType
    {
        Line,
        Arc,
        Transition,
        Curve,
        Spiral,
    }
}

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
        // The app's names: its curve is the arc, its spiral the transition.
        Curve = Arc,
        Spiral = Transition,
    }
}

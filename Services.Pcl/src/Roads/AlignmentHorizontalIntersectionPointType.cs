namespace Services.Pcl.Roads
{
    /// <summary>
    /// Members take implicit values from 0, so reordering them changes how stored values are read
    /// back.
    /// </summary>
    public enum AlignmentHorizontalIntersectionPointType
    {
        StartPoint,
        IntersectionPoint,
        EndPoint,
        // The names the screens use: the start point (the only one with a station), a simple curve
        // (an intersection point with radius and spirals) and the end point.
        Start = StartPoint,
        Station = StartPoint,
        Simple = IntersectionPoint,
        Curve = IntersectionPoint,
        Finish = EndPoint,
    }
}

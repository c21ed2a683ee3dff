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
        Curve,
        Finish,
        PVI,
        Point,
        Simple,
        Start,
        Station,
        ZPC,
    }
}

namespace Services.Pcl.Roads
{
    /// <summary>
    /// Members take implicit values from 0; add new ones at the end to keep stored values stable.
    /// </summary>
    public enum AlignmentVerticalElementType
    {
        StartPoint,
        IntersectionPoint,
        EndPoint,
        Curve,
        Line,
        LinearGradeCurve,
        ParabolCurve,
        Spiral,
        Tangent,
        VerticalCurve,
        VerticalParabola,
    }
}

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
        Line,
        // The names the screens use: the start point (the vertical screen's "Curve", first and once), an
        // intersection point with a parabola of the given radius, and the end point (its "Grade", once).
        VerticalCurve = StartPoint,
        VerticalParabola = IntersectionPoint,
        Curve = IntersectionPoint,
        LinearGradeCurve = EndPoint,
    }
}

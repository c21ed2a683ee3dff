namespace Services.Pcl.Roads
{
    /// <summary>
    /// None is 0, so an unset value means no horizontal definition method has been chosen yet.
    /// </summary>
    public enum AlignmentHorizontalDefineMethod
    {
        None =0,
        PI,
        Element,
        Automatic,
        ByElement,
        ByIntersection,
        ByIntersectionPoint,
        BySegment,
        CadInterval,
        Downstream,
        ELE,
        INT,
        Intersections,
        InvalidMethod,
        LengthAndBearing,
        LineArc,
        LineLine,
        StartPointAzimuth,
        Upstream,
        XYFS,
    }
}

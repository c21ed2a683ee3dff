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
        Downstream,
        InvalidMethod,
        StartPointAzimuth,
        Upstream,
        XYFS,
        // The names the screens use for the two methods: by intersection points (PI) and by elements.
        ByIntersection = PI,
        ByIntersectionPoint = PI,
        INT = PI,
        Intersections = PI,
        LineLine = PI,
        ByElement = Element,
        BySegment = Element,
        ELE = Element,
        LineArc = Element,
        CadInterval = Element,
        LengthAndBearing = Element,
    }
}

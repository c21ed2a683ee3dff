namespace Services.Pcl.Poco
{
    /// <summary>
    /// TransitionPoco
    /// </summary>
    public class TransitionPoco : GeometryTransitionPoco
    {
        /// <summary>
        /// StartPoint
        /// </summary>
        public PointPoco StartPoint { get; set; }

        /// <summary>
        /// Interval
        /// </summary>
        public double Interval { get; set; }

        /// <summary>
        /// StartStation
        /// </summary>
        public double StartStation { get; set; }
    }
}

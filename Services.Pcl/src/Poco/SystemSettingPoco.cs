using Utils.Pcl;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// store system wide configuration data
    /// </summary>
    public class SystemSettingPoco : PocoBase
    {
        /// <summary>
        /// Units, decimal places, precision limits and other options shared by the whole app; none
        /// are created here and all may be null.
        /// </summary>
        public Unit Unit { get; set; }

        public DecimalCount DecimalCount { get; set; }

        public Precision Precision { get; set; }

        public Miscellaneous Miscellaneous { get; set; }
    }

    /// <summary>
    /// Default acceptance limits for measurements, set through the property initialisers.
    /// </summary>
    public class Precision
    {
        public double HPrecision { get; set; } = 0.015;
        public double VPrecision { get; set; } = 0.02;
        public double PDOP { get; set; } = 6d;

        /// <summary>
        /// The angle limits are equal by default; 0.0139 is stored as given, with no unit stated
        /// here.
        /// </summary>
        public double HorizontalAngle { get; set; } = 0.0139;
        public double VerticalAngle { get; set; } = 0.0139;
        public double SlopDistance { get; set; } = 0.02;
    }

    /// <summary>
    /// Options that fit no other settings group.
    /// </summary>
    public class Miscellaneous
    {

        //Descending Data Order
        public bool DataOrderDesending { get; set; }

        // This value will filter the InstrumentName when creating new project.
        // True: Not show the device ID; False: show it.
        public bool FilterInstrumentName { get; set; } = true;

        // True: measure with the camera view; False: without it.
        public bool UseCamera { get; set; }
    }
    
}

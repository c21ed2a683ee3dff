namespace Utils.Pcl
{
    /// <summary>
    /// Number of decimals shown for each kind of value.
    /// </summary>
    public class DecimalCount
    {
        public int Distance { get; set; }
        public int Area { get; set; }
        public int Angle { get; set; }
        public int Temperature { get; set; }
        public int Pressure { get; set; }
    }
}

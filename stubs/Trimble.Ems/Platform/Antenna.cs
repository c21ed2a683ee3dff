// Stand-in of the vendor SDK: GNSS antenna definitions (Trimble.Ems.Lsi.IAntenna) read from the library data file.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Trimble.Ems.Lsi
{
    public interface IAntenna
    {
        string Name { get; }
        int Type { get; }
        string[] MeasureMethod { get; }
        /// <summary>True when heights measured to this point are slant heights to the antenna rim.</summary>
        bool IsSlopeHeight(string method);
        /// <summary>Horizontal distance from the antenna axis to the measure point.</summary>
        double GetHOffsetWithMethod(string method);
        /// <summary>Vertical height of the phase centre above the mark: the measured height (a slant height reduced to the vertical) plus the vertical offset.</summary>
        double GetAntennaHeightOffset(string method, double measuredHeight);
    }

    internal class AntennaMeasurePoint
    {
        public string Method { get; set; }
        public bool Slope { get; set; }
        /// <summary>Horizontal offset from the antenna axis (m).</summary>
        public double HorizontalOffset { get; set; }
        /// <summary>Vertical offset from the measure point up to the phase centre (m).</summary>
        public double VerticalOffset { get; set; }
    }

    internal class AntennaDefinition : IAntenna
    {
        public string Name { get; set; }
        public int Type { get; set; }
        public List<AntennaMeasurePoint> MeasurePoints { get; set; } = new List<AntennaMeasurePoint>();

        public string[] MeasureMethod
        {
            get { return MeasurePoints.Select(x => x.Method).ToArray(); }
        }

        private AntennaMeasurePoint Point(string method)
        {
            return MeasurePoints.FirstOrDefault(x => x.Method == method) ?? MeasurePoints.First();
        }

        public bool IsSlopeHeight(string method)
        {
            return Point(method).Slope;
        }

        public double GetHOffsetWithMethod(string method)
        {
            return Point(method).HorizontalOffset;
        }

        public double GetAntennaHeightOffset(string method, double measuredHeight)
        {
            var point = Point(method);
            double vertical = point.Slope
                ? Math.Sqrt(Math.Max(0, measuredHeight * measuredHeight - point.HorizontalOffset * point.HorizontalOffset))
                : measuredHeight;
            return vertical + point.VerticalOffset;
        }
    }
}

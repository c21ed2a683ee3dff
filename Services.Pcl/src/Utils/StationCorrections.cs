/*
 * Holds the atmospheric and path corrections for a station: temperature, pressure, PPM, refraction
 * and curvature switches, refraction coefficient, reflective index and carrier wavelength.
 */
using System;

namespace Services.Pcl.Utils
{
    public class StationCorrections
    {
        /// <summary>
        /// Marks the numeric values as unset with NaN and turns both switches off; ReflectiveIndex
        /// and CarrierWaveLength stay 0.
        /// </summary>
        public StationCorrections()
        {
            this.Temperature = Double.NaN;
            this.Pressure = Double.NaN;
            this.PPM = Double.NaN;
            this.UseRefraction = false;
            this.Refraction = Double.NaN;
            this.UseCurvature = false;
        }

        public Double Temperature { get; set; }

        public Double Pressure { get; set; }

        public Double PPM { get; set; }

        public Boolean UseRefraction { get; set; }

        public Double Refraction { get; set; }

        public Boolean UseCurvature { get; set; }

        public Double ReflectiveIndex { get; set; }

        public Double CarrierWaveLength { get; set; }
    }
}

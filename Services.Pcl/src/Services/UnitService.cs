/*
 * Exposes angle and length unit conversions as a shared, injectable service. Every method forwards
 * its arguments unchanged to the matching extension method on double or string from the imported
 * libraries, and the class keeps no state of its own.
 */
using System;
using System.Composition;

using Services.Pcl.Interface;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Cross;

namespace Services.Pcl.Services
{
    [Shared, Export(typeof(IUnitService))]
    public class UnitService : ServiceBase, IUnitService
    {
        public string ToDms(double degree)
        {
            return degree.ToDms();
        }
        public double ToDegree(string dms)
        {
            return dms.ToDegree();
        }

        /// <summary>
        /// A null fromUnit is passed straight to the extension, which decides what it means.
        /// </summary>
        public double ToRadian(double angle, CrsUnit fromUnit = null)
        {
            return angle.ToRadian(fromUnit);
        }
        public double ToDegree(double angle, CrsUnit fromUnit = null)
        {
            return angle.ToDegree(fromUnit);
        }
        public double ToMeter(double length, CrsUnit fromUnit)
        {
            return length.ToMeter(fromUnit);
        }
        public double ToYard(double length, CrsUnit fromUnit)
        {
            return length.ToYard(fromUnit);
        }
        public double ToFoot(double length, CrsUnit fromUnit)
        {
            return length.ToFoot(fromUnit);
        }
        public double Convert(double value, CrsUnit fromUnit, CrsUnit toUnit)
        {
            return value.Convert(fromUnit, toUnit);
        }
    }
}

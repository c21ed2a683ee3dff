/*
 * Converts angles between degrees, DMS text and radians, and lengths to metres, yards or feet from
 * a CrsUnit; Convert takes any pair of units.
 */
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    public interface IUnitService : IService
    {
        #region angle
        string ToDms(double degree);

        double ToDegree(string dms);

        /// <summary>
        /// fromUnit may be omitted on both numeric angle conversions and then defaults to null.
        /// </summary>
        double ToRadian(double angle, CrsUnit fromUnit = null);

        double ToDegree(double angle, CrsUnit fromUnit = null);

        #endregion

        #region distance

        double ToMeter(double length, CrsUnit fromUnit);

        double ToYard(double length, CrsUnit fromUnit);

        double ToFoot(double length, CrsUnit fromUnit);

        #endregion

        #region Universal Processing

        double Convert(double value, CrsUnit fromUnit, CrsUnit toUnit);

        #endregion
    }
}

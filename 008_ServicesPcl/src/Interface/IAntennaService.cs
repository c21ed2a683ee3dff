using System;
using Trimble.Ems.Lsi;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System.Threading.Tasks;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// AntennaService
    /// </summary>
    public interface IAntennaService : IService
    {
        /// <summary>
        /// The antenna settings are per instrument series.
        /// </summary>
        AntennaPoco GetAntenna(InstrumentSeries serie);

        bool SetAntenna(AntennaPoco antennaPoco);

        /// <summary>
        /// Raised when antenna settings change.
        /// </summary>
        event Action<Antenna> OnAntennaSettingsChanged;

        void NotifyAntennaHeightUnitChanged(InstrumentSeries serie);
        
        Task<AntennaPoco> FindAntennaInfoById(int id);

        /// <summary>
        /// The offset depends on the antenna type and the measurement method, and is applied to the
        /// measured antenna height.
        /// </summary>
        double GetAntennaHeightOffset(int type, string method, double antennaHeight);

        double GetAntennaHeightOffset(AntennaPoco antennaPoco);

        double GetHOffsetWithMethod(int type, string method);

        /// <summary>
        /// Tells whether this type and method pair measures a slope height, not a vertical one.
        /// </summary>
        bool IsSlopeHeight(int type, string method);
    }
}

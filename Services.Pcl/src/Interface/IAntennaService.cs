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

        /// <summary>
        /// As for an antenna model, for an antenna given by its own horizontal and vertical
        /// offsets (a horizontal offset above 0 makes the height a slope height).
        /// </summary>
        double GetAntennaHeightOffset(double hOffset, double vOffset, double antennaHeight);

        double GetHOffsetWithMethod(int type, string method);

        /// <summary>
        /// Tells whether this type and method pair measures a slope height, not a vertical one.
        /// </summary>
        bool IsSlopeHeight(int type, string method);

        /// <summary>
        /// Vertical offset from the measure point of the method up to the phase centre.
        /// </summary>
        double GetVOffsetWithMethod(int type, string method);

        /// <summary>
        /// A height measured to a point off the antenna axis (horizontal offset above 0) is a
        /// slope height.
        /// </summary>
        bool IsSlopeHeight(double hOffset);
    }
}

// Stand-in of the vendor SDK's instrument managers: what the simulated receiver and total station share (status,
// its events, the battery of the device settings, subscriptions and the driver).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Bsi.Simulation;
using Trimble.Ems.Definition;

namespace Trimble.Ems.Lsi
{
    public abstract class SimulatedInstrumentManager
    {
        private InstrumentStatus status = InstrumentStatus.Disconnected;

        public event Action<InstrumentStatus> OnInstrumentStatusChanged;
        public event Action<PowerStatus> OnPowerStatusChanged;

        public InstrumentStatus InstrumentStatus
        {
            get { return status; }
        }

        public bool IsReady
        {
            get { return status == InstrumentStatus.Ready; }
        }

        public PowerStatus PowerStatus
        {
            get
            {
                int percent = Simulator.Settings.BatteryPercent;
                return new PowerStatus(PowerSourceType.Internal, percent, false, (percent <= 0 ? BatteryState.Empty : BatteryState.Normal).ToString());
            }
        }

        public IEnumerable<Subscription> GetSubscriptions()
        {
            return new List<Subscription>();
        }

        public Task<ReturnCode> StartDriver(DriverCategory category)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void StopDriver()
        {
        }

        protected void SetStatus(InstrumentStatus newStatus)
        {
            status = newStatus;
            OnInstrumentStatusChanged?.Invoke(newStatus);
        }

        /// <summary>Takes the new status, announcing first the step that leads to it (InstrumentInfoReady before Ready on
        /// a connect, InstrumentUnLink before Disconnected), as a device does.</summary>
        protected void SetStatus(InstrumentStatus newStatus, InstrumentStatus announcedFirst)
        {
            status = newStatus;
            OnInstrumentStatusChanged?.Invoke(announcedFirst);
            OnInstrumentStatusChanged?.Invoke(newStatus);
        }

        protected void RaisePowerStatusChanged()
        {
            OnPowerStatusChanged?.Invoke(PowerStatus);
        }
    }
}

// Stand-in of the vendor SDK (device links): the handheld's Bluetooth adapter. A scan finds the two
// simulated instruments; the adapter is on unless the device settings say otherwise.
using System;
using System.Collections.Generic;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;

namespace Trimble.Ems.Bsi.Device
{
    /// <summary>A Bluetooth device found by a scan.</summary>
    public interface IBluetoothDeviceDesc
    {
        string Name { get; }
        string Address { get; }
    }

    public interface IDeviceControlManager
    {
        event Action OnBluetoothStateOn;
        event Action OnBluetoothStateOff;
        string BluetoothAdaptername { get; }
        bool BluetoothState { get; }
        bool EnableBluetooth();
        void DisableBluetooth();
        Task<IReadOnlyList<IBluetoothDeviceDesc>> DiscoverBluetooth(Action<IBluetoothDeviceDesc> findDevice, CancellationToken cancellationToken);
    }

    public class BluetoothDeviceDesc : IBluetoothDeviceDesc
    {
        public BluetoothDeviceDesc(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
    }

    [Export(typeof(IDeviceControlManager))]
    [Shared]
    public class DeviceControlManager : IDeviceControlManager
    {
        public event Action OnBluetoothStateOn;
        public event Action OnBluetoothStateOff;

        public string BluetoothAdaptername
        {
            get { return "Handheld"; }
        }

        public bool BluetoothState
        {
            get { return Trimble.Ems.Bsi.Simulation.Simulator.BluetoothOn; }
        }

        public bool EnableBluetooth()
        {
            Trimble.Ems.Bsi.Simulation.Simulator.BluetoothOn = true;
            OnBluetoothStateOn?.Invoke();
            return true;
        }

        public void DisableBluetooth()
        {
            Trimble.Ems.Bsi.Simulation.Simulator.BluetoothOn = false;
            OnBluetoothStateOff?.Invoke();
        }

        /// <summary>Reports each simulated instrument as found, on the caller's thread, then the whole list.</summary>
        public Task<IReadOnlyList<IBluetoothDeviceDesc>> DiscoverBluetooth(Action<IBluetoothDeviceDesc> findDevice, CancellationToken cancellationToken)
        {
            var found = new List<IBluetoothDeviceDesc>();
            foreach (var device in Trimble.Ems.Bsi.Simulation.Simulator.Devices)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                found.Add(device);
                findDevice?.Invoke(device);
            }
            return Task.FromResult<IReadOnlyList<IBluetoothDeviceDesc>>(found);
        }
    }
}

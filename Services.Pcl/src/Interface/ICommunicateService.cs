/*
 * Declares Bluetooth control: switching the adapter on and off, reading its state, discovering
 * devices asynchronously, and raising events when it turns on or off.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Device;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    public interface ICommunicateService : IService
    {
        string BluetoothAdapterName { get; }

        void BluetoothSwitchOff();

        bool BluetoothSwitchOn();

        /// <summary>
        /// Found devices are passed to findDevice one by one while the task runs.
        /// </summary>
        Task<IReadOnlyList<IBluetoothDeviceDesc>> BluetoothDiscovery(Action<IBluetoothDeviceDesc> findDevice,
            CancellationToken cancellationToken);

        bool GetBluetoothStatus();

        event Action OnBluetoothStateOn;

        event Action OnBluetoothStateOff;
    }
}

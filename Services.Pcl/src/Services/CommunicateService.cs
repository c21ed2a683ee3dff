/*
 * Wraps a device-control manager for Bluetooth, relaying its on and off state events through this
 * class's own events and forwarding enable, disable, state, adapter-name and discovery calls. The
 * handlers attached in the constructor stay attached until ReleaseManagedResources removes them.
 * Discovery checks the current state first, so an adapter that is off gives an immediate empty
 * result.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;

using Trimble.Ems.Bsi.Device;
using Trimble.Ems.Lsi;
using Trimble.Ems.Cross;

using Services.Pcl.Interface;

namespace Services.Pcl.Services
{
    /// <summary>
    /// 无线蓝牙连接
    /// </summary>
    [Export(typeof(ICommunicateService))]
    [Shared]
    public class CommunicateService : ServiceBase, ICommunicateService
    {
        /// <summary>
        /// 设备控制接口
        /// </summary>
        private IDeviceControlManager deviceCtrlManager;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="deviceCtrlManager">设备控制接口</param>
        [ImportingConstructor]
        public CommunicateService(IDeviceControlManager deviceCtrlManager)
        {
            // The handlers attached here are removed in ReleaseManagedResources; until then the
            // manager holds references to this instance and keeps calling into it.
            this.deviceCtrlManager = deviceCtrlManager;
            this.deviceCtrlManager.OnBluetoothStateOn += BluetoothStateOn;
            this.deviceCtrlManager.OnBluetoothStateOff += BluetoothStateOff;
        }

        /// <summary>
        /// 释放托管资源
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            // Any exception while detaching is logged as text and swallowed, so release does not
            // throw from here.
            try
            {
                if (deviceCtrlManager != null)
                {
                    this.deviceCtrlManager.OnBluetoothStateOn -= BluetoothStateOn;
                    this.deviceCtrlManager.OnBluetoothStateOff -= BluetoothStateOff;
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// 监控蓝牙事件，蓝牙开启
        /// </summary>
        public event Action OnBluetoothStateOn;

        /// <summary>
        /// 监听蓝牙事件，蓝牙关闭
        /// </summary>
        public event Action OnBluetoothStateOff;

        /// <summary>
        /// 蓝牙开启调用的方法
        /// </summary>
        private void BluetoothStateOn()
        {
            // The null-conditional call makes a state change with no subscribers a no-op.
            OnBluetoothStateOn?.Invoke();
        }

        /// <summary>
        /// 蓝牙关闭调用的方法
        /// </summary>
        private void BluetoothStateOff()
        {
            OnBluetoothStateOff?.Invoke();
        }

        /// <summary>
        /// 蓝牙设备名称
        /// </summary>
        public string BluetoothAdapterName
        {
            get
            {
                return deviceCtrlManager.BluetoothAdaptername;
            }
        }

        /// <summary>
        /// 开启无线蓝牙连接
        /// </summary>
        /// <returns>是否开启成功</returns>
        public bool BluetoothSwitchOn()
        {
            return deviceCtrlManager.EnableBluetooth();
        }

        /// <summary>
        /// 关闭无线蓝牙连接
        /// </summary>
        public void BluetoothSwitchOff()
        {
            deviceCtrlManager.DisableBluetooth();
        }

        /// <summary>
        /// 蓝牙连接发现
        /// </summary>
        /// <param name="findDevice">发现设备的处理方法</param>
        /// <param name="cancellationToken">任务取消Token</param>
        /// <returns>任务结果存储了蓝牙发现的设备</returns>
        public Task<IReadOnlyList<IBluetoothDeviceDesc>> BluetoothDiscovery(Action<IBluetoothDeviceDesc> findDevice, CancellationToken cancellationToken)
        {
            // When Bluetooth is off, a completed task holding an empty list is returned without
            // starting discovery, so findDevice is never called. Otherwise the manager's own task
            // is returned as is, with cancellationToken passed through to it.
            if (!this.GetBluetoothStatus())
            {
                return Task.FromResult((IReadOnlyList<IBluetoothDeviceDesc>)new List<IBluetoothDeviceDesc>());
            }
            else
            {
                return deviceCtrlManager.DiscoverBluetooth(findDevice, cancellationToken);
            }
        }

        /// <summary>
        /// 获取蓝牙的状态
        /// </summary>
        /// <returns>蓝牙的状态</returns>
        public bool GetBluetoothStatus()
        {
            return deviceCtrlManager.BluetoothState;
        }
    }
}

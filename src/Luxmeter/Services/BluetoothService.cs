/*
 * Wraps the Plugin.BLE CrossBluetoothLE singleton for scanning, connecting, adapter state and
 * characteristic notifications. It keeps no state of its own: every call reads or changes the
 * shared adapter, so handlers attached here stay attached until they are removed. Most
 * subscriptions remove the handler before adding it, so repeated calls leave a single
 * subscription. GetCharacteristicsAsync expects a device already connected through
 * ConnectToDevice.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Luxmeter.Services
{
    public class BluetoothService : IBluetoothService
    {
        public bool CheckIsScanning => CrossBluetoothLE.Current.Adapter.IsScanning;

        public IReadOnlyList<IDevice> GetDiscoveredDevices => CrossBluetoothLE.Current.Adapter.DiscoveredDevices;

        public IReadOnlyList<IDevice> GetConnectedDevices => CrossBluetoothLE.Current.Adapter.ConnectedDevices;

        public async Task StartScanning(EventHandler<DeviceEventArgs> deviceDiscoveredHandler, int scanTimeout = 30000, EventHandler scanTimeoutElapsedHandler = null)
        {
            // When a scan is already running nothing changes, and the timeout and handlers passed
            // in are not applied.
            if (!CrossBluetoothLE.Current.Adapter.IsScanning)
            {
                // The timeout is in milliseconds, so the 30000 default is 30 seconds.
                CrossBluetoothLE.Current.Adapter.ScanTimeout = scanTimeout;
                // Removing before adding keeps one subscription per handler; removing a handler
                // that isn't attached does nothing, and a null handler is ignored.
                CrossBluetoothLE.Current.Adapter.DeviceDiscovered -= deviceDiscoveredHandler;
                CrossBluetoothLE.Current.Adapter.DeviceDiscovered += deviceDiscoveredHandler;
                CrossBluetoothLE.Current.Adapter.ScanTimeoutElapsed -= scanTimeoutElapsedHandler;
                CrossBluetoothLE.Current.Adapter.ScanTimeoutElapsed += scanTimeoutElapsedHandler;
                CrossBluetoothLE.Current.Adapter.ScanMode = ScanMode.LowPower;
                await CrossBluetoothLE.Current.Adapter.StartScanningForDevicesAsync();
            }
        }

        public async Task StopScanning(EventHandler<DeviceEventArgs> deviceDiscoveredHandler = null, EventHandler scanTimeoutElapsedHandler = null)
        {
            // Handlers are removed only when given, and the scan is stopped only if one is
            // running, so calling this while idle does nothing else.
            if (deviceDiscoveredHandler != null) { CrossBluetoothLE.Current.Adapter.DeviceDiscovered -= deviceDiscoveredHandler; }
            if (scanTimeoutElapsedHandler != null) { CrossBluetoothLE.Current.Adapter.ScanTimeoutElapsed -= scanTimeoutElapsedHandler; }
            if (CrossBluetoothLE.Current.Adapter.IsScanning) { await CrossBluetoothLE.Current.Adapter.StopScanningForDevicesAsync(); }
        }

        public async Task ConnectToDevice(IDevice device)
        {
            await CrossBluetoothLE.Current.Adapter.ConnectToDeviceAsync(device);
        }
        public async Task DisconnectDevice(IDevice device)
        {
            await CrossBluetoothLE.Current.Adapter.DisconnectDeviceAsync(device);
        }

        public bool IsBluetoothLowEnergyAvailable => CrossBluetoothLE.Current.IsAvailable
                                                  && CrossBluetoothLE.Current.State != BluetoothState.Unavailable;
        /// <summary>
        /// TurningOn counts as on, so this can be true before the adapter is ready.
        /// </summary>
        public bool IsBluetoothOn => CrossBluetoothLE.Current.State == BluetoothState.On
                                  || CrossBluetoothLE.Current.State == BluetoothState.TurningOn;

        /// <summary>
        /// An Unknown state is read as the state not yet being loaded.
        /// </summary>
        public bool IsBluetoothNotLoaded => CrossBluetoothLE.Current.State == BluetoothState.Unknown;

        public void BluetoothStateChanged(EventHandlerState eventHandlerState, EventHandler<BluetoothStateChangedArgs> bluetoothStateChangedHandler)
        {
            // Add does not remove first, so each Add attaches another copy; any value other than
            // Add or Remove does nothing.
            switch (eventHandlerState)
            {
                case EventHandlerState.Add:
                    CrossBluetoothLE.Current.StateChanged += bluetoothStateChangedHandler;
                    break;
                case EventHandlerState.Remove:
                    CrossBluetoothLE.Current.StateChanged -= bluetoothStateChangedHandler;
                    break;
            }
        }

        public async Task GetCharacteristicsAsync(IDevice connectedDevice, Guid serviceGuid, Guid characteristicGuid, EventHandler<CharacteristicUpdatedEventArgs> characteristicUpdatedHandler)
        {
            // Asks for a 256-byte MTU before looking up the service; the device may grant less.
            await connectedDevice.RequestMtuAsync(256);
            var service = await connectedDevice.GetServiceAsync(serviceGuid);

            // A missing service or characteristic ends the call silently, with no error and no
            // subscription.
            if (service == null)
            {
                return;
            }

            var readData = await service.GetCharacteristicAsync(characteristicGuid);
            if (readData != null)
            {
                readData.ValueUpdated -= characteristicUpdatedHandler;
                readData.ValueUpdated += characteristicUpdatedHandler;
                // Starts notifications so that ValueUpdated fires on each new value.
                await readData.StartUpdatesAsync();
            }
        }

        public async Task DetachCharacteristicsAsync(IDevice connectedDevice, Guid serviceGuid, Guid characteristicGuid, EventHandler<CharacteristicUpdatedEventArgs> characteristicUpdatedHandler)
        {
            var service = await connectedDevice.GetServiceAsync(serviceGuid);

            if (service == null)
            {
                return;
            }

            var readData = await service.GetCharacteristicAsync(characteristicGuid);
            if (readData != null)
            {
                // Only unsubscribes the handler; StopUpdatesAsync is not called here.
                readData.ValueUpdated -= characteristicUpdatedHandler;
            }
        }
        public void DeviceConnected(EventHandler<DeviceEventArgs> deviceConnectedHandler)
        {
            // The three device-event methods here all remove and then add, so calling them again
            // keeps one subscription.
            CrossBluetoothLE.Current.Adapter.DeviceConnected -= deviceConnectedHandler;
            CrossBluetoothLE.Current.Adapter.DeviceConnected += deviceConnectedHandler;
        }
        public void DeviceConnectionLost(EventHandler<DeviceErrorEventArgs> deviceConnectionLostHandler)
        {
            CrossBluetoothLE.Current.Adapter.DeviceConnectionLost -= deviceConnectionLostHandler;
            CrossBluetoothLE.Current.Adapter.DeviceConnectionLost += deviceConnectionLostHandler;
        }
        public void DeviceDisconnected(EventHandler<DeviceEventArgs> deviceDisconnectedHandler)
        {
            CrossBluetoothLE.Current.Adapter.DeviceDisconnected -= deviceDisconnectedHandler;
            CrossBluetoothLE.Current.Adapter.DeviceDisconnected += deviceDisconnectedHandler;
        }
    }
}

/*
 * Contract for Bluetooth Low Energy access using Plugin.BLE types. It covers scanning with
 * caller-supplied discovery and timeout handlers, connecting and disconnecting devices, reading
 * adapter state, and subscribing to characteristic updates. Callers wire events by passing
 * handlers to these methods, since the contract exposes no events of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Luxmeter.Services
{
    /// <summary>
    /// Chooses whether BluetoothStateChanged attaches or detaches the given handler.
    /// </summary>
    public enum EventHandlerState
    {
        Add,
        Remove
    }

    public interface IBluetoothService
    {
        bool CheckIsScanning { get; }
        IReadOnlyList<IDevice> GetDiscoveredDevices { get; }
        IReadOnlyList<IDevice> GetConnectedDevices { get; }

        /// <summary>
        /// scanTimeout defaults to 30000, and the timeout handler is optional.
        /// </summary>
        Task StartScanning(EventHandler<DeviceEventArgs> deviceDiscoveredHandler, int scanTimeout = 30000, EventHandler scanTimeoutElapsedHandler = null);
        Task StopScanning(EventHandler<DeviceEventArgs> deviceDiscoveredHandler = null, EventHandler scanTimeoutElapsedHandler = null);
        Task ConnectToDevice(IDevice device);
        Task DisconnectDevice(IDevice device);
        bool IsBluetoothLowEnergyAvailable { get; }
        bool IsBluetoothOn { get; }
        bool IsBluetoothNotLoaded { get; }
        void BluetoothStateChanged(EventHandlerState eventHandlerState, EventHandler<BluetoothStateChangedArgs> bluetoothStateChangedHandler);
        /// <summary>
        /// Takes the same arguments as DetachCharacteristicsAsync, so callers can pass the same
        /// device, GUIDs and handler to both.
        /// </summary>
        Task GetCharacteristicsAsync(IDevice connectedDevice, Guid serviceGuid, Guid characteristicGuid, EventHandler<CharacteristicUpdatedEventArgs> characteristicUpdatedHandler);
        Task DetachCharacteristicsAsync(IDevice connectedDevice, Guid serviceGuid, Guid characteristicGuid, EventHandler<CharacteristicUpdatedEventArgs> characteristicUpdatedHandler);
        void DeviceConnected(EventHandler<DeviceEventArgs> deviceConnectedHandler);
        void DeviceConnectionLost(EventHandler<DeviceErrorEventArgs> deviceConnectionLostHandler);
        void DeviceDisconnected(EventHandler<DeviceEventArgs> deviceDisconnectedHandler);
    }
}

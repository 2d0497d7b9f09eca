using System;

namespace Luxmeter.Models
{
    /// <summary>
    /// A fault the device reports in its status word, with the serial number and battery level of
    /// the packet that carried it.
    /// </summary>
    public abstract class DeviceException : Exception
    {
        public ushort SerialNumber { get; }
        public ushort BatteryLevel { get; }

        protected DeviceException(string fault, ushort serialNumber, ushort batteryLevel)
            : base($"{fault} (sensor {serialNumber}, battery level {batteryLevel})")
        {
            SerialNumber = serialNumber;
            BatteryLevel = batteryLevel;
        }
    }

    public class BatteryException : DeviceException
    {
        public BatteryException(ushort serialNumber, ushort batteryLevel)
            : base("Battery level is low", serialNumber, batteryLevel) { }
    }

    public class LightColorModuleException : DeviceException
    {
        public LightColorModuleException(ushort serialNumber, ushort batteryLevel)
            : base("Light/colour module error", serialNumber, batteryLevel) { }
    }

    public class PhotodiodeException : DeviceException
    {
        public PhotodiodeException(ushort serialNumber, ushort batteryLevel)
            : base("Photodiode error", serialNumber, batteryLevel) { }
    }
}

/*
 * Bindable device state for the UI: error flags, a low-battery flag, the raw battery level and the
 * serial number, each raising change notifications through Prism's SetProperty.
 */
using Prism.Mvvm;

namespace Luxmeter.Models
{
    public class DeviceStatus : BindableBase
    {
        private bool _photodiodeError;
        private bool _lightColorModuleError;
        private bool _lowBattery;
        private ushort _batteryLevel;
        private ushort _serialNumber;

        /// <summary>
        /// Maps the raw level linearly from 300–420 onto 0–100, clamped at both ends and truncated;
        /// 360 gives 50.
        /// </summary>
        public int BatteryLevelPercentage => BatteryLevel <= 300 ? 0 : (BatteryLevel >= 420 ? 100 : (int)((BatteryLevel - 300d) / 120d * 100d));

        public bool PhotodiodeError
        {
            get => _photodiodeError;
            set => SetProperty(ref _photodiodeError, value);
        }

        public bool LightColorModuleError
        {
            get => _lightColorModuleError;
            set => SetProperty(ref _lightColorModuleError, value);
        }

        public bool LowBattery
        {
            get => _lowBattery;
            set => SetProperty(ref _lowBattery, value);
        }

        public ushort BatteryLevel
        {
            get => _batteryLevel;
            // The percentage is computed, so its notification is raised here; Prism runs this
            // callback only when the level actually changes.
            set => SetProperty(ref _batteryLevel, value, () => RaisePropertyChanged(nameof(BatteryLevelPercentage)));
        }

        public ushort SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }
    }
}

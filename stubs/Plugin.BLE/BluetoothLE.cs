// Stand-in for Plugin.BLE (not served here): the phone's Bluetooth LE radio with one simulated light meter, set
// from the environment and read when needed: LUXMETER_BLE_DEVICE (its packet file; unset: no meter is found),
// LUXMETER_BLE_NAME (its advertised name, Opto-Scaner by default), LUXMETER_BLE_STATE (On, Off or Unavailable;
// On by default). Events come on background threads, as from a radio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        private static readonly Lazy<IBluetoothLE> Radio = new Lazy<IBluetoothLE>(() => new BluetoothLE());

        public static IBluetoothLE Current => Radio.Value;
    }

    internal sealed class BluetoothLE : IBluetoothLE
    {
        private readonly object _gate = new object();
        private EventHandler<BluetoothStateChangedArgs> _stateChanged;
        private Timer _watch;
        private BluetoothState _lastState;

        public BluetoothLE()
        {
            Adapter = new Adapter(this);
        }

        /// <summary>LUXMETER_BLE_STATE, On when unset; a value that names no state reads as Unknown.</summary>
        public BluetoothState State
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("LUXMETER_BLE_STATE");
                if (string.IsNullOrWhiteSpace(text))
                {
                    return BluetoothState.On;
                }
                return Enum.TryParse(text.Trim(), true, out BluetoothState state) && Enum.IsDefined(typeof(BluetoothState), state)
                    ? state
                    : BluetoothState.Unknown;
            }
        }

        public bool IsAvailable => State != BluetoothState.Unavailable;

        public IAdapter Adapter { get; }

        /// <summary>Raised when the state changes; while anyone listens the state is looked at four times a second.</summary>
        public event EventHandler<BluetoothStateChangedArgs> StateChanged
        {
            add
            {
                lock (_gate)
                {
                    if (_stateChanged == null && value != null)
                    {
                        _lastState = State;
                        _watch = new Timer(_ => CheckState(), null, 250, 250);
                    }
                    _stateChanged += value;
                }
            }
            remove
            {
                lock (_gate)
                {
                    _stateChanged -= value;
                    if (_stateChanged == null)
                    {
                        _watch?.Dispose();
                        _watch = null;
                    }
                }
            }
        }

        private void CheckState()
        {
            EventHandler<BluetoothStateChangedArgs> handlers;
            BluetoothStateChangedArgs args;
            lock (_gate)
            {
                var state = State;
                if (state == _lastState || _stateChanged == null)
                {
                    return;
                }
                args = new BluetoothStateChangedArgs(_lastState, state);
                _lastState = state;
                handlers = _stateChanged;
            }
            Events.Raise(handlers, this, args);
        }
    }

    internal static class Events
    {
        public static void Raise<TArgs>(EventHandler<TArgs> handlers, object sender, TArgs args) =>
            Each(handlers, handler => ((EventHandler<TArgs>)handler)(sender, args));

        public static void Raise(EventHandler handlers, object sender, System.EventArgs args) =>
            Each(handlers, handler => ((EventHandler)handler)(sender, args));

        /// <summary>Calls each handler; one that throws is reported on standard error and the others still run.</summary>
        private static void Each(Delegate handlers, Action<Delegate> call)
        {
            foreach (var handler in handlers?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"Plugin.BLE: an event handler threw {e}");
                }
            }
        }
    }

    internal sealed class Adapter : IAdapter
    {
        private readonly object _gate = new object();
        private readonly BluetoothLE _radio;
        private readonly List<IDevice> _discovered = new List<IDevice>();
        private readonly List<IDevice> _connected = new List<IDevice>();
        private CancellationTokenSource _scan;
        private Task _scanTask;

        public Adapter(BluetoothLE radio)
        {
            _radio = radio;
        }

        public bool IsScanning
        {
            get { lock (_gate) { return _scanTask != null; } }
        }

        public int ScanTimeout { get; set; } = 10000;

        /// <summary>
        /// ScanMode is kept but never read in this stub, while Plugin.BLE passes it to the platform
        /// scanner.
        /// </summary>
        public ScanMode ScanMode { get; set; } = ScanMode.LowPower;

        public IReadOnlyList<IDevice> DiscoveredDevices
        {
            get { lock (_gate) { return _discovered.ToArray(); } }
        }

        public IReadOnlyList<IDevice> ConnectedDevices
        {
            get { lock (_gate) { return _connected.ToArray(); } }
        }

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        public event EventHandler ScanTimeoutElapsed;

        public Task StartScanningForDevicesAsync(ScanFilterOptions scanFilterOptions = null, CancellationToken cancellationToken = default)
        {
            lock (_gate)
            {
                if (_scanTask != null)
                {
                    return Task.CompletedTask;
                }
                _discovered.Clear();
                var scan = _scan = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                var timeout = Math.Max(0, ScanTimeout);
                // Of the filter options, only DeviceNames is applied here; the library's other
                // filters, such as service UUIDs or device addresses, do not narrow what this stub
                // reports.
                return _scanTask = Task.Run(() => ScanAsync(scan, timeout, scanFilterOptions?.DeviceNames));
            }
        }

        /// <summary>Stops the scan; the task ends when it has stopped.</summary>
        public Task StopScanningForDevicesAsync()
        {
            Task scanTask;
            CancellationTokenSource scan;
            lock (_gate)
            {
                scanTask = _scanTask;
                scan = _scan;
            }
            scan?.Cancel();
            return scanTask ?? Task.CompletedTask;
        }

        /// <summary>Hears the meter about 0.3 s into the scan and keeps listening until stopped or timed out.</summary>
        private async Task ScanAsync(CancellationTokenSource scan, int timeout, string[] names)
        {
            _ = HearMeterAsync(scan.Token, names);
            var timedOut = false;
            try
            {
                await Task.Delay(timeout, scan.Token).ConfigureAwait(false);
                timedOut = true;
                scan.Cancel();
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                lock (_gate)
                {
                    if (_scan == scan)
                    {
                        _scan = null;
                        _scanTask = null;
                    }
                }
            }
            if (timedOut)
            {
                Events.Raise(ScanTimeoutElapsed, this, System.EventArgs.Empty);
            }
        }

        private async Task HearMeterAsync(CancellationToken token, string[] names)
        {
            try
            {
                await Task.Delay(300, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            var meter = Meter.Advertising(this);
            if (meter == null || names != null && names.Length > 0 && !names.Contains(meter.Name))
            {
                return;
            }
            lock (_gate)
            {
                // A meter that is connected does not advertise.
                if (token.IsCancellationRequested || _connected.Any(d => d.Id == meter.Id))
                {
                    return;
                }
                _discovered.Add(meter);
            }
            Events.Raise(DeviceDiscovered, this, new DeviceEventArgs { Device = meter });
        }

        public async Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default)
        {
            var meter = device as Meter ?? throw new ArgumentException("Only a device found by this adapter can be connected.", nameof(device));
            if (_radio.State != BluetoothState.On)
            {
                throw new DeviceConnectionException(meter.Id, meter.Name, "Bluetooth is not on.");
            }
            lock (_gate)
            {
                if (_connected.Contains(meter))
                {
                    return;
                }
            }
            await Task.Delay(200, cancellationToken).ConfigureAwait(false);
            lock (_gate)
            {
                if (_connected.Contains(meter))
                {
                    return;
                }
                _connected.Add(meter);
                meter.Connected = true;
            }
            Events.Raise(DeviceConnected, this, new DeviceEventArgs { Device = meter });
        }

        public async Task DisconnectDeviceAsync(IDevice device)
        {
            var meter = device as Meter ?? throw new ArgumentException("Only a device found by this adapter can be disconnected.", nameof(device));
            lock (_gate)
            {
                if (!_connected.Contains(meter))
                {
                    return;
                }
            }
            meter.StopStreaming();
            await Task.Delay(50).ConfigureAwait(false);
            if (Drop(meter))
            {
                Events.Raise(DeviceDisconnected, this, new DeviceEventArgs { Device = meter });
            }
        }

        /// <summary>The meter went out of reach: it is no longer connected and DeviceConnectionLost is raised.</summary>
        internal void Lose(Meter meter)
        {
            if (Drop(meter))
            {
                Events.Raise(DeviceConnectionLost, this, new DeviceErrorEventArgs { Device = meter, ErrorMessage = "The connection to the device was lost." });
            }
        }

        private bool Drop(Meter meter)
        {
            bool removed;
            lock (_gate)
            {
                meter.Connected = false;
                removed = _connected.Remove(meter);
            }
            meter.StopStreaming();
            return removed;
        }
    }

    /// <summary>The simulated light meter: one data service with one notifying characteristic.</summary>
    internal sealed class Meter : IDevice
    {
        public static readonly Guid DataService = Guid.Parse("00001f10-0000-1000-8000-00805f9b34fb");
        public static readonly Guid DataCharacteristic = Guid.Parse("00001f1f-0000-1000-8000-00805f9b34fb");

        private readonly object _gate = new object();
        private readonly Adapter _adapter;
        private readonly string _packetFile;
        private readonly MeterService _service;
        private CancellationTokenSource _stream;
        private bool _servicesKnown;

        private Meter(Adapter adapter, string name, string packetFile)
        {
            _adapter = adapter;
            _packetFile = packetFile;
            Name = name;
            // The Id here is derived from the advertised name, so two meters given one name share
            // an Id; Plugin.BLE on Android builds it from the device's hardware address instead.
            Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name)));
            _service = new MeterService(this);
        }

        /// <summary>The meter heard now, or null: none is set up, or the radio is not on.</summary>
        public static Meter Advertising(Adapter adapter)
        {
            var packetFile = Environment.GetEnvironmentVariable("LUXMETER_BLE_DEVICE");
            if (string.IsNullOrEmpty(packetFile) || CrossBluetoothLE.Current.State != BluetoothState.On)
            {
                return null;
            }
            var name = Environment.GetEnvironmentVariable("LUXMETER_BLE_NAME");
            return new Meter(adapter, string.IsNullOrEmpty(name) ? "Opto-Scaner" : name, packetFile);
        }

        public Guid Id { get; }

        public string Name { get; }

        internal bool Connected { get; set; }

        public Task<int> RequestMtuAsync(int requestValue) => Task.FromResult(Connected ? Math.Clamp(requestValue, 23, 517) : -1);

        /// <summary>Services are discovered over a connection; once known they are remembered.</summary>
        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            lock (_gate)
            {
                if (!Connected && !_servicesKnown)
                {
                    throw new InvalidOperationException($"{Name} is not connected.");
                }
                _servicesKnown = true;
            }
            return Task.FromResult<IService>(id == DataService ? _service : null);
        }

        /// <summary>
        /// Starts sending the packet file (LUXMETER_BLE_DEVICE now, else the file set when the meter was found), one
        /// line every 100 ms; once per connection, so a second call while connected changes nothing.
        /// </summary>
        internal void StartStreaming()
        {
            lock (_gate)
            {
                if (!Connected)
                {
                    throw new InvalidOperationException($"{Name} is not connected.");
                }
                if (_stream != null)
                {
                    return;
                }
                var path = Environment.GetEnvironmentVariable("LUXMETER_BLE_DEVICE");
                var packets = ReadPackets(string.IsNullOrEmpty(path) ? _packetFile : path);
                var stream = _stream = new CancellationTokenSource();
                Task.Run(() => StreamAsync(packets, stream.Token));
            }
        }

        internal void StopStreaming()
        {
            lock (_gate)
            {
                _stream?.Cancel();
                _stream = null;
            }
        }

        private async Task StreamAsync(List<byte[]> packets, CancellationToken token)
        {
            foreach (var packet in packets)
            {
                try
                {
                    await Task.Delay(100, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                if (packet == null)
                {
                    _adapter.Lose(this);
                    return;
                }
                _service.Characteristic.Send(packet);
                if (token.IsCancellationRequested)
                {
                    return;
                }
            }
        }

        /// <summary>Packets as hex bytes, one a line (spaces optional); '#' lines and blank lines are skipped,
        /// and a line 'lost' (null here) drops the connection.</summary>
        private static List<byte[]> ReadPackets(string path)
        {
            var packets = new List<byte[]>();
            var number = 0;
            foreach (var raw in File.ReadLines(path))
            {
                number++;
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.Equals("lost", StringComparison.OrdinalIgnoreCase))
                {
                    packets.Add(null);
                    continue;
                }
                var hex = Regex.Replace(line, @"\s+", "");
                if (hex.Length % 2 != 0 || !Regex.IsMatch(hex, "^[0-9A-Fa-f]*$"))
                {
                    throw new FormatException($"{path}:{number}: not a packet of hex bytes: {line}");
                }
                packets.Add(Convert.FromHexString(hex));
            }
            return packets;
        }
    }

    internal sealed class MeterService : IService
    {
        public MeterService(Meter meter)
        {
            Device = meter;
            Characteristic = new MeterCharacteristic(this, meter);
        }

        public Guid Id => Meter.DataService;

        public IDevice Device { get; }

        internal MeterCharacteristic Characteristic { get; }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id) =>
            Task.FromResult<ICharacteristic>(id == Meter.DataCharacteristic ? Characteristic : null);
    }

    internal sealed class MeterCharacteristic : ICharacteristic
    {
        private readonly Meter _meter;

        public MeterCharacteristic(IService service, Meter meter)
        {
            Service = service;
            _meter = meter;
        }

        public Guid Id => Meter.DataCharacteristic;

        public IService Service { get; }

        public byte[] Value { get; private set; } = new byte[0];

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// This stub writes no notification descriptor and makes no check that the characteristic
        /// can notify: the call only starts the packet stream, and it throws if the meter is not
        /// connected.
        /// </summary>
        public Task StartUpdatesAsync(CancellationToken cancellationToken = default)
        {
            _meter.StartStreaming();
            return Task.CompletedTask;
        }

        internal void Send(byte[] packet)
        {
            Value = packet;
            Events.Raise(ValueUpdated, this, new CharacteristicUpdatedEventArgs(this));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Luxmeter.Services;
using Luxmeter.ViewModels;
using Plugin.BLE;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Luxmeter.Tests
{
    /// <summary>
    /// Each test gets a fresh home folder (preferences, reports), no meter connected and the phone's
    /// standard output and error captured, then launches the app on the Phone as a user would.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        private static readonly object ConsoleLock = new object();
        private readonly StringWriter _out = new StringWriter();
        private readonly StringWriter _error = new StringWriter();
        private readonly TextWriter _oldOut = Console.Out;
        private readonly TextWriter _oldError = Console.Error;

        protected readonly string Home = Directory.CreateTempSubdirectory("luxmeter-home").FullName;
        protected global::Phone.Phone Phone;

        protected PhoneTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            foreach (var name in new[] { "LUXMETER_BLE_DEVICE", "LUXMETER_BLE_NAME", "LUXMETER_BLE_STATE", "ANDROID_SDK_INT" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            Console.SetOut(TextWriter.Synchronized(_out));
            Console.SetError(TextWriter.Synchronized(_error));
        }

        public void Dispose()
        {
            var adapter = CrossBluetoothLE.Current.Adapter;
            foreach (var device in adapter.ConnectedDevices.ToList())
            {
                adapter.DisconnectDeviceAsync(device).Wait();
            }
            Console.SetOut(_oldOut);
            Console.SetError(_oldError);
        }

        /// <summary>What the app handed to other apps (browser, e-mail, file viewer) so far.</summary>
        protected string Output => _out.ToString();

        /// <summary>What the app reported to App Center so far.</summary>
        protected string Reported => _error.ToString();

        protected MainViewModel Main => (MainViewModel)Application.Current.MainPage.BindingContext;

        protected IStorageService Storage { get; } = new StorageService();

        /// <summary>The named element of the first shown view of type TView, as the Phone's renderers made it.</summary>
        protected static TElement Find<TView, TElement>(string name) where TView : Element where TElement : Element =>
            Tree(Application.Current.MainPage).OfType<TView>().First().FindByName<TElement>(name);

        private static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        /// <summary>Launches the app; with a filter mode given, the first-start popup is answered first.</summary>
        protected void Launch(bool? useNewFilter = false)
        {
            if (useNewFilter.HasValue)
            {
                Storage.StoreData(SettingType.UseNewFilter, useNewFilter.Value);
            }
            Phone = global::Phone.Phone.Launch();
        }

        protected void Tap(string text) => Phone.Tap(Phone.Find(text));

        protected string Screen => Phone.Screen;

        /// <summary>Connects to the meter the way a user does: the Bluetooth button, then waiting for the scan.</summary>
        protected void Connect()
        {
            Tap(Icon.Bluetooth);
            Phone.Wait(3);
        }

        /// <summary>Opens Flicker, connects there and taps its Start, which starts the meter and reads flicker.</summary>
        protected void MeasureOnFlickerTab(double seconds)
        {
            Tap("Flicker");
            Connect();
            Tap("Start");
            Phone.Wait(seconds);
        }

        /// <summary>Writes the meter's packet file and makes it the simulated meter.</summary>
        protected void Meter(params string[] packets)
        {
            var path = Path.Combine(Home, "meter.txt");
            File.WriteAllLines(path, packets);
            Environment.SetEnvironmentVariable("LUXMETER_BLE_DEVICE", path);
        }

        /// <summary>The app's icons as the screen shows them, by code point.</summary>
        protected static class Icon
        {
            public static readonly string Back = Shown(IconFont.ArrowLeft);
            public static readonly string Bluetooth = Shown(IconFont.Bluetooth);
            public static readonly string Check = Shown(IconFont.Check);
            public static readonly string Settings = Shown(IconFont.Settings);
            public static readonly string Close = Shown(IconFont.Cross);

            private static string Shown(string glyph) => $"U+{(int)glyph[0]:X4}";
        }
    }

    /// <summary>The meter's packets, laid out as MainViewModel reads them, in hex.</summary>
    public static class Packet
    {
        public const ushort Healthy = 0x0D68; // battery level 360 (50 %), both modules working
        public const ushort LowBattery = Healthy | 0x0200;
        public const ushort LightColorModuleError = Healthy & ~0x0400;
        public const ushort PhotodiodeError = Healthy & ~0x0800;

        public static readonly float[] Colors = { 10, 20, 30, 40, 50, 60 };
        public static readonly ushort[] Raw = { 100, 800, 1000, 100, 100, 1200 };

        /// <summary>46 bytes: indicator, type 1, counter, serial, status, six floats, six raw values, temperature.</summary>
        public static string Photometry(ushort counter, ushort status = Healthy, float[] colors = null, ushort[] raw = null)
        {
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write((byte)0xAA);
            writer.Write((byte)0x01);
            writer.Write(counter);
            writer.Write((ushort)1234);
            writer.Write(status);
            foreach (var color in colors ?? Colors) writer.Write(color);
            foreach (var value in raw ?? Raw) writer.Write(value);
            writer.Write((short)25);
            return Hex(stream);
        }

        /// <summary>A light of 1000 at its brightest and 100 at its dimmest, repeating every 120 samples.</summary>
        public static ushort Sine(int i) => Sine(i, 120);

        public static ushort Sine(int i, int period) => (ushort)Math.Round(550 + 450 * Math.Sin(2 * Math.PI * i / period));

        /// <summary>198 bytes: indicator, type 2, counter, header, iteration, 96 samples.</summary>
        public static string Flicker(int iteration, Func<int, ushort> sample)
        {
            using var stream = new MemoryStream();
            using var writer = new BinaryWriter(stream);
            writer.Write((byte)0xAA);
            writer.Write((byte)0x02);
            writer.Write((ushort)iteration);
            writer.Write((byte)0);
            writer.Write((byte)iteration);
            for (int i = 0; i < 96; i++) writer.Write(sample((iteration - 1) * 96 + i));
            return Hex(stream);
        }

        /// <summary>Packets counted from 1; the first after start is dropped by the app.</summary>
        public static string[] PhotometrySeries(int count, ushort status = Healthy, float[] colors = null) =>
            Enumerable.Range(1, count).Select(i => Photometry((ushort)i, status, colors)).ToArray();

        /// <summary>One measuring cycle: the flicker packets with these iterations (1 to 10 when none are given), in this order.</summary>
        public static string[] FlickerCycle(Func<int, ushort> sample, params int[] iterations) =>
            (iterations.Length == 0 ? Enumerable.Range(1, 10) : iterations).Select(i => Flicker(i, sample)).ToArray();

        private static string Hex(MemoryStream stream) => string.Join(" ", stream.ToArray().Select(b => b.ToString("x2")));
    }
}

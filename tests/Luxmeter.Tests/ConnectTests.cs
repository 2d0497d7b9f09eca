/*
 * Exercises connecting to the meter through the app's Bluetooth icon. Each test sets the meter's
 * advertised name or the adapter state through environment variables where needed, queues the
 * packets the meter sends, launches and taps. It then checks the text on screen, the connection
 * flags of the photometry and flicker models, and the adapter's devices and scan state, each at
 * the point in the Phone.Wait calls where it is placed.
 */
using System;
using Plugin.BLE;
using Xunit;

namespace Luxmeter.Tests
{
    public class ConnectTests : PhoneTest
    {
        [Fact]
        public void ConnectFindsTheMeterAndReturnsToTheMainPage()
        {
            Meter(Packet.PhotometrySeries(3));
            Launch();

            Tap(Icon.Bluetooth);
            Assert.Contains("Trying to connect to the sensor", Screen);

            // Right after the tap only the progress message is expected; three seconds later the
            // scan must have connected, with the app back on MainPage, both tabs marked connected
            // and one device on the adapter.
            Phone.Wait(3);
            Assert.DoesNotContain("Trying to connect", Screen);
            Assert.StartsWith("MainPage", Screen);
            Assert.True(Main.PhotometryModel.IsDeviceConnected);
            Assert.True(Main.FlickeringModel.IsDeviceConnected);
            Assert.Single(CrossBluetoothLE.Current.Adapter.ConnectedDevices);
        }

        [Theory]
        [InlineData("fSample")]
        [InlineData("VSAMPLE")]
        public void EveryAcceptedNameConnectsWhateverItsCase(string name)
        {
            // The two names differ from each other in letter case, so both connect only if the
            // match on the advertised name ignores case.
            Environment.SetEnvironmentVariable("LUXMETER_BLE_NAME", name);
            Meter(Packet.PhotometrySeries(3));
            Launch();
            Connect();
            Assert.True(Main.PhotometryModel.IsDeviceConnected);

            // A second tap while connected gives a message rather than a new scan.
            Tap(Icon.Bluetooth);
            Assert.Contains("The sensor is already connected.", Screen);
        }

        [Theory]
        [InlineData("Off", "Please turn on Bluetooth")]
        [InlineData("Unavailable", "Bluetooth Low Energy is not supported")]
        public void BluetoothThatCannotScanSaysWhy(string state, string message)
        {
            Environment.SetEnvironmentVariable("LUXMETER_BLE_STATE", state);
            Meter(Packet.PhotometrySeries(3));
            Launch();

            Tap(Icon.Bluetooth);
            Assert.Contains(message, Screen);
            Assert.DoesNotContain("Trying to connect", Screen);
            Assert.False(Main.PhotometryModel.IsDeviceConnected);
        }

        [Fact]
        public void AMeterWithAnotherNameIsNotFoundAndTheScanGivesUp()
        {
            Environment.SetEnvironmentVariable("LUXMETER_BLE_NAME", "Headphones");
            Meter(Packet.PhotometrySeries(3));
            Launch();
            Tap(Icon.Bluetooth);
            Assert.DoesNotContain(Icon.Back, Screen);

            // No Back icon right after the tap, one by 10 seconds, and the give-up alert by 30
            // seconds in all; after OK the scan must have stopped and nothing be connected.
            Phone.Wait(10);
            Assert.Contains(Icon.Back, Screen);

            Phone.Wait(20);
            Assert.Contains("Can not find the sensor", Screen);
            Tap("OK");
            Assert.StartsWith("MainPage", Screen);
            Assert.DoesNotContain("Trying to connect", Screen);
            Assert.False(CrossBluetoothLE.Current.Adapter.IsScanning);
            Assert.False(Main.PhotometryModel.IsDeviceConnected);
        }

        [Fact]
        public void ALostConnectionSaysSoAndLeavesBothTabsDisconnected()
        {
            // The meter sends two readings and then the "lost" entry, so one second after Start
            // the loss must have cleared both tabs' connection and reading state.
            Meter(Packet.Photometry(1), Packet.Photometry(2), "lost");
            Launch();
            Connect();
            Tap("Start");
            Phone.Wait(1);

            Assert.Contains("The connection to the sensor was lost.", Screen);
            Assert.False(Main.PhotometryModel.IsDeviceConnected);
            Assert.False(Main.FlickeringModel.IsDeviceConnected);
            Assert.False(Main.PhotometryModel.IsReadingData);
            Assert.Empty(CrossBluetoothLE.Current.Adapter.ConnectedDevices);
        }
    }
}

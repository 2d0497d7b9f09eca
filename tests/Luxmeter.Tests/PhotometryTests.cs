/*
 * Tests the photometry tab end to end: each test queues packets for the meter, launches, connects
 * and taps Start, then checks the rendered screen text and the models behind it, such as
 * illuminance, the reading list and connection flags. Swipes move the carousel from the readings
 * to the locus page and then to the history. A fault in a packet's status must end the connection.
 */
using System.Linq;
using Luxmeter.Models;
using Xunit;

namespace Luxmeter.Tests
{
    public class PhotometryTests : PhoneTest
    {
        /// <summary>
        /// PhotometryModels is taken in carousel order, the illuminance model at index 0 and the
        /// reading list at 2; any other order makes these casts throw InvalidCastException.
        /// </summary>
        private IlluminanceModel Illuminance => (IlluminanceModel)Main.PhotometryModel.PhotometryModels[0];

        private SensorDataListModel SensorData => (SensorDataListModel)Main.PhotometryModel.PhotometryModels[2];

        [Fact]
        public void StartShowsTheReadingsTheLocusAndTheHistory()
        {
            Meter(Packet.PhotometrySeries(4));
            Launch();
            Connect();
            Tap("Start");
            Phone.Wait(0.5);

            var screen = Screen;
            // The bracket sums to -0.3 + 60 + 240 + 40 + 200 - 30 = 509.7, and 509.7 * 2.75 =
            // 1401.675, shown rounded as 1402.
            Assert.Contains("1402", screen); // (10 * -0.03 + 20 * 3 + 30 * 8 + 40 + 50 * 4 + 60 * -0.5) * 2.75
            Assert.Contains("4026 K", screen); // McCamy's CCT of the raw channels' xy
            Assert.Contains("50 %", screen); // battery level 360
            Assert.InRange(Illuminance.RA.Value, 82.2, 86.9);
            Assert.Contains("Hold", screen);

            Phone.Swipe(Phone.Find("carousel"));
            screen = Screen;
            Assert.Contains("x= 0.37847", screen);
            Assert.Contains("y= 0.37262", screen);
            Assert.Contains("u= 0.22547", screen);
            Assert.Contains("v= 0.33297", screen);
            var pin = Find<Luxmeter.Views.PlanckianLocusPage, Xamarin.Forms.Shapes.Ellipse>("pin");
            for (int i = 0; i < 3 && !pin.IsVisible; i++) Phone.Wait(0); // the page places its pin once laid out
            Assert.True(pin.IsVisible);

            Phone.Swipe(Phone.Find("carousel"));
            screen = Screen;
            Assert.Contains("Iteration:  2", screen);
            Assert.Contains("Iteration:  4", screen);
            Assert.DoesNotContain("Iteration:  1", screen); // the first packet after start is dropped
            Assert.Equal(new[] { 2, 3, 4 }, SensorData.SensorDataList.Select(data => data.Iteration));
        }

        [Fact]
        public void HoldStopsReadingAndKeepsTheValues()
        {
            Meter(Packet.PhotometrySeries(40));
            Launch();
            Connect();
            Tap("Start");
            // Hold comes right after Start and the count is kept; with 40 packets the meter is
            // still sending, so an equal count a second later shows readings stopped being stored
            // while 1402 stays on screen.
            Tap("Hold");
            var kept = SensorData.SensorDataList.Count;

            Phone.Wait(1);
            Assert.Contains("Start", Screen);
            Assert.Contains("1402", Screen);
            Assert.False(Main.PhotometryModel.IsReadingData);
            Assert.Equal(kept, SensorData.SensorDataList.Count);
        }

        [Fact]
        public void TheEnhancedFilterScalesTheChannels()
        {
            Meter(Packet.PhotometrySeries(3));
            Launch(useNewFilter: true);
            Connect();
            Tap("Start");

            // Both sides are rounded to two decimal places, so a value from 97.315 up to 97.325
            // passes.
            Assert.Equal(97.32, Illuminance.Illuminance.Value, 2);
            Assert.Contains("97", Screen);
        }

        [Theory]
        [InlineData(Packet.LowBattery, "battery level is low", null)]
        [InlineData(Packet.LightColorModuleError, "the light and colour module is not working", "LightColorModuleException")]
        [InlineData(Packet.PhotodiodeError, "the photodiode is not working", "PhotodiodeException")]
        public void ADeviceFaultIsShownAndDisconnects(ushort status, string message, string reported)
        {
            Meter(Packet.PhotometrySeries(3, status));
            Launch();
            Connect();
            Tap("Start");

            Assert.Contains(message, Screen);
            Assert.False(Main.PhotometryModel.IsDeviceConnected);
            Assert.Empty(Plugin.BLE.CrossBluetoothLE.Current.Adapter.ConnectedDevices);
            Assert.Null(Illuminance.Illuminance);
            // Low battery is only shown and disconnects; the two module faults must also be
            // reported with the fault's type name, the sensor number and the battery level.
            if (reported != null)
            {
                Assert.Contains(reported, Reported);
                Assert.Contains("sensor 1234, battery level 360", Reported);
            }
        }

        [Fact]
        public void AllZeroColoursEmptyTheValues()
        {
            var zero = new float[6];
            Meter(Packet.Photometry(1), Packet.Photometry(2), Packet.Photometry(3, colors: zero));
            Launch();
            Connect();
            Tap("Start");
            Phone.Wait(0.5);

            // The first packet is dropped and the second stored as iteration 2; the all-zero third
            // packet is not added to the list, and illuminance and CCT end at 0, shown as 0 K.
            Assert.Equal(0, Illuminance.Illuminance);
            Assert.Equal(0, Illuminance.CCT);
            Assert.Contains("0 K", Screen);
            Assert.Equal(new[] { 2 }, SensorData.SensorDataList.Select(data => data.Iteration));
        }

        [Fact]
        public void StartWithNoMeterAsksToConnect()
        {
            // No Meter call, so there is nothing to connect to; Start must ask for a connection
            // and not begin reading.
            Launch();
            Tap("Start");
            Assert.Contains("Please connect to the sensor", Screen);
            Assert.False(Main.PhotometryModel.IsReadingData);
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Luxmeter.Models;
using Luxmeter.Views;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xunit;

namespace Luxmeter.Tests
{
    public class FlickerTests : PhoneTest
    {
        /// <summary>The value the screen shows above a caption (the risk and raw data panels).</summary>
        private string Value(string caption)
        {
            var lines = Screen.Split('\n').Select(l => l.Trim()).ToList();
            int at = lines.IndexOf(caption);
            Assert.True(at > 0, $"No \"{caption}\" on the screen:\n{Screen}");
            return lines[at - 1];
        }

        private RiskAssessmentModel Risk => (RiskAssessmentModel)Main.FlickeringModel.FlickeringModels[0];

        /// <summary>The risk chart's pin, found in the page tree as the carousel made it.</summary>
        private Ellipse Pin => Find<RiskAssessmentPage, Ellipse>("pin");

        [Fact]
        public void FlickerTabMeasuresAPeriodicLight()
        {
            Meter(Packet.FlickerCycle(Packet.Sine));
            Launch();
            MeasureOnFlickerTab(1);

            // Eight peaks survive the app's smoothing of 960 samples: (8 - 1) / 0.02 = 350 Hz.
            Assert.Equal("350 Hz", Value("Frequency"));
            // Every segment between two peaks spans a whole period: (1000 - 100) / (1000 + 100).
            Assert.Equal("81.8 %", Value("Modulation depth"));
            // Area above the mean over the whole area, 450 / (pi * 550) for a sine, on random segments.
            var flickerIndex = double.Parse(Value("Flicker index").Replace(" %", ""), CultureInfo.InvariantCulture);
            Assert.InRange(flickerIndex, 0.25, 0.27);
            Assert.True(Pin.IsVisible);
            Assert.True(Main.FlickeringModel.IsReportEnabled);

            Tap("Raw data");
            Assert.Equal("1000", Value("Maximum"));
            Assert.Equal("100", Value("Minimum"));
            Assert.Equal("550", Value("Average"));

            Tap("Hold");
            Assert.False(Main.FlickeringModel.IsReadingData);
            Assert.False(Main.PhotometryModel.IsReadingData);
        }

        [Fact]
        public void AFastLightTakesItsModulationDepthFromWholePeriods()
        {
            // Period 24: 39 peaks, so the depth is measured again on the middle peak-to-peak span.
            Meter(Packet.FlickerCycle(i => Packet.Sine(i, 24)));
            Launch();
            MeasureOnFlickerTab(1);

            Assert.Equal("1900 Hz", Value("Frequency"));
            Assert.Equal("81.8 %", Value("Modulation depth"));
        }

        [Fact]
        public void AnIterationOutOfOrderDiscardsItsCycleUntilTheNextOneStarts()
        {
            // The first cycle, of a faster light, has iterations 4 and 5 swapped; the next cycle is in order.
            Meter(Packet.FlickerCycle(i => Packet.Sine(i, 60), 1, 2, 3, 5, 4, 6, 7, 8, 9, 10).Concat(Packet.FlickerCycle(Packet.Sine)).ToArray());
            Launch();
            var frequencies = new ConcurrentQueue<double?>();
            Risk.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(RiskAssessmentModel.Frequency)) frequencies.Enqueue(Risk.Frequency);
            };
            MeasureOnFlickerTab(2);

            Assert.Equal(new double?[] { 350 }, frequencies.ToArray());
            Assert.Equal("350 Hz", Value("Frequency"));
            Assert.True(Main.FlickeringModel.IsReportEnabled);
        }

        [Fact]
        public void ASteadyLightGivesNoModulationDepthFlickerIndexOrReport()
        {
            Meter(Packet.FlickerCycle(_ => 500));
            Launch();
            MeasureOnFlickerTab(1);

            // No peak at all: the frequency falls back to two peaks, (2 - 1) / 0.02 = 50 Hz, but the
            // segments between peaks cannot be measured (the error goes to App Center).
            Assert.Equal("50 Hz", Value("Frequency"));
            Assert.Equal("-- %", Value("Modulation depth"));
            Assert.Equal("-- %", Value("Flicker index"));
            Assert.False(Pin.IsVisible);
            Assert.False(Main.FlickeringModel.IsReportEnabled);

            Tap("Raw data");
            Assert.Equal("500", Value("Maximum"));
            Assert.Equal("500", Value("Average"));
        }
    }
}

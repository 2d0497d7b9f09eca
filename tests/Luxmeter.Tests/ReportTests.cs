/*
 * Tests the report flow: a name, surname and e-mail are stored and a measurement is taken on
 * either tab. Report must then show the values, write a PDF and a JSON file of the readings under
 * Documents, both named by today's date, and compose an e-mail with both attached. The PDF text is
 * pulled out with a regex and the iterations out of the JSON. The e-mail is checked through its
 * Email.ComposeAsync line in Output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Luxmeter.Models;
using Luxmeter.Services;
using Xunit;

namespace Luxmeter.Tests
{
    public class ReportTests : PhoneTest
    {
        private string Documents => Path.Combine(Home, "Documents");

        private static string Today => DateTime.Now.ToString("MM-dd-yyyy");

        /// <summary>
        /// Reports of one day differ by suffix: the first has none and the second takes " (1)", as
        /// in "Luxmeter report MM-dd-yyyy (1).pdf".
        /// </summary>
        private string ReportFile(string suffix = "") => Path.Combine(Documents, $"Luxmeter report {Today}{suffix}.pdf");

        private string SensorDataFile(string suffix = "") => Path.Combine(Documents, $"Sensor data {Today}{suffix}.json");

        private IlluminanceModel Illuminance => (IlluminanceModel)Main.PhotometryModel.PhotometryModels[0];

        private PlanckianLocusModel Locus => (PlanckianLocusModel)Main.PhotometryModel.PhotometryModels[1];

        private RiskAssessmentModel Risk => (RiskAssessmentModel)Main.FlickeringModel.FlickeringModels[0];

        private void StoreUser(string firstName = "Ada", string surname = "Lovelace", string email = "ada@example.com")
        {
            Storage.StoreData(SettingType.FirstName, firstName);
            Storage.StoreData(SettingType.Surname, surname);
            Storage.StoreData(SettingType.Email, email);
        }

        /// <summary>Connects and reads four photometry packets; the first is dropped, so readings 2, 3 and 4 count.</summary>
        private void MeasurePhotometry()
        {
            Meter(Packet.PhotometrySeries(4));
            Launch();
            Connect();
            Tap("Start");
            Phone.Wait(0.5);
        }

        /// <summary>Taps Report and waits until the page has written its PDF (it waits for its layout first).</summary>
        private void Report()
        {
            Tap("Report");
            Phone.Wait(2.5);
        }

        /// <summary>The text drawn on the PDF's page: its content stream is uncompressed, one "(text) Tj" a line.</summary>
        private static string PdfText(string path)
        {
            // Latin1 maps every byte to one character, so the stream's bytes are read unchanged;
            // the regex takes each parenthesised string before Tj, escaped characters included,
            // then drops the backslashes, so "(a\)b) Tj" gives "a)b".
            var content = Encoding.Latin1.GetString(File.ReadAllBytes(path));
            var strings = Regex.Matches(content, @"\(((?:\\.|[^\\)])*)\)\s*Tj")
                .Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1"));
            return string.Join("\n", strings);
        }

        /// <summary>
        /// The JSON must be an array of objects, each with an integer Iteration; any other shape
        /// makes GetProperty or GetInt32 throw.
        /// </summary>
        private static int[] Iterations(string path) =>
            JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateArray()
                .Select(reading => reading.GetProperty("Iteration").GetInt32()).ToArray();

        /// <summary>
        /// A missing value fails the test with InvalidOperationException instead of matching empty
        /// text; the number is formatted with the current culture.
        /// </summary>
        private static string Shown(double? value) => value.Value.ToString();

        [Fact]
        public void ReportShowsWritesAndSendsTheMeasurement()
        {
            StoreUser();
            MeasurePhotometry();
            Report();

            var screen = Screen;
            var pdf = PdfText(ReportFile());
            Assert.StartsWith("ReportPage", screen);
            Assert.Contains($"saved @ {ReportFile()}", screen);
            var values = new[] { Illuminance.Illuminance, Illuminance.CCT, Illuminance.RA, Locus.XValue, Locus.YValue, Locus.UValue, Locus.VValue };
            // Each user field and each value must appear both as a screen entry and in the PDF
            // text.
            foreach (var shown in new[] { "Ada", "Lovelace", "ada@example.com" }.Concat(values.Select(Shown)))
            {
                Assert.Contains($"entry \"{shown}\"", screen);
                Assert.Contains(shown, pdf);
            }
            Assert.Equal(new[] { 2, 3, 4 }, Iterations(SensorDataFile()));
            // Without automatic sending, nothing is composed until Send is tapped; Single then
            // demands exactly one compose line.
            Assert.DoesNotContain("Email.ComposeAsync", Output);

            Tap("OK");
            Tap("Send");
            var mail = Output.Split('\n').Single(line => line.StartsWith("Email.ComposeAsync"));
            Assert.Contains("to=ada@example.com; subject=Luxmeter report; body=Hello Ada Lovelace,", mail);
            Assert.Contains($"attachments={ReportFile()}, {SensorDataFile()}", mail);
        }

        [Fact]
        public void ReportAsksForUserDataFirstAndThenForAMeasurement()
        {
            // Empty strings count as missing user data, which is checked before the measurement;
            // the second Report, connected but without Start, must stay on MainPage and leave
            // Documents empty.
            StoreUser("", "", "");
            Meter(Packet.PhotometrySeries(4));
            Launch();
            Tap("Report");
            Assert.Contains("Please provide your name, surname and e-mail in the settings first.", Screen);
            Tap("OK");

            StoreUser();
            Connect();
            Tap("Report");
            Assert.Contains("Please connect to the sensor and take a measurement first.", Screen);
            Assert.StartsWith("MainPage", Screen);
            Assert.Empty(Directory.EnumerateFileSystemEntries(Documents));
        }

        [Fact]
        public void ReportsOfOneDayAreNumberedAndGoWithoutSendWhenSetSo()
        {
            StoreUser();
            // With automatic sending, the compose line appears after Report alone; the second
            // report of the day takes the " (1)" suffix on both files.
            Storage.StoreData(SettingType.SendReportAutomatically, true);
            MeasurePhotometry();
            Report();
            Assert.Contains($"attachments={ReportFile()}, {SensorDataFile()}", Output);

            Tap("OK");
            Tap("Back");
            Report();
            Assert.Contains($"saved @ {ReportFile(" (1)")}", Screen);
            Assert.Contains($"attachments={ReportFile(" (1)")}, {SensorDataFile(" (1)")}", Output);
        }

        [Fact]
        public void AReportFromTheFlickerTabHoldsTheFlickerValues()
        {
            StoreUser();
            Meter(Packet.FlickerCycle(Packet.Sine));
            Launch();
            MeasureOnFlickerTab(1);
            Report();

            var screen = Screen;
            var pdf = PdfText(ReportFile());
            // A sine flicker cycle must give a frequency of 350, and each flicker value must
            // appear on screen and in the PDF.
            Assert.Equal(350, Risk.Frequency);
            foreach (var shown in new[] { Risk.FlickerIndex, Risk.ModulationDepth, Risk.Frequency }.Select(Shown))
            {
                Assert.Contains($"entry \"{shown}\"", screen);
                Assert.Contains(shown, pdf);
            }
        }

        [Fact]
        public void AReportFromThePhotometryTabAlsoTakesTheFlickerThatFollowsIt()
        {
            // 1.4 seconds of photometry, then two flicker cycles of a second each. Report, tapped while the
            // photometry still comes, reads the flicker that follows for the two seconds its page waits, then stops it.
            var cycle = Packet.FlickerCycle(Packet.Sine);
            Meter(Packet.PhotometrySeries(14).Concat(cycle).Concat(cycle).ToArray());
            StoreUser();
            Launch();
            Connect();
            Tap("Start");
            Report();

            // Both tabs must have stopped reading once the report is done, and the PDF holds
            // values from both.
            Assert.False(Main.PhotometryModel.IsReadingData);
            Assert.False(Main.FlickeringModel.IsReadingData);
            Assert.Equal(350, Risk.Frequency);
            var pdf = PdfText(ReportFile());
            Assert.Contains(Shown(Illuminance.Illuminance), pdf);
            Assert.Contains(Shown(Risk.ModulationDepth), pdf);
        }

        [Fact]
        public void AnEmailThatCannotBeComposedSaysSoAndIsReported()
        {
            StoreUser();
            MeasurePhotometry();
            Report();
            Tap("OK");

            // With the sensor-data attachment deleted, composing fails: the screen says so, no
            // compose line is written, and a FileNotFoundException is reported.
            File.Delete(SensorDataFile());
            Tap("Send");
            Assert.Contains("The e-mail could not be sent.", Screen);
            Assert.DoesNotContain("Email.ComposeAsync", Output);
            Assert.Contains("FileNotFoundException", Reported);
        }
    }
}

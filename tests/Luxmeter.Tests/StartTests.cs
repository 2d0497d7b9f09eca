/*
 * Tests the first start of the app. With no stored filter mode, the main page asks for one once.
 * The answer is saved and the photometry tab is selected, and a later launch does not ask again.
 * The tabs switch between photometry and flicker.
 */
using System.Linq;
using Luxmeter.Services;
using Xunit;

namespace Luxmeter.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void FirstStartAsksTheFilterModeOnceAndShowsPhotometry()
        {
            Launch(useNewFilter: null);
            var screen = Screen;
            Assert.Contains("MainPage", screen);
            Assert.Contains("---", screen);
            Assert.Contains("Start", screen);
            Assert.Contains("Choose filter mode", screen);

            Tap("Enhanced");
            Assert.DoesNotContain("Choose filter mode", Screen);
            Assert.True(Storage.GetData(SettingType.UseNewFilter, false));
            Assert.True(Main.PhotometryModel.IsSelected);
            Assert.False(Main.FlickeringModel.IsSelected);
            // Single throws unless exactly one illuminant has a CCT of 6500. Precision 3 rounds
            // both values before comparing, so 0.3127 and 0.3128 both become 0.313.
            var d65 = Main.PhotometryModel.StandardIlluminants.Single(illuminant => illuminant.CCT == 6500).Daylight;
            Assert.Equal(0.3128, d65.x, 3);
            Assert.Equal(0.3292, d65.y, 3);

            Launch(useNewFilter: null);
            Assert.DoesNotContain("Choose filter mode", Screen);
        }

        [Fact]
        public void TabsSwitchBetweenPhotometryAndFlicker()
        {
            Launch();
            Tap("Flicker");
            Assert.Contains("Risk assessment", Screen);
            Assert.Equal(2, Main.SelectedTabIndex);
            // The flicker tab must show no lux reading, and switching back brings the lx unit
            // back.
            Assert.DoesNotContain(" lx", Screen);

            Tap("Photometry");
            Assert.Contains("lx", Screen);
            Assert.True(Main.PhotometryModel.IsSelected);
            Assert.False(Main.FlickeringModel.IsSelected);
        }
    }
}

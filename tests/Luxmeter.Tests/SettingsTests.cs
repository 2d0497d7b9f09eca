/*
 * Tests the settings page by driving a simulated phone through the base class: seed stored user
 * data, launch, tap and type by label, then inspect the rendered screen text, the reported
 * analytics events and storage. Accepting valid edits must save them, report one event and survive
 * a relaunch. Accepting with an invalid field must keep the page open and change nothing. Leaving
 * with unsaved edits must ask first.
 */
using Luxmeter.Services;
using Xunit;

namespace Luxmeter.Tests
{
    public class SettingsTests : PhoneTest
    {
        private const string NameError = "Please enter your name.";
        private const string SurnameError = "Please enter your surname.";
        private const string EmailError = "Please enter a valid e-mail address.";

        [Fact]
        public void SettingsShowTheStoredValuesSaveEditsReportThemAndAreReadBackOnTheNextStart()
        {
            StoreUser("Ann", "Lee", "ann@x.org", "123");
            // Starting with the filter stored as off means the tap on "Use enhanced filter" below
            // turns it on, which the relaunch then checks.
            Launch(useNewFilter: false);
            Tap(Icon.Settings);
            Assert.StartsWith("SettingsPage", Screen);
            Assert.Contains("Your name: entry \"Ann\"", Screen);
            Assert.Contains("Phone number: entry \"123\"", Screen);

            Type("Your name", "Bob");
            Type("E-mail", "bob@x.org");
            Tap("Send report automatically");
            Tap("Use enhanced filter");
            Tap(Icon.Check);
            Assert.StartsWith("MainPage", Screen);
            // The event carries all four fields, including the surname and phone number that were
            // not edited.
            Assert.Contains("AppCenter Analytics.TrackEvent: UserDataHasChanged {FirstName=Bob, Surname=Lee, Email=bob@x.org, PhoneNumber=123}", Reported);
            Assert.Equal("Bob", Storage.GetData(SettingType.FirstName));
            Assert.Equal("bob@x.org", Storage.GetData(SettingType.Email));

            // Passing null, as on a first start, means the ticked boxes can only come from what
            // the accept step saved.
            Launch(useNewFilter: null);
            Tap(Icon.Settings);
            var screen = Screen;
            Assert.Contains("Your name: entry \"Bob\"", screen);
            Assert.Contains("E-mail: entry \"bob@x.org\"", screen);
            Assert.Contains("[x] Send report automatically", screen);
            Assert.Contains("[x] Use enhanced filter", screen);
        }

        /// <summary>
        /// Each row leaves at least one field invalid. The last row empties every field, so all
        /// three errors must appear at once.
        /// </summary>
        [Theory]
        [InlineData("", "Lee", "ann@x.org")]
        [InlineData("Ann", "", "a@")]
        [InlineData("Ann", "Lee", "Name <a@b.c>")]
        [InlineData("", "", "")]
        public void AcceptWithAnInvalidFieldShowsEachFieldsErrorAndSavesNothing(string name, string surname, string email)
        {
            StoreUser("Ann", "Lee", "ann@x.org", "123");
            Launch();
            Tap(Icon.Settings);
            Type("Your name", name);
            Type("Your surname", surname);
            Type("E-mail", email);
            Tap(Icon.Check);

            var screen = Screen;
            Assert.StartsWith("SettingsPage", screen);
            // Each error shows only for its own bad field. For ("Ann", "", "a@") the surname and
            // e-mail errors appear and the name error does not.
            Assert.Equal(name == "", screen.Contains(NameError));
            Assert.Equal(surname == "", screen.Contains(SurnameError));
            // Every row except the first has a bad e-mail, so the e-mail error is expected
            // whenever the address differs from the stored one.
            Assert.Equal(email != "ann@x.org", screen.Contains(EmailError));
            Assert.DoesNotContain("UserDataHasChanged", Reported);
            // Storage still holds the seeded values, so a rejected accept writes none of the
            // edited fields.
            Assert.Equal("Ann", Storage.GetData(SettingType.FirstName));
            Assert.Equal("Lee", Storage.GetData(SettingType.Surname));
            Assert.Equal("ann@x.org", Storage.GetData(SettingType.Email));
        }

        [Fact]
        public void BackLeavesAtOnceWithoutEditsAndAsksFirstAfterAnEdit()
        {
            Launch();
            Tap(Icon.Settings);
            Tap(Icon.Back);
            Assert.StartsWith("MainPage", Screen);
            Assert.DoesNotContain("Leave without saving", Screen);

            Tap(Icon.Settings);
            Type("Your name", "Bob");
            Tap(Icon.Back);
            Assert.Contains("Leave without saving your changes?", Screen);
            // Closing the prompt cancels leaving and keeps the unsaved text on the page.
            Tap(Icon.Close);
            Assert.StartsWith("SettingsPage", Screen);
            Assert.Contains("Your name: entry \"Bob\"", Screen);

            Tap(Icon.Back);
            Tap("Leave");
            Assert.StartsWith("MainPage", Screen);
            // Nothing was seeded in this test, so the missing key shows that "Leave" discarded the
            // edit.
            Assert.False(Storage.ContainsKey(SettingType.FirstName));
            Assert.DoesNotContain("UserDataHasChanged", Reported);
            Tap(Icon.Settings);
            Assert.Contains("Your name: entry \"\"", Screen);
        }

        [Fact]
        public void LinksOpenTheManualWithItsStoreLinksTheSensorDataAndThePrivacyPolicy()
        {
            Launch();
            Tap(Icon.Settings);
            Tap("Sensor manual");
            Assert.StartsWith("ManualPage", Screen);
            Tap("App Store");
            Tap("Google Play");
            Assert.Contains("Launcher.OpenAsync: https://apps.example/ios/luxmeter", Output);
            Assert.Contains("Launcher.OpenAsync: https://apps.example/android/luxmeter", Output);
            Tap(Icon.Back);

            Tap("Sensor data");
            Assert.StartsWith("DeviceDetailsPage", Screen);
            Tap(Icon.Back);

            Tap("Privacy policy");
            Assert.Contains("Browser.OpenAsync: https://privacy-policy.example/privacy", Output);
            // The privacy policy opens in the browser without leaving the settings page.
            Assert.StartsWith("SettingsPage", Screen);
        }

        /// <summary>
        /// Seeds all four user fields before Launch, so the page opens with known values.
        /// </summary>
        private void StoreUser(string name, string surname, string email, string phone)
        {
            Storage.StoreData(SettingType.FirstName, name);
            Storage.StoreData(SettingType.Surname, surname);
            Storage.StoreData(SettingType.Email, email);
            Storage.StoreData(SettingType.PhoneNumber, phone);
        }

        /// <summary>
        /// Finds the control by its visible label and types into it.
        /// </summary>
        private void Type(string field, string text) => Phone.Type(Phone.Find(field), text);
    }
}

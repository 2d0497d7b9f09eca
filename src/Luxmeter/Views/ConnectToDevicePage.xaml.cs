/*
 * Shows a page whose back button appears only after a ten-second delay; a failure while loading
 * the page layout is reported to App Center instead of thrown.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public partial class ConnectToDevicePage : ContentPage
    {
        const int SecondsToShowBackButton = 10;

        public ConnectToDevicePage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            WaitForBackButton();
        }

        private void WaitForBackButton()
        {
            Device.StartTimer(TimeSpan.FromSeconds(SecondsToShowBackButton), () =>
            {
                backButton.IsVisible = true;
                backButton.FadeTo(1, 500);
                // Returning false stops the timer, so the button is revealed once rather than
                // every ten seconds.
                return false;
            });
        }
    }
}

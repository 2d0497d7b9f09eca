/*
 * Builds the settings page from its XAML layout and reports any exception from that build to App
 * Center instead of throwing it.
 */
using System;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Luxmeter.Views
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the page is still constructed even when its
                // layout failed to load.
                Crashes.TrackError(ex);
            }
        }
    }
}

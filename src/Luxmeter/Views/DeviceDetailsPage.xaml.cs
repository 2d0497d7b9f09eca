/*
 * Builds a Xamarin.Forms page from its XAML and reports, rather than throws, any failure while
 * building it.
 */
using System;
using Luxmeter.Translations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Views
{
    public partial class DeviceDetailsPage : ContentPage
	{
        public DeviceDetailsPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                // The error is only logged, so construction still completes, possibly with an
                // incomplete UI.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
    }
}

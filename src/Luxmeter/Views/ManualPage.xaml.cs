/*
 * Loads the manual page's layout from XAML, reporting any load failure to App Center instead of
 * throwing.
 */
using Luxmeter.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public partial class ManualPage : ContentPage
    {
        public ManualPage()
        {
            try
            {
				InitializeComponent();
			}
			catch (Exception e)
			{
                Crashes.TrackError(e);
            }
        }
    }
}

/*
 * Constructs the report page from its compiled XAML; a failure while loading the markup is sent to
 * App Center and debug output rather than thrown, so construction still completes.
 */
using System;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Luxmeter.Models;

namespace Luxmeter.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage()
        {
            // Swallowing the exception can leave the page without some or all of its declared
            // controls.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>());
                // Inside a constructor the current method's name is ".ctor".
                System.Diagnostics.Debug.WriteLine($"{GetType().FullName}: {MethodInfo.GetCurrentMethod().Name}: ERROR: {ex.Message}");
            }
        }
    }
}

/*
 * When the page appears, it places a pin on the chart from the view model's Planckian locus
 * coordinates, optionally refreshes the flicker model, renders the report view to an A4 portrait
 * PDF, saves it to the view model's file path, then attempts automatic sending. Any exception in
 * this sequence goes to crash tracking and is not rethrown.
 */
using System;
using PdfSharp.Xamarin.Forms;
using Luxmeter.ViewModels;
using Xamarin.Forms;
using PdfSharpCore;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace Luxmeter.Views
{
    public partial class ReportPage : ContentPage
    {
        /// <summary>
        /// Margins of the chart's plotted area, as fractions of its rendered width and height; the
        /// pin is placed only between them.
        /// </summary>
        private const double ChartXStartOffsetRatio = 0.085;  
        private const double ChartYStartOffsetRatio = 0.085;  
        private const double ChartXEndOffsetRatio = 0.030;    
        private const double ChartYEndOffsetRatio = 0.034;    

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                if (BindingContext is ReportViewModel vm)
                {

                    // The pin position below reads the chart's rendered size, so it runs after
                    // this wait.
                    await Task.Delay(250);

                    SetupPinPosition(vm.PlanckianLocus.XValue, vm.PlanckianLocus.YValue);

                    await Task.Delay(500);

                    if (vm.AdditionalAction != null)
                    {
                        await Task.Delay(1500);

                        vm.RefreshFlickeringModel();
                    }

                    // The PDF is rendered only after pin placement and the optional refresh, so
                    // both appear in it.
                    var pdf = PDFManager.GeneratePDFFromView(reportDocument, PageOrientation.Portrait, PageSize.A4, true, 0);
                    DependencyService.Get<IPdfSave>().Save(pdf, vm.FilePath);

                    vm.TryToSendReportAutomatically();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private void SetupPinPosition(double? x, double? y)
        {
            // The pin is hidden when either value is missing or both are not positive. A single
            // zero still shows the pin.
            if (!x.HasValue || !y.HasValue || (!(x > 0) && !(y > 0)))
            {
                pin.IsVisible = false;
                return;
            }
            pin.IsVisible = true;

            // The caps are also the divisors below, so each coordinate maps to 0–1 of the plotted
            // span.
            if (x > 0.8) x = 0.8;
            if (y > 0.9) y = 0.9;
            
            double pinWidth = pin.WidthRequest;   
            double pinHeight = pin.HeightRequest; 

            double chartWidth = planckianLocusChart.Width;   
            double chartHeight = planckianLocusChart.Height; 

            double xStartOffset = chartWidth * ChartXStartOffsetRatio;
            double yStartOffset = chartHeight * ChartYStartOffsetRatio;
            double xEndOffset = chartWidth * ChartXEndOffsetRatio;
            double yEndOffset = chartHeight * ChartYEndOffsetRatio;

            // Example: width 400 gives margins 34 and 12, span 354; x 0.4 and pin width 20 give
            // 177 − 10 + 34 = 201.
            pin.TranslationX = (chartWidth - xStartOffset - xEndOffset) * (x.Value / 0.8) - pinWidth / 2 + xStartOffset;
            pin.TranslationY = -(chartHeight - yStartOffset - yEndOffset) * (y.Value / 0.9) + pinHeight / 2 - yStartOffset;
        }
    }
}

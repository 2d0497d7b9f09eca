/*
 * Places a pin over a chart to mark the view model's XValue and YValue. When the binding context
 * becomes a PlanckianLocusModel, the page moves its PropertyChanged subscription to that model and
 * positions the pin after a short delay. Later changes to either value reposition it. Positioning
 * hides the pin for missing or all-zero values, caps the values and scales them into the chart's
 * inner plot area.
 */
using System;
using System.Threading.Tasks;
using Luxmeter.Models;
using Xamarin.Forms;

namespace Luxmeter.Views
{

    public partial class PlanckianLocusPage : Grid
    {
        /// <summary>
        /// Fractions of the chart's width and height cut off at the start and end of each axis,
        /// leaving the plot area that values are mapped onto.
        /// </summary>
        const double ChartXStartOffsetRatio = 0.085;
        const double ChartYStartOffsetRatio = 0.085;


        const double ChartXEndOffsetRatio = 0.03;
        const double ChartYEndOffsetRatio = 0.034;


        private PlanckianLocusModel _vm;

        public PlanckianLocusPage()
        {

            InitializeComponent();

        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (this.BindingContext is PlanckianLocusModel viewModel)
            {
                // Unsubscribing from the previous model keeps it from moving this page's pin.
                if (_vm != null)
                {
                    _vm.PropertyChanged -= OnPropertyChanged;
                }
                _vm = viewModel;
                _vm.PropertyChanged += OnPropertyChanged;

                // Allows 250 ms of layout before the chart's Width and Height are read;
                // Xamarin.Forms reports -1 for both until layout has run.
                await Task.Delay(250);
                SetupPinPosition(_vm.XValue, _vm.YValue);
            }

        }

        protected void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(_vm.XValue) || e.PropertyName == nameof(_vm.YValue))
            {
                SetupPinPosition(_vm.XValue, _vm.YValue);
            }
        }

        private void SetupPinPosition(double? x, double? y)
        {
            if (x != null && y != null && (x > 0 || y > 0))
            {
                pin.IsVisible = true;
            }
            else
            {
                pin.IsVisible = false;
                return;
            }
            // Capping at the axis maxima keeps the pin inside the plot area.
            if (x > 0.8)
            {
                x = 0.8;
            }

            if (y > 0.9)
            {
                y = 0.9;
            }

            var pinWidth = pin.WidthRequest;
            var pinHeight = pin.HeightRequest;

            var chartWidth = planckianLocusChart.Width;
            var chartHeight = planckianLocusChart.Height;

            var chartXStartOffset = chartWidth * ChartXStartOffsetRatio;
            var chartYStartOffset = chartHeight * ChartYStartOffsetRatio;


            var chartXEndOffset = chartWidth * ChartXEndOffsetRatio;
            var chartYEndOffset = chartHeight * ChartYEndOffsetRatio;

            // For example, a chart 1000 wide gives offsets of 85 and 30 and a plot width of 885,
            // so x = 0.4 lands at 442.5 + 85 minus half the pin width.
            pin.TranslationX = (chartWidth - chartXStartOffset - chartXEndOffset) * (x.Value / 0.8) - (pinWidth / 2) + chartXStartOffset;
            // The result is negated so that a larger y moves the pin upward.
            pin.TranslationY = -((chartHeight - chartYStartOffset - chartYEndOffset) * (y.Value / 0.9)) + (pinHeight / 2) - chartYStartOffset;
        }
    }
}

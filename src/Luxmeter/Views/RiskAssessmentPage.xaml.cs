/*
 * A Grid view that follows the Frequency and ModulationDepth of its bound RiskAssessmentModel and
 * moves a pin over a graph to match. Each model change recomputes the pin's translation from the
 * graph's current size. Values are clamped to 10000 and 100, and each axis is split into
 * per-decade bands, so both axes read like a logarithmic scale.
 */
using Luxmeter.Models;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Luxmeter.Views
{
    public partial class RiskAssessmentPage : Grid
    {
        RiskAssessmentModel _vm;

        public RiskAssessmentPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is RiskAssessmentModel vm)
            {
                // Detach the previous model first, or it would keep moving the pin after the
                // binding context changes.
                if (_vm != null)
                {
                    _vm.PropertyChanged -= OnPropertyChanged;
                }

                _vm = vm;
                _vm.PropertyChanged += OnPropertyChanged;
            }
        }

        protected void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e.PropertyName);

            if (e.PropertyName == nameof(RiskAssessmentModel.Frequency)
                || e.PropertyName == nameof(RiskAssessmentModel.ModulationDepth))
            {
                SetupPinPosition(_vm.Frequency, _vm.ModulationDepth);
            }
        }

        void SetupPinPosition(double? frequency, double? modulationDepth)
        {
            // Hidden when either value is null, or when both are zero or less; a single positive
            // value is enough to show the pin.
            if (!frequency.HasValue || !modulationDepth.HasValue || (!(frequency > 0) && !(modulationDepth > 0)))
            {
                pin.IsVisible = false;
                return;
            }

            pin.IsVisible = true;

            double fx = frequency.Value;
            double my = modulationDepth.Value;

            if (fx > 10000) fx = 10000;
            if (my > 100) my = 100;

            var pinw = pin.WidthRequest;
            var pinh = pin.HeightRequest;

            // Uses the graph's current laid-out size, so the pin is only placed correctly after
            // layout.
            var w = graph.Width;
            var h = graph.Height;

            // Each depth decade (0–1, 1–10, 10–100) fills one third of the height; a negative
            // TranslationY moves the pin up. Example: h=300, my=5 gives -(100·4/9) - 100 + pinh/2
            // ≈ -144.4 + pinh/2.
            if (my < 1)
            {
                pin.TranslationY = (-(h / 3) * (my / 1) + (pinh / 2));
            }
            else if (my >= 1 && my < 10)
            {
                pin.TranslationY = (-((h / 3) * ((my - 1) / (10 - 1))) + pinh / 2 - h / 3);
            }
            else if (my >= 10)
            {
                pin.TranslationY = (-((h / 3) * ((my - 10) / (100 - 10))) + pinh / 2 - (h / 3) * 2);
            }

            // Frequency decades take 18%, 28.7%, 28.3% and 25% of the width. Example: w=400, fx=50
            // gives 114.8·(40/90) + 72 - pinw/2 ≈ 123 - pinw/2.
            if (fx < 10)
            {
                pin.TranslationX = (w * 0.18) * (fx / 10) - (pinw / 2);
            }
            else if (fx < 100)
            {
                pin.TranslationX = (w * 0.287) * ((fx - 10) / (100 - 10)) - (pinw / 2) + (w * 0.18);
            }
            else if (fx < 1000)
            {
                pin.TranslationX = (w * 0.283) * ((fx - 100) / (1000 - 100)) - (pinw / 2) + (w * 0.18) + (w * 0.287);
            }
            else
            {
                pin.TranslationX = (w * 0.25) * ((fx - 1000) / (10000 - 1000)) - (pinw / 2) + (w * 0.18) + (w * 0.287) + (w * 0.283);
            }
        }
    }
}

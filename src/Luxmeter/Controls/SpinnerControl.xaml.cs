using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpinnerControl : Grid
    {
        /// <summary>
        /// This defaults to true so that the loop started in the constructor spins from the first
        /// frame; setting it true again restarts the loop.
        /// </summary>
        public static readonly BindableProperty IsRunningProperty =
            BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(SpinnerControl), true,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    if ((bool)newValue) ((SpinnerControl)bindable).Animate();
                });

        public bool IsRunning
        {
            set => SetValue(IsRunningProperty, value);
            get => (bool)GetValue(IsRunningProperty);
        }

        public static readonly BindableProperty GlyphProperty =
            BindableProperty.Create(nameof(Glyph), typeof(string), typeof(SpinnerControl));

        public string Glyph
        {
            set => SetValue(GlyphProperty, value);
            get => (string)GetValue(GlyphProperty);
        }

        public static readonly BindableProperty SpinnerColorProperty =
            BindableProperty.Create(nameof(SpinnerColor), typeof(Color), typeof(SpinnerControl));

        public Color SpinnerColor
        {
            set => SetValue(SpinnerColorProperty, value);
            get => (Color)GetValue(SpinnerColorProperty);
        }

        public static readonly BindableProperty GlyphColorProperty =
            BindableProperty.Create(nameof(GlyphColor), typeof(Color), typeof(SpinnerControl), Color.White);

        public Color GlyphColor
        {
            set => SetValue(GlyphColorProperty, value);
            get => (Color)GetValue(GlyphColorProperty);
        }

        public static readonly BindableProperty GlyphSizeProperty =
            BindableProperty.Create(nameof(GlyphSize), typeof(double), typeof(SpinnerControl), 25d);

        public double GlyphSize
        {
            set => SetValue(GlyphSizeProperty, value);
            get => (double)GetValue(GlyphSizeProperty);
        }

        public SpinnerControl()
        {
            InitializeComponent();
            Animate();
        }

        bool _isAnimating;

        async void Animate()
        {
            // IsRunning is read only between cycles, so setting it false stops after the current
            // turn and pause finish. A loop still running is kept, so only one loop turns.
            if (_isAnimating) return;
            _isAnimating = true;
            while (IsRunning)
            {
                await container.RotateTo(360, 1000, Easing.SinOut);
                // RotateTo targets an absolute angle, so without resetting to 0 the next
                // RotateTo(360) would have nothing left to turn.
                container.Rotation = 0;
                // Each cycle is a one-second turn followed by a one-second rest, so one revolution
                // every two seconds.
                await Task.Delay(1000);
            }
            _isAnimating = false;
        }
    }
}

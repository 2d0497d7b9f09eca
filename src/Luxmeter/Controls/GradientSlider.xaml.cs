/*
 * A Grid-based control that shows a font-glyph icon and slides an indicator along a bar to mark a
 * nullable reading between MinValue and MaxValue. Setting Glyph rebuilds the icon image using the
 * current GlyphSize and GlyphColor. Setting Value fades the indicator in and moves it, and a null
 * Value fades it out. GlyphSize, GlyphColor, MinValue and MaxValue are read only inside these
 * callbacks, so set them before Glyph or Value; changing them later does not restyle or move
 * anything.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Luxmeter.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradientSlider : Grid
    {
        /// <summary>
        /// OnGlyphChanging is passed as the propertyChanging callback, so it runs before the new
        /// value is stored and works only from newValue.
        /// </summary>
        public static readonly BindableProperty GlyphProperty = BindableProperty.Create(
            nameof(Glyph), typeof(string), typeof(GradientSlider), null, BindingMode.OneWay, null, null, OnGlyphChanging);

        public static readonly BindableProperty SliderBackgroundProperty = BindableProperty.Create(
            nameof(SliderBackground), typeof(Brush), typeof(GradientSlider), null, BindingMode.OneWay);

        public static readonly BindableProperty IconTextProperty = BindableProperty.Create(
            nameof(IconText), typeof(string), typeof(GradientSlider), null, BindingMode.OneWay);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(double?), typeof(GradientSlider), null, BindingMode.OneWay, null, null, OnValueChanging);

        public static readonly BindableProperty UnitProperty = BindableProperty.Create(
            nameof(Unit), typeof(string), typeof(GradientSlider), null, BindingMode.OneWay);


        public string Glyph
        {
            get => (string)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public Brush SliderBackground
        {
            get => (Brush)GetValue(SliderBackgroundProperty);
            set => SetValue(SliderBackgroundProperty, value);
        }

        public string IconText
        {
            get => (string)GetValue(IconTextProperty);
            set => SetValue(IconTextProperty, value);
        }

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        /// <summary>
        /// Plain properties, not bindable, so XAML bindings cannot drive them and changing them
        /// raises no callback.
        /// </summary>
        public double MinValue { get; set; } = 0.0;
        public double MaxValue { get; set; } = 100d;
        public double GlyphSize { get; set; } = 25d;
        public Color GlyphColor { get; set; } = Color.White;


        public GradientSlider()
        {
            InitializeComponent();
        }


        static void OnGlyphChanging(BindableObject bindable, object oldValue, object newValue)
        {
            // A null glyph leaves the previous icon in place.
            if (newValue is string glyph)
            {
                GradientSlider gradientSlider = bindable as GradientSlider;
                gradientSlider.icon.Source = new FontImageSource()
                {
                    FontFamily = "FontIcons",
                    Glyph = glyph,
                    Size = gradientSlider.GlyphSize,
                    Color = gradientSlider.GlyphColor,
                };
            }
        }

        static void OnValueChanging(BindableObject bindable, object oldValue, object newValue)
        {
            double? value = newValue as double?;
            GradientSlider gradientSlider = bindable as GradientSlider;

            if (value != null)
            {
                // Fading in only when not already fully opaque avoids restarting the animation on
                // every update.
                if (gradientSlider.indicator.Opacity != 1.0)
                {
                    gradientSlider.indicator.FadeTo(1.0, 150);
                }

                // Clamped to 0..1: with Min 0 and Max 100, a value of 250 gives 2.5, clamped to 1,
                // and -10 gives -0.1, clamped to 0.
                var fraction = (value.Value - gradientSlider.MinValue) / (gradientSlider.MaxValue - gradientSlider.MinValue);
                if (fraction < 0)
                    fraction = 0;
                if (fraction > 1)
                    fraction = 1;
                // Centres the indicator on the point: with a slider 300 wide, fraction 0.5 and an
                // indicator 20 wide, it moves to 150 - 10 = 140 over 150 ms.
                gradientSlider.indicator.TranslateTo(gradientSlider.slider.Width * fraction - gradientSlider.indicator.Width / 2, 0, 150);
            }
            else
            {
                // The translation is kept, so the next non-null value slides from the last
                // position.
                gradientSlider.indicator.FadeTo(0.0, 150);
            }
        }
    }
}

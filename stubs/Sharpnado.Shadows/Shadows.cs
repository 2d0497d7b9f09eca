// Stand-in for Sharpnado.Shadows (not served here): the Shadows container and its SingleShade markup extension,
// kept as plain values; the host has no drawing surface, so no shadow is drawn and the content shows as it is.
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Shades")]

namespace Sharpnado.Shades
{
    /// <summary>One shadow: how far it blurs, how opaque it is and its colour.</summary>
    public class Shade : BindableObject
    {
        public static readonly BindableProperty BlurRadiusProperty =
            BindableProperty.Create(nameof(BlurRadius), typeof(double), typeof(Shade), 12d);

        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity), typeof(double), typeof(Shade), 0.24d);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Shade), Color.Black);

        public double BlurRadius
        {
            get => (double)GetValue(BlurRadiusProperty);
            set => SetValue(BlurRadiusProperty, value);
        }

        public double Opacity
        {
            get => (double)GetValue(OpacityProperty);
            set => SetValue(OpacityProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    /// <summary>A view with shadows around it: shows its Content; the shades are kept, not drawn.</summary>
    public class Shadows : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Shadows), 0);

        public static readonly BindableProperty ShadesProperty =
            BindableProperty.Create(nameof(Shades), typeof(IEnumerable<Shade>), typeof(Shadows), Array.Empty<Shade>(),
                propertyChanged: (bindable, oldValue, newValue) => ((Shadows)bindable).AdoptShades(newValue as IEnumerable<Shade>));

        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public IEnumerable<Shade> Shades
        {
            get => (IEnumerable<Shade>)GetValue(ShadesProperty);
            set => SetValue(ShadesProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            AdoptShades(Shades);
        }

        /// <summary>Shades may bind to the same data as the view, so they take its binding context.</summary>
        private void AdoptShades(IEnumerable<Shade> shades)
        {
            foreach (var shade in shades ?? Array.Empty<Shade>())
            {
                SetInheritedBindingContext(shade, BindingContext);
            }
        }
    }

    /// <summary>XAML shorthand for a list of one Shade: {sh:SingleShade BlurRadius=.., Opacity=.., Color=..}.</summary>
    public class SingleShade : IMarkupExtension<IEnumerable<Shade>>
    {
        public double BlurRadius { get; set; } = 12d;

        public double Opacity { get; set; } = 0.24d;

        public Color Color { get; set; } = Color.Black;

        public IEnumerable<Shade> ProvideValue(IServiceProvider serviceProvider) =>
            new[] { new Shade { BlurRadius = BlurRadius, Opacity = Opacity, Color = Color } };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}

/*
 * An animated image button that draws a font glyph: setting Glyph builds a new FontImageSource
 * from the glyph text and the current GlyphSize and GlyphColor, and assigns it as the button's
 * Source.
 */
using Xamarin.Forms;

namespace Luxmeter.Controls
{
	public class AnimatedFontImageButton : AnimatedImageButton
	{
		#region Bindable properties

		/// <summary>
		/// OnGlyphChanging is registered as the propertyChanging argument, so it runs before each
		/// new Glyph value is stored.
		/// </summary>
		public static readonly BindableProperty GlyphProperty = BindableProperty.Create(nameof(Glyph), typeof(string), typeof(AnimatedFontImageButton), default, BindingMode.OneWay, null, null, OnGlyphChanging);

		public string Glyph
		{
			set
			{
				SetValue(GlyphProperty, value);
			}
			get
			{
				return (string)GetValue(GlyphProperty);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// GlyphSize and GlyphColor are read only when Glyph changes, so set them before Glyph;
		/// changing them later does not rebuild the image.
		/// </summary>
		public double GlyphSize { get; set; } = 25;

		public Color GlyphColor { get; set; } = Color.White;

        #endregion

        #region Private method

        private static void OnGlyphChanging(BindableObject bindable, object oldValue, object newValue)
		{
			if (newValue is string glyph)
			{
				var button = bindable as AnimatedFontImageButton;

				button.Source = new FontImageSource()
				{
					FontFamily = "FontIcons",
					Glyph = glyph,
					Size = button.GlyphSize,
					Color = button.GlyphColor
				};
			}
		}

        #endregion
    }
}

/*
 * Binding converter that maps true to TrueColor (green by default) and anything else, including
 * false, null or a non-bool, to FalseColor (red by default); converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Luxmeter.Converters
{
	public class BoolToColorConverter : IValueConverter
	{
		public Color TrueColor { get; set; } = Color.Green;

		public Color FalseColor { get; set; } = Color.Red;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool isTrue && isTrue)
				return TrueColor;

			return FalseColor;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

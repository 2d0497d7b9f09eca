/*
 * Binding converter that returns TrueText for a boxed true and FalseText for false, null or any
 * non-bool value; both texts default to null, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Luxmeter.Converters
{
	public class BoolToTranslationConverter : IValueConverter
	{
		#region Properties

		public string TrueText { get; set; }
		public string FalseText { get; set; }

		#endregion

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool isTrue && isTrue)
				return TrueText;

			return FalseText;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

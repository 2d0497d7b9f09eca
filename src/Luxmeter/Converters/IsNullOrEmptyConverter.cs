/*
 * Binding converter that yields true when the value is null or an empty or whitespace string, and
 * false for any other value; the string parameter "IsReversed" inverts the result, and converting
 * back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Luxmeter.Converters
{
	public class IsNullOrEmptyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool result = (value == null) || (value is string && string.IsNullOrWhiteSpace((string)value));

			if ((parameter is string) && parameter.Equals("IsReversed"))
				result = !result;

			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

/*
 * Binding converter that passes a value through unless it is null or an empty or whitespace
 * string, in which case DefaultValue is returned; non-string values pass through unchanged, and
 * converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Luxmeter.Converters
{
	public class StringToDefaultValueConverter : IValueConverter
	{
		#region Properties

		public string DefaultValue { get; set; }

		#endregion

		#region IValueConverter

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if ((value != null) && !(value is string && string.IsNullOrWhiteSpace((string)value)))
				return value;

			return DefaultValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}

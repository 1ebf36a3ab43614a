/*
 * A binding converter that shows a DateTime as a Czech date through DateTimeHelper. ProvideValue
 * returns the instance, so the converter can be used inline as a XAML markup extension.
 */
using OBLAVIK.XamarinApp.Helpers;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Converters
{
	class CzechDateConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var dateTime = value as DateTime?;
			// Null and any value that is not a DateTime pass through unchanged.
			if (dateTime == null) return value;

			return DateTimeHelper.ToCzechDate(dateTime);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}

/*
 * A binding converter that shows a DateTime as a Czech date with time through DateTimeHelper.
 * ProvideValue returns the instance, so XAML can use it inline as a markup extension.
 */
using OBLAVIK.XamarinApp.Helpers;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Converters
{
	class CzechDateTimeConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var dateTime = value as DateTime?;
			// Null and any value that is not a DateTime are returned as they are.
			if (dateTime == null) return value;

			return DateTimeHelper.ToCzechDateTime(dateTime);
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

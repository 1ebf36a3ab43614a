/*
 * A binding converter that shows only the hours and minutes of a DateTime through
 * DateTimeHelper.ToTime. ProvideValue returns the instance, so XAML can use it inline as a markup
 * extension.
 */
using OBLAVIK.XamarinApp.Helpers;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OBLAVIK.XamarinApp.Converters
{
	class TimeConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var dateTime = value as DateTime?;

			// Null and any value that is not a DateTime are returned unchanged.
			if (dateTime == null) return value;

			return DateTimeHelper.ToTime(dateTime);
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

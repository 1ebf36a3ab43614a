/*
 * Formats dates and times in Czech style for display and converts UTC instants to Prague local
 * time. Each nullable overload returns an empty string for null and otherwise hands off to its
 * non-nullable counterpart, so converters can pass values straight through.
 */
using System;

namespace OBLAVIK.XamarinApp.Helpers
{
	public static class DateTimeHelper
	{
		
		public static DateTime ConvertTimeFromUtc(DateTime utcTime)
		{
			// The zone is looked up on every call, using the id from GetTimeZone.
			TimeZoneInfo destinationTimeZone = TimeZoneInfo.FindSystemTimeZoneById(GetTimeZone());
			// The input must have Kind Utc or Unspecified, because ConvertTimeFromUtc throws for
			// Local.
			return TimeZoneInfo.ConvertTimeFromUtc(utcTime, destinationTimeZone);
		}

		public static string ToCzechDate(DateTime? dateTime)
		{
			if (dateTime == null)
				return string.Empty;

			return ToCzechDate(dateTime.Value);
		}

		public static string ToCzechDate(DateTime dateTime)
		{
			return dateTime.ToString("d.M. yyyy");
		}

		public static string ToCzechDateTime(DateTime? dateTime)
		{
			if (dateTime == null)
				return string.Empty;

			return ToCzechDateTime(dateTime.Value);
		}

		public static string ToCzechDateTime(DateTime dateTime)
		{
			return dateTime.ToString("d.M. yyyy HH:mm");
		}

		public static string ToTime(DateTime? dateTime)
		{
			if (dateTime == null)
				return string.Empty;

			return ToTime(dateTime.Value);
		}

		public static string ToTime(DateTime dateTime)
		{
			return dateTime.ToString("HH:mm");
		}

		private static string GetTimeZone()
		{
			return "Europe/Prague";
		}
	}
}

/*
 * Turns a minute count into a short duration: 125 gives "2h 5m", 60 gives "1h", and 0 gives an
 * empty string.
 */
using System;

namespace OBLAVIK.XamarinApp.Helpers
{
	public static class MinutesHelper
	{
		public static string MinutesToString(int input)
		{
			var h = (int)Math.Floor(input / 60.0);
			var m = input % 60;

			string result = string.Empty;

			if (h > 0)
			{
				result += h + "h";

				if (m > 0)
				{
					result += " ";
				}
			}

			if (m > 0)
			{
				result += m + "m";
			}

			return result;
		}
	}
}

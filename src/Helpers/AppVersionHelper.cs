/*
 * Reads the installed app's version, shown on the login page.
 */
using Xamarin.Essentials;

namespace OBLAVIK.XamarinApp.Helpers
{
	public static class AppVersionHelper
	{
		public static string GetCurrentVersion()
		{
			return VersionTracking.CurrentVersion;
		}
	}
}

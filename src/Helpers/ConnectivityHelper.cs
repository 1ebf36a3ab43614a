/*
 * Tells whether the device can reach the internet right now; ApiService and the pages skip the
 * server when it cannot.
 */
using Xamarin.Essentials;

namespace OBLAVIK.XamarinApp.Helpers
{
	public static class ConnectivityHelper
	{
		public static bool HasConnectivity => Connectivity.NetworkAccess == NetworkAccess.Internet;
	}
}

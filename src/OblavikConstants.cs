/*
 * Collects the app's fixed values: the API base address and App Center keys, both switched by
 * IsDev, plus the local database file name, the theme color and the Android notification channel.
 * It also holds the notification hub settings, tag names, the payload keys used to open pages or
 * bookings from a notification, and the domain code strings.
 */
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp
{
	public static class OblavikConstants
	{
		/// <summary>
		/// IsDev is fixed to false, so each IsDev switch in this class picks its second, non-dev
		/// branch.
		/// </summary>
		public static bool IsDev => false;
		public static string ApiPath => IsDev ? "https://dev-api.transfers.example" : "https://www.transfers.example";
		
		/// <summary>
		/// Unlike the other values, this one is a mutable static field and not a constant.
		/// </summary>
		public static string SqlLiteFilename = "db5.db3";
		
		public static class Color
		{
			/// <summary>
			/// Given as a hex RGB string, not as a Color value.
			/// </summary>
			public const string DefaultPrimaryBackgroundColor = "#4a5d97";
		}
		
		public static class AppCenter
		{
			public static string Android => IsDev ? "<appcenter-android-dev-app-secret>" : "<appcenter-android-app-secret>";
			public static string iOS => IsDev ? "<appcenter-ios-dev-app-secret>" : "<appcenter-ios-app-secret>";
		}
			
		public static class Android
		{
			public static class Notification
			{
				public static class Channel
				{
					public static class General
					{
						/// <summary>
						/// Channel ID and display name for the single general Android notification
						/// channel.
						/// </summary>
						public const string ID = "cz.syleza.oblavik.drivers.notification.channel.general";
						public const string Name = "Obecné";
					}
				}

			}
			
		}
		
		public static class Notification
		{
			public const string NotificationHubName = "production";
			public const string ListenConnectionString = @"Endpoint=sb://notifications.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<listen-shared-access-key>";
			
			public static class Tag
			{
				/// <summary>
				/// This is a composite format string. For example, string.Format(User, 42) gives
				/// "user_42".
				/// </summary>
				public const string User = "user_{0}";
				public const string General = "general";
				public const string LoggedIn = "loggedIn";
				public const string NotLoggedIn = "notLoggedIn";
			}
			
			public static class OpenPage
			{
				/// <summary>
				/// The key names a notification data entry. A value equal to Bookings asks for the
				/// bookings page.
				/// </summary>
				public const string Key = "OpenPage";
				public static class Pages
				{
					public const string Bookings = "Bookings";
				}
			}

			public static class OpenBooking
			{
				/// <summary>
				/// These two data keys carry a booking ID and its return flag, matching the fields
				/// of OpenBookingDetailMessage.
				/// </summary>
				public const string ID = "OpenBookingID";
				public const string IsReturn = "OpenBookingIsReturn";
			}
			
			public static class Sound
			{
				public const string Key = "OblavikSound";
				public const string Value = "default";
			}
		}
		
		public static class Domain
		{
			public static class PaymentType
			{
				public const string CashToDriver = "CashToDriver";
				public const string CardOnline = "CardOnline";
				public const string CardToDriver = "CardToDriver";
				public const string PayPal = "PayPal";
				public const string Amex = "Amex";
				public const string Invoice = "Invoice";
			}
			
			public static class PaymentStatus
			{
				public const string Paid = "Paid";
				public const string NotPaid = "NotPaid";
			}
			
			public static class CarClass
			{
				/// <summary>
				/// Car classes are integer codes from 0 to 2, while the payment values are string
				/// codes.
				/// </summary>
				public const int Standard = 0;
				public const int Business = 1;
				public const int Executive = 2; 
			}
		}
		
	}
}

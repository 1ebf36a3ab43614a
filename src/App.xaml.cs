/*
 * Chooses the first page from whether a sign-in token is stored, then listens on the shared
 * message bus for sign-in, sign-out and navigation messages. Sign-in and sign-out replace the root
 * page, while the two navigation messages push a page onto the detail stack only when the
 * signed-in root is showing. On start it refreshes push tag subscriptions and routes opened
 * notifications to the push service, logging notification errors. IocManager.Build must have run
 * before the constructor, because Container stays null until then.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.Pages;
using OBLAVIK.XamarinApp.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp
{
	public partial class App : Application
	{
		public App ()
		{
			InitializeComponent ();

			// The migration has to run before Token is read below, so that a value still held in
			// Preferences has been moved to secure storage.
			VersionTracking.Track ();
			if (VersionTracking.IsFirstLaunchForCurrentVersion) {
				UserSettings.MigrateDataToSecureStorage ();
			}

			if (!string.IsNullOrEmpty(UserSettings.Token)) {
				MainPage = new MasterDetailNavPage ();
			}
			else {
				MainPage = new LoginPage();
			}

			var messageBus = IocManager.Container.Resolve<IMessageBus>();
			// The message bus is a single instance, so any earlier "App" subscriptions are removed
			// before these are added and each message is handled once.
			messageBus.UnSubscribe("App");
			messageBus.Subscribe<UserLoggedInMessage>(UserLoggedInMessageHandler, new[] { "App" });
			messageBus.Subscribe<UserLogoutMessage>(UserLogoutMessageHandler, new[] { "App" });
			messageBus.Subscribe<OpenBookingDetailMessage>(OpenBookingDetailHandler, new[] { "App" });
			messageBus.Subscribe<OpenBookingsPageMessage>(OpenBookingsHandler, new[] { "App" });
		}

		protected override void OnStart ()
		{
			base.OnStart ();

			// The async lambda runs on the UI thread, and OnStart returns without waiting for it.
			MainThread.BeginInvokeOnMainThread(async () =>
			{
				await SubscribeNotifications();
			});
		}

		private void UserLoggedInMessageHandler(UserLoggedInMessage msg)
		{
			Device.BeginInvokeOnMainThread (() =>
			{
				MainPage = new MasterDetailNavPage ();
			});

			// background
			Task.Run(async () =>
			{
				var pushNotificationService = IocManager.Container.Resolve<IPushNotificationService>();
				await pushNotificationService.SubscribeTags();
			});
		}

		private void UserLogoutMessageHandler(UserLogoutMessage msg)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				var apiService = IocManager.Container.Resolve<IApiService>();
				await apiService.Logout();

				// The credentials are cleared only after the server logout call has finished.
				UserSettings.Token = string.Empty;
				UserSettings.UserEmail = string.Empty;

				var databaseService = IocManager.Container.Resolve<IDatabaseService>();
				databaseService.FlushTables();

				var pushNotificationService = IocManager.Container.Resolve<IPushNotificationService>();
				// Tags are refreshed only after the token and email have been cleared and the
				// local tables flushed.
				await pushNotificationService.SubscribeTags();

				MainPage = new LoginPage();
			});
		}

		private async void OpenBookingDetailHandler(OpenBookingDetailMessage msg)
		{
			// While the login page is the root, the message is ignored.
			if (MainPage is MasterDetailNavPage mainPage)
			{
				var vc = new BookingDetailPage();
				// The booking is loaded before the page is pushed, using the ID and return flag
				// carried by the message.
				vc.LoadBooking(msg.OblavikID, msg.IsReturn);
				await mainPage.Detail.Navigation.PushAsync(vc);
			}
		}

		private async void OpenBookingsHandler(OpenBookingsPageMessage msg)
		{
			if (MainPage is MasterDetailNavPage mainPage)
			{
				var vc = new BookingsPage();
				await mainPage.Detail.Navigation.PushAsync(vc);
			}
		}
		
		private async Task SubscribeNotifications()
		{
			var logger = IocManager.Container.Resolve<ILogger>();
			var pushNotificationService = IocManager.Container.Resolve<IPushNotificationService>();
			await pushNotificationService.SubscribeTags();
			
			Plugin.AzurePushNotification.CrossAzurePushNotification.Current.OnNotificationOpened += (s, p) =>
			{
				pushNotificationService.HandleOpenedNotification(p);
			};
			Plugin.AzurePushNotification.CrossAzurePushNotification.Current.OnNotificationError += (s, p) =>
			{
				// The error's message and type go to the logger as key-value data.
				var data = new System.Collections.Generic.Dictionary<string, string>
				{
					{"message", p.Message},
					{"type", p.Type.ToString()}
				};
				logger.Info("Notification error", data);
			};
		}
	}
}

/*
 * Holds the app's single Autofac container. The builder is created and filled on first access, and
 * Build turns it into the container once; later calls to Build do nothing. Registrations made
 * after Build are not in the container.
 */
using System.Net.Http;
using Autofac;
using OBLAVIK.XamarinApp.Repositories;
using OBLAVIK.XamarinApp.Services;

namespace OBLAVIK.XamarinApp
{
	public static class IocManager
	{
		static ContainerBuilder _containerBuilder;
		static IContainer _container;

		public static ContainerBuilder ContainerBuilder
		{
			get
			{
				if (_containerBuilder == null)
				{
					_containerBuilder = new ContainerBuilder();
					// _containerBuilder is assigned before this call, so the property reads inside
					// SetUpIoc return it and do not re-enter setup.
					SetUpIoc();
				}

				return _containerBuilder;
			}
		}

		public static IContainer Container => _container;

		public static void Build()
		{
			if (_container == null)
			{
				_container = ContainerBuilder.Build();
			}
		}

		static void SetUpIoc()
		{
			// Only the HttpClient, the message bus and the database service are shared. The other
			// types use Autofac's default lifetime, so each Resolve creates a new instance.
			ContainerBuilder.RegisterInstance(new HttpClient())
				.SingleInstance();
			
			ContainerBuilder.RegisterType<AppCenterLogger>()
				.As<ILogger>();
			
			ContainerBuilder.RegisterType<ApiService>()
				.As<IApiService>();

			// MessageBus
			ContainerBuilder.RegisterType<MessageBus>()
				.As<IMessageBus>()
				.SingleInstance();
			
			// DatabaseService
			ContainerBuilder.RegisterType<DatabaseService>()
				.As<IDatabaseService>()
				.SingleInstance();
			
			// Booking
			ContainerBuilder.RegisterType<BookingRepository>()
				.As<IBookingRepository>();

			ContainerBuilder.RegisterType<BookingService>()
				.As<IBookingService>();
			
			// Driver
			ContainerBuilder.RegisterType<DriverService>()
				.As<IDriverService>();

			ContainerBuilder.RegisterType<DriverRepository>()
				.As<IDriverRepository>();
			
			// Push Notification
			ContainerBuilder.RegisterType<PushNotificationService>()
				.As<IPushNotificationService>();

			// Autofill
			ContainerBuilder.RegisterType<DefaultAutofillManager>()
				.As<IAutofillManager>();

		}
	}
}

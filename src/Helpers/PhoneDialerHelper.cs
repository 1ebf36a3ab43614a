/*
 * Opens the device dialer after removing spaces, so "123 456 789" becomes "123456789"; null or
 * empty numbers are ignored.
 */
using Autofac;
using OBLAVIK.XamarinApp.Services;
using System;
using Xamarin.Essentials;

namespace OBLAVIK.XamarinApp.Helpers
{
	public static class PhoneDialerHelper
	{
		public static void Open(string number)
		{
			if (string.IsNullOrEmpty(number))
			{
				return;
			}

			try
			{
				PhoneDialer.Open(number.Replace(" ", ""));
			}
			catch (Exception ex)
			{
				var toastService = IocManager.Container.Resolve<IToastService>();
				toastService.Show("Vytočení čísla se nepodařilo.");

				var logger = IocManager.Container.Resolve<ILogger>();
				logger.Exception(ex);
			}
		}
	}
}

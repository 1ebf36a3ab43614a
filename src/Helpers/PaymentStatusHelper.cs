/*
 * Maps payment status codes to Czech labels; any other value, including null, is returned
 * unchanged.
 */
namespace OBLAVIK.XamarinApp.Helpers
{
	public static class PaymentStatusHelper
	{
		public static string GetLabel(string paymentStatus)
		{
			var label = paymentStatus;

			switch (paymentStatus)
			{
				case OblavikConstants.Domain.PaymentStatus.Paid:
					label = "Zaplaceno";
					break;
				case OblavikConstants.Domain.PaymentStatus.NotPaid:
					label = "Nezaplaceno";
					break;
			}

			return label;
		}
	}
}

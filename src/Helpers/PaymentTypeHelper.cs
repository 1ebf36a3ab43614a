/*
 * Maps the four payment type codes to Czech display labels; an unknown code or null becomes its
 * own label.
 */
namespace OBLAVIK.XamarinApp.Helpers
{
	public static class PaymentTypeHelper
	{
		public static string GetLabel(string paymentType)
		{
			var label = paymentType;

			switch (paymentType)
			{
				case OblavikConstants.Domain.PaymentType.CashToDriver:
					label = "Hotově u řidiče";
					break;
				case OblavikConstants.Domain.PaymentType.CardOnline:
					label = "Kartou online";
					break;
				case OblavikConstants.Domain.PaymentType.CardToDriver:
					label = "Kartou u řidiče";
					break;
				case OblavikConstants.Domain.PaymentType.Invoice:
					label = "Faktura";
					break;
			}

			return label;
		}
	}
}

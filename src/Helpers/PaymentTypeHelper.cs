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
				case "CashToDriver":
					label = "Hotově u řidiče";
					break;
				case "CardOnline":
					label = "Kartou online";
					break;
				case "CardToDriver":
					label = "Kartou u řidiče";
					break;
				case "Invoice":
					label = "Faktura";
					break;
			}

			return label;
		}
	}
}

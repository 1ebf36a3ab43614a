/*
 * Joins a car's internal name with the Czech label of its class code, so "Octavia" of class 1
 * becomes "Octavia (Business)"; an unknown class leaves the name alone.
 */
namespace OBLAVIK.XamarinApp.Helpers
{
	public static class CarNameHelper
	{
		public static string GetLabel(string carInternalName, int carCategoryClass)
		{
			string label = null;

			switch (carCategoryClass)
			{
				case OblavikConstants.Domain.CarClass.Standard:
					label = "Standard";
					break;
				case OblavikConstants.Domain.CarClass.Business:
					label = "Business";
					break;
				case OblavikConstants.Domain.CarClass.Executive:
					label = "Executive";
					break;
			}

			return label == null ? carInternalName : $"{carInternalName} ({label})";
		}
	}
}

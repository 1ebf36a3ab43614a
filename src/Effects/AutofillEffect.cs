/*
 * A routing effect looked up by the id "Oblavik.AutofillEffect"; Type chooses the autofill hint.
 */
using System;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.Effects
{
	public class AutofillEffect : RoutingEffect
	{
		public AutofillEffect() : base($"Oblavik.{nameof(AutofillEffect)}")
		{

		}

		public AutofillContentType Type { get; set; }
	}
}

/*
 * Kinds of login content for AutofillEffect; None is the default value.
 */
namespace OBLAVIK.XamarinApp.Effects
{
	public enum AutofillContentType
	{
		None,
		Username,
		Password
	}
}

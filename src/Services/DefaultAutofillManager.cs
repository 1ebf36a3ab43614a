/*
 * Provides an IAutofillManager whose Commit does nothing.
 */
namespace OBLAVIK.XamarinApp.Services
{
    public class DefaultAutofillManager : IAutofillManager
    {
        public void Commit()
        {
        }
    }
}

/*
 * Declares one parameterless, synchronous Commit call for autofill handling.
 */
namespace OBLAVIK.XamarinApp.Services
{
    public interface IAutofillManager
    {
        void Commit();
    }
}

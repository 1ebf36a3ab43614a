/*
 * Declares showing a message to the user, with a separate ShowLong variant.
 */
namespace OBLAVIK.XamarinApp.Services
{
    public interface IToastService
    {
        void Show(string message);

        void ShowLong(string message);
    }
}

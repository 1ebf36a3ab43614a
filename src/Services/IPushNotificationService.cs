/*
 * Declares handling of an opened Azure push notification and asynchronous subscription to tags.
 */
using Plugin.AzurePushNotification;
using System.Threading.Tasks;

namespace OBLAVIK.XamarinApp.Services
{
    public interface IPushNotificationService
    {
        void HandleOpenedNotification(AzurePushNotificationResponseEventArgs notification);

        Task SubscribeTags();
    }
}

/*
 * Turns an opened push notification's data into navigation messages on the message bus and
 * registers the device with a tag set chosen by login state.
 */
using System.Threading.Tasks;
using Plugin.AzurePushNotification;
using OBLAVIK.XamarinApp.Messages;
using OBLAVIK.XamarinApp.Helpers;

namespace OBLAVIK.XamarinApp.Services
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly IMessageBus _messageBus;

        public PushNotificationService(IMessageBus messageBus)
        {
            _messageBus = messageBus;
        }

        public void HandleOpenedNotification(AzurePushNotificationResponseEventArgs notification)
        {
            var dict = notification.Data;

            // OpenPage takes precedence: when the key is present the booking keys are ignored, and
            // any value other than Bookings sends nothing.
            if (dict.TryGetValue(OblavikConstants.Notification.OpenPage.Key, out var openPageValue))
            {
                var openPage = $"{openPageValue}";

                if (openPage == OblavikConstants.Notification.OpenPage.Pages.Bookings)
                {
                    _messageBus.Send(new OpenBookingsPageMessage());
                }
            }
            else
            {
                // Both booking keys must be present and must parse, one as an int and one as a
                // bool, or no message is sent; the values are parsed from their string form.
                if (dict.TryGetValue(OblavikConstants.Notification.OpenBooking.ID, out var openBookingIdValue) && int.TryParse($"{openBookingIdValue}", out var bookingId)
                    && dict.TryGetValue(OblavikConstants.Notification.OpenBooking.IsReturn, out var openBookingIsReturnValue) && bool.TryParse($"{openBookingIsReturnValue}", out var isReturn))
                {
                    _messageBus.Send(new OpenBookingDetailMessage()
                    {
                        OblavikID = bookingId,
                        IsReturn = isReturn
                    });
                }
            }
        }

        /// <summary>
        /// Tags always include general, plus either a per-user tag built from a hash of the email
        /// with loggedIn, or notLoggedIn alone; they reflect UserEmail at the time of the call.
        /// </summary>
        public async Task SubscribeTags()
        {
            var tags = new System.Collections.Generic.List<string>();
            tags.Add(OblavikConstants.Notification.Tag.General);

            if (!string.IsNullOrEmpty(UserSettings.UserEmail))
            {
                tags.Add(string.Format(OblavikConstants.Notification.Tag.User, HashHelper.GetSha1(UserSettings.UserEmail)));
                tags.Add(OblavikConstants.Notification.Tag.LoggedIn);
            }
            else
            {
                tags.Add(OblavikConstants.Notification.Tag.NotLoggedIn);
            }

            CrossAzurePushNotification.Current.RegisterForPushNotifications();
            await CrossAzurePushNotification.Current.RegisterAsync(tags.ToArray());
        }
    }
}

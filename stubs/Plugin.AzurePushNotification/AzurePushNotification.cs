/*
 * Stand-in for the Azure push notification plugin, which is not served here and needs a phone: it
 * keeps the tags the app registers and raises the opened and error events when its host says a
 * notification was opened or failed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.AzurePushNotification
{
    public enum AzurePushNotificationErrorType
    {
        Unknown,
        RegistrationFailed
    }

    public class AzurePushNotificationResponseEventArgs : EventArgs
    {
        public IDictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
    }

    public class AzurePushNotificationErrorEventArgs : EventArgs
    {
        public string Message { get; set; }

        public AzurePushNotificationErrorType Type { get; set; }
    }

    public class CrossAzurePushNotification
    {
        public static CrossAzurePushNotification Current { get; } = new CrossAzurePushNotification();

        public event EventHandler<AzurePushNotificationResponseEventArgs> OnNotificationOpened;

        public event EventHandler<AzurePushNotificationErrorEventArgs> OnNotificationError;

        public string[] Tags { get; private set; } = new string[0];

        /// <summary>The phone would ask the user for permission here; the stand-in has nothing to ask.</summary>
        public void RegisterForPushNotifications()
        {
        }

        public Task RegisterAsync(string[] tags)
        {
            Tags = tags;
            return Task.CompletedTask;
        }

        /// <summary>Called by the host when the user opens a notification carrying this data.</summary>
        public void NotificationOpened(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new AzurePushNotificationResponseEventArgs { Data = data });
        }

        /// <summary>Called by the host when a notification could not be delivered or registered.</summary>
        public void NotificationError(string message, AzurePushNotificationErrorType type = AzurePushNotificationErrorType.Unknown)
        {
            OnNotificationError?.Invoke(this, new AzurePushNotificationErrorEventArgs { Message = message, Type = type });
        }
    }
}

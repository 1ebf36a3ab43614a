/*
 * Sends logged exceptions to App Center Crashes and informational events to App Center Analytics,
 * and tags each one with the signed-in user's email.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;

namespace OBLAVIK.XamarinApp.Services
{
    public class AppCenterLogger : ILogger
    {
        public void Exception(Exception e, Dictionary<string, string> properties = null)
        {
            properties = PrepareProperties(properties);

            Crashes.TrackError(e, properties);
        }

        public void Info(string message, Dictionary<string, string> properties = null)
        {
            properties = PrepareProperties(properties);

            Analytics.TrackEvent(message, properties);
        }

        /// <summary>
        /// Creates a dictionary when none is given. Otherwise it adds userEmail to the caller's own
        /// dictionary, overwriting any userEmail key already there.
        /// </summary>
        private Dictionary<string, string> PrepareProperties(Dictionary<string, string> properties)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            properties["userEmail"] = UserSettings.UserEmail;

            return properties;
        }
    }
}

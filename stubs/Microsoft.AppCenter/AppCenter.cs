/*
 * Stand-in for App Center Crashes and Analytics, which are not served here: each tracked error or
 * event is written with its properties to the standard error stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"[error] {exception}{Analytics.Analytics.Format(properties)}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"[event] {name}{Format(properties)}");
        }

        internal static string Format(IDictionary<string, string> properties)
        {
            return properties == null ? string.Empty : " " + string.Join(", ", properties.Select(o => $"{o.Key}={o.Value}"));
        }
    }
}

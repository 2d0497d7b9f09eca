// Stand-in for Microsoft.AppCenter (Crashes and Analytics; not served here): the App Center service is not
// reachable, so each report is written as one line to standard error instead of being sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    internal static class Report
    {
        /// <summary>Writes "AppCenter {what}: {text} {Key=Value, ...}" as a single line.</summary>
        public static void Write(string what, string text, IDictionary<string, string> properties)
        {
            var line = $"AppCenter {what}: {OneLine(text)}";
            if (properties != null)
            {
                line += " {" + string.Join(", ", properties.Select(p => $"{OneLine(p.Key)}={OneLine(p.Value)}")) + "}";
            }
            Console.Error.WriteLine(line);
        }

        private static string OneLine(string text) => (text ?? string.Empty).Replace("\r", "\\r").Replace("\n", "\\n");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>Reports a handled exception: its type, message and where it was thrown, with the properties.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (exception == null)
            {
                return; // the service refuses it: nothing is reported
            }
            var text = $"{exception.GetType().Name}: {exception.Message}";
            var frame = exception.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            if (frame != null)
            {
                text += $" ({frame})";
            }
            Report.Write("Crashes.TrackError", text, properties);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                return; // an event without a name is not valid and not reported
            }
            Report.Write("Analytics.TrackEvent", name, properties);
        }
    }
}

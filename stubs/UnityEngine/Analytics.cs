// Stand-in for Unity Analytics (UnityEngine.Analytics): prints each custom event.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Prints one line to standard output instead of sending the event, and returns nothing
        /// where Unity returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("analytics: ").Append(customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    line.Append(' ').Append(pair.Key).Append('=')
                        .Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            Console.Out.WriteLine(line.ToString());
        }
    }
}

/*
 * Each Event overload builds one log line from the "[Analytics] " prefix, the event name, and any
 * parameters written as " {key=value, ...}".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Acme.Analytics
{
    // The game's analytics front. The SDK behind it is not shipped: every event is written to the log.
    public class AnalyticsManager
    {
        public void Event(string name)
        {
            Debug.Log("[Analytics] " + name);
        }

        public void Event(string name, Dictionary<string, object> parameters)
        {
            Debug.Log("[Analytics] " + name + Format(parameters));
        }

        public void Event(string name, Dictionary<string, int> parameters)
        {
            Debug.Log("[Analytics] " + name + Format(parameters));
        }

        private static string Format<T>(Dictionary<string, T> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }
            // For {"level": 3, "won": 1} this gives " {level=3, won=1}", in the dictionary's
            // enumeration order; a null or empty dictionary adds nothing.
            return " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}

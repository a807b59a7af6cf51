// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): events and user properties are
// written to the log instead of being sent.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        internal string Name { get; private set; }

        internal string Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[FirebaseAnalytics] LogEvent " + name + " "
                + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)));
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[FirebaseAnalytics] SetUserProperty " + name + "=" + property);
        }
    }
}

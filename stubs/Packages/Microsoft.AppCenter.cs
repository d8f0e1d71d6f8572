// Stand-in for the Microsoft.AppCenter and Microsoft.AppCenter.Analytics packages: nothing is
// sent anywhere; the started secret, services and tracked events are kept in memory.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> services = new List<Type>();

        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> Services => services;

        /// <summary>
        /// The real AppCenter.Start configures the SDK and starts each service. Here it only
        /// records them: a null list counts as none, and repeated calls keep appending.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            AppCenter.services.AddRange(services ?? new Type[0]);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<(string Name, IDictionary<string, string> Properties)> events =
            new List<(string Name, IDictionary<string, string> Properties)>();

        public static IReadOnlyList<(string Name, IDictionary<string, string> Properties)> TrackedEvents
        {
            get { lock (events) return events.ToArray(); }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (events)
                events.Add((name, properties));
        }
    }
}

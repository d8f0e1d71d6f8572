/*
 * Sends the screens and events the app tracks to App Center Analytics.
 */
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;

namespace Norrilin.Core.Services.Data
{
    public class AnalyticsDataService : IAnalyticsDataService
    {
        public void TrackScreen(string screen)
        {
            Analytics.TrackEvent("Screen", new Dictionary<string, string> { { "Name", screen } });
        }

        public void TrackEvent(EventName eventName)
        {
            Analytics.TrackEvent(eventName.ToString());
        }
    }
}

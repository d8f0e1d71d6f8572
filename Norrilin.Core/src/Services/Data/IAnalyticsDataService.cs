/*
 * Analytics contract that tracks named screens and the SignUp or Login events.
 */
namespace Norrilin.Core.Services.Data
{
    public enum EventName
    {
        SignUp,
        Login
    }

    public interface IAnalyticsDataService
    {
        void TrackScreen(string screen);
        void TrackEvent(EventName eventName);
    }
}

/*
 * Wraps an event name and its key-value data in an AnalyticsEvent and passes it to the
 * IAnalyticsImplementation that the Xamarin.Forms DependencyService resolves for the running
 * platform.
 */
using System.Collections.Generic;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Models.ViewModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.Helpers
{
    public static class AnalyticsService
    {
        public static void TrackEvent(string eventName,
            Dictionary<object, object> items)
        {
            var analyticsEvent = new AnalyticsEvent()
            {
                Name = eventName,
                Data = items,
            };

            DependencyService.Get<IAnalyticsImplementation>().Track_Event(analyticsEvent);
        }
    }
}

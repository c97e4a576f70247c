using RALVONO.Mobile.Models.ViewModels;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// A solution that allows to store all analytics and tracking actions in a single 
    /// repository and to share it across all the supported platforms.
    /// </summary>
    public interface IAnalyticsImplementation
    {
        /// <summary>
        /// To track specific user actions and application events to Analytics + CRASH REPORT
        /// </summary>
        /// <param name="analyticsEvent">The AnalyticsEvent object with properties to be reported with the event</param>
        void Track_Event(AnalyticsEvent analyticsEvent);
    }
}

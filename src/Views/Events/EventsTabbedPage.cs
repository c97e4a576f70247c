using RALVONO.Mobile.Controls.CsControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Interfaces;
using Xamarin.Forms;

namespace RALVONO.Mobile.Views.Events
{
    /// <summary>
    /// Represents a tabbed page for event visibility
    /// </summary>
    public class EventsTabbedPage : BottomBarPage
    {
        /// <summary>
        /// Constructs a tabbed page for event visibility
        /// </summary>
        public EventsTabbedPage(string title)
        {
            // Both constructors apply the same bar settings before loading tabs, so the look
            // matches whichever one is used.
            FixedMode = false;
            BarTheme = BarThemeTypes.Light;
            Title = title;
            LoadEventTabs();
        }

        /// <summary>
        /// Constructs a tabbed page for event visibility
        /// </summary>
        public EventsTabbedPage()
        {
            FixedMode = false;
            BarTheme = BarThemeTypes.Light;
            // The parameterless form uses an empty title instead of leaving it unset.
            Title = "";
            LoadEventTabs();
        }

        /// <summary>
        /// Loads the needed tabbed pages for events
        /// </summary>
        private void LoadEventTabs()
        {
            // Tab order follows insertion order: search first, registered events second. Each tab
            // gets its own navigation stack.
            Children.Add(new SearchEventsPage().WithinNavigationPage());
            Children.Add(new RegisteredEventsPage().WithinNavigationPage());
        }
    }
}

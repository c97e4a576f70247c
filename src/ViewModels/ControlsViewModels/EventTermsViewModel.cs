using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    /// <summary>
    /// The event whose terms the terms page shows.
    /// </summary>
    public class EventTermsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        public EventTermsViewModel(INavigation navigation, Event @event)
        {
            _navigation = navigation;
            Event = @event;
        }

        public Event Event { get; }
    }
}

/*
 * Backs the screen shown after a successful registration, letting the user share the event through
 * the platform share sheet or close the modal. The event is only read: its id and name go into the
 * analytics record, and its name serves as the share title and the chooser title.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Enums;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class RegisterSuccessViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private EventInvitationRegistrationModel _invitationRegistrationModel;
        private Event _event;

        public Event Event
        {
            get => _event;
            set => SetProperty(ref _event, value);
        }

        public RegisterSuccessViewModel(INavigation navigation, Event @event = null)
        {
            _navigation = navigation;
            Event = @event;
        }

        ICommand _shareCommand;
        public ICommand ShareCommand =>
            _shareCommand ?? (_shareCommand = new Command(() =>
            {
                // Returns before tracking when the device cannot share, so the analytics record
                // counts only shares actually offered.
                if (!CrossShare.IsSupported)
                    return;

                AnalyticsService.TrackEvent("share", new Dictionary<object, object>
                {
                  {"EventId", Event.EventId},
                  {"EventName", Event.Name},
                });

                // The message text and URL are fixed; only the titles vary with the event.
                CrossShare.Current.Share(new ShareMessage()
                {
                    Text = "Join me on Last Man Standing.",
                    Title = Event.Name,
                    Url = "https://bit.ly/359yaHK"
                }, new ShareOptions
                {
                    ChooserTitle = Event.Name
                });
            }));

        ICommand _closeCommand;
        public ICommand CloseCommand =>
            _closeCommand ?? (_closeCommand = new Command(() =>
            {
                // Closes the modal that shows this screen; the returned task is not awaited.
                _navigation.PopModalAsync();
            }));
    }
}

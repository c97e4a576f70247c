/*
 * Shows one event, starting from the Event object it is given and then replacing it with a fresh
 * copy from Helper.GetEvent. It then loads the event's workouts, sorted by start date, and its
 * leaderboard. The same load runs again on each "GetEventRegsitrationState" message. Registering,
 * invitations and the map pin are handed on through MessagingCenter. App.ActiveEvent is set before
 * the register message and before opening notifications, and signed-out users are sent to sign in
 * first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Views.LoginOrRegister;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.Events
{
    /// <summary>
    /// One event's details: its schedule, leaderboard and the user's registration state, reloaded
    /// whenever a registration may have changed.
    /// </summary>
    public class SingleEventDetailsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private Event _event;
        private ObservableCollection<WOD> _wods;
        private ObservableCollection<Leaderboard> _leaderboard;
        private ICommand _loadEventCommand;
        private ICommand _registerCommand;
        private ICommand _invitationsCommand;
        private ICommand _showMapCommand;
        private ICommand _notificationsCommand;

        public SingleEventDetailsViewModel(INavigation navigation, Event @event)
        {
            _navigation = navigation;
            // The event must not be null: the first load reads its EventId, and ShowRegister reads
            // its IsRegistered.
            Event = @event;

            // Sent after a registration or an accepted invite, which both change the state shown.
            MessagingCenter.Subscribe<Messages>(this, "GetEventRegsitrationState", message => LoadEventCommand.Execute(null));

            LoadEventCommand.Execute(null);
        }

        public Event Event
        {
            get => _event;
            set
            {
                SetProperty(ref _event, value);
                // ShowRegister is derived from Event, so it needs its own change notice each time
                // Event is replaced, including after every reload.
                OnPropertyChanged(nameof(ShowRegister));
            }
        }

        public bool ShowRegister => !Event.IsRegistered;

        public ObservableCollection<WOD> Wods
        {
            get => _wods;
            set => SetProperty(ref _wods, value);
        }

        public ObservableCollection<Leaderboard> Leaderboard
        {
            get => _leaderboard;
            set => SetProperty(ref _leaderboard, value);
        }

        public ICommand LoadEventCommand => _loadEventCommand ?? (_loadEventCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                // Event is replaced first, so the later calls and ShowRegister use the server's
                // copy. If a later call fails, the new Event stays while Wods or Leaderboard keep
                // their older values.
                Event = await Helper.GetEvent(Event.EventId);
                var wods = await Helper.GetUserWods(Event.EventId, true, null);
                // Sorted ascending by StartDate here, so the schedule reads in time order whatever
                // order the server returns.
                Wods = new ObservableCollection<WOD>(wods.OrderBy(r => r.StartDate));
                Leaderboard = new ObservableCollection<Leaderboard>(await Helper.GetLeaderboard(Event.EventId));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Error loading the event please go back and try again.", TimeSpan.FromSeconds(5));
            }

            IsBusy = false;
        }));

        /// <summary>
        /// Signed in, the events page opens the registration; else the sign-in page does once the
        /// user has signed in.
        /// </summary>
        public ICommand RegisterCommand => _registerCommand ?? (_registerCommand = new Command(async () =>
        {
            if (Helper.NoActiveAccount)
            {
                // The event goes along to the sign-in page so it can carry on to this registration
                // afterwards; returning here leaves App.ActiveEvent untouched.
                await _navigation.PushModalAsync(App.CreatePage(new LoginRegisterPage(Event)));
                return;
            }

            // The message carries no event, so App.ActiveEvent has to be set before it is sent.
            App.ActiveEvent = Event;
            MessagingCenter.Send(new Messages(), "OpenRegisterEvent");
        }));

        public ICommand InvitationsCommand => _invitationsCommand ?? (_invitationsCommand = new Command(() =>
        {
            MessagingCenter.Send(new Messages(), "OpenInvitationEvent");
        }));

        public ICommand ShowMapCommand => _showMapCommand ?? (_showMapCommand = new Command(() =>
        {
            MessagingCenter.Send(new Messages(), "showmappin");
        }));

        public ICommand NotificationsCommand => _notificationsCommand ?? (_notificationsCommand = new Command(async () =>
        {
            // As with registering, the notifications page gets the event through App.ActiveEvent,
            // which must be set before the push.
            App.ActiveEvent = Event;
            await _navigation.PushAsync(new NotificationControl());
        }));
    }
}

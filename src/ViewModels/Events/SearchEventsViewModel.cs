/*
 * Loads the event list from Helper.GetEvents in three cases: when the view model is built, on
 * pull-to-refresh, and whenever a "filter" message arrives through MessagingCenter. Each
 * successful load is first written to offlineevents.json and then replaces Events, so the file and
 * the list change together. The other commands open the filter and invitations pages modally, or
 * pass navigation to Helper for scanning and the profile.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.Events
{
    /// <summary>
    /// The events tab: the server's events, narrowed by the filter once one was applied, with an
    /// offline copy kept in offlineevents.json.
    /// </summary>
    public class SearchEventsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private ObservableCollection<Event> _events;
        private bool _listViewBusy;
        private bool _showNoEvents;
        private ICommand _loadEventsCommand;
        private ICommand _refreshCommand;
        private ICommand _filterCommand;
        private ICommand _qrCommand;
        private ICommand _invitesCommand;
        private ICommand _profileCommand;

        public SearchEventsViewModel(INavigation navigation)
        {
            _navigation = navigation;

            // Done on the filter page sends this before it marks the filter applied, so the reload
            // waits for Done to finish.
            MessagingCenter.Subscribe<MessagingService>(this, "filter", message => Device.BeginInvokeOnMainThread(() => LoadEventsCommand.Execute(null)));

            // The subscription above queues its reload on the main thread, since MessagingCenter
            // runs a handler on whatever thread sent the message; the first load runs here.
            LoadEventsCommand.Execute(null);
        }

        public ObservableCollection<Event> Events
        {
            get => _events;
            set => SetProperty(ref _events, value);
        }

        public bool ListViewBusy
        {
            get => _listViewBusy;
            set => SetProperty(ref _listViewBusy, value);
        }

        public bool ShowNoEvents
        {
            get => _showNoEvents;
            set => SetProperty(ref _showNoEvents, value);
        }

        public ICommand LoadEventsCommand => _loadEventsCommand ?? (_loadEventsCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                // If this call or the file write throws, neither the file nor Events changes and
                // the toast below is shown instead.
                var events = await Helper.GetEvents();

                // The copy lets the details page start from the event as last loaded.
                FileDataService.WriteTofile("offlineevents.json", JsonHelper.Serialize(events));

                // A new collection replaces the old one rather than being refilled, so the list
                // view picks it up through the Events change notice.
                Events = new ObservableCollection<Event>(events);
                ShowNoEvents = !Events.Any();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Error loading events please pull to try again.", TimeSpan.FromSeconds(5));
            }

            IsBusy = false;
        }));

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ListViewBusy = true;
            LoadEventsCommand.Execute(null);
            ListViewBusy = false;
        }));

        public ICommand FilterCommand => _filterCommand ?? (_filterCommand = new Command(async () =>
        {
            // The filter page reports back through the "filter" message subscribed in the
            // constructor, not through this command, so no reload follows this await.
            await _navigation.PushModalAsync(App.CreatePage(new FilterControl()));
        }));

        public ICommand QRCommand => _qrCommand ?? (_qrCommand = new Command(async () =>
        {
            await Helper.ScanRegistration(_navigation);
        }));

        public ICommand InvitesCommand => _invitesCommand ?? (_invitesCommand = new Command(async () =>
        {
            await _navigation.PushModalAsync(App.CreatePage(new EventInvitationsControl()));
        }));

        public ICommand ProfileCommand => _profileCommand ?? (_profileCommand = new Command(async () =>
        {
            await Helper.OpenProfile(_navigation);
        }));
    }
}

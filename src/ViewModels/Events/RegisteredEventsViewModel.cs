/*
 * Fills Events with the user's registrations when the view model is built and on each
 * pull-to-refresh, and turns on ShowNoEvents when the list ends up empty. Without an active
 * account no request is made and an empty collection is set, which also turns the flag on. Load
 * failures go to the console and to a toast. The QR and profile commands hand this page's
 * navigation to shared Helper routines.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.Events
{
    /// <summary>
    /// The registered events tab: the signed-in user's registrations. With nobody signed in the
    /// list is empty and the page asks to log in.
    /// </summary>
    public class RegisteredEventsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private ObservableCollection<EventRegistration> _events;
        private bool _listViewBusy;
        private bool _showNoEvents;
        private ICommand _loadRegistrationsCommand;
        private ICommand _refreshCommand;
        private ICommand _qrCommand;
        private ICommand _profileCommand;

        public RegisteredEventsViewModel(INavigation navigation)
        {
            _navigation = navigation;
            // The first load runs up to its first await here and finishes after the constructor
            // has returned.
            LoadRegistrationsCommand.Execute(null);
        }

        public ObservableCollection<EventRegistration> Events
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

        public ICommand LoadRegistrationsCommand => _loadRegistrationsCommand ?? (_loadRegistrationsCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                // Skipping the request without an account still assigns a collection, so the Any
                // check below has a list to test.
                if (Helper.NoActiveAccount)
                    Events = new ObservableCollection<EventRegistration>();
                else
                    Events = new ObservableCollection<EventRegistration>(await Helper.GetRegisteredEvents());

                ShowNoEvents = !Events.Any();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Error loading registered events please pull to try again.", TimeSpan.FromSeconds(5));
            }

            // Cleared outside the try, so a failed load also ends the busy state.
            IsBusy = false;
        }));

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ListViewBusy = true;
            LoadRegistrationsCommand.Execute(null);
            ListViewBusy = false;
        }));

        /// <summary>
        /// Scanning is left to Helper.ScanRegistration, which receives this page's navigation stack
        /// to push onto.
        /// </summary>
        public ICommand QRCommand => _qrCommand ?? (_qrCommand = new Command(async () =>
        {
            await Helper.ScanRegistration(_navigation);
        }));

        public ICommand ProfileCommand => _profileCommand ?? (_profileCommand = new Command(async () =>
        {
            await Helper.OpenProfile(_navigation);
        }));
    }
}

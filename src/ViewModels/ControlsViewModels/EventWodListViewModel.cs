/*
 * Loads the wods of one event for a given account and shows them ordered by start date, with a
 * flag for the empty state. The constructor runs the load command right away, and the list fills
 * in after the fetch completes. A failure leaves Wods unchanged and shows a toast.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class EventWodListViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private bool _showNoWods;
        private ObservableCollection<WOD> _wods;
        private ICommand _loadWodsCommand;

        public int EventId { get; set; }
        public string AccountId { get; set; }

        public EventWodListViewModel(INavigation navigation, int eventId, string accountId)
        {
            _navigation = navigation;
            EventId = eventId;
            AccountId = accountId;
            LoadWodsCommand.Execute(null);
        }

        public bool ShowNoWods
        {
            get => _showNoWods;
            set => SetProperty(ref _showNoWods, value);
        }
        public ObservableCollection<WOD> Wods
        {
            get => _wods;
            set => SetProperty(ref _wods, value);
        }
        public ICommand LoadWodsCommand => _loadWodsCommand ?? (_loadWodsCommand = new Command(async () =>
            {
                try
                {
                    IsBusy = true;

                    var wods = await Helper.GetUserWods(EventId, false, AccountId);

                    // The whole collection is replaced rather than edited, so bindings see a
                    // single property change per load.
                    Wods = new ObservableCollection<WOD>(wods.OrderBy(r => r.StartDate).ToList());


                    ShowNoWods = !Wods.Any();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    UserDialogs.Instance.Toast("Error loading Wods please pull to try again.", TimeSpan.FromSeconds(5));
                }

                // This is cleared after the catch, so the busy flag drops on success and after a
                // handled error.
                IsBusy = false;
            }));
    }
}

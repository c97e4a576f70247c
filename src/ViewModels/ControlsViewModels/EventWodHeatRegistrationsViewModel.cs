/*
 * Shows either the registrations of one wod heat or the scores of one event registration across
 * its wods, as a list the view binds to and can sort. The constructor picks the mode by storing a
 * heat or a registration, then runs the load command at once. A non-null WodHeat selects heat
 * mode, which takes the heat's own registrations and sorts them through SetObservableList by the
 * picker. Registration mode fetches scores on a background task and orders them by wod name.
 * WodHeatRegistrationList holds the unsorted source that each re-sort reads, and
 * WodHeatRegistrations is the sorted copy the view binds to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class EventWodHeatRegistrationsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        private string _pageTitle;

        private int _orderByPicker;
        private bool _showNoWodHeatRegistrations;
        private bool _showUserName;
        private ObservableCollection<WODHeatEventRigistration> _wodHeatRegistrations;
        private List<WODHeatEventRigistration> _wodHeatRegistrationList;
        private ICommand _loadWodHeatRegistrationsCommand;

        public WOD Wod { get; set; }
        public WODHeat WodHeat { get; set; }
        public EventRegistration Registration { get; set; }

        public EventWodHeatRegistrationsViewModel(INavigation navigation, WOD wod, WODHeat wodHeat, EventRegistration registration = null)
        {

            ShowUserName = true;
            _navigation = navigation;
            if (wod != null)
            {
                Wod = wod;
                WodHeat = wodHeat;
                // A non-null wod needs a non-null heat, because SetScoreItems is called on the
                // heat before the list loads.
                WodHeat.SetScoreItems(wod);
                PageTitle = WodHeat.Name;
            }
            // When both a wod and a registration are given, the title becomes "Results", but the
            // load still runs in heat mode because WodHeat is set.
            if(registration != null)
            {
                 PageTitle = "Results";
                Registration = registration;
            }
            // Heat mode has no await and finishes before the constructor returns. Registration
            // mode fills the list only after its fetch completes.
            LoadWodHeatRegistrationsCommand.Execute(null);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public int OrderByPicker
        {
            get => _orderByPicker;
            set
            {
                // The picker's binding writes the same value back on load, before a registration's
                // results have arrived; only a real change sorts again.
                if (SetProperty(ref _orderByPicker, value))
                    SetObservableList();
            }
        }

        public bool ShowNoWodHeatRegistrations
        {
            get => _showNoWodHeatRegistrations;
            set => SetProperty(ref _showNoWodHeatRegistrations, value);
        }

        public bool ShowUserName
        {
            get => _showUserName;
            set => SetProperty(ref _showUserName, value);
        }

        public ObservableCollection<WODHeatEventRigistration> WodHeatRegistrations
        {
            get => _wodHeatRegistrations;
            set => SetProperty(ref _wodHeatRegistrations, value);
        }

        public List<WODHeatEventRigistration> WodHeatRegistrationList
        {
            get => _wodHeatRegistrationList;
            set => SetProperty(ref _wodHeatRegistrationList, value);
        }

        public ICommand LoadWodHeatRegistrationsCommand => _loadWodHeatRegistrationsCommand ?? (_loadWodHeatRegistrationsCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                if (WodHeat != null)
                {
                    ShowUserName = true;
                    // The heat's list is kept as the sort source, so later picker changes re-sort
                    // it without fetching again.
                    WodHeatRegistrationList = WodHeat.WODHeatEventRigistrations;
                    SetObservableList();
                }
                else
                {
                    ShowUserName = false;
                    // EventRegistrationId.Value throws when the id is null, and that ends in the
                    // catch's toast.
                    WodHeatRegistrationList = await Task.Run(() => Helper.GetRegistrationScores(Registration.EventRegistrationId.Value));
                    // Each row shows its wod name, since these scores span several wods.
                    WodHeatRegistrationList.ForEach(b => b.ShowWodName = true);
                    WodHeatRegistrations = new ObservableCollection<WODHeatEventRigistration>(WodHeatRegistrationList.OrderBy(r => r.WodName).ToList());
                }

                // This runs after either branch, so the empty message matches whichever list was
                // built.
                ShowNoWodHeatRegistrations = !WodHeatRegistrations.Any();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Error loading heat please pull to try again.", TimeSpan.FromSeconds(5));
            }

            // This sits after the catch, so the busy flag clears both on success and after a
            // handled error.
            IsBusy = false;
        }));


        public void SetObservableList()
        {
            // Picker 0 sorts by display name in either mode, so in registration mode it replaces
            // the wod-name order. Otherwise reps sort high to low with ties broken by name: scores
            // of 30 for Bea, 25, and 30 for Ann list as Ann, Bea, then 25. Time sorts low to high
            // by ScoreTimeSecondForOrder.
            if(OrderByPicker == 0)
            {
               WodHeatRegistrations = new ObservableCollection<WODHeatEventRigistration>(WodHeatRegistrationList.OrderBy(r => r.EventRegistrationDisplayName).ToList());
               return;
            }
                
            // When the wod shows neither reps nor time, or there is no wod (a registration's
            // results), a non-zero picker leaves the current order unchanged.
            if (Wod?.ShowRepScore == true)
                WodHeatRegistrations = new ObservableCollection<WODHeatEventRigistration>(WodHeatRegistrationList.OrderByDescending(r => r.ScoreRepsInt).ThenBy(r => r.EventRegistrationDisplayName).ToList());
            else if (Wod?.ShowTimeScore == true)
                WodHeatRegistrations = new ObservableCollection<WODHeatEventRigistration>(WodHeatRegistrationList.OrderBy(r => r.ScoreTimeSecondForOrder).ThenBy(r => r.EventRegistrationDisplayName).ToList());

        }

        /// <summary>
        /// Awaits the same scores fetch that registration mode runs on a background task.
        /// </summary>
        private async Task<List<WODHeatEventRigistration>> GetScores()
        {
            return await Helper.GetRegistrationScores(Registration.EventRegistrationId.Value);
        }

    }
}

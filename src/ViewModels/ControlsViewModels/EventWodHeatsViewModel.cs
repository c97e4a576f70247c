/*
 * Loads the heats of one wod for display, ordered by start time and then heat number, and opens a
 * modal score entry for that wod. The constructor runs the load command at once, so the list and
 * its empty-state flag fill in once the fetch completes. A failed load leaves WodHeats as it was
 * and shows a toast.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.XamlControls;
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
    public class EventWodHeatsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private bool _showNoWodHeats;
        private ObservableCollection<WODHeat> _wodHeats;
        private ICommand _loadWodHeatsCommand;
        private bool _showSaveScore;
        private ICommand _openSubmitScoreCommand;


        public WOD Wod { get; set; }

        public EventWodHeatsViewModel(INavigation navigation, WOD wod)
        {
            _navigation = navigation;
            Wod = wod;
            LoadWodHeatsCommand.Execute(null);
        }

        public bool ShowNoWodHeats
        {
            get => _showNoWodHeats;
            set => SetProperty(ref _showNoWodHeats, value);
        }
        public ObservableCollection<WODHeat> WodHeats
        {
            get => _wodHeats;
            set => SetProperty(ref _wodHeats, value);
        }
        public ICommand LoadWodHeatsCommand => _loadWodHeatsCommand ?? (_loadWodHeatsCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                var heats = await Helper.GetWodHeats(Wod.WODId);

                // Heats at the same DateTime fall back to Number, so two 9:00 heats numbered 2 and
                // 1 list as 1, then 2.
                WodHeats = new ObservableCollection<WODHeat>(heats.OrderBy(r => r.DateTime).ThenBy(r => r.Number).ToList());


                // This is computed after the new collection is set, so an empty fetch shows the
                // no-heats message.
                ShowNoWodHeats = !WodHeats.Any();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Error loading Wod Heats please pull to try again.", TimeSpan.FromSeconds(5));
            }

            // This is cleared after the catch, so the busy flag drops whether the fetch succeeded
            // or failed.
            IsBusy = false;
        }));

        /// <summary>
        /// This is re-evaluated on each read and raises no change notification. The view sees a
        /// later change to the account or to the wod's open state only when it reads the property
        /// again.
        /// </summary>
        public bool ShowSaveScore => !Helper.NoActiveAccount && Wod.IsOpen;

        public ICommand OpenSubmitScoreCommand => _openSubmitScoreCommand ?? (_openSubmitScoreCommand = new Command(async () =>
        {
            try
            {
                // A null registration is passed to the score control, which is modal as its Close
                // pops the modal stack.
                await _navigation.PushModalAsync(App.CreatePage(new EventWodScoreControl(Wod, null)));
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast("An Error Occured.", TimeSpan.FromSeconds(5));
                // The error is logged under the command's name, so failures to open the score page
                // can be told apart.
                Helper.LogError("OpenSubmitScoreCommand", ex);
            }

        }));

    }
}

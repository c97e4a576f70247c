/*
 * Loads the open team invites through Helper.GetInvites into Invites as soon as the view model is
 * built, and again on pull-to-refresh. ShowNoInivtes turns on when the answer is empty. A failed
 * load is written to the console and shown as a toast, and Invites keeps its previous value, which
 * is null before the first success.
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

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    /// <summary>
    /// The signed-in user's open team invites.
    /// </summary>
    public class EventInvitationsViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private ObservableCollection<Invite> _invites;
        private bool _listViewBusy;
        private bool _showNoInivtes;
        private ICommand _loadInvitesCommand;
        private ICommand _refreshCommand;

        public EventInvitationsViewModel(INavigation navigation)
        {
            _navigation = navigation;
            // The load starts here, so binding a page to a new instance is enough to fill the
            // list; it runs up to its first await before the constructor returns.
            LoadInvitesCommand.Execute(null);
        }

        public ObservableCollection<Invite> Invites
        {
            get => _invites;
            set => SetProperty(ref _invites, value);
        }

        public bool ListViewBusy
        {
            get => _listViewBusy;
            set => SetProperty(ref _listViewBusy, value);
        }

        public bool ShowNoInivtes
        {
            get => _showNoInivtes;
            set => SetProperty(ref _showNoInivtes, value);
        }

        public ICommand LoadInvitesCommand => _loadInvitesCommand ?? (_loadInvitesCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                Invites = new ObservableCollection<Invite>(await Helper.GetInvites());
                // Set only after Invites is replaced, so the flag always matches the list just
                // loaded.
                ShowNoInivtes = !Invites.Any();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Error loading invites please pull to try again.", TimeSpan.FromSeconds(5));
            }

            // Outside the try, so the busy state clears after a successful load and after a failed
            // one alike.
            IsBusy = false;
        }));

        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ListViewBusy = true;
            LoadInvitesCommand.Execute(null);
            ListViewBusy = false;
        }));
    }
}

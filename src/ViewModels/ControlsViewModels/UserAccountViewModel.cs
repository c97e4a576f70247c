/*
 * Shows an account's profile and its event registrations, both fetched by the account id given to
 * the constructor. The constructor starts both load commands; each is async, so construction
 * finishes before the data arrives, and the bound properties update through SetProperty when it
 * does. The user's UserProperties JSON string is parsed into UserPropertiesObject, whose links the
 * Facebook and Instagram commands open. RefreshCommand reuses the registrations loader.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Enums;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class UserAccountViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        /// <summary>
        /// The account whose profile and registrations are loaded; it is fixed for the life of the
        /// view model.
        /// </summary>
        private readonly string _accountId;

        private User _user;
        private ObservableCollection<EventRegistration> _events;

        public User User
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        public UserAccountViewModel(INavigation navigation, string accountId)
        {
            _navigation = navigation;
            _accountId = accountId;

            // Execute does not wait for the async handlers, so both requests run alongside each
            // other.
            this.LoadUserDataCommand.Execute(null);
            this.LoadRegistrationsCommand.Execute(null);
        }

        public ObservableCollection<EventRegistration> Events
        {
            get => _events;
            set => SetProperty(ref _events, value);
        }

        ICommand _loadUserDataCommand;
        public ICommand LoadUserDataCommand =>
            _loadUserDataCommand ?? (_loadUserDataCommand = new Command(async () =>
            {
                try
                {
                    IsBusy = true;


                    User = await Helper.GetUserInformation(_accountId);

                    // An empty properties string yields a blank UserProperty, so bindings and the
                    // link commands still have an object to read.
                    if (string.IsNullOrEmpty(User.UserProperties))
                    {
                        User.UserPropertiesObject = new UserProperty();
                    }
                    else
                    {
                        // Otherwise the stored JSON is parsed into the object the link commands
                        // read.
                        User.UserPropertiesObject = JsonHelper.Deserialize<UserProperty>(User.UserProperties);
                    }
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.Toast("User load failed", TimeSpan.FromSeconds(5));
                }

                IsBusy = false;
            }));

        private bool _listViewBusy;
        public bool ListViewBusy
        {
            get => _listViewBusy;
            set => SetProperty(ref _listViewBusy, value);
        }

        ICommand _refreshCommand;
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            // Sets the flag bound to the list's refresh indicator around the reload.
            ListViewBusy = true;
            LoadRegistrationsCommand.Execute(null);
            ListViewBusy = false;
        }));

        ICommand _facebookCommand;
        public ICommand FacebookCommand => _facebookCommand ?? (_facebookCommand = new Command(() =>
        {
            // Builds a Uri from the stored link; an empty or malformed link makes the Uri
            // constructor throw.
            Device.OpenUri(new Uri(User.UserPropertiesObject.FacebookLink));
        }));

        ICommand _instagramCommand;
        public ICommand InstagramCommand => _instagramCommand ?? (_instagramCommand = new Command(() =>
        {
            Device.OpenUri(new Uri(User.UserPropertiesObject.InstagramLink));
        }));

        ICommand _loadRegistrationsCommand;
        public ICommand LoadRegistrationsCommand =>
            _loadRegistrationsCommand ?? (_loadRegistrationsCommand = new Command(async () =>
            {
                try
                {
                    IsBusy = true;

                    var registrationsResultList = await Helper.GetRegistrations(_accountId);
                    // Replaces the whole collection instead of adding to it, so a refresh discards
                    // the previous list.
                    this.Events = new ObservableCollection<EventRegistration>(registrationsResultList);
                }
                catch (Exception e)
                {

                    // Load errors here use an awaited alert, unlike the toast used when the
                    // profile fails to load.
                    await UserDialogs.Instance.AlertAsync("There was a problem loading events.", "Error");
                }

                IsBusy = false;
            }));
    }
}

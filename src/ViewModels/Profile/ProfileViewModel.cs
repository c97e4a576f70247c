/*
 * Backs a profile page: the constructor starts loading the signed-in user, and the page binds to
 * User, ProfileUrl, EmailErrorText and ShowRegisterButton and to five commands. Loading fills User
 * and ProfileUrl and then unhides the buttons. The camera command uploads a photo and puts the
 * returned URL into both ProfileUrl and User. Saving copies ProfileUrl and the serialized
 * properties into User before posting it. Sign-out and close pop the top modal page through the
 * navigation passed in. Caught failures become toasts, and IsBusy is raised only around awaited
 * work.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.Profile
{
    /// <summary>
    /// The signed-in user's profile: loads it, changes its picture, saves edits and signs out.
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// The navigation of the page that shows this profile; sign-out and close both pop the top
        /// modal page from it.
        /// </summary>
        private readonly INavigation _navigation;

        private User _user;
        private string _profileUrl;
        private string _emailErrorText;
        private bool _showRegisterButton;
        /// <summary>
        /// Each command field stays null until its property is first read; the property then builds
        /// the Command and keeps it, so a binding gets the same instance on every read.
        /// </summary>
        private ICommand _loadUserCommand;
        private ICommand _saveCommand;
        private ICommand _sgnOutCommand;
        private ICommand _closeCommand;
        private ICommand _cameraCommand;

        public ProfileViewModel(INavigation navigation)
        {
            _navigation = navigation;
            // The command's body is async, so the constructor returns once the first await is
            // reached; until the load finishes, User is null and ShowRegisterButton is false.
            LoadUserCommand.Execute(null);
        }

        public User User
        {
            get => _user;
            set => SetProperty(ref _user, value);
        }

        public string ProfileUrl
        {
            get => _profileUrl;
            set => SetProperty(ref _profileUrl, value);
        }

        public string EmailErrorText
        {
            get => _emailErrorText;
            set => SetProperty(ref _emailErrorText, value);
        }

        /// <summary>
        /// Save and Sign Out show once the profile has loaded.
        /// </summary>
        public bool ShowRegisterButton
        {
            get => _showRegisterButton;
            set => SetProperty(ref _showRegisterButton, value);
        }

        public ICommand LoadUserCommand => _loadUserCommand ?? (_loadUserCommand = new Command(async () =>
        {
            try
            {
                IsBusy = true;

                var user = await Helper.GetUserInformation();
                // An empty or missing UserProperties string gives a fresh UserProperty, otherwise
                // the stored JSON is parsed. If GetUserInformation yields null, this line throws
                // and the catch shows the toast instead.
                user.UserPropertiesObject = string.IsNullOrEmpty(user.UserProperties)
                    ? new UserProperty()
                    : JsonHelper.Deserialize<UserProperty>(user.UserProperties);
                User = user;
                ProfileUrl = user.ProfileUrl;
                // Set only after User and ProfileUrl are filled; on a failed load it stays false,
                // so Save and Sign Out stay hidden.
                ShowRegisterButton = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                UserDialogs.Instance.Toast("Profile load failed, please make sure you are logged in.", TimeSpan.FromSeconds(5));
            }

            // Outside the try, so the busy state ends whether the load succeeded or the catch ran.
            IsBusy = false;
        }));

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new Command(async () =>
        {
            try
            {
                // Checked before IsBusy is set, so this early return leaves the busy state
                // untouched. If the load failed, User is null and this line throws into the catch
                // below.
                if (!Helper.ValidateEmail(User.Email))
                {
                    EmailErrorText = "Email is invalid";
                    UserDialogs.Instance.Toast("Email is invalid", TimeSpan.FromSeconds(5));
                    return;
                }

                EmailErrorText = string.Empty;
                IsBusy = true;

                // Copies the current picture URL into User and turns UserPropertiesObject back
                // into the UserProperties JSON string, the reverse of the load, so the posted User
                // carries both edits.
                User.ProfileUrl = ProfileUrl;
                User.UserProperties = JsonHelper.Serialize(User.UserPropertiesObject);
                // Without token data, the null-conditional passes a null access token rather than
                // throwing.
                var result = await Helper.PostAsync("https://manage.registration-api.example/ralvono.api/", "api/User/SaveUserInformation", User, null, null, Helper.GetAuthTokenData?.AccessToken);

                if (result.IsSuccess)
                {
                    // Keeps the local copy in step with what was saved.
                    await Helper.GetUserInformation();
                    UserDialogs.Instance.Toast("Profile saved.", TimeSpan.FromSeconds(5));
                }
                else
                {
                    // A failed result that carries no message falls back to the generic text.
                    UserDialogs.Instance.Toast(result.ErrorMessage ?? "Profile could not be saved.", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception e)
            {
                Helper.LogError("SaveCommand", e);
                UserDialogs.Instance.Toast("Profile could not be saved.", TimeSpan.FromSeconds(5));
            }

            IsBusy = false;
        }));

        /// <summary>
        /// Forgets the token and the local user, then lets the lists reload without an account.
        /// </summary>
        public ICommand SgnOutCommand => _sgnOutCommand ?? (_sgnOutCommand = new Command(async () =>
        {
            // These steps run in order with no catch, so an exception in one skips the rest,
            // including the page pop.
            Settings.AuthenticationAccess = string.Empty;
            Settings.UserId = string.Empty;
            FileDataService.WriteTofile("offlineuserdetails.json", string.Empty);
            MessagingCenter.Send(new Messages(), "RefreshEvents");
            await _navigation.PopModalAsync();
        }));

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new Command(async () =>
        {
            await _navigation.PopModalAsync();
        }));

        /// <summary>
        /// Takes a photo with the phone's camera and uploads it: the profile shows it at once and Save keeps it.
        /// </summary>
        public ICommand CameraCommand => _cameraCommand ?? (_cameraCommand = new Command(async () =>
        {
            try
            {
                // A null photo ends the command before IsBusy is set, so nothing has to be reset.
                var photo = await DependencyService.Get<ICameraImplementation>().TakePhotoAsync();
                if (photo == null)
                    return;

                IsBusy = true;
                var result = await Helper.UploadProfilePicture(photo);
                if (result.IsSuccess)
                {
                    // The upload response is parsed as a Picture and its data.url becomes the
                    // shown URL; if data is missing, this throws into the catch.
                    ProfileUrl = JsonHelper.Deserialize<Picture>(result.Data).data.url;
                    // The picture shows once the user's IsImage is read again.
                    User.ProfileUrl = ProfileUrl;
                    // Assigning a member of User does not go through the User setter, so the
                    // change notification for User is raised by hand.
                    OnPropertyChanged(nameof(User));
                }
                else
                {
                    UserDialogs.Instance.Toast(result.ErrorMessage ?? "The picture could not be uploaded.", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception e)
            {
                Helper.LogError("CameraCommand", e);
                UserDialogs.Instance.Toast("The picture could not be taken.", TimeSpan.FromSeconds(5));
            }

            // Reached after a success, a failed upload or the catch; the null-photo return skips
            // it, but IsBusy is still false there.
            IsBusy = false;
        }));
    }
}

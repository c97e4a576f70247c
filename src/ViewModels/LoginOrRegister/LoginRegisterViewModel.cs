/*
 * Drives the sign-in page. LoginCommand and RegisterCommand check their fields locally, and both
 * end in SignIn. SignIn posts a password grant to the token endpoint, stores the answer in
 * Settings, loads the user and pops the modal page. Helper.NavigateAfterLogin then receives the
 * optional event given to the constructor, so a sign-in started from an event can carry on to it.
 * ForgotPasswordCommand posts the cell number and opens the reset page on success. Failures are
 * logged through Helper.LogError and shown as toasts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using RALVONO.Mobile.Views.LoginOrRegister;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.LoginOrRegister
{
    /// <summary>
    /// Signs a user in with cell number and password, signs a new user up, and sends a one-time
    /// code for a forgotten password. After signing in it goes on to what was asked for.
    /// </summary>
    public class LoginRegisterViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        /// <summary>
        /// Null unless the page was opened from an event; passed to Helper.NavigateAfterLogin after
        /// each successful sign-in.
        /// </summary>
        private readonly Event _event;

        private ICommand _loginCommand;
        private ICommand _registerCommand;
        private ICommand _forgotPasswordCommand;
        private ICommand _signUpCommand;

        public LoginRegisterViewModel(INavigation navigation, Event @event = null)
        {
            _navigation = navigation;
            _event = @event;
            // Both models start empty and are filled through the page's bindings; the commands
            // read them only when they run.
            LoginModel = new LoginModel();
            RegisterModel = new RegisterModel();
        }

        public LoginModel LoginModel { get; }

        public RegisterModel RegisterModel { get; }

        /// <summary>
        /// A sign-up chooses its own password.
        /// </summary>
        public bool ShowPassword => true;

        public ICommand LoginCommand => _loginCommand ?? (_loginCommand = new Command(async () =>
        {
            try
            {
                // Only presence is checked here. SignIn returns false only when the token call
                // returns null, and that case is reported as a wrong cell number or password.
                if (string.IsNullOrEmpty(LoginModel.PhoneNumber) || string.IsNullOrEmpty(LoginModel.Password))
                {
                    UserDialogs.Instance.Toast("Please fill in all required fields", TimeSpan.FromSeconds(5));
                    return;
                }

                IsBusy = true;

                if (await SignIn(LoginModel.PhoneNumber, LoginModel.Password))
                    await Helper.NavigateAfterLogin(_navigation, _event);
                else
                    UserDialogs.Instance.Toast("Incorrect cell number or password.", TimeSpan.FromSeconds(5));
            }
            catch (Exception e)
            {
                Helper.LogError("LoginCommand", e);
                UserDialogs.Instance.Toast("An error occurred logging in, Please Login.", TimeSpan.FromSeconds(5));
            }

            IsBusy = false;
        }));

        public ICommand RegisterCommand => _registerCommand ?? (_registerCommand = new Command(async () =>
        {
            try
            {
                // Email uses IsNullOrWhiteSpace, so an all-space address such as "   " stops here
                // before the Trim below. DateOfBirth must have been picked, since the model keeps
                // it null until then.
                if (string.IsNullOrWhiteSpace(RegisterModel.Email) || string.IsNullOrEmpty(RegisterModel.FirstName) ||
                    string.IsNullOrEmpty(RegisterModel.LastName) || string.IsNullOrEmpty(RegisterModel.PhoneNumber) ||
                    !RegisterModel.DateOfBirth.HasValue || string.IsNullOrEmpty(RegisterModel.Password))
                {
                    UserDialogs.Instance.Toast("Please fill in all required fields", TimeSpan.FromSeconds(5));
                    return;
                }

                // The order of checks decides which toast shows: with both a bad email and a weak
                // password, only the email message appears.
                if (!Helper.ValidateEmail(RegisterModel.Email.Trim()))
                {
                    UserDialogs.Instance.Toast("Email is invalid", TimeSpan.FromSeconds(5));
                    return;
                }

                if (!Helper.ValidatePassword(RegisterModel.Password))
                {
                    UserDialogs.Instance.Toast("Invalid Password, minimun 6 characters, Number, Upper and Lower Case Letters", TimeSpan.FromSeconds(5));
                    return;
                }

                // Checked after the strength rule, so a mismatch is reported only for a password
                // that already passes it.
                if (RegisterModel.Password != RegisterModel.ConfirmPassword)
                {
                    UserDialogs.Instance.Toast("Passwords do not match", TimeSpan.FromSeconds(5));
                    return;
                }

                IsBusy = true;

                // The cell number is what the user signs in with.
                RegisterModel.Username = RegisterModel.PhoneNumber;
                var response = await Helper.PostAsync("https://manage.learning-portal.example/AuthService/", "api/accounts/register", RegisterModel);
                // On failure the server's message is shown if it sent one, else a generic one; the
                // user stays on the page with every field kept.
                if (response.IsSuccess)
                {
                    await UserDialogs.Instance.AlertAsync("You have successfully signed up.", "Success");

                    // Signs in with the username and password just registered, so the new user
                    // does not type them again. If this fails, the account already exists and only
                    // sign-in has to be repeated.
                    if (await SignIn(RegisterModel.Username, RegisterModel.Password))
                        await Helper.NavigateAfterLogin(_navigation, _event);
                    else
                        UserDialogs.Instance.Toast("An error occurred logging in, Please Login.", TimeSpan.FromSeconds(5));
                }
                else
                {
                    UserDialogs.Instance.Toast(response.ErrorMessage ?? "Sign up failed.", TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception e)
            {
                Helper.LogError("RegisterCommand", e);
                UserDialogs.Instance.Toast("Sign up failed.", TimeSpan.FromSeconds(5));
            }

            IsBusy = false;
        }));

        /// <summary>
        /// The server sends a one-time code to the cell number, which the reset page takes with the
        /// new password.
        /// </summary>
        public ICommand ForgotPasswordCommand => _forgotPasswordCommand ?? (_forgotPasswordCommand = new Command(async () =>
        {
            try
            {
                if (string.IsNullOrEmpty(LoginModel.PhoneNumber))
                {
                    UserDialogs.Instance.Toast("Please enter your cell number.", TimeSpan.FromSeconds(5));
                    return;
                }

                IsBusy = true;

                // The cell number comes from the login form's field, so the user enters it there
                // before asking for a code; nothing else is sent.
                var response = await Helper.PostAsync("https://manage.registration-api.example/ralvono.api/", "api/User/ForgotPassword", string.Empty, null,
                    new Dictionary<string, string> { { "phoneNumber", LoginModel.PhoneNumber } });
                if (response.IsSuccess)
                    await _navigation.PushModalAsync(App.CreatePage(new ResetPasswordControl()));
                else
                    UserDialogs.Instance.Toast(response.ErrorMessage ?? "Could not send a reset code.", TimeSpan.FromSeconds(5));
            }
            catch (Exception e)
            {
                Helper.LogError("ForgotPasswordCommand", e);
                UserDialogs.Instance.Toast("Could not send a reset code.", TimeSpan.FromSeconds(5));
            }

            IsBusy = false;
        }));

        public ICommand SignUpCommand => _signUpCommand ?? (_signUpCommand = new Command(async () =>
        {
            await _navigation.PushAsync(new OauthRegisterPage());
        }));

        /// <summary>
        /// The token call; on success the token is kept, the user loaded and the sign-in page
        /// closed.
        /// </summary>
        private async Task<bool> SignIn(string username, string password)
        {
            // A password grant: the username and password as given, plus the fixed client_id and
            // grant_type that are sent with every sign-in.
            var dictionary = new Dictionary<string, string>()
            {
                {"username", username},
                {"password", password},
                {"client_id", "YOUR_CLIENT_ID"},
                {"grant_type", "password"}
            };
            // The answer is kept as the raw string, because Settings.AuthenticationAccess stores
            // it whole; null is treated as no token issued.
            var token = await HttpService.PostAsync<string>("https://manage.learning-portal.example/AuthService/", "token", string.Empty, dictionary);
            if (token == null)
                return false;

            // Stored before the user is loaded, so Settings already holds the new token and its
            // start time when GetUserInformation runs. If that call throws, both values stay
            // stored and the exception reaches the calling command's catch.
            Settings.AuthenticationAccess = token;
            Settings.LastSignInTime = DateTime.Now;
            await Helper.GetUserInformation();
            // Closes the modal sign-in page before the caller navigates on; true is returned only
            // after this pop completes.
            await _navigation.PopModalAsync();
            return true;
        }
    }
}

/*
 * Registers a user who arrived through an external sign-in and then signs them straight in.
 * Register checks the required fields and the email format, and gives the account a random
 * password. It posts the model to the register endpoint and, on success, trades that password for
 * a token. A returned token is stored in Settings with the sign-in time before user details and
 * registered events are fetched. The modal is then closed and navigation continues with the event
 * given at construction.
 */
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.EndPointModels.ResponseModels;
using RALVONO.Mobile.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RALVONO.Mobile.ViewModels.LoginOrRegister
{
    public class OauthRegisterViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        private readonly bool _isModal;
        /// <summary>
        /// May be null; passed to NavigateAfterLogin once sign-in finishes.
        /// </summary>
        private readonly Event _event;
        private LoginModel _loginModel;
        private RegisterModel _registerModel;
        public RegisterModel RegisterModel
        {
            get => _registerModel;
            set => SetProperty(ref _registerModel, value);
        }
        private string _emailForgotPassswordErrorText = "Email is required";
        public string EmailForgotPasswordErrorText
        {
            get => _emailForgotPassswordErrorText;
            set => SetProperty(ref _emailForgotPassswordErrorText, value);
        }
     
        /// <summary>
        /// A null registerModel is dereferenced at once by Register, so it ends in the catch
        /// block's toast.
        /// </summary>
        public OauthRegisterViewModel(INavigation navigation, bool isModal = false, Event @event = null, RegisterModel registerModel = null)
        {
            _navigation = navigation;
            _isModal = isModal;
            _event = @event;
            RegisterModel = registerModel;
            
        }

        /// <summary>
        /// Each read builds a new Command that wraps Register.
        /// </summary>
        public ICommand RegisterCommand => new Command(Register);
        /// <summary>
        /// Runs as async void from the command, so the surrounding try/catch is what keeps a
        /// failure from escaping.
        /// </summary>
        public async void Register()
        {
            try
            {
                // Only Email rejects whitespace; the other text fields reject just null or empty,
                // so a first name of "  " passes.
                if (string.IsNullOrWhiteSpace(RegisterModel.Email) || string.IsNullOrEmpty(RegisterModel.FirstName) ||
                    string.IsNullOrEmpty(RegisterModel.LastName) || string.IsNullOrEmpty(RegisterModel.PhoneNumber) ||
                    !RegisterModel.DateOfBirth.HasValue)
                {
                    UserDialogs.Instance.Toast("Please fill in all required fields", TimeSpan.FromSeconds(5));
                    return;
                }

                // Trimmed only for the check; the untrimmed email is what gets posted.
                if (!Helper.ValidateEmail(RegisterModel.Email.Trim()))
                {
                    UserDialogs.Instance.Toast("Email is invalid", TimeSpan.FromSeconds(5));
                    return;
                }
                
                IsBusy = true;
                // A password nobody knows: it only gets the first token below.
                RegisterModel.Password = Guid.NewGuid().ToString();
                // The same generated value is later sent as the password in the token request.
                RegisterModel.ConfirmPassword = RegisterModel.Password;
                var response = await Helper.PostAsync<RegisterModel>("https://manage.learning-portal.example/AuthService/", "api/accounts/register", RegisterModel);
                if (response.IsSuccess)
                {
                    await UserDialogs.Instance.AlertAsync("You have successfully signed up.", "Success");
                    
                    // The password grant uses Username, which the checks above do not cover.
                    var dictionary = new Dictionary<string, string>()
                    {
                        {"username", RegisterModel.Username},
                        {"password", RegisterModel.Password},
                        {"client_id", "YOUR_CLIENT_ID"},
                        {"grant_type", "password"}
                    };
                    var token = await HttpService.PostAsync<string>("https://manage.learning-portal.example/AuthService/","token",string.Empty,dictionary);
                    // A null token still leads to closing the modal and navigating, after a toast
                    // asking the user to log in.
                    if (token != null)
                    {
                        Settings.AuthenticationAccess = token;
                        Settings.LastSignInTime = DateTime.Now;
                        await Helper.GetUserInformation();
                        await Helper.GetRegisteredEvents();
                    }
                    else
                        UserDialogs.Instance.Toast("An error occurred logging in, Please Login.", TimeSpan.FromSeconds(5));
                    await _navigation.PopModalAsync();
                    await Helper.NavigateAfterLogin(_navigation, _event);

                }
                else
                    UserDialogs.Instance.Toast("An error occurred logging in, Please Login.",TimeSpan.FromSeconds(5));
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("An error occurred logging in, Please Login.",TimeSpan.FromSeconds(5));
            }
            // Reached after success, failure or a caught exception; the early validation returns
            // skip it, but IsBusy was not yet set then.
            IsBusy = false;
        }
        
    }
}

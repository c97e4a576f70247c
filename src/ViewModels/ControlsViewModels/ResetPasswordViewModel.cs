/*
 * Completes a password reset with a one-time code and a new password. Before anything is sent, the
 * command checks connectivity, that both fields are filled and that Helper.ValidatePassword
 * accepts the password; each failure ends in a toast. The model is posted without an access token
 * argument. On success an alert is awaited and the modal closed; otherwise a toast reports the
 * failure.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class ResetPasswordViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        /// <summary>
        /// Holds the OTP and new password bound from the form; created empty in the constructor and
        /// sent whole as the request body.
        /// </summary>
        private ResetPasswordModel _password;

        public ResetPasswordModel Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public ResetPasswordViewModel(INavigation navigation)
        {
            _navigation = navigation;

            Password = new ResetPasswordModel();
        }

        ICommand _resetPasswordCommand;
        public ICommand ResetPasswordCommand =>
            _resetPasswordCommand ?? (_resetPasswordCommand = new Command(async () =>
            {
                try
                {
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        UserDialogs.Instance.Toast("No internet connection", TimeSpan.FromSeconds(5));
                        return;
                    }

                    if (string.IsNullOrEmpty(Password.OTP) || string.IsNullOrEmpty(Password.Password))
                    {
                        UserDialogs.Instance.Toast("Please enter required fields.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // The strength rule lives in Helper.ValidatePassword; the toast describes it
                    // as at least 6 characters with a number and both letter cases.
                    if (!Helper.ValidatePassword(Password.Password))
                    {
                        UserDialogs.Instance.Toast("Invalid Password, minimun 6 characters, Number, Upper and Lower Case Letters", TimeSpan.FromSeconds(5));
                        return;
                    }
                    
                    IsBusy = true;

                    // Unlike the registration calls, no bearer token is passed to this request.
                    var resetPasswordPost = await Helper.PostAsync("https://manage.registration-api.example/ralvono.api/", "api/User/ResetPassword", Password);

                    if (resetPasswordPost.IsSuccess)
                    {
                        await UserDialogs.Instance.AlertAsync("Password Reset.");

                        await _navigation.PopModalAsync();
                    }
                    else
                    {
                        // Server error details are not shown; every unsuccessful response gets the
                        // same message.
                        UserDialogs.Instance.Toast("Password Reset Failed.", TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception e)
                {
                    // Exceptions get a shorter message than a failed response, which lets the two
                    // cases be told apart on screen.
                    UserDialogs.Instance.Toast("Reset Failed", TimeSpan.FromSeconds(5));
                }

                IsBusy = false;
            }
            ));
    }
}

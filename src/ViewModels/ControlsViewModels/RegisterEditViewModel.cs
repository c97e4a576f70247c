/*
 * Backs a modal form that edits an existing individual event registration and sends it back to the
 * server. The constructor copies the enum shirt size into its integer mirror so the form can bind
 * to a number. The edit command copies that number back into the enum and sends the whole record
 * with a PUT under the stored access token. On success the modal is popped. On a failed response
 * or an exception, the error is logged against the registration's id and a five-second toast is
 * shown.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Enums;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using Plugin.Connectivity;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class RegisterEditViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;
        /// <summary>
        /// Holds the registration being edited; the same object is bound to the form and sent as
        /// the request body.
        /// </summary>
        private EventIndividual _eventIndividual;

        ICommand _editRegistrationCommand;
        public ICommand EditRegistrationCommand =>
            _editRegistrationCommand ?? (_editRegistrationCommand = new Command(async () =>
            {
                try
                {
                    // Connectivity is checked first, so an offline tap only shows a toast and
                    // never sets IsBusy.
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        UserDialogs.Instance.Toast("No internet connection", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // Box is the only field treated as required before sending.
                    if (string.IsNullOrEmpty(EventIndividual.Box))
                    {
                        UserDialogs.Instance.Toast("Please enter required fields.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    IsBusy = true;

                    // Reverses the constructor's mapping: an integer of 2, for example, becomes
                    // the TShirtSize member whose underlying value is 2.
                    EventIndividual.TShirtSize = (TShirtSize)EventIndividual.TShirtSizeInt;

                    var registrationEditPost = await Helper.PutAsync("https://manage.registration-api.example/ralvono.api/","api/Individual", EventIndividual, null, null, Helper.GetAuthTokenData?.AccessToken);

                    if (registrationEditPost.IsSuccess)
                    {
                        await _navigation.PopModalAsync();
                    }
                    else
                    {
                        // log the error
                        Helper.LogError("RegistrationEditPost",null, EventIndividual.EventIndividualId.ToString(), registrationEditPost.ErrorMessage ?? "Error");

                        UserDialogs.Instance.Toast(registrationEditPost.ErrorMessage ?? "Registration edit failed.", TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception e)
                {
                    // log the error
                    Helper.LogError("RegistrationEditCommand", e, EventIndividual.EventIndividualId.ToString());
                    UserDialogs.Instance.Toast("Registration edit failed.", TimeSpan.FromSeconds(5));
                }

                // Reached after success, a failed response or a caught exception, so the busy flag
                // is cleared in each of those cases; the early returns above never set it.
                IsBusy = false;
            }
            ));

        public RegisterEditViewModel(INavigation navigation, EventIndividual eventIndividual = null)
        {
            _navigation = navigation;

            // Mirrors the enum into the integer field before the view binds to it; the command
            // turns it back into the enum before sending.
            eventIndividual.TShirtSizeInt = (int)eventIndividual.TShirtSize;

            EventIndividual = eventIndividual;
        }

        public EventIndividual EventIndividual
        {
            get => _eventIndividual;
            set => SetProperty(ref _eventIndividual, value);
        }
    }
}

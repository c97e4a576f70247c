/*
 * Sends a team invitation for an existing event registration to a phone number the user types. The
 * request has an empty body; the registration id and phone number travel in a parameter dictionary
 * passed to Helper.PostAsync along with the stored access token. Success shows an awaited alert
 * and then closes the modal. A failed response or an exception shows a toast.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class SendInviteEventViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private EventInvitationRegistrationModel _invitationRegistrationModel;
        /// <summary>
        /// The user's existing registration; its EventRegistrationId identifies what the invite is
        /// for.
        /// </summary>
        private EventRegistration _event;
        private string _phoneNumber;

        public EventRegistration Event
        {
            get => _event;
            set => SetProperty(ref _event, value);
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public SendInviteEventViewModel(INavigation navigation, EventRegistration @event = null)
        {
            _navigation = navigation;
            Event = @event;
        }

        ICommand _sendInviteCommand;
        public ICommand SendInviteCommand =>
            _sendInviteCommand ?? (_sendInviteCommand = new Command(async () =>
            {
                try
                {
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        UserDialogs.Instance.Toast("No internet connection", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // Only emptiness is checked; the number's format is left to the server.
                    if (string.IsNullOrEmpty(PhoneNumber))
                    {
                        UserDialogs.Instance.Toast("Please enter required fields.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    IsBusy = true;

                    // Keys are the parameter names sent to the endpoint. Event must be set by this
                    // point, or reading its id throws.
                    var para = new Dictionary<string, string>()
                    {
                        { "eventRegistrationId", Event.EventRegistrationId.ToString() },
                        { "phoneNumber", PhoneNumber }
                    };

                    // Typed as string with an empty body because all the data travels in the
                    // parameters.
                    var invitePost = await Helper.PostAsync<string>("https://manage.registration-api.example/ralvono.api/", "api/Invitation/SendInvite", "", null, para, Helper.GetAuthTokenData?.AccessToken);

                    if (invitePost.IsSuccess)
                    {
                        await UserDialogs.Instance.AlertAsync("Invite Sent.");

                        await _navigation.PopModalAsync();
                    }
                    else
                    {
                        // The server's error message is not shown for this request.
                        UserDialogs.Instance.Toast("Invite could not be sent.", TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.Toast("Registration failed, Team may be full or you are already regsitered.", TimeSpan.FromSeconds(5));
                }

                IsBusy = false;
            }));
    }
}

/*
 * Registers the user into a team through an invitation they received. The constructor stores the
 * invite and creates a request model holding its invitation id. The command adds the Box value
 * entered on the form and posts the model with the stored access token. On success it broadcasts
 * two MessagingCenter messages so other screens reload, confirms the team name in an alert and
 * closes the modal. A failed response or any exception shows a toast, and no error is logged.
 */
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Helpers.Base;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace RALVONO.Mobile.ViewModels.ControlsViewModels
{
    public class RegisterInviteViewModel : BaseViewModel
    {
        private readonly INavigation _navigation;

        private EventInvitationRegistrationModel _invitationRegistrationModel;
        private Invite _invite;

        public Invite Invite
        {
            get => _invite;
            set => SetProperty(ref _invite, value);
        }

        public RegisterInviteViewModel(INavigation navigation, Invite invite = null)
        {
            _navigation = navigation;
            Invite = invite;

            InvitationRegistrationModel = new EventInvitationRegistrationModel();
            // The invitation id is what ties this request to the team; the invite must not be null
            // here, or this line throws.
            InvitationRegistrationModel.EventInvitationId = invite.EventInvitationId;
        }

        public EventInvitationRegistrationModel InvitationRegistrationModel
        {
            get => _invitationRegistrationModel;
            set => SetProperty(ref _invitationRegistrationModel, value);
        }

        ICommand _registerInvitationCommand;
        public ICommand RegisterInvitationCommand =>
            _registerInvitationCommand ?? (_registerInvitationCommand = new Command(async () =>
            {
                try
                {
                    if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    {
                        UserDialogs.Instance.Toast("No internet connection", TimeSpan.FromSeconds(5));
                        return;
                    }

                    // Box is the only user-entered value required before posting.
                    if (string.IsNullOrEmpty(InvitationRegistrationModel.Box))
                    {
                        UserDialogs.Instance.Toast("Please enter required fields.", TimeSpan.FromSeconds(5));
                        return;
                    }

                    IsBusy = true;

                    var invitationRegistrationPost = await Helper.PostAsync("https://manage.registration-api.example/ralvono.api/", "api/registration/PostInvitationRegistration", InvitationRegistrationModel, null, null, Helper.GetAuthTokenData?.AccessToken);

                    if (invitationRegistrationPost.IsSuccess)
                    {
                        // Subscribers registered under these exact message strings refresh their
                        // data, so the spelling must match theirs.
                        MessagingCenter.Send(new Messages(), "RefreshEvents");
                        MessagingCenter.Send(new Messages(), "GetEventRegsitrationState");
                        // Awaited, so the modal closes only after the user dismisses the alert.
                        await UserDialogs.Instance.AlertAsync("You have been registered to team: " + Invite.TeamName);
                        await _navigation.PopModalAsync();
                    }
                    else
                    {
                        // Falls back to a message naming the likely causes when the server sends
                        // none.
                        UserDialogs.Instance.Toast(invitationRegistrationPost.ErrorMessage ?? "Registration failed, Team may be full or you are already regsitered.", TimeSpan.FromSeconds(5));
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

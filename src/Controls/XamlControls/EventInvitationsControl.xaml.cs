/*
 * Shows the user's open event invites as a page with a Close toolbar item that pops the modal
 * stack. Tapping an invite asks for confirmation, and on Accept it opens the registration page for
 * that invite's event.
 */
using System;
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.CsControls;
using RALVONO.Mobile.Helpers.GrialHelpers;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventInvitationsControl : BaseContentPage 
    {
        public EventInvitationsControl()
        {

            InitializeComponent();

            // The view model gets this page's Navigation, so any navigation it does happens on
            // this page's stack.
            BindingContext = new EventInvitationsViewModel(Navigation);
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Close",
                Command = new Command(() => Navigation.PopModalAsync())
            });
        
            Title = "Your Open Invites";
        }

        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var invite = e.Item as Invite;

            // Only the Accept button returns true.
            var result = await UserDialogs.Instance.ConfirmAsync("Would you like to accept the invite?",
                "Event Invitation", "Accept", "No");

            // Choosing No leaves the user on the invite list.
            if (result == false)
                return;

            // The registration page goes on this page's navigation stack and receives the whole
            // invite, not just the event name.
            await Navigation.PushAsync(new RegisterInviteEventControl(invite.EventName, true, invite));
                                       
        }
    }
}

/*
 * Lists the WODs for one event through its view model and opens a score page for a tapped WOD,
 * passing the account id kept at construction.
 */
using System;
using RALVONO.Mobile.Helpers.GrialHelpers;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventWodListControl
    {
        public string AccountId { get; set; }

        public EventWodListControl(int eventId, string accountId)
        {
            InitializeComponent();

            BindingContext = new EventWodListViewModel(Navigation, eventId, accountId);

            // Kept so the tap handler can hand the same account to the score page.
            AccountId = accountId;

            Title = "WODs";

            // Close pops the top modal page, so this page expects to have been pushed modally.
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Close",
                Command = new Command(() => Navigation.PopModalAsync())
            });
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var wod = e.Item as WOD;

            // Modal, as the score page's Close pops the modal stack.
            await Navigation.PushModalAsync(App.CreatePage(new EventWodScoreControl(wod, AccountId)));
        }
    }
}

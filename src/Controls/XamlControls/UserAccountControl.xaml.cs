/*
 * Shows one account as a modal page: binds a view model built from its navigation and account id,
 * adds a Close item that pops the modal, and pushes a heat registrations page for a tapped
 * registration.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAccountControl
    {
        public UserAccountControl(string accountId)
        {
			InitializeComponent();
			BindingContext = new UserAccountViewModel(Navigation, accountId);

			// Close calls PopModalAsync, which removes the top modal page.
			ToolbarItems.Add(new ToolbarItem
			{
				Text = "Close",
				Command = new Command(() => Navigation.PopModalAsync())
			});

			NavigationPage.SetHasNavigationBar(this, true);
		}

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var eventRegistration = e.Item as EventRegistration;
            // The page is wrapped in a navigation page before being pushed.
            await Navigation.PushAsync(new EventWodHeatRegistrationsControl(null, null, eventRegistration).WithinNavigationPage());
        }
    }
}

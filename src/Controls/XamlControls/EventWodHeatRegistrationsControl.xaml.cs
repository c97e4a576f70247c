/*
 * Shows heat entries through a view model built from an optional WOD, heat and registration, and
 * opens a tapped entry's account page modally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Helpers;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventWodHeatRegistrationsControl
    {
        public EventWodHeatRegistrationsControl(WOD wod = null, WODHeat wodHeat = null, EventRegistration registration= null)
        {
            InitializeComponent();
            // The view model gets this page's Navigation and the constructor arguments as passed,
            // so any of them may be null.
            BindingContext = new EventWodHeatRegistrationsViewModel(Navigation, wod, wodHeat, registration);
            Title = "Heat Entries";
        }

        async void WodRegistrationListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as WODHeatEventRigistration;
            await Navigation.PushModalAsync(App.CreatePage(new UserAccountControl(item.AccountId)));
        }
    }
}

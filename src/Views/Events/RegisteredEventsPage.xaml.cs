/*
 * Code-behind for a page that lists event registrations: it binds a RegisteredEventsViewModel,
 * reloads registrations whenever a "RefreshEvents" message arrives, and opens a details page for a
 * tapped registration.
 */
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RALVONO.Mobile.Models.AppModels;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisteredEventsPage
    {
        public RegisteredEventsPage()
        {
            InitializeComponent();

            BindingContext = new RegisteredEventsViewModel(Navigation);

            var model = BindingContext as RegisteredEventsViewModel;

            // Only messages sent with the Messages type and the "RefreshEvents" key reach this
            // handler, which reruns the view model's load command.
            MessagingCenter.Subscribe(this, "RefreshEvents", (Messages message) =>
            {
                model.LoadRegistrationsCommand.Execute(null);
            }); 
        }

        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;

            // The item is cast with as, so any tapped item that is not an EventRegistration
            // reaches the details page as null.
            await Navigation.PushAsync(new EventRegistrationDetailsPage(e.Item as EventRegistration).WithinNavigationPage());
        }
    }
}

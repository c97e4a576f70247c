/*
 * Lists one WOD's heats through a view model built from that WOD; tapping a heat pushes that
 * heat's registrations page.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventWodHeatsControl : BaseContentPage
	{
        public WOD Wod { get; set; }

        public EventWodHeatsControl(WOD wod)
		{
			InitializeComponent();

            BindingContext = new EventWodHeatsViewModel(Navigation, wod);

		    Title = "WOD Heats";

		    // Kept for the tap handler, which passes it on with the tapped heat.
		    Wod = wod;
		}

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tapped item that is not a WODHeat becomes null here and is passed on unchanged.
            var heat = e.Item as WODHeat;
            await Navigation.PushAsync(new EventWodHeatRegistrationsControl(Wod, heat, null));
        }
    }
}

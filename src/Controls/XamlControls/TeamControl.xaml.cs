using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamControl : RALVONO.Mobile.Views.CSPages.BaseContentPage
    {
		public TeamControl (RALVONO.Mobile.Models.DbModels.WOD wod)
		{
			InitializeComponent ();
			BindingContext = new RALVONO.Mobile.ViewModels.ControlsViewModels.EventWodViewModel(Navigation, wod);
			
			// The page is shown modally, so Close pops the modal stack rather than the navigation
			// stack.
			ToolbarItems.Add ( new ToolbarItem {
              Text="Close",
              Command= new Command( ()=>Navigation.PopModalAsync())
              });
		}
    }
}

/*
 * Shows the given WOD on a modal page bound to an EventWodViewModel, with a Close toolbar button
 * that dismisses it.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamControl : BaseContentPage
    {
		public TeamControl (WOD wod)
		{
			InitializeComponent ();
			BindingContext = new EventWodViewModel(Navigation, wod);
			
			// Close pops the modal stack, so this page must be opened with PushModalAsync.
			ToolbarItems.Add ( new ToolbarItem {
              Text="Close",
              Command= new Command( ()=>Navigation.PopModalAsync())
              });
		}
    }
}

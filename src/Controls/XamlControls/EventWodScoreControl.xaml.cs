using RALVONO.Mobile.Controls.CsControls;
using RALVONO.Mobile.Helpers.GrialHelpers;
using RALVONO.Mobile.Models;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    /// <summary>
    /// EventWodScoreControl
    /// Control for WODs that are part of events
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class EventWodScoreControl : BaseContentPage
    {
        /// <summary>
        /// accountId defaults to null and goes to the view model unchanged.
        /// </summary>
        public EventWodScoreControl (WOD wod, string accountId = null)
        {
            // Builds the XAML tree first, so the binding context set below flows to every bound
            // child.
            InitializeComponent();
            // set the Binding Context to our ViewModel
            BindingContext = new EventWodViewModel(Navigation, wod, accountId);
            
            // Add close button to the top right because otherwise you won't be able to close this WOD until you submit registration
            ToolbarItems.Add( new ToolbarItem()
            {
                Text = "Close",
                Command = new Command(
                    execute: () => {
                        // PopModalAsync only removes a page pushed with PushModalAsync. The task
                        // is not awaited, so the command returns before the page is gone.
                        Navigation.PopModalAsync();
                    })
            });
        }        
    }
}

/*
 * Registration page for an invite, built from XAML, which binds a RegisterInviteViewModel to the
 * page's navigation and optional invite, optionally adds a Close button and titles itself from the
 * given name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterInviteEventControl : BaseContentPage
    {
        /// <summary>
        /// Leaves BindingContext unset, so bindings have no view model.
        /// </summary>
        public RegisterInviteEventControl()
        {
            InitializeComponent();       
        }

        public RegisterInviteEventControl(string title, bool showCancel = true, Invite invite = null)
        {
            InitializeComponent();

            this.BindingContext = new RegisterInviteViewModel(this.Navigation, invite); 

            if (showCancel)
            {
                // Close pops the modal stack, so it only suits pages pushed modally.
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Close",
                    Command = new Command(() =>
                    {Navigation.PopModalAsync();})
                });
            }

            this.Title = "Register for " + title;
        }
    }
}

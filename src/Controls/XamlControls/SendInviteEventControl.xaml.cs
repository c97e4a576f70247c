/*
 * Code-behind that binds a SendInviteEventViewModel to one registration and this page's
 * Navigation, and adds a Close toolbar button.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendInviteEventControl : BaseContentPage
    {
        /// <summary>
        /// Shown modally; a sent invite pops it, and so does Close.
        /// </summary>
        public SendInviteEventControl(EventRegistration registration)
        {
            InitializeComponent();
            BindingContext = new SendInviteEventViewModel(Navigation, registration);
            // Unlike RegisterEventControl, Close is added unconditionally, so this page only works
            // when pushed modally; otherwise PopModalAsync has nothing of it to pop.
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Close",
                Command = new Command(() => Navigation.PopModalAsync())
            });
        }
    }
}

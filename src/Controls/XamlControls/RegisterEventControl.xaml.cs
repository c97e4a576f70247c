/*
 * Code-behind that binds a RegisterEventViewModel to the given event and this page's Navigation,
 * adds a Close toolbar button only when showCancel is set, and takes the caller's title.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterEventControl : BaseContentPage
    {
        public RegisterEventControl(string title, bool showCancel, Event @event)
        {
            InitializeComponent();
            BindingContext = new RegisterEventViewModel(Navigation, @event);
            if (showCancel)
            {
                // Close pops the modal stack, so this page must have been pushed modally.
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Close",
                    Command = new Command(() => Navigation.PopModalAsync())
                });
            }

            // Set last, so the caller's title replaces any title set while the XAML loaded.
            Title = title;
        }
    }
}

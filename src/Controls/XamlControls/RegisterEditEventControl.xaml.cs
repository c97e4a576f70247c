/*
 * Page for editing an event registration; the second constructor binds a RegisterEditViewModel
 * built from this page's Navigation and an optional EventIndividual.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterEditEventControl : BaseContentPage
    {
        /// <summary>
        /// A call with no arguments resolves to this overload, not the all-optional one, so no
        /// binding context is set.
        /// </summary>
        public RegisterEditEventControl()
        {
            InitializeComponent();
        }

        public RegisterEditEventControl(bool showCancel = true, EventIndividual eventIndividual = null)
        {
            InitializeComponent();
            BindingContext = new RegisterEditViewModel(Navigation, eventIndividual);
            // showCancel defaults to true, so the Close button appears unless false is passed.
            if (showCancel)
            {
                ToolbarItems.Add(new ToolbarItem()
                {
                    Text = "Close",
                    Command = new Command((() =>
                    {
                        // Pops the topmost modal page.
                        Navigation.PopModalAsync();
                    }))
                });
            }

            Title = "Edit Registration";
        }
    }
}

/*
 * Shows an event QR page as a modal: the full constructor binds an EventQRViewModel built from the
 * page's Navigation and the optional registration id, can add a Close toolbar item that pops the
 * modal, then sets the title.
 */
using FFImageLoading.Forms;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventQRControl : BaseContentPage
    {
        /// <summary>
        /// Sets no BindingContext, unlike the other constructor.
        /// </summary>
        public EventQRControl()
        {
            InitializeComponent();
        }

        public EventQRControl(string title, bool showCancel = true, int? eventRegistrationId = null)
        {
            InitializeComponent();
            this.BindingContext = new EventQRViewModel(this.Navigation, eventRegistrationId);
            // Close calls PopModalAsync, so it fits only when this page sits on the modal stack.
            if (showCancel)
            {
                this.ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Close",
                    Command = new Command(() => this.Navigation.PopModalAsync())
                });
            }

            this.Title = title;
        }
    }
}

/*
 * Shows event terms as a modal page bound to an EventTermsViewModel, with a fixed title and a
 * Close item.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventTermsControl : BaseContentPage
    {
        public EventTermsControl(Event @event = null)
        {
            InitializeComponent();

            // A null @event, the default, is passed on unchanged to the view model.
            this.BindingContext = new EventTermsViewModel(this.Navigation, @event);

            // Unlike the QR page, the Close item is always added.
            this.ToolbarItems.Add(new ToolbarItem
                                  {
                                      Text = "Close",
                                      Command = new Command(() => this.Navigation.PopModalAsync())
                                  });

            this.Title = "Terms & Conditions";
        }
    }
}

using RALVONO.Mobile.ViewModels.ControlsViewModels;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterControl : BaseContentPage
    {
        /// <summary>
        /// Shown modally from the events page; Done and Close pop it.
        /// </summary>
        public FilterControl()
        {
            InitializeComponent();
            BindingContext = new FilterControlViewModel(Navigation);
        }
    }
}

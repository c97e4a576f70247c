/*
 * Page showing a registration success view, bound to a view model built from its own navigation
 * and an optional event, with an optional toolbar item that closes it.
 */
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterSuccessEventControl : Views.CSPages.BaseContentPage
    {
        /// <summary>
        /// Loads only the XAML, leaving no binding context, title or toolbar item.
        /// </summary>
        public RegisterSuccessEventControl()
        {
            InitializeComponent();
        }

        public RegisterSuccessEventControl(string title, bool showCancel = true, Event @event = null)
        {
            InitializeComponent();
            BindingContext = new RegisterSuccessViewModel(Navigation,@event);
            // Close pops the top modal page, so it only fits when this page was pushed modally.
            if (showCancel)
                ToolbarItems.Add(new ToolbarItem { Text = "Close", Command = new Command(() => Navigation.PopModalAsync()) });

            Title = title;
        }
     
    }
}

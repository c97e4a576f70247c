/*
 * Code-behind that builds its XAML layout, then binds it to a NotificationViewModel given this
 * page's Navigation.
 */
using RALVONO.Mobile.ViewModels.Notification;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationControl : BaseContentPage
    {
        /// <summary>
        /// Lists the push notifications of App.ActiveEvent.
        /// </summary>
        public NotificationControl()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML's bindings resolve against this view
            // model.
            BindingContext = new NotificationViewModel(Navigation);
        }
    }
}

using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.LoginOrRegister;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.LoginOrRegister
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginRegisterPage
    {
        /// <summary>
        /// Shown modally where the app needs an account; the event, when given, is registered for
        /// once signed in.
        /// </summary>
        public LoginRegisterPage(Event @event = null)
        {
            InitializeComponent();
            BindingContext = new LoginRegisterViewModel(Navigation, @event);
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Close",
                Command = new Command(() => Navigation.PopModalAsync())
            });
        }
    }
}

/*
 * Builds a Xamarin.Forms page whose binding context is a new ProfileViewModel given a navigation
 * service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RALVONO.Mobile.ViewModels.Profile;

namespace RALVONO.Mobile.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage(bool modal = false, INavigation navigation = null)
        {
            InitializeComponent();

            // A null navigation argument falls back to this page's own Navigation property.
            BindingContext = new ProfileViewModel(navigation ?? Navigation);
        }
    }
}

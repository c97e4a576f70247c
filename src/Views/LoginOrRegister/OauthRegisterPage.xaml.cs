/*
 * Xamarin.Forms page for registration that picks its view model and chrome by constructor: one
 * binds a LoginRegisterViewModel, the other an OauthRegisterViewModel, and the close handler pops
 * the modal stack.
 */
using System;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Models.ViewModels;
using RALVONO.Mobile.ViewModels.LoginOrRegister;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.LoginOrRegister
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OauthRegisterPage
    {
        /// <summary>
        /// A bare new OauthRegisterPage() call resolves to this constructor, not the
        /// optional-parameter one, so it gets the login view model.
        /// </summary>
        public OauthRegisterPage()
        {
            InitializeComponent();
            BindingContext = new LoginRegisterViewModel(Navigation);
            NavigationPage.SetHasNavigationBar(this,false);
            CloseIcon.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public OauthRegisterPage(bool isModal = false, Event @event = null, RegisterModel registerModel = null)
        {
            InitializeComponent();
            BindingContext = new OauthRegisterViewModel(Navigation, isModal, @event, registerModel);
            // Modal pages hide the navigation bar and keep CloseIcon for dismissal; pushed pages
            // keep the bar and hide CloseIcon.
            if (isModal)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            else
            {
                CloseIcon.IsVisible = false;
            }

            BarTextColor = Color.Black;
            BarBackgroundColor = Color.White;


        }


        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            // Pops the modal stack, which matches only the modal case where CloseIcon was not
            // hidden.
            Navigation.PopModalAsync();

        }
    }
}

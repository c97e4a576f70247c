using Xamarin.Forms;

namespace RALVONO.Mobile.Views.CSPages
{
    /// <summary>
    /// The content page every page of the app derives from, on a white background. A page that
    /// sets BarTextColor or BarBackgroundColor gives them to its navigation bar while it is shown.
    /// </summary>
    public class MainBaseContentPage : ContentPage
    {
        public MainBaseContentPage()
        {
            BackgroundColor = Color.White;
        }

        public Color BarTextColor { get; set; } = Color.Default;

        public Color BarBackgroundColor { get; set; } = Color.Default;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Parent is NavigationPage navigationPage)
            {
                if (BarTextColor != Color.Default)
                    navigationPage.BarTextColor = BarTextColor;
                if (BarBackgroundColor != Color.Default)
                    navigationPage.BarBackgroundColor = BarBackgroundColor;
            }
        }
    }
}

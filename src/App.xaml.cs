/*
 * Sets up the app: a US English culture with an R currency symbol, an events tab page inside a
 * coloured navigation page, and on each start a reset of stored filter settings before App Center
 * analytics and crash reporting begin.
 */
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Views.Events;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace RALVONO.Mobile
{
    public partial class App : Application
    {
        public static Event ActiveEvent { get; set; }

        /// <summary>
        /// Set once the filter page's Done was used; the event list sends the filter's values only
        /// then.
        /// </summary>
        public static bool IsFilterApplied { get; set; }

        public App()
        {
            // Runs first so the XAML resources, including the PrimaryColor that CreatePage reads,
            // are loaded.
            InitializeComponent();
            SetCultureToUSEnglish();
            MainPage = CreatePage(new EventsTabbedPage());
        }

        public static Page CreatePage(Page page)
        {
            // Falls back to default(Color) when the PrimaryColor resource holds something other
            // than a Color.
            var navigationPage = new NavigationPage(page)
            {
                BarBackgroundColor = Application.Current.Resources["PrimaryColor"] is Color primaryColor ? primaryColor : default(Color),
                BarTextColor = Color.White
            };

            return navigationPage;
        }

        protected override void OnStart()
        {
            // Equal dates, zero radius and an empty term clear any filter left from an earlier
            // run.
            Settings.EndDateTime = System.DateTime.Now;
            Settings.StartDateTime = System.DateTime.Now;
            Settings.Radius = 0;
            Settings.SearchTerm = string.Empty;
            AppCenter.Start("ios=<IOS_APP_SECRET>;" +
                  "android=<ANDROID_APP_SECRET>",
                  typeof(Analytics), typeof(Crashes));
        }

        private void SetCultureToUSEnglish()
        {
            // Applies to threads without their own culture; decimals use "." while currency shows
            // R.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US")
            {
                NumberFormat =
                    {
                        CurrencySymbol = "R",
                        NumberDecimalSeparator = ".",
                        CurrencyDecimalSeparator = ".",
                    }
            };
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}

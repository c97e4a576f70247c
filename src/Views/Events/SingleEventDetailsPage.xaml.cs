using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using RALVONO.Mobile.Constants;
using RALVONO.Mobile.Controls.CsControls;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.Events;
using RALVONO.Mobile.Views.CSPages;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleEventDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Starts on a fixed centre with a 100 km radius, shared by both constructors.
        /// </summary>
        public Map EventMap = new Map(MapSpan.FromCenterAndRadius(new Position(-26.195246, 28.034088), Distance.FromKilometers(100)))
        {
            IsShowingUser = false,
            HeightRequest = 200
        };
        /// <summary>
        /// This constructor sets no binding context, title or subscriptions.
        /// </summary>
        public SingleEventDetailsPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs each time the page returns to view, so the map is added only if it
            // is not already a child.
            if (!MapStackLayout.Children.Contains(EventMap))
            {
                MapStackLayout.Children.Add(EventMap);
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the showmappin subscription each time the page leaves view.
            MessagingCenter.Unsubscribe<Messages>(this, "showmappin");
        }
        public SingleEventDetailsPage(Event eEvent)
        {
            Event customEvent = eEvent;
            InitializeComponent();
            BindingContext = new SingleEventDetailsViewModel(Navigation, customEvent);
            Title = customEvent.Name;
            // An empty back-button title leaves only the arrow on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, "");
            MainScrollView.Parallax();
            
            // A null source means a RefreshEvents message from any sender reloads this page's
            // event.
            MessagingCenter.Subscribe<Messages>(this, "RefreshEvents", msg => { RefreshEvent(customEvent); },null);
            if (EventMap.Pins.Any())
            {
                EventMap.Pins.Clear();
            };
            try
            {
                var longitude = customEvent.Longitude;
                var latitude = customEvent.Latitude;

                int zoomLevel  = 13; // Giving zoomlevel as 13.
                // Degrees spanned at this zoom: 360 / 2^13 = 360 / 8192 ≈ 0.044.
                var latlongdeg = 360 / (Math.Pow(2, zoomLevel));
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            }
            catch (Exception e)
            {
            }
        }
        
        private Grid MyGrid;
        private ParallaxScrollView MainScrollView;
        private CachedImage Logo;
        private Label EventName;
        private StackLayout detailsStackLayout;
        private StackLayout addressStackLayout;
        private StackLayout MapStackLayout;
        private Picker IndividualAgePicker;
        private SearchBar SearchBar;
        private void CachedImage_OnError(object sender, FFImageLoading.Forms.CachedImageEvents.ErrorEventArgs e)
        {
            var cachedImage = ((CachedImage)sender);
            // Any image wired to this handler falls back to the bundled logo when loading fails.
            cachedImage.Source = new FileImageSource()
            {
                File = "logo.png"
            };
        }
        private async void LeaderboardListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Leaderboard;
            // The athlete's account opens modally, outside the current navigation stack.
            await Navigation.PushModalAsync(Helpers.Helper.CreatePage(new UserAccountControl(item.AccountId)));
        }
        private async void ScheduleListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as WOD;
            // The workout's heats open on the current navigation stack.
            await Navigation.PushAsync(new EventWodHeatsControl(item).WithinNavigationPage());
        }
    }
}

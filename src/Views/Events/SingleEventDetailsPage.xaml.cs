/*
 * Shows one event's details: cover image, name, venue with a pinned map, a leaderboard list and a
 * schedule list, with the view model handling data loading. The event constructor sets the binding
 * context, registers for RefreshEvents, fills the header and map through SetupEventInfo and gives
 * both lists their cell templates. OnAppearing and OnDisappearing add and remove the map-page and
 * popup-closed subscriptions, so they are live only while the page is shown. Each popup close
 * toggles the background between two colors, and tapping a row opens a page for that ranking's
 * account or that schedule item.
 */
using System;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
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
        /// Shared map for the page; its starting center and 100 km radius are only shown until
        /// SetupEventInfo moves the region to the venue.
        /// </summary>
        public Map EventMap = new Map(MapSpan.FromCenterAndRadius(new Position(-26.195246, 28.034088), Distance.FromKilometers(100)))
        {
            // The map does not show the device's own location, only the event pin.
            IsShowingUser = false,
            HeightRequest = 200
        };
        /// <summary>
        /// Builds the page without a binding context or event data, so nothing is loaded into it
        /// here.
        /// </summary>
        public SingleEventDetailsPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // A page can appear many times, and adding the same map view twice to the layout is
            // avoided by this check.
            if (!MapStackLayout.Children.Contains(EventMap))
            {
                MapStackLayout.Children.Add(EventMap);
            }
            // Each close of a popup flips the background color once through VisionProtection.
            MessagingCenter.Subscribe<Messages>(this, "PopupPageClosed", message => { VisionProtection(); });
            // The venue asks for the map page through this message while the page is shown.
            MessagingCenter.Subscribe<Messages>(this, "showmappin", message =>
            {
                var @event = ((SingleEventDetailsViewModel)BindingContext).Event;
                Navigation.PushAsync(new MapControl(@event.Name, @event.Venue, @event.Longitude, @event.Latitude));
            });
        }
        /// <summary>
        /// Removes exactly the subscriptions that OnAppearing added, so hidden pages do not react
        /// to popup or map messages.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Messages>(this, "showmappin");
            MessagingCenter.Unsubscribe<Messages>(this, "PopupPageClosed");
            // Once taken off its navigation stack the page is done, and stops reloading on
            // RefreshEvents; hidden behind another page or tab it still reloads.
            if (!Navigation.NavigationStack.Contains(this))
                MessagingCenter.Unsubscribe<Messages>(this, "RefreshEvents");
        }
        public SingleEventDetailsPage(Event @event)
        {
            InitializeComponent();
            // The view model gets the page's Navigation and the event, and must be set before
            // RefreshEvent or the showmappin handler cast BindingContext.
            BindingContext = new SingleEventDetailsViewModel(Navigation, @event);
            Title = @event.Name;
            // Pages pushed from here show a back button with no text.
            NavigationPage.SetBackButtonTitle(this, "");
            MainScrollView.Parallax();
            
            // A null source means a RefreshEvents message from any sender reloads this page's
            // event, until the page is taken off its stack.
            MessagingCenter.Subscribe<Messages>(this, "RefreshEvents", msg => { RefreshEvent(@event); },null);
            // Clears any pins left on the map before SetupEventInfo adds the venue pin, so the map
            // holds at most the one pin added below.
            if (EventMap.Pins.Any())
            {
                EventMap.Pins.Clear();
            };
            SetupEventInfo(@event);
            // Leaderboard rows use the three-column cell built by CreateRankingCell, and schedule
            // rows use the name-only template.
            LeaderboardListView.ItemTemplate = new DataTemplate(CreateRankingCell);
            ScheduleListView.ItemTemplate = CreateNameItemTemplate();
            try
            {
                var longitude = @event.Longitude;
                var latitude = @event.Latitude;

                int zoomLevel  = 13; // Giving zoomlevel as 13.
                var latlongdeg = 360 / (Math.Pow(2, zoomLevel));
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            }
            catch (Exception e)
            {
            }
        }
        
        /// <summary>
        /// Reloads the event shown, with the user's registration state.
        /// </summary>
        private void RefreshEvent(Event @event)
        {
            ((SingleEventDetailsViewModel)BindingContext).LoadEventCommand.Execute(null);
        }

        /// <summary>
        /// Fills the header, venue and map from the event, and sets it as App.ActiveEvent, which
        /// the pin's click handler reads later.
        /// </summary>
        public void SetupEventInfo(Event @event)
        {
            var eventImage = @event.EventImage;
            // A missing image or one shorter than 5 bytes counts as no image and gets the embedded
            // default cover.
            if (eventImage == null || eventImage.Length < 5)
            {
                Logo.LoadingPlaceholder = "RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png";
                Logo.Source = ImageSource.FromResource("RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png");
            }
            else
            {
                if (eventImage != null)
                {
                    Logo.LoadingPlaceholder = "RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png";
                    // The factory lambda opens a fresh MemoryStream over the same bytes each time
                    // the source is read.
                    Logo.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(eventImage));
                }
            }

            App.ActiveEvent = @event;
            EventName.Text = @event.Name;
            detailsStackLayout.IsVisible = false;
            

            // With no venue text, both the address block and the map are hidden, and no pin is
            // added.
            if (string.IsNullOrEmpty(@event.Venue))
            {
                addressStackLayout.IsVisible = false;
                MapStackLayout.IsVisible = false;
            }
            else
            {
                double latitude;
                double longitude;

                // When either coordinate is missing, both fall back to 0, placing the pin at
                // latitude 0, longitude 0 rather than mixing a real and a missing value.
                if (@event.Latitude == null || @event.Longitude == null)
                {
                    latitude = 0;
                    longitude = 0;
                }
                else
                {
                   latitude = (double)@event.Latitude;
                   longitude = (double)@event.Longitude;
                }
                
                // The region spans 0.5 degrees of latitude and 0.5 of longitude around the venue.
                double latlongdeg = 0.5;
                EventMap.MoveToRegion(new MapSpan(new Position(latitude, longitude), latlongdeg, latlongdeg));

                var pin = new Pin { Address = @event.Venue, Label = @event.Name, Position = new Position(latitude, longitude) };
                EventMap.Pins.Add(pin);

                // Tapping the pin opens the platform's map app with a search for the venue text,
                // not the stored coordinates, and it reads App.ActiveEvent at tap time. On
                // platforms other than these three nothing happens.
                pin.Clicked += (sender, args) =>
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // UrlEncode turns spaces into plus signs, so a venue such as "Main
                            // Hall" is sent as "Main+Hall".
                            Device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(App.ActiveEvent.Venue)));
                            break;
                        case Device.Android:
                            Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(App.ActiveEvent.Venue)));
                            break;
                        case Device.UWP:
                            // EscapeDataString turns spaces into percent-encoded form, so "Main
                            // Hall" becomes "Main%20Hall".
                            Device.OpenUri(new Uri("bingmaps:?where=" + Uri.EscapeDataString(App.ActiveEvent.Venue)));
                            break;
                    }
                };
            }

            // The age picker and search bar stay hidden and disabled on this page.
            IndividualAgePicker.IsVisible = false;
            SearchBar.IsVisible = false;
            SearchBar.IsEnabled = false;
        }

        /// <summary>
        /// Counts popup closes in the current color cycle: 0 before the first, reset to 0 after the
        /// second.
        /// </summary>
        private int mode = 0;
        private void VisionProtection()
        {
            // Starting from 0, the first call raises mode to 1 and sets the first color, and the
            // next call raises it to 2, sets the second color and resets it to 0, so calls
            // alternate.
            mode += 1;

            if (mode == 1)
            {
                MyGrid.BackgroundColor = Color.FromHex("#FDF4E0");
                MainScrollView.BackgroundColor = Color.FromHex("#FDF4E0");
            }
            else
            {
                MyGrid.BackgroundColor = Color.FromHex("#DDE4EA"); ;
                MainScrollView.BackgroundColor = Color.FromHex("#DDE4EA");
                mode = 0;
            }
        }

        /// <summary>
        /// Builds one leaderboard row: a 50-unit column bound to Place, a star column with avatar
        /// and DisplayName, and a 60-unit column bound to Score.
        /// </summary>
        private ViewCell CreateRankingCell()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

            var placeLayout = new StackLayout { Margin = new Thickness(5) };
            Grid.SetColumn(placeLayout, 0);
            var placeLabel = new Label
            {
                FontFamily = FindStaticResource<string>("SectionLabelFontFamily"),
                FontSize = FindStaticResource<double>("TitleFontSize"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            placeLabel.SetBinding(Label.TextProperty, "Place");
            placeLayout.Children.Add(placeLabel);
            grid.Children.Add(placeLayout);

            var personLayout = new StackLayout { Margin = new Thickness(5) };
            Grid.SetColumn(personLayout, 1);
            var personGrid = new Grid();
            personGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            personGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var avatar = new VectorOrImageControl
            {
                Margin = new Thickness(3),
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(avatar, 0);
            // The avatar's image URL, image-or-text choice and initials all come from the row
            // item, and its color follows the PrimaryColor resource while the page runs.
            avatar.SetBinding(VectorOrImageControl.ImageUrlProperty, "ImageUrl");
            avatar.SetBinding(VectorOrImageControl.IsImageProperty, "IsImage");
            avatar.SetBinding(VectorOrImageControl.TextProperty, "Initials");
            avatar.SetValue(VectorOrImageControl.LabelFontSizeProperty, 14d);
            avatar.SetDynamicResource(VectorOrImageControl.ContentColorProperty, "PrimaryColor");
            personGrid.Children.Add(avatar);

            var nameLabel = new Label
            {
                FontFamily = FindStaticResource<string>("SectionLabelFontFamily"),
                FontSize = FindStaticResource<double>("BaseFontSize"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "DisplayName");
            personGrid.Children.Add(nameLabel);

            personLayout.Children.Add(personGrid);
            grid.Children.Add(personLayout);

            var scoreLayout = new StackLayout { Margin = new Thickness(5) };
            Grid.SetColumn(scoreLayout, 2);
            var scoreLabel = new Label
            {
                FontFamily = FindStaticResource<string>("SectionLabelFontFamily"),
                FontSize = FindStaticResource<double>("BaseFontSize"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            scoreLabel.SetBinding(Label.TextProperty, "Score");
            scoreLayout.Children.Add(scoreLabel);
            grid.Children.Add(scoreLayout);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Looks in the page's resources first and then in the application's, casting to T; a value
        /// of another type throws on the cast.
        /// </summary>
        private T FindStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// The name takes the first of two star columns at a 5:1 ratio, so on a 360-unit row it
        /// gets 300 and the second, empty column gets 60.
        /// </summary>
        private DataTemplate CreateNameItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var nameLabel = new Label
                {
                    FontFamily = (string)FindResource("SectionLabelFontFamily"),
                    FontSize = (double)FindResource("TitleFontSize"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var stack = new StackLayout { Margin = new Thickness(10) };
                stack.Children.Add(nameLabel);
                Grid.SetColumn(stack, 0);
                grid.Children.Add(stack);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Same lookup order as FindStaticResource, but returns null when neither dictionary has
        /// the key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }
        /// <summary>
        /// When the cached image fails to load, it is replaced with the bundled logo.png file.
        /// </summary>
        private void CachedImage_OnError(object sender, FFImageLoading.Forms.CachedImageEvents.ErrorEventArgs e)
        {
            var cachedImage = ((CachedImage)sender);
            cachedImage.Source = new FileImageSource()
            {
                File = "logo.png"
            };
        }
        private async void LeaderboardListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Leaderboard;
            // The account page for the tapped ranking's AccountId opens modally, wrapped by
            // App.CreatePage.
            await Navigation.PushModalAsync(App.CreatePage(new UserAccountControl(item.AccountId)));
        }
        private async void ScheduleListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as WOD;
            // The tapped schedule item is passed to its heats page, pushed on the current stack.
            await Navigation.PushAsync(new EventWodHeatsControl(item));
        }
    }
}

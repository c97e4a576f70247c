using System;
using System.Net;
using RALVONO.Database.CacheServices;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.CsViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using RALVONO.Mobile.Views.CSPages;
using RALVONO.Mobile.Tools.Services.ApiManager;
using RALVONO.Mobile.Views.UserDialogs;
using Message = RALVONO.Mobile.Models.AppModels.Messages;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Analytics;
using FFImageLoading.Work;
using RALVONO.Mobile.Controls.CsControls;
using Rg.Plugins.Popup.Services;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleEventDetailsPage : BaseContentPage
    {
        public SingleEventDetailsPage()
        {
            InitializeComponent();
        }

        public void SetupEventInfo(Event eEvent)
        {
            var eventImage = eEvent.EventImage;
            // Byte arrays shorter than five bytes are treated as no picture, so the bundled
            // default cover is shown instead.
            if (eventImage == null || eventImage.Length < 5)
            {
                Logo.LoadingPlaceholder = "RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png";
                Logo.Source = ImageSource.FromResource("RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png");
            }
            else
            {
                var imageBytes = eventImage;
                if (imageBytes != null)
                {
                    Logo.LoadingPlaceholder = "RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png";
                    // The factory builds a fresh stream on every call, so the image loader can
                    // read the bytes again whenever it reloads the source.
                    Logo.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageBytes));
                }
            }

            ActiveEvent = eEvent;
            EventName.Text = eEvent.Name;
            detailsStackLayout.IsVisible = false;
            

            if (string.IsNullOrEmpty(eEvent.Venue))
            {
                addressStackLayout.IsVisible = false;
                MapStackLayout.IsVisible = false;
            }
            else
            {
                double latitude;
                double longitude;

                // If either coordinate is missing, the map centres on and pins 0,0, while the pin
                // still carries the venue text.
                if (eEvent.Latitude == null || eEvent.Longitude == null)
                {
                    latitude = 0;
                    longitude = 0;
                }
                else
                {
                   latitude = (double)eEvent.Latitude;
                   longitude = (double)eEvent.Longitude;
                }
                
                // The region spans half a degree of latitude and half a degree of longitude around
                // the venue.
                double latlongdeg = 0.5;
                EventMap.MoveToRegion(new MapSpan(new Position(latitude, longitude), latlongdeg, latlongdeg));

                var pin = new Pin { Address = eEvent.Venue, Label = eEvent.Name, Position = new Position(latitude, longitude) };
                EventMap.Pins.Add(pin);

                pin.Clicked += (sender, args) =>
                {
                    // The maps link is built from the venue when the pin is tapped. Platforms
                    // other than these three do nothing.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            Device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(App.ActiveEvent.Venue)));
                            break;
                        case Device.Android:
                            Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(App.ActiveEvent.Venue)));
                            break;
                        case Device.UWP:
                            Device.OpenUri(new Uri("bingmaps:?where=" + Uri.EscapeDataString(App.ActiveEvent.Venue)));
                            break;
                    }
                };
            }

            IndividualAgePicker.IsVisible = false;
            SearchBar.IsVisible = false;
            SearchBar.IsEnabled = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is registered only while the page is shown. Unsubscribing on
            // disappearing stops hidden pages from reacting and keeps the message hub from holding
            // this page.
            MessagingCenter.Subscribe<Message>(this, "PopupPageClosed", message => { VisionProtection(); });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Message>(this, "PopupPageClosed");
        }

        private int mode = 0;
        /// <summary>
        /// Each popup-closed signal flips the background. The first switches to the warm colour and
        /// the second restores the default, so mode only ever rests at 0 or 1.
        /// </summary>
        private void VisionProtection()
        {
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
    }
}

/*
 * Shows a map page with one or more pins and moves the map onto them. For each pin, when both
 * coordinates are given it is added at once. When either coordinate is missing, the address is
 * geocoded on a background task, and the pin is added and the map moved later on the main thread.
 * Tapping a pin opens its address in the platform's maps handler on iOS or Android. MyPosition
 * carries the input for the list constructor, and an optional Close toolbar item pops the page
 * from its navigation stack.
 */
using System;
using System.Net;
using Acr.UserDialogs;
using System.Threading.Tasks;
using RALVONO.Mobile.Views.CSPages;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;

namespace RALVONO.Mobile.Controls.XamlControls
{  
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapControl : BaseContentPage
    {
        /// <summary>
        /// Builds the page with an empty map and no title, toolbar item or pin.
        /// </summary>
        public MapControl()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pins are added only by the constructors, so they are cleared only once this page is
            // taken off its navigation stack, not while it is hidden behind another page or tab.
            if (!Navigation.NavigationStack.Contains(this))
                EventMap.Pins.Clear();
        }

        /// <summary>
        /// Builds a page titled eventName with one pin for each entry in pins that has coordinates
        /// or an address the geocoder can find. Each added pin moves the map to itself, so the
        /// region shown is set by the last move made. For geocoded entries, that depends on when
        /// their lookups finish.
        /// </summary>
        public MapControl(string eventName, IEnumerable<MyPosition> pins, bool showCancel = true)
        {
            InitializeComponent();

            // When showCancel is true, which is the default, a Close item is added whose command
            // pops this page off the navigation stack.
            if (showCancel)
            {
                //ADD CLOSE MODE
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Close",
                    Command = new Command(() =>
                    {
                        Navigation.PopAsync();
                    })
                });
            }

            Title = eventName;

            // Clearing first means the map holds only the pins added by this constructor.
            EventMap.Pins.Clear();

            foreach (MyPosition position in pins)
            {
                // These are kept as locals because the geocoding task below fills them in once a
                // position is found.
                double? latitude = position.Latitude;
                double? longitude = position.Longitude;

                if (!latitude.HasValue || !longitude.HasValue)
                {
                    var geoCoder = new Geocoder();

                    // The lookup runs on a pool thread so the constructor returns without waiting.
                    // Only the entry's Address is sent to the geocoder.
                    Task.Run(async () =>
                    {
                        var pos = await geoCoder.GetPositionsForAddressAsync(position.Address);
                        // If the result is already a list it is reused, so the lookup result is
                        // enumerated at most once for Any and FirstOrDefault.
                        var positions = pos as IList<Position> ?? pos.ToList();
                        // An address that is not found gets no pin.
                        if (!positions.Any())
                            return;
                        // Only the first match is used, even when the geocoder returns several.
                        latitude = positions.FirstOrDefault().Latitude;
                        longitude = positions.FirstOrDefault().Longitude;

                        var pin = new Pin
                        {
                            Address = position.Address,
                            Label = position.EventName,
                            Position = new Position(latitude.Value, longitude.Value)
                        };
                        // On iOS a tap opens a maps.apple.com query for the address, and on
                        // Android a geo: URI. Other platforms do nothing. UrlEncode turns spaces
                        // into plus signs, so "1 Main St" is sent as "1+Main+St".
                        pin.Clicked += (sender, args) => {
                            switch (Device.RuntimePlatform)
                            {
                                case Device.iOS:
                                    Device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(position.Address)));
                                    break;
                                case Device.Android:
                                    Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(position.Address)));
                                    break;
                            }
                        };

                        // The map is changed on the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            EventMap.Pins.Add(pin);

                            // Zoom level 12 gives a span of 360 / 2^12 = 360 / 4096, about 0.088
                            // degrees, in both latitude and longitude around the geocoded pin.
                            int levelsOfZoom = 12;
                            double radiusOfMapInDegrees = 360 / Math.Pow(2, levelsOfZoom);


                            EventMap.MoveToRegion(
                                new MapSpan(new Position(latitude.Value, longitude.Value), radiusOfMapInDegrees, radiusOfMapInDegrees));
                        });
                    });


                }

                // Entries that arrived with both coordinates take this path, adding the pin and
                // moving the map on the calling thread.
                if (latitude.HasValue && longitude.HasValue)
                {
                    var pin = new Pin
                    {
                        Address = position.Address,
                        Label = position.EventName,
                        Position = new Position(latitude.Value, longitude.Value)
                    };
                    pin.Clicked += (sender, args) => {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                Device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(position.Address)));
                                break;
                            case Device.Android:
                                Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(position.Address)));
                                break;
                        }
                    };

                    EventMap.Pins.Add(pin);

                    // Level 7 gives a much wider span than geocoded pins get: 360 / 2^7 = 360 /
                    // 128 = 2.8125 degrees.
                    int levelsOfZoom = 7;
                    double radiusOfMapInDegrees = 360 / Math.Pow(2, levelsOfZoom);


                    // Each call replaces the previous region, so when several pins take this path
                    // the map ends on the one added last.
                    EventMap.MoveToRegion(
                        new MapSpan(new Position(latitude.Value, longitude.Value), radiusOfMapInDegrees, radiusOfMapInDegrees));
                }

            }
        }

        /// <summary>
        /// Single-pin page built from an address and optional coordinates. Longitude comes before
        /// latitude in the parameter list. Unlike the list constructor, it shows a toast when the
        /// address cannot be found, and it uses zoom 12 for both given and geocoded coordinates.
        /// </summary>
        public MapControl(string eventName, string address, double? longitude, double? latitude, bool showCancel = true)
        {
            InitializeComponent();
                       
            if (showCancel)
            {
                //ADD CLOSE MODE
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Close",
                    Command = new Command(() =>
                    {
                        Navigation.PopAsync();
                    })
                });
            }

            Title = eventName;

            EventMap.Pins.Clear();

            if (!latitude.HasValue || !longitude.HasValue)
            {
                var geoCoder = new Geocoder();

                // This is the same background lookup as in the list constructor, fed by the
                // address parameter.
                Task.Run(async () =>
                {
                    var pos = await geoCoder.GetPositionsForAddressAsync(address);
                    var positions = pos as IList<Position> ?? pos.ToList();
                    if (!positions.Any())
                    {
                        // A five-second toast tells the user the lookup failed. The task then ends
                        // without adding a pin or moving the map.
                        UserDialogs.Instance.Toast("Location not found.", TimeSpan.FromSeconds(5));
                        return;
                    }
                    latitude = positions.FirstOrDefault().Latitude;
                    longitude = positions.FirstOrDefault().Longitude;

                    var pin = new Pin
                    {
                        Address = address,
                        Label = eventName,
                        Position = new Position(latitude.Value, longitude.Value)
                    };
                    pin.Clicked += (sender, args) => {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                Device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(address)));
                                break;
                            case Device.Android:
                                Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(address)));
                                break;
                        }
                    };

                    // The task body runs on a pool thread, so the pin list and region are changed
                    // only inside BeginInvokeOnMainThread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        EventMap.Pins.Add(pin);

                        int levelsOfZoom = 12;
                        double radiusOfMapInDegrees = 360 / Math.Pow(2, levelsOfZoom);


                        EventMap.MoveToRegion(
                            new MapSpan(new Position(latitude.Value, longitude.Value), radiusOfMapInDegrees, radiusOfMapInDegrees));
                    });
                });


            }

            // When coordinates were passed in, the pin is added and the map moved at once on the
            // calling thread.
            if (latitude.HasValue && longitude.HasValue)
            {
                var pin = new Pin
                {
                    Address = address,
                    Label = eventName,
                    Position = new Position(latitude.Value, longitude.Value)
                };
                pin.Clicked += (sender, args) => {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            Device.OpenUri(new Uri("http://maps.apple.com/?q=" + WebUtility.UrlEncode(address)));
                            break;
                        case Device.Android:
                            Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(address)));
                            break;
                    }
                };

                EventMap.Pins.Add(pin);

                // This is the same span of about 0.088 degrees as in the geocoded case above.
                int levelsOfZoom = 12;
                double radiusOfMapInDegrees = 360 / Math.Pow(2, levelsOfZoom);


                EventMap.MoveToRegion(
                    new MapSpan(new Position(latitude.Value, longitude.Value), radiusOfMapInDegrees, radiusOfMapInDegrees));
            }

        }
    }

    /// <summary>
    /// Input record for the list constructor. When Latitude or Longitude is null, Address is
    /// geocoded instead. EventName becomes the pin label, and Address is also used in the
    /// tap-to-open link.
    /// </summary>
    public class MyPosition
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        public string Address { get; set; }
        public string EventName { get; set; }
        public int EventId { get; set; }

        public string EventFormattedDateLocation { get; set; }
        public string Logo { get; set; }
    }

    /// <summary>
    /// A Pin that also carries an integer EventId alongside the usual pin data.
    /// </summary>
    public class ExtendedPin : Pin
    {
        public int EventId { get; set; }
    }
}

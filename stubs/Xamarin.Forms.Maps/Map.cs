// Stand-in for the Xamarin.Forms.Maps package, which no registry here serves: only the members the
// app calls. Nothing draws a map here: the phone stand-in lists the pins and the region, and a tap
// on a pin raises its Clicked event. Geocoding needs a map service, so no address is found.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public Map()
        {
        }

        public Map(MapSpan region) => VisibleRegion = region;

        public bool IsShowingUser { get; set; }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }

    public class Pin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public event EventHandler Clicked;

        public void SendMarkerClick() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => $"{Latitude}, {Longitude}";
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            // One degree of latitude is about 111.32 km.
            var degrees = 2 * radius.Kilometers / 111.32;
            return new MapSpan(center, degrees, degrees);
        }
    }

    public struct Distance
    {
        private Distance(double kilometers) => Kilometers = kilometers;

        public double Kilometers { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers);
    }

    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            Console.WriteLine("[geocoder] no map service to look up " + address);
            return Task.FromResult<IEnumerable<Position>>(new Position[0]);
        }
    }
}

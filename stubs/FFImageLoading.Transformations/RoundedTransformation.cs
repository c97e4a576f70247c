// Stand-in for the Xamarin.FFImageLoading.Transformations package, which no registry here serves:
// only the transformation the app's XAML names. Nothing draws pixels here, so it keeps its radius.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }

        public string Key => "RoundedTransformation,radius=" + Radius;
    }
}

/*
 * Groups the three colours a view uses for its background, its icon and its text.
 */
using Xamarin.Forms;

namespace RALVONO.Mobile.Models.AppModels
{
    public class ColorModel
    {
        public Color BackgroundColor { get; set; }
        public Color IconColor { get; set; }
        public Color TextColor { get; set; }
    }
}

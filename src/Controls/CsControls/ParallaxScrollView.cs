using Xamarin.Forms;

namespace RALVONO.Mobile.Controls.CsControls
{
    /// <summary>
    /// Scroll view that moves its ParallaxView at half the scroll speed, so a header image lags
    /// behind the content.
    /// </summary>
    public class ParallaxScrollView : ScrollView
    {
        public ParallaxScrollView()
        {
            Scrolled += (sender, args) =>
            {
                if (ParallaxView != null)
                    ParallaxView.TranslationY = ScrollY / 2;
            };
        }

        public View ParallaxView { get; set; }
    }
}

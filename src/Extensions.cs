using System.Linq;
using RALVONO.Mobile.Controls.CsControls;
using Xamarin.Forms;

namespace RALVONO.Mobile
{
    /// <summary>
    /// In the app's root namespace so every page and view model finds them.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Wraps the page in the app's navigation page, which takes the page's title and icon so a
        /// tab shows them.
        /// </summary>
        public static Page WithinNavigationPage(this Page page)
        {
            var navigationPage = App.CreatePage(page);
            navigationPage.Title = page.Title;
            navigationPage.IconImageSource = page.IconImageSource;
            return navigationPage;
        }

        public static Page CreatePage(this Page page)
        {
            return App.CreatePage(page);
        }

        /// <summary>
        /// The first view of the scroll view's content becomes its parallax header.
        /// </summary>
        public static void Parallax(this ParallaxScrollView scrollView)
        {
            scrollView.ParallaxView = (scrollView.Content as Layout<View>)?.Children.FirstOrDefault();
        }
    }
}

/*
 * Code-behind for a compiled XAML ContentView used as a scroll item template; the constructor only
 * loads the markup, and the tap handler does nothing.
 */
using FFImageLoading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleScrollItemTemplate : ContentView
    {
        public MultipleScrollItemTemplate()
        {
            InitializeComponent();
        }

        void OnTapGestureRecognizerTapped(object sender, System.EventArgs e)
        {

        }
    }
}

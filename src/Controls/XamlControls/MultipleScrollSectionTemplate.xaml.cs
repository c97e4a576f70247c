/*
 * Code-behind for a compiled XAML ContentView used as a scroll section template; the constructor
 * loads the markup, and the tap handler is empty.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleScrollSectionTemplate : ContentView
    {
        public MultipleScrollSectionTemplate()
        {
            InitializeComponent();
        }
        private void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
        }
    }
}

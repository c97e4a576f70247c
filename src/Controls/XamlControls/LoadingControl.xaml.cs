/*
 * A view that shows a text and can be shown or hidden through two bindable properties. Whenever
 * Visibility changes, its value is copied onto the view's own IsVisible, so a binding to
 * Visibility shows or hides the whole control.
 */
using Xamarin.Forms;

namespace RALVONO.Mobile.Controls.XamlControls
{
  public partial class LoadingControl : ContentView
  {
        #region Bindable Properties

        /// <summary>
        /// Both properties are one-way, so the control reads its values from the binding source and
        /// never writes them back. Text defaults to an empty string.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LoadingControl), string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty VisibilityProperty =
            BindableProperty.Create(nameof(Visibility), typeof(bool), typeof(LoadingControl), false, BindingMode.OneWay);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool Visibility
        {
            get { return (bool)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        #endregion

        #region Constructor(s)

        public LoadingControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Overriden Methods
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // PropertyName is "Visibility", taken from nameof, so only changes to that property
            // reach IsVisible. A change to Text only goes through the base call.
            if (propertyName == VisibilityProperty.PropertyName)
            {
                this.IsVisible = Visibility;
            }
        }

        #endregion
    }
}

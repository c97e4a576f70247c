using Xamarin.Forms;

namespace RALVONO.Mobile.Controls.CsControls
{
    /// <summary>
    /// Entry that carries an error text for the platform's renderer to show under it.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(ExtendedEntry), string.Empty);

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }
    }
}

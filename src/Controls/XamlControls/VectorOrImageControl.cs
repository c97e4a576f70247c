/*
 * Shows either an FFImageLoading CachedImage loaded from a URL or a centred text label, rebuilding
 * its whole Content whenever any of its five bindable properties changes. All five share one
 * static change handler, which reads the current value of every property rather than just the
 * changed one. So the order in which bindings set them does not matter: the last change leaves a
 * view built from all current values.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace RALVONO.Mobile.Controls.XamlControls
{
    /// <summary>
    /// Shows the picture at ImageUrl when IsImage is set, else Text (the initials) in ContentColor.
    /// </summary>
    public class VectorOrImageControl : ContentView
    {
        public static readonly BindableProperty ImageUrlProperty =
            BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(VectorOrImageControl), null, propertyChanged: OnChanged);

        public static readonly BindableProperty IsImageProperty =
            BindableProperty.Create(nameof(IsImage), typeof(bool), typeof(VectorOrImageControl), false, propertyChanged: OnChanged);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(VectorOrImageControl), null, propertyChanged: OnChanged);

        public static readonly BindableProperty LabelFontSizeProperty =
            BindableProperty.Create(nameof(LabelFontSize), typeof(double), typeof(VectorOrImageControl), 14d, propertyChanged: OnChanged);

        public static readonly BindableProperty ContentColorProperty =
            BindableProperty.Create(nameof(ContentColor), typeof(Color), typeof(VectorOrImageControl), Color.Black, propertyChanged: OnChanged);

        public string ImageUrl
        {
            get => (string)GetValue(ImageUrlProperty);
            set => SetValue(ImageUrlProperty, value);
        }

        public bool IsImage
        {
            get => (bool)GetValue(IsImageProperty);
            set => SetValue(IsImageProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public double LabelFontSize
        {
            get => (double)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        public Color ContentColor
        {
            get => (Color)GetValue(ContentColorProperty);
            set => SetValue(ContentColorProperty, value);
        }

        /// <summary>
        /// Runs only when a value really changes; a control whose properties all keep their
        /// defaults never runs it, so its Content stays empty.
        /// </summary>
        private static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (VectorOrImageControl)bindable;
            if (control.IsImage)
            {
                // Text, font size and colour play no part here; each change swaps in a new
                // CachedImage.
                control.Content = new CachedImage { Source = control.ImageUrl };
            }
            else
            {
                // ImageUrl plays no part here; e.g. IsImage false with Text "AB" and nothing else
                // set shows AB centred at size 14 in black.
                control.Content = new Label
                {
                    Text = control.Text,
                    FontSize = control.LabelFontSize,
                    TextColor = control.ContentColor,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
            }
        }
    }
}

using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleEventDetailsPage : BaseContentPage
    {
        public SingleEventDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each row gets a 5:1 star split, so the name column takes five sixths of the width and
        /// the second column is left empty.
        /// </summary>
        private DataTemplate CreateNameItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var nameLabel = new Label
                {
                    FontFamily = (string)FindResource("SectionLabelFontFamily"),
                    FontSize = (double)FindResource("TitleFontSize"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var stack = new StackLayout { Margin = new Thickness(10) };
                stack.Children.Add(nameLabel);
                Grid.SetColumn(stack, 0);
                grid.Children.Add(stack);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Looks in the page's own resources first, then the application's, and returns null when
        /// neither holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }
    }
}

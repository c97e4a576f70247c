using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleEventDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Builds one participant row as three columns: place at a fixed 50, name taking the
        /// remaining width, and score at a fixed 60. All text comes from bindings, so one template
        /// serves every item.
        /// </summary>
        private ViewCell CreateRankingCell()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

            var placeLayout = new StackLayout { Margin = new Thickness(5) };
            Grid.SetColumn(placeLayout, 0);
            var placeLabel = new Label
            {
                FontFamily = FindStaticResource<string>("SectionLabelFontFamily"),
                FontSize = FindStaticResource<double>("TitleFontSize"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            placeLabel.SetBinding(Label.TextProperty, "Place");
            placeLayout.Children.Add(placeLabel);
            grid.Children.Add(placeLayout);

            var personLayout = new StackLayout { Margin = new Thickness(5) };
            Grid.SetColumn(personLayout, 1);
            var personGrid = new Grid();
            // The auto-width column fits the 50-wide avatar plus its margin, and the name fills
            // what is left.
            personGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            personGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var avatar = new VectorOrImageControl
            {
                Margin = new Thickness(3),
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(avatar, 0);
            avatar.SetBinding(VectorOrImageControl.ImageUrlProperty, "ImageUrl");
            // IsImage chooses between showing the picture from ImageUrl and the Initials text, so
            // all three bindings must stay on the same item.
            avatar.SetBinding(VectorOrImageControl.IsImageProperty, "IsImage");
            avatar.SetBinding(VectorOrImageControl.TextProperty, "Initials");
            avatar.SetValue(VectorOrImageControl.LabelFontSizeProperty, 14d);
            // A dynamic resource, unlike the static lookups for fonts, so a later change to
            // PrimaryColor recolours avatars that already exist.
            avatar.SetDynamicResource(VectorOrImageControl.ContentColorProperty, "PrimaryColor");
            personGrid.Children.Add(avatar);

            var nameLabel = new Label
            {
                FontFamily = FindStaticResource<string>("SectionLabelFontFamily"),
                FontSize = FindStaticResource<double>("BaseFontSize"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "DisplayName");
            personGrid.Children.Add(nameLabel);

            personLayout.Children.Add(personGrid);
            grid.Children.Add(personLayout);

            var scoreLayout = new StackLayout { Margin = new Thickness(5) };
            Grid.SetColumn(scoreLayout, 2);
            var scoreLabel = new Label
            {
                FontFamily = FindStaticResource<string>("SectionLabelFontFamily"),
                FontSize = FindStaticResource<double>("BaseFontSize"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            scoreLabel.SetBinding(Label.TextProperty, "Score");
            scoreLayout.Children.Add(scoreLabel);
            grid.Children.Add(scoreLayout);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Looks a key up in this page's own resources first, then in the application resources, so
        /// a page-level entry overrides an app-wide one. The value is cast straight to T, so a key
        /// holding another type throws InvalidCastException.
        /// </summary>
        private T FindStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            // If the key is in neither dictionary, the application indexer throws rather than
            // returning a default.
            return (T)Application.Current.Resources[key];
        }
    }
}

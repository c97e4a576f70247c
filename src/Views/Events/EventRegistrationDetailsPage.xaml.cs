using RALVONO.Mobile.Constants;
using RALVONO.Mobile.Controls.CsControls;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Interfaces.Services;
using RALVONO.Mobile.Models;
using RALVONO.Mobile.Services;
using RALVONO.Mobile.Views.CSPages;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.Events
{
    public partial class EventRegistrationDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Builds the list cell for a workout, with its name and a hint to open its score
        /// </summary>
        private ViewCell CreateWodCell()
        {
            var grid = new Grid();
            // Five to one star split gives the text column five sixths of the row width; the
            // narrow second column is left empty here.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var stackLayout = new StackLayout { Margin = new Thickness(10) };
            Grid.SetColumn(stackLayout, 0);

            var nameLabel = new Label
            {
                FontFamily = (string)FindStaticResource("SectionLabelFontFamily"),
                FontSize = (double)FindStaticResource("TitleFontSize"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The binding resolves against each item's Name property, so workout items must expose
            // Name or the label stays blank.
            nameLabel.SetBinding(Label.TextProperty, "Name");
            stackLayout.Children.Add(nameLabel);

            // The hint text is fixed and the same for every workout; only the name label is bound.
            var hintLabel = new Label
            {
                FontFamily = (string)FindStaticResource("SectionLabelFontFamily"),
                FontSize = 12,
                Text = "Tap to enter or view score.",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackLayout.Children.Add(hintLabel);

            grid.Children.Add(stackLayout);
            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Builds the list cell for a registered person, showing the full name
        /// </summary>
        private ViewCell CreateParticipantCell()
        {
            var stackLayout = new StackLayout { Margin = new Thickness(10) };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var nameLabel = new Label
            {
                FontFamily = (string)FindStaticResource("SectionLabelFontFamily"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Items in the participant list must expose FullName; a missing property leaves the
            // cell empty rather than failing.
            nameLabel.SetBinding(Label.TextProperty, "FullName");
            grid.Children.Add(nameLabel);

            stackLayout.Children.Add(grid);
            return new ViewCell { View = stackLayout };
        }

        /// <summary>
        /// Looks up a resource on the page first, then in the application resources
        /// </summary>
        private object FindStaticResource(string key)
        {
            // Page resources win over application resources with the same key, so a page can
            // override a shared font or size.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // Unlike the page lookup, this indexer throws when the key is absent, so every key
            // used above must exist in one of the two dictionaries.
            return Application.Current.Resources[key];
        }
    }
}

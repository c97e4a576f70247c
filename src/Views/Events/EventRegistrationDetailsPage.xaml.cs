/*
 * Shows one event registration: the page binds to the registration, builds the cells for its two
 * lists in code, and starts loading the workouts from the constructor. LoadWods fetches the wods
 * for the registration's event and the chosen account, sorts them by start date and hides the
 * loading indicator whether the fetch works or not. Taps and buttons open modal pages for score
 * entry, editing, inviting and the QR code, or push a results page, each passing the registration
 * or the account id. The cell builders read fonts from page resources first and fall back to
 * application resources.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using RALVONO.Mobile.Controls.CsControls;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Models;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.Views.CSPages;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventRegistrationDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Set once in the constructor and read by AccountId and by every handler.
        /// </summary>
        private readonly EventRegistration _registration;

        /// <summary>
        /// Shows the registration with the wods of its category and its members.
        /// </summary>
        public EventRegistrationDetailsPage(EventRegistration registration)
        {
            InitializeComponent();
            _registration = registration;
            BindingContext = registration;
            Title = registration.EventName;
            // The factory runs for each cell the list creates, and the "Name" binding resolves
            // against that cell's wod item.
            WodsListView.ItemTemplate = new DataTemplate(CreateWodCell);
            MembersListView.ItemTemplate = new DataTemplate(CreateParticipantCell);
            // LoadWods is async void, so the constructor returns before the wods arrive; the
            // templates are already set by then, so the items render with them.
            LoadWods();
        }

        /// <summary>
        /// The account whose wods and scores this page shows: the user's own entry.
        /// </summary>
        private string AccountId => _registration.EventIndividual?.AccountId ?? Settings.UserId;

        private async void LoadWods()
        {
            try
            {
                LoadingControl.IsVisible = true;
                // AccountId falls back to Settings.UserId when the registration has no
                // EventIndividual.
                var wods = await Helper.GetUserWods(_registration.EventId, false, AccountId);
                // Ascending by StartDate, so a wod that starts later is listed below an earlier
                // one; ToList gives the list view a fixed list.
                WodsListView.ItemsSource = wods.OrderBy(r => r.StartDate).ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // On failure the toast stays up for five seconds and ItemsSource keeps its
                // previous value, which is unset on first load.
                UserDialogs.Instance.Toast("Error loading Wods please go back and try again.", TimeSpan.FromSeconds(5));
            }

            // This line sits outside the try, so it runs after a successful load and after a
            // caught exception.
            LoadingControl.IsVisible = false;
        }

        private async void WodsListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Uses the same AccountId as LoadWods, so the score page matches the account whose
            // wods are listed.
            await Navigation.PushModalAsync(App.CreatePage(new EventWodScoreControl(e.Item as WOD, AccountId)));
        }

        private async void EditButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(App.CreatePage(new RegisterEditEventControl(true, _registration.EventIndividual)));
        }

        private async void InviteButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(App.CreatePage(new SendInviteEventControl(_registration)));
        }

        private async void QRButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(App.CreatePage(new EventQRControl(_registration.EventName, true, _registration.EventRegistrationId)));
        }

        private async void ResultsButton_OnClicked(object sender, EventArgs e)
        {
            // Pushed onto the navigation stack rather than shown modally, so the back action
            // returns to this page.
            await Navigation.PushAsync(new EventWodHeatRegistrationsControl(null, null, _registration));
        }

        /// <summary>
        /// Builds the list cell for a workout, with its name and a hint to open its score
        /// </summary>
        private ViewCell CreateWodCell()
        {
            var grid = new Grid();
            // The star widths 5 and 1 split the row 5:1: in a 360-wide cell, column 0 gets 300 and
            // column 1 gets 60.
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
            nameLabel.SetBinding(Label.TextProperty, "Name");
            stackLayout.Children.Add(nameLabel);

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
            // A single star column takes the full width, so the bold name can span the whole row.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var nameLabel = new Label
            {
                FontFamily = (string)FindStaticResource("SectionLabelFontFamily"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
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
            // The page's own resources are checked first, so a page-level key overrides an
            // application resource with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}

/*
 * Lists events and, on tap, opens a details page, first swapping App.ActiveEvent for the matching
 * copy in the offline events file when one exists. The constructor clears App.ActiveEvent, binds a
 * view model built from the page's navigation, then subscribes to messages that open modal pages
 * or reload events. OnAppearing clears App.ActiveEvent again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALVONO.Mobile.Controls.XamlControls;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.AppModels;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.Events;
using RALVONO.Mobile.Views.CSPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RALVONO.Mobile.Views.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchEventsPage : BaseContentPage
    {
        public SearchEventsPage()
        {
            InitializeComponent();
            App.ActiveEvent = null;
            BindingContext = new SearchEventsViewModel(Navigation);
            // Must follow the BindingContext assignment, since PreparePage casts it to capture the
            // view model for the refresh handler.
            PreparePage();
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                App.ActiveEvent = null;
            }
            catch (Exception ex)
            {
            }
        }
       
        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            App.ActiveEvent = e.Item as Models.DbModels.Event;
            // we get the local event instead
            var dataEvents = await FileDataService.ReadFromFile("offlineevents.json");

            if (!string.IsNullOrEmpty(dataEvents))
            {
                var offlineEvents = JsonHelper.Deserialize<List<Models.DbModels.Event>>(dataEvents);
                if (offlineEvents != null && offlineEvents.Any())
                {
                    // SingleOrDefault throws if two offline events share the EventId; with no
                    // match, the tapped item stays active.
                    var newRecord = offlineEvents.SingleOrDefault(r => r.EventId == App.ActiveEvent.EventId);
                    if (newRecord != null)
                    {
                        App.ActiveEvent = newRecord;
                    }
                }
            }
            ((ListView)sender).SelectedItem = null; //this makes sure selected row doesnt stay selected

            // The details page gets the tapped item, not the offline copy; only App.ActiveEvent
            // holds the replacement.
            await Navigation.PushAsync(new SingleEventDetailsPage(e.Item as Models.DbModels.Event));
        }

        public void PreparePage()
        {
            var model = BindingContext as SearchEventsViewModel;
            MessagingCenter.Subscribe<Messages>(this, "OpenRegisterEvent", async (message) =>
            {
                // App.ActiveEvent is read when the message arrives, so the last tapped event is
                // used.
                await Navigation.PushModalAsync(App.CreatePage(new RegisterEventControl(App.ActiveEvent.Name, true, App.ActiveEvent)));
            });
            MessagingCenter.Subscribe<Messages>(this, "OpenInvitationEvent", async (message) =>
            {
                await Navigation.PushModalAsync(App.CreatePage(new EventInvitationsControl()));
            });
            MessagingCenter.Subscribe<Messages>(this, "RefreshEvents", (message) =>
            {
                model.LoadEventsCommand.Execute(null);
            });
        }
    }
}

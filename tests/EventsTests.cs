/*
 * Covers the events tab, the filter page, an event's details with its map, heats, athlete page and
 * registration, and an event with no coordinates. Each test starts an AppSession and seeds
 * accounts or registrations straight into the server's store before driving the phone screen.
 * Helpers here add accounts with a hashed "Secret1", which matches SignIn's default password, and
 * register them for an event's first category. Some checks clear or rename store data mid-test,
 * then refresh or restart to see what the app reloads.
 */
using System;
using System.Linq;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.ViewModels.Events;
using RALVONO.Mobile.Views.Events;
using RALVONO.Servers;
using Xamarin.Forms;
using Xunit;

namespace RALVONO.Tests
{
    public class EventsTests
    {
        /// <summary>
        /// The account goes straight into the store, with the phone number as both username and
        /// number. So SignIn(phone) works without the sign-up form.
        /// </summary>
        private static Account AddAccount(AppSession app, string phone, string firstName)
        {
            var account = new Account { AccountId = "acc" + phone, Username = phone, PhoneNumber = phone, FirstName = firstName, LastName = "Doe", PasswordHash = Store.Hash("Secret1") };
            app.Server.Store.Data.Accounts.Add(account);
            return account;
        }

        /// <summary>
        /// The team flag is set only for events that are not individual, with the team name "Crew"
        /// and the box "Box".
        /// </summary>
        private static Registration Register(AppSession app, Account account, int eventId)
        {
            var ev = app.Server.Store.Event(eventId);
            return app.Server.Store.CreateRegistration(account, ev, ev.EventCategories[0], !ev.IndividualEvent, "Crew", "Box", 2);
        }

        /// <summary>
        /// Single throws unless exactly one line on the screen contains the name, so a duplicated
        /// row also fails the test.
        /// </summary>
        private static string Row(AppSession app, string name) => app.Text.Split('\n').Single(l => l.Contains(name));

        [Fact]
        public void EventsTab_ListsMarksOpensBannerAndRefreshes()
        {
            using var app = new AppSession();
            var me = AddAccount(app, "0821234567", "Jane");
            Register(app, me, 1);
            var captain = Register(app, AddAccount(app, "0830000000", "Cap"), 2);
            // Jane gets an invite to the captain's team in event 2, which should show as
            // "Invited".
            app.Server.Store.AddInvite(captain.EventRegistrationId, "0821234567");

            // Signed out, the list shows no registration mark.
            Assert.DoesNotContain("Registered", Row(app, "Cape Town Throwdown"));
            app.SignIn("0821234567");
            // Each row reads day | month | name | venue | mark.
            Assert.Contains("13 | Mar | Cape Town Throwdown | Green Point Stadium, Cape Town | Registered", app.Text);
            Assert.Contains("19 | Jun | Durban Team Battle | Durban Exhibition Centre | Invited", app.Text);
            Assert.DoesNotContain("Registered", Row(app, "Joburg Winter Open"));
            Assert.DoesNotContain("There are no events planned", app.Text);

            // The banner on screen is found by its image path, so the test works whichever seeded
            // banner is shown.
            var banner = app.Server.Store.Seed.Banners.Single(b => app.Text.Contains("image: " + b.BannerPath));
            app.Tap("image: " + banner.BannerPath);
            Assert.Contains("[open] " + banner.Link, app.Text);
            Assert.Contains($"banner_click [bannerName, {banner.AdName}], [BannerId, {banner.BannerId}]", app.Log.ToString());

            // The details follow the marks: no Register once registered, the invitations once invited.
            app.Tap("Cape Town Throwdown");
            Assert.DoesNotContain("button: Register", app.Text);
            app.Do("b");
            app.Tap("Durban Team Battle");
            app.Tap("button: Invitations");
            // Invitations opens as the first modal, listing the team and the event of the invite.
            Assert.Contains("(modal 1)", app.Text);
            Assert.Contains("Team: Crew | Event: Durban Team Battle", app.Text);
            app.Do("b");
            app.Do("b");

            app.Server.Store.Seed.Events.Clear();
            // With the store's events cleared, refreshing tab 1 loads an empty list and the
            // empty-list message.
            app.Do("r 1");
            Assert.DoesNotContain("Cape Town Throwdown", app.Text);
            Assert.Contains("There are no events planned at the moment", app.Text);

            // A banner without a link reports the tap and opens nothing.
            app.Server.Store.Seed.Banners.ForEach(b => b.Link = null);
            // Banners load at start-up, so a restart is what shows them with the null links.
            app.Restart();
            // "tap: image: " matches the first banner on screen.
            var tapped = app.Tap("tap: image: ");
            Assert.DoesNotContain("Exception", tapped);
            Assert.DoesNotContain("[open]", tapped);
        }

        [Fact]
        public void Filter_NarrowsByTermAndDates_RefusesEndBeforeStart_ResetsOnStart()
        {
            using var app = new AppSession();
            var today = DateTime.Today;

            // The first Done already applies the filter: the term reaches the server.
            app.Tap("toolbar: Filter");
            app.Type("Search", "durban");
            // The end date is pushed late enough to take in the Durban event, so only the term
            // narrows the list.
            app.Date("To", new DateTime(2027, 12, 31));
            app.Tap("button: Done");
            Assert.Contains("Durban Team Battle", app.Text);
            Assert.DoesNotContain("Cape Town Throwdown", app.Text);

            app.Tap("toolbar: Filter");
            Assert.Contains("entry \"\": durban", app.Text);
            app.Type("Search", "");
            app.Date("From", new DateTime(2027, 1, 1));
            // An end date before the start date brings an alert, which "ok" closes with the filter
            // page still open.
            app.Date("To", new DateTime(2026, 12, 31));
            app.Tap("button: Done");
            Assert.Contains("End date cannot be less than start date", app.Text);
            app.Do("ok");
            app.Date("To", new DateTime(2027, 6, 30));
            app.Tap("button: Done");
            Assert.Contains("Cape Town Throwdown", app.Text);
            Assert.Contains("Durban Team Battle", app.Text);
            // January to June 2027 takes in Cape Town and Durban but leaves out the Joburg event.
            Assert.DoesNotContain("Joburg Winter Open", app.Text);

            // Close leaves the list as it was; the typed term is kept all the same.
            app.Tap("toolbar: Filter");
            app.Type("Search", "joburg");
            app.Tap("button: Close");
            Assert.Contains("Cape Town Throwdown", app.Text);
            // Typing stores the term in Settings at once, even though Close does not apply it.
            Assert.Equal("joburg", Settings.SearchTerm);

            app.Tap("toolbar: Filter");
            Assert.Contains("entry \"\": joburg", app.Text);
            app.Tap("button: Reset");
            // Reset shows a 50 KM radius, from today and to tomorrow.
            Assert.Contains("50 KM", app.Text);
            Assert.Contains($"[{app.After("From")}] date: {today:yyyy-MM-dd}", app.Text);
            Assert.Contains($"[{app.After("To")}] date: {today.AddDays(1):yyyy-MM-dd}", app.Text);
            app.Tap("button: Close");

            app.Restart();
            // A restart clears the stored filter: no term, a radius of 0, and both dates on today,
            // unlike the values Reset shows.
            Assert.Equal(string.Empty, Settings.SearchTerm);
            Assert.Equal(0, Settings.Radius);
            Assert.Equal(today, Settings.StartDateTime.Date);
            Assert.Equal(today, Settings.EndDateTime.Date);
        }

        [Fact]
        public void EventDetails_ShowsEventAndOpensMapHeatsAccountAndOneRegisterPage()
        {
            using var app = new AppSession();
            var athlete = AddAccount(app, "0831112222", "Jane");
            var reg = Register(app, athlete, 1);
            // Giving Jane a score on WOD 101 puts her first on the leaderboard.
            app.Server.Store.Data.Entries.Single(e => e.EventRegistrationId == reg.EventRegistrationId && e.WODId == 101).ScoreReps = "42";
            AddAccount(app, "0821234567", "Sam");
            app.SignIn("0821234567");

            app.Tap("Cape Town Throwdown");
            Assert.Contains("== Cape Town Throwdown ==", app.Text);
            Assert.Contains("image: stream", app.Text);
            Assert.Contains("pin: Cape Town Throwdown - Green Point Stadium, Cape Town (-33.9036, 18.4113)", app.Text);
            Assert.Contains("row 0: Burpee Ladder", app.Text);
            Assert.Contains("row 0: 1 | JD | Jane Doe | 4 pts", app.Text);

            app.Tap("pin: Cape Town Throwdown");
            // A pin tap opens a geo link at 0,0 with the form-encoded venue as its query.
            Assert.Contains("[open] geo:0,0?q=Green+Point+Stadium%2C+Cape+Town", app.Text);

            // Tapping the venue opens the map page as a modal whose first action is Close.
            app.Tap("tap: Green Point Stadium");
            Assert.Contains("[1] toolbar: Close", app.Text);
            Assert.Contains("pin: Cape Town Throwdown - Green Point Stadium, Cape Town (-33.9036, 18.4113)", app.Text);
            // Hidden behind the other tab, the map keeps its pin.
            app.Do("tab 2");
            app.Do("tab 1");
            Assert.Contains("pin: Cape Town Throwdown - Green Point Stadium, Cape Town (-33.9036, 18.4113)", app.Text);
            app.Tap("toolbar: Close");

            app.Tap("Burpee Ladder");
            Assert.Contains("== WOD Heats ==", app.Text);
            Assert.Contains("Heat 1", app.Text);
            app.Do("b");

            app.Tap("Jane Doe");
            Assert.Contains("== User ==", app.Text);
            Assert.Contains("Cape Town Throwdown | Place: 1", app.Text);
            app.Tap("toolbar: Close");

            // Back on the list and in again: the events page must open the registration once.
            app.Do("b");
            app.Tap("Cape Town Throwdown");
            app.Tap("button: Register");
            Assert.Contains("(modal 1)", app.Text);
            app.Do("b");
            Assert.Contains("== Cape Town Throwdown ==", app.Text);
            Assert.Contains("button: Register", app.Text);

            // Off the stack, the details page no longer reloads on RefreshEvents (a sign-in sends it).
            Page page = app.Screen.App.MainPage;
            // Walks down through each container's CurrentPage until it reaches the details page,
            // to keep its view model.
            while (page is not SingleEventDetailsPage)
                page = ((IPageContainer<Page>)page).CurrentPage;
            var closed = (SingleEventDetailsViewModel)page.BindingContext;
            app.Do("b");
            app.Server.Store.Event(1).Name = "Cape Town Renamed";
            // Signing out and in again sends RefreshEvents. The list shows the new name, but the
            // closed page's view model keeps the old one.
            app.SignOut();
            app.SignIn("0821234567");
            Assert.Contains("Cape Town Renamed", app.Text);
            Assert.Equal("Cape Town Throwdown", closed.Event.Name);
        }

        [Fact]
        public void EventWithoutCoordinates_PinsZeroAndMapPageAsksTheGeocoder()
        {
            using var app = new AppSession();

            app.Tap("Joburg Winter Open");
            Assert.Contains("image: resource RALVONO.Mobile.Resources.DefaultImages.EventCoverImage.png", app.Text);
            Assert.Contains("pin: Joburg Winter Open - Wanderers Club, Johannesburg (0, 0)", app.Text);

            // The map page finds no location for the venue: no pin at 0, 0.
            var map = app.Tap("tap: Wanderers Club");
            Assert.Contains("[geocoder] no map service to look up Wanderers Club, Johannesburg", app.Log.ToString());
            Assert.Contains("[toast] Location not found.", map);
            Assert.DoesNotContain("pin:", app.Text);
            Assert.Contains("toolbar: Close", app.Text);
        }
    }
}

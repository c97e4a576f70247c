/*
 * Covers the registration form for individual and team entries against the test server's store.
 * AddAccount, OpenRegister and Reference are shared helpers that InviteTests imports statically.
 * AddAccount seeds an account straight into the store, and OpenRegister signs it in and opens an
 * event's Register page. The individual path goes from validation toasts to a checkout, a declined
 * payment, a paid one and sharing. The team path works through each client-side refusal in turn,
 * then a successful post and a server-side refusal.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Plugin.Connectivity;
using RALVONO.Servers;
using Xunit;

namespace RALVONO.Tests
{
    public class RegistrationTests
    {
        internal static Account AddAccount(AppSession app, string phone, string firstName)
        {
            // Every seeded account gets LastName "Doe" and the same password hash, so other tests
            // can expect display names such as "Cap Doe". Each one also gets an AccountId of "acc"
            // plus the phone.
            var account = new Account { AccountId = "acc" + phone, Username = phone, PhoneNumber = phone, FirstName = firstName, LastName = "Doe", PasswordHash = Store.Hash("Secret1") };
            app.Server.Store.Data.Accounts.Add(account);
            return account;
        }

        /// <summary>Signs in, opens the event's details and its Register page.</summary>
        internal static void OpenRegister(AppSession app, string phone, string eventName)
        {
            app.SignIn(phone);
            app.Tap(eventName);
            app.Tap("button: Register");
        }

        /// <summary>
        /// Pulls the payment reference, starting with "RV", out of the checkout URL on screen; it
        /// returns an empty string when no reference is shown.
        /// </summary>
        internal static string Reference(AppSession app) => Regex.Match(app.Text, @"reference=(RV\w+)").Groups[1].Value;

        [Fact]
        public void Individual_RegistersDeclinesThenPaysAndShares()
        {
            using var app = new AppSession();
            AddAccount(app, "0821110001", "Ann");
            OpenRegister(app, "0821110001", "Cape Town Throwdown");

            app.Tap("button: Terms & Conditions");
            Assert.Contains("== Terms & Conditions ==", app.Text);
            Assert.Contains("Entries are final. Athletes compete at their own risk.", app.Text);
            app.Tap("toolbar: Close");

            app.Type("Facility*", "Box A");
            // Validation order is pinned here: required fields are checked before the terms
            // switch, and nothing is posted until both pass.
            Assert.Contains("[toast] Please enter required fields.", app.Tap("button: Register"));
            app.Pick("Category*", 1);
            Assert.Contains("[toast] Please accept Terms & Conditions", app.Tap("button: Register"));
            Assert.Empty(app.Server.Store.Data.Registrations);
            app.Do("s " + app.Screen.Number("switch:"));
            app.Tap("button: Register");
            Assert.Contains("/Payment/Checkout?reference=", app.Text);
            var registration = Assert.Single(app.Server.Store.Data.Registrations);
            // Picking category index 1 on this event must store CategoryId 12.
            Assert.Equal(12, registration.CategoryId);
            Assert.Contains($"individual_registration_started [EventId, 1], [EventName, Cape Town Throwdown], [EventRegistrationId, {registration.EventRegistrationId}]", app.Log.ToString());
            Assert.Equal(350m, app.Server.Store.Data.Payments.Single().RequiredAmount);

            // The page's link was drawn unpaid: the decline alert, and checkout reloads (now paid).
            app.Server.Store.MarkPaymentAccepted(Reference(app));
            app.Tap("link: Pay");
            Assert.Contains("!! alert: Payment Failed Please Try Again", app.Text);
            Assert.Contains("purchase_declined [EventId, 1], [EventName, Cape Town Throwdown]", app.Log.ToString());
            app.Do("ok");
            Assert.Contains("/Payment/LmsPaymentAccept", app.Text);

            app.Tap("link: Pay");
            Assert.Contains("Registration Successful", app.Text);
            Assert.Contains("purchase [EventId, 1], [EventName, Cape Town Throwdown]", app.Log.ToString());
            app.Tap("button: Share");
            Assert.Contains("share [EventId, 1], [EventName, Cape Town Throwdown]", app.Log.ToString());
            Assert.Contains("[share] Cape Town Throwdown", app.Log.ToString());
            app.Tap("button: Close");
            Assert.DoesNotContain("Registration Successful", app.Text);

            // The accepted payment refreshed the registered events tab.
            app.Do("tab 2");
            Assert.Contains("13 | Mar | Cape Town Throwdown | Individual - Scaled", app.Text);
        }

        [Fact]
        public void Register_RefusalsToastAndPostNothing_TeamPaysTeamRate()
        {
            using var app = new AppSession();
            AddAccount(app, "0821110002", "Ben");
            OpenRegister(app, "0821110002", "Durban Team Battle");
            var registrations = app.Server.Store.Data.Registrations;

            // Connectivity is a shared static, so the finally block turns it back on even if the
            // assertion fails. The no-connection toast also has to come before any field
            // validation.
            CrossConnectivity.Current.IsConnected = false;
            try
            {
                Assert.Contains("[toast] No internet connection", app.Tap("button: Register Team"));
            }
            finally
            {
                CrossConnectivity.Current.IsConnected = true;
            }

            Assert.Contains("[toast] Please enter required fields.", app.Tap("button: Register Team"));
            app.Pick("Category*", 0);
            app.Type("Team Name*", "Iron");
            Assert.Contains("[toast] Please enter required fields.", app.Tap("button: Register Team"));
            app.Type("Facility*", "Box A");
            Assert.Contains("[toast] Please accept terms & Conditions", app.Tap("button: Register Team"));
            app.Do("s " + app.Screen.Number("switch:"));
            // The "y" command types into the field at the given position. After() locates the
            // first member-number field, and +2 addresses the next member field.
            app.Do($"y {app.After("Team Member Cell Numbers")} 0821110002");
            Assert.Contains("[toast] You cannot add yourself as a team member.", app.Tap("button: Register Team"));
            app.Do($"y {app.After("Team Member Cell Numbers")} 0821110003");
            app.Do($"y {app.After("Team Member Cell Numbers") + 2} 0821110003");
            Assert.Contains("[toast] Please enter unique phone numbers.", app.Tap("button: Register Team"));
            // None of the refusals above may reach the server.
            Assert.Empty(registrations);

            // Clearing the duplicate second number leaves one member, which becomes the single
            // invitation checked below.
            app.Do($"y {app.After("Team Member Cell Numbers") + 2}");
            app.Tap("button: Register Team");
            var team = Assert.Single(registrations);
            Assert.True(team.Team);
            Assert.Equal("Iron", team.TeamName);
            Assert.Equal("0821110003", Assert.Single(app.Server.Store.Data.Invitations).PhoneNumber);
            Assert.Contains("team_registration_started [EventId, 2], [EventName, Durban Team Battle]", app.Log.ToString());
            // The team rate here is 1200, against 350 for the individual entry above.
            Assert.Equal(1200m, app.Server.Store.Data.Payments.Single().RequiredAmount);

            // Back on the form, a second post is refused by the server with its own message.
            app.Do("b");
            // After going back, the form can be posted again. This time the refusal comes from the
            // server and is shown as a toast, and no second registration is stored.
            Assert.Contains("[toast] You are already registered for this event.", app.Tap("button: Register Team"));
            Assert.Single(registrations);
        }
    }
}

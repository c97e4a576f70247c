/*
 * Drives the app through a scripted session to cover registered events and team invites. In one
 * path a captain registers a team through the form, edits and reloads it, invites a second number,
 * checks the QR image, and the invitee sees the invite. In the other paths a team registration and
 * invite are seeded straight into the server store, so each test begins at the invitee's side.
 * Home and Team are shared helpers. Home returns the session to the events tab between steps. Team
 * builds a captain's registration without going through the UI.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static RALVONO.Tests.RegistrationTests;

namespace RALVONO.Tests
{
    public class InviteTests
    {
        /// <summary>Backs out of every page to the events tab.</summary>
        internal static void Home(AppSession app)
        {
            // Presses back while the page still offers "(b: back)", but at most eight times, so a
            // page that keeps the marker cannot loop forever; switching to tab 1 afterwards leaves
            // the session on the events list whatever stack it started from.
            for (var i = 0; i < 8 && app.Text.Contains("(b: back)"); i++)
                app.Do("b");
            app.Do("tab 1");
        }

        [Fact]
        public void RegisteredEvents_DetailsEditInviteAndQRCode()
        {
            using var app = new AppSession();
            AddAccount(app, "0821110011", "Cap");
            AddAccount(app, "0821110012", "Mia");
            OpenRegister(app, "0821110011", "Durban Team Battle");
            app.Pick("Category*", 0);
            app.Type("Team Name*", "Iron");
            app.Type("Facility*", "Box A");
            // Registration is refused with a terms toast until this switch is toggled, so the
            // switch's number is read off the current screen and used in the "s" command.
            app.Do("s " + app.Screen.Number("switch:"));
            app.Tap("button: Register Team");

            Home(app);
            app.Do("tab 2");
            // The registered tab is not refreshed by the registration alone; the event only
            // appears after the explicit "r 1" reload below.
            Assert.DoesNotContain("Durban Team Battle", app.Text);
            app.Do("r 1");
            app.Tap("Durban Team Battle | Team Iron - Mixed Teams");
            Assert.Contains("Team Iron - Mixed Teams", app.Text);
            Assert.Contains("row 0: Team Row | Tap to enter or view score.", app.Text);
            Assert.Contains("row 0: Cap Doe", app.Text);

            app.Tap("button: Edit Registration");
            // Clearing the required Facility field must make the save fail with the
            // required-fields toast before the valid values are entered.
            app.Type("Facility", "");
            Assert.Contains("[toast] Please enter required fields.", app.Tap("button: Edit Registration"));
            app.Type("Facility", "Box B");
            // Picker index 3 is the size that reads back as "L" once the edit page is reopened
            // below.
            app.Pick("TShirt Size", 3);
            app.Tap("button: Edit Registration");
            Assert.DoesNotContain("(modal", app.Text);
            // Read back from the server: reload the tab and open the edit page again.
            app.Do("b");
            app.Do("r 1");
            app.Tap("Durban Team Battle");
            app.Tap("button: Edit Registration");
            // These assertions pass only if the saved values came back from the server, since the
            // tab was reloaded and the edit page rebuilt.
            Assert.Contains("entry \"\": Box B", app.Text);
            Assert.Contains("picker \"\": L", app.Text);
            app.Tap("toolbar: Close");

            app.Tap("button: Invite A Member");
            Assert.Contains("[toast] Please enter required fields.", app.Tap("button: Send Invite"));
            // A refused send must not create an invitation record on the server.
            Assert.Empty(app.Server.Store.Data.Invitations);
            app.Type("Cell Number*", "0821110012");
            Assert.Contains("!! alert: Invite Sent.", app.Tap("button: Send Invite"));
            app.Do("ok");
            Assert.DoesNotContain("(modal", app.Text);

            app.Tap("button: QR Code");
            // Group 1 captures the URL that follows "image: " and contains GetQRCode; if nothing
            // matches, the value is empty and the EndsWith check fails.
            var url = Regex.Match(app.Text, @"image: (http\S+GetQRCode\S+)").Groups[1].Value;
            var registration = app.Server.Store.Data.Registrations.Single();
            Assert.EndsWith("eventRegistrationId=" + registration.EventRegistrationId, url);
            using var http = new HttpClient();
            // The image is fetched over HTTP from the test server, and the call blocks on Result
            // because the test method is synchronous.
            var png = http.GetByteArrayAsync(url).Result;
            // The first four bytes of a PNG file are 0x89 followed by "PNG", so this proves the
            // endpoint returned PNG data rather than an error page.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
            app.Tap("toolbar: Close");

            // The invite reached the second account; signed out, the tab asks to log in.
            Home(app);
            // Signing out must hide the registration from tab 2; the invite is then checked from
            // the invitee's own sign-in.
            app.SignOut();
            app.Do("tab 2");
            Assert.Contains("Please make sure you are logged in.", app.Text);
            Assert.DoesNotContain("Durban Team Battle", app.Text);
            app.Do("tab 1");
            app.SignIn("0821110012");
            app.Tap("toolbar: Invites (invite.png)");
            Assert.Contains("row 0: Team: Iron | Event: Durban Team Battle", app.Text);
        }

        /// <summary>
        /// Seeds a team registration named Iron at Facility Box A, in store event 2 (the Durban
        /// Team Battle in these tests) under its first category, for a new captain account,
        /// bypassing the register form.
        /// </summary>
        private static Servers.Registration Team(AppSession app, string captainPhone)
        {
            var ev = app.Server.Store.Event(2);
            return app.Server.Store.CreateRegistration(AddAccount(app, captainPhone, "Cap"), ev, ev.EventCategories[0], true, "Iron", "Box A", 2);
        }

        [Fact]
        public void Invite_FromEventDetails_NoLeavesIt_AcceptJoinsTheTeam()
        {
            using var app = new AppSession();
            var team = Team(app, "0821110021");
            // The invite is keyed by phone number, so it can be added before the invitee's account
            // exists.
            app.Server.Store.AddInvite(team.EventRegistrationId, "0821110022");
            AddAccount(app, "0821110022", "Mia");
            app.SignIn("0821110022");

            app.Tap("Durban Team Battle");
            app.Tap("button: Invitations");
            Assert.Contains("== Your Open Invites ==", app.Text);
            app.Tap("Team: Iron | Event: Durban Team Battle");
            Assert.Contains("!! confirm: Event Invitation - Would you like to accept the invite?", app.Text);
            // Declining must leave the invite listed and must not open the register page.
            app.Do("no");
            Assert.Contains("row 0: Team: Iron", app.Text);
            Assert.DoesNotContain("Register for", app.Text);

            app.Tap("Team: Iron");
            app.Do("yes");
            Assert.Contains("== Register for Durban Team Battle ==", app.Text);
            Assert.Contains("Team: Iron", app.Text);
            // The join attempt fails on the empty Facility, so the team still has only the
            // captain.
            Assert.Contains("[toast] Please enter required fields.", app.Tap("button: Register For The Team"));
            Assert.Single(app.Server.Store.Members(team.EventRegistrationId));
            app.Type("Facility", "Box C");
            Assert.Contains("!! alert: You have been registered to team: Iron", app.Tap("button: Register For The Team"));
            app.Do("ok");

            Home(app);
            app.Do("tab 2");
            app.Tap("Durban Team Battle | Team Iron - Mixed Teams");
            Assert.Contains("Cap Doe", app.Text);
            Assert.Contains("Mia Doe", app.Text);
        }

        [Fact]
        public void Invites_EmptyText_RefreshAndTheServersRefusal()
        {
            using var app = new AppSession();
            AddAccount(app, "0821110032", "Mia");
            app.SignIn("0821110032");
            app.Tap("toolbar: Invites (invite.png)");
            Assert.Contains("There are no invites at the moment", app.Text);

            // The team fills up (limit 2 + 2) before the invite is answered.
            var team = Team(app, "0821110031");
            // i runs 3, 4 and 5, adding members 0821110033 to 0821110035. Counting the captain,
            // the team then has four members, which reaches the stated limit, so the invite
            // answered later is refused.
            for (var i = 3; i <= 5; i++)
                app.Server.Store.AddIndividual(team, AddAccount(app, "082111003" + i, "M" + i), "Box", 1);
            app.Server.Store.AddInvite(team.EventRegistrationId, "0821110032");
            app.Do("r 1");
            Assert.DoesNotContain("There are no invites at the moment", app.Text);
            app.Tap("Team: Iron");
            app.Do("yes");
            app.Type("Facility", "Box C");
            Assert.Contains("[toast] The team is full.", app.Tap("button: Register For The Team"));
            // The refused join leaves the member count at four.
            Assert.Equal(4, app.Server.Store.Members(team.EventRegistrationId).Count);
        }
    }
}

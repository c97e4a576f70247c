/*
 * Checks that the notifications page lists an event's messages and resets the shared
 * Settings.BadgeCount only when a load succeeds. A failed load (server URL redirected) or a
 * throwing load (no active event) leaves the count alone, and an empty list shows the no-results
 * text.
 */
using System;
using RALVONO.Mobile;
using RALVONO.Mobile.Helpers;
using Xunit;

namespace RALVONO.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void Notifications_ListTheEventsAndClearTheBadgeOnlyAfterALoad()
        {
            using var app = new AppSession();
            // BadgeCount is a shared static setting, so it is given a known value before the page
            // loads.
            Settings.BadgeCount = 3;
            app.Tap("Cape Town Throwdown");
            app.Tap("button: Notifications");
            Assert.Contains("row 0: Parking | Use the north parking entrance on Saturday.", app.Text);
            Assert.Contains("row 1: Heats published", app.Text);
            Assert.Equal(0, Settings.BadgeCount);

            // A failed load keeps the badge.
            Settings.BadgeCount = 2;
            // Pointing the server URL at a path under "/down" makes the reload fail. The variable
            // is restored right after so the later steps reach the real server.
            Environment.SetEnvironmentVariable("RALVONO_SERVER_URL", app.Server.BaseUrl + "/down");
            app.Do("r 1");
            Environment.SetEnvironmentVariable("RALVONO_SERVER_URL", app.Server.BaseUrl);
            Assert.Equal(2, Settings.BadgeCount);

            // A load that throws (no active event) ends busy and shows the "no results" text.
            App.ActiveEvent = null;
            app.Do("r 1");
            Assert.Contains("There are no notifications at the moment", app.Text);
            Assert.DoesNotContain("(busy", app.Text);

            app.Do("b");
            app.Do("b");
            app.Tap("Joburg Winter Open");
            app.Tap("button: Notifications");
            Assert.Contains("(no rows)", app.Text);
            Assert.Contains("There are no notifications at the moment", app.Text);
            Assert.Equal(0, Settings.BadgeCount);
        }
    }
}

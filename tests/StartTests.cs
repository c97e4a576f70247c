/*
 * Checks the first screen after launch: both event tabs, a seeded event listing, the search filter
 * reset to an empty term, zero radius and matching start and end dates, and the registered tab
 * asking a signed-out user to log in.
 */
using System;
using RALVONO.Mobile.Helpers;
using Xunit;

namespace RALVONO.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_ShowsEventTabsAndResetsTheFilter()
        {
            using var app = new AppSession();

            Assert.Contains("1 RALVONO Events* | 2 Registered Events", app.Text);
            Assert.Contains("13 | Mar | Cape Town Throwdown", app.Text);
            Assert.Equal(string.Empty, Settings.SearchTerm);
            Assert.Equal(0, Settings.Radius);
            Assert.Equal(Settings.StartDateTime.Date, Settings.EndDateTime.Date);

            app.Do("tab 2");
            Assert.Contains("Please make sure you are logged in.", app.Text);
        }
    }
}

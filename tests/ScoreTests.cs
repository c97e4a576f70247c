/*
 * Tests workout scoring and heat ordering. An end-to-end test signs up a judge and an athlete and
 * registers the athlete through the form. The judge then scans the athlete's QR payload and saves
 * scores with validation checks on each workout type. The test then reads the scores back through
 * the heat schedule and the athlete's results. A unit test drives
 * EventWodHeatRegistrationsViewModel directly to check sorting by name and by score for reps and
 * time workouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.DbModels;
using RALVONO.Mobile.ViewModels.ControlsViewModels;
using Xunit;

namespace RALVONO.Tests
{
    public class ScoreTests
    {
        /// <summary>
        /// Registers the signed-in account for Cape Town Throwdown (RX) through the event's form and
        /// restarts the app, so the event pages' stacks start clean.
        /// </summary>
        internal static void RegisterForCapeTown(AppSession app)
        {
            // The "s" command targets the control just after the date field, which must be the
            // terms switch for the register step to reach the checkout.
            app.Tap("Cape Town Throwdown");
            app.Tap("button: Register");
            app.Pick("Category*", 0);
            app.Type("Facility*", "CF Box");
            app.Do("s " + app.After("date:"));
            app.Tap("button: Register");
            Assert.Contains("api/Payment/Checkout", app.Text);
            // Restarting after checkout means later navigation starts from fresh page stacks.
            app.Restart();
        }

        [Fact]
        public void JudgeScansAthlete_ScoresAreCheckedSavedAndReadBack()
        {
            using var app = new AppSession();
            app.SignUp("821110001", "Judy", "Judge");
            app.SignOut();
            app.SignUp("821110002", "Adam", "Athlete");
            var adam = Settings.UserId;
            RegisterForCapeTown(app);
            var entries = app.Server.Store.Data.Entries;

            // The athlete may not judge his own app-judged workout.
            app.Do("tab 2");
            app.Tap("Cape Town Throwdown");
            app.Tap("Burpee Ladder");
            app.Type("Reps*", "40");
            Assert.Contains("[toast] Scoring can only be done by another member.", app.Tap("button: Save Score"));
            app.Restart();
            app.SignOut();
            app.SignIn("821110001");

            app.Do("tab 2");
            app.Tap("toolbar: Invites (qr_code.png)");
            // This JSON stands in for a scanned QR code, naming event 1 and the athlete's account,
            // and it opens that athlete's WOD list.
            app.Do("{\"EventId\":1,\"AccountId\":\"" + adam + "\"}");
            Assert.Contains("== WODs ==", app.Text);
            app.Tap("Burpee Ladder");
            Assert.Contains("[toast] Please enter a valid Reps value.", app.Tap("button: Save Score"));
            app.Type("Reps*", "4x");
            Assert.Contains("[toast] Please enter a valid Reps value.", app.Tap("button: Save Score"));
            // Neither rejected input ("" or "4x") may store a reps score.
            Assert.DoesNotContain(entries, e => e.ScoreReps != null);
            app.Type("Reps*", "42");
            Assert.Contains("[toast] Thank you, score successfully saved.", app.Tap("button: Save Score"));
            // The saved entry records the judge's full name as the judge, not the athlete's.
            Assert.Equal("Judy Judge", entries.Single(e => e.ScoreReps == "42").JugdeUser);

            app.Do("b");
            app.Tap("Grace");
            Assert.Contains("[toast] Scoring only available to admin.", app.Tap("button: Save Score"));
            app.Do("b");
            app.Tap("Murph");
            Assert.Contains("Workout score entry not available.", app.Text);
            Assert.DoesNotContain("Save Score", app.Text);
            app.Do("b");
            app.Tap("Fran");
            Assert.Contains("[toast] Please enter a valid time.", app.Tap("button: Save Score"));
            Assert.DoesNotContain(entries, e => e.ScoreTimeSeconds != 0);
            // Time picker index 4 is saved and later reads back as 04:00 in the athlete's results.
            app.Pick("Time(Min:Sec)*", 4);
            Assert.Contains("[toast] Thank you, score successfully saved.", app.Tap("button: Save Score"));
            // Close leaves the score page for the athlete's WOD list.
            Assert.Contains("== WODs ==", app.Tap("toolbar: Close"));
            app.Tap("toolbar: Close");

            // The schedule: heats by time, then number; the entry reads back; tap opens the account.
            app.Do("tab 1");
            app.Tap("Cape Town Throwdown");
            app.Tap("Burpee Ladder");
            // The regex requires Early Heat, then Heat 1, then Heat 2 on consecutive lines,
            // checking that heats are ordered by time before number.
            Assert.Matches("Early Heat[^\n]*\n[^\n]*Heat 1 [^\n]*\n[^\n]*Heat 2 ", app.Text);
            Assert.Contains("See Workout and Save Score", app.Text);
            app.Tap("Early Heat");
            Assert.Contains("row 0: Adam Athlete | 42 Reps", app.Text);
            app.Tap("Adam Athlete");
            Assert.Contains("== User ==", app.Text);
            Assert.Contains("Adam Athlete", app.Text);
            app.Tap("toolbar: Close");
            app.Do("b");
            app.Do("b");

            // The heats' own score page, with no registration of the judge's: the save fails with
            // its toast, and Close goes back to the heats.
            app.Tap("Fran");
            app.Tap("button: See Workout and Save Score");
            app.Pick("Time(Min:Sec)*", 4);
            // This save goes through the heats' own score page while the signed-in judge has no
            // registration of their own. It must fail with a toast and no "[error]" output.
            var failed = app.Tap("button: Save Score");
            Assert.Contains("[toast] Could not save score. Please try again.", failed);
            Assert.DoesNotContain("[error]", failed);
            app.Tap("toolbar: Close");
            Assert.DoesNotContain("button: Save Score", app.Text);
            Assert.Contains("See Workout and Save Score", app.Text);
            app.Do("b");
            app.Tap("Murph");
            Assert.DoesNotContain("See Workout and Save Score", app.Text);
            Assert.Contains("Workout score entry not available.", app.Text);

            // The athlete's results, by workout name.
            app.Restart();
            app.SignOut();
            app.SignIn("821110002");
            app.Do("tab 2");
            app.Tap("Cape Town Throwdown");
            app.Tap("button: Results");
            // Results are listed by workout name, and unscored workouts appear with no score.
            Assert.Matches("row 0: Burpee Ladder \\| 42 Reps\n.*row 1: Fran \\| 04:00\n.*row 2: Grace\n.*row 3: Murph", app.Text);
        }

        /// <summary>
        /// Builds a heat entry. A null reps value or zero seconds stands for no score.
        /// </summary>
        private static WODHeatEventRigistration Entry(string name, string reps = null, int seconds = 0) =>
            new WODHeatEventRigistration { EventRegistrationDisplayName = name, ScoreReps = reps, ScoreTimeSeconds = seconds };

        private static string Order(EventWodHeatRegistrationsViewModel vm, int picker)
        {
            // Setting OrderByPicker must reorder WodHeatRegistrations, and the names are joined in
            // their new order.
            vm.OrderByPicker = picker;
            return string.Join(",", vm.WodHeatRegistrations.Select(r => r.EventRegistrationDisplayName));
        }

        [Fact]
        public void HeatEntries_SortByNameOrByScore()
        {
            var reps = new WOD { ScoreType = ScoreTypeEnum.Reps };
            var heat = new WODHeat { Name = "Heat 1", WODHeatEventRigistrations = new List<WODHeatEventRigistration>
                { Entry("Cara", "9"), Entry("Bea", "30"), Entry("Abe", "9"), Entry("Dan", "x") } };
            var vm = new EventWodHeatRegistrationsViewModel(null, reps, heat);
            Assert.Equal("Abe,Bea,Cara,Dan", Order(vm, 0));
            // By score, reps sort highest first: Bea (30) leads, the two 9s tie and fall back to
            // name (Abe before Cara), and the unparsable "x" (Dan) goes last.
            Assert.Equal("Bea,Abe,Cara,Dan", Order(vm, 1));

            var time = new WOD { ScoreType = ScoreTypeEnum.Time };
            heat.WODHeatEventRigistrations = new List<WODHeatEventRigistration>
                { Entry("Abe"), Entry("Cara", seconds: 300), Entry("Bea", seconds: 180), Entry("Dan", seconds: 300) };
            vm = new EventWodHeatRegistrationsViewModel(null, time, heat);
            // By score, times sort lowest first: Bea at 180 seconds, then Cara and Dan tied at 300
            // and ordered by name, then Abe with zero seconds last as unscored. Sorting by name
            // afterwards checks that the order can be switched back.
            Assert.Equal("Bea,Cara,Dan,Abe", Order(vm, 1));
            Assert.Equal("Abe,Bea,Cara,Dan", Order(vm, 0));
        }
    }
}

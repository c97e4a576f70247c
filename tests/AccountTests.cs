/*
 * Drives the app through the phone screen to sign up, sign out, sign in, reset a password, edit a
 * profile with a picture and view that profile as another visitor. Each flow checks the screen
 * text, the toasts and the console log that AppSession captures. Some checks read or change the
 * server's store directly, for example to read a reset code. One test swaps the global
 * UserDialogs.Instance for a recorder and calls the registration view model without any screen,
 * which relies on AppSession's assembly setting that runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.ViewModels;
using RALVONO.Mobile;
using RALVONO.Mobile.ViewModels.LoginOrRegister;
using RALVONO.Mobile.Views.LoginOrRegister;
using Xunit;

namespace RALVONO.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignUpSignOutSignInAndResetPassword()
        {
            using var app = new AppSession();
            app.Tap("toolbar: Profile");
            app.Tap("button: Sign Up");
            // With every field empty, Complete stops at the required-fields check, before the
            // email is ever tested.
            Assert.Contains("[toast] Please fill in all required fields", app.Tap("button: Complete"));
            app.Type("First Name*", "Jane");
            app.Type("Last Name*", "Doe");
            // The cell number field is the first field drawn after the line that shows the "+27"
            // prefix.
            app.Type("+27", "821110003");
            app.Type("Email Address*", "jane@box");
            app.Date("Date Of Birth*", new DateTime(1990, 5, 17));
            app.Type("Password*", "Secret1");
            app.Type("Confirm Password*", "Secret1");
            // Every required field is now filled, so the email check is what refuses "jane@box",
            // which has no dot after the @.
            Assert.Contains("[toast] Email is invalid", app.Tap("button: Complete"));
            app.Type("Email Address*", "jane@box.co.za");
            app.Tap("button: Complete");
            app.Do("ok");
            Assert.Contains("== Profile ==", app.Text);
            Assert.Contains("jane@box.co.za", app.Text);
            app.Tap("toolbar: Close");

            app.SignOut();
            // The second tab needs a signed-in user, so after sign-out it shows the login
            // reminder.
            app.Do("tab 2");
            Assert.Contains("Please make sure you are logged in.", app.Text);
            app.Do("tab 1");
            app.SignIn("821110003");

            app.SignOut();
            app.Tap("toolbar: Profile");
            app.Type("Cell Number*", "821110003");
            app.Type("Password*", "Wrong99");
            Assert.Contains("[toast] Incorrect cell number or password.", app.Tap("button: Sign In"));
            app.Tap("button: Forgot Password");
            // The code is read from the server's store, so the test can type the same code the SMS
            // line carried.
            var code = app.Server.Store.LastResetCode("821110003");
            Assert.Contains($"[sms] 821110003: your reset code is {code}", app.Log.ToString());
            app.Type("OTP", code);
            app.Type("New Password", "weakpass");
            // "weakpass" has no upper-case letter or digit, so the password rules refuse it;
            // "Better22" passes them.
            Assert.Contains("[toast] Invalid Password", app.Tap("button: Reset Password"));
            app.Type("New Password", "Better22");
            Assert.Contains("Password Reset.", app.Tap("button: Reset Password"));
            app.Do("ok");
            app.Tap("toolbar: Close");
            // Signing in with the new password proves that the reset was stored.
            app.SignIn("821110003", "Better22");
        }

        [Fact]
        public void ProfileEditsAndPicture_AreKeptAndShowOnTheAthletesAccount()
        {
            using var app = new AppSession();
            app.SignUp("821110004", "Adam", "Athlete");
            app.Tap("toolbar: Profile");
            // The camera: an empty answer cancels, a path where no file is uploads nothing.
            app.Tap("tap: AA");
            app.Do("");
            app.Tap("tap: AA");
            Assert.Contains("[toast] The picture could not be taken.", app.Do(Path.Combine(app.Folder, "none.png")));
            // The failed path stored no picture, so the upload that follows is the first one, and
            // the test expects it to get pictureId 1.
            Assert.Empty(app.Server.Store.Data.Pictures);
            app.Tap("tap: AA");
            var picture = app.Server.BaseUrl + "/ralvono.api/api/User/GetProfilePicture?pictureId=1";
            Assert.Contains("tap: image: " + picture, app.Do(Path.Combine(AppSession.Root, "src", "Resources", "DefaultImages", "EventCoverImage.png")));
            app.Type("Box", "CF Sea Point");
            app.Type("Bio", "Loves burpees");
            // After looks for the first line that contains the text, so the bio's new text marks
            // the spot, and the next field is the Link entry (checked further down).
            app.Type("Loves burpees", "https://fb.example/adam");
            Assert.Contains("[toast] Profile saved.", app.Tap("button: Save Profile"));
            app.Tap("toolbar: Close");
            // The taps further down reach Adam Athlete through this event's heat, so the account
            // has to be registered for it first.
            ScoreTests.RegisterForCapeTown(app);

            app.Tap("toolbar: Profile");
            Assert.Contains("entry \"\": CF Sea Point", app.Text);
            Assert.Contains("editor \"\": Loves burpees", app.Text);
            Assert.Contains("entry \"Link\": https://fb.example/adam", app.Text);
            // Signing out means the account page further down is seen by a visitor who is not the
            // owner.
            app.Tap("button: Sign Out");

            app.Tap("Cape Town Throwdown");
            app.Tap("Burpee Ladder");
            app.Tap("Early Heat");
            app.Tap("Adam Athlete");
            Assert.Contains("image: " + picture, app.Text);
            // The regex allows indentation before each line, so only the order of the labels and
            // values counts, not the layout.
            Assert.Matches("Box\n\\s*CF Sea Point\n\\s*Bio\n\\s*Loves burpees", app.Text);
            Assert.Contains("[open] https://fb.example/adam", app.Tap("#"));
            app.Tap("Cape Town Throwdown");
            Assert.Contains("Results", app.Text);
            Assert.Contains("row 0: Burpee Ladder", app.Text);
        }

        /// <summary>
        /// Records each toast message in order. Alerts complete at once, and every confirm answers
        /// false.
        /// </summary>
        private sealed class Toasts : IUserDialogs
        {
            public List<string> Shown { get; } = new List<string>();

            public void Toast(string message, TimeSpan? dismissTimer = null) => Shown.Add(message);

            public Task AlertAsync(string message, string title = null, string okText = null) => Task.CompletedTask;

            public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null) => Task.FromResult(false);
        }

        [Fact]
        public void CompleteRegistration_RefusesEmptyFieldsAndBadEmail()
        {
            var toasts = new Toasts();
            // UserDialogs.Instance is global, so the recorder catches toasts from any code that
            // runs during this test.
            UserDialogs.Instance = toasts;
            var model = new RegisterModel { FirstName = "Jane", LastName = "Doe", PhoneNumber = "821110005", DateOfBirth = new DateTime(1990, 5, 17) };
            var vm = new OauthRegisterViewModel(null, true, null, model);

            // Email is still null here, so the first call fails the required-fields check.
            vm.Register();
            model.Email = "jane@box.co.za";
            model.LastName = "";
            // An empty last name counts as missing, which gives the same toast as a null email.
            vm.Register();
            model.LastName = "Doe";
            model.Email = "jane@box";
            vm.Register();

            Assert.Equal(new[] { "Please fill in all required fields", "Please fill in all required fields", "Email is invalid" }, toasts.Shown);
            // After three refused attempts the view model is not left busy.
            Assert.False(vm.IsBusy);
        }

        [Fact]
        public void CompleteRegistration_SignsInWithAPasswordThatIsNotTheUsername()
        {
            using var app = new AppSession();
            var model = new RegisterModel { Username = "jane.social", FirstName = "Jane", LastName = "Doe", PhoneNumber = "821110006", Email = "jane@box.co.za", DateOfBirth = new DateTime(1990, 5, 17) };
            // The page is wrapped by App.CreatePage, as the app wraps its own pages, and pushed as
            // a modal.
            app.Screen.App.MainPage.Navigation.PushModalAsync(App.CreatePage(new OauthRegisterPage(true, null, model)));
            app.Do("");
            app.Tap("button: Complete");
            app.Do("ok");
            Assert.Contains("== Profile ==", app.Text);

            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "username", "jane.social" }, { "password", "jane.social" }, { "grant_type", "password" } });
            // The token endpoint refuses the username used as the password. So the account the
            // registration created has some other password.
            Assert.Equal(HttpStatusCode.BadRequest, http.PostAsync(app.Server.BaseUrl + "/AuthService/token", form).Result.StatusCode);
        }

        [Fact]
        public void AnalyticsAndFiles_ReachTheStartProgramsServices()
        {
            using var app = new AppSession();
            FileDataService.WriteTofile("note.json", "{\"a\":1}");
            Assert.Equal("{\"a\":1}", File.ReadAllText(Path.Combine(app.Folder, "note.json")));
            // The read goes through Task.Run and waits on Result, so ReadFromFile's awaits run on
            // the thread pool and not on the test thread.
            Assert.Equal("{\"a\":1}", Task.Run(() => FileDataService.ReadFromFile("note.json")).Result);
            AnalyticsService.TrackEvent("score_saved", new Dictionary<object, object> { { "WODId", 101 } });
            // The log line lists each property as a bracketed key and value pair after the event
            // name.
            Assert.Contains("[analytics] score_saved [WODId, 101]", app.Log.ToString());
        }
    }
}

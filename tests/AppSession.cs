using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using PhoneStandIn;
using RALVONO.Host;
using RALVONO.Servers;
using Xunit;

// The app's Xamarin.Forms state is global, so one test runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALVONO.Tests
{
    /// <summary>
    /// The servers' stand-in on a loopback port and the app started on the phone stand-in as the
    /// start program starts it, in a fresh app folder. Console output (the analytics, share and
    /// SMS stand-ins write there) is kept in Log.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly TextWriter _console = Console.Out;

        public AppSession(string seedPath = null)
        {
            Console.SetOut(Log);
            // The phone's main-thread context of an earlier test must not catch the server's awaits.
            SynchronizationContext.SetSynchronizationContext(null);
            Server = ServersStandIn.Start(seedPath ?? Path.Combine(Root, "stubs", "Servers", "seed.json"));
            Environment.SetEnvironmentVariable("RALVONO_SERVER_URL", Server.BaseUrl);
            Folder = Path.Combine(Path.GetTempPath(), "ralvono-tests", Guid.NewGuid().ToString("N"));
            // A new app process starts without a filter applied.
            RALVONO.Mobile.App.IsFilterApplied = false;
            Screen = PhoneProject.Start(Folder);
        }

        public static string Root => RootOf();

        private static string RootOf([CallerFilePath] string path = "") => Path.GetDirectoryName(Path.GetDirectoryName(path));

        public ServersStandIn Server { get; }

        public Screen Screen { get; private set; }

        public string Folder { get; }

        public StringWriter Log { get; } = new StringWriter();

        public string Text => Screen.Text;

        /// <summary>
        /// Quits and starts the app again on the same app folder.
        /// </summary>
        public void Restart()
        {
            Screen.Do("q");
            RALVONO.Mobile.App.IsFilterApplied = false;
            Screen = PhoneProject.Start(Folder);
        }

        public string Do(string line) => Screen.Do(line);

        public string Tap(string shown) => Screen.Do("t " + Screen.Number(shown));

        /// <summary>
        /// Types into the first field drawn after the line that shows the label.
        /// </summary>
        public string Type(string label, string text) => Screen.Do($"y {After(label)} {text}");

        public string Pick(string label, int index) => Screen.Do($"p {After(label)} {index}");

        public string Date(string label, DateTime date) => Screen.Do($"d {After(label)} {date:yyyy-MM-dd}");

        public string Toggle(string label) => Screen.Do($"s {After(label)}");

        /// <summary>
        /// The number of the first actionable thing drawn after the line that shows the text.
        /// </summary>
        public int After(string text)
        {
            var lines = Text.Split('\n');
            var start = Array.FindIndex(lines, l => l.Contains(text, StringComparison.Ordinal));
            Assert.True(start >= 0, $"\"{text}\" is not on the screen:\n{Text}");
            var line = lines.Skip(start + 1).First(l => l.TrimStart().StartsWith("["));
            return int.Parse(line.TrimStart().Substring(1, line.TrimStart().IndexOf(']') - 1));
        }

        /// <summary>
        /// Signs a new account up through the profile button and the sign-up form; the app then
        /// shows the profile, which this closes.
        /// </summary>
        public void SignUp(string phone, string firstName = "Jane", string lastName = "Doe", string password = "Secret1")
        {
            Tap("toolbar: Profile");
            Tap("button: Sign Up");
            Type("First Name*", firstName);
            Type("Last Name*", lastName);
            Type("+27", phone);
            Type("Email Address*", $"{firstName.ToLowerInvariant()}{phone}@box.co.za");
            Date("Date Of Birth*", new DateTime(1990, 5, 17));
            Type("Password*", password);
            Type("Confirm Password*", password);
            Tap("button: Complete");
            Do("ok");
            Assert.Contains("== Profile ==", Text);
            Tap("toolbar: Close");
        }

        /// <summary>
        /// Signs an existing account in through the profile button.
        /// </summary>
        public void SignIn(string phone, string password = "Secret1")
        {
            Tap("toolbar: Profile");
            Type("Cell Number*", phone);
            Type("Password*", password);
            Tap("button: Sign In");
            Assert.Contains("== Profile ==", Text);
            Tap("toolbar: Close");
        }

        public void SignOut()
        {
            Tap("toolbar: Profile");
            Tap("button: Sign Out");
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            SynchronizationContext.SetSynchronizationContext(null);
            Server.Dispose();
        }
    }
}

// Stand-in for the Acr.UserDialogs package, which no registry here serves: only the members the
// app calls. Instance is settable so the phone stand-in can show the dialogs on its screen; until
// then they are written to the console and a confirm is answered with its cancel choice.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Toast(string message, TimeSpan? dismissTimer = null);

        Task AlertAsync(string message, string title = null, string okText = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();

        private class ConsoleUserDialogs : IUserDialogs
        {
            public void Toast(string message, TimeSpan? dismissTimer = null) => Console.WriteLine("[toast] " + message);

            public Task AlertAsync(string message, string title = null, string okText = null)
            {
                Console.WriteLine($"[alert] {title} {message}");
                return Task.CompletedTask;
            }

            public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
            {
                Console.WriteLine($"[confirm] {title} {message} -> {cancelText}");
                return Task.FromResult(false);
            }
        }
    }
}

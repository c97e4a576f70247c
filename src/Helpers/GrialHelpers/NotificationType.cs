using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace RALVONO.Mobile.Helpers.GrialHelpers
{
    public enum NotificationType
    {
        // user is asked to tap "yes" / "no"
        Confirmation,
        // user is asked to tap "OK"
        Notification,
        /// <summary>
        /// Success, Error and Warning have no comment of their own; only the first two state what
        /// the user is asked to tap.
        /// </summary>
        Success,
        Error,
        Warning

    }
}

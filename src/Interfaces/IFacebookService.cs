using System.Threading.Tasks;
using RALVONO.Mobile.Models.DbModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// A solution that will trigger the platform-specific FacebookService. This will then
    /// call back to Users module - GetUserFromSocialNetworkCredentials, after Facebook AccessToken is
    /// obtained.
    /// </summary>
    public interface IFacebookService
    {
        /// <summary>
        /// This is triggered by FacebookService platform-specific implementations. This will then
        /// call back to Users module - GetUserFromSocialNetworkCredentials, after Facebook AccessToken is
        /// obtained.
        /// </summary>
        /// <returns>The login.</returns>
        /// <param name="navigation">Navigation.</param>
        /// <param name="isModal">If set to <c>true</c> is modal.</param>
        /// <param name="event">An optional event parameter if you need to process to auto-check in</param>
        Task<bool> Login(INavigation navigation = null, bool isModal = false, bool isAttached = false, Event @event = null);
    }
}

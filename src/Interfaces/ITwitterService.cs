using System.Threading.Tasks;
using Xamarin.Forms;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// A solution that will trigger the platform-specific TwitterService. This will then
    /// call back to Users module - GetUserFromSocialNetworkCredentials, after Twitter AccessToken is
    /// obtained.
    /// </summary>
    public interface ITwitterService
    {
        /// <summary>
        /// This is triggered by TwitterService platform-specific implementations. This will then
        /// call back to Users module - GetUserFromSocialNetworkCredentials, after Twitter AccessToken is
        /// obtained.
        /// </summary>
        /// <returns>The login.</returns>
        /// <param name="navigation">Navigation.</param>
        /// <param name="isModal">If set to <c>true</c> is modal.</param>
        Task<bool> Login(INavigation navigation = null, bool isModal = false);
    }
}

/*
 * Credentials for logging in: a phone number and a password.
 */
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.ViewModels
{
    public class LoginModel : BaseViewModel
    {
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
    }
}

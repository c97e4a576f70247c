/*
 * Carries an OTP and a password for a password reset.
 */
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.ViewModels
{
    public class ResetPasswordModel : BaseViewModel
    {
        public string OTP { get; set; }
        public string Password { get; set; }
    }
}

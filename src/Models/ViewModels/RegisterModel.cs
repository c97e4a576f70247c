using System;

namespace RALVONO.Mobile.Models.ViewModels
{
    /// <summary>
    /// Sign-up details. Gender is the gender picker's index; DateOfBirth stays null until a date is
    /// picked.
    /// </summary>
    public class RegisterModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public int Gender { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string ProfileUrl { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}

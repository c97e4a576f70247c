using System;
using Newtonsoft.Json;
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// An account's profile. UserProperties holds the box, bio and links as JSON; the pages bind
    /// their parsed copy in UserPropertiesObject.
    /// </summary>
    public class User : ViewModelBase
    {
        private UserProperty _userPropertiesObject;

        public string AccountId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Fullname => $"{FirstName} {LastName}";

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// The gender picker's index.
        /// </summary>
        public int Gender { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public string ProfileUrl { get; set; }

        public bool IsImage => !string.IsNullOrEmpty(ProfileUrl);

        /// <summary>
        /// Example: "Jane Doe" gives "JD".
        /// </summary>
        public string Initials => $"{FirstName?.Substring(0, 1)}{LastName?.Substring(0, 1)}".ToUpper();

        public string UserProperties { get; set; }

        [JsonIgnore]
        public UserProperty UserPropertiesObject
        {
            get => _userPropertiesObject;
            set => SetProperty(ref _userPropertiesObject, value);
        }
    }
}

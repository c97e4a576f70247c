namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// The profile details kept in User.UserProperties; each Has flag shows its row only when set.
    /// </summary>
    public class UserProperty
    {
        public string Box { get; set; }

        public string Bio { get; set; }

        public string FacebookLink { get; set; }

        public string InstagramLink { get; set; }

        public bool HasBox => !string.IsNullOrEmpty(Box);

        public bool HasBio => !string.IsNullOrEmpty(Bio);

        public bool HasFacebookLink => !string.IsNullOrEmpty(FacebookLink);

        public bool HasInstagramLink => !string.IsNullOrEmpty(InstagramLink);
    }
}

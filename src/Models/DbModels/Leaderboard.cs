/*
 * IsImage picks between the picture at ImageUrl and the Initials, using Initials when ImageUrl is
 * null or empty; a row without a Place reads as 0.
 */
namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// One row of an event's leaderboard.
    /// </summary>
    public class Leaderboard
    {
        public string AccountId { get; set; }

        public int Place { get; set; }

        public string DisplayName { get; set; }

        public string ImageUrl { get; set; }

        public bool IsImage => !string.IsNullOrEmpty(ImageUrl);

        public string Initials { get; set; }

        public string Score { get; set; }
    }
}

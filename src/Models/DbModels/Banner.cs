namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// An advert shown at the top of the event lists; a tap opens its link.
    /// </summary>
    public class Banner
    {
        public int BannerId { get; set; }

        public string AdName { get; set; }

        public string BannerPath { get; set; }

        public string Link { get; set; }
    }
}

using Newtonsoft.Json;
using RALVONO.Mobile.Enums;

namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// One person's entry in a registration, with the details the edit page changes.
    /// </summary>
    public class EventIndividual
    {
        public int EventIndividualId { get; set; }

        public int EventRegistrationId { get; set; }

        public string AccountId { get; set; }

        public string FullName { get; set; }

        public string Box { get; set; }

        public TShirtSize TShirtSize { get; set; }

        /// <summary>
        /// The picker's index; copied to and from TShirtSize by the edit view model.
        /// </summary>
        [JsonIgnore]
        public int TShirtSizeInt { get; set; }
    }
}

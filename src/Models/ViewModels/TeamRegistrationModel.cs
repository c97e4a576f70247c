/*
 * Team registration data for an event: team name, T-shirt size, box, category and terms
 * acceptance.
 */
using System.Collections.Generic;
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.ViewModels
{
    public class TeamRegistrationModel : BaseViewModel
    {
        public int TShirtSize { get; set; }
        public string Box { get; set; }
        /// <summary>
        /// Null until EventCategory is set.
        /// </summary>
        public int? EventCategoryId => EventCategory?.CategoryId;
        public EventCategoryModel EventCategory { get; set; }

        public string TeamName { get; set; }
        /// <summary>
        /// Three separate member cell numbers sit beside the TeamMemberCellNumbers list, and
        /// nothing here links them, so each must be filled on its own.
        /// </summary>
        public string TeamMemberCellNumber1 { get; set; }
        public string TeamMemberCellNumber2 { get; set; }
        public string TeamMemberCellNumber3 { get; set; }
        public List<string> TeamMemberCellNumbers { get; set; }

        public int EventId { get; set; }

        public bool AcceptedTerms { get; set; }
    }
}

/*
 * Individual registration data for an event, including birth date, T-shirt size, box and terms
 * acceptance.
 */
using System;
using RALVONO.Mobile.Enums;
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.ViewModels
{
    public class IndividualRegistrationModel : BaseViewModel
    {
        public DateTime DateOfBirth { get; set; }
        public int TShirtSize { get; set; }
        public string Box { get; set; }

        /// <summary>
        /// Derived from the selected category; it is null until EventCategory is set.
        /// </summary>
        public int? EventCategoryId => EventCategory?.CategoryId;
        public EventCategoryModel EventCategory { get; set; }
        public int EventId { get; set; }
        public bool AcceptedTerms { get; set; }
    }
}

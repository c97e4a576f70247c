using System;
using System.Collections.Generic;
using RALVONO.Mobile.Models.ViewModels;

namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// An event as the server lists it. The registration fields describe the signed-in user and are
    /// empty when nobody is signed in.
    /// </summary>
    public class Event
    {
        public int EventId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Venue { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Example: 5 March gives "05".
        /// </summary>
        public string FormattedStartDateDay => StartDate?.ToString("dd");

        /// <summary>
        /// Example: 5 March gives "Mar".
        /// </summary>
        public string FormattedStartDateMonth => StartDate?.ToString("MMM");

        public byte[] EventImage { get; set; }

        public string EventTerms { get; set; }

        public bool IndividualEvent { get; set; }

        public decimal ChargeAmountIndividual { get; set; }

        public decimal ChargeAmountTeam { get; set; }

        public List<EventCategoryModel> EventCategories { get; set; }

        public int? EventRegistrationId { get; set; }

        public bool IsRegistered { get; set; }

        public bool IsInvited { get; set; }

        /// <summary>
        /// An invite is only worth showing while the user is not registered yet.
        /// </summary>
        public bool ShowIsInvited => IsInvited && !IsRegistered;
    }
}

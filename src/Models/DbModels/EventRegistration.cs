using System;
using System.Collections.Generic;

namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// One registration for an event: an individual, or a team with its members.
    /// </summary>
    public class EventRegistration
    {
        public int? EventRegistrationId { get; set; }

        public int EventId { get; set; }

        public string EventName { get; set; }

        public DateTime? StartDate { get; set; }

        public string FormattedStartDateDay => StartDate?.ToString("dd");

        public string FormattedStartDateMonth => StartDate?.ToString("MMM");

        public string AccountId { get; set; }

        public bool Team { get; set; }

        public string TeamName { get; set; }

        public string CategoryName { get; set; }

        public bool Paid { get; set; }

        /// <summary>
        /// Example: a team "Iron" in category "RX" gives "Team Iron - RX".
        /// </summary>
        public string RegisterMessage => (Team ? "Team " + TeamName : "Individual") + " - " + CategoryName;

        /// <summary>
        /// Place on the event's leaderboard, null until a score counts.
        /// </summary>
        public int? Place { get; set; }

        public bool ShowPlace => Place.HasValue;

        public string PlaceMessage => "Place: " + Place;

        /// <summary>
        /// The signed-in user's own entry in this registration.
        /// </summary>
        public EventIndividual EventIndividual { get; set; }

        /// <summary>
        /// Everyone registered under this registration, the user included.
        /// </summary>
        public List<EventIndividual> EventIndividuals { get; set; }
    }
}

/*
 * Holds registration data for an event invitation: the invitation id, a T-shirt size as an
 * integer, a box and terms acceptance.
 */
using RALVONO.Mobile.Helpers.Base;

namespace RALVONO.Mobile.Models.ViewModels
{
    public class EventInvitationRegistrationModel : BaseViewModel
    {
        public int EventInvitationId { get; set; }

        public int TShirtSize { get; set; }

        public string Box { get; set; }

        public bool AcceptedTerms { get; set; }
    }
}

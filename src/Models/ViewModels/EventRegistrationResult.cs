/*
 * Outcome of an event registration: the registration id, a success flag and a message.
 */
namespace RALVONO.Mobile.Models.ViewModels
{
    public class EventRegistrationResult
    {
        public EventRegistrationResult()
        {
        }

        public int EventRegistrationId { get; set; }

        public bool Success { get; set; }

        public string Message { get; set; }
    }
}

namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// An open invitation to join a team for an event.
    /// </summary>
    public class Invite
    {
        public int EventInvitationId { get; set; }

        public int EventRegistrationId { get; set; }

        public string TeamName { get; set; }

        public string EventName { get; set; }

        public string TeamNameMessage => "Team: " + TeamName;

        public string EventNameMessage => "Event: " + EventName;
    }
}

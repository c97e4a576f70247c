namespace RALVONO.Mobile.Helpers
{
    /// <summary>
    /// Sender of the messages sent through MessagingCenter, holding the message text.
    /// </summary>
    public class MessagingService
    {
        public string Message { get; set; }
    }
}

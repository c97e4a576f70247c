using System;

namespace RALVONO.Mobile.Models.DbModels
{
    /// <summary>
    /// A push notification sent for an event.
    /// </summary>
    public class Notification
    {
        public int NotificationId { get; set; }

        public int EventId { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public DateTime DateSent { get; set; }

        public string DateSentString => DateSent.ToString("dd MMM yyyy HH:mm");
    }
}

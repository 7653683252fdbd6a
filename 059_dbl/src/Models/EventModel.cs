using System;

namespace dbl.Models
{
    /// <summary>
    /// A timestamped event text of a job.
    /// </summary>
    public class EventModel
    {
        public DateTime Timestamp { get; set; }
        public string Text { get; set; }

        public EventModel(DateTime timestamp, string text)
        {
            Timestamp = timestamp;
            Text = text;
        }
    }
}

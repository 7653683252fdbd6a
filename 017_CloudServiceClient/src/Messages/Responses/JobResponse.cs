/*
 * Describes a job: its identifier, name, optional start and stop times, and state flags. The
 * extended client uses the two times to estimate export progress.
 */
using System;

namespace CloudServiceClient.Messages.Responses
{
    public class JobResponse
    {
        public string Identifier { get; set; }
        public string Name { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? StopTime { get; set; }
        public bool IsLive { get; set; }
        public bool IsStarted { get; set; }
        public bool IsPaused { get; set; }
        public bool IsFailed { get; set; }
        public bool IsCompleted { get; set; }
        public bool CanBeReexported { get; set; }
    }
}

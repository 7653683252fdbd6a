/*
 * Database size in megabytes and gigabytes, the gigabyte limit and how much of it is used.
 */
namespace CloudServiceClient.Messages.Responses
{
    public class DatabaseInfoResponse
    {
        public double SizeMb { get; set; }
        public double SizeGb { get; set; }
        public int LimitGb { get; set; }
        public double LimitUsedPct { get; set; }
    }
}

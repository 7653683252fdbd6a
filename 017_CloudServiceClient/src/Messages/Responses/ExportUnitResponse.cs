/*
 * Holds when one export unit was last processed, if it ever was.
 */
using System;

namespace CloudServiceClient.Messages.Responses
{
    public class ExportUnitResponse
    {
        public DateTime? LastProcessed { get; set; }
    }
}

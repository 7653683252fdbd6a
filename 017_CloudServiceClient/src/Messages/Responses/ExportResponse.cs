/*
 * Export status reply: an optional export id and its jobs keyed by job identifier.
 */
using System;
using System.Collections.Generic;

namespace CloudServiceClient.Messages.Responses
{
    public class ExportResponse
    {
        public Guid? ExportId { get; set; }
        public IDictionary<string, ExportJobResponse> Jobs { get; set; }
    }
}

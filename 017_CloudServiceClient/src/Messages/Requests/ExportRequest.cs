/*
 * Request body for starting an export: the identifiers of the jobs to export.
 */
using System.Collections.Generic;

namespace CloudServiceClient.Messages.Requests
{
    public class ExportRequest
    {
        public IEnumerable<string> JobIdentifiers { get; set; }
    }
}

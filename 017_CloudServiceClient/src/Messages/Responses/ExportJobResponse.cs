/*
 * Describes one job within an export: completion and error flags, a one-job password and its link,
 * and per-unit records keyed by string.
 */
using System.Collections.Generic;

namespace CloudServiceClient.Messages.Responses
{
    public class ExportJobResponse
    {
        public bool IsCompleted { get; set; }
        public bool HasErrors { get; set; }
        public string OneJobPassword { get; set; }
        public string OneJobPasswordLink { get; set; }
        public Dictionary<string, ExportUnitResponse> Units { get; set; }
    }
}

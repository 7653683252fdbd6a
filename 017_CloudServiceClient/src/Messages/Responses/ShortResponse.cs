/*
 * Compact export summary with password, link, progress, a state, and lists of warnings and errors.
 */
using System.Collections.Generic;
using CloudServiceClient.Enums;

namespace CloudServiceClient.Messages.Responses
{
    public class ShortResponse
    {
        public string OneJobPassword { get; set; }
        public string OneJobPasswordLink { get; set; }
        public double Progress { get; set; }
        /// <summary>
        /// The state stays Error until a caller sets another one; the lists start empty, so callers
        /// can add to them without a null check.
        /// </summary>
        public ExportStates ExportState{ get; set; } = ExportStates.Error;
        public List<string> Warnings { get; set; } = new List<string>();
        public List<string> Errors { get; set; } = new List<string>();
    }
}

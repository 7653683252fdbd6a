/*
 * Carries an error reply's type, header and messages; ErrorMessage joins the messages into one
 * newline-separated string.
 */
using System.Collections.Generic;

namespace CloudServiceClient.Messages.Responses
{
    public class ErrorResponse
    {
        public string Type { get; set; }
        public string Header { get; set; }
        public IEnumerable<string> Messages { get; set; }
        public string ErrorMessage => string.Join("\n", Messages);
    }
}

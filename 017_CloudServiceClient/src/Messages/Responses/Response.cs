/*
 * Wraps an API call's success flag with either its export payload or its error payload.
 */
namespace CloudServiceClient.Messages.Responses
{
    public class Response
    {
        public bool IsSuccessful { get; set; }
        public ExportResponse ExportResponse { get; set; }
        public ErrorResponse ErrorResponse { get; set; }
    }
}

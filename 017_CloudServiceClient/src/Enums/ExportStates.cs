/*
 * States an export can be in: in progress, finished or failed.
 */
namespace CloudServiceClient.Enums
{
    public enum ExportStates
    {
        Exporting,
        Completed,
        Error
    }
}

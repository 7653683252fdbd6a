namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Writes sample data; no writer has members yet.
    /// </summary>
    public interface IDataWriter
    {
    }
}

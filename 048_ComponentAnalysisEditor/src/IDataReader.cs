namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Reads one sample file (or data folder) into a Sample; null when it can't be read.
    /// </summary>
    public interface IDataReader
    {
        Sample ReadSample(string filePath);
    }
}

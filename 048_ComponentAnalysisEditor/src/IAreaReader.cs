using System.Collections.Generic;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Reads a peak table into the loaded samples; false when it can't.
    /// </summary>
    public interface IAreaReader
    {
        bool ReadArea(ref List<Sample> samples, string filePath);
    }
}

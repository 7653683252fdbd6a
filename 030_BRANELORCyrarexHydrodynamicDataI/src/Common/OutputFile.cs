using System.IO;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// A data file written for the keyword files.
    /// </summary>
    public class OutputFile
    {
        public void Save(string text, string fileName)
        {
            File.WriteAllText(fileName, text);
        }
    }
}

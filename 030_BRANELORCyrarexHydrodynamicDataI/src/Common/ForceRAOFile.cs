namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Force RAO output file; the readers create one but write through FROutputFiles.
    /// </summary>
    public class ForceRAOFile
    {
    }
}

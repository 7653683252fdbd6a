namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Hydrostatic stiffness output file.
    /// </summary>
    public class FBOutputFiles : OutputFile
    {
        public FBStiffness FloatingBodyFile;

        public FBOutputFiles()
        {
        }

        public FBOutputFiles(FBStiffness stiffness)
        {
            FloatingBodyFile = stiffness;
        }
    }
}

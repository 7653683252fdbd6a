namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Radiation damping output file.
    /// </summary>
    public class RDOutputFiles : OutputFile
    {
        private RadiationDampingFile _radiationDampingFile;

        public RDOutputFiles()
        {
        }

        public RDOutputFiles(RadiationDampingFile radiationDampingFile)
        {
            _radiationDampingFile = radiationDampingFile;
        }

        public override string ToString()
        {
            return _radiationDampingFile.ToString();
        }
    }
}

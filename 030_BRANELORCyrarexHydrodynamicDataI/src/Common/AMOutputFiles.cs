namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Added mass output file.
    /// </summary>
    public class AMOutputFiles : OutputFile
    {
        private AddedMassFile _addedMassFile;

        public AMOutputFiles()
        {
        }

        public AMOutputFiles(AddedMassFile addedMassFile)
        {
            _addedMassFile = addedMassFile;
        }

        public override string ToString()
        {
            return _addedMassFile.ToString();
        }
    }
}

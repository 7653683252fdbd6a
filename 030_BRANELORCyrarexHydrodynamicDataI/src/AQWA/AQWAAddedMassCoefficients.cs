using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    public class AQWAAddedMassCoefficients : AddedMassCoefficients
    {
        /// <summary>
        /// The added mass rows start 11 lines after the period line and sit two lines apart. Only
        /// the first six numbers of each row are used.
        /// </summary>
        public bool ReadAddedMassBlock(string[] lines, int startOfBlock)
        {
            for (int i = 0; i < 6; i++)
            {
                int currentLine = startOfBlock + AQWAParser.skip11Lines + i * 2;
                var content = Parser.ParseNumbers(lines[currentLine], new char[] { ' ' }, " ");
                for (int j = 0; j < 6; j++)
                {
                    AMCoefficients[i, j] = content[j];
                }
            }

            return true;
        }
    }
}

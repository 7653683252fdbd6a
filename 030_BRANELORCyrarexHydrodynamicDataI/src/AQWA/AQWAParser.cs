/*
 * Static helpers that split a single line of an AQWA listing into numbers and pick out the
 * heading, period or value columns by position. They shift headings and convert periods into the
 * form the importer compares and stores. A malformed row gives a sentinel value or null instead of
 * an exception.
 */
using System.Linq;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    /// <summary>
    /// Various parsing methods for AQWA radiation-diffraction output file
    /// </summary>
    class AQWAParser : Common.Parser
    {
        public const int skip7Lines = 7;

        public const int skip10Lines = 10;

        public const int skip11Lines = 11;

        public const int skip15Lines = 15;

        public const int skip30Lines = 30;

        /// <summary>
        /// Sentinel returned by the heading and period readers when a line has an unexpected number
        /// of columns.
        /// </summary>
        private const double ILLEGAL_VALUE = -99999.999;

        public static double ReadForceRAOHeading(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");
            // Only a fifteen-column row carries a heading, in the third column; any other row
            // gives the sentinel.
            if (content.GetLength(0) != 15)
                return ILLEGAL_VALUE;

            double heading = content[2];
            // Shifts the heading by 180 degrees to the other side: 45 becomes -135, -90 becomes
            // 90, and 0 becomes 180.
            if (heading <= 0.0)
                heading += 180.0;
            else
                heading -= 180.0;

            return heading;
        }
        public static double ReadForceRAOPeriod(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");
            // Uses the same conversion as displacement periods, so callers can match both against
            // the stored period keys within a tolerance.
            return WAMIT.Utility.PeriodToFrequency(content[0]);
        }

        public static double[] ReadForceRAOs(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");

            int length = content.GetLength(0);
            // Both row shapes leave the last twelve values: a fifteen-column row drops three
            // leading columns and a fourteen-column row drops two.
            if (length == 15)
                return content.Skip(3).ToArray();
            else if (length == 14)
                return content.Skip(2).ToArray();
            else
            {
                ErrorHandler.LogError("Error reading AQWA Force RAOs");
                return null;
            }
        }

        public static double ReadDisplacementRAOHeading(string line)
        {
            //Line example:('  SURGE       45.00'        
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");
            if (content.Length != 15) //something wrong with this contantLine
                return ILLEGAL_VALUE;

            // Uses the same 180-degree shift as the force RAO heading, so both RAO sets key their
            // headings alike.
            double heading = content[2];
            if (heading <= 0.0)
                return heading + 180.0;
            else
                return heading - 180.0;
        }

        public static double[] ReadWaveDriftLoadsHeadings(string line)
        {
            //Added in 17.9 with the following format:
            // Dof   (   35.00)(   40.00)(   45.00)(   50.00)(   55.00)(   60.00)(   65.00)(   70.00)(   75.00)(   80.00)(   85.00)(   90.00)(   95.00)(  100.00)(  105.00)(  110.00)(  115.00)(  120.00)(  125.00)(  130.00)(  135.00)(  140.00)(  145.00)(  150.00)(  155.00)(  160.00)(  165.00)(  170.00)(  175.00)(  180.00)
            var content = Parser.ParseNumbers(line, new char[] { ' ', ')' }, " ");
            // Unlike the RAO headings, every drift heading has 180 added, so 35.00 becomes 215.00.
            for(int i = 0; i < content.Length; i++)
            {
                content[i] = content[i] + 180.0;
            }
            return content;
        }

        public static double ReadDisplacementRAOPeriod(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");
            //line example: 1.0000      0.0000     14.2257      0.0000      0.0000      0.0000      0.0000      0.0000      0.0000      0.0000      0.0000      0.0000      0.0000     -0.4088     -0.1923     14.2132
            if (content.Length < 14)
                return ILLEGAL_VALUE;

            // A row with fewer than fourteen numbers yields the sentinel; otherwise only the first
            // column is used.
            return WAMIT.Utility.PeriodToFrequency(content[0]);
        }

        public static double ReadWaveDriftLoadsPeriod(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");
            //line example: 0.15 500510.52219     317219.79099     148515.33313 99686.88220      53916.55614      25720.95950      298029.82829     189551.84421 89025.51249      62960.37038      33432.49363      17025.67222
            return content[0] * 0.1591549;
        }

        public static double[] ReadDisplacementRAOs(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");

            int length = content.GetLength(0);
            // 15 columns in output file, we only use last 12 that are rao values & phases
            if (length == 15)
                return content.Skip(3).ToArray();
            // 14 columns in output file, we only use last 12 that are rao values & phases
            else if (length == 14)
                return content.Skip(2).ToArray();
            else
            {
                ErrorHandler.LogError("Error reading AQWA Displacement RAOs");
                return null;
            }
        }

        public static double[] ReadWaveDriftLoads(string line)
        {
            var content = Parser.ParseNumbers(line, new char[] { ' ' }, " ");
            // Drops the leading period column, which leaves one value per heading in the order
            // returned by ReadWaveDriftLoadsHeadings.
            return content.Skip(1).ToArray();
        }
    }
}

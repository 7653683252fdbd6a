using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    /// <summary>
    /// AQWA lists the hydrostatic stiffness as a 3x3 matrix over heave (Z), roll (RX) and pitch
    /// (RY), one row per line after its label; roll-yaw and pitch-yaw terms stay zero.
    /// </summary>
    public class AQWAFBStiffness : FBStiffness
    {
        public override bool ReadHeave(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");
            if (rawvalues.GetLength(0) != 3)
                return false;

            K33 = rawvalues[0];
            K34 = rawvalues[1];
            K35 = rawvalues[2];
            return true;
        }

        public override bool ReadRoll(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");
            if (rawvalues.GetLength(0) != 3)
                return false;

            K44 = rawvalues[1];
            K45 = rawvalues[2];
            return true;
        }

        public override bool ReadPitch(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, " ");
            if (rawvalues.GetLength(0) != 3)
                return false;

            K55 = rawvalues[2];
            return true;
        }
    }
}

using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    /// <summary>
    /// WAMIT's restoring coefficient rows: C(3,3) C(3,4) C(3,5); C(4,4) C(4,5) C(4,6);
    /// C(5,5) C(5,6), each after its label and a colon.
    /// </summary>
    public class WAMITFBStiffness : FBStiffness
    {
        public override bool ReadHeave(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, ":");
            if (rawvalues.GetLength(0) != 3)
                return false;

            K33 = rawvalues[0];
            K34 = rawvalues[1];
            K35 = rawvalues[2];
            return true;
        }

        public override bool ReadRoll(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, ":");
            if (rawvalues.GetLength(0) != 3)
                return false;

            K44 = rawvalues[0];
            K45 = rawvalues[1];
            K46 = rawvalues[2];
            return true;
        }

        public override bool ReadPitch(string line)
        {
            double[] rawvalues = Parser.ParseNumbers(line, new[] { ' ' }, ":");
            if (rawvalues.GetLength(0) != 2)
                return false;

            K55 = rawvalues[0];
            K56 = rawvalues[1];
            return true;
        }
    }
}

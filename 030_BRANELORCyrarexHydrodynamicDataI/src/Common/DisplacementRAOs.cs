/*
 * Base type for one frequency's displacement RAOs. It holds six amplitude and phase pairs, which
 * ToCyrarexLineFormat joins into one comma-separated line through FormatValue and FormatPhase.
 */
namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Class for displacement RAOs for a given frequency
    /// </summary>
    public abstract class DisplacementRAOs
    {
        public double Heave { get; set; }
        public double HeavePhase { get; set; }
        public double Surge { get; set; }
        public double SurgePhase { get; set; }
        public double Sway { get; set; }
        public double SwayPhase { get; set; }
        public double Yaw { get; set; }
        public double YawPhase { get; set; }
        public double Roll { get; set; }
        public double RollPhase { get; set; }
        public double Pitch { get; set; }
        public double PitchPhase { get; set; }

        /// <summary>
        /// Converts the RAOData as string into a valid line for a Cyrarex input file
        /// </summary>
        public string ToCyrarexLineFormat()
        {
            // The field order is fixed: heave, surge, sway, yaw, roll, pitch, each amplitude
            // followed by its phase, for twelve fields. For example, Heave 0.5 and HeavePhase 12.3
            // begin the line as "0.5000, 12.30".
            string line =  FormatValue(Heave)
                + ", " + FormatPhase(HeavePhase)
                + ", " + FormatValue(Surge)
                + ", " + FormatPhase(SurgePhase)
                + ", " + FormatValue(Sway)
                + ", " + FormatPhase(SwayPhase)
                + ", " + FormatValue(Yaw)
                + ", " + FormatPhase(YawPhase)
                + ", " + FormatValue(Roll)
                + ", " + FormatPhase(RollPhase)
                + ", " + FormatValue(Pitch)
                + ", " + FormatPhase(PitchPhase);
            return line;
        }

        private string FormatValue(double value)
        {
            // Amplitudes always carry four decimals and phases two, padded with zeros.
            // string.Format uses the current culture here, so the decimal separator follows that
            // culture.
            return string.Format("{0:0.0000}", value);
        }

        private string FormatPhase(double value)
        {
            return string.Format("{0:0.00}", value);
        }
    }
}

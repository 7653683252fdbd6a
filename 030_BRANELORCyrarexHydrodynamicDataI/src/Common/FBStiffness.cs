using System;
using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.Common
{
    /// <summary>
    /// Hydrostatic stiffness of a floating body: the heave, roll and pitch rows of the 6x6 matrix,
    /// from the diagonal to the right. Each reader fills it from its own row layout.
    /// </summary>
    public abstract class FBStiffness
    {
        public double K33 { get; set; }
        public double K34 { get; set; }
        public double K35 { get; set; }
        public double K44 { get; set; }
        public double K45 { get; set; }
        public double K46 { get; set; }
        public double K55 { get; set; }
        public double K56 { get; set; }

        public abstract bool ReadHeave(string line);

        public abstract bool ReadRoll(string line);

        public abstract bool ReadPitch(string line);

        /// <summary>
        /// A TYPE=STIFFNESS line, then K33, K44, K55, K34, K35, K45, K46, K56 on one line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(" TYPE=STIFFNESS");
            stringBuilder.AppendLine(string.Join(", ", K33, K44, K55, K34, K35, K45, K46, K56));
            return stringBuilder.ToString();
        }
    }
}

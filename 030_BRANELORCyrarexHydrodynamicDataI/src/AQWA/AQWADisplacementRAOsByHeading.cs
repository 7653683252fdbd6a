/*
 * Builds one AQWADisplacementRAOs per wave heading from a row of twelve numbers, and renders every
 * stored heading as one text line.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    public class AQWADisplacementRAOsByHeading
    {
        private Dictionary<double, AQWADisplacementRAOs> _data;
        public AQWADisplacementRAOsByHeading()
        {
            _data = new Dictionary<double, AQWADisplacementRAOs>();
        }

        public AQWADisplacementRAOs AddHeading(double heading, double[] raos)
        {
            if (raos.Length != 12)
                return null; //Expect 12 values: surge, sway, heave, roll, pitch, yaw and their respective phase values.

            AQWADisplacementRAOs displacementRAOs = new AQWADisplacementRAOs();
            for (int i = 0; i < 6; i++)
            {
                // Values are interleaved as amplitude then phase: at i = 2, Heave is set from
                // raos[4] and HeavePhase from raos[5].
                displacementRAOs.SetValueAndPhase(i + 1, raos[2 * i], raos[2 * i + 1]);
            }
            // A repeated heading replaces the earlier entry.
            _data[heading] = displacementRAOs;

            return displacementRAOs;
        }

        public List<string> GetRAOsByHeading()
        {
            // A heading of 45 is written as 45.00, followed by the RAO text.
            return _data.Select(rao => $"{rao.Key:0.00}, {rao.Value.ToCyrarexLineFormat()}").ToList();
        }
    }
}

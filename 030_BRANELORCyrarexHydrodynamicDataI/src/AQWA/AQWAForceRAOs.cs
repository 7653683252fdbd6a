/*
 * Keeps the raw force RAO row for each wave heading at one period. It turns these into text lines,
 * one per heading, or into a list of headings.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using System.Collections.Generic;
using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    public class AQWAForceRAOs
    {
        private Dictionary<double, ForceRAOs> _aqwaForceRAOs;

        public AQWAForceRAOs()
        {
            _aqwaForceRAOs = new Dictionary<double, ForceRAOs>();
        }

        /// <summary>
        /// The array is stored by reference, and a repeated heading overwrites the old entry;
        /// returning this allows chained calls.
        /// </summary>
        public AQWAForceRAOs AddHeading(double heading, double[] raos)
        {
            ForceRAOs newForceRaos = new ForceRAOs();
            newForceRaos._forceRAOs = raos;
            _aqwaForceRAOs[heading] = newForceRaos;

            return this;
        }

        /// <summary>
        /// Reads the dictionary of the passed instance rather than this one, and prefixes each
        /// ForceRAOs text with its heading and a comma.
        /// </summary>
        public List<string> GetRAOByHeading(AQWAForceRAOs AQWAfRAOs)
        {
            List<string> _output = new List<string>();
            int fRaosCounter = -1;
            foreach (var sRao in AQWAfRAOs._aqwaForceRAOs.Keys)
            {
                ForceRAOs frRaos = AQWAfRAOs._aqwaForceRAOs[sRao];
                fRaosCounter++;
                _output.Add(frRaos.ToString());

                _output[fRaosCounter] = sRao.ToString() + ", " + _output[fRaosCounter];
            }
            return _output;
        }
        /// <summary>
        /// Lists headings only, each followed by a comma and a space, so 45 and 90 give "45, 90, ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var heading in _aqwaForceRAOs.Keys)
            {
                sb.AppendFormat("{0}, ", heading);
            }
            return sb.ToString();
        }
    }
}

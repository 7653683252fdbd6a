/*
 * Stores one period's excitation force RAO arrays keyed by wave heading and turns them into text
 * lines for the writer. AddHeading fills the dictionary, and GetRAOByHeading produces one line per
 * heading.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.Util;

using System.Collections.Generic;
using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    public class NEMOHForceRAOs
    {
        private Dictionary<double, ForceRAOs> _NEMOHForceRAOs;

        public NEMOHForceRAOs()
        {
            _NEMOHForceRAOs = new Dictionary<double, ForceRAOs>();
        }

        /// <summary>
        /// A repeated heading replaces the earlier array, and the array is stored as passed,
        /// without a copy.
        /// </summary>
        public NEMOHForceRAOs AddHeading(double heading, double[] raos)
        {
            var raosg = new ForceRAOs();
            raosg._forceRAOs = raos;

            _NEMOHForceRAOs[heading] = raosg;

            return this;
        }

        /// <summary>
        /// Works only on the argument, not on this instance; each line is the heading, ", " and the
        /// ForceRAOs text, in dictionary enumeration order.
        /// </summary>
        public List<string> GetRAOByHeading(NEMOHForceRAOs NEMOHfRAOs)
        {
            List<string> myRAO = new List<string>();
            NEMOHForceRAOs curF = new NEMOHForceRAOs();
            ForceRAOFile raoF = new ForceRAOFile();
            int i1 = -1;
            foreach (double key1 in NEMOHfRAOs._NEMOHForceRAOs.Keys)
            {
                var value2 = NEMOHfRAOs._NEMOHForceRAOs[key1];
                i1++;
                myRAO.Add(value2.ToString());
                string headng = key1.ToString();
                myRAO[i1] = headng + ", " + myRAO[i1];
            }
            return myRAO;
        }

        /// <summary>
        /// Lists only the headings, each followed by ", ", including after the last one.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            foreach (var key in _NEMOHForceRAOs.Keys)
            {
                sb.AppendFormat("{0}, ", key);
            }

            return sb.ToString();
        }
    }
}

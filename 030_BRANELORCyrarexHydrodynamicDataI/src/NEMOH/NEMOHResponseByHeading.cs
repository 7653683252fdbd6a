/*
 * Groups per-dof response details by wave heading in a dictionary keyed by the heading value.
 * Parsing code asks AddNewWaveHeading for the group of each heading line and fills the
 * NEMOHResponseDetails it returns. ConvertNEMOHDataByHeading then builds a new instance with
 * converted details and headings shifted by 180. GetNEMOHDataByHeading turns each group into one
 * text line prefixed by its heading, and the static ProcessWHLine reads the number from a heading
 * or period line.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    public class NEMOHResponseByHeading
    {
        /// <summary>
        /// Keys are exact double values, so 90 and 90.0000001 make two separate groups.
        /// </summary>
        private Dictionary<double, NEMOHResponseDetails> _wrdvals;

        public NEMOHResponseByHeading()
        {
            this._wrdvals = new Dictionary<double, NEMOHResponseDetails>();
        }
 
        /// <summary>
        /// An existing group is returned when the heading is already present, so repeated heading
        /// lines add to one group rather than replacing it.
        /// </summary>
        public NEMOHResponseDetails AddNewWaveHeading(double heading)
        {
            if (this._wrdvals.ContainsKey(heading))
                return this._wrdvals[heading];

            NEMOHResponseDetails rds = new NEMOHResponseDetails();

            this._wrdvals[heading] = rds;
            return rds;
        }

        /// <summary>
        /// Unlike the one-argument overload, this replaces any group already stored under the
        /// heading.
        /// </summary>
        public void AddNewWaveHeading(double heading, NEMOHResponseDetails rdsData)
        {
            this._wrdvals[heading] = rdsData;
        }
        /// <summary>
        /// Reads the value from a wave heading or wave period line
        /// </summary>
        /// <param name="flag">flag: 1 for wave headings, 2 for wave periods</param>
        public static double ProcessWHLine(int flag, string line, double illegalValue, out double whval)
        {
            double[] vals = Parser.ParseNumbers(line,  new char[] { ' '}, ":");

            int len = vals.GetLength(0);

            double processedValue = 0.0;
 
            if (flag == 1)
            {
                if (len != 1)
                    processedValue = illegalValue;
 
                processedValue = vals[0];
            }
            else if (flag == 2)
            {
                // For flag 2 the two values must agree within 0.000001: "90 90" gives 90, and "90
                // 180" gives illegalValue. Any flag other than 1 or 2 leaves the result at 0.0.
                if (len != 2)
                    processedValue = illegalValue;

                double val1 = vals[0];
                double val2 = vals[1];
                   
                if (!DoubleComparer.AlmostEquals(val1, val2, 0.000001))
                    processedValue = illegalValue;
                else
                    processedValue = vals[0];
            }
 
            // The value is both written to whval and returned, so a caller may use either one.
            whval = processedValue;
            return whval;
        }

        /// <summary>
        /// Reads from the WDBYH argument rather than from this instance. The result is a new
        /// instance whose details are converted copies.
        /// </summary>
        public NEMOHResponseByHeading ConvertNEMOHDataByHeading(double grav, double lScale, double wDensity, int flag, NEMOHResponseByHeading WDBYH)
        {
            NEMOHResponseByHeading ret = new NEMOHResponseByHeading();
   
            Dictionary<Double, NEMOHResponseDetails>  convertdata = new Dictionary<Double, NEMOHResponseDetails>();
   
            foreach (double key in WDBYH._wrdvals.Keys)
            {
                NEMOHResponseDetails rdsdata  = WDBYH._wrdvals[key];
                convertdata[key] = rdsdata.ConvertNEMOHResponseDetails(grav, lScale, wDensity, flag, rdsdata);
                

                // Headings turn by 180 into -180 to 180, e.g. 90 becomes -90 and 270 becomes 90.
                double headingkey = key - 180;

                // For flag 2, negative results wrap back into 0 to 360: 90 becomes -90 and then
                // 270, while 0 becomes -180 and then 180.
                if (flag == 2 && headingkey < 0)
                    headingkey += 360; //headingkey is from (-180 and 180) change this backto (0 and 360) for QTFs

                // Two source headings that map to the same key overwrite each other, and the later
                // one wins. For example, 0 and 360 both become 180 under flag 2.
                ret._wrdvals[headingkey] = convertdata[key];
            }
            return ret;
        }

        public List<string> GetNEMOHDataByHeading(int flag, NEMOHResponseByHeading WDBYH)
        {
            List<string> retList = new List<string>(); 
            NEMOHForceRAOs forcerod = new NEMOHForceRAOs();
            ForceRAOFile wmh = new ForceRAOFile();
            int count = -1;


            // Lines come out in the dictionary's enumeration order, not sorted by heading.
            foreach (double key in WDBYH._wrdvals.Keys)
            {
                NEMOHResponseDetails rds = WDBYH._wrdvals[key];
                count++;

                retList.Add(rds.GetNEMOHResponseDetailsData(flag, rds));

                string keystring = key.ToString();
                // count is the index of the entry just added, so the heading prefix lands on that
                // same line, e.g. "270, " followed by the formatted details.
                retList[count] = keystring + ", " + retList[count];
            }
            return retList;       
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Entries are appended one after another with no separator between headings.
            foreach (double key in this._wrdvals.Keys)
            {
                NEMOHResponseDetails rd = this._wrdvals[key];
                sb.Append(key.ToString());
                sb.Append(", ");
                sb.Append(rd.ToString());
            }

            return sb.ToString();
        }
    }
}

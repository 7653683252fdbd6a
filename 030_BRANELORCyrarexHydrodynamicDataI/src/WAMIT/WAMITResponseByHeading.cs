/*
 * Groups ResponseDetails by wave heading in a dictionary with exact double keys. The Process
 * methods of WAMITDataByPeriod call AddNewWaveHeading for each heading line and fill the group it
 * returns. ConvertWAMITDataByHeading produces a new instance with converted details and shifted
 * headings, and GetWAMITDataByHeading renders one line per heading prefixed with the heading
 * value. ProcessWHLine reads the number from a heading line.
 */
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;
using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    public class WAMITResponseByHeading
    {
        private Dictionary<double, ResponseDetails> _wrdvals;

        public WAMITResponseByHeading()
        {
            this._wrdvals = new Dictionary<double, ResponseDetails>();
        }

        /// <summary>
        /// A heading already present returns its existing group, so repeated heading lines feed one
        /// group.
        /// </summary>
        public ResponseDetails AddNewWaveHeading(double heading)
        {
            if (this._wrdvals.ContainsKey(heading))
                return this._wrdvals[heading];

            ResponseDetails rds = new ResponseDetails();

            this._wrdvals[heading] = rds;
            return rds;
        }

        /// <summary>
        /// Replaces any group already stored under the heading.
        /// </summary>
        public void AddNewWaveHeading(double heading, ResponseDetails rdsData)
        {
            this._wrdvals[heading] = rdsData;
        }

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
                // Flag 2 needs both numbers to agree within 0.000001, otherwise illegalValue comes
                // back. Flags other than 1 and 2 give 0.0.
                if (len != 2)
                    processedValue = illegalValue;

                double val1 = vals[0];
                double val2 = vals[1];
                   
                if (!DoubleComparer.AlmostEquals(val1, val2, 0.000001))
                    processedValue = illegalValue;
                else
                    processedValue = vals[0];
            }
 
            whval = processedValue;
            return whval;
        }

        /// <summary>
        /// Works on WDBYH rather than this, and returns a new instance.
        /// </summary>
        public WAMITResponseByHeading ConvertWAMITDataByHeading(double grav, double lScale, double wDensity, int flag, WAMITResponseByHeading WDBYH)
        {
            WAMITResponseByHeading ret = new WAMITResponseByHeading();
   
            Dictionary<Double, ResponseDetails>  convertdata = new Dictionary<Double, ResponseDetails>();
   
            foreach (double key in WDBYH._wrdvals.Keys)
            {
                ResponseDetails rdsdata  = WDBYH._wrdvals[key];
                convertdata[key] = rdsdata.ConvertResponseDetails(grav, lScale, wDensity, flag, rdsdata);
                
                // Flags 1 and 3 add 180 without wrapping, so 90 becomes 270 and 180 becomes 360.
                double headingkey = key + 180;

                // For flag 2, a result above 180 uses key - 180 instead: 90 gives -90, 0 gives 180
                // and -90 gives 90.
                if (flag == 2 && headingkey > 180)
                    headingkey = key - 180;

                // Two keys that map to the same heading overwrite each other, and the later one
                // wins.
                ret._wrdvals[headingkey] = convertdata[key];
            }
            return ret;
        }

        public List<string> GetWAMITDataByHeading(int flag, WAMITResponseByHeading WDBYH)
        {
            List<string> retList = new List<string>();
            WAMITForceRAOs wmh = new WAMITForceRAOs();
            int count = -1;

            foreach (double key in WDBYH._wrdvals.Keys)
            {
                ResponseDetails rds = WDBYH._wrdvals[key];
                count++;

                retList.Add(rds.GetResponseDetailsData(flag, rds));

                string keystring = key.ToString();
                // count is the index of the entry just added, so the heading is prefixed onto that
                // same line.
                retList[count] = keystring + ", " + retList[count];
            }
            return retList;       
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Headings are concatenated with no separator between them.
            foreach (double key in this._wrdvals.Keys)
            {
                ResponseDetails rd = this._wrdvals[key];
                sb.Append(key.ToString());
                sb.Append(", ");
                sb.Append(rd.ToString());
            }

            return sb.ToString();
        }
    }
}

/*
 * Converts and formats per-dof magnitude and phase pairs for one wave heading. NEMOHResponseDetail
 * is a standalone magnitude/phase pair with its own unit conversion. NEMOHResponseDetails keeps a
 * dictionary of ResponseDetail values keyed by an integer dof: ProcessFRLine fills it from a
 * result line, ResponseDetail.ConvertResponseDetail converts it, and it is printed through
 * WAMITForceRAOs for flag 1 or NEMOHQTFs for flag 2. The conversions return new objects rather
 * than changing the stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    public class NEMOHResponseDetail
    {
            public double Magnitude;
            public double Phase;

            public NEMOHResponseDetail()
            {
            }

            public NEMOHResponseDetail(double mag, double phase)
            {
                this.Magnitude = mag;
                this.Phase = phase;
            }

            /// <summary>
            /// Returns a new pair and leaves the argument untouched; it reads the argument, not
            /// this. A dof outside the handled set gives magnitude 0, and a flag other than 1 or 2
            /// gives magnitude and phase 0.
            /// </summary>
            public NEMOHResponseDetail ConvertNEMOHResponseDetail(int dof, double grav, double lScale, double wDensity, int flag, NEMOHResponseDetail NEMOHResponseDetaildata)
            {
                NEMOHResponseDetail rddata = new NEMOHResponseDetail();

                // Flag 1 scales by density * gravity * L^2 for dofs 1 to 3 and by L^3 for dofs 4
                // to 6. For example, 0.5 with density 1025, gravity 9.81 and L 2 gives 0.5 * 1025
                // * 9.81 * 4 = 20110.5 for dof 1.
                if (flag == 1)
                {
                    if (dof == 1 || dof == 2 || dof == 3)
                    {
                        rddata.Magnitude = (NEMOHResponseDetaildata.Magnitude * wDensity * grav * Math.Pow(lScale, 2));
                    }
                    else if (dof == 4 || dof == 5 || dof == 6)
                    {
                        rddata.Magnitude = (NEMOHResponseDetaildata.Magnitude * wDensity * grav * Math.Pow(lScale, 3));
                    }

                    rddata.Phase = (NEMOHResponseDetaildata.Phase * -1);
                }
                else if (flag == 2)
                {
                    // Flag 2 scales only dofs 1 and 2 (by L) and dof 6 (by L^2); dofs 3 to 5 stay
                    // at 0.
                    if (dof == 1 || dof == 2)
                    {
                        rddata.Magnitude = (NEMOHResponseDetaildata.Magnitude * wDensity * grav * lScale);
                    }
                    else if (dof == 6)
                    {
                        rddata.Magnitude = (NEMOHResponseDetaildata.Magnitude * wDensity * grav * Math.Pow(lScale,2));
                    }

                    // The magnitude is then multiplied by the cosine of the phase in degrees.
                    // Magnitude 2 with density 1025, gravity 9.81, L 1 and phase 60 becomes
                    // 20110.5 * 0.5 = 10055.25.
                    rddata.Magnitude = (rddata.Magnitude * (Math.Cos((Math.PI * (NEMOHResponseDetaildata.Phase)) / 180)));
                    rddata.Phase = (NEMOHResponseDetaildata.Phase * -1);
                }

                // Reassigning the parameter only changes the local reference; the caller's object
                // is not replaced.
                NEMOHResponseDetaildata = rddata;
                return NEMOHResponseDetaildata;
            }

            /// <summary>
            /// Both getters read the object passed in, so any instance can serve as the receiver.
            /// </summary>
            public double GetMagnitude(NEMOHResponseDetail writeNEMOHResponseDetailData)
            {
                return writeNEMOHResponseDetailData.Magnitude;
            }

            public double GetPhase(NEMOHResponseDetail writeNEMOHResponseDetailData)
            {
                return writeNEMOHResponseDetailData.Phase;
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.Magnitude);
                sb.Append(", ");
                sb.Append(this.Phase);
                return sb.ToString();
            }        
    }
    public class NEMOHResponseDetails
    {
        /// <summary>
        /// Keys are whatever dof numbers the caller adds; ProcessFRLine uses 0 to 5.
        /// </summary>
        public Dictionary<int, ResponseDetail> _responsedetailvals;

        public NEMOHResponseDetails()
        {
            this._responsedetailvals = new Dictionary<int, ResponseDetail>();
        }

        public bool ProcessFRLine(string line)
        {
            // The first number on the line is skipped and six magnitude/phase pairs follow, so the
            // line needs at least 13 numbers or the indexing throws. For example, i = 2 takes
            // vals[5] and vals[6].
            double[] vals = Parser.ParseNumbers(line, new char[] { ' ' }, " ");

            for (int i = 0; i < 6; i++)
            {
                AddValueForDOF(i, vals[2 * i + 1], vals[2 * i + 2]);
            }

            // Returns true once all six pairs are stored.
            return true;
        }

        public ResponseDetail AddValueForDOF(int dof, double mag, double phase)
        {
            ResponseDetail rd = new ResponseDetail(mag, phase);
            // A second value for the same dof replaces the first.
            this._responsedetailvals[dof] = rd;
            return rd;
        }

        public NEMOHResponseDetails ConvertNEMOHResponseDetails(double grav, double lScale, double wDensity, int flag, NEMOHResponseDetails rdsdata)
        {
            // Builds a new map from the argument's entries and converts each one with its key as
            // the dof.
            NEMOHResponseDetails ret = new NEMOHResponseDetails();

            Dictionary<Double, ResponseDetail> convertAMdata = new Dictionary<Double, ResponseDetail>();

            foreach (int key in rdsdata._responsedetailvals.Keys)
            {
                ResponseDetail response = rdsdata._responsedetailvals[key];
                convertAMdata[key] = response.ConvertResponseDetail(key, grav, lScale, wDensity, flag, response);
                ret._responsedetailvals[key] = convertAMdata[key];
            }
            return ret;
        }

        public string GetNEMOHResponseDetailsData(int flag, NEMOHResponseDetails rdsData)
        {
            // A flag other than 1 or 2 returns a single space.
            string WaveForceDetailsData = " ";

            if (flag == 1)
            {
                WAMITForceRAOs wmraos = new WAMITForceRAOs();

                foreach (int key in rdsData._responsedetailvals.Keys)
                {
                    ResponseDetail responseForceData = rdsData._responsedetailvals[key];

                    double magnitude = responseForceData.GetMagnitude(responseForceData);
                    double phase = responseForceData.GetPhase(responseForceData);

                    wmraos.AddNewMagnitude(key, magnitude);
                    wmraos.AddNewPhase(key, phase);
                }
                WaveForceDetailsData = wmraos.ToString();
            }
            else if (flag == 2)
            {
                // Only magnitudes reach NEMOHQTFs, and it keeps just dofs 1, 2 and 6.
                NEMOHQTFs wmqtfs = new NEMOHQTFs();

                foreach (int key in rdsData._responsedetailvals.Keys)
                {
                    ResponseDetail responseData1 = rdsData._responsedetailvals[key];
                    double magnitude = responseData1.GetMagnitude(responseData1);
                    wmqtfs.AddNewMagnitude(key, magnitude);
                }
                WaveForceDetailsData = wmqtfs.ToString();
            }
            return WaveForceDetailsData;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (int key in this._responsedetailvals.Keys)
            {
                ResponseDetail rd = this._responsedetailvals[key];
                sb.Append(rd.ToString());
                // The separator depends on the key, not on the position. With keys 1 to 6, every
                // entry except key 6 is followed by ", ".
                if (key < 6)
                    sb.Append(", ");
            }
            return sb.ToString();
        }
    }
}

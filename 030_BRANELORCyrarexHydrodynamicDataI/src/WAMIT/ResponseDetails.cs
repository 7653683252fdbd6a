/*
 * Holds response values per degree of freedom. ResponseDetail is a magnitude/phase pair whose
 * ConvertResponseDetail returns a rescaled copy, with the rule chosen by flag: WAMITDataConverter
 * passes 1 for the Haskind and diffraction groups, 2 for the drift group and 3 for response
 * amplitudes. ResponseDetails maps dof numbers 1 to 6 to such pairs. ProcessFRLine adds one pair
 * per data line, ConvertResponseDetails builds a converted copy, and GetResponseDetailsData
 * formats the map through WAMITForceRAOs, NEMOHQTFs or AQWADisplacementRAOs according to the same
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    public class ResponseDetail
    {
        public double Magnitude;
        public double Phase;

        public ResponseDetail()
        {
        }

        public ResponseDetail(double mag, double phase)
        {
            this.Magnitude = mag;
            this.Phase = phase;
        }

        /// <summary>
        /// Returns a new object and leaves the argument unchanged; it reads the argument, not this.
        /// Flags outside 1 to 3 give magnitude and phase 0.
        /// </summary>
        public ResponseDetail ConvertResponseDetail(int dof, double grav, double lScale, double wDensity, int flag, ResponseDetail responsedetaildata)
        {
            ResponseDetail rddata = new ResponseDetail();

            // Dofs 1 to 3 scale by density * gravity * L^2 and dofs 4 to 6 by L^3. With density
            // 1025, gravity 9.81 and L 2, a magnitude of 0.5 becomes 20110.5 for dof 1 and 40221
            // for dof 4.
            if (flag == 1)
            {
                if (dof == 1 || dof == 2 || dof == 3)
                {
                    rddata.Magnitude = (responsedetaildata.Magnitude * wDensity * grav * Math.Pow(lScale, 2));
                }
                else if (dof == 4 || dof == 5 || dof == 6)
                {
                    rddata.Magnitude = (responsedetaildata.Magnitude * wDensity * grav * Math.Pow(lScale, 3));
                }

                rddata.Phase = (responsedetaildata.Phase * -1);
            }
            else if (flag == 2)
            {
                // Only dofs 1 and 2 (by L) and dof 6 (by L^2) are scaled; dofs 3 to 5 keep
                // magnitude 0.
                if (dof == 1 || dof == 2)
                {
                    rddata.Magnitude = (responsedetaildata.Magnitude * wDensity * grav * lScale);
                }
                else if (dof == 6)
                {
                    rddata.Magnitude = (responsedetaildata.Magnitude * wDensity * grav * Math.Pow(lScale,2));
                }

                // The scaled magnitude is multiplied by the cosine of the original phase in
                // degrees. Phase 0 keeps it, phase 90 brings it to about 0, and phase 180 flips
                // its sign.
                rddata.Magnitude = (rddata.Magnitude * (Math.Cos((Math.PI * (responsedetaildata.Phase)) / 180)));
                rddata.Phase = (responsedetaildata.Phase * -1);
            }
            else if (flag == 3)
            {
                rddata.Magnitude = responsedetaildata.Magnitude;
                // Rotational motion is divided by L and converted from radians to degrees, e.g. L 1
                // and 0.01 give about 0.573. Translations keep their value unscaled.
                if (dof == 4 || dof == 5 || dof == 6)
                    rddata.Magnitude *= 180 / (Math.PI * lScale);
                
                
                // The phase changes sign here as in the other flags.
                rddata.Phase = -responsedetaildata.Phase;

            }

            // Reassigning the parameter affects only the local variable.
            responsedetaildata = rddata;
            return responsedetaildata;
        }

        /// <summary>
        /// Reads the object passed in rather than this.
        /// </summary>
        public double GetMagnitude(ResponseDetail writeResponseDetailData)
        {
            return writeResponseDetailData.Magnitude;
        }

        public double GetPhase(ResponseDetail writeResponseDetailData)
        {
            return writeResponseDetailData.Phase;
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

    public class ResponseDetails
    {
        public Dictionary<int, ResponseDetail> _responsedetailvals;

        public ResponseDetails()
        {
            this._responsedetailvals = new Dictionary<int, ResponseDetail>();
        }

        public bool ProcessFRLine(string line)
        {
            // An accepted line has exactly three numbers: dof, magnitude and phase. For example,
            // "3 0.25 45" stores magnitude 0.25 and phase 45 under dof 3.
            double[] vals = Parser.ParseNumbers(line, new char[] { ' ' }, " ");

            // Lines with any other count return false without storing anything.
            if (vals.GetLength(0) != 3)
                return false;

            // The cast truncates, so 6.9 is accepted as dof 6 and 0.5 is rejected as 0.
            if ((int)vals[0] < 1 || (int)vals[0] > 6)
                return false;

            AddValueForDOF((int)vals[0], vals[1], vals[2]);
            return true;
        }

        public ResponseDetail AddValueForDOF(int dof, double mag, double phase)
        {
            ResponseDetail rd = new ResponseDetail(mag, phase);
            // A repeated dof replaces the earlier pair.
            this._responsedetailvals[dof] = rd;
            return rd;
        }

        public ResponseDetails ConvertResponseDetails(double grav, double lScale, double wDensity, int flag, ResponseDetails rdsdata)
        {
            // The result is a new map filled from the argument's entries, each converted with its
            // key as the dof.
            ResponseDetails ret = new ResponseDetails();

            Dictionary<Double, ResponseDetail> convertAMdata = new Dictionary<Double, ResponseDetail>();

            foreach (int key in rdsdata._responsedetailvals.Keys)
            {
                ResponseDetail response = rdsdata._responsedetailvals[key];
                convertAMdata[key] = response.ConvertResponseDetail(key, grav, lScale, wDensity, flag, response);
                ret._responsedetailvals[key] = convertAMdata[key];
            }
            return ret;
        }

        public string GetResponseDetailsData(int flag, ResponseDetails rdsData)
        {
            string WaveForceDetailsData = " ";

            // Flag 1 passes magnitude and phase, flag 2 magnitudes only, and flag 3 hands both to
            // the displacement formatter. Any other flag returns a single space.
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
                NEMOH.NEMOHQTFs wmqtfs = new NEMOH.NEMOHQTFs();

                foreach (int key in rdsData._responsedetailvals.Keys)
                {
                    ResponseDetail responseData1 = rdsData._responsedetailvals[key];

                    double magnitude = responseData1.GetMagnitude(responseData1);

                    wmqtfs.AddNewMagnitude(key, magnitude);

                }
                WaveForceDetailsData = wmqtfs.ToString();
            }
            else if (flag == 3)
            {
                AQWA.AQWADisplacementRAOs ma = new AQWA.AQWADisplacementRAOs();
                foreach (var kvp in rdsData._responsedetailvals)
                {
                    ma.SetValueAndPhase(kvp.Key, kvp.Value.Magnitude, kvp.Value.Phase);
                }
                WaveForceDetailsData = ma.ToCyrarexLineFormat();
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
                // With keys 1 to 6 the output is "m1, p1, m2, p2, ..., m6, p6", since only key 6
                // gets no trailing separator.
                if (key < 6)
                    sb.Append(", ");
            }
            return sb.ToString();
        }
    }
}

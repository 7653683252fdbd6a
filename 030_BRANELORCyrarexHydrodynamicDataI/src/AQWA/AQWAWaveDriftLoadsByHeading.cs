using System.Collections.Generic;
using System.Linq;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    /// <summary>
    /// Wave drift loads for all headings at one wave period.
    /// </summary>
    public class AQWAWaveDriftLoadsByHeading
    {
        private Dictionary<double, AQWAWaveDriftLoads> _data;
        public AQWAWaveDriftLoadsByHeading()
        {
            _data = new Dictionary<double, AQWAWaveDriftLoads>();
        }

        /// <summary>
        /// Every DOF in qtfsByDOF is indexed, so each one must hold an entry for periodIndex and
        /// headingIndex, even though only three are stored.
        /// </summary>
        public AQWAWaveDriftLoads AddHeading(int periodIndex, int headingIndex, double heading, double[][][] qtfsByDOF)
        {
            AQWAWaveDriftLoads waveDriftLoads = new AQWAWaveDriftLoads();
            
            //select and transfer only DOFs that we need from rawWaveLoads
            //currently these are Surge, Sway, and Moment.
            //Given Order [0][1][2][3][4][5] Have to select Value from [0][1][5]
            for (int dof = 0; dof < qtfsByDOF.Length; dof++)
            {
                waveDriftLoads.AddNewMagnitude(dof, qtfsByDOF[dof][periodIndex][headingIndex]);
            }

            // A repeated heading replaces the earlier entry.
            _data[heading] = waveDriftLoads;
                        
            return waveDriftLoads;
        }

        public List<string> GetQTFsByHeading()
        {
            // Each line is the heading to two decimals, followed by the loads' own ToString text.
            return _data.Select(qtf=> $"{qtf.Key:0.00}, {qtf.Value}").ToList();
        }
    }
}

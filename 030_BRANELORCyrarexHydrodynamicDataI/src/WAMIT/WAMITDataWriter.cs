using System.Collections.Generic;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA;
using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.WAMIT
{
    /// <summary>
    /// Writes converted WAMIT results (keyed by frequency) as data files. The force RAO file
    /// takes the Haskind or the diffraction exciting forces.
    /// </summary>
    class WAMITDataWriter
    {
        public WAMITDataWriter(WAMITFile wamitF, string userOut, bool haskind)
        {
            // userOut is prefixed directly, so it must already end with a path separator.
            FBOutputFiles fbOutFile = new FBOutputFiles(wamitF.FBStiffnessCoefficients);
            fbOutFile.Save(fbOutFile.FloatingBodyFile.ToString(), userOut + "Hydrodynamic_Stiffness.dat");

            AddedMassFile amfile = new AddedMassFile();
            RadiationDampingFile rdfile = new RadiationDampingFile();
            List<string> forceRAOs = new List<string>();
            List<string> displacementRAOs = new List<string>();
            List<string> qtfs = new List<string>();
            foreach (var f in wamitF.Wdp.Keys)
            {
                WAMITDataByPeriod curP = wamitF.Wdp[f];
                amfile.AddNewFrequency(f, curP.AMCoefficients);
                rdfile.AddNewFrequency(f, curP.RDCoefficients);

                WAMITResponseByHeading excitation = haskind ? curP.HaskindForceRAOs : curP.DiffractionFORCERAOs;
                AQWADataWriter.GetAQWADatabyPeriod(f, excitation.GetWAMITDataByHeading(1, excitation), forceRAOs);
                AQWADataWriter.GetAQWADatabyPeriod(f, curP._responceAmplitudes.GetWAMITDataByHeading(3, curP._responceAmplitudes), displacementRAOs);
                AQWADataWriter.GetAQWADatabyPeriod(f, curP.QTFCoefficients.GetWAMITDataByHeading(2, curP.QTFCoefficients), qtfs);
            }

            AMOutputFiles amOutFile = new AMOutputFiles(amfile);
            amOutFile.Save(amOutFile.ToString(), userOut + "Added_Mass.dat");
            RDOutputFiles rdOutFile = new RDOutputFiles(rdfile);
            rdOutFile.Save(rdOutFile.ToString(), userOut + "Radiation_Damping.dat");
            FROutputFiles frOutFile = new FROutputFiles(Sorter.SortRAOs(forceRAOs));
            frOutFile.Save(frOutFile.ToString(), userOut + "Force_RAOs.dat");
            FROutputFiles drOutFile = new FROutputFiles(Sorter.SortRAOs(displacementRAOs));
            drOutFile.Save(drOutFile.ToString(), userOut + "Displacements_RAOs.dat");
            QTFOutputFiles qtfOutFile = new QTFOutputFiles(Sorter.SortRAOs(qtfs));
            qtfOutFile.Save(qtfOutFile.ToString(), userOut + "Wave_Drift_Loads.dat");
        }
    }
}

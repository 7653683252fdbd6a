using System.Collections.Generic;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.AQWA
{
    /// <summary>
    /// Writes the AQWA results as data files: the stiffness always, the other files when their
    /// section was found in the listing.
    /// </summary>
    class AQWADataWriter
    {
        public AQWADataWriter(AQWAFile aqwaF, string userOut)
        {
            // userOut is prefixed directly, so it must already end with a path separator.
            FBOutputFiles fbOutFile = new FBOutputFiles(aqwaF.FBStiffnessCoefficients);
            fbOutFile.Save(fbOutFile.FloatingBodyFile.ToString(), userOut + "Hydrodynamic_Stiffness.dat");

            AddedMassFile amfile = new AddedMassFile();
            RadiationDampingFile rdfile = new RadiationDampingFile();
            List<string> forceRAOs = new List<string>();
            List<string> displacementRAOs = new List<string>();
            List<string> waveDriftLoads = new List<string>();
            foreach (var p in aqwaF.AQWAdp.Keys)
            {
                AQWADataByPeriod curP = aqwaF.AQWAdp[p];
                amfile.AddNewFrequency(p, curP.AMCoefficients);
                rdfile.AddNewFrequency(p, curP.RDCoefficients);
                GetAQWADatabyPeriod(p, curP.forceRAOs.GetRAOByHeading(curP.forceRAOs), forceRAOs);
                GetAQWADatabyPeriod(p, curP._displacementRAOs.GetRAOsByHeading(), displacementRAOs);
                GetAQWADatabyPeriod(p, curP._waveDriftLoads.GetQTFsByHeading(), waveDriftLoads);
            }

            if (aqwaF.AmFlag)
            {
                AMOutputFiles amOutFile = new AMOutputFiles(amfile);
                amOutFile.Save(amOutFile.ToString(), userOut + "Added_Mass.dat");
            }
            if (aqwaF.RdFlag)
            {
                RDOutputFiles rdOutFile = new RDOutputFiles(rdfile);
                rdOutFile.Save(rdOutFile.ToString(), userOut + "Radiation_Damping.dat");
            }
            if (aqwaF.FrRAOFlag)
            {
                FROutputFiles frOutFile = new FROutputFiles(Sorter.SortRAOs(forceRAOs));
                frOutFile.Save(frOutFile.ToString(), userOut + "Force_RAOs.dat");
            }
            if (aqwaF.HasDisplacementData)
            {
                FROutputFiles drOutFile = new FROutputFiles(Sorter.SortRAOs(displacementRAOs));
                drOutFile.Save(drOutFile.ToString(), userOut + "Displacements_RAOs.dat");
            }
            if (aqwaF.HasWaveDriftLoadsData)
            {
                QTFOutputFiles qtfOutFile = new QTFOutputFiles(Sorter.SortRAOs(waveDriftLoads));
                qtfOutFile.Save(qtfOutFile.ToString(), userOut + "Wave_Drift_Loads.dat");
            }
        }

        /// <summary>
        /// Inserts the period after the first comma of each row, changing linesbyH in place and
        /// appending to linesbyHP. "30, 1.2" with 0.8 becomes "30, 0.8,  1.2".
        /// </summary>
        public static void GetAQWADatabyPeriod(double freq, List<string> linesbyH, List<string> linesbyHP)
        {
            int len = linesbyH.Count;
            for (int h = 0; h < len; h++)
            {
                int ind = linesbyH[h].IndexOf(',') + 1;
                string str = ' ' + freq.ToString() + ", ";
                linesbyH[h] = linesbyH[h].Insert(ind, str);
                linesbyHP.Add(linesbyH[h]);
            }
        }
    }
}

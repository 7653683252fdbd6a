/*
 * Converts a fully loaded NEMOHFile into output files, doing all the work in the constructor. The
 * stiffness file is written first. Every period's added mass and damping are then collected, and
 * its excitation RAOs are flattened into text lines with the period key inserted after the
 * heading. Those lines are sorted, and the files are written. userOut is prepended directly to
 * each file name, so a folder path must end with a separator.
 */
using System.Collections.Generic;

using BRANELOR.Cyrarex.HydrodynamicDataImporter.Common;

namespace BRANELOR.Cyrarex.HydrodynamicDataImporter.NEMOH
{
    class NEMOHDataWriter
    {
        /// <summary>
        /// These defaults are replaced only where the constructor has data; otherwise an empty
        /// object is what gets saved.
        /// </summary>
        public FBOutputFiles FBoutFile = new FBOutputFiles();
        public AMOutputFiles AMoutFile = new AMOutputFiles();
        public RDOutputFiles RDoutFile = new RDOutputFiles();
        public FROutputFiles FRoutFile = new FROutputFiles();
        public QTFOutputFiles QTFoutFile = new QTFOutputFiles();

        public NEMOHDataWriter(NEMOHFile nemohF, string userOut)
        {
            FBoutFile = new FBOutputFiles(nemohF.FBStiffnessCoefficients);
            FBoutFile.Save(FBoutFile.FloatingBodyFile.ToString(), userOut + "Hydrodynamic_Stiffness.dat");

            NEMOHDataByPeriod curP = new NEMOHDataByPeriod();
            AddedMassFile amfile = new AddedMassFile();
            RadiationDampingFile rdfile = new RadiationDampingFile();
            List<string> forceRAOsLines = new List<string>();
            List<string> theRAOs = new List<string>();
            foreach (var p in nemohF.NEMOHdp.Keys)
            {
                curP = nemohF.NEMOHdp[p];
                amfile.AddNewFrequency(p, curP.AMCoefficients);
                rdfile.AddNewFrequency(p, curP.RDCoefficients);

                NEMOHForceRAOs fRAOs = curP.ExcitationForceRAOS;
                // GetRAOByHeading reads from its argument, so passing fRAOs itself yields one line
                // per heading of this period.
                forceRAOsLines = fRAOs.GetRAOByHeading(fRAOs);

                GetAQWADatabyPeriod(p, forceRAOsLines, theRAOs);
                theRAOs.ToString();
            }
            theRAOs = Sorter.SortRAOs(theRAOs);

            // Added mass and damping files are written only when RadiationCoefficients.tec had
            // lines.
            if (nemohF.rcFlag)
            {
                AMoutFile = new AMOutputFiles(amfile);
                AMoutFile.Save(AMoutFile.ToString(), userOut + "Added_Mass.dat");
                RDoutFile = new RDOutputFiles(rdfile);
                RDoutFile.Save(RDoutFile.ToString(), userOut + "Radiation_Damping.dat");
            }
            if (nemohF.frRAOFlag)
            {
                FRoutFile = new FROutputFiles(theRAOs);
            }
            // Force_RAOs.dat is written even without excitation data, using the default
            // FROutputFiles.
            FRoutFile.Save(FRoutFile.ToString(), userOut + "Force_RAOs.dat");
        }

        /// <summary>
        /// Inserts " freq, " right after the first comma of each line, changing linesbyH in place
        /// and appending it to linesbyHP: "30, 1.2" with freq 0.5 becomes "30, 0.5,  1.2"; a line
        /// without a comma gets the text at its start.
        /// </summary>
        public void GetAQWADatabyPeriod(double freq, List<string> linesbyH, List<string> linesbyHP)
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

// Stand-in for the Agilent MassHunter data access library, a vendor SDK for MassHunter .d data folders that this
// machine does not have. It reads nothing: OpenDataFile throws NotSupportedException saying so. The types carry the
// members 048's AgilentMassHunterDataReader uses.
using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    public enum ChromType { MultipleReactionMode }

    public interface IRange
    {
        double Start { get; }
    }

    /// <summary>Which chromatograms to extract.</summary>
    public interface IBDAChromFilter
    {
        ChromType ChromatogramType { get; set; }
        bool ExtractOneChromatogramPerScanSegment { get; set; }
    }

    public class BDAChromFilter : IBDAChromFilter
    {
        public ChromType ChromatogramType { get; set; }
        public bool ExtractOneChromatogramPerScanSegment { get; set; }
    }

    /// <summary>One chromatogram: times in minutes, intensities, and for MRM the precursor (MZOfInterest) and product
    /// (MeasuredMassRange) m/z.</summary>
    public interface IBDAChromData
    {
        double[] XArray { get; }
        float[] YArray { get; }
        IRange[] MZOfInterest { get; }
        IRange MeasuredMassRange { get; }
    }

    public interface IMsdrDataReader
    {
        bool OpenDataFile(string dataFolder);
        IBDAChromData[] GetChromatogram(IBDAChromFilter filter);
        void CloseDataFile();
    }

    public class MassSpecDataReader : IMsdrDataReader
    {
        public bool OpenDataFile(string dataFolder)
        {
            throw new NotSupportedException("The Agilent MassHunter data access library is not installed on this machine: " + dataFolder + " can't be read.");
        }

        public IBDAChromData[] GetChromatogram(IBDAChromFilter filter)
        {
            return new IBDAChromData[0];
        }

        public void CloseDataFile()
        {
        }
    }
}

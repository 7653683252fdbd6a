// Stand-in for the Shimadzu LabSolutions data reader, a vendor SDK for LabSolutions .lcd files that this machine does
// not have. It reads nothing: DataObject.IO.LoadData throws NotSupportedException saying so, which LcdDataReader
// reports ("Failure LoadSample(): ...") and answers with no sample. The types carry the members LcdDataReader uses.
using System;
using System.Collections.Generic;
using Shimadzu.LabSolutions.IO.Data;
using Shimadzu.LabSolutions.IO.Generic;
using Shimadzu.LabSolutions.IO.Generic.Param;
using Shimadzu.LabSolutions.IO.Generic.Param.MS;
using Shimadzu.LabSolutions.IO.XMLQuantitative;

namespace Shimadzu.LabSolutions.IO
{
    public enum IoModuleResult { SUCCESS, FAILURE }

    /// <summary>One LabSolutions data file: its loader, MS data and quantitative results.</summary>
    public class DataObject
    {
        public IoModule IO { get; } = new IoModule();
        public MassData MS { get; } = new MassData();
        public QuantitativeData Quantitative { get; } = new QuantitativeData();
    }

    public class IoModule
    {
        public IoModuleResult LoadData(string filePath)
        {
            throw new NotSupportedException("The Shimadzu LabSolutions data reader is not installed on this machine: " + filePath + " can't be read.");
        }
    }
}

namespace Shimadzu.LabSolutions.IO.Generic
{
    public class MassData
    {
        public MassParameters Parameters { get; } = new MassParameters();
        public MassChromatograms Chromatogram { get; } = new MassChromatograms();
    }
}

namespace Shimadzu.LabSolutions.IO.Generic.Param
{
    /// <summary>The MS method of a loaded file (nothing is ever loaded here).</summary>
    public class MassParameters
    {
        public void GetEventInfo(out List<MassEventInfo> events)
        {
            events = new List<MassEventInfo>();
        }

        public void GetMassRawRange(ref int startMassRaw, ref int endMassRaw, int segment, int eventNumber)
        {
        }
    }
}

namespace Shimadzu.LabSolutions.IO.Generic.Param.MS
{
    /// <summary>One MS event (segment, event, m/z range in raw units of 1/10000, channel, collision energy).</summary>
    public class MassEventInfo
    {
        public int Segment { get; set; }
        public int Event { get; set; }
        public int StartMz { get; set; }
        public int EndMz { get; set; }
        public int Channel { get; set; }
        public string AnalysisMode { get; set; }
        public double CE { get; set; }
    }

    /// <summary>The m/z transition whose chromatogram is asked for.</summary>
    public class MzTransition
    {
        public int Segment { get; set; }
        public int Event { get; set; }
        public int StartMass { get; set; }
        public int StartMassRaw { get; set; }
        public int EndMass { get; set; }
        public int EndMassRaw { get; set; }
        public int Channel { get; set; }
    }
}

namespace Shimadzu.LabSolutions.IO.Data
{
    public class MassChromatograms
    {
        public IoModuleResult GetChromatogrambyEvent(out MassChromatogramObject chromatogram, MzTransition transition, bool arg1, bool arg2)
        {
            chromatogram = null;
            return IoModuleResult.FAILURE;
        }
    }

    /// <summary>A chromatogram: retention times in ms, intensities.</summary>
    public class MassChromatogramObject
    {
        public int[] RetTimeList { get; set; }
        public double[] ChromIntList { get; set; }
    }
}

namespace Shimadzu.LabSolutions.IO.XMLQuantitative
{
    public class QuantitativeData
    {
        public MassQuantitative MS { get; } = new MassQuantitative();
    }

    public class MassQuantitative
    {
        public void GetCompoundTableAndResult(out MassCompoundResults result, MassEventInfo eventInfo)
        {
            result = null;
        }
    }

    /// <summary>The compound-table entry of an event.</summary>
    public class MassCompoundResults
    {
        public string Name { get; set; }
    }
}

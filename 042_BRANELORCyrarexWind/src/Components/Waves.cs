using System.Collections.Generic;
using System.Xml.Linq;
using BRANELOR.Cyrarex.DataModels;
using BRANELOR.Cyrarex.Wind.OutputView;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// One regular wave of a wave component: amplitude (m), period (s), direction and phase
    /// (deg). A value not set is null.
    /// </summary>
    public class RegularWave : BaseData
    {
        public const string XML_ROOT_NODE = "RegularWave";

        private double? _amplitude;
        private double? _period;
        private double? _direction;
        private double? _phase;

        public double? Amplitude { get { return _amplitude; } set { SetPropertyValue("Amplitude", ref _amplitude, value, false); } }
        public double? Period { get { return _period; } set { SetPropertyValue("Period", ref _period, value, false); } }
        public double? Direction { get { return _direction; } set { SetPropertyValue("Direction", ref _direction, value, false); } }
        public double? Phase { get { return _phase; } set { SetPropertyValue("Phase", ref _phase, value, false); } }

        public override XElement Save()
        {
            var element = new XElement(XML_ROOT_NODE);
            AddToXMLElementAsElement(element, "Amplitude", Amplitude);
            AddToXMLElementAsElement(element, "Period", Period);
            AddToXMLElementAsElement(element, "Direction", Direction);
            AddToXMLElementAsElement(element, "Phase", Phase);
            return element;
        }

        public override void Load(XElement element)
        {
            Amplitude = LoadXMLValueAsNullableDouble(element, "Amplitude");
            Period = LoadXMLValueAsNullableDouble(element, "Period");
            Direction = LoadXMLValueAsNullableDouble(element, "Direction");
            Phase = LoadXMLValueAsNullableDouble(element, "Phase");
            IsDirty = false;
        }

        public IEnumerable<IOutputEntry> GenerateReport()
        {
            var report = new List<IOutputEntry>();
            WaveReport.Require(report, this, "Regular Wave Amplitude", Amplitude);
            WaveReport.Require(report, this, "Regular Wave Period", Period);
            WaveReport.Require(report, this, "Regular Wave Direction", Direction);
            WaveReport.Require(report, this, "Regular Wave Phase", Phase);
            return report;
        }
    }

    /// <summary>
    /// One JONSWAP sea state of a wave component, with the values of the engine's HSTPGAMMA line:
    /// significant height (m), peak period (s), peakedness, frequency increment and cut-off (Hz),
    /// number of harmonics and of directions, dominant direction (deg) and spreading exponent.
    /// </summary>
    public class JonswapWave : BaseData
    {
        public const string XML_ROOT_NODE = "JonswapWave";

        private double? _hs;
        private double? _tp;
        private double? _peakedness;
        private double? _maxFrequencyIncrement;
        private double? _cutOffFrequency;
        private int? _numberOfHarmonics;
        private int? _numberOfWaveDirections;
        private double? _dominantDirection;
        private double? _waveSpreadingExponent;

        public double? Hs { get { return _hs; } set { SetPropertyValue("Hs", ref _hs, value, false); } }
        public double? Tp { get { return _tp; } set { SetPropertyValue("Tp", ref _tp, value, false); } }
        public double? Peakedness { get { return _peakedness; } set { SetPropertyValue("Peakedness", ref _peakedness, value, false); } }
        public double? MaxFrequencyIncrement { get { return _maxFrequencyIncrement; } set { SetPropertyValue("MaxFrequencyIncrement", ref _maxFrequencyIncrement, value, false); } }
        public double? CutOffFrequency { get { return _cutOffFrequency; } set { SetPropertyValue("CutOffFrequency", ref _cutOffFrequency, value, false); } }
        public int? NumberOfHarmonics { get { return _numberOfHarmonics; } set { SetPropertyValue("NumberOfHarmonics", ref _numberOfHarmonics, value, false); } }
        public int? NumberOfWaveDirections { get { return _numberOfWaveDirections; } set { SetPropertyValue("NumberOfWaveDirections", ref _numberOfWaveDirections, value, false); } }
        public double? DominantDirection { get { return _dominantDirection; } set { SetPropertyValue("DominantDirection", ref _dominantDirection, value, false); } }
        public double? WaveSpreadingExponent { get { return _waveSpreadingExponent; } set { SetPropertyValue("WaveSpreadingExponent", ref _waveSpreadingExponent, value, false); } }

        public override XElement Save()
        {
            var element = new XElement(XML_ROOT_NODE);
            AddToXMLElementAsElement(element, "Hs", Hs);
            AddToXMLElementAsElement(element, "Tp", Tp);
            AddToXMLElementAsElement(element, "Peakedness", Peakedness);
            AddToXMLElementAsElement(element, "MaxFrequencyIncrement", MaxFrequencyIncrement);
            AddToXMLElementAsElement(element, "CutOffFrequency", CutOffFrequency);
            AddToXMLElementAsElement(element, "NumberOfHarmonics", NumberOfHarmonics);
            AddToXMLElementAsElement(element, "NumberOfWaveDirections", NumberOfWaveDirections);
            AddToXMLElementAsElement(element, "DominantDirection", DominantDirection);
            AddToXMLElementAsElement(element, "WaveSpreadingExponent", WaveSpreadingExponent);
            return element;
        }

        public override void Load(XElement element)
        {
            Hs = LoadXMLValueAsNullableDouble(element, "Hs");
            Tp = LoadXMLValueAsNullableDouble(element, "Tp");
            Peakedness = LoadXMLValueAsNullableDouble(element, "Peakedness");
            MaxFrequencyIncrement = LoadXMLValueAsNullableDouble(element, "MaxFrequencyIncrement");
            CutOffFrequency = LoadXMLValueAsNullableDouble(element, "CutOffFrequency");
            NumberOfHarmonics = (int?)element.Element("NumberOfHarmonics");
            NumberOfWaveDirections = (int?)element.Element("NumberOfWaveDirections");
            DominantDirection = LoadXMLValueAsNullableDouble(element, "DominantDirection");
            WaveSpreadingExponent = LoadXMLValueAsNullableDouble(element, "WaveSpreadingExponent");
            IsDirty = false;
        }

        public IEnumerable<IOutputEntry> GenerateReport()
        {
            var report = new List<IOutputEntry>();
            WaveReport.Require(report, this, "JONSWAP Significant Wave Height", Hs);
            WaveReport.Require(report, this, "JONSWAP Peak Period", Tp);
            WaveReport.Require(report, this, "JONSWAP Peakedness", Peakedness);
            WaveReport.Require(report, this, "JONSWAP Maximum Frequency Increment", MaxFrequencyIncrement);
            WaveReport.Require(report, this, "JONSWAP Cut-Off Frequency", CutOffFrequency);
            WaveReport.Require(report, this, "JONSWAP Number of Harmonics", NumberOfHarmonics);
            WaveReport.Require(report, this, "JONSWAP Number of Wave Directions", NumberOfWaveDirections);
            WaveReport.Require(report, this, "JONSWAP Dominant Direction", DominantDirection);
            WaveReport.Require(report, this, "JONSWAP Wave Spreading Exponent", WaveSpreadingExponent);
            return report;
        }
    }

    internal static class WaveReport
    {
        /// <summary>
        /// An error entry for a value that is not set, worded as the components' own checks.
        /// </summary>
        public static void Require<T>(List<IOutputEntry> report, object source, string descriptor, T? value) where T : struct
        {
            if (value == null)
                report.Add(new OutputEntryVM(string.Format("{0} must be specified.", descriptor), EntryImportance.Error, source));
        }
    }
}

// Stand-in for the Reifycs Hive data access library, a vendor SDK for Hive .hmd result files that this machine does
// not have. It reads nothing: an opened HiveFile says so on the console and holds one measurement with no analyses, so
// HiveDataReader gives a sample without compounds. The types carry the members 048's HiveDataReader uses.
using System;
using System.Collections.Generic;
using Reifycs.Hive.DataAccess.Quan;

namespace Reifycs.Hive.DataAccess
{
    /// <summary>An open Hive file: its measurements.</summary>
    public class HiveFile : IDisposable
    {
        public HiveFile(string filePath)
        {
            Console.WriteLine("The Reifycs Hive data access library is not installed on this machine: " + filePath + " can't be read.");
        }

        public List<Measurement> MeasurementCollection { get; } = new List<Measurement> { new Measurement() };

        public void Dispose()
        {
        }
    }

    /// <summary>One measurement: its quantitative analyses (one per transition).</summary>
    public class Measurement
    {
        public List<QuanAnalysis> QuanAnalysisCollection { get; } = new List<QuanAnalysis>();
    }
}

namespace Reifycs.Hive.DataAccess.Quan
{
    public class QuanAnalysis
    {
        public string QuanAnalysisType { get; set; }
        public string CompoundName { get; set; }
        public double CollisionEnergy { get; set; }
        public string Polarity { get; set; }
        public double Q1 { get; set; }
        public double Q3 { get; set; }
        public List<ChromatogramPoint> ChromatogramPointCollection { get; } = new List<ChromatogramPoint>();
    }

    public class ChromatogramPoint
    {
        public double RetentionTime { get; set; }
        public double Intensity { get; set; }
    }
}

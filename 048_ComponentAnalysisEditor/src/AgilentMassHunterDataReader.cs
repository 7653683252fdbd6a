using Agilent.MassSpectrometry.DataAnalysis;
using System;
using System.Collections.Generic;
using System.IO;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Reads an Agilent MassHunter .d data folder into a Sample with one CompoundData per MRM
    /// chromatogram.
    /// </summary>
    class AgilentMassHunterDataReader : IDataReader
    {
        /// <summary>
        /// Any failure is logged to the console and returns null, as in the other readers. X is
        /// the retention time in minutes, Y the intensity.
        /// </summary>
        public Sample ReadSample(string filePath)
        {
            string sampleName = Path.GetFileNameWithoutExtension(filePath);
            List<CompoundData> compoundDataList = new List<CompoundData>();
            try
            {
                if (!Directory.Exists(filePath)) throw new DirectoryNotFoundException();

                IMsdrDataReader reader = new MassSpecDataReader();
                if (!reader.OpenDataFile(filePath)) throw new InvalidDataException();
                try
                {
                    IBDAChromFilter filter = new BDAChromFilter();
                    filter.ChromatogramType = ChromType.MultipleReactionMode;
                    filter.ExtractOneChromatogramPerScanSegment = true;

                    foreach (IBDAChromData chrom in reader.GetChromatogram(filter))
                    {
                        var data = new Arction.Wpf.Charting.SeriesPoint[chrom.XArray.Length];
                        for (int i = 0; i < data.Length; i++)
                        {
                            data[i].X = chrom.XArray[i];
                            data[i].Y = chrom.YArray[i];
                        }

                        // Zero-based ids like the Hive reader; the name keeps the space-separated
                        // "Q1=.. Q3=.." tokens that SimpleAreaReader parses.
                        string compName = "##MRM Q1=" + chrom.MZOfInterest[0].Start + " Q3=" + chrom.MeasuredMassRange.Start;
                        CompoundData cmpData = new CompoundData(new Compound(compName, compoundDataList.Count));
                        cmpData.SeriesPoints = data;
                        compoundDataList.Add(cmpData);
                    }
                }
                finally
                {
                    reader.CloseDataFile();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Failure LoadSample():" + e.Message);
                return null;
            }
            Sample sample = new Sample(sampleName, compoundDataList);
            sample.UpdateMap();
            return sample;
        }
    }
}

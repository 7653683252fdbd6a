/*
 * Loads chromatogram traces through the Hive data-access library and serves them to the editor as
 * an IDataReader. ReadSample opens the file and reads only its first measurement. It turns each
 * quantitative analysis in that measurement into a CompoundData whose label packs the analysis
 * settings after a "##" marker, then wraps the list in a Sample and calls UpdateMap on it before
 * returning. ReadFile walks every measurement in the file but builds nothing: it only prints the
 * same settings and each retention-time and intensity pair to the console.
 */
using Reifycs.Hive.DataAccess;
using Reifycs.Hive.DataAccess.Quan;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ComponentAnalysisEditor
{
    class HiveDataReader : IDataReader
    {
        /// <summary>
        /// Any exception while reading reaches the caller after the file is disposed; nothing here
        /// turns a failure into a null Sample.
        /// </summary>
        public Sample ReadSample(string filePath)
        {
            // The sample name is the file name without folder or extension, so "run01.ext" becomes
            // "run01".
            string sampleName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            List<CompoundData> compoundDataList = new List<CompoundData>();
            // The HiveFile is disposed once the analyses have been read, as in ReadFile, so the
            // file handle is released.
            var measurement = new HiveFile(filePath);
            try
            {
            int numOfMeasure = measurement.MeasurementCollection.Count;

            // Only the first measurement is read, and any further measurements in the file are
            // ignored.
            Measurement msData = measurement.MeasurementCollection[0];
            for (int index = 0; index < msData.QuanAnalysisCollection.Count; index++)
            {
                var quanAnalysis = msData.QuanAnalysisCollection[index];
                // The compound id is the analysis index, so ids run 0, 1, 2 in file order, the
                // same 0-based scheme LcdDataReader produces.
                int compId = index;
                Console.WriteLine(string.Format("\nReading QuanAnalysis. Index: {0}", index));
                Console.WriteLine(string.Format("{0}: {1}", "QuanAnalysisType", quanAnalysis.QuanAnalysisType));
                Console.WriteLine("CompoundName: " + quanAnalysis.CompoundName);
                Console.WriteLine(string.Format("{0}: {1}", "CollisionEnergy", quanAnalysis.CollisionEnergy));
                Console.WriteLine(string.Format("{0}: {1}", "Polarity", quanAnalysis.Polarity));
                Console.WriteLine(string.Format("{0}: {1}", "Q1", quanAnalysis.Q1));
                Console.WriteLine(string.Format("{0}: {1}", "Q3", quanAnalysis.Q3));
                // For an analysis named Caffeine with Q1 195.1, Q3 138.1 and CE 25, the label
                // reads "Caffeine##<type> Q1=195.1 Q3=138.1 <polarity> CE=25". SimpleAreaReader
                // later splits it on spaces to recover the Q1, Q3 and CE values, and uses the text
                // before "##" as a default comment.
                string compName = quanAnalysis.CompoundName + "##" + quanAnalysis.QuanAnalysisType.ToString() + " Q1=" + quanAnalysis.Q1.ToString() + " Q3=" + quanAnalysis.Q3.ToString() + " " + quanAnalysis.Polarity.ToString() + " CE=" + quanAnalysis.CollisionEnergy.ToString();

                Arction.Wpf.Charting.SeriesPoint[] data = null;
                // The array is sized to the point count, so chromatogram points map one to one
                // onto series points in file order, with X the retention time and Y the intensity.
                data = new Arction.Wpf.Charting.SeriesPoint[quanAnalysis.ChromatogramPointCollection.Count];
                int i = 0;
                foreach (ChromatogramPoint point in quanAnalysis.ChromatogramPointCollection)
                {
                    data[i] = new Arction.Wpf.Charting.SeriesPoint();
                    data[i].X = point.RetentionTime;
                    data[i].Y = point.Intensity;
                    i++;
                }

                CompoundData cmpData = new CompoundData(new Compound(compName, compId));
                cmpData.SeriesPoints = data;
                if (cmpData != null)
                {
                    compoundDataList.Add(cmpData);
                }
            }
            }
            finally
            {
                measurement.Dispose();
            }
            Sample sample = new Sample(sampleName, compoundDataList);
            sample.UpdateMap();
            return sample;
        }

        /// <summary>
        /// Diagnostic dump that visits every measurement, unlike ReadSample, and returns nothing.
        /// </summary>
        public static void ReadFile(string hiveFilePath)
        {

            var measurement = new HiveFile(hiveFilePath);

            Console.WriteLine("\nReading Hive File: " + hiveFilePath);

            int numOfMeasure = measurement.MeasurementCollection.Count;
            Console.WriteLine(string.Format("\nNubmer of Measurement Collection: {0}", numOfMeasure));

            for (int msIndex = 0; msIndex < numOfMeasure; msIndex++)
            {
                Measurement msData = measurement.MeasurementCollection[msIndex];

                Console.WriteLine(string.Format("\nNumber of QuanAnalysisCollection: {0}", msData.QuanAnalysisCollection.Count));
                for (int index = 0; index < msData.QuanAnalysisCollection.Count; index++)
                {
                    var quanAnalysis = msData.QuanAnalysisCollection[index];
                    Console.WriteLine(string.Format("\nReading QuanAnalysis. Index: {0}", index));
                    Console.WriteLine(string.Format("{0}: {1}", "QuanAnalysisType", quanAnalysis.QuanAnalysisType));
                    Console.WriteLine("CompoundName: " + quanAnalysis.CompoundName);
                    Console.WriteLine(string.Format("{0}: {1}", "CollisionEnergy", quanAnalysis.CollisionEnergy));
                    Console.WriteLine(string.Format("{0}: {1}", "Polarity", quanAnalysis.Polarity));
                    Console.WriteLine(string.Format("{0}: {1}", "Q1", quanAnalysis.Q1));
                    Console.WriteLine(string.Format("{0}: {1}", "Q3", quanAnalysis.Q3));


                    Console.WriteLine(string.Format("Number of Chromatogram Points: {0}",
                        quanAnalysis.ChromatogramPointCollection.Count));
                    foreach (ChromatogramPoint point in quanAnalysis.ChromatogramPointCollection)
                    {
                        Console.WriteLine(string.Format("{0}\t{1}", point.RetentionTime, point.Intensity));
                    }
                }
            }

            measurement.Dispose();
        }
    }
}

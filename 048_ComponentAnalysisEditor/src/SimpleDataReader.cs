/*
 * Parses a text dump of chromatograms into a Sample named after the file. ReadSample skips the
 * header through ReadSampleMetaData, then calls ReadConpoundData again and again on the same
 * reader, each call consuming one chromatogram block, until a call returns null at end of input.
 * Lines are split at ':' and keyed by their first field, and numeric arrays are parsed with the
 * invariant culture. Any exception while reading is written to the console and yields a null
 * sample.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ComponentAnalysisEditor
{
    internal class SimpleDataReader : IDataReader
    {
        public Sample ReadSample(string filePath)
        {
            // For "data/run1.txt" the sample name is "run1".
            string name = Path.GetFileNameWithoutExtension(filePath);
            List<CompoundData> data = new List<CompoundData>();

            try
            {
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException();
                }

                SortedDictionary<int, Compound> compounds = new SortedDictionary<int, Compound>();

                using (TextReader reader = File.OpenText(filePath))
                {
                    ReadSampleMetaData(reader);

                    while (true)
                    {
                        CompoundData compoundData = ReadConpoundData(reader);
                        if (compoundData != null) data.Add(compoundData);
                        else break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"Failure LoadDefinition():" + e.Message);
                return null;
            }

            // UpdateMap runs outside the try block, so duplicate compound ids throw to the caller
            // instead of producing null.
            Sample sample = new Sample(name, data);
            sample.UpdateMap();
            return sample;
        }
        /// <summary>
        /// Reads lines until one whose first field contains "chromatogramList", then until one
        /// whose first field is exactly "cvParam", leaving the reader just after that line.
        /// Reaching end of input first throws InvalidDataException, which ReadSample turns into a
        /// null sample. The returned object holds no parsed values.
        /// </summary>
        private SampleMetaData ReadSampleMetaData(TextReader reader)
        {
            SampleMetaData metaData = new SampleMetaData();

            bool flag = false;
            while (true)
            {
                string? line = reader.ReadLine();
                if (line == null) throw new InvalidDataException("Invalid Meta Data");

                string[] values = line.Trim().Split(':');

                

                if (flag == false)
                {
                    if (values[0].Contains("chromatogramList"))
                    {
                        flag = true;
                    }
                }
                else
                {
                    if (values[0] == "cvParam") break;
                }
            }

            return metaData;
        }

        /// <summary>
        /// A "chromatogram" line ends the block only after the first line of the call, so a header
        /// read first is skipped, while the next block's header stops this block and is consumed
        /// with it. Returns null only at end of input, so a block cut off by the end of the file is
        /// dropped.
        /// </summary>
        private CompoundData ReadConpoundData(TextReader reader)
        {
            string id = "";
            int index = 0;
            // Local to each call, so every block starts with no time scaling.
            double time_unit = 1;
            Arction.Wpf.Charting.SeriesPoint[] points = null;

            bool flag = true;
            while (true)
            {
                string? line = reader.ReadLine();
                if (line == null) return null;
                string original_line = line;
                line = line.Trim();

                string[] values = line.Split(':');

                // The id keeps everything after its first three characters, so an id that contains
                // ':' stays whole.
                if (values[0] == "index") index = int.Parse(values[1]);
                else if (values[0] == "id") id = line.Remove(0, 3).Trim();
                else if (values[0] == "chromatogram") // chromatogram
                {
                    if (!flag) break;
                }
                else if (values[0] == "defaultArrayLength")
                {
                    int num = int.Parse(values[1]);
                    if (num == 0) points = new Arction.Wpf.Charting.SeriesPoint[num];
                }
                else if (values[0] == "binaryDataArray")
                {
                    // The line after "binaryDataArray" names the array, and the line after that
                    // holds its values; "second" in the name line makes X values divided by 60.
                    string? line_temp = reader.ReadLine();
                    if (line_temp == null) throw new InvalidDataException("Invalid binaryDataArray");
                    string[] values_temp = line_temp.Trim().Split(':');
                    if (values_temp[1].Contains("time array"))
                    {
                        string? line_temp2 = reader.ReadLine();
                        if (line_temp2 == null) throw new InvalidDataException("Invalid time array");
                        string[] values_temp2 = line_temp2.Trim().Split(':');

                        if (values_temp[1].Contains("time array"))
                        {
                            if (line_temp.Contains("second"))
                            {
                                time_unit = 60;
                            }

                            // For a value line "v: [3] 0.5 1.0 1.5", the second field split at
                            // spaces gives "", "[3]", "0.5", "1.0", "1.5", so num is 3 and points
                            // 0 to 2 get X from the remaining items.
                            string[] subsubvalues = values_temp2[1].Split(' ');
                            int num = int.Parse(subsubvalues[1].Trim(new char[] { '[', ']' }));
                            // Whichever array arrives first allocates points from its own count,
                            // and the other array fills the same entries by index.
                            if (points == null) points = new Arction.Wpf.Charting.SeriesPoint[num];
                            for(int i = 2; i < subsubvalues.Length; i++)
                            {
                                points[i - 2].X = double.Parse(subsubvalues[i], CultureInfo.InvariantCulture) / time_unit;
                            }


                        }
                    }
                    else if (values_temp[1].Contains("intensity array"))
                    {
                        
                        string? line_temp2 = reader.ReadLine();
                        if (line_temp2 == null) throw new InvalidDataException("Invalid intensity array");
                        string[] values_temp2 = line_temp2.Trim().Split(':');

                        string[] subsubvalues = values_temp2[1].Split(' ');

                        int num = int.Parse(subsubvalues[1].Trim(new char[] { '[', ']' }));
                        if (points == null) points = new Arction.Wpf.Charting.SeriesPoint[num];
                        for (int i = 2; i < subsubvalues.Length; i++)
                        {
                            points[i - 2].Y = double.Parse(subsubvalues[i], CultureInfo.InvariantCulture);
                        }


                        // After the intensity array the block ends, except for ids "TIC" and
                        // "BPC", which keep reading until the next "chromatogram" line.
                        if (id != "TIC" && id != "BPC") break;
                    }
                }

                flag = false;
            }

            Compound compound = new Compound(id, index);
            CompoundData data = new CompoundData(compound);
            data.SeriesPoints = points;

            return data;
        }
    }
}

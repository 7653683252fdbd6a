/*
 * Defines an XML snapshot of a project and converts between it and the live Sample, CompoundData
 * and AreaData objects and the chart axis limits. BuildFromApp copies the app state into a
 * ProjectData, SaveToFile writes it with XmlSerializer, LoadFromFile reads it back, and ApplyToApp
 * rebuilds the sample list and axes from it. Each compound carries its summary fields, a capped
 * list of areas and its chromatogram points, which are stored as space-separated text in X and Y
 * elements. Both directions cap the area count with CompoundData.GetConfiguredMaxAreaCount. Both
 * also call ReplaceAreasWithCurrentResult when a compound has no areas but TimeTo is later than
 * TimeFrom.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Root element. The four axis limits stay at 0 when BuildFromApp received a null axis.
    /// </summary>
    [XmlRoot("ProjectData")]
    public class ProjectData
    {
        public double AxisXMin { get; set; }
        public double AxisXMax { get; set; }
        public double AxisYMin { get; set; }
        public double AxisYMax { get; set; }
        public List<ProjectSample> Samples { get; set; } = new List<ProjectSample>();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor on each serialized type. The list
        /// initializer means a file without samples gives an empty list, not null.
        /// </summary>
        public ProjectData() { }
    }

    /// <summary>
    /// One sample, identified by name; its compounds keep the order of Sample.Data.
    /// </summary>
    public class ProjectSample
    {
        public string Name { get; set; }
        public List<ProjectCompound> Compounds { get; set; } = new List<ProjectCompound>();

        public ProjectSample() { }
    }

    /// <summary>
    /// Holds the summary fields of one CompoundData, copied one to one in both directions, plus its
    /// saved areas and points. When the CompoundData had no Compound, Id is 0 and CompoundName is
    /// null.
    /// </summary>
    public class ProjectCompound
    {
        public int Id { get; set; }
        /// <summary>CompoundData.Compound.Name</summary>
        public string CompoundName { get; set; }
        /// <summary>表示名（CompoundData.Name）</summary>
        public string DisplayName { get; set; }
        public double TimeFrom { get; set; }
        public double TimeMiddle { get; set; }
        public double TimeTo { get; set; }
        public double Integral { get; set; }
        public double RT { get; set; }
        public double Maxvalue { get; set; }
        public double RT_From { get; set; }
        public double RT_To { get; set; }
        public double RT_From_y { get; set; }
        public double RT_To_y { get; set; }
        public double Peak_Width { get; set; }
        public double Baseline { get; set; }
        public int Hantei { get; set; }
        public string Comment { get; set; }
        public string Comment2 { get; set; }
        public string Ja { get; set; }
        public string Q1 { get; set; }
        public string Q2 { get; set; }
        public string Q3 { get; set; }
        public string Chromato_color { get; set; }
        public double Alignment { get; set; }
        public double Alignmentt { get; set; }
        public double Y_Alignment { get; set; }
        public double Y_Alignmentt { get; set; }
        public int Smoothing { get; set; }
        public int Chromato_line { get; set; }
        public string ISTD { get; set; }
        public string Samplename { get; set; }
        public string Area_value { get; set; }
        public string Intensity_threshold { get; set; }
        public string Calib { get; set; }
        public bool IsChecked { get; set; }

        /// <summary>このファイルに保存したクロマトグラム点の横軸（分）と応答。旧プロジェクトでは null。</summary>
        [XmlIgnore] public double[] XValues { get; set; }
        /// <summary>
        /// XmlIgnore keeps the arrays out of the XML; they are written and read only through
        /// XSerialized and YSerialized.
        /// </summary>
        [XmlIgnore] public double[] YValues { get; set; }

        /// <summary>
        /// A file without an X element leaves XValues null. An empty X element gives an empty
        /// array, so a null array saved by BuildFromApp comes back as empty.
        /// </summary>
        [XmlElement("X")]
        public string XSerialized
        {
            get => SerializeDoubleArray(XValues);
            set => XValues = ParseDoubleArray(value);
        }

        [XmlElement("Y")]
        public string YSerialized
        {
            get => SerializeDoubleArray(YValues);
            set => YValues = ParseDoubleArray(value);
        }

        /// <summary>
        /// Writes each value with format G6 in InvariantCulture, separated by single spaces. Only
        /// six significant digits survive: 12.3456789 is stored as 12.3457 and 1234567.8 as
        /// 1.23457E+06.
        /// </summary>
        private static string SerializeDoubleArray(double[] arr)
        {
            if (arr == null || arr.Length == 0)
                return string.Empty;
            var sb = new StringBuilder(arr.Length * 8);
            for (int i = 0; i < arr.Length; i++)
            {
                if (i > 0)
                    sb.Append(' ');
                double d = arr[i];
                sb.Append(
                    d.ToString(
                        "G6",
                        System.Globalization.CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits on any whitespace and drops empty entries. A token that does not parse becomes 0
        /// in its slot, which keeps X and Y the same length: "1.5 abc 2" gives [1.5, 0, 2].
        /// </summary>
        private static double[] ParseDoubleArray(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return Array.Empty<double>();
            string[] parts = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var outArr = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // AllowExponent is needed to read back the E+06 form that G6 writes.
                // AllowThousands also lets "1,000" parse as 1000 under InvariantCulture.
                if (!double.TryParse(
                             parts[i],
                             NumberStyles.AllowLeadingWhite
                                 | NumberStyles.AllowTrailingWhite
                                 | NumberStyles.AllowLeadingSign
                                 | NumberStyles.AllowDecimalPoint
                                 | NumberStyles.AllowThousands
                                 | NumberStyles.AllowExponent,
                             CultureInfo.InvariantCulture,
                             out double d))
                {
                    d = 0;
                }
                outArr[i] = d;
            }
            return outArr;
        }

        /// <summary>
        /// When written by BuildFromApp, this holds at most the configured maximum number of areas.
        /// </summary>
        public List<ProjectArea> Areas { get; set; } = new List<ProjectArea>();

        public ProjectCompound() { }
    }

    /// <summary>
    /// One area, copied field by field to and from AreaData; it has no TimeMiddle or Hantei, unlike
    /// ProjectCompound.
    /// </summary>
    public class ProjectArea
    {
        public double TimeFrom { get; set; }
        public double TimeTo { get; set; }
        public double Integral { get; set; }
        public double RT { get; set; }
        public double Maxvalue { get; set; }
        public double RT_From { get; set; }
        public double RT_To { get; set; }
        public double RT_From_y { get; set; }
        public double RT_To_y { get; set; }
        public double Peak_Width { get; set; }
        public double Baseline { get; set; }
        public string Ja { get; set; }
        public string Area_value { get; set; }
        public string Intensity_threshold { get; set; }
    }

    public static class ProjectIO
    {
        /// <summary>
        /// Builds a detached snapshot. Null axes leave their limits at 0, a null samples list gives
        /// a project with no samples, and null Sample or CompoundData entries are skipped.
        /// </summary>
        public static ProjectData BuildFromApp(List<Sample> samples, AxisX axisX, AxisY axisY)
        {
            var pd = new ProjectData();
            if (axisX != null)
            {
                pd.AxisXMin = axisX.Minimum;
                pd.AxisXMax = axisX.Maximum;
            }
            if (axisY != null)
            {
                pd.AxisYMin = axisY.Minimum;
                pd.AxisYMax = axisY.Maximum;
            }
            if (samples == null)
                return pd;
            foreach (var sample in samples)
            {
                if (sample == null)
                    continue;
                var ps = new ProjectSample
                {
                    Name = sample.Name,
                };
                if (sample.Data != null)
                {
                    foreach (var cd in sample.Data)
                    {
                        if (cd == null)
                            continue;
                        var pc = new ProjectCompound();
                        // A compound without Compound is saved with Id 0 and no CompoundName;
                        // ApplyToApp then uses DisplayName as the name.
                        if (cd.Compound != null)
                        {
                            pc.Id = cd.Compound.Id;
                            pc.CompoundName = cd.Compound.Name;
                        }
                        else
                        {
                            pc.Id = 0;
                            pc.CompoundName = null;
                        }
                        pc.DisplayName = cd.Name;
                        pc.TimeFrom = cd.TimeFrom;
                        pc.TimeMiddle = cd.TimeMiddle;
                        pc.TimeTo = cd.TimeTo;
                        pc.Integral = cd.Integral;
                        pc.RT = cd.RT;
                        pc.Maxvalue = cd.Maxvalue;
                        pc.RT_From = cd.RT_From;
                        pc.RT_To = cd.RT_To;
                        pc.RT_From_y = cd.RT_From_y;
                        pc.RT_To_y = cd.RT_To_y;
                        pc.Peak_Width = cd.Peak_Width;
                        pc.Baseline = cd.Baseline;
                        pc.Hantei = cd.Hantei;
                        pc.Comment = cd.Comment;
                        pc.Comment2 = cd.Comment2;
                        pc.Ja = cd.Ja;
                        pc.Q1 = cd.Q1;
                        pc.Q2 = cd.Q2;
                        pc.Q3 = cd.Q3;
                        pc.Chromato_color = cd.Chromato_color;
                        pc.Alignment = cd.Alignment;
                        pc.Alignmentt = cd.Alignmentt;
                        pc.Y_Alignment = cd.Y_Alignment;
                        pc.Y_Alignmentt = cd.Y_Alignmentt;
                        pc.Smoothing = cd.Smoothing;
                        pc.Chromato_line = cd.Chromato_line;
                        pc.ISTD = cd.ISTD;
                        pc.Samplename = cd.Samplename;
                        pc.Area_value = cd.Area_value;
                        pc.Intensity_threshold = cd.Intensity_threshold;
                        pc.Calib = cd.Calib;
                        pc.IsChecked = cd.IsChecked;

                        // When there are no areas yet but TimeTo is after TimeFrom,
                        // ReplaceAreasWithCurrentResult runs on the live CompoundData. Saving
                        // therefore changes the app object as well as the snapshot.
                        if ((cd.Areas == null || cd.Areas.Count == 0)
                            && cd.TimeTo > cd.TimeFrom)
                        {
                            cd.ReplaceAreasWithCurrentResult();
                        }
                        if (cd.Areas != null)
                        {
                            // Only the first areas up to this limit are saved: with a limit of 3
                            // and five areas, the last two are left out of the file.
                            int maxAreasSave = CompoundData.GetConfiguredMaxAreaCount();
                            int savedCount = 0;
                            foreach (var area in cd.Areas)
                            {
                                if (savedCount >= maxAreasSave)
                                    break;
                                savedCount++;
                                pc.Areas.Add(new ProjectArea
                                {
                                    TimeFrom = area.TimeFrom,
                                    TimeTo = area.TimeTo,
                                    Integral = area.Integral,
                                    RT = area.RT,
                                    Maxvalue = area.Maxvalue,
                                    RT_From = area.RT_From,
                                    RT_To = area.RT_To,
                                    RT_From_y = area.RT_From_y,
                                    RT_To_y = area.RT_To_y,
                                    Peak_Width = area.Peak_Width,
                                    Baseline = area.Baseline,
                                    Ja = area.Ja,
                                    Area_value = area.Area_value,
                                    Intensity_threshold = area.Intensity_threshold
                                });
                            }
                        }
                        // Points are copied into two parallel arrays of equal length. A null or
                        // empty SeriesPoints leaves both arrays null.
                        if (cd.SeriesPoints != null && cd.SeriesPoints.Length > 0)
                        {
                            var pts = cd.SeriesPoints;
                            int n = pts.Length;
                            pc.XValues = new double[n];
                            pc.YValues = new double[n];
                            for (int i = 0; i < n; i++)
                            {
                                pc.XValues[i] = pts[i].X;
                                pc.YValues[i] = pts[i].Y;
                            }
                        }

                        ps.Compounds.Add(pc);
                    }
                }
                pd.Samples.Add(ps);
            }
            return pd;
        }

        /// <summary>
        /// Replaces the contents of samplesTarget in place, so callers holding that list see the
        /// loaded samples. Nothing changes when project or samplesTarget is null; otherwise
        /// existing samples are cleared even if the project has none.
        /// </summary>
        public static void ApplyToApp(ProjectData project, List<Sample> samplesTarget, AxisX axisX, AxisY axisY)
        {
            if (project == null || samplesTarget == null)
                return;
            samplesTarget.Clear();
            foreach (var ps in project.Samples)
            {
                var cds = new List<CompoundData>();
                foreach (var pc in ps.Compounds)
                {
                    // The name is taken from CompoundName, then DisplayName, then an empty string;
                    // the Id is the saved one.
                    var comp = new Compound(pc.CompoundName ?? pc.DisplayName ?? "", pc.Id);
                    // The summary fields are set in the initializer, so they are in place before
                    // ApplyAreasToSummary or ReplaceAreasWithCurrentResult runs below.
                    var cd = new CompoundData(comp)
                    {
                        TimeFrom = pc.TimeFrom,
                        TimeMiddle = pc.TimeMiddle,
                        TimeTo = pc.TimeTo,
                        Integral = pc.Integral,
                        RT = pc.RT,
                        Maxvalue = pc.Maxvalue,
                        RT_From = pc.RT_From,
                        RT_To = pc.RT_To,
                        RT_From_y = pc.RT_From_y,
                        RT_To_y = pc.RT_To_y,
                        Peak_Width = pc.Peak_Width,
                        Baseline = pc.Baseline,
                        Hantei = pc.Hantei,
                        Comment = pc.Comment,
                        Comment2 = pc.Comment2,
                        Ja = pc.Ja,
                        Q1 = pc.Q1,
                        Q2 = pc.Q2,
                        Q3 = pc.Q3,
                        Chromato_color = pc.Chromato_color,
                        Alignment = pc.Alignment,
                        Alignmentt = pc.Alignmentt,
                        Y_Alignment = pc.Y_Alignment,
                        Y_Alignmentt = pc.Y_Alignmentt,
                        Smoothing = pc.Smoothing,
                        Chromato_line = pc.Chromato_line,
                        ISTD = pc.ISTD,
                        Samplename = pc.Samplename,
                        Area_value = pc.Area_value,
                        Intensity_threshold = pc.Intensity_threshold,
                        Calib = pc.Calib,
                        IsChecked = pc.IsChecked,
                        Name = pc.DisplayName
                    };
                    if (pc.Areas != null && pc.Areas.Count > 0)
                    {
                        // Clearing first means only areas read from the file remain, whatever the
                        // constructor put into Areas. The same cap as on save applies, so a file
                        // written under a higher cap loses its extra areas here.
                        cd.Areas.Clear();
                        int maxLoad = CompoundData.GetConfiguredMaxAreaCount();
                        int loaded = 0;
                        foreach (var area in pc.Areas)
                        {
                            if (loaded >= maxLoad)
                                break;
                            loaded++;
                            cd.Areas.Add(new AreaData
                            {
                                TimeFrom = area.TimeFrom,
                                TimeTo = area.TimeTo,
                                Integral = area.Integral,
                                RT = area.RT,
                                Maxvalue = area.Maxvalue,
                                RT_From = area.RT_From,
                                RT_To = area.RT_To,
                                RT_From_y = area.RT_From_y,
                                RT_To_y = area.RT_To_y,
                                Peak_Width = area.Peak_Width,
                                Baseline = area.Baseline,
                                Ja = area.Ja,
                                Area_value = area.Area_value,
                                Intensity_threshold = area.Intensity_threshold
                            });
                        }
                        // Runs once, after every loaded area has been added.
                        cd.ApplyAreasToSummary();
                    }
                    else if (cd.TimeTo > cd.TimeFrom)
                    {
                        cd.ReplaceAreasWithCurrentResult();
                    }
                    // Points are restored only when both arrays exist and have equal length;
                    // otherwise SeriesPoints keeps whatever the constructor set. An empty X and Y
                    // pair gives a zero-length point array.
                    if (pc.XValues != null && pc.YValues != null && pc.XValues.Length == pc.YValues.Length)
                    {
                        int n = pc.XValues.Length;
                        // Each SeriesPoint in the new array gets its X and Y set in place, one
                        // index at a time.
                        var sp = new Arction.Wpf.Charting.SeriesPoint[n];
                        for (int i = 0; i < n; i++)
                        {
                            sp[i].X = pc.XValues[i];
                            sp[i].Y = pc.YValues[i];
                        }
                        cd.SeriesPoints = sp;
                    }
                    cds.Add(cd);
                }
                var sample = new Sample(ps.Name, cds);
                // UpdateMap is called once the full compound list has been handed to the Sample.
                sample.UpdateMap();
                samplesTarget.Add(sample);
            }

            // Axis limits are applied after the samples, straight from the saved values, so a
            // project saved with null axes sets both limits to 0.
            if (axisX != null)
            {
                axisX.Minimum = project.AxisXMin;
                axisX.Maximum = project.AxisXMax;
            }
            if (axisY != null)
            {
                axisY.Minimum = project.AxisYMin;
                axisY.Maximum = project.AxisYMax;
            }
        }

        /// <summary>
        /// File.Create overwrites any existing file at filePath; errors from file access or
        /// serialization reach the caller.
        /// </summary>
        public static void SaveToFile(ProjectData project, string filePath)
        {
            var serializer = new XmlSerializer(typeof(ProjectData));
            using (var fs = File.Create(filePath))
            {
                serializer.Serialize(fs, project);
            }
        }

        /// <summary>
        /// Malformed XML makes Deserialize throw InvalidOperationException, and a missing file
        /// makes File.OpenRead throw; both reach the caller.
        /// </summary>
        public static ProjectData LoadFromFile(string filePath)
        {
            var serializer = new XmlSerializer(typeof(ProjectData));
            using (var fs = File.OpenRead(filePath))
            {
                return (ProjectData)serializer.Deserialize(fs);
            }
        }
    }
}

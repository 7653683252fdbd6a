/*
 * Keeps the editor's shared UI state in a lazily created singleton: the sample and compound views,
 * the current selections, the chart and its bands, and WPF text boxes that hold display settings.
 * UpdateSampleList refills the sample view from DataManager and then the compound list from the
 * first selected sample. UpdateChartSingle rebuilds the chart from CurrentSelectedCompounds: each
 * compound's points are shifted by its alignment and its position in the selection, colored
 * against the background, smoothed for dark backgrounds, and drawn with area baselines and
 * translucent fills, while bands mark the areas of CurrentDisplayedCompound. The views and
 * ChartSingle need to be assigned before these methods run.
 */
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using NPOI.SS.Formula.Functions;
using NPOI.Util;
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace ComponentAnalysisEditor
{
    internal class UIManager
    {
        /// <summary>
        /// Created on the first read of Instance; every later read returns that same object.
        /// </summary>
        private static UIManager instance;
        public static UIManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new UIManager();
                return instance;
            }
        }

        public ISampleView SampleView { get; set; }
        public ICompoundView CompoundView { get; set; }

        /// <summary>
        /// Only the first selected sample feeds the compound list.
        /// </summary>
        public List<Sample> CurrentSelectedSamples { get; set; }
        /// <summary>
        /// Each entry is drawn by UpdateChartSingle, and its position in the list sets its display
        /// offsets.
        /// </summary>
        public List<CompoundData> CurrentSelectedCompounds { get; set; }
        public List<int> SelectedCompoundIndicesTemp { get; set; }
        /// <summary>
        /// Compared by reference with the entries of CurrentSelectedCompounds; its areas drive the
        /// bands.
        /// </summary>
        public CompoundData CurrentDisplayedCompound { get; set; }


        public Arction.Wpf.Charting.LightningChart ChartSingle { get; set; }
        public List<Arction.Wpf.Charting.SeriesXY.PointLineSeries> LineSeriesSingle { get; set; }

        public Arction.Wpf.Charting.SeriesXY.Band BandSingle { get; set; }

        /// <summary>
        /// When not null, these bands are used instead of BandSingle, with band i showing area i.
        /// </summary>
        public List<Arction.Wpf.Charting.SeriesXY.Band> BandsSingle { get; set; }
        public System.Windows.Controls.TextBox XTextBox { get; set; }
        public System.Windows.Controls.TextBox YTextBox { get; set; }
        public System.Windows.Controls.TextBox IntegralTextBox { get; set; }


        public System.Windows.Controls.TextBox TextBox1 { get; set; }

        public System.Windows.Controls.TextBox decimal123 { get; set; }
        public System.Windows.Controls.TextBox threshold { get; set; }
        public System.Windows.Controls.TextBox show_range1 { get; set; }
        public System.Windows.Controls.TextBox show_range2 { get; set; }
        public System.Windows.Controls.TextBox show_range3 { get; set; }
        /// <summary>
        /// show_range4 and show_range5 are parsed in UpdateChartSingle as X and Y steps, multiplied
        /// by each compound's position in the selection.
        /// </summary>
        public System.Windows.Controls.TextBox show_range4 { get; set; }
        public System.Windows.Controls.TextBox show_range5 { get; set; }
        public System.Windows.Controls.TextBox shift_chromato { get; set; }
        public double edit_switch { get; set; }
        public System.Windows.Controls.ListBox chartcolor { get; set; }
        public int themec { get; set; }
        public bool ShowRtGuide { get; set; }
        /// <summary>
        /// Fallback sigma used when SmoothSigmaBox is missing or holds no positive number.
        /// </summary>
        public double SmoothSigma { get; set; }
        public System.Windows.Controls.TextBox SmoothSigmaBox { get; set; }
        /// <summary>
        /// When set, the drawn lines track the cursor, or a hidden series does so when the cursor
        /// title differs from the legend title.
        /// </summary>
        public bool EnableCursorTracking { get; set; }
        /// <summary>
        /// When null, SetOperationStatus does nothing.
        /// </summary>
        public Action<string> OperationStatusUpdater { get; set; }

        public void SetOperationStatus(string message)
        {
            OperationStatusUpdater?.Invoke(message);
        }
        /// <summary>
        /// Accepts a comma as decimal separator, so "1,5" gives 1.5; empty text, zero, negative,
        /// NaN or infinite values give the fallback.
        /// </summary>
        private static double GetSigmaOrDefault(System.Windows.Controls.TextBox box, double fallback = 1.5)
        {
            if (box != null)
            {
                string txt = (box.Text ?? "").Trim().Replace(',', '.');
                double v;
                if (double.TryParse(txt, System.Globalization.NumberStyles.Float,
                                    System.Globalization.CultureInfo.InvariantCulture, out v)
                    && !double.IsNaN(v) && !double.IsInfinity(v) && v > 0)
                    return v;
            }
            return fallback;
        }
        /// <summary>
        /// Clears the view before re-adding samples, then refreshes the compound list so it follows
        /// the new sample list.
        /// </summary>
        public void UpdateSampleList()
        {
            SampleView.ClearSampleList();
            // Sorted by name with the default string comparer, on a copy of DataManager's
            // collection.
            List<Sample> samples = DataManager.Instance.Samples.OrderBy(s => s.Name).ToList();

            for (int i = 0; i < samples.Count; i++)
            {
                SampleView.AddSampleToList(samples[i]);
            }

            UpdateCompoundList();
        }

        /// <summary>
        /// The list is cleared first, so an empty selection or a first sample without data leaves
        /// it empty.
        /// </summary>
        public void UpdateCompoundList()
        {
            CompoundView.ClearCompoundList();
            if (CurrentSelectedSamples == null || CurrentSelectedSamples.Count == 0)
            {
                return;
            }

            Sample sample = CurrentSelectedSamples[0];
            if (sample?.Data == null || sample.Data.Count == 0)
            {
                return;
            }

            Compound[] compounds = sample.Data.Select(d => d.Compound).ToArray();
            CompoundView.AddRangeCompoundToList(compounds);
        }
        
        /// <summary>
        /// Unlike UpdateCompoundList, nothing is cleared; the first sample's data is passed for the
        /// view to update in place.
        /// </summary>
        public void UpdateCompoundListParam()
        {
            if (CurrentSelectedSamples == null || CurrentSelectedSamples.Count == 0)
            {
                return;
            }

            Sample sample = CurrentSelectedSamples[0];
            if (sample?.Data == null || sample.Data.Count == 0)
            {
                return;
            }

            CompoundView.UpdateCompoundListParam(sample.Data);
        }
    /// <summary>
    /// When true, each compound is raised by 1000 per position in the selection, so the traces do
    /// not overlap.
    /// </summary>
    public bool stack_graph { get; set; }
        /// <summary>
        /// If a band list exists, only its bands are hidden; BandSingle is hidden only when there
        /// is no list.
        /// </summary>
        private void HideAreaBands()
        {
            if (BandsSingle != null)
            {
                foreach (Arction.Wpf.Charting.SeriesXY.Band band in BandsSingle)
                {
                    band.Visible = false;
                }
            }
            else if (BandSingle != null)
            {
                BandSingle.Visible = false;
            }
        }

        /// <summary>
        /// The series is bound to ChartSingle.ViewXY but not added to it; callers add it. A null
        /// title becomes empty.
        /// </summary>
        private Arction.Wpf.Charting.SeriesXY.PointLineSeries CreateLineSeries(AxisX ax, AxisY ay, System.Windows.Media.Color color, int width, string title, bool showInLegend = true, bool cursorTrack = false)
        {
            Arction.Wpf.Charting.SeriesXY.PointLineSeries series = new Arction.Wpf.Charting.SeriesXY.PointLineSeries(ChartSingle.ViewXY, ax, ay);
            series.ShowInLegendBox = showInLegend;
            series.LineStyle.Color = color;
            series.LineStyle.Width = width;
            series.Title.Text = title ?? string.Empty;
            series.CursorTrackEnabled = cursorTrack;
            return series;
        }

        /// <summary>
        /// A data cursor mode of 0 means the cursor uses the legend mode.
        /// </summary>
        private static int GetEffectiveDataCursorMode()
        {
            if (AppConfig.config_DataCursor_mode != 0)
            {
                return AppConfig.config_DataCursor_mode;
            }

            return AppConfig.config_Legend_mode;
        }

        /// <summary>
        /// With sample "S1", compound "C" and no comment, mode 1 gives "S1", mode 2 gives "C" and
        /// any other mode gives "S1 / C"; a comment replaces the compound name in modes 2 and
        /// others. Without a sample name every mode gives the compound name.
        /// </summary>
        private static string GetCompoundDisplayTitle(CompoundData compound, int mode)
        {
            if (compound == null)
            {
                return string.Empty;
            }

            string sampleName = compound.Samplename ?? string.Empty;
            string compoundName = compound.Compound != null ? (compound.Compound.Name ?? string.Empty) : string.Empty;
            string comment = compound.Comment ?? string.Empty;

            if (mode == 1)
            {
                return string.IsNullOrEmpty(sampleName) ? compoundName : sampleName;
            }
            else if (mode == 2)
            {
                if (string.IsNullOrEmpty(sampleName))
                {
                    return compoundName;
                }
                if (!string.IsNullOrEmpty(comment))
                {
                    return comment;
                }
                return compoundName;
            }
            else
            {
                if (string.IsNullOrEmpty(sampleName))
                {
                    return compoundName;
                }
                if (!string.IsNullOrEmpty(comment))
                {
                    return sampleName + " / " + comment;
                }
                return sampleName + " / " + compoundName;
            }
        }

        private void AddDataCursorTrackerSeries(AxisX axisX, AxisY axisY, Arction.Wpf.Charting.SeriesPoint[] points, string dataCursorTitle)
        {
            if (!EnableCursorTracking || points == null || points.Length == 0)
            {
                return;
            }

            // Alpha 0 and no legend entry make the series invisible, while cursor tracking shows
            // the separate title over the same points.
            Arction.Wpf.Charting.SeriesXY.PointLineSeries trackerSeries = CreateLineSeries(axisX, axisY, System.Windows.Media.Color.FromArgb(0, 0, 0, 0), 1, dataCursorTitle, false, true);
            trackerSeries.Points = points;
            trackerSeries.PointsVisible = false;
            ChartSingle.ViewXY.PointLineSeries.Add(trackerSeries);
        }

        /// <summary>
        /// Weighted luminance with 0.299, 0.587 and 0.114: white gives 1.0 and is light, pure green
        /// gives 0.587 and counts as dark.
        /// </summary>
        private static bool IsLightBackground(System.Windows.Media.Color c)
        {
            double lum = (0.299 * c.R + 0.587 * c.G + 0.114 * c.B) / 255.0;
            return lum >= 0.6;
        }

        /// <summary>
        /// Takes red, green, blue, then alpha, while FromArgb takes alpha first; alpha defaults to
        /// 200.
        /// </summary>
        private static System.Windows.Media.Color A(byte r, byte g, byte b, byte a = 200) =>
            System.Windows.Media.Color.FromArgb(a, r, g, b);

        /// <summary>
        /// Color names are matched without regard to case, and a blank or unknown name is treated
        /// as yellow. Light backgrounds get darker variants, with yellow turning black. Each result
        /// has alpha 200, which callers replace through WithAlpha.
        /// </summary>
        private static System.Windows.Media.Color PickColor(System.Windows.Media.Color bg, string chromatoColor)
        {
            bool light = IsLightBackground(bg);

            string name = (string.IsNullOrWhiteSpace(chromatoColor) ? "Yellow" : chromatoColor.Trim()).ToLowerInvariant();

            switch (name)
            {
                case "red": return light ? A(155, 0, 0, 200) : A(255, 0, 0, 200);
                case "blue": return light ? A(50, 155, 155, 200) : A(99, 255, 255, 200);
                case "green": return light ? A(13, 155, 13, 200) : A(33, 255, 33, 200);
                case "purple": return light ? A(128, 0, 67, 200) : A(228, 0, 127, 200);
                case "orange": return light ? A(155, 67, 0, 200) : A(255, 127, 0, 200);
                case "yellow": return light ? A(0, 0, 0, 200) : A(255, 255, 0, 200);
                case "white": return light ? A(200, 200, 200, 200) : A(255, 255, 255, 200);
                default: return light ? A(0, 0, 0, 200) : A(255, 255, 0, 200);
            }
        }

        private static System.Windows.Media.Color WithAlpha(System.Windows.Media.Color c, byte a)
        {
            return System.Windows.Media.Color.FromArgb(a, c.R, c.G, c.B);
        }
        /// <summary>
        /// Walks the points in order and returns a linear interpolation from the first consecutive
        /// pair whose X range holds x, in either direction; pairs with equal X are skipped. With
        /// points (1,10) and (3,30), x 2 gives 20. If no pair holds x, the Y of the point with the
        /// closest X is returned, so x 5 gives 30; empty input gives the fallback.
        /// </summary>
        private static double InterpolateYAtX(Arction.Wpf.Charting.SeriesPoint[] points, double x, double fallback)
        {
            if (points == null || points.Length == 0)
            {
                return fallback;
            }
            double best = fallback;
            double bestDiff = double.MaxValue;
            for (int i = 0; i < points.Length; i++)
            {
                double diff = Math.Abs(points[i].X - x);
                if (diff < bestDiff)
                {
                    bestDiff = diff;
                    best = points[i].Y;
                }
                if (i == points.Length - 1)
                {
                    continue;
                }
                double x0 = points[i].X;
                double x1 = points[i + 1].X;
                if (Math.Abs(x1 - x0) < double.Epsilon)
                {
                    continue;
                }
                double xmin = Math.Min(x0, x1);
                double xmax = Math.Max(x0, x1);
                if (x < xmin || x > xmax)
                {
                    continue;
                }
                double t = (x - x0) / (x1 - x0);
                return points[i].Y + t * (points[i + 1].Y - points[i].Y);
            }
            return best;
        }
        /// <summary>
        /// Builds a closed outline from the signal at the range start, through the signal points
        /// strictly inside the range, to the signal at the range end, then down to the baseline end
        /// and start, so the fill lies between the curve and the straight baseline. The baseline
        /// levels use the same stack and display offsets as the baseline segment drawn in
        /// UpdateChartSingle.
        /// </summary>
        private static Arction.Wpf.Charting.PointDouble2D[] BuildAreaFillPoints(
            AreaData area,
            Arction.Wpf.Charting.SeriesPoint[] points,
            double displayOffsetX,
            double displayOffsetY,
            double stackOffset)
        {
            if (area == null || points == null || points.Length == 0)
            {
                return null;
            }
            // Ranges with a non-positive bound or an end not after the start give no fill.
            if (area.RT_From <= 0 || area.RT_To <= 0 || area.RT_To <= area.RT_From)
            {
                return null;
            }
            double rtFrom = area.RT_From + displayOffsetX;
            double rtTo = area.RT_To + displayOffsetX;
            double startLevel = area.RT_From_y + stackOffset + displayOffsetY;
            double endLevel = area.RT_To_y + stackOffset + displayOffsetY;
            // If the signal cannot be read at a bound, the outline starts or ends on the baseline.
            double startSignal = InterpolateYAtX(points, rtFrom, startLevel);
            double endSignal = InterpolateYAtX(points, rtTo, endLevel);
            var polygon = new System.Collections.Generic.List<Arction.Wpf.Charting.PointDouble2D>();
            polygon.Add(new Arction.Wpf.Charting.PointDouble2D(rtFrom, startSignal));
            for (int i = 0; i < points.Length; i++)
            {
                double x = points[i].X;
                if (x <= rtFrom || x >= rtTo)
                {
                    continue;
                }
                polygon.Add(new Arction.Wpf.Charting.PointDouble2D(x, points[i].Y));
            }
            polygon.Add(new Arction.Wpf.Charting.PointDouble2D(rtTo, endSignal));
            polygon.Add(new Arction.Wpf.Charting.PointDouble2D(rtTo, endLevel));
            polygon.Add(new Arction.Wpf.Charting.PointDouble2D(rtFrom, startLevel));
            if (polygon.Count < 4)
            {
                return null;
            }
            return polygon.ToArray();
        }

        /// <summary>
        /// The opacity setting is a percent: 0 or less turns fills off and values above 100 count
        /// as 100. At 40 percent the alpha is 255 × 0.4 = 102; at 25 percent it is 63.75, rounded
        /// to 64.
        /// </summary>
        private void AddAreaFillPolygon(
            AxisX axisX,
            AxisY axisY,
            AreaData area,
            Arction.Wpf.Charting.SeriesPoint[] points,
            double displayOffsetX,
            double displayOffsetY,
            double stackOffset,
            System.Windows.Media.Color fillColor)
        {
            int opacityPercent = AppConfig.config_AreaFillOpacity;
            if (opacityPercent <= 0)
            {
                return;
            }
            if (opacityPercent > 100)
            {
                opacityPercent = 100;
            }
            Arction.Wpf.Charting.PointDouble2D[] polyPoints = BuildAreaFillPoints(area, points, displayOffsetX, displayOffsetY, stackOffset);
            if (polyPoints == null)
            {
                return;
            }
            Arction.Wpf.Charting.SeriesXY.PolygonSeries poly = new Arction.Wpf.Charting.SeriesXY.PolygonSeries(ChartSingle.ViewXY, axisX, axisY);
            poly.Points = polyPoints;
            // Drawn behind the lines, without border, legend entry or cursor tracking.
            poly.Behind = true;
            poly.BorderVisible = false;
            poly.ShowInLegendBox = false;
            poly.CursorTrackEnabled = false;

            poly.Fill.Style = RectFillStyle.ColorOnly;
            poly.Fill.GradientFill = GradientFill.Solid;
            byte alpha = (byte)Math.Round(255.0 * opacityPercent / 100.0, MidpointRounding.AwayFromZero);
            poly.Fill.Color = WithAlpha(fillColor, alpha);

            ChartSingle.ViewXY.PolygonSeries.Add(poly);
        }

        /// <summary>
        /// Like GetSigmaOrDefault but accepts zero and negative numbers, so "-2,5" gives -2.5; only
        /// a missing box, unparseable text, NaN or infinity give the fallback.
        /// </summary>
        private static double GetTextBoxDoubleOrDefault(System.Windows.Controls.TextBox box, double fallback = 0)
        {
            if (box == null)
            {
                return fallback;
            }

            string text = (box.Text ?? string.Empty).Trim().Replace(',', '.');
            double value;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                if (!double.IsNaN(value) && !double.IsInfinity(value))
                {
                    return value;
                }
            }

            return fallback;
        }

        /// <summary>
        /// The default radius covers three sigma: sigma 1.5 gives radius ceil(4.5) = 5 and 11
        /// weights. Weights follow exp(-x²/2σ²) and are divided by their total so they sum to 1; a
        /// non-positive sigma throws.
        /// </summary>
        private static double[] MakeGaussianKernel(double sigma, int radius = -1)
        {
            if (sigma <= 0) throw new ArgumentOutOfRangeException(nameof(sigma));

            if (radius < 0) radius = (int)Math.Ceiling(3 * sigma);
            int size = 2 * radius + 1;
            var k = new double[size];
            double twoSigma2 = 2.0 * sigma * sigma;
            double sum = 0;

            int idx = 0;
            for (int x = -radius; x <= radius; x++)
            {
                k[idx] = Math.Exp(-(x * x) / twoSigma2);
                sum += k[idx];
                idx++;
            }
            for (int i = 0; i < size; i++) k[i] /= sum;

            return k;
        }

        /// <summary>
        /// Smooths Y by array index, not by X distance, and copies X unchanged; dst needs at least
        /// as many entries as src.
        /// </summary>
        private static void GaussianSmooth(in Arction.Wpf.Charting.SeriesPoint[] src,
                                           Arction.Wpf.Charting.SeriesPoint[] dst,
                                           double sigma)
        {
            int n = src.Length;
            double[] kernel = MakeGaussianKernel(sigma);
            int r = (kernel.Length - 1) / 2;

            for (int i = 0; i < n; i++)
            {
                double acc = 0, wsum = 0;

                for (int j = -r; j <= r; j++)
                {
                    int idx = i + j;
                    // The unsigned cast rejects negative indices and indices at or past n in one
                    // comparison.
                    if ((uint)idx >= (uint)n) continue;

                    double w = kernel[j + r];
                    acc += w * src[idx].Y;
                    wsum += w;
                }

                dst[i].X = src[i].X;
                // Near the ends some weights are skipped, and dividing by the weights actually
                // used keeps edge values from being pulled toward zero.
                dst[i].Y = wsum > 0 ? (acc / wsum) : src[i].Y;
            }
        }

        /// <summary>
        /// BeginUpdate is paired with EndUpdate in the finally block, so the chart's update is
        /// closed on the early return for an empty selection and on exceptions inside the try.
        /// </summary>
        public void UpdateChartSingle()
        {
            ChartSingle.BeginUpdate();

            // The dark theme is detected only by a pure black graph background.
            bool isDarkTheme = (Instance.ChartSingle.ViewXY.GraphBackground.Color == System.Windows.Media.Colors.Black);

            try
            {
                // All line and polygon series are removed, so traces, baselines, fills and cursor
                // trackers are rebuilt on each call.
                ChartSingle.ViewXY.PointLineSeries.Clear();
                ChartSingle.ViewXY.PolygonSeries.Clear();
                if (CurrentSelectedCompounds == null || CurrentSelectedCompounds.Count == 0)
                { HideAreaBands(); return; }

                int selectedCount = CurrentSelectedCompounds.Count;
                // Every series is drawn against the first X and Y axis.
                var axX = ChartSingle.ViewXY.XAxes[0];
                var axY = ChartSingle.ViewXY.YAxes[0];

                System.Windows.Media.Color bg = ChartSingle.ViewXY.GraphBackground.Color;

                int count = 0;
                // Caps both the areas drawn per compound and the bands shown.
                int chromatoCount = CompoundData.GetConfiguredMaxAreaCount();
                double shift_x = GetTextBoxDoubleOrDefault(show_range4, 0);
                double shift_y = GetTextBoxDoubleOrDefault(show_range5, 0);
                double temp = 0;

                foreach (CompoundData compound in CurrentSelectedCompounds)
                {
                    int id = count;
                    // The counter is incremented before the check, so ids 0 to 999 are drawn and
                    // the 1001st compound stops the loop.
                    if (++count > 1000) break;
                    // With an X step of 0.5, the compound at id 2 is shifted by 1.0; with
                    // stack_graph it is also raised by 2000.
                    double displayOffsetX = shift_x * id;
                    double displayOffsetY = shift_y * id;
                    double stackOffset = 0;
                    if (stack_graph) stackOffset = id * 1000;

                    // Remembers the displayed compound's X shift so the bands line up with its
                    // shifted trace; it stays 0 when that compound is not in the selection.
                    if (compound == CurrentDisplayedCompound) temp = displayOffsetX;

                    // Fewer than 5 selected compounds give width 3, fewer than 200 give 2, more
                    // give 1.
                    compound.Chromato_line = selectedCount < 5 ? 3 : selectedCount < 200 ? 2 : 1;

                    string lineTitle = GetCompoundDisplayTitle(compound, AppConfig.config_Legend_mode);
                    string cursorTitle = GetCompoundDisplayTitle(compound, GetEffectiveDataCursorMode());
                    // When both titles match, the drawn lines track the cursor themselves;
                    // otherwise they do not, and a hidden tracker series carries the cursor title.
                    bool hasSeparateCursorTitle = EnableCursorTracking && !string.Equals(lineTitle, cursorTitle, StringComparison.Ordinal);
                    bool useExistingCursorTracking = EnableCursorTracking && !hasSeparateCursorTitle;

                    System.Windows.Media.Color cc = PickColor(bg, compound.Chromato_color);

                    // Compounds without points are skipped after their line width is set.
                    if (compound.SeriesPoints == null || compound.SeriesPoints.Length == 0) continue;

                    var ptsRaw = new Arction.Wpf.Charting.SeriesPoint[compound.SeriesPoints.Length];
                    System.Windows.Media.Color baseColor = PickColor(bg, compound.Chromato_color);

                    int n = compound.SeriesPoints.Length;

                    ptsRaw = new Arction.Wpf.Charting.SeriesPoint[n];

                    // Each index writes only its own entry, so the parallel loop needs no locking;
                    // the compound's own points are not modified.
                    System.Threading.Tasks.Parallel.For(0, n, i =>
                    {
                        var src = compound.SeriesPoints[i];
                        ptsRaw[i].X = src.X + compound.Alignment + displayOffsetX;
                        // The displayed Y adds Y_Alignment, in the same way as X adds Alignment.
                        ptsRaw[i].Y = src.Y + compound.Y_Alignment + stackOffset + displayOffsetY;
                    });

                    // For example "25" is clamped to 10 and "0,1" to 0.2, and the clamped value is
                    // written back so the box shows the sigma in use. The smoothing runs for every
                    // compound, though only the dark theme draws it.
                    double sigma = GetSigmaOrDefault(Instance.SmoothSigmaBox, Instance.SmoothSigma);
                    sigma = Math.Max(0.2, Math.Min(10.0, sigma));
                    if (Instance.SmoothSigmaBox != null)
                        Instance.SmoothSigmaBox.Text = sigma.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
                    var ptsSmooth = new Arction.Wpf.Charting.SeriesPoint[n];
                    GaussianSmooth(in ptsRaw, ptsSmooth, sigma);

                    compound.Alignmentt = -compound.Alignment;
                    compound.Y_Alignmentt = -compound.Y_Alignment;

                    // The dark theme draws the raw trace thin at alpha 100 and the smoothed trace
                    // one pixel wider than the base width and opaque, both in the legend; other
                    // backgrounds draw the raw trace only, at alpha 200.
                    if (isDarkTheme)
                    {
                        var thin = CreateLineSeries(axX, axY, WithAlpha(baseColor, 100),
                                            Math.Max(1, compound.Chromato_line - 1),
                                            lineTitle, true, useExistingCursorTracking);

                        thin.Points = ptsRaw;
                        ChartSingle.ViewXY.PointLineSeries.Add(thin);

                        var thick = CreateLineSeries(axX, axY, WithAlpha(baseColor, 255),
                                                     compound.Chromato_line + 1,
                                                     lineTitle + " (smoothed)", true, useExistingCursorTracking);
                        thick.Points = ptsSmooth;
                        ChartSingle.ViewXY.PointLineSeries.Add(thick);

                        if (hasSeparateCursorTitle)
                        {
                            AddDataCursorTrackerSeries(axX, axY, ptsRaw, cursorTitle);
                        }
                    }


                    else
                    {
                        var s = CreateLineSeries(axX, axY, WithAlpha(baseColor, 200),
                                     Math.Max(1, compound.Chromato_line),
                                     lineTitle, true, useExistingCursorTracking);
                        s.Points = ptsRaw;

                        ChartSingle.ViewXY.PointLineSeries.Add(s);
                        if (hasSeparateCursorTitle)
                        {
                            AddDataCursorTrackerSeries(axX, axY, ptsRaw, cursorTitle);
                        }
                    }

                    // The fills and baselines use the raw points, not the smoothed ones.
                    if (compound.Areas != null && compound.Areas.Count > 0)
                    {
                        int chromatoLocal = 0;
                        foreach (AreaData area in compound.Areas)
                        {
                            // The counter rises before the range check, so invalid areas still
                            // count toward the cap.
                            if (chromatoLocal >= chromatoCount) break;
                            chromatoLocal += 1;
                            if (area.RT_From > 0 && area.RT_To > 0 && area.RT_To > area.RT_From)
                            {
                                AddAreaFillPolygon(axX, axY, area, ptsRaw, displayOffsetX, displayOffsetY, stackOffset, baseColor);
                                // A 5-pixel opaque segment from the area's start to its end marks
                                // the integration baseline over the fill.
                                var p = CreateLineSeries(axX, axY, WithAlpha(baseColor, 255), 5, "", false, false);

                                p.Points = new[]
                                {
                new Arction.Wpf.Charting.SeriesPoint{ X = area.RT_From + displayOffsetX, Y = area.RT_From_y + stackOffset + displayOffsetY },
                new Arction.Wpf.Charting.SeriesPoint{ X = area.RT_To   + displayOffsetX, Y = area.RT_To_y   + stackOffset + displayOffsetY }
            };
                                ChartSingle.ViewXY.PointLineSeries.Add(p);
                            }
                        }
                    }
                    else
                    {
                        // Without an area list, the compound's own single range is drawn, wrapped
                        // in a temporary AreaData so it follows the same fill path.
                        if (compound.RT_From > 0 && compound.RT_To > 0 && compound.RT_To > compound.RT_From)
                        {
                            var legacyArea = new AreaData
                            {
                                RT_From = compound.RT_From,
                                RT_To = compound.RT_To,
                                RT_From_y = compound.RT_From_y,
                                RT_To_y = compound.RT_To_y
                            };
                            AddAreaFillPolygon(axX, axY, legacyArea, ptsRaw, displayOffsetX, displayOffsetY, stackOffset, baseColor);
                            var p = CreateLineSeries(axX, axY, WithAlpha(baseColor, 255), 5, "", false, false);

                            p.Points = new[]
                            {
            new Arction.Wpf.Charting.SeriesPoint{ X = compound.RT_From + displayOffsetX, Y = compound.RT_From_y + stackOffset  + displayOffsetY},
            new Arction.Wpf.Charting.SeriesPoint{ X = compound.RT_To   + displayOffsetX, Y = compound.RT_To_y   + stackOffset  + displayOffsetY}
        };
                            ChartSingle.ViewXY.PointLineSeries.Add(p);
                        }
                    }
                }

                // Band i shows area i of the displayed compound, up to the cap; other bands are
                // hidden.
                if (BandsSingle != null)
                {
                    for (int i = 0; i < BandsSingle.Count; i++)
                    {
                        if (CurrentDisplayedCompound != null &&
                            CurrentDisplayedCompound.Areas != null &&
                            i < chromatoCount && i < CurrentDisplayedCompound.Areas.Count)
                        {
                            AreaData area = CurrentDisplayedCompound.Areas[i];
                            BandsSingle[i].Visible = true;
                            // Bands use TimeFrom and TimeTo, while fills and baselines use RT_From
                            // and RT_To.
                            BandsSingle[i].ValueBegin = area.TimeFrom + temp;
                            BandsSingle[i].ValueEnd = area.TimeTo + temp;
                        }
                        else
                        {
                            BandsSingle[i].Visible = false;
                        }
                    }
                }
                else
                {
                    // In this branch BandSingle is shown only when the displayed compound's time
                    // range is positive.
                    if (CurrentDisplayedCompound != null &&
                        CurrentDisplayedCompound.TimeTo - CurrentDisplayedCompound.TimeFrom > 0)
                    {
                        BandSingle.Visible = true;
                        BandSingle.ValueBegin = CurrentDisplayedCompound.TimeFrom + temp;
                        BandSingle.ValueEnd = CurrentDisplayedCompound.TimeTo + temp;
                    }
                    else
                    {
                        HideAreaBands();
                    }
                }

                for (int i = 0; i < ChartSingle.ViewXY.YAxes.Count; i++)
                {
                    var axis = ChartSingle.ViewXY.YAxes[i];
                    axis.AutoFormatLabels = false;
                    // Scientific labels on every Y axis, so 12345 reads "1.2E+04"; axes after the
                    // first also lose their grids.
                    axis.LabelsNumberFormat = "0.0E+00";
                    if (i != 0)
                    {
                        axis.MinorGrid.Visible = false;
                        axis.MajorGrid.Visible = false;
                    }
                    axis.Title.Visible = false;
                }
            }
            finally
            {
                ChartSingle.EndUpdate();
            }
        }

        /// <summary>
        /// Both methods hand off to the compound view, which keeps the temporary selection.
        /// </summary>
        public void SaveCompoundTempSelected()
        {
            CompoundView.SaveTmpSelected();
        }

        public void ApplyCompoundTempSelected()
        {
            CompoundView.ApplyTempSelected();
        }
    }
}

/*
 * Models compounds and the integrated peak regions measured on their X/Y point series, plus a
 * shared list of samples. CompoundData keeps a list of AreaData regions and a flat set of summary
 * fields that mirror the first region. AddArea builds a region through CreateAreaData, which calls
 * CalculateBaseline and then CalculateAll, once or twice depending on the area mode.
 * ApplyAreasToSummary then copies Areas[0] back into the summary fields. SeriesPoints must be
 * assigned before any calculation runs. DataManager holds the sample list behind one lazily
 * created instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// Immutable pairing of a compound name and numeric id; both are set only by the constructor.
    /// </summary>
    public class Compound
    {

        /// <summary>
        /// 化合物名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 化合物ID
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        public Compound(string name, int id)
        {
            this.Name = name;
            this.Id = id;
        }
    }

    /// <summary>
    /// Results for one integrated region; the fields match the summary fields of CompoundData one
    /// for one, so ApplyAreasToSummary and ReplaceAreasWithCurrentResult can copy between them.
    /// </summary>
    public class AreaData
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

    public class CompoundData
    {
        /// <summary>
        /// Ordered regions, of which only index 0 feeds the summary fields; most methods recreate
        /// the list if it has been set to null.
        /// </summary>
        public List<AreaData> Areas { get; set; } = new List<AreaData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conpound"></param>
        public CompoundData(Compound conpound)
        {
            // Numeric results start at zero, and the Ja code and threshold text start at "0".
            // SeriesPoints, TimeMiddle, Hantei and Name are left at their defaults, so
            // SeriesPoints is null until a caller sets it.
            Compound = conpound;

            TimeFrom = 0;
            TimeTo = 0;
            Integral = 0;
            RT = 0;
            Maxvalue = 0;
            RT_From = 0;
            RT_To = 0;
            RT_From_y = 0;
            RT_To_y = 0;
            Peak_Width = 0;
            Baseline = 0;
            Alignment = 0;
            Alignmentt = 0;
            Y_Alignment = 0;
            Y_Alignmentt = 0;
            Comment = "";
            Comment2 = "";
            Ja = "0";
            Q1 = "";
            Q2 = "";
            Q3 = "";
            Chromato_color = "";
            Chromato_line = 1;
            Smoothing = 0;
            ISTD = "";
            Samplename = "";
            Area_value = "";
            Intensity_threshold = "0";
            Samplename = "";
            Calib = "";
            IsChecked = false;
        }

        /// <summary>
        /// 化合物
        /// </summary>
        public Compound Compound { get; private set; }

        /// <summary>
        /// Source data for every calculation; CalculateAll and CalculateBaseline index it directly
        /// and assume points are ordered by X for the neighbour lookups.
        /// </summary>
        public Arction.Wpf.Charting.SeriesPoint[] SeriesPoints { get; set; }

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
        public string Name { get; set; }

        /// <summary>
        /// The limit comes from AppConfig and is clamped later by TrimAreasToLimit.
        /// </summary>
        public static int GetConfiguredMaxAreaCount()
        {
            return AppConfig.GetMaxPeakCount();
        }

        public void TrimAreasToConfiguredLimit()
        {
            TrimAreasToLimit(GetConfiguredMaxAreaCount());
        }

        public void TrimAreasToLimit(int maxCount)
        {
            if (Areas == null)
            {
                Areas = new List<AreaData>();
            }

            // Clamps the limit to 1..20, so a configured 0 or negative value still keeps one area
            // and anything above 20 keeps 20.
            maxCount = Math.Max(1, Math.Min(maxCount, 20));

            if (Areas.Count > maxCount)
            {
                // Drops the newest regions from the end; the first region, which drives the
                // summary, is kept.
                Areas.RemoveRange(maxCount, Areas.Count - maxCount);
            }
        }

        public void AddArea(double from, double to, string thresholdText, string areaValue)
        {
            if (Areas == null)
            {
                Areas = new List<AreaData>();
            }

            int maxCount = GetConfiguredMaxAreaCount();
            // With a limit of one or less, a new selection replaces the old one instead of being
            // rejected.
            if (maxCount <= 1)
            {
                Areas.Clear();
            }
            else
            {
                TrimAreasToLimit(maxCount);

                // When the list is full the new selection is ignored and the summary fields are
                // left untouched.
                if (Areas.Count >= maxCount)
                {
                    // Max length is reached.
                    return;
                }
            }

            Areas.Add(CreateAreaData(from, to, thresholdText, areaValue));
            // Refreshes the summary from Areas[0], so adding a second or later region changes the
            // stored list but not the summary values.
            ApplyAreasToSummary();
        }

        public void ClearAreas(string thresholdText, string areaValue)
        {
            if (Areas == null)
            {
                Areas = new List<AreaData>();
            }

            Areas.Clear();

            TimeFrom = 0;
            TimeTo = 0;
            Integral = 0;
            RT = 0;
            Maxvalue = 0;
            RT_From = 0;
            RT_To = 0;
            RT_From_y = 0;
            RT_To_y = 0;
            Peak_Width = 0;
            Baseline = 0;
            Ja = "0";
            // Blank threshold text falls back to "0" and a null area mode to "", the same defaults
            // CreateAreaData uses.
            Intensity_threshold = string.IsNullOrWhiteSpace(thresholdText) ? "0" : thresholdText;
            Area_value = areaValue ?? "";
        }

        /// <summary>
        /// 現在の計算結果を Areas 先頭に確定保存します。
        /// </summary>
        public void ReplaceAreasWithCurrentResult()
        {
            // Stores the summary fields as the only region, replacing any existing list.
            if (Areas == null)
            {
                Areas = new List<AreaData>();
            }

            Areas.Clear();

            // A zero or reversed time range stores nothing and leaves Areas empty.
            if (TimeTo > TimeFrom)
            {
                Areas.Add(new AreaData
                {
                    TimeFrom = TimeFrom,
                    TimeTo = TimeTo,
                    Integral = Integral,
                    RT = RT,
                    Maxvalue = Maxvalue,
                    RT_From = RT_From,
                    RT_To = RT_To,
                    RT_From_y = RT_From_y,
                    RT_To_y = RT_To_y,
                    Peak_Width = Peak_Width,
                    Baseline = Baseline,
                    Ja = Ja,
                    Area_value = Area_value,
                    Intensity_threshold = Intensity_threshold
                });
            }
        }

        /// <summary>
        /// Keeps the summary fields in step with Areas after any change to the list.
        /// </summary>
        public void ApplyAreasToSummary()
        {
            if (Areas == null)
            {
                Areas = new List<AreaData>();
            }

            TrimAreasToConfiguredLimit();

            if (Areas.Count == 0)
            {
                // With no regions, the summary is zeroed but the current threshold and area mode
                // texts are kept.
                ClearAreas(Intensity_threshold, Area_value);
                return;
            }

            AreaData first = Areas[0];
            TimeFrom = first.TimeFrom;
            TimeTo = first.TimeTo;
            Integral = first.Integral;
            RT = first.RT;
            Maxvalue = first.Maxvalue;
            RT_From = first.RT_From;
            RT_To = first.RT_To;
            RT_From_y = first.RT_From_y;
            RT_To_y = first.RT_To_y;
            Peak_Width = first.Peak_Width;
            Baseline = first.Baseline;
            Ja = first.Ja;
            Area_value = first.Area_value ?? "";
            Intensity_threshold = string.IsNullOrWhiteSpace(first.Intensity_threshold) ? "0" : first.Intensity_threshold;
        }

        /// <summary>
        /// Moves every region along the time axis by delta. Intensities, baseline and integral are
        /// not recomputed, so a shift of 0.5 turns 2.0..3.0 into 2.5..3.5 with the same area.
        /// </summary>
        public void ShiftAreas(double delta)
        {
            if (Areas == null)
            {
                return;
            }

            foreach (AreaData area in Areas)
            {
                area.TimeFrom = area.TimeFrom + delta;
                area.TimeTo = area.TimeTo + delta;
                area.RT = area.RT + delta;
                area.RT_From = area.RT_From + delta;
                area.RT_To = area.RT_To + delta;
            }

            // Summary fields are refreshed so TimeFrom and RT follow the shifted first region.
            ApplyAreasToSummary();
        }

        private AreaData CreateAreaData(double from, double to, string thresholdText, string areaValue)
        {
            // Reversed input is accepted; from 5 and to 3 becomes the range 3..5.
            if (to < from)
            {
                double swap = from;
                from = to;
                to = swap;
            }

            string safeThreshold = string.IsNullOrWhiteSpace(thresholdText) ? "0" : thresholdText;
            string safeAreaValue = areaValue ?? "";
            double thresholdValue = ParseDoubleOrZero(safeThreshold);

            AreaData area = new AreaData
            {
                TimeFrom = from,
                TimeTo = to,
                Area_value = safeAreaValue,
                Intensity_threshold = safeThreshold
            };

            // Baseline is computed before CalculateAll because the "above_baseline" mode uses it
            // as the minimum threshold.
            area.Baseline = CalculateBaseline(area.TimeFrom, area.TimeTo);

            double[] ans = new double[11];
            // First pass uses the user threshold and yields the start and end points of the run
            // above it, their Y values, and the minimum intensity.
            CalculateAll(area.TimeFrom, area.TimeTo, thresholdValue, ans, area.Area_value, area.Baseline);
            area.RT_From = ans[3];
            area.RT_To = ans[5];

            // Each endpoint-based mode reruns CalculateAll with a Y taken from the first pass as
            // the new threshold, so the run edges and the subtracted floor both follow that level.
            if (area.Area_value == "above_baseline")
            {
                area.RT_From_y = area.Baseline;
                area.RT_To_y = area.Baseline;
            }
            else if (area.Area_value == "above_end_point")
            {
                // "above_end_point" uses the Y where the first run ended; "above_start_point"
                // below uses the Y where it began.
                area.RT_From_y = ans[9];
                area.RT_To_y = ans[9];
                CalculateAll(area.TimeFrom, area.TimeTo, area.RT_From_y, ans, area.Area_value, area.Baseline);
                area.RT_From = ans[3];
                area.RT_To = ans[5];
            }
            else if (area.Area_value == "above_start_point")
            {
                area.RT_From_y = ans[8];
                area.RT_To_y = ans[8];
                CalculateAll(area.TimeFrom, area.TimeTo, area.RT_From_y, ans, area.Area_value, area.Baseline);
                area.RT_From = ans[3];
                area.RT_To = ans[5];
            }
            else if (area.Area_value == "above_min_intensity")
            {
                area.RT_From_y = ans[10];
                area.RT_To_y = ans[10];
                CalculateAll(area.TimeFrom, area.TimeTo, area.RT_From_y, ans, area.Area_value, area.Baseline);
                area.RT_From = ans[3];
                area.RT_To = ans[5];
            }
            else
            {
                // Any other mode keeps the start and end Y values from the single pass. For
                // "shoulder_peak" these are the run endpoints; for unrecognised modes CalculateAll
                // has already zeroed them.
                area.RT_From_y = ans[8];
                area.RT_To_y = ans[9];
            }

            // Width, retention time, maximum and integral come from the last CalculateAll pass
            // that ran.
            area.Peak_Width = ans[7];
            area.RT = ans[0];
            area.Maxvalue = ans[1];
            area.Integral = ans[2];
            // Must run after every other field is set, since EvaluateJa reads the integral, edges,
            // Y values, maximum and baseline.
            area.Ja = EvaluateJa(area);

            return area;
        }

        private static double ParseDoubleOrZero(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            double value;
            // Commas become dots before an invariant-culture parse, so "1,5" reads as 1.5; text
            // that still fails, such as "1,234.5" becoming "1.234.5", yields 0.
            if (double.TryParse(text.Trim().Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Returns a code string checked in a fixed order, the first matching rule winning; for
        /// example Maxvalue 40 with Baseline 10 passes the earlier checks and returns "2" because
        /// 40 &lt; 50.
        /// </summary>
        private static string EvaluateJa(AreaData area)
        {
            // A zero integral gives "4" when the region ends after time zero and "0" otherwise, so
            // an untouched region with TimeTo 0 stays "0".
            if (area.Integral == 0)
            {
                return (area.TimeTo > 0.0000000001) ? "4" : "0";
            }

            if (area.Integral < 0)
            {
                return "1";
            }

            // Exact comparison: the maximum sitting on either run edge counts as a match only when
            // the X values are identical.
            if (area.RT_From == area.RT || area.RT_To == area.RT)
            {
                return "1";
            }

            // Compares the summed start and end Y values against the maximum, so endpoints of 30
            // and 25 with a maximum of 50 return "1".
            if ((area.RT_From_y + area.RT_To_y) > area.Maxvalue)
            {
                return "1";
            }

            if (area.Maxvalue > 0)
            {
                // A run that starts at the selection start or ends at the selection end is reached
                // only when the maximum is positive.
                if (area.RT_From == area.TimeFrom || area.RT_To == area.TimeTo)
                {
                    return "2";
                }
            }

            if (area.Maxvalue < (area.Baseline * 5))
            {
                return "2";
            }

            return "3";
        }

        /// <summary>
        /// Ranks the codes as "1" &gt; "2" &gt; "4" &gt; "0"; "3" and any unknown text rank 0.
        /// </summary>
        private static int JaRank(string ja)
        {
            switch (ja)
            {
                case "1": return 4;
                case "2": return 3;
                case "4": return 2;
                case "0": return 1;
                default: return 0;
            }
        }

        /// <summary>
        /// ユーザーが指定した開始、終了時間を元に
        /// Maxvalue, RT, Integral, RT_From, RT_To, 
        /// Peak_Width, 
        /// を計算し
        /// double ansに返却する
        /// またリターン値は 0 固定
        /// </summary>
        /// <param name="from">開始時間</param>
        /// <param name="to">終了時間</param>
        /// <param name="ans">計算結果の返却用</param>
        /// <returns>0</returns>
        public double CalculateAll(double from, double to, double threshold, double[] ans, string above, double baseline1)
        {
            // All eleven slots are reset on entry, so ans must hold at least 11 elements and no
            // earlier result carries over.
            ans[0] = 0.0D; // RT
            ans[1] = 0.0D; // Maxvalue
            ans[2] = 0.0D; // Integral
            ans[3] = 0.0D; // RT_From
            ans[4] = threshold; // Intensity_threshold
            Boolean bFlag1 = false;

            ans[5] = 0.0D; // RT_To
            ans[6] = threshold; // Intensity_threshold
            Boolean bFlag2 = false;

            ans[7] = 0.0D; // Peak_Width
            // y座標の一番高いところを、ベースラインにするときに使わせる変数
            ans[8] = 0.0D; // RT_From_y
            ans[9] = 0.0D; // RT_To_y

            // Starts very high so the first in-range Y replaces it; if no point is scanned it
            // keeps this value.
            ans[10] = 1e17;  // intensity最小値

            // These branches raise the threshold to a floor. Because ans[8] and ans[9] were zeroed
            // just above, the endpoint branches can only lift a negative threshold to zero at this
            // point.
            if (above == "above_baseline")
            {
                if (threshold < baseline1)
                {
                    threshold = baseline1;
                }
            }
            else if (above == "shoulder_peak")
            {
                double max = ans[8];
                if (ans[9] < ans[8])
                {
                    max = ans[9];
                }
                else
                {
                    max = ans[8];
                }
                if (threshold < max)
                {
                    threshold = max;
                }
            }
            else if (above == "above_end_point")
            {
                if (threshold < ans[8])
                {
                    threshold = ans[8];
                }
            }
            else if (above == "above_start_point")
            {
                if (threshold < ans[9])
                {
                    threshold = ans[9];
                }
            }
            else if (above == "above_min_intensity")
            {
                if (threshold < ans[9])
                {
                    threshold = ans[9];
                }
            }
            else
            {
                ans[8] = 0;
                ans[9] = 0;
            }
            // When to is 0 the scan is skipped, leaving every result at zero except ans[10].
            if (to != 0)
            {
                // The area step reads SeriesPoints[i + 1].X, so the last point adds no area.
                for (int i = 0; i < SeriesPoints.Length; i++)
                {
                    // Only points with X inside the inclusive range count toward the maximum,
                    // minimum, edges and integral.
                    if (from <= SeriesPoints[i].X && SeriesPoints[i].X <= to)
                    {
                        // Strict comparison keeps the earliest X when several points share the
                        // maximum Y.
                        if (ans[1] < SeriesPoints[i].Y)
                        {
                            ans[1] = SeriesPoints[i].Y;
                            ans[0] = SeriesPoints[i].X;
                        }

                        if (ans[10] > SeriesPoints[i].Y)
                        {
                            ans[10] = SeriesPoints[i].Y;
                        }
                        // mouse dragから、以上になったときの左の位置を測定
                        if (bFlag1 == false && SeriesPoints[i].Y > threshold)
                        {
                            // The run start is the point just before the first one above the
                            // threshold, which may lie before from; at index 0 the point itself is
                            // used.
                            if (i > 0)
                            {
                                ans[3] = SeriesPoints[i - 1].X;
                                ans[4] = SeriesPoints[i - 1].Y;
                                ans[8] = SeriesPoints[i - 1].Y;
                            }
                            else
                            {
                                ans[3] = SeriesPoints[i].X;
                                ans[4] = SeriesPoints[i].Y;
                                ans[8] = SeriesPoints[i].Y;
                            }
                            bFlag1 = true;

                            // In "above_start_point" mode the threshold is raised to the start Y
                            // once the run begins, so later points are measured against that
                            // level.
                            if (above == "above_start_point")
                            {
                                if (threshold < ans[4])
                                {
                                    threshold = ans[4];
                                    ans[8] = ans[4];
                                }
                            }
                        }

                        // 以上になったあとで、左からそれより下になったら
                        // その位置をmouse dragの右の位置
                        if (SeriesPoints[i].Y <= threshold)
                        {
                            // The first point at or below the threshold after the run began
                            // becomes RT_To and ends integration.
                            if (bFlag1 == true && bFlag2 == false)
                            {
                                ans[5] = SeriesPoints[i].X;
                                ans[6] = SeriesPoints[i].Y;
                                ans[9] = SeriesPoints[i].Y;
                                bFlag2 = true;
                            }
                        }

                        //Integratorを計算をする場合 bFlag2が false 
                        if (bFlag2 == false)
                        {
                            // Each point in the run adds a rectangle of its Y times the gap to the
                            // next X. For threshold 2 with points (0,1),(1,3),(2,5),(3,3),(4,1),
                            // this adds 3+5+3 = 11, with RT_From 0 and RT_To 4.
                            if (bFlag1 == true)
                            {
                                // area valueやintegral valueに値を足してく
                                ans[5] = SeriesPoints[i].X;
                                if (i + 1 < SeriesPoints.Length) ans[2] += SeriesPoints[i].Y * (SeriesPoints[i + 1].X - SeriesPoints[i].X);
                                ans[6] = SeriesPoints[i].Y;
                                ans[9] = SeriesPoints[i].Y;
                            }
                        }

                        // A point rising above the threshold again reopens the run, so integration
                        // resumes from the next point and RT_To moves later while RT_From stays at
                        // the first crossing.
                        if (SeriesPoints[i].Y > threshold)
                        {
                            bFlag2 = false;
                        }
                    }
                    // Recomputed on every iteration, so it ends as RT_To minus RT_From, 4 in the
                    // example above.
                    ans[7] = ans[5] - ans[3];
                }
                // Each mode subtracts a floor over the run width; in the example,
                // "above_end_point" with end Y 1 gives 11 - 1*4 = 7, and "shoulder_peak" subtracts
                // the trapezoid under the line joining the start and end Y values.
                if (above != "above_baseline")
                {
                    if (above == "shoulder_peak")
                    {
                        ans[2] = ans[2] - (ans[8] + ans[9]) * (ans[5] - ans[3]) * 0.5;
                    }
                    else if (above == "above_end_point")
                    {
                        ans[2] = ans[2] - ans[9] * (ans[5] - ans[3]);
                    }
                    else if (above == "above_start_point")
                    {
                        ans[2] = ans[2] - ans[8] * (ans[5] - ans[3]);
                    }
                    else if (above == "above_min_intensity")
                    {
                        ans[2] = ans[2] - ans[10] * (ans[5] - ans[3]);
                    }
                    else
                    {
                        // Modes not listed return zero endpoint Y values and zero minimum, and the
                        // integral is left unadjusted.
                        ans[8] = 0;
                        ans[9] = 0;
                        ans[10] = 0;
                    }
                }
                // A maximum below the final threshold is reported as no peak, clearing both
                // Maxvalue and RT.
                if (ans[1] < threshold)
                {
                    ans[1] = 0;
                    ans[0] = 0;
                }
            }
            // Applied after all subtraction, so the factor of 60 scales the net integral.
            if (AppConfig.config_Area_unit == 1)
            {
                ans[2] = ans[2] * 60;
            }
            return 0;
        }

        /// <summary>
        /// Averages the Y of points strictly within one selection width outside either end; for
        /// from 3 and to 5, points with X in (1,3) or (5,7) count, and points exactly at 3 or 5 do
        /// not.
        /// </summary>
        public double CalculateBaseline(double from, double to)
        {
            double base1 = 0;
            int counter = 0;
            double widt = to - from;
            for (int i = 0; i < SeriesPoints.Length; i++)
            {
                if (SeriesPoints[i].X + widt > from && from > SeriesPoints[i].X
                    || SeriesPoints[i].X > to && SeriesPoints[i].X - widt < to)
                {
                    base1 += SeriesPoints[i].Y;
                    counter++;
                }
            }
            // No neighbouring points gives a baseline of 0 rather than a division by zero.
            if (counter > 0)
            {
                base1 = base1 / counter;
            }
            else
            {
                base1 = 0;
            }

            return base1;
        }

    }

    /// <summary>
    /// データを管理する
    /// </summary>
    class DataManager
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static DataManager instance;

        /// <summary>
        /// インスタンスを返却する
        /// </summary>
        public static DataManager Instance
        {
            // Created on first access and reused afterwards, so every caller shares one sample
            // list.
            get
            {
                if (instance == null)
                {
                    instance = new DataManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// サンプルのリスト
        /// </summary>
        public List<Sample> Samples { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private DataManager()
        {
            // Samples is never reassigned after construction, so callers can keep a reference to
            // the list.
            this.Samples = new List<Sample>();
        }

        /// <summary>
        /// サンプルを追加する
        /// </summary>
        /// <param name="sample"></param>
        public void AddSample(Sample sample)
        {
            // Duplicates are allowed; the same sample can be added more than once.
            this.Samples.Add(sample);
        }

        /// <summary>
        /// サンプルを削除する
        /// </summary>
        /// <param name="sample"></param>
        public void RemoveSample(Sample sample)
        {
            // Removes only the first matching entry and does nothing if the sample is absent.
            this.Samples.Remove(sample);
        }

        /// <summary>
        /// サンプルを削除する
        /// </summary>
        /// <param name="index"></param>
        public void RemoveSample(int index)
        {
            // An index outside the list throws ArgumentOutOfRangeException from List.RemoveAt.
            this.Samples.RemoveAt(index);
        }

        /// <summary>
        /// 全てのサンプルを削除する
        /// </summary>
        public void RemoveAllSamples()
        {
            // Empties the shared list in place, so references already held by callers see it
            // empty.
            this.Samples.Clear();
        }

    }

}

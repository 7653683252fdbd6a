/*
 * Builds the draw data for a Smith chart axis: the horizontal axis line with its scale nib, an
 * optional outer circle, and the grid arcs of the real and imaginary rows with their labels.
 * DrawAxis lays out the axis line and sets m_rectAxisLine, which the label placement in both grid
 * modes reads. CalculateAxisLayout then builds the grid in one of two modes. In DivSpacing mode a
 * shared CacheGridDrawData yields SmithGridItem arcs, which makeGridItemArc and
 * calculateRangeTagValueApply turn into draw data and labels. In DivCount mode refValGenPoints
 * produces values and tryCalculateRange hands each value to calculateRange. Results replace the
 * m_gridDrawData* and m_gridLabels* fields only when a redraw or dirty flag is set, and the
 * previous items are disposed first.
 */
using Arction.Wpf.SemibindableCharting.Extensions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Drawing;
using RenderDefinitions = Arction.RenderingDefinitions;
using RenderEngine = Arction.RenderingEngine;
using ChartExtensions = Arction.Wpf.SemibindableCharting.Extensions.Extensions;

namespace Arction.Wpf.SemibindableCharting.Axes
{
    /// <summary>
    /// Smith axis class that represents Smith axis chart.
    /// </summary>
    [Serializable]
    [Description("Smith axis class.")]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    public class AxisSmith : AxisSmithBase
    {
        /// <summary>
        /// Marked NonSerialized, so a deserialized instance starts with this field null.
        /// OnDeserialized relies on that and builds a new cache, Construct builds one for new
        /// instances, and Dispose drops it.
        /// </summary>
        [NonSerialized]
        private CacheGridDrawData m_cacheGridDrawData;
        /// <summary>
        /// These three settings are static, so every AxisSmith instance shares them. Each Construct
        /// call writes the same constants (step 2, offset -1, subdivisions 2) again, and
        /// CalculateAxisLayout copies them into the cache on every DivSpacing rebuild.
        /// </summary>
        private static double s_gridScaleStep;
        private static double s_gridScaleOffset;
        private static double s_gridSubdivisions;

        /// <summary>
        /// Creates smith axis class with parameter of owner (SmithView)
        /// </summary>
        /// <param name="owner">Chart where axis applies to.</param>
        public AxisSmith(Views.ViewSmith.ViewSmithBase owner) : base(owner) { }
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public AxisSmith() : base() { }

        /// <summary>
        /// Initializes chart components.
        /// </summary>
        protected override void Construct()
        {
            // The Implementations slots are filled only after base.Construct has run, using
            // whatever m_GridOptionsImg and m_GridOptionsReal hold at that point.
            m_cacheGridDrawData = new CacheGridDrawData(this, double.NaN);
            s_gridScaleStep = 2;

            // The default spacing of 80 becomes cache.DivSpacing whenever a DivSpacing grid is
            // rebuilt.
            this.GridDivSpacing = 80.0;

            s_gridSubdivisions = 2;
            s_gridScaleOffset = -1;

            base.Construct();

            // Implementations is indexed by the GridLineContainer value cast to int, which links
            // each row's CustomGridLines collection to the cache. GetCustomGridItems can then
            // return custom items for that row.
            m_cacheGridDrawData.Implementations[(int)GridLineContainer.Img] = m_GridOptionsImg.CustomGridLines;
            m_cacheGridDrawData.Implementations[(int)GridLineContainer.Real] = m_GridOptionsReal.CustomGridLines;
        }

        /// <summary>
        /// Called after deserializing the object.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // A cache already present at this point is treated as an error and raises an
            // exception. Because the field is NonSerialized, it is expected to be null right after
            // deserialization.
            if (m_cacheGridDrawData != null) throw new System.ArgumentException(StringTable.Get(7143));

            // Repeats the wiring done in Construct, so a deserialized axis gets the same cache
            // links as a newly built one. Keep both places in step when either one changes.
            m_cacheGridDrawData = new CacheGridDrawData(this, double.NaN);

            m_cacheGridDrawData.Implementations[(int)GridLineContainer.Img] = m_GridOptionsImg.CustomGridLines;
            m_cacheGridDrawData.Implementations[(int)GridLineContainer.Real] = m_GridOptionsReal.CustomGridLines;
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // After this line a DivSpacing rebuild in CalculateAxisLayout would read a null cache.
            // The layout must therefore not run on a disposed axis.
            m_cacheGridDrawData = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Chooses which row refValGenPoints, calculateRange and tryCalculateRange work on. With
        /// None, tryCalculateRange returns empty outputs and false.
        /// </summary>
        enum GridRowType
        {
            Real,
            Img,
            None
        }

        /// <summary>
        /// Generates the DivCount grid values for one row. With gridLinesPerSide = m_iGridDivCount
        /// / 2, the Real row gets 2g+1 values and the Img row gets 2g+2 positive/negative pairs.
        /// The first value is always 1. Each later value starts from the previous one, steps inward
        /// in the transformed coordinate, and is then rounded up to a round step. The values
        /// therefore form a chain, and prev carries it from one index to the next.
        /// </summary>
        private double[] refValGenPoints(double dist, GridRowType type)
        {
            // If the row's grid source lacks the Normal flag, no generated values are produced and
            // an empty array is returned. Custom lines are still added later by tryCalculateRange.
            if ((type == GridRowType.Img && !m_GridOptionsImg.m_GridSource.HasFlag(GridLineSource.Normal))
                || (type == GridRowType.Real && !m_GridOptionsReal.m_GridSource.HasFlag(GridLineSource.Normal)))
                return new double[0];

            double distance = dist;
            double reflectionCoefficientRadius = distance / 2;

            // Integer division, so an odd count rounds down: 5 gives 2 lines per side, and 0 or 1
            // gives an empty array through length = 0.
            int gridLinesPerSide = m_iGridDivCount / 2;
            double value = 0, radiusAccult = 0;
            // The per-step increment is 1/(2g+1); with g = 2 it is 0.2.
            double lastRad = 1.0 / ((gridLinesPerSide * 2) + 1);
            var prev = 0.0;

            var rowMult = type == GridRowType.Img ? 2 : 1;
            // With g = 2, Real gives length 2*2+1 = 5 and Img gives 2*2+2 = 6. With g = 0 the loop
            // does not run.
            var length = gridLinesPerSide == 0 ? 0 : (gridLinesPerSide * 2) + rowMult;
            // The Img array is twice as long because each index stores a value together with its
            // negation. With g = 2 that makes 12 slots.
            var arrayLength = length * (type == GridRowType.Img ? 2 : 1);
            double[] vals = new double[arrayLength];

            for (int i = 0; i < length; i++)
            {
                value += lastRad;

                // Index 0 is fixed at 1, and for Img the pair (1, -1) goes into slots 0 and 1.
                // This matches the i*2 / i*2+1 layout used for later indices.
                if (i == 0)
                {
                    vals[0] = 1;

                    if (type == GridRowType.Img)
                        vals[1] = -1;
                }
                else
                {
                    // Indices 1..g count as the left half. For those, 0.5 is subtracted from the
                    // starting coordinate and g from the divisor.
                    bool left = i <= gridLinesPerSide;
                    // Maps the previous generated value into the transformed coordinate at scale
                    // 1.0. On the first pass through this branch (i == 1), prev is still 0.
                    var innerRad = TransformedCoord(prev, 1.0);
                    double radiusAccultZero = innerRad;

                    // The divisor counts the remaining steps: total = 2g+2-i. With g = 2 and i = 1
                    // (left) it becomes 5-2 = 3, and with i = 3 (right) it stays 3.
                    double total = ((gridLinesPerSide * 2 + 1) - i) + 1;


                    if (left)
                    {
                        radiusAccultZero -= 0.5;
                        total -= gridLinesPerSide;
                    }
                    // Moves inward from innerRad by the share radiusAccultZero/total and then
                    // converts back to value space with InverseTransformedCoord.
                    double tempRadiusAccult = radiusAccultZero / total;
                    radiusAccult = innerRad - tempRadiusAccult;

                    var transCoord = InverseTransformedCoord(radiusAccult, 1.0);

                    var mult = 0.0;
                    // Picks the rounding granularity per decade: up to 1 uses tenths of the
                    // decade, up to 2 uses fifths, and anything larger uses halves.
                    if (transCoord <= 1)
                        mult = 10;
                    else if (transCoord <= 2)
                        mult = 5;
                    else if (transCoord <= 5)
                        mult = 2;
                    else
                        mult = 2;

                    // Rounds up to a multiple of 10^floor(log10(t))/mult. Example: t = 1.3 gives
                    // spacer 1/5 = 0.2 and ceil(6.5)*0.2 = 1.4; t = 3.7 gives spacer 0.5 and
                    // ceil(7.4)*0.5 = 4.0.
                    var spacer = Math.Pow(10, Math.Floor(Math.Log10(transCoord))) / mult;
                    var newTCoord = Math.Ceiling(transCoord / spacer) * spacer;

                    radiusAccult = newTCoord;
                    // The rounded value becomes the base for the next index, so rounding at one
                    // step shifts every later value.
                    prev = radiusAccult;
                    
                    // Img stores the value at slot 2i and its negation at slot 2i+1, which gives
                    // arcs above and below the axis.
                    if (type == GridRowType.Img)
                    {
                        vals[i * 2] = radiusAccult;
                        vals[i * 2 + 1] = -1 * radiusAccult;
                    }
                    else
                    {
                        vals[i] = radiusAccult;
                    }
                }
            }

            return vals;
        }

        /// <summary>
        /// Calculates axis layout.
        /// </summary>
        internal void CalculateAxisLayout()
        {
            // A NaN canvas width raises an exception here, before any other check.
            if (double.IsNaN(YCanvasM1.Width)) throw new ArgumentException("Something went wrong; YAxisRenderingCanvasM1.Width is NaN; Cannot run CalculateAxisLayout().");
            // A hidden axis or an invalid renderer reference leaves the method early. Existing
            // grid data and m_bRedrawGrid are left unchanged.
            if (!m_bVisible || CheckIfInvalidRefAndComplain(SvRW) || CheckIfInvalidRefAndComplain(SvRW.m_gRefObj) || CheckIfInvalidRefAndComplain(SvRW.m_rd)) return;

            // The canvas width is taken as the chart diameter; radiusFixed is its half and is used
            // as the pixel radius for every grid computation below.
            var maximumDistance = YCanvasM1.Width;
            var radiusFixed = maximumDistance / 2;

            Font labelFont = m_labelsFont.m_fontWinforms;
            var labelSize = (RectangleF)SvRW.m_gRefObj.Invoke(StringTable.Get(7365), labelFont);
            // Labels are kept inside this area. Labels that would fall outside it are moved along
            // the label-area border or hidden.
            RectangleF labelArea = m_ViewBase.LabelBounds;

            // Below one pixel nothing is built. Because the method returns before its end,
            // m_bRedrawGrid stays set and the next call rebuilds.
            if (maximumDistance < 1.0) return;

            // A full 0..2π sector with radius radiusFixed plus the axis thickness, so the circle
            // sits outside the grid edge. The draw data is written by ref into
            // m_drawData_AxisCircle.
            if (m_bAngularAxisCircleVisible)
            {
                RenderDefinitions.PointFloat[] circlePoints = null;
                RectangleF circleBounds = new RectangleF();
                double axisThickness = m_iAxisThickness;
                SvRW.m_rd.MakeCircleSectorDrawData(m_drawCenter, 0, 2 * Math.PI, 0, 0, radiusFixed + axisThickness, m_axisColor, m_axisColor, m_iAxisThickness, ref circlePoints, ref circleBounds, ref m_drawData_AxisCircle);
            }

            double[] realValues = null;
            double[] imgValues = null;
            RenderDefinitions.PointFloat[] realPoints = null;
            RenderDefinitions.PointFloat[] imgPoints = null;

            // DivSpacing mode builds the real and imaginary rows together from the cache.
            if (GridType == GridTypeSmith.DivSpacing)
            {
                // A rebuild happens only when a redraw is requested or either row's gridline
                // settings are dirty. Otherwise the lists from the previous build stay in place.
                if (m_bRedrawGrid || m_GridOptionsReal.m_bIsGridlineSettingsDirty || m_GridOptionsImg.m_bIsGridlineSettingsDirty)
                {
                    // Previous draw data and labels are disposed before the new lists replace
                    // them.
                    ExtensionsClass.DisposeItems(m_gridDrawDataReal);
                    ExtensionsClass.DisposeItems(m_gridLabelsReal);
                    ExtensionsClass.DisposeItems(m_gridLabelsImg);

                    // One line style per row, shared by every normal item of that row. Custom
                    // items get their own style in the loop, and these two are disposed after the
                    // loop.
                    var realLineStyle = new LineStyle((IChartNode)null)
                    {
                        m_color = m_GridOptionsReal.m_color,
                        Mode = LineMode.Custom,
                        m_enumPattern = m_GridOptionsReal.m_enumPattern,
                        m_iPatternScale = m_GridOptionsReal.m_iPatternScale,
                        m_fWidth = m_GridOptionsReal.m_fLineWidth
                    };
                    var imgLineStyle = new LineStyle((IChartNode)null)
                    {
                        m_color = m_GridOptionsImg.m_color,
                        Mode = LineMode.Custom,
                        m_enumPattern = m_GridOptionsImg.m_enumPattern,
                        m_iPatternScale = m_GridOptionsImg.m_iPatternScale,
                        m_fWidth = m_GridOptionsImg.m_fLineWidth
                    };

                    // Every layout value, including the current radius and reference value, is
                    // written into the cache before Update recomputes its items for the label
                    // area.
                    CacheGridDrawData cache = m_cacheGridDrawData;
                    cache.Radius = radiusFixed;
                    cache.RefValue = m_dRefValue;
                    cache.DivSpacing = GridDivSpacing;
                    cache.ScaleStep = s_gridScaleStep;
                    cache.ScaleOffset = s_gridScaleOffset;
                    cache.Subdivisions = (int)s_gridSubdivisions;
                    cache.ClipToChart = !m_bDrawGridOutside;
                    cache.SignedValues = !ShowAbsoluteValues;
                    cache.IsDirty = true;
                    cache.Update(labelArea);

                    // GridItems[0] supplies the real row and GridItems[1] the imaginary row.
                    // Custom items are added per row when that row's Custom source flag is set,
                    // and a hidden row contributes nothing.
                    var gridItems = new GridItemCollection();
                    if (m_GridOptionsReal.Visible)
                    {
                        if (m_GridOptionsReal.Source.HasFlag(GridLineSource.Normal))
                            gridItems.AddItems(cache.GridItems[0]);

                        if (m_GridOptionsReal.Source.HasFlag(GridLineSource.Custom))
                            gridItems.AddItems(cache.GetCustomGridItems(GridLineContainer.Real, labelArea));
                    }
                    if (m_GridOptionsImg.Visible)
                    {
                        if (m_GridOptionsImg.Source.HasFlag(GridLineSource.Normal))
                            gridItems.AddItems(cache.GridItems[1]);

                        if (m_GridOptionsImg.Source.HasFlag(GridLineSource.Custom))
                            gridItems.AddItems(cache.GetCustomGridItems(GridLineContainer.Img, labelArea));
                    }

                    object spokeDrawData = null;
                    RenderDefinitions.BatchTextDrawItem labelItem = null;
                    var spokeDrawDataList = new List<object>();
                    var labelItemList = new List<RenderDefinitions.BatchTextDrawItem>();
                    int imgCount = 0;
                    int realCount = 0;
                    GridOptionsSmith gridOptions = null;

                    foreach (SmithGridItem gridItem in gridItems)
                    {
                        if (gridItem.Visible)
                        {
                            labelItem = null;
                            // The row's options decide whether labels are drawn and give the
                            // default label color for items without a custom line.
                            gridOptions = gridItem.Type == GridLineContainer.Img ? m_GridOptionsImg : m_GridOptionsReal;

                            if (gridItem.Type == GridLineContainer.Img)
                                imgCount++;

                            if (gridItem.Type == GridLineContainer.Real)
                                realCount++;

                            LineStyle lineStyle;
                            Color labelColor;

                            // A custom line brings its own color, pattern, width and label color.
                            // Its style is built per item and disposed once that item's arc
                            // exists.
                            if (gridItem.CustomLine != null)
                            {
                                GridOptionsRound customLine = gridItem.CustomLine;
                                lineStyle = new LineStyle((IChartNode)null)
                                {
                                    m_color = customLine.m_color,
                                    Mode = LineMode.Custom,
                                    m_enumPattern = customLine.m_enumPattern,
                                    m_iPatternScale = customLine.m_iPatternScale,
                                    m_fWidth = customLine.m_fLineWidth
                                };
                                labelColor = gridItem.CustomLine.m_colLabelColor;
                            }
                            else
                            {
                                lineStyle = gridItem.Type == GridLineContainer.Img ? imgLineStyle : realLineStyle;
                                labelColor = gridOptions.m_colLabelColor;
                            }

                            // makeGridItemArc can return null; only non-null arcs are kept.
                            spokeDrawData = makeGridItemArc(gridItem, lineStyle);

                            // With the row's labels hidden, no label is attempted.
                            // calculateRangeTagValueApply can still return null when the item is
                            // hidden or its label ends up outside the chart circle.
                            if (gridOptions.LabelsVisible)
                                labelItem = calculateRangeTagValueApply(gridItem, labelFont, labelColor, labelArea);

                            if (spokeDrawData != null)
                                spokeDrawDataList.Add(spokeDrawData);

                            if (labelItem != null)
                                labelItemList.Add(labelItem);

                            // Only the per-item style is disposed here; the shared row styles are
                            // still needed by later items.
                            if (gridItem.CustomLine != null)
                                lineStyle.Dispose();
                        }
                    }
                    // The shared row styles are disposed once all items are built.
                    realLineStyle.Dispose();
                    imgLineStyle.Dispose();

                    // Both dirty flags are cleared together, because this mode always rebuilds
                    // both rows.
                    m_GridOptionsReal.m_bIsGridlineSettingsDirty = false;
                    m_GridOptionsImg.m_bIsGridlineSettingsDirty = false;

                    // In this mode the arcs and labels of both rows are stored in the Real fields.
                    m_gridDrawDataReal = spokeDrawDataList;
                    m_gridLabelsReal = labelItemList;
                }
            }
            else if (GridType == GridTypeSmith.DivCount)
            {
                // In DivCount mode each row is rebuilt on its own, driven by its own dirty flag or
                // a general redraw.
                if (m_bRedrawGrid || m_GridOptionsReal.m_bIsGridlineSettingsDirty)
                {
                    ExtensionsClass.DisposeItems(m_gridDrawDataReal);

                    // The old labels are disposed only when a list exists; on the first build the
                    // field can still be null.
                    if (m_gridLabelsReal != null)
                        ExtensionsClass.DisposeItems(m_gridLabelsReal);

                    // For a hidden row the old draw data is disposed and nothing is built, and its
                    // dirty flag stays set.
                    if (m_GridOptionsReal.m_bVisible)
                    {
                        var realLineStyle = new LineStyle((IChartNode)null)
                        {
                            m_color = m_GridOptionsReal.m_color,
                            Mode = LineMode.Custom,
                            m_enumPattern = m_GridOptionsReal.m_enumPattern,
                            m_iPatternScale = m_GridOptionsReal.m_iPatternScale,
                            m_fWidth = m_GridOptionsReal.m_fLineWidth
                        };

                        // radiusFixed is passed as the max argument. The generated arcs, labels,
                        // radii and centers replace the Real fields through the out/ref arguments.
                        tryCalculateRange(GridRowType.Real, realLineStyle, labelFont, m_GridOptionsReal.m_colLabelColor, labelArea, radiusFixed, out m_gridDrawDataReal, out m_gridLabelsReal, ref realValues, out realPoints);

                        m_GridOptionsReal.m_bIsGridlineSettingsDirty = false;
                        realLineStyle.Dispose();
                        realLineStyle = null;
                    }
                }

                // The imaginary row follows the same pattern with its own dirty flag and fields.
                if (m_bRedrawGrid || m_GridOptionsImg.m_bIsGridlineSettingsDirty)
                {
                    ExtensionsClass.DisposeItems(m_gridDrawDataImg);

                    if (m_GridOptionsImg.m_bVisible)
                    {
                        var imgLineStyle = new LineStyle((IChartNode)null)
                        {
                            Mode = LineMode.Custom,
                            m_color = m_GridOptionsImg.m_color,
                            m_enumPattern = m_GridOptionsImg.m_enumPattern,
                            m_iPatternScale = m_GridOptionsImg.m_iPatternScale,
                            m_fWidth = m_GridOptionsImg.m_fLineWidth
                        };

                        tryCalculateRange(GridRowType.Img, imgLineStyle, labelFont, m_GridOptionsImg.m_colLabelColor, labelArea, radiusFixed, out m_gridDrawDataImg, out m_gridLabelsImg, ref imgValues, out imgPoints);

                        m_GridOptionsImg.m_bIsGridlineSettingsDirty = false;
                        imgLineStyle.Dispose();
                        imgLineStyle = null;
                    }
                }
            }
            else
            {
                // Only DivSpacing and DivCount are handled; any other grid type throws.
                throw new NotImplementedException(StringTable.Get(7376));
            }

            // The angular grid is rebuilt after the row grids. The redraw flag is cleared only
            // when this point is reached, so the early returns above keep it set.
            RebuildAngularGrid();
            m_bRedrawGrid = false;
        }

        /// <summary>
        /// Turns one cached grid item into arc draw data. The arc center is converted to screen
        /// coordinates through YCanvasM1, and the radius is the item's Arc.Scale times its owner's
        /// Radius, using the absolute value because the scale may be negative. Start and end angles
        /// arrive in degrees and are converted to radians for the renderer.
        /// </summary>
        private object makeGridItemArc(SmithGridItem gridItem, LineStyle lineStyle)
        {
            RenderDefinitions.PointFloat center = ExtensionsClass.Convert(YCanvasM1.UCValueToCoord(ExtensionsClass.Convert(gridItem.Arc.Center), false));
            double radius = gridItem.Arc.Scale * gridItem.Owner.Radius;

            RenderDefinitions.PointFloat[] arcPoints = null;
            RectangleF arcBounds = new RectangleF();
            object drawData = null;

            SvRW.m_rd.MakeArcSectorDrawData(center, ChartExtensions.DegToRad(gridItem.Arc.StartAngle), ChartExtensions.DegToRad(gridItem.Arc.EndAngle), 0, 0, Math.Abs(radius), lineStyle.m_color, lineStyle.m_color, lineStyle.m_fWidth, false, ExtensionsClass.Convert(lineStyle.Pattern), lineStyle.PatternScale, ref arcPoints, ref arcBounds, ref drawData);
            return drawData;
        }

        /// <summary>
        /// Builds a numeric format string for a step value. It first finds a round step
        /// modifiedNumber of 0.1, 0.2, 0.5 or 1 times a power of ten just above number. Large
        /// magnitudes of a million or more get a separate format, which is lengthened until
        /// neighbouring ticks at both ends of the GridMinVal..GridMaxVal range print differently.
        /// Smaller values get a fractional part sized by the magnitude.
        /// </summary>
        private String getPrettyNumber(double number)
        {
            var numberModifier = Math.Log10(number);
            var modifiedNumber = numberModifier / 10;

            int intNumberModifier = (int)numberModifier;
            // Starts one decade below the integer part of log10(number). For number = 3, log10 is
            // 0.477, the integer part is 0 and power is 0.1.
            double power = Math.Pow(10, intNumberModifier - 1);

            bool bLess = intNumberModifier < 0;

            if (bLess)
                intNumberModifier = -intNumberModifier;

            var formatFinal = StringTable.Get(3171);

            // Has no fixed bound: power is multiplied by 10^ii and so grows faster each pass until
            // it exceeds number. For number = 3, power goes 0.1, 1, 100, and since 3 < 10 the step
            // becomes 10.
            for (var ii = 0; ; ii++)
            {
                power = Math.Pow(10, ii) * power;

                if (number < power)
                {
                    if (number < power * .1)
                    {
                        modifiedNumber = power * .1;
                        break;
                    }
                    else if (number < power * 0.2)
                    {
                        modifiedNumber = power * .2;
                        break;
                    }
                    else if (number < power * .5)
                    {
                        modifiedNumber = power * .5;
                        break;
                    }
                    else if (number < power * 1)
                    {
                        modifiedNumber = power * 1.0;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Values below 1 get one more fractional digit. For number = 0.03, log10 is -1.52, the
            // integer part -1 becomes 1 through bLess, and then 2.
            if (number < 1)
                intNumberModifier = intNumberModifier + 1;

            var minPower = Math.Log10(Math.Abs(GridMinVal));
            var maxPower = Math.Log10(Math.Abs(GridMaxVal));

            // The large-number format is chosen when the step or either grid bound reaches 10^6,
            // judged by log10.
            if (6 <= intNumberModifier || 6 <= minPower || 6 <= maxPower)
            {
                formatFinal = StringTable.Get(3540);

                // num1 is the first multiple of the step above GridMinVal, and num2 is num1 plus
                // as many whole steps as fit in the range. Formatting each end next to its
                // neighbour tick shows whether the current format tells adjacent ticks apart.
                var num1 = GridMinVal + modifiedNumber - ((GridMinVal + modifiedNumber) % modifiedNumber);
                var maxCount = (int)((GridMaxVal - GridMinVal) / modifiedNumber);

                var num2 = num1 + maxCount * modifiedNumber;

                var s1 = num1.ToString(formatFinal);
                var s2 = (num1 + modifiedNumber).ToString(formatFinal);

                var s3 = num2.ToString(formatFinal);
                var s4 = (num2 - modifiedNumber).ToString(formatFinal);

                // Only when neighbouring ticks print the same is a longer format searched for.
                if (s1 == s2 || s3 == s4)
                {
                    formatFinal = StringTable.Get(3553);

                    // At most 12 attempts, each adding one more 3171 entry. If none separates the
                    // neighbours, the last format is used after the closing 3562 entry is
                    // appended.
                    for (var ii = 0; ii < 12; ii++)
                    {
                        s1 = num1.ToString(formatFinal + StringTable.Get(3562));
                        s2 = (num1 + modifiedNumber).ToString(formatFinal + StringTable.Get(3562));

                        s3 = num2.ToString(formatFinal + StringTable.Get(3562));
                        s4 = (num2 - modifiedNumber).ToString(formatFinal + StringTable.Get(3562));

                        if (s1 != s2 && s3 != s4)
                        {
                            // A negative log10 of the minimum bound adds one more 3171 entry
                            // before the closing entry.
                            if (minPower < 0)
                            {
                                formatFinal += StringTable.Get(3171);
                            }

                            formatFinal += StringTable.Get(3562);

                            return formatFinal;
                        }
                        else
                        {
                            formatFinal += StringTable.Get(3171);
                        }
                    }

                    formatFinal += StringTable.Get(3562);
                }

                return formatFinal;
            }
            else
            {
                // For values below 1, or below 0.5, the 3569 entry is appended followed by
                // intNumberModifier copies of the 3171 entry; for 0.03 that is two copies.
                if (bLess || number < .5)
                {
                    formatFinal += StringTable.Get(3569);
                    for (var ii = 0; ii < intNumberModifier; ii++)
                    {
                        formatFinal += StringTable.Get(3171);
                    }
                }
            }
            return formatFinal;
        }

        /// <summary>
        /// Collects midpoints between pairs of customDiagonalPoints, picked by each cell's position
        /// in a matWidth-wide row: bottom, center, top, right or left. checkIfEnoughSpace
        /// subdivides each gap recursively while it is wider than minWidth. All arrays are sized
        /// from angleCircularDivisions = matWidth³; for matWidth = 3 that is 27, and outArr starts
        /// with 729 slots. The same arrays are also handed back through the ref parameters.
        /// </summary>
        void makeCircularGridPoints(RenderDefinitions.PointFloat[] customDiagonalPoints, ref float[] radiuses, ref float[] micDrawValCalculatedAcc, float minWidth, int matWidth, out RenderDefinitions.PointFloat[] outArr)
        {
            int angleCircularDivisions = matWidth * matWidth * matWidth;
            int tagValueIndex = 0;

            outArr = new RenderDefinitions.PointFloat[angleCircularDivisions * angleCircularDivisions];
            radiuses = new float[angleCircularDivisions];
            micDrawValCalculatedAcc = new float[angleCircularDivisions];

            int calculatedGridPointCount = 0;
            float width;

            for (int k = 0; k < (matWidth - 1) * 2; k++)
            {
                for (int i = 0; i < matWidth; i++)
                {
                    if (i == 0)//bottom
                    {
                        checkIfEnoughSpace(customDiagonalPoints[(k + 1) * matWidth], customDiagonalPoints[k * matWidth + 2], minWidth, ref calculatedGridPointCount, ref outArr);
                        tagValueIndex++;
                    }
                    else if(i == matWidth/2 - 1 || i == matWidth /2)//center
                    {
                        checkIfEnoughSpace(customDiagonalPoints[tagValueIndex + 1], customDiagonalPoints[k * matWidth + 1], minWidth, ref calculatedGridPointCount, ref outArr);
                        tagValueIndex++;
                    }
                    else if (i == matWidth - 1)//top
                    {
                        // The top cell adds only one midpoint, between the current point and the
                        // first point, and uses >=, whereas checkIfEnoughSpace uses >.
                        width = diagonalWidthCalc(customDiagonalPoints[tagValueIndex], customDiagonalPoints[0]);
                        if (width >= minWidth)
                        {
                            var ptEh = new RenderDefinitions.PointFloat(
                                (float)(customDiagonalPoints[tagValueIndex].X + customDiagonalPoints[0].X) / 2,
                                (float)(customDiagonalPoints[tagValueIndex].Y + customDiagonalPoints[0].Y) / 2);

                            outArr[calculatedGridPointCount++] = ptEh;
                        }
                        
                        tagValueIndex++;
                    }
                    else if(i > matWidth / 2 && i < matWidth - 1)// right
                    {
                        checkIfEnoughSpace(customDiagonalPoints[tagValueIndex + 1], customDiagonalPoints[tagValueIndex], minWidth, ref calculatedGridPointCount, ref outArr);
                        tagValueIndex++;
                    }
                    else//left
                    {
                        checkIfEnoughSpace(customDiagonalPoints[tagValueIndex + 1], customDiagonalPoints[tagValueIndex + 2], minWidth, ref calculatedGridPointCount, ref outArr);
                        tagValueIndex++;
                    }
                }
            }
            // Shrinks outArr to the number of midpoints written when that count differs from the
            // number of cells visited.
            if (tagValueIndex != calculatedGridPointCount)
                Array.Resize(ref outArr, calculatedGridPointCount);
        }

        /// <summary>
        /// Returns the squared distance without a square root. Any minWidth compared against it is
        /// therefore in squared units: (0,0) to (3,4) gives 25.
        /// </summary>
        float diagonalWidthCalc(RenderDefinitions.PointFloat point, RenderDefinitions.PointFloat point2)
        {
            return (((point2.X - point.X) * (point2.X - point.X)) + ((point2.Y - point.Y) * (point2.Y - point.Y)));
        }

        /// <summary>
        /// Adds the midpoint of the segment and then recurses into both halves, so midpoints come
        /// out in pre-order. Each halving quarters the squared length. With squared length 100 and
        /// minWidth 20, halves of 25 still pass and quarters of 6.25 stop, giving 3 points.
        /// </summary>
        void checkIfEnoughSpace(RenderDefinitions.PointFloat point, RenderDefinitions.PointFloat point2, float minWidth, ref int calculatedGridPointCount, ref RenderDefinitions.PointFloat[] outArr)
        {
            RenderDefinitions.PointFloat midPoint;
            float width = diagonalWidthCalc(point, point2);
            //Drawing grid points if seperation is enough.
            if (width > minWidth)
            {
                midPoint = new RenderDefinitions.PointFloat((float)(point2.X + point.X) / 2, (float)(point2.Y + point.Y) / 2);
                outArr[calculatedGridPointCount++] = midPoint;
                checkIfEnoughSpace(point, midPoint, minWidth, ref calculatedGridPointCount, ref outArr);
                checkIfEnoughSpace(midPoint, point2, minWidth, ref calculatedGridPointCount, ref outArr);
            }
        }

        /// <summary>
        /// Builds the arc and optional label for one DivCount value of either row. The outputs are
        /// the arc draw data, the label item, the arc radius in pixels (radiusAccult_final) and the
        /// arc center (zeroPoint). It returns false only for a NaN value, leaving every output at
        /// its default. In every other case it returns true, and the arc is built even when the
        /// label is hidden.
        /// </summary>
        bool calculateRange(double value, GridRowType type, LineStyle tickStyle, Font labelFont, Color labelColor, RectangleF labelArea, double radiusFixed, out object spokeDrawData, out RenderDefinitions.BatchTextDrawItem outBatchText, ref double radiusAccult_final, out RenderDefinitions.PointFloat zeroPoint)
        {
            outBatchText = null;
            spokeDrawData = null;
            radiusAccult_final = 0;
            zeroPoint = new RenderDefinitions.PointFloat();

            // relPos is the right edge of the chart relative to the center, (radiusFixed, 0). It
            // is used when clipping imaginary arcs.
            var relPos = new RenderDefinitions.PointFloat(1, 0) * (float)radiusFixed;

            if (double.IsNaN(value))
            {
                return false;
            }

            double angleARangeFist = 0, angleARangeSecond = 360;
            
            RenderDefinitions.PointFloat zeroPt;
            double zeroPtValue;
            GridOptionsSmith gridOptions;
            PointFloat tempVal;

            if (type == GridRowType.Real)
            {
                // The real circle has radius r = T*R and center X = centerX + R - r, so its
                // rightmost point is always centerX + R on the axis. Example: with R = 100 and T =
                // 0.5, the center is at centerX + 50 and the radius is 50.
                zeroPtValue = TransformedCoord(value, 1.0) * radiusFixed;
                zeroPt = new RenderDefinitions.PointFloat((float)(m_drawCenter.X + radiusFixed - zeroPtValue), (float)(m_drawCenter.Y));
                // The label anchor comes from SmithToScreen of the point (value, 0), scaled by the
                // pixel radius and relative to the chart center.
                tempVal = SmithToScreen(new PointSmith(value, 0, false, (IChartNode)null)) * (float)radiusFixed;

                radiusAccult_final = zeroPtValue;
                zeroPoint = zeroPt;
                gridOptions = m_GridOptionsReal;
            }
            else
            {
                // The imaginary arc is centered straight above or below the right edge at distance
                // r and has radius |r|, so it also passes through (centerX + R, centerY).
                zeroPtValue = TransformedImgCoord(value, 1.0) * radiusFixed;
                zeroPt = new RenderDefinitions.PointFloat(
                    (float)(m_drawCenter.X + radiusFixed),
                    (float)(m_drawCenter.Y - zeroPtValue));

                // The radius is reported as a positive value whatever the sign of r.
                if (zeroPtValue < 0)
                {
                    radiusAccult_final = -1 * zeroPtValue;
                }
                else
                {
                    radiusAccult_final = zeroPtValue;
                }

                zeroPoint = zeroPt;

                // The anchor uses the negated value, which matches the center being placed at
                // centerY - r in screen coordinates where y grows downward.
                tempVal = SmithToScreen(new PointSmith(0, -1 * value, (IChartNode)null)) * (float)radiusFixed;

                // When the grid may not be drawn outside the chart, the arc is limited by the
                // angle, measured from the arc center with y taken upward, to the label anchor. An
                // anchor below the center (tempVal.Y > 0) gives the range 90..angle+360; otherwise
                // angle-360..-90. Both ends are reduced modulo 360.
                if (!m_bDrawGridOutside)
                {
                    angleARangeSecond = ChartExtensions.RadToDeg(Math.Atan2(-1f * tempVal.Y - zeroPtValue, tempVal.X - relPos.X));

                    if (tempVal.Y > 0)
                    {
                        angleARangeSecond += 360;
                        angleARangeFist = 90;
                    }
                    else
                    {
                        angleARangeFist = angleARangeSecond - 360;
                        angleARangeSecond = -90;
                    }

                    angleARangeSecond %= 360;
                    angleARangeFist %= 360;
                }

                gridOptions = m_GridOptionsImg;
            }

            //Tick label drawing
            bool textVisible = gridOptions.m_bLabelsVisible;
            String batchText = "";
            var textDrawPos = new RenderDefinitions.PointFloat();
            double textRotationAngle = 0;
            RectangleF centerRect = new RectangleF();
            List<RenderDefinitions.PointFloat> confinedPoints = null;

            if (textVisible)
            {
                PointFloat scaledPos = tempVal + m_drawCenter;
                double textAccum = 0;

                textDrawPos = ExtensionsClass.ToRenderingPoint(scaledPos);

                // With absolute values shown, AbsReal is applied before formatting, so the label
                // and the event handlers receive the transformed number.
                var finalVal = (m_bShowAbsValues ? AbsReal(value) : value);

                // The default text uses the 7435 format entry.
                batchText = finalVal.ToString(StringTable.Get(7435));

                // With auto formatting off, AxisEventToString gets the default text preloaded in
                // the args and may replace it. If nothing changes it, the default text is kept.
                if (!m_bAutoFormatLabels)
                {
                    if (type == GridRowType.Img)
                    {
                        var args = new SupplyCustomImgStringEventArgs(finalVal, this);
                        args.ImgValueAsString = batchText;
                        AxisEventToString(this, args);
                        batchText = args.ImgValueAsString;
                    }
                    else if (type == GridRowType.Real)
                    {
                        var args = new SupplyCustomRealStringEventArgs(finalVal, this);
                        args.RealValueAsString = batchText;
                        AxisEventToString(this, args);
                        batchText = args.RealValueAsString;
                    }
                }

                var measureSize = (RectangleF)SvRW.m_gRefObj.Invoke(batchText, labelFont);

                if (type == GridRowType.Real)
                {
                    // Real labels are turned 90 degrees, so their width and height are swapped.
                    // They sit above the anchor, lifted by m_rectAxisLine.Height, which comes from
                    // DrawAxis and must be set before this runs.
                    centerRect = new RectangleF(scaledPos.X - measureSize.Height / 2, scaledPos.Y - measureSize.Width - m_rectAxisLine.Height, measureSize.Height, measureSize.Width);

                    textAccum = 0;
                    textRotationAngle = 90;
                }
                else//Img
                {
                    // Measures the angle from the arc center to the anchor and turns the text
                    // perpendicular to it: 30 becomes -60 and -30 becomes 60.
                    textAccum = ChartExtensions.RadToDeg(Math.Atan2((-1 * zeroPtValue) - (scaledPos.Y - m_drawCenter.Y), scaledPos.X - m_drawCenter.X - radiusFixed));
                    textRotationAngle = textAccum + (90 * ((textAccum) > 0 ? -1 : 1));

                    centerRect = SvRW.m_rd.CalcRotatedRectBoundsRect((RenderDefinitions.SizeFloat)measureSize.Size, textRotationAngle, new RenderDefinitions.PointFloat(0.5f, 0.5f), textDrawPos);

                    // Pushes the label outward by half the diagonal of its rotated bounds, which
                    // keeps it clear of the line. k flips the push depending on whether the anchor
                    // is below or above the center.
                    var dreta = ExtensionsClass.Extent(centerRect) / 2f;
                    var dretaLength = dreta.Length();

                    var k = tempVal.Y > 0 ? 1 : -1;
                    textDrawPos.X = textDrawPos.X + (float)(dretaLength * Math.Sin(ChartExtensions.DegToRad(textAccum)) * k);
                    textDrawPos.Y = textDrawPos.Y + (float)(dretaLength * Math.Cos(ChartExtensions.DegToRad(textAccum)) * k);

                    centerRect = ExtensionsClass.Translated(centerRect, textDrawPos);
                }

                textDrawPos = ExtensionsClass.Center(centerRect);
                // A label leaving the label area is moved to the nearest of the points
                // GetPointsOnRect returns for the area shrunk by the label's diagonal, the arc
                // center and |r|. Its rotation is then recomputed, and it stays visible only while
                // its center's squared distance to the chart center is below radiusFixed squared.
                if (!labelArea.Contains(centerRect))
                {
                    double confinedAngle;
                    var confinedRect = ExtensionsClass.Deflate(labelArea, ExtensionsClass.Dimensions(measureSize).Length());
                    confinedPoints = ExtensionsClass.GetPointsOnRect(confinedRect, zeroPt, Math.Abs(zeroPtValue));
                    textDrawPos = ExtensionsClass.GetNearestPoint(confinedPoints, textDrawPos);

                    confinedAngle = ChartExtensions.RadToDeg(Math.Atan2(-1f * (textDrawPos.Y - zeroPt.Y), textDrawPos.X - zeroPt.X));
                    textRotationAngle = confinedAngle + (90 * ((confinedAngle) > 0 ? -1 : 1));

                    centerRect = SvRW.m_rd.CalcRotatedRectBoundsRect((RenderDefinitions.SizeFloat)measureSize.Size, textRotationAngle, new RenderDefinitions.PointFloat(0.5f, 0.5f), textDrawPos);
                    textDrawPos = ExtensionsClass.Center(centerRect);

                    textVisible = (textDrawPos.DistanceCbSquareTo(m_drawCenter) < Math.Pow(radiusFixed, 2));
                }
            }

            //Axis grid
            RenderDefinitions.PointFloat[] diagonalPointsArr = null;
            RectangleF outSpokeSize = new RectangleF();

            // Draws from angleARangeFist to angleARangeSecond, so a real circle covers the full
            // 0..360 range. The draw data is returned through spokeDrawData.
            SvRW.m_rd.MakeArcSectorDrawData(zeroPt, ChartExtensions.DegToRad(angleARangeFist), ChartExtensions.DegToRad(angleARangeSecond), 0, 0, Math.Abs(zeroPtValue), tickStyle.m_color, tickStyle.m_color, tickStyle.m_fWidth, false, ExtensionsClass.Convert(tickStyle.Pattern), tickStyle.m_iPatternScale, ref diagonalPointsArr, ref outSpokeSize, ref spokeDrawData);

            RenderDefinitions.BatchTextDrawItem item;

            // The label item uses m_AngularTickStyle as its owner and is centered on textDrawPos
            // with the computed rotation.
            if (textVisible)
            {
                var measureRect = (RectangleF)SvRW.m_gRefObj.Invoke(batchText, labelFont);
                item = new RenderDefinitions.BatchTextDrawItem(m_AngularTickStyle, null, batchText, textDrawPos, labelFont, labelColor, RenderDefinitions.Alignment.Center, RenderDefinitions.Alignment.Center, textRotationAngle, ref measureRect);
                outBatchText = item;
            }

            return true;
        }

        /// <summary>
        /// Builds all DivCount arcs and labels for one row. Generated values come first, then
        /// custom lines when the Custom flag is set and the collection is non-null. camPositions
        /// and tickscaledPoints get one slot per value, holding the arc radius and center from
        /// calculateRange. Only non-null arcs and labels reach the lists, so list indices need not
        /// match value indices. With 5 values and 2 custom lines, slots 5 and 6 hold the custom
        /// results.
        /// </summary>
        bool tryCalculateRange(GridRowType type, LineStyle tickStyle, Font labelFont, Color labelColor, RectangleF labelArea, double max, out List<object> spokeDrawDataList, out List<RenderDefinitions.BatchTextDrawItem> batchTextList, ref double[] camPositions, out RenderDefinitions.PointFloat[] tickscaledPoints)
        {
            // The radius must be finite; infinity or NaN throws before any value is generated.
            if (double.IsInfinity(max) || double.IsNaN(max))
                throw new System.ArgumentException(StringTable.Get(7440));

            if (type == GridRowType.None)
            {
                spokeDrawDataList = new List<object>();
                batchTextList = new List<RenderDefinitions.BatchTextDrawItem>();
                tickscaledPoints = new RenderDefinitions.PointFloat[0];
                return false;
            }

            //Range of values for axis
            double[] vals = refValGenPoints(max * 2, type);
            int count = vals.Length;

            GridOptionsSmith gridOptions = type == GridRowType.Real ? m_GridOptionsReal : m_GridOptionsImg;
            int customCount = (gridOptions.m_GridSource.HasFlag(GridLineSource.Custom) && gridOptions.CustomGridLines != null) ? gridOptions.CustomGridLines.Count : 0;
            int totalCount = count + customCount;

            spokeDrawDataList = new List<object>();
            batchTextList = new List<RenderDefinitions.BatchTextDrawItem>();
            camPositions = new double[totalCount];
            tickscaledPoints = new RenderDefinitions.PointFloat[totalCount];

            //Loop for all positions
            for (int i = 0; i < totalCount; i++)
            {
                double val;

                RenderDefinitions.BatchTextDrawItem batchTextOut;
                object spokeDrawDataObjRef;
                bool add = false;

                if (i < count)
                {
                    val = vals[i];
                    add = calculateRange(val, type, tickStyle, labelFont, labelColor, labelArea, max, out spokeDrawDataObjRef, out batchTextOut, ref camPositions[i], out tickscaledPoints[i]);
                }
                else
                {
                    var currentCustomGridLine = gridOptions.CustomGridLines[i - count];
                    // Custom line values go through NormReal before placement, whereas generated
                    // values are used as they are.
                    val = NormReal(currentCustomGridLine.Value);

                    var fontColor = currentCustomGridLine.m_colLabelColor;
                    // Each custom line is drawn with its own color, pattern, scale and width
                    // instead of the row style.
                    var customTickStyle = new LineStyle((IChartNode)null)
                    {
                        m_color = ExtensionsClass.ToWinFormsColor(currentCustomGridLine.Color),
                        m_enumPattern = currentCustomGridLine.Pattern,
                        m_iPatternScale = currentCustomGridLine.PatternScale,
                        m_fWidth = currentCustomGridLine.LineWidth,
                        Mode = LineMode.Custom
                    };

                    add = calculateRange(val, type, customTickStyle, labelFont, fontColor, labelArea, max, out spokeDrawDataObjRef, out batchTextOut, ref camPositions[i], out tickscaledPoints[i]);
                }

                if (add)
                {
                    if (spokeDrawDataObjRef != null)
                        spokeDrawDataList.Add(spokeDrawDataObjRef);

                    if (batchTextOut != null)
                        batchTextList.Add(batchTextOut);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the label for one DivSpacing grid item, or returns null when the item is hidden,
        /// its owner radius is infinite or NaN, its raw value is NaN, or the moved label falls
        /// outside the chart circle. Placement follows calculateRange. Real labels stand upright
        /// above the start point. Imaginary labels are turned perpendicular to the direction from
        /// the right edge and pushed to the side given by the sign of Offset.Y.
        /// </summary>
        RenderDefinitions.BatchTextDrawItem calculateRangeTagValueApply(SmithGridItem tagValue, Font gridFont, Color fontColor, RectangleF labelContainer)
        {
            if (!tagValue.Visible)
                return null;

            if (double.IsInfinity(tagValue.Owner.Radius) || double.IsNaN(tagValue.Owner.Radius))
                return null;

            //Draw each of the labels
            double value = tagValue.RawVal;

            if (double.IsNaN(value))
            {
                return null;
            }

            String inString = tagValue.Label;
            var valueFinal = m_bShowAbsValues ? AbsReal(value) : value;

            // An empty or null item label falls back to the value's default ToString, after the
            // absolute value option has been applied.
            if (String.IsNullOrEmpty(inString))
                inString = valueFinal.ToString();

            if (!m_bAutoFormatLabels)
            {
                if (tagValue.Type == GridLineContainer.Img)
                {
                    var args = new SupplyCustomImgStringEventArgs(valueFinal, this);
                    args.ImgValueAsString = inString;
                    AxisEventToString(this, args);
                    inString = args.ImgValueAsString;
                }
                else
                {
                    var args = new SupplyCustomRealStringEventArgs(valueFinal, this);
                    args.RealValueAsString = inString;
                    AxisEventToString(this, args);
                    inString = args.RealValueAsString;
                }
            }

            double radiusFixed = tagValue.Owner.Radius;

            double tickScale = tagValue.Arc.Scale * radiusFixed;
            // The start point sets where the label goes, and the arc center is used when the label
            // must be moved along the label-area border.
            RenderDefinitions.PointFloat zeroPoint = YCanvasM1.PointD2PointF(tagValue.StartPoint, false);
            RenderDefinitions.PointFloat zeroDiagonalPoint = YCanvasM1.PointD2PointF(tagValue.Arc.Center, false);

            bool textVisible = true;

            //Tick label drawing
            RenderDefinitions.BatchTextDrawItem item = null;

            //Used to calculate text draw position.
            RectangleF totalRectSize;

            double textAngle, angleRot;

            RectangleF measureSize = (RectangleF)SvRW.m_gRefObj.Invoke(inString, gridFont);

            if (tagValue.Type == GridLineContainer.Real)
            {
                //Do not flip and or reposition text for Type.Real;
                totalRectSize = new RectangleF((zeroPoint.X) - (measureSize.Height / 2),
                                               (zeroPoint.Y) - measureSize.Width - m_rectAxisLine.Height,
                                               measureSize.Height,
                                               measureSize.Width);
                textAngle = 0;
                angleRot = 90;
            }
            else//Img
            {
                // tickScale is the arc radius in pixels (Arc.Scale times the owner radius), and it
                // enters the angle as a vertical offset from the right edge.
                textAngle = ChartExtensions.RadToDeg(Math.Atan2(-1 * tickScale - (zeroPoint.Y - m_drawCenter.Y), zeroPoint.X - m_drawCenter.X - radiusFixed));
                angleRot = textAngle + 90 * (textAngle > 0 ? -1 : 1);

                totalRectSize = SvRW.m_rd.CalcRotatedRectBoundsRect((RenderDefinitions.SizeFloat)measureSize.Size, angleRot, new RenderDefinitions.PointFloat(0.5f, 0.5f), zeroPoint);

                RenderDefinitions.PointFloat halfExtent = ExtensionsClass.Extent(totalRectSize) / 2f;
                double finalDreta = halfExtent.Length();
                // A negative Offset.Y pushes the label one way along the perpendicular and any
                // other value pushes it the other way.
                double rects2ToRot = tagValue.Offset.Y < 0 ? 1 : -1;

                zeroPoint.X = zeroPoint.X + (float)(finalDreta * Math.Sin(ChartExtensions.DegToRad(textAngle)) * rects2ToRot);
                zeroPoint.Y = zeroPoint.Y + (float)(finalDreta * Math.Cos(ChartExtensions.DegToRad(textAngle)) * rects2ToRot);

                totalRectSize = ExtensionsClass.Translated(totalRectSize, zeroPoint);
            }

            RenderDefinitions.PointFloat centerDraw = ExtensionsClass.Center(totalRectSize);

            #region "Bounds check for rect"
            if (!labelContainer.Contains(totalRectSize))
            {
                var innerRect = ExtensionsClass.Deflate(labelContainer, ExtensionsClass.Dimensions(measureSize).Length());
                var confinedPoints = ExtensionsClass.GetPointsOnRect(innerRect, zeroDiagonalPoint, Math.Abs(tickScale));
                centerDraw = ExtensionsClass.GetNearestPoint(confinedPoints, centerDraw);

                // AngleToPoint is negated so that the angle matches the y-up convention used when
                // the label was first placed.
                textAngle = ChartExtensions.RadToDeg(zeroDiagonalPoint.AngleToPoint(centerDraw, false)) * -1;
                angleRot = textAngle + 90 * (textAngle > 0 ? -1 : 1);

                textVisible = (centerDraw.DistanceCbSquareTo(m_drawCenter) < Math.Pow(radiusFixed, 2));

                // The bounds are recomputed only for a visible label, because a hidden one
                // produces no item.
                if (textVisible)
                {
                    totalRectSize = SvRW.m_rd.CalcRotatedRectBoundsRect((RenderDefinitions.SizeFloat)measureSize.Size, angleRot, new RenderDefinitions.PointFloat(0.5f, 0.5f), centerDraw);
                    centerDraw = ExtensionsClass.Center(totalRectSize);
                }
            }
            #endregion

            if (textVisible)
            {
                RectangleF measureRect = (RectangleF)SvRW.m_gRefObj.Invoke(inString, gridFont);
                // The label item takes the grid item as its owner and passes the current bounds by
                // ref.
                item = new RenderDefinitions.BatchTextDrawItem(tagValue, null, inString, centerDraw, gridFont, fontColor, RenderDefinitions.Alignment.Center, RenderDefinitions.Alignment.Center, angleRot, ref totalRectSize);
            }

            return item;
        }

        /// <summary>
        /// Draws a line between two points at once and disposes its draw data right after, so
        /// nothing is kept for later frames.
        /// </summary>
        void drawGrid(RenderDefinitions.PointFloat point, RenderDefinitions.PointFloat otherPoint, System.Drawing.Color col)
        {
            RenderEngine.DrawData data = makeGrid(point, otherPoint, col);
            YCanvasM1.SvRW.m_rd.DrawWithDrawData(data);
            data.Dispose();
        }

        RenderEngine.DrawData makeGrid(RenderDefinitions.PointFloat point, RenderDefinitions.PointFloat otherPoint, System.Drawing.Color col)
        {
            RenderDefinitions.PointFloat[] pointArr;
            RenderEngine.DrawData drawData;

            var pts = new RenderDefinitions.PointFloat[2];
            pts[0] = point;
            pts[1] = otherPoint;

            pointArr = pts;

            // The line is solid with width 5, normal antialiasing, round joints and the given
            // color as ARGB.
            drawData = YCanvasM1.SvRW.m_rd.MakeLineDrawData(pointArr, false, 5, RenderDefinitions.LinePattern.Solid, 1, RenderDefinitions.LineAntialias.Normal, col.ToArgb(), RenderDefinitions.LineJointMitering.Round, false, false);
            return drawData;
        }

        /// <summary>
        /// Draws axis item.
        /// </summary>
        internal virtual void DrawAxis()
        {
            if (CheckIfInvalidRefAndComplain(SvRW) || CheckIfInvalidRefAndComplain(YCanvasM1)) return;

            // The font object is created when absent, so the measurement below has a font to use.
            if (m_labelsFont.m_fontWinforms == null)
                m_labelsFont.InitObjects();

            var labelSize = (RectangleF)SvRW.m_gRefObj.Invoke(StringTable.Get(6666), m_labelsFont.m_fontWinforms);

            // A hidden axis or a diameter below one pixel returns before any layout. m_bRedrawAxis
            // then stays set.
            double distance = m_dDiameter;
            if (!m_bVisible || distance < 1.0)
                return;

            RenderDefinitions.PointFloat[] defaultSmithDiagonalPoints = new RenderDefinitions.PointFloat[2];
            
            int gridLinesPerSide = m_iGridDivCount;
            double reflectionCoefficientRadius = 0;
            double radiusFixed = distance / m_iGridDivCount;

            // The axis line runs across the full diameter through the chart center, from centerX -
            // d/2 to centerX + d/2.
            defaultSmithDiagonalPoints[0] = new RenderDefinitions.PointFloat((float)(m_drawCenter.X - distance / 2), (float)m_drawCenter.Y);
            defaultSmithDiagonalPoints[1] = new RenderDefinitions.PointFloat((float)(m_drawCenter.X + distance / 2), (float)m_drawCenter.Y);

            // m_rectAxisLine starts at the chart center, is d wide and as tall as the axis
            // thickness. calculateRange and calculateRangeTagValueApply read its Height to lift
            // real labels above the axis.
            m_rectAxisLine = new RectangleF(defaultSmithDiagonalPoints[0].X + ((float)distance / 2), defaultSmithDiagonalPoints[0].Y, (float)distance, m_iAxisThickness);

            var relPos = new RenderDefinitions.PointFloat(m_rectAxisLine.X, m_rectAxisLine.Y);
            // The rotation angle passed here is 0, and m_dAngleScaleNib below is set from the same
            // value.
            AxisRoundBase.RotateArroundCenter(m_drawCenter, ref relPos, reflectionCoefficientRadius);
            m_rectAxisLine.Location = new PointF(relPos.X, relPos.Y);

            var scaleNibWidth = m_scaleNib.m_size.Width;
            var scaleNibHeight = m_scaleNib.m_size.Height;
            // The scale nib is centered horizontally on the right end of the axis and placed half
            // its height below it, less 2 pixels.
            var scaleNibPos = new RenderDefinitions.PointFloat(defaultSmithDiagonalPoints[1].X - scaleNibWidth / 2, defaultSmithDiagonalPoints[1].Y + scaleNibHeight / 2 -2);
            AxisRoundBase.RotateArroundCenter(m_drawCenter, ref scaleNibPos, reflectionCoefficientRadius);
            m_rectScaleNibMax = new RectangleF(scaleNibPos.X, scaleNibPos.Y, scaleNibWidth, scaleNibHeight);
            m_dAngleScaleNib = MathRoutines.RadiansAsDegrees(reflectionCoefficientRadius);

            // The previous line draw data is destroyed before it is replaced, so only one axis
            // line is held at a time.
            ExtensionsClass.DestroyDrawData(m_drawData_AxisLine as RenderEngine.DrawData);
            m_drawData_AxisLine = SvRW.m_rd.MakeLineDrawData(defaultSmithDiagonalPoints, true, m_iAxisThickness, RenderDefinitions.LinePattern.Solid, 1, RenderDefinitions.LineAntialias.None, m_axisColor.ToArgb(), RenderDefinitions.LineJointMitering.Round, true, false);

            // The axis is marked clean only after its line draw data has been rebuilt.
            m_bRedrawAxis = false;
        }
    }
}

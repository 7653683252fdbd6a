/*
 * Lays out 3D bar series and draws the 3D pie view for the chart control. For bars,
 * CalculateBarFittingDataManhattan totals widths and counts into the view's bar options. It then
 * calls FindSeriesByXValue to group points that share a column into HorizontalItems, and writes
 * offsets, stacking bases and slot indexes back onto each point. For the pie, Draw3DPie lays out
 * the slices and sets margins and viewport, then calls DrawMiscellaneousPie3D to build,
 * depth-sort, shade and title the slices, and finally draws the 2D items and DrawPieLegendBox.
 * These methods share the renderer m_rd and the view objects m_view3D and m_viewPie3D, whose
 * fields they both read and overwrite. Smaller helpers set the fade shader values, classify a
 * surface series' wireframe style and intersect a line with a rotated rectangle.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Views.ViewPie3D;
using Arction.WinForms.Charting.Views.ViewXY;
using SharpDX;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Light3D = Arction.RenderingDefinitions.Light3D;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        #region method RenderFadeAway
        /// <summary>
        /// Passes a depth-fade setting to the currently loaded shader effect and does nothing when
        /// no effect is loaded. FadeAway is read as a percentage: 25 gives a factor of 1 - 25/100 =
        /// 0.75, and 150 gives -0.5, which is clamped to 0. A zero or negative FadeAway leaves
        /// bEffect false, so Factor is written as 1 instead.
        /// </summary>
        void RenderFadeAway(SurfaceSeries3DBase ser)
        {
            bool bEffect = false;
            float fadeAwayEffectValue = 0f;
            if (ser.m_dFadeAway > 0)
            {
                bEffect = true;
                // The result is clamped into the range 0 to 1 before it reaches the shader.
                fadeAwayEffectValue = 1 - ((float)ser.m_dFadeAway / 100);
                if (fadeAwayEffectValue > 1)
                    fadeAwayEffectValue = 1;
                if (fadeAwayEffectValue < 0)
                    fadeAwayEffectValue = 0;
            }

            // Zero is beginning.
            if (m_rd.CurrentEffectLoaded())
            {
                // Both branches write the same Min, Max and Fake values, with the range centered
                // on the depth axis from -Z/2 to Z/2. Only Factor differs between them. None of
                // these values take effect until CurrentEffectCommitChanges is called.
                if (bEffect)
                {
                    m_rd.CurrentEffectSetValue("Min", -m_view3D.m_dimensions.m_fZ / 2);
                    m_rd.CurrentEffectSetValue("Max", 1f);
                    // Zero is middle.
                    m_rd.CurrentEffectSetValue("Fake", m_view3D.m_dimensions.m_fZ / 2);
                    m_rd.CurrentEffectSetValue("Factor", fadeAwayEffectValue);
                    m_rd.CurrentEffectCommitChanges();
                }
                else
                {
                    m_rd.CurrentEffectSetValue("Min", -m_view3D.m_dimensions.m_fZ / 2);
                    m_rd.CurrentEffectSetValue("Max", 1f);
                    // Zero is middle.
                    m_rd.CurrentEffectSetValue("Fake", m_view3D.m_dimensions.m_fZ / 2);
                    // Use this to disable effect.
                    m_rd.CurrentEffectSetValue("Factor", 1f);
                    m_rd.CurrentEffectCommitChanges();
                }
            }
        }
        #endregion

        #region method CalculateBarFittingDataManhattan
        /// <summary>
        /// Prepares 3D bar series for layout. It resets the totals in m_view3D.m_barViewOptions and
        /// refills them from the visible series. Then, depending on the grouping mode, it either
        /// groups points and writes each point's slot index and stacking base, or numbers the
        /// visible series for Manhattan layout. An empty list returns at once and leaves the
        /// previous totals untouched.
        /// </summary>
        void CalculateBarFittingDataManhattan(List<BarSeries3D> listOfSeries)
        {
            if (listOfSeries.Count < 1)
                return;

            List<HorizontalItems> overlappedValues = null;

            // Set default values.
            m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount = 0;
            m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount = 0;
            m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount = 0;

            // Hidden series add nothing to the totals, and their checksums are not refreshed.
            foreach (BarSeries3D ser in listOfSeries)
            {
                if (ser.m_bVisible)
                {
                    if (ser != null)
                    {
                        ser.CreatePropertiesChecksums(m_view3D);
                    }

                    // Counts and widths use m_iActualPointCount, not the array length. The total
                    // width adds the bars and the gaps between them: 3 points of width 10 with
                    // spacing 2 give 3*10 + 2*2 = 34.
                    m_view3D.m_barViewOptions.m_iBarSeriesVisibleCount++;

                    // Width of series.
                    m_view3D.m_barViewOptions.m_dBarSeriesTotalWidth += ser.m_dBarWidth * ser.m_iActualPointCount + (ser.m_iActualPointCount - 1) * m_view3D.m_barViewOptions.m_dBarSpacing;
                    m_view3D.m_barViewOptions.m_dBarSeriesTotalBarCount += ser.m_iActualPointCount;

                    // this series data count.
                    if (m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount < ser.m_iActualPointCount)
                        m_view3D.m_barViewOptions.m_iBarSeriesMaxValueCount = ser.m_iActualPointCount;
                }
            }

            // Calculate transform factors.
            BarViewGrouping3D viewType = m_view3D.m_barViewOptions.m_enumViewGrouping;
            // FindSeriesByXValue reads the same m_enumViewGrouping, so the way groups are built
            // there matches the case taken here. Modes not listed fall to default and return with
            // only the totals updated.
            switch (viewType)
            {
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                case BarViewGrouping3D.GroupedByXValue:
                    // Find series with same X data, they must be placed side by side.

                    overlappedValues = FindSeriesByXValue(listOfSeries);

                    int way = overlappedValues.Count;
                    for (int i = 0; i < way; i++)
                    {
                        double offSet = 0;
                        // Each group of n side-by-side bars adds n - 1 inner gaps to the total gap
                        // count; for example, a group with 3 bars adds 2.
                        m_view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount += overlappedValues[i].m_overlappedSeries.Count - 1;
                        int overlappedSeriesCount = overlappedValues[i].m_overlappedSeries.Count;
                        for (int j = 0; j < overlappedSeriesCount; j++)
                        {
                            offSet += overlappedValues[i].m_dXValue;
                            // Grouped bars sit side by side. j becomes the bar's slot within its
                            // group, and the base is zero, so every bar rises from the axis.
                            BarSeriesValue3D point = overlappedValues[i].m_overlappedSeries[j];

                            // New custom index value.
                            point.m_customDataIndex = j;
                            // No offset here.
                            point.m_dYBase = 0;
                        }
                        overlappedValues[i].m_dXValue = offSet / overlappedSeriesCount;
                    }
                    break;

                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedByXValue:
                    // Find series with same X data, they must be placed side by side.
                    overlappedValues = FindSeriesByXValue(listOfSeries);

                    int sss5 = overlappedValues.Count;
                    for (int i = 0; i < sss5; i++)
                    {
                        double offSet = 0f;
                        int overlappedSeriesCount = overlappedValues[i].m_overlappedSeries.Count;
                        for (int j = 0; j < overlappedSeriesCount; j++)
                        {
                            BarSeriesValue3D point = overlappedValues[i].m_overlappedSeries[j];

                            // Stacked bars all share slot 0, and each one starts where the
                            // previous member of its group ended: Y values 3, 5 and 2 get bases 0,
                            // 3 and 8. Y is added without Abs, so a negative value lowers the base
                            // of the bars stacked after it.
                            point.m_dYBase = offSet;
                            point.m_customDataIndex = 0;
                            offSet += point.Y;
                        }
                    }

                    break;
                // The bases are computed here the same way as in the other stacked modes. For this
                // mode the groups come from the index-based branch of FindSeriesByXValue.
                case BarViewGrouping3D.StackedStretchedToSum:
                    // Find series with same X data, they must be placed side by side.
                    overlappedValues = FindSeriesByXValue(listOfSeries);

                    int sss6 = overlappedValues.Count;
                    for (int i = 0; i < sss6; i++)
                    {
                        double offSet = 0f;
                        int overlappedSeriesCount = overlappedValues[i].m_overlappedSeries.Count;
                        for (int j = 0; j < overlappedSeriesCount; j++)
                        {
                            BarSeriesValue3D point = overlappedValues[i].m_overlappedSeries[j];

                            // Bases accumulate as in the other stacked modes, and all bars share
                            // slot 0.
                            point.m_dYBase = offSet;
                            point.m_customDataIndex = 0;
                            offSet += point.Y;
                        }
                    }
                    break;

                case BarViewGrouping3D.Manhattan:
                    {
                        int i = 0;
                        int count = listOfSeries.Count;
                        for (int j = 0; j < count; j++)
                        {
                            // Visible series get consecutive indexes, so visibility of yes, no,
                            // yes gives the indexes 0 and 1. Hidden series keep whatever
                            // intSeriesIndex they already had.
                            if (listOfSeries[j].m_bVisible)
                            {
                                listOfSeries[j].intSeriesIndex = i++;
                            }
                        }
                    }
                    break;

                default:
                    return;
            }
        }
        #endregion

        #region method FindSeriesByXValue
        /// <summary>
        /// Builds the column groups (HorizontalItems) for the current grouping mode and links each
        /// member point back to its group through m_parentHorizontalValues. Each group sums its
        /// members' absolute Y into m_dYsum and their series' bar widths into m_dGapWidth. Each
        /// point's m_dXDataSynced becomes the total bar width of the members before it. Modes
        /// without a case here return an empty list.
        /// </summary>
        internal List<HorizontalItems> FindSeriesByXValue(List<BarSeries3D> listOfSeries)
        {
            List<HorizontalItems> overlappedValues = new List<HorizontalItems>();
            int maxValueCount = 0;

            // Find the longest series.
            foreach (BarSeries3D ser in listOfSeries)
            {
                // maxValueCount is taken from the array length of visible series, which can exceed
                // m_iActualPointCount. The index loop below filters by each series' actual count,
                // so indexes with no members produce no group.
                if (ser.m_bVisible && ser.m_aValues != null)
                    maxValueCount = maxValueCount < ser.m_aValues.Length ? ser.m_aValues.Length : maxValueCount;
            }

            // point_i and offSetX are shared by both branches. The X-value branch resets them
            // itself, and the index branch starts from these initial values.
            int point_i = 0;
            double offSetX = 0;

            BarViewGrouping3D viewType = m_view3D.m_barViewOptions.m_enumViewGrouping;

            // Find series with same X value, they must be placed side by side.
            switch (viewType)
            {
                case BarViewGrouping3D.StackedIndexed:
                case BarViewGrouping3D.StackedStretchedToSum:
                case BarViewGrouping3D.GroupedIndexedFitWidth:
                case BarViewGrouping3D.GroupedIndexed:
                    {
                        int hoverCount = 0;
                        // Index-based modes group by point position: the k-th point of every
                        // visible series with more than k actual points joins group k. m_dXValue
                        // holds the group's position among the non-empty groups, not a data X
                        // value.
                        for (; point_i < maxValueCount; point_i++)
                        {
                            HorizontalItems hi = new HorizontalItems();

                            // Members join in series order, which fixes both their order inside
                            // the group and their m_dXDataSynced offsets.
                            for (int series_i = 0; series_i < listOfSeries.Count; series_i++)
                            {
                                if (listOfSeries[series_i].m_bVisible && point_i < listOfSeries[series_i].m_iActualPointCount)
                                {
                                    hi.m_dXValue = hoverCount;

                                    // Synchronized X data.
                                    listOfSeries[series_i].m_aValues[point_i].m_dXDataSynced = offSetX;

                                    hi.m_dYsum += Math.Abs(listOfSeries[series_i].m_aValues[point_i].Y);
                                    hi.m_overlappedSeries.Add(listOfSeries[series_i].m_aValues[point_i]);

                                    hi.m_dGapWidth += listOfSeries[series_i].m_dBarWidth;

                                    listOfSeries[series_i].m_aValues[point_i].m_parentHorizontalValues = hi;

                                    // offSetX runs across the members of this group. Two series
                                    // with bar widths 2 and 3 get offsets 0 and 2, and the group's
                                    // m_dGapWidth becomes 5.
                                    offSetX += listOfSeries[series_i].m_dBarWidth;
                                }
                            }
                            // Only groups that have members are kept and counted, and offSetX
                            // restarts at zero for the next index.
                            if (0 < hi.m_overlappedSeries.Count)
                            {
                                overlappedValues.Add(hi);
                                hoverCount++;
                                offSetX = 0f;
                            }
                        }
                    }
                    break;
                case BarViewGrouping3D.StackedByXValue:
                case BarViewGrouping3D.GroupedByXValue:
                    {
                        int series_iCount = listOfSeries.Count;

                        #region Find items that have same X value and put them into same bar parent
                        // X-value modes group by exact X. Each point of each visible series is
                        // compared with every existing group in a linear search, so the cost grows
                        // with points times groups. The comparison is exact double equality, so
                        // 1.0 and 1.0000001 form separate groups.
                        for (int series_i = 0; series_i < series_iCount; series_i++)
                        {
                            if (listOfSeries[series_i].m_bVisible)
                            {
                                point_i = 0;
                                for (; point_i < listOfSeries[series_i].m_iActualPointCount; point_i++)
                                {
                                    bool bFound = false;

                                    for (int overlappedValues_i = 0; overlappedValues_i < overlappedValues.Count; overlappedValues_i++)
                                    {
                                        // We look for X coordinate match.
                                        if (overlappedValues[overlappedValues_i].m_dXValue == listOfSeries[series_i].m_aValues[point_i].X)
                                        {
                                            bFound = true;

                                            overlappedValues[overlappedValues_i].m_dYsum += Math.Abs(listOfSeries[series_i].m_aValues[point_i].Y);

                                            // The slot index is the member count before this point
                                            // is added, so the first series at an X gets slot 0
                                            // and the next gets slot 1, in series order.
                                            listOfSeries[series_i].m_aValues[point_i].m_customDataIndex = overlappedValues[overlappedValues_i].m_overlappedSeries.Count;
                                            overlappedValues[overlappedValues_i].m_overlappedSeries.Add(listOfSeries[series_i].m_aValues[point_i]);

                                            overlappedValues[overlappedValues_i].m_dGapWidth += listOfSeries[series_i].m_dBarWidth;

                                            listOfSeries[series_i].m_aValues[point_i].m_parentHorizontalValues = overlappedValues[overlappedValues_i];

                                            break;
                                        }
                                    }
                                    // An X with no match opens a new group with this point in slot
                                    // 0. Groups appear in the order their X values are first met,
                                    // not sorted by X.
                                    if (!bFound)
                                    {
                                        // Create new bar parent, add bar inside it.
                                        HorizontalItems hi = new HorizontalItems();
                                        listOfSeries[series_i].m_aValues[point_i].m_customDataIndex = 0;
                                        hi.m_dXValue = listOfSeries[series_i].m_aValues[point_i].X;
                                        hi.m_dYsum = Math.Abs(listOfSeries[series_i].m_aValues[point_i].Y);

                                        hi.m_overlappedSeries.Add(listOfSeries[series_i].m_aValues[point_i]);

                                        hi.m_dGapWidth = listOfSeries[series_i].m_dBarWidth;

                                        listOfSeries[series_i].m_aValues[point_i].m_parentHorizontalValues = hi;

                                        overlappedValues.Add(hi);
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Calculate offset for bars in every group.
                        // Offsets are assigned only after every series has been scanned, because
                        // until then a group's membership is incomplete. Each member's offset is
                        // the sum of the Parent bar widths of the members before it.
                        int overlappedValuesCount = overlappedValues.Count;
                        for (int overlappedValues_i = 0; overlappedValues_i < overlappedValuesCount; overlappedValues_i++)
                        {
                            HorizontalItems overlappedItems = overlappedValues[overlappedValues_i];
                            offSetX = 0;
                            int overlappedSeriesCount = overlappedItems.m_overlappedSeries.Count;
                            for (int overlappedSeries_i = 0; overlappedSeries_i < overlappedSeriesCount; overlappedSeries_i++)
                            {
                                overlappedItems.m_overlappedSeries[overlappedSeries_i].m_dXDataSynced = offSetX;
                                offSetX += overlappedItems.m_overlappedSeries[overlappedSeries_i].Parent.m_dBarWidth;
                            }
                        }
                        #endregion

                        break;
                    }

            }
            return overlappedValues;
        }
        #endregion

        #region wireframe type checks
        /// <summary>
        /// Returns true when a surface grid or mesh series uses the plain Wireframe or Dots style,
        /// or a waterfall series uses Wireframe. Any other series type gives false.
        /// </summary>
        private bool HasWired(SurfaceSeries3DBase ser)
        {
            if (ser is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceGridSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.Wireframe | work == SurfaceWireframeType3D.Dots)
                    return true;

                return false;
            }
            else if (ser is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceMeshSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.Wireframe | work == SurfaceWireframeType3D.Dots)
                    return true;

                return false;
            }
            else if (ser is WaterfallSeries3D)
            {
                if ((ser as WaterfallSeries3D).m_wireframeStyle == WaterfallWireframeType.Wireframe)
                    return true;

                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Uses the same type dispatch as HasWired but matches the source-point-colored wireframe
        /// and dot styles.
        /// </summary>
        private bool HasWpColored(SurfaceSeries3DBase ser)
        {
            if (ser is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceGridSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.WireframeSourcePointColored ||
                        work == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;

                return false;
            }
            else if (ser is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceMeshSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.WireframeSourcePointColored ||
                        work == SurfaceWireframeType3D.DotsSourcePointColored)
                    return true;

                return false;
            }
            else if (ser is WaterfallSeries3D)
            {
                if ((ser as WaterfallSeries3D).m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
                    return true;

                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Uses the same type dispatch but matches the styles paletted by Y.
        /// </summary>
        private bool HasYWiredColored(SurfaceSeries3DBase ser)
        {
            if (ser is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceGridSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.WireframePalettedByY |
                        work == SurfaceWireframeType3D.DotsPalettedByY)
                    return true;

                return false;
            }
            else if (ser is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceMeshSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.WireframePalettedByY |
                        work == SurfaceWireframeType3D.DotsPalettedByY)
                    return true;

                return false;
            }
            else if (ser is WaterfallSeries3D)
            {
                if ((ser as WaterfallSeries3D).m_wireframeStyle == WaterfallWireframeType.WireframePalettedByY)
                    return true;

                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Uses the same type dispatch but matches the styles paletted by value.
        /// </summary>
        private bool HasZWiredColored(SurfaceSeries3DBase ser)
        {
            if (ser is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceGridSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.WireframePalettedByValue |
                        work == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;

                return false;
            }
            else if (ser is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceMeshSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.WireframePalettedByValue |
                        work == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;

                return false;
            }
            else if (ser is WaterfallSeries3D)
            {
                if ((ser as WaterfallSeries3D).m_wireframeStyle == WaterfallWireframeType.WireframePalettedByValue)
                    return true;

                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns true for any of the four dot styles of a grid or mesh series. Waterfall series
        /// are not checked here, so they give false.
        /// </summary>
        private bool HasDots(SurfaceSeries3DBase ser)
        {
            if (ser is SurfaceGridSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceGridSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.Dots || work == SurfaceWireframeType3D.DotsPalettedByY ||
                    work == SurfaceWireframeType3D.DotsSourcePointColored || work == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;

                return false;
            }
            else if (ser is SurfaceMeshSeries3D)
            {
                SurfaceWireframeType3D work;
                work = (ser as SurfaceMeshSeries3D).m_wireframeType;

                if (work == SurfaceWireframeType3D.Dots || work == SurfaceWireframeType3D.DotsPalettedByY ||
                    work == SurfaceWireframeType3D.DotsSourcePointColored || work == SurfaceWireframeType3D.DotsPalettedByValue)
                    return true;

                return false;
            }
            else
                return false;
        }
        #endregion

        #region method IntersectCenteredRectWithLine
        /// <summary>
        /// Finds where the line from toCenter toward fromCenter crosses the edge of a rectangle the
        /// size of br, centered on toCenter and rotated by angle. The line is turned into the
        /// rectangle's frame, the edge point is found there from the half width, half height and
        /// slope, and the result is turned back and subtracted from toCenter.
        /// </summary>
        private PointFloat IntersectCenteredRectWithLine(PointFloat toCenter, PointFloat fromCenter, RectangleF br, double angle)
        {

            // Rotation is skipped only when the remainder after whole turns is within 0.001 of
            // zero: an angle of 2π leaves 0 and -0.0005 leaves 0.0005, and neither is rotated.
            bool rotateResult = Math.Abs(angle % (Math.PI * 2)) > 0.001;
            // First rotate our shapes together with their centers, so we can solve coordinates easier, then rotate intersection shift back.

            PointFloat lineToIntersect = fromCenter - toCenter;

            if (rotateResult)
            {
                lineToIntersect.Rotate((float)angle);

            }

            // The slope passed in is -X/Y, perpendicular to the line's own slope Y/X. The sign is
            // flipped for negative Y because a slope alone cannot tell two opposite directions
            // apart. When Y is zero, float division yields an infinite or NaN slope, which is
            // passed on unchanged.
            PointFloat intersectionShift = MathRoutines.PerpendicularSlopeMethod(br.Width / 2f, br.Height / 2f, -lineToIntersect.X / lineToIntersect.Y) * ((lineToIntersect.Y < 0) ? -1 : 1);

            // Rotate rectangle to get shift
            if (rotateResult)
            {
                intersectionShift.Rotate(-(float)angle);
            }

            return toCenter - intersectionShift;
        }

        #endregion

        #region method SwitchMouseMove
        /// <summary>
        /// Specular and lighting are switched in step, and mouse-move handling is set to the
        /// opposite state: enabling lighting disables mouse move, and disabling it enables mouse
        /// move.
        /// </summary>
        void SwitchMouseMove(bool b)
        {
            m_rd.SetRenderState(RenderState.SpecularEnable, b);
            m_rd.SetRenderState(RenderState.Lighting, b);
            EnableMouseMove(!b);
        }
        #endregion

        #region method Draw3DPie

        /// <summary>
        /// Draws the whole pie view in a fixed order: background items without the depth buffer,
        /// then margins and viewport, the lit 3D slices with their titles, the 2D pie items, the
        /// legend and finally the post items. A missing renderer or pie view is logged as a
        /// recoverable error and nothing is drawn.
        /// </summary>
        internal void Draw3DPie()
        {
            if (m_rd == null || m_viewPie3D == null)
            {
                LogMessage(MessageSeverity.RecoverableError, MessageType.NullReference, m_rd, "NullReference. Failed to Draw3DPie.", null, false, null);
                return;
            }

            m_rd.InitializeXYDraw();

            // The slice layout is rebuilt only when a layout-related property has changed;
            // otherwise the existing layout is reused.
            if (m_viewPie3D.ChangedProperties.HasFlag(PieCustomizations.LayoutingRelatedProperties))
                m_viewPie3D.CreateLayoutForPieSlices();

            RectangleF rectBackgroundFillArea = RectangleF.Empty;
            m_rd.SetClipRect(rectBackgroundFillArea);


            // DrawMiscellaneousPie runs with depth testing off, so it neither tests nor writes the
            // depth values that the 3D slices use later.
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            DrawMiscellaneousPie();
            m_rd.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);

            // pieFrame is measured here, before the margins are applied, and is held until
            // DrawPieLegendBox at the end.
            MarginsDelta pieFrame = m_viewPie3D.CalculatePointForMarginsDelta(this.FF, this.BG);

            m_rd.SetMargins(
                m_viewPie3D.m_iMarginLeft,
                m_viewPie3D.m_iMarginTop,
                m_viewPie3D.m_iMarginRight,
                m_viewPie3D.m_iMarginBottom
                );
            // The renderer already has the new margins when MarginsChanged is raised.
            m_viewPie3D.RaiseMarginsChangedEvent();

            if (m_viewPie3D != null)
            {
                m_viewPie3D.CreatePropertiesChecksums(this);
            }



            // Apply viewport settings.
            RectangleF viewport = m_viewPie3D.m_viewportRectangle;

            // SetViewPort returns the background fill area, which is later passed to DrawPieItems.
            rectBackgroundFillArea = m_rd.SetViewPort(viewport);

            m_rd.SetClipRect(viewport);
            // The lighting points and the view-projection matrix are applied before the 3D pass
            // and again before the title pass, because the viewport changes in between.
            m_viewPie3D.ApplyPointsForLighting();
            m_rd.PrepareFor3D(false);
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.m_viewProjectionMatrix);
            m_rd.EnableAntiAlias(true);

            DrawMiscellaneousPie3D();

            // Returns the renderer to 2D drawing for the overlays once the 3D slices and their
            // titles are finished.
            m_rd.InitializeXYDraw();

            // Draw actual 3D items.
            m_viewPie3D.DrawMiscellaneousPie2D();
            DrawPieItems(rectBackgroundFillArea);

            m_rd.InitializeXYDraw();

            // The legend uses the pieFrame measured before the 3D pass, not values recomputed
            // after it.
            DrawPieLegendBox(pieFrame);

            m_viewPie3D.DrawMiscellaneousPiePost();
        }

        /// <summary>
        /// Set up lightings, transform and draw 3d pie.
        /// </summary>
        private void DrawMiscellaneousPie3D()
        {
            // Update view and projection matrices.
            m_rd.SetTransform(TransformState.View, m_viewPie3D.m_camera.m_viewMatrix);
            m_rd.SetTransform(TransformState.Projection, m_viewPie3D.m_camera.m_projectionMatrix);
            // With DirectX 11, the renderer is put back into 2D mode before the title pass below.
            bool isD3D11 = m_rd.GetDirectX() == 11;



            // In auto-fit mode, the shadow's Y shift is recalculated before any slice geometry is
            // built.
            if (m_viewPie3D.PieForceAutoFit())
                m_viewPie3D.CalculateShadowYShift();



            // Create borderline
            m_viewPie3D.CreateBorderLine();


            int count = m_viewPie3D.m_iSliceCount;
            // With no slices or a non-positive total, the method returns early; the border line
            // has already been created by then. This also keeps the angle formula below from
            // dividing by zero.
            if (count < 1 || m_viewPie3D.m_totalPieSum <= 0)
                return;

            List<DrawItem> slices = new List<DrawItem>(count);

            double rx = m_viewPie3D.m_dimensions.m_fX;
            double ry = m_viewPie3D.m_dimensions.m_fY;
            double rz = m_viewPie3D.m_dimensions.m_fZ;
            double startValue = 0.0d;

            // A NaN start angle falls back to 0 radians.
            double angle1 = MathRoutines.DegreesAsRadians(m_viewPie3D.m_dStartAngle);
            if (double.IsNaN(angle1))
                angle1 = 0.0;

            // Loop all slices.
            double angle0 = angle1;
            for (int i = 0; i < count; i++)
            {

                PieSlice slice = m_viewPie3D.m_listPieItems[i];

                if (slice != null)
                {
                    slice.CreatePropertiesChecksums(m_viewPie3D);
                }

                // Points calculation.

                if (!double.IsNaN(slice.m_dValue))
                {

                    // Angles come from the running sum of absolute values. Values 1, 1 and 2 with
                    // a total of 4 and a start of 0 give end angles of π/2, π and 2π. Each slice
                    // spans from the previous end (angle0) to its own end. NaN values are skipped
                    // and do not advance angle0.
                    startValue += Math.Abs(slice.m_dValue);


                    // Calculate segment angle.
                    double angle2 = 2.0 * Math.PI * startValue / m_viewPie3D.m_totalPieSum + angle1;

                    // Fix angle calculation bug.
                    if (double.IsNaN(angle2))
                        angle2 = angle0;

                    // Calculate geometry, but only if needed
                    if (slice.m_bGeometryNeedsRecalculation)
                    {
                        // Geometry is rebuilt only when the slice is flagged for it. Otherwise the
                        // cached geometry is kept, even though the angles are recomputed on every
                        // draw.
                        slice.CalculateGeometricCoordinates(angle0, angle2, rx, ry, rz);
                    }

                    // Apply camera view
                    slice.m_sliceDrawItem.ProjectTransform(m_viewPie3D.m_camera.m_cameraToViewPointVector);
                    // Only slices with a numeric value reach the draw list, so it can hold fewer
                    // entries than m_iSliceCount.
                    slices.Add(slice.m_sliceDrawItem);

                    angle0 = angle2;
                }
            }


            Comparison<DrawItem> Sorting = new Comparison<DrawItem>(ComparePieSlices);

            // After sorting with ComparePieSlices, the list is drawn from its last entry to its
            // first.
            slices.Sort(Sorting);


            List<Light3D> lightSources = GetPointLightSources(m_viewPie3D);

            // Lights are set once, before the loop, and shared by every slice.
            m_rd.SetLighting(lightSources, m_viewPie3D.m_camera.m_cameraToViewPointVector);

            m_rd.SetRenderState(RenderState.SpecularEnable, true);

            int finiteSlices = slices.Count;
            Matrix translation = m_mtxIdentity;

            for (int i = finiteSlices - 1; 0 <= i; i--)
            {
                DrawItem pieDrawItem = slices[i];

                PieSlice slice = pieDrawItem.m_pieSlice;

                // Exploded slices are drawn with a world translation by their explode vector; all
                // others use the identity matrix.
                if (slice.m_bExplode)
                {
                    translation = Matrix.Translation(slice.m_explodeVector);

                }
                else
                {
                    translation = m_mtxIdentity;
                }

                // Transform slice out!
                m_rd.SetTransform(TransformState.World, translation);

                // A fresh material is converted from the view's material for every slice, so a
                // highlight blend changes only that slice's draw.
                RenderingEngineBase.Material mat = ToEngineMaterial(m_viewPie3D.m_material.m_material);
                Color color = mat.Emissive;
                if (slice.IsHighlighted())
                {
                    // The highlighted flag is recomputed on every draw from the current mouse
                    // highlight state.
                    slice.m_bIsHighlighted = slice.m_mouseHighlight != MouseHighlight.None;

                    Color highColor = DefaultColors.SimpleHighlightGradient;

                    if (slice.m_bBlinkOnMouseOver)
                    {
                        ar++;
                        highColor = ad;
                    }

                    // A highlighted slice blends its emissive color toward the highlight color
                    // through CalculateGradient with a weight of 50.
                    mat.Emissive = ExtensionsClass.CalculateGradient(mat.Emissive, highColor, 50);


                }
                else
                {
                    slice.m_bIsHighlighted = false;
                }
                m_rd.SetMaterial(mat);
                m_rd.DrawWith3DDrawData(pieDrawItem.m_3dDrawData);
                mat.Emissive = color;

            }// Slices on for.

            // End transform.
            m_rd.SetTransform(TransformState.World, m_mtxIdentity);

            // After the slices, specular and lights are turned off, ambient is set to black and
            // the minimal material is applied, so later drawing does not inherit the slice
            // lighting.
            m_rd.SetRenderState(RenderState.SpecularEnable, false);
            m_rd.SetRenderState(RenderState.Ambient, Color.Black.ToArgb());
            m_rd.SetMaterial(m_viewPie3D.minimalMaterial);
            m_rd.DisableLights();



            if (isD3D11)
            {
                m_rd.InitializeXYDraw();
            }
            // The viewport is reset and the lighting points and view-projection matrix are
            // reapplied before titles are projected to the screen.
            m_rd.SetViewPort(new RectangleF(0, 0, au, at));
            m_viewPie3D.ApplyPointsForLighting();
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.m_viewProjectionMatrix);


            // The title loop covers all m_iSliceCount slices, including those left out of drawing
            // for a NaN value; only hidden titles are skipped.
            for (int i = 0; i < count; i++)
            {
                PieSlice slice = m_viewPie3D.m_listPieItems[i];
                if (!slice.m_title.m_bVisible)
                {
                    continue;
                }


                Vector3 titleWorldPos = new Vector3();
                // Alignments other than Center and Outside leave the anchor at the world origin
                // before the offsets are added.
                switch (slice.m_titleAlign)
                {
                    case AlignmentPie3DTitle.Center:
                        titleWorldPos = slice.m_titlePosCenter;
                        break;
                    case AlignmentPie3DTitle.Outside:
                        titleWorldPos = slice.m_titlePosOutSide;
                        break;

                }

                titleWorldPos.X += slice.m_title.m_worldOffset.m_fX;
                // Half the pie's Y dimension is added to the title offset, which lifts the anchor
                // by half the pie height in world units.
                titleWorldPos.Y += slice.m_title.m_worldOffset.m_fY + m_viewPie3D.m_dimensions.m_fY / 2;
                titleWorldPos.Z += slice.m_title.m_worldOffset.m_fZ;
                m_viewPie3D.ApplyPointsForLighting();

                Vector2 titlePos = RB.WorldToViewProjection(titleWorldPos, false);
                PointFloat titlePosPointF = new PointFloat(titlePos.X, titlePos.Y);

                string sComp = slice.m_title.m_strTitleText;
                slice.m_title.lastValidScreenRectangle = RectangleF.Empty;
                // The title text is replaced only for this draw. Values shows the raw number, and
                // Percents shows value / total * 100, so a value of 25 out of 200 gives 12.5,
                // formatted with the same number format and followed by %.
                if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Values)
                {
                    slice.m_title.m_strTitleText = slice.m_dValue.ToString(m_viewPie3D.m_strTitlesNumberFormat);
                }
                else if (m_viewPie3D.m_titlesStyle == PieTitleStyle.Percents)
                {
                    double sss = slice.m_dValue / m_viewPie3D.m_totalPieSum * 100;
                    slice.m_title.m_strTitleText = sss.ToString(m_viewPie3D.m_strTitlesNumberFormat) + "%";
                }

                DrawTextBox(titlePosPointF, slice.m_title);

                // Restore text here because it may be relevant to other data or object such as the legend.
                slice.m_title.m_strTitleText = sComp;
            }


            m_viewPie3D.ApplyPointsForLighting();
            m_rd.SetViewAndProjectionMatrix(m_viewPie3D.m_camera.m_viewProjectionMatrix);

        }

        /// <summary>
        /// Pie slice item sorting.
        /// </summary>
        private int ComparePieSlices(DrawItem a, DrawItem b)
        {
            // Each slice scores 0 to 2, one point for each of its center normal and its exploded
            // barycenter vector that has a positive dot product with the camera-to-view-point
            // vector. Lower scores sort first, and ties sort by AverageDistanceToCameraBegin
            // ascending. Because drawing runs from the end of the list, higher scores are drawn
            // first, and within a score the larger distance is drawn first.
            float az = Vector3.Dot(a.m_transformedNormalCenter, m_viewPie3D.m_camera.m_cameraToViewPointVector);
            float bz = Vector3.Dot(b.m_transformedNormalCenter, m_viewPie3D.m_camera.m_cameraToViewPointVector);
            float azv = Vector3.Dot(a.VectorToTriangleBarycenterExploded, m_viewPie3D.m_camera.m_cameraToViewPointVector);
            float bzv = Vector3.Dot(b.VectorToTriangleBarycenterExploded, m_viewPie3D.m_camera.m_cameraToViewPointVector);

            int ai = ((0 < az) ? 1 : 0) + ((0 < azv) ? 1 : 0);
            int bi = ((0 < bz) ? 1 : 0) + ((0 < bzv) ? 1 : 0);


            if (ai < bi)
            {
                return -1;
            }
            else if (bi < ai)
            {
                return 1;
            }
            else if (a.AverageDistanceToCameraBegin < b.AverageDistanceToCameraBegin)
            {
                return -1;
            }
            else if (b.AverageDistanceToCameraBegin < a.AverageDistanceToCameraBegin)
            {
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Paint legend box.
        /// </summary>
        private void DrawPieLegendBox(MarginsDelta pieFrame)
        {
            // Returns without drawing when there is no renderer or the pie legend is missing or
            // hidden. Anti-aliasing is turned off while the legend is drawn and turned back on at
            // the end.
            if (m_rd == null || m_viewPie3D.m_legendBox3DPie == null || !m_viewPie3D.m_legendBox3DPie.m_bVisible)
                return;

            m_rd.EnableAntiAlias(false);

            LegendBoxBase legendbox = m_viewPie3D.m_legendBox3DPie;

            // Create legend box checksum data.
            if (legendbox != null)
            {
                legendbox.CreatePropertiesChecksums(m_viewPie3D);
            }

            // Measure
            DrawLegendBoxBeforeMeasureText(legendbox, pieFrame.Width, pieFrame.Height, pieFrame.Distance, pieFrame.TopCenter, pieFrame.Spacing, false);

            // Measurement runs once, before any entries are drawn, using the sizes stored in
            // pieFrame.
            int iSeriesCount = (m_viewPie3D.m_listPieItems != null) ? m_viewPie3D.m_listPieItems.Count : 0;

            for (int i = 0; i < iSeriesCount; i++)
            {
                PieSlice slice = m_viewPie3D.m_listPieItems[i];



                int text_i = 0;
                List<DrawTextParams> wordWraps = new List<DrawTextParams>();

                // For legendContentbuilder.. need whole LegendBoxContent, because of custom series ordering.
                List<PieSlice> lbcList = new List<PieSlice>();

                int serieIndex = 0;
                if (m_viewPie3D.m_listPieItems != null)
                {
                    foreach (PieSlice ser in m_viewPie3D.m_listPieItems)
                    {
                        SeriesTitle3DBase title = ser.m_title;

                        // Entries are collected from slices with m_bShowInLegendBox, in list
                        // order. wordWraps and lbcList grow together, so text_i and serieIndex
                        // always point at the same entry.
                        if (ser.m_bShowInLegendBox)
                        {
                            wordWraps.Add(new DrawTextParams(title.m_strTitleText, Rectangle.Empty, false));

                            lbcList.Add(ser);
                        }
                    }
                }
                List<BatchTextDrawItem> diText = new List<BatchTextDrawItem>();

                PointInt listBoxContentOffset = new PointInt();

                // Horizontal layouts fill row by row. With 5 entries, 3 rows and 2 columns, row 0
                // gets entries 0 and 1, row 1 gets 2 and 3, row 2 gets 4, and the next cell breaks
                // out.
                if (legendbox.m_layout == LegendBoxLayout.Horizontal || 
                    legendbox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Draw.                    
                    int horizontalScrollValue = legendbox.m_horizontalScrollBar != null ? (int)legendbox.m_horizontalScrollBar.Value : 0;
                    int verticalScrollValue = legendbox.m_verticalScrollBar != null ? (int)legendbox.m_verticalScrollBar.Value : 0;

                    for (int row_i = 0; row_i < pieFrame.RowCount; row_i++)
                    {
                        for (int col_i = 0; col_i < pieFrame.ColumnCount; col_i++)
                        {
                            // The break leaves only the column loop, but each later row breaks at
                            // once as well, because text_i never goes back down.
                            if (text_i >= wordWraps.Count)
                                break;

                            // Titles use the legend's series title color unless
                            // m_bUseSeriesTitlesColors picks each slice title's own color.
                            System.Drawing.Color drawColor = legendbox.m_colorSeriesTitle;
                            if (legendbox.m_bUseSeriesTitlesColors)
                            {
                                drawColor = lbcList[serieIndex].m_title.m_color;
                            }

                            // Cell positions come back through out parameters, and
                            // listBoxContentOffset is carried by ref from cell to cell.
                            // DrawLegendBoxSeriesItem then adds the entry's text to the diText
                            // batch instead of drawing it at once.
                            DrawLegendBoxBeforeDrawDataBox(
                                legendbox, pieFrame.Width, pieFrame.Height, pieFrame.Spacing,
                                horizontalScrollValue, verticalScrollValue,
                                row_i, col_i,
                                pieFrame.IntersectionPointLeft, pieFrame.IntersectionPointTopCenter, pieFrame.ItemSizes, false, false,
                                out int drawX, out int drawY, out int lineBeginX, out int lineBeginY, out int symBoxMidX, out int symBoxMidY, out int boxWidth, out int boxHeight, ref listBoxContentOffset);

                            DrawLegendBoxSeriesItem(lbcList[serieIndex], symBoxMidX, symBoxMidY, pieFrame.SymbolWidth, pieFrame.PaddedSymbolWidth, lineBeginX, lineBeginY, legendbox.m_lyricsMode, legendbox.m_fontSeriesTitle, drawX, drawY, drawColor, ref diText);

                            serieIndex++;
                            text_i++;
                        }
                    }
                    // Batched text is drawn only when the legend rectangle has a positive size. It
                    // is clipped to that rectangle, and the previous clip is restored afterward.
                    RectangleF drawArea = GetLegendBoxScreenRectangle(legendbox, false);

                    if (drawArea.Height > 0 && drawArea.Width > 0)
                    {
                        //Store old rectangle before using new drawing rectangle
                        RectangleF oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(drawArea);
                        m_rd.DrawRotatedStringBatch(diText, false);
                        m_rd.SetClipRect(oldClipRect);
                    }
                }
                else if (legendbox.m_layout == LegendBoxLayout.Vertical || 
                         legendbox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    int horizontalScrollValue = legendbox.m_horizontalScrollBar != null ? (int)legendbox.m_horizontalScrollBar.Value : 0;
                    int verticalScrollValue = legendbox.m_verticalScrollBar != null ? (int)legendbox.m_verticalScrollBar.Value : 0;

                    // Vertical layouts fill column by column. With 5 entries, 3 rows and 2
                    // columns, column 0 gets entries 0 to 2 and column 1 gets 3 and 4.
                    for (int col_i = 0; col_i < pieFrame.ColumnCount; col_i++)
                    {
                        for (int row_i = 0; row_i < pieFrame.RowCount; row_i++)
                        {
                            if (text_i >= wordWraps.Count)
                                break;

                            System.Drawing.Color drawColor = legendbox.m_colorSeriesTitle;
                            if (legendbox.m_bUseSeriesTitlesColors)
                            {
                                drawColor = lbcList[serieIndex].m_title.m_color;
                            }

                            DrawLegendBoxBeforeDrawDataBoxVertical(
                                legendbox, pieFrame.Width, pieFrame.Height, pieFrame.Spacing,
                                horizontalScrollValue, verticalScrollValue,
                                row_i, col_i,
                                pieFrame.IntersectionPointLeft, pieFrame.IntersectionPointTopCenter, pieFrame.ItemSizes, false, false,
                                out int drawX, out int drawY, out int lineBeginX, out int lineBeginY, out int symBoxMidX, out int symBoxMidY, out int boxWidth, out int boxHeight, ref listBoxContentOffset);

                            DrawLegendBoxSeriesItem(lbcList[serieIndex], symBoxMidX, symBoxMidY, pieFrame.SymbolWidth, pieFrame.PaddedSymbolWidth, lineBeginX, lineBeginY, legendbox.m_lyricsMode, legendbox.m_fontSeriesTitle, drawX, drawY, drawColor, ref diText);
                            serieIndex++;
                            text_i++;
                        }
                    }
                    // This uses the same clipped batch draw as the horizontal branch.
                    RectangleF drawArea = GetLegendBoxScreenRectangle(legendbox, false);

                    if (drawArea.Height > 0 && drawArea.Width > 0)
                    {
                        //Store old rectangle before using new drawing rectangle
                        RectangleF oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(drawArea);
                        m_rd.DrawRotatedStringBatch(diText, false);
                        m_rd.SetClipRect(oldClipRect);
                    }
                }
            }
            // The clip rectangle is cleared at the end, whatever it was on entry.
            m_rd.SetClipRect(RectangleF.Empty);
            m_rd.EnableAntiAlias(true);
        }
        #endregion


    }
}

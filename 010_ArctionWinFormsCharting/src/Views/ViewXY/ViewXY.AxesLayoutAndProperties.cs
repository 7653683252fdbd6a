/*
 * Releases the view's owned resources, places and sizes the Y and X axes, and exposes the axis,
 * annotation and series lists as designer properties. QFC tears down resources: it calls the base
 * class first, then releases the EOB entry of m_map, the two intensity grid buffers, and the
 * bitmap fills and marker symbols held by annotations, axes, bands, event markers and series.
 * UpdateYAxesLayout stacks or overlays the Y axes between the margins and reports whether any axis
 * top or height changed. UpdateXAxesSizes and UpdateYAxesSizes ask each visible axis for its size,
 * and the X pass also totals the sizes in YT. Most list setters follow one pattern: keep the given
 * list, call YEC(this) on each non-null item, and finish with WEC(this, this, 0, "").
 */
using System;
using System.Collections.Generic;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.TypeConverters;
using System.ComponentModel;

using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    /// <summary>
    /// XY graph view. Allows super-fast data visualization in XY graph.
    /// </summary>
    public partial class ViewXY : View2D
    {
        #region Dispose

        /// <summary>
        /// Dispose override. The base class runs first, then each owned list is checked for null
        /// before it is walked, so lists that were never assigned are skipped.
        /// </summary>
        internal override void QFC()
        {
            base.QFC();

            //disposed resources
            if (this.O != null && m_map != null && 0 <= m_map.EOB)
            {
                // Only runs when EOB is zero or more. The value is passed by ref, so BC can change
                // what m_map stores.
                ExtensionsClass.BC(this.O, ref m_map.EOB);
            }

            // First pass over the intensity grids releases their two buffers. Their title fills
            // are released by a second pass further down.
            if (m_listIntensityGridSeries != null && m_listIntensityGridSeries.Count > 0)
            {
                foreach (IntensityGridSeries seriesGrid in m_listIntensityGridSeries)
                {
                    if (seriesGrid != null)
                    {
                        // DisposeAndNull takes the field by ref, so the call can reset GFB and HFB
                        // on the series object itself.
                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref seriesGrid.GFB);
                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref seriesGrid.HFB);
                    }
                }
            }

            // bitmap fills

            if (m_listAnnotations != null)
            {
                // Annotation entries are null-checked one by one, so null items in the list are
                // passed over.
                foreach (AnnotationXY data in m_listAnnotations)
                {
                    if (data != null && data.m_fill != null && data.m_fill.m_bitmapFill != null)
                    {
                        // AJC is called on each bitmap fill that is present. The same call is
                        // repeated below for every other owner type.
                        data.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listXAxes != null)
            {
                // X and Y axis items are dereferenced without a null check of the item itself, so
                // these lists must not hold null entries when QFC runs.
                foreach (AxisX data in m_listXAxes)
                {

                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listYAxes != null)
            {
                foreach (AxisY data in m_listYAxes)
                {
                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listBands != null)
            {
                // A band can carry two fills, one for its body and one for its title, and each is
                // released on its own.
                foreach (Band data in m_listBands)
                {
                    if (data.m_fill != null && data.m_fill.m_bitmapFill != null)
                    {
                        data.m_fill.m_bitmapFill.AJC();
                    }

                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listChartEventMarkers != null)
            {
                foreach (ChartEventMarker data in m_listChartEventMarkers)
                {
                    if (data.m_symbol != null)
                    {
                        // Event markers release their symbol through XDD rather than AJC.
                        data.m_symbol.XDD();
                    }
                }
            }

            // Series

            if (m_listAreaSeries != null)
            {
                foreach (AreaSeries data in m_listAreaSeries)
                {
                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listBarSeries != null)
            {
                // Bar series, like polygon series below, have a body fill as well as a title fill.
                foreach (BarSeries data in m_listBarSeries)
                {
                    // bitmap fills
                    if (data.m_fill != null && data.m_fill.m_bitmapFill != null)
                    {
                        data.m_fill.m_bitmapFill.AJC();
                    }

                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listConstantLineSeries != null)
            {
                foreach (ConstantLine data in m_listConstantLineSeries)
                {
                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listFreeformPointLineSeries != null)
            {
                // The item itself is null-checked here and in the grid, mesh, line collection,
                // point line, sample data and stock loops. The area, bar, constant line, high-low
                // and polygon loops need non-null entries.
                foreach (FreeformPointLineSeries data in m_listFreeformPointLineSeries)
                {

                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listHighLowSeries != null)
            {
                foreach (HighLowSeries data in m_listHighLowSeries)
                {
                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listIntensityGridSeries != null)
            {
                // Second pass over the intensity grids, this time for title fills only.
                foreach (IntensityGridSeries data in m_listIntensityGridSeries)
                {
                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listIntensityMeshSeries != null)
            {
                foreach (IntensityMeshSeries data in m_listIntensityMeshSeries)
                {
                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listLineCollections != null)
            {
                foreach (LineCollection data in m_listLineCollections)
                {
                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listPointLineSeries != null)
            {
                foreach (PointLineSeries data in m_listPointLineSeries)
                {
                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listPolygonSeries != null)
            {
                foreach (PolygonSeries data in m_listPolygonSeries)
                {
                    // bitmap fills
                    if (data.m_fill != null && data.m_fill.m_bitmapFill != null)
                    {
                        data.m_fill.m_bitmapFill.AJC();
                    }

                    // title fill
                    if (data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listSampleDataSeries != null)
            {
                foreach (SampleDataSeries data in m_listSampleDataSeries)
                {
                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }

            if (m_listStockStickSeries != null)
            {
                foreach (StockSeries data in m_listStockStickSeries)
                {
                    // title fill
                    if (data != null && data.m_title != null && data.m_title.m_fill != null && data.m_title.m_fill.m_bitmapFill != null)
                    {
                        // Stock series are the last owner type that QFC releases.
                        data.m_title.m_fill.m_bitmapFill.AJC();
                    }
                }
            }
        }

        #endregion

        #region Internals
        /// <summary>
        /// Updates Y axes positions and heights.
        /// </summary>
        /// <returns>True if the layout changed</returns>
        internal bool UpdateYAxesLayout()
        {
            //on error
            if (this.O == null)
            {
                // When O is missing, YEC(this) is tried once. The check is then repeated, because
                // every value computed below depends on O.
                YEC(this);
            }

            //on error
            if (this.O == null)
            {
                // Without O there is nothing to measure, so the method reports that nothing
                // changed.
                return false;
            }

            // Defaults used when m_axisLayout is null: layered axes with no gap between segments.
            YAxesLayout axesLayout = YAxesLayout.Layered;
            int axisSegmentGap = 0;
            if (this.m_axisLayout != null)
            {
                axesLayout = this.m_axisLayout.m_YAxesLayout;
                axisSegmentGap = this.m_axisLayout.m_iSegmentsGap;

                if (axesLayout == YAxesLayout.Segmented)
                {
                    // The segmented layout is computed entirely by RJD on the layout object, and
                    // its result is returned unchanged. None of the code below runs in that mode.
                    return this.m_axisLayout.RJD(this);
                }
            }

            // m_listYAxes must be non-null here, because Count is read unchecked. An empty list
            // gives indexLast = -1 and returns false.
            int indexLast = m_listYAxes.Count - 1;
            // With auto spacing of legend boxes on, JB must exist, since its entries are read
            // below. If it is missing, the method reports no change.
            if (indexLast < 0 || (m_bAutoSpaceLegendBoxes == true && O.AK.JB == null))
            {
                return false;
            }

            // The shared height is O.at minus both margins and 2. It is clamped at 0 so that a
            // very small size does not start the split from a negative value.
            float totalHeight = this.O.at - this.m_iMarginTop - this.m_iMarginBottom - 2;
            if (totalHeight < 0)
            {
                totalHeight = 0;
            }

            // The first axis starts one unit below the top margin. This matches the 2 subtracted
            // from the height above.
            int offsetY = this.m_iMarginTop + 1;

            bool layoutChanged = false;

            // Layered mode gives every axis the same top and height, so all axes overlay one band.
            if (axesLayout == YAxesLayout.Layered)
            {
                //manage legend boxes
                if (m_bAutoSpaceLegendBoxes == true)
                {
                    // Only the first entries of JB and KB are used in this mode. Both are taken
                    // off the shared height, and the top is pushed down by JB[0].
                    totalHeight -= O.AK.JB[0];
                    totalHeight -= O.AK.KB[0];

                    offsetY += (int)O.AK.JB[0];
                }

                for (int indexY = 0; indexY < this.m_listYAxes.Count; indexY++)
                {
                    if (this.m_listYAxes[indexY] != null)
                    {
                        // Each axis is compared before it is assigned, so the return value tells
                        // whether any axis actually moved or resized.
                        layoutChanged |= this.m_listYAxes[indexY].RAC != offsetY;
                        layoutChanged |= this.m_listYAxes[indexY].QAC != totalHeight;

                        this.m_listYAxes[indexY].RAC = offsetY;
                        this.m_listYAxes[indexY].QAC = totalHeight;
                        // In layered mode, PAC is raised on every non-null axis.
                        this.m_listYAxes[indexY].PAC = true;
                    }
                }
            }
            else if (axesLayout == YAxesLayout.Stacked)
            {
                //minus total available gap height for segments
                totalHeight -= indexLast * axisSegmentGap;

                //manage legend boxes
                if (m_bAutoSpaceLegendBoxes == true)
                {
                    // In stacked mode every axis has its own JB and KB entry, and all of them are
                    // taken off the height before it is split. JB and KB therefore need at least
                    // Count entries.
                    for (int indexY = 0; indexY <= indexLast; indexY++)
                    {
                        totalHeight -= O.AK.JB[indexY];
                        totalHeight -= O.AK.KB[indexY];
                    }
                }

                //calculate single value
                totalHeight = totalHeight / m_listYAxes.Count;
                // segmentTotal keeps the unrounded share plus the gap. It is the ideal distance
                // between axis tops and drives the rounding correction in the loop.
                float segmentTotal = (totalHeight + axisSegmentGap);

                // Heights are truncated to whole values. The loop pays back the lost fractions one
                // unit at a time.
                totalHeight = (int)totalHeight;
                float segmentHeight = totalHeight;

                // Running sum of the heights and gaps already handed out, compared against each
                // axis's ideal top.
                float accumulatedExcessOverlap = 0;
                // Covers every axis except the last. The last axis takes whatever remains, so the
                // stack reaches down to the bottom margin.
                for (int indexY = 0; indexY < indexLast; indexY++)
                {
                    //legend boxes
                    if (m_bAutoSpaceLegendBoxes == true)
                    {
                        offsetY += (int)O.AK.JB[indexY];
                    }

                    // nextAxis is the ideal top minus what has been handed out so far. Example
                    // with 5 axes, 104 units and no gap: the share is 20.8, truncated to 20. Axes
                    // 0 and 1 get 20. Axis 2 sees 41.6 - 40 = 1.6 and gets 21. Axis 3 sees 62.4 -
                    // 61 = 1.4 and gets 21. The last axis gets 22, for a total of 104.
                    float nextAxis = (segmentTotal * indexY) - accumulatedExcessOverlap;
                    if (1.0 < nextAxis)
                    {
                        totalHeight = segmentHeight + 1;
                    }
                    else
                    {
                        totalHeight = segmentHeight;
                    }

                    layoutChanged |= this.m_listYAxes[indexY].RAC != offsetY;
                    layoutChanged |= this.m_listYAxes[indexY].QAC != totalHeight;

                    
                    // layoutChanged accumulates, so once one axis differs, every later axis in the
                    // loop is rewritten as well.
                    if (layoutChanged == true)
                    {
                        this.m_listYAxes[indexY].RAC = offsetY;
                        this.m_listYAxes[indexY].QAC = totalHeight;
                    }

                    // offsetY advances by the integer height plus the gap. The running sum
                    // advances by the same amount for the next comparison.
                    offsetY += (int)totalHeight + axisSegmentGap;
                    accumulatedExcessOverlap += totalHeight + axisSegmentGap;

                    //legend boxes
                    if (m_bAutoSpaceLegendBoxes == true)
                    {
                        // This axis's KB is added after it and before the next axis's JB, so each
                        // axis sits between its own pair of legend spacings.
                        offsetY += (int)O.AK.KB[indexY];
                    }
                }

                //manage legend boxes
                if (m_bAutoSpaceLegendBoxes == true)
                {
                    // The last axis also gets its JB spacing at the top. Its height is then
                    // derived from the bottom margin, which absorbs all of the rounding remainder.
                    offsetY += (int)O.AK.JB[indexLast];
                }

                layoutChanged |= this.m_listYAxes[indexLast].RAC != offsetY;
                // The expected height is the space left from the current top down to the bottom
                // margin, minus 1.
                layoutChanged |= this.m_listYAxes[indexLast].QAC != this.O.at - this.m_iMarginBottom - offsetY - 1;

                if (layoutChanged == true)
                {
                    this.m_listYAxes[indexLast].RAC = offsetY;
                    this.m_listYAxes[indexLast].QAC = this.O.at - this.m_iMarginBottom - offsetY - 1;
                    this.m_listYAxes[indexLast].PAC = true;
                }

                //manage legend boxes
                if (m_bAutoSpaceLegendBoxes == true)
                {
                    // The space below the last axis is taken out of its height rather than added
                    // to an offset.
                    this.m_listYAxes[indexLast].QAC -= (int)O.AK.KB[indexLast];
                }
            }

            //fix bottom axis for buggy chart sizes
            if (this.m_listYAxes[indexLast].QAC < 0)
            {
                // The last axis's height is found by subtraction and can drop below zero on a very
                // small chart. It is clamped to 0 here.
                this.m_listYAxes[indexLast].QAC = 0;
            }

            //do calculations with next render
            this.m_listYAxes[indexLast].PAC = true;
            // True only if some axis top or height differed from its earlier value. PAC on the
            // last axis is set in either case.
            return layoutChanged;
        }


        /// <summary>
        /// Update X axes sizes
        /// </summary>
        internal void UpdateXAxesSizes(int graphicsSurface, LightningChartUltimate.CC modifiedGraphics)
        {
            //clear out
            this.YT = 0;

            // YT ends as the sum of CZB over the visible X axes. Hidden axes add nothing and keep
            // their earlier CZB.
            if (this.m_listXAxes != null && 0 < this.m_listXAxes.Count)
            {
                for (int axisIndex = 0; axisIndex < this.m_listXAxes.Count; axisIndex++)
                {
                    AxisX axis = this.m_listXAxes[axisIndex];

                    if (axis.m_bVisible == true)
                    {
                        // CZB and AWB are both set to -1 before PLE runs for this axis.
                        axis.CZB = -1;

                        axis.AWB = -1;

                        // PLE receives the layout, the axis index, the axis range and both
                        // graphics arguments, with false as the last argument. Its result becomes
                        // CZB.
                        axis.CZB = axis.PLE(m_axisLayout, axisIndex,
                                                    axis.m_dMinimum, axis.m_dMaximum,
                            modifiedGraphics, graphicsSurface, false);

                        this.YT += axis.CZB;
                    }
                }
            }
        }

        /// <summary>
        /// Y axis counterpart: each visible axis gets DAC from ANE. No total is kept, and the value
        /// ANE returns through its out parameter is dropped.
        /// </summary>
        internal void UpdateYAxesSizes(int graphicsSurface, LightningChartUltimate.CC modifiedGraphics)
        {
            if (this.m_listYAxes != null && 0 < this.m_listYAxes.Count)
            {
                for (int axisIndex = 0; axisIndex < this.m_listYAxes.Count; axisIndex++)
                {
                    AxisY axis = this.m_listYAxes[axisIndex];

                    if (axis.m_bVisible == true)
                    {
                        double temp = 0;
                        axis.DAC = axis.ANE(m_axisLayout, modifiedGraphics, out temp);
                    }
                }
            }
        }
        #endregion

        #region View related

        /// <summary>
        /// The zoom padding for this view is zero on every side.
        /// </summary>
        protected override System.Windows.Forms.Padding GetZoomPadding()
        {
            return new System.Windows.Forms.Padding(0);
        }

        #endregion

        #region Attached events

        /// <summary>
        /// Zooming has started
        /// </summary>
        [Category("Chart")]
        [Description("Zooming is about to start.")]
        public event BeforeZoomingEventHandler BeforeZooming { add { SU += value; } remove { SU -= value; } }

        /// <summary>
        /// Panning has started
        /// </summary>
        [Category("Chart")]
        [Description("Panning is about to start.")]
        public event BeforePanningEventHandler BeforePanning { add { TU += value; } remove { TU -= value; } }

        /// <summary>
        /// Zooming ended
        /// </summary>
        [Category("Chart")]
        [Description("Zooming has ended.")]
        public event ZoomedEventHandler Zoomed { add { UU += value; } remove { UU -= value; } }

        /// <summary>
        /// Panning Ended
        /// </summary>
        [Category("Chart")]
        [Description("Panning has ended.")]
        public event PannedEventHandler Panned { add { VU += value; } remove { VU -= value; } }
        #endregion

        #region Defaults
        //X AXIS////////////////////////
        /// <summary>
        /// return List with single AxisX that can be used as default "XAxes" list value.
        /// </summary>
        /// <returns></returns>
        public static List<AxisX> CreateDefaultXAxes()
        {
            // Each call builds a new list holding a new axis, so separate callers do not share
            // default instances.
            return new List<AxisX>()
            { 
                new AxisX()
            };
        }

        //Y AXIS////////////////////
        /// <summary>
        /// return List with single AxisY that can be used as default "YAxes" list value.
        /// </summary>
        /// <returns></returns>
        public static List<AxisY> CreateDefaultYAxes()
        {
            return new List<AxisY>()
            { 
                new AxisY()
            };
        }

        /// <summary>
        /// Same pattern for legend boxes: one new LegendBoxXY per call.
        /// </summary>
        public static List<LegendBoxXY> CreateDefaultLegendBoxes()
        {
            return new List<LegendBoxXY>() { new LegendBoxXY() };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Customize bar appearance. Use BarCharting but KEEP DisableSeriesAlphaBlending=false
        /// </summary>
        [Category("Chart")]
        [Description("Bar view options")]
        public BarViewOptions BarViewOptions
        {
            // Assignment goes through UKD. Unlike Border, this setter does not call WEC.
            set
            {
                this.UKD(value);
            }
            get
            {
                return this.m_barViewOptions;
            }
        }

        [Category("Chart")]
        [Description("Border")]
        public ThinBorderXY Border
        {
            set
            {
                // VKD applies the new border, then WEC(this, this, 0, "") follows, as in the other
                // setters that change the view.
                this.VKD(value);
                this.WEC(this, this, 0, "");
            }
            get
            {
                // The cast uses 'as', so the getter returns null when m_tbMarginBorder holds
                // another border type.
                return this.m_tbMarginBorder as ThinBorderXY;
            }
        }

        /// <summary>
        /// Specify the visibility and other properties of X axis. Axes are stacked depending on the value of X axis "stackingIndex".
        /// </summary>
        [Category("Chart")]
        [Description("List of X Axes")]
        public List<AxisX> XAxes
        {
            set
            {
                // The caller's list is kept by reference, so later changes to that list are seen
                // through m_listXAxes.
                this.m_listXAxes = value;

                if (this.m_listXAxes != null && 0 < m_listXAxes.Count)
                {
                    //wire event handlers
                    foreach (AxisX axis in this.m_listXAxes)
                    {
                        if (axis != null)
                        {
                            // YEC(this) is called on each non-null axis. Null entries stay in the
                            // list.
                            axis.YEC(this);
                        }
                    }

                    // RFC runs only for a non-empty list. A null or empty list goes to RKD
                    // instead, and the field is not replaced with a new list.
                    this.RFC();
                }
                else
                {
                    this.RKD();
                }

                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_listXAxes;
            }
        }

        /// <summary>
        /// Specify the visibility and other properties of Y axis. Axes are stacked depending on the value of X axis "stackingIndex".
        /// </summary>
        [Category("Chart")]
        [Description("List of Y Axes")]
        public List<AxisY> YAxes
        {
            set
            {
                // Same flow as XAxes, but a null or empty list goes to QKD.
                this.m_listYAxes = value;

                if (this.m_listYAxes != null && 0 < m_listYAxes.Count)
                {
                    //wire event handlers
                    foreach (AxisY axis in this.m_listYAxes)
                    {
                        if (axis != null)
                        {
                            // Each non-null Y axis gets YEC(this), just like the X axes.
                            axis.YEC(this);
                        }
                    }

                    this.RFC();
                }
                else
                {
                    this.QKD();
                }

                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_listYAxes;
            }
        }

        /// <summary>
        /// Render graph borders over series or behind. For example axis lines and margin border are rendered above all series.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        [Category("Chart")]
        [Description("Render graph borders over series"), Obsolete("Use RenderBehindSeries attribute instead BorderBehindSeries (true<->false)")]
        public bool GraphBordersOverSeries
        {
            set
            {
                // When the border is not a ThinBorderXY, the value is ignored and WEC is not
                // called.
                if ((this.m_tbMarginBorder as ThinBorderXY) != null)
                {
                    (this.m_tbMarginBorder as ThinBorderXY).MKD(!value);
                    this.WEC(this, this, 0, "");
                }
            }
            get
            {
                // The getter returns the negation of MFC, the same inversion the setter applies
                // when it passes !value to MKD.
                return !this.m_tbMarginBorder.MFC();
            }
        }

        [Category("Chart")]
        [Description("Zoom, pan and auto-fit options")]
        public ZoomPanOptions ZoomPanOptions
        {
            set
            {
                // The value goes to XKD, with no WEC call afterwards.
                this.XKD(value);
            }
            get
            {
                return this.m_zoomPanOptions;
            }
        }

        /// <summary>
        /// Specify a visible area where annotation can be placed.
        /// </summary>
        [Category("Chart")]
        [Description("List annotations")]
        public List<AnnotationXY> Annotations
        {
            set
            {
                // The list is kept by reference, and each non-null annotation gets YEC(this).
                this.m_listAnnotations = value;
                if (this.m_listAnnotations != null)
                {
                    // wire event handlers
                    foreach (AnnotationXY data in this.m_listAnnotations)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    // A null list is replaced by a new empty one, so after any assignment the
                    // getter returns a list.
                    this.m_listAnnotations = new List<AnnotationXY>();
                }
                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_listAnnotations;
            }
        }

        /// <summary>
        /// Y axis layout
        /// </summary>
        [Category("Chart")]
        [Description("Axis layout")]
        public AxisLayout AxisLayout
        {
            set
            {
                // TKD applies the layout. UpdateYAxesLayout reads m_YAxesLayout and m_iSegmentsGap
                // from it and falls back to layered axes with no gap when it is null.
                this.TKD(value);
                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_axisLayout;
            }
        }

        /// <summary>
        /// * Disposes SampleDataSeries and PointLineSeries points that are out-scrolled.
        /// * Also removes points from out-scrolled bar series.
        /// </summary>
        [DefaultValue(false)]
        [Category("Chart")]
        [Description("Destroy points from PointLineSeries and SampleDataSeries that are scrolled out of X axis minimum.\nAlso destroys out-scrolled bar series values.\nImproves real-time display performance and prevents memory from filling up.")]
        public bool DropOldSeriesData
        {
            set
            {
                // A plain field store with no WEC call. The flag takes effect wherever
                // m_bDropOldSeriesData is read.
                this.m_bDropOldSeriesData = value;
            }
            get
            {
                return this.m_bDropOldSeriesData;
            }
        }

        /// <summary>
        /// * Disposes Chart event markers and Series event markers that are out-scrolled.
        /// </summary>
        [DefaultValue(false)]
        [Category("Chart")]
        [Description("Destroy chart event markers and series event markers that are scrolled out of X axis minimum.\nImproves real-time display performance and prevents memory from filling up.")]
        public bool DropOldEventMarkers
        {
            set
            {
                // A plain field store like DropOldSeriesData, with no WEC call after the change.
                this.m_bDropOldEventMarkers = value;
            }
            get
            {
                return this.m_bDropOldEventMarkers;
            }
        }


        /// <summary>
        /// Add XY point line series to list
        /// </summary>
        [Category("ChartSeries")]
        [Description("Point line series list")]
        public List<PointLineSeries> PointLineSeries
        {
            get
            {
                return this.m_listPointLineSeries;
            }
            set
            {
                // Same pattern as Annotations: keep the list, call YEC on each non-null item,
                // replace null with an empty list, then call WEC.
                this.m_listPointLineSeries = value;
                if (this.m_listPointLineSeries != null)
                {
                    // wire event handlers
                    foreach (PointLineSeries data in this.m_listPointLineSeries)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listPointLineSeries = new List<PointLineSeries>();
                }

                this.WEC(this, this, 0, "");
            }
        }

        [Category("ChartSeries")]
        [Description("Freeform point line series list")]
        public List<FreeformPointLineSeries> FreeformPointLineSeries
        {
            set
            {
                // Freeform point line series follow the same pattern. QFC null-checks these items
                // before releasing their title fills.
                this.m_listFreeformPointLineSeries = value;
                if (this.m_listFreeformPointLineSeries != null)
                {
                    // wire event handlers
                    foreach (FreeformPointLineSeries data in this.m_listFreeformPointLineSeries)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listFreeformPointLineSeries = new List<FreeformPointLineSeries>();
                }

                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_listFreeformPointLineSeries;
            }
        }

        /// <summary>
        /// Add XY sample data series to list
        /// </summary>
        [Category("ChartSeries")]
        [Description("Sample data series list")]
        public List<SampleDataSeries> SampleDataSeries
        {
            get
            {
                return this.m_listSampleDataSeries;
            }
            set
            {
                // Same pattern again. The list is the one QFC walks for sample data title fills.
                this.m_listSampleDataSeries = value;
                if (this.m_listSampleDataSeries != null)
                {
                    // wire event handlers
                    foreach (SampleDataSeries data in this.m_listSampleDataSeries)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listSampleDataSeries = new List<SampleDataSeries>();
                }

                this.WEC(this, this, 0, "");
            }
        }

        /// <summary>
        /// Add XY stock series to list
        /// </summary>
        [Category("ChartSeries")]
        [Description("Stock data series list")]
        public List<StockSeries> StockSeries
        {
            get
            {
                return this.m_listStockStickSeries;
            }
            set
            {
                // Stored in m_listStockStickSeries, which QFC also walks for title fills.
                this.m_listStockStickSeries = value;
                if (this.m_listStockStickSeries != null)
                {
                    // wire event handlers
                    foreach (StockSeries data in this.m_listStockStickSeries)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listStockStickSeries = new List<StockSeries>();
                }

                this.WEC(this, this, 0, "");
            }
        }
        
        /// <summary>
        /// Add line segment collection to list
        /// </summary>
        [Category("ChartSeries")]
        [Description("Line segment collection list")]
        public List<LineCollection> LineCollections
        {
            get
            {
                return this.m_listLineCollections;
            }
            set
            {
                // Line collections get the same wiring. A null assignment leaves an empty list
                // behind.
                this.m_listLineCollections = value;
                if (this.m_listLineCollections != null)
                {
                    // wire event handlers
                    foreach (LineCollection data in this.m_listLineCollections)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listLineCollections = new List<LineCollection>();
                }

                this.WEC(this, this, 0, "");
            }
        }


        [Category("ChartSeries")]
        [Description("Intensity grid series list")]
        public List<IntensityGridSeries> IntensityGridSeries
        {
            set
            {
                // The grids stored here are the ones whose GFB and HFB buffers QFC releases in its
                // first pass.
                this.m_listIntensityGridSeries = value;
                if (this.m_listIntensityGridSeries != null)
                {
                    // wire event handlers
                    foreach (IntensityGridSeries data in this.m_listIntensityGridSeries)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listIntensityGridSeries = new List<IntensityGridSeries>();
                }

                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_listIntensityGridSeries;
            }
        }


        //Intesity mesh series
        [Category("ChartSeries")]
        [Description("Intensity mesh series list")]
        public List<IntensityMeshSeries> IntensityMeshSeries
        {
            set
            {
                // Intensity mesh series follow the same pattern. QFC releases only their title
                // fills.
                this.m_listIntensityMeshSeries = value;
                if (this.m_listIntensityMeshSeries != null)
                {
                    // wire event handlers
                    foreach (IntensityMeshSeries data in this.m_listIntensityMeshSeries)
                    {
                        if (data != null)
                        {
                            data.YEC(this);
                        }
                    }
                }
                else
                {
                    this.m_listIntensityMeshSeries = new List<IntensityMeshSeries>();
                }

                this.WEC(this, this, 0, "");
            }
            get
            {
                return this.m_listIntensityMeshSeries;
            }
        }

        #endregion
    }
}

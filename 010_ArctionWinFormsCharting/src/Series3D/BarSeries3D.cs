/*
 * Holds the values of a 3D bar series and turns them into rendering draw data, hit-test boxes,
 * titles and value labels. Values enter through AddValues, AddValue, the Values property or
 * LoadFromCSV. Each of these marks the series pending, and each invalidates the series, except
 * AddValues when it is told not to; invalidation releases the old meshes. DisposeShape later
 * rebuilds m_dxDrawDataArray from the stored values. It places each bar by the view's grouping
 * mode, builds the mesh at the origin and then moves it into place with a translation.
 * IntersectByBoundingBox searches that same list for mouse hits, GetBarInfoOnMouseLocation reports
 * the last hit, and property setters clamp their input before starting the same
 * release-and-invalidate cycle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using Arction.WinForms.Charting.Annotations;
using Arction.RenderingEngine;
using System.Diagnostics;
using SharpData = SharpDX;
using Vector3 = SharpDX.Vector3;
using Matrix = SharpDX.Matrix;
using Arction.WinForms.Charting.Titles;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Series3D
{
    ///////////////////////////////////////////////////////////
    /// <summary>
    /// Bar series.
    /// </summary>
    //////////////////////////////////////////////////////////
    [Serializable]
    [Description("3D Bar series.")]
    public partial class BarSeries3D : SeriesBase3D
    {
        /// <summary>
        /// Draw entries rebuilt by DisposeShape. Titles get one entry per series or one per bar,
        /// depending on the grouping mode. Each value gets one Bar entry, plus one Value label
        /// entry while labels are visible. Every entry carries its value index, which the hit test
        /// reads back. The list is not serialized, so OnDeserialized creates it again.
        /// </summary>
        [NonSerialized]
        internal System.Collections.Generic.List<DrawData3D> m_dxDrawDataArray = new System.Collections.Generic.List<DrawData3D>();
        /// <summary>
        /// Backing buffer that can be longer than the data. Only the first m_iActualPointCount
        /// slots are valid; the rest is spare room left when AddValues grows the buffer.
        /// </summary>
        internal BarSeriesValue3D[] m_aValues;															//points values
        /// <summary>
        /// Number of valid values in m_aValues. Loops, index checks, CSV saving and SetParent are
        /// all bounded by this count, not by the buffer length.
        /// </summary>
        internal int m_iActualPointCount = 0;
        internal ValueTitle3DBar m_valueLabelStyle;
        internal SeriesTitle3DBar m_title;
        /// <summary>
        /// Data Y at which bars start in the Manhattan and grouped modes. Stacked modes start from
        /// the value's stack offset instead.
        /// </summary>
        internal double m_dBaseLevel;
        internal BarShape3D m_shape = BarShape3D.Simple;
        /// <summary>
        /// Sphere mesh made for the Ellipsoid shape. It is released by DisposeShape,
        /// ReleaseResources and Dispose.
        /// </summary>
        [NonSerialized]
        internal object shapeData;
        /// <summary>
        /// Position of this series among the visible bar series. In Manhattan mode it picks the Z
        /// lane: with a lane depth of 25 and index 2, the bars sit at Z minimum + 12.5 + 50 = Z
        /// minimum + 62.5.
        /// </summary>
        [NonSerialized]
        internal int m_iGroupIndex;
        /// <summary>
        /// Running sum of the absolute Y values added through AddValues. Clear and ReleaseResources
        /// set it back to zero.
        /// </summary>
        [NonSerialized]
        internal double BarsY;
        [NonSerialized]
        internal double m_fNowBarScaleX;
        [NonSerialized]
        internal double m_fNowBarScaleZ;
        protected const int ciValueInitialCount = 0;
        /// <summary>
        /// Value index of the bar found by the last hit test through the override, or -1 when no
        /// bar was hit.
        /// </summary>
        [NonSerialized]
        internal int m_iBarValueIndexHit = -1;
        /// <summary>
        /// Bar size along X, passed to the shape builders and used as the half-extent of the hit
        /// boxes. The BarWidth setter keeps it above zero.
        /// </summary>
        internal double m_dBarWidth = 2;						//bar sizes
        /// <summary>
        /// Bar size along Z, used like the width; the BarDepth setter keeps it above zero.
        /// </summary>
        private double m_dBarDepth = 2;
        /// <summary>
        /// Percent of the bar width used as the bevel size and as the rounded edge radius.
        /// </summary>
        double m_dCornerPercentage = 25;
        /// <summary>
        /// Segment count for round shapes. The DetailLevel setter keeps it at 4 or more.
        /// </summary>
        int m_iDetailLevel = 60;
        [NonSerialized]
        private object gatherLock = new object();

        [Description("The delegate to use for handlers that receive the SupplyCustomValueString event.")]
        public delegate void SupplyCustomValueStringEventHandler(object sender, SupplyCustomValueStringEventArgs e);
        [Description("The event for formatting a value to a custom string.")]
        public event SupplyCustomValueStringEventHandler SupplyCustomValueString = null;

        /// <summary>
        /// Lets a SupplyCustomValueString handler format a value label; without a handler, the
        /// value's own ToString is used. DisposeShape calls this once for each bar on every rebuild
        /// while labels are visible, so handlers should be quick.
        /// </summary>
        protected void ValueToString(object sender, SupplyCustomValueStringEventArgs e)
        {
            if (SupplyCustomValueString != null) 
                SupplyCustomValueString(sender, e);
            else
                e.ValueAsString = e.Value.ToString();
        }

        /// <summary>
        /// The series title color doubles as the color the series is drawn with.
        /// </summary>
        internal override Color GetDrawColor()
        {
            return m_title.m_color;
        }

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public BarSeries3D()
            : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
        {
            Construct();
        }
        /// <summary>
        /// Creates new instance.
        /// </summary>
        public BarSeries3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
            : base(owner, xAxis, yAxis, zAxis)
        {
            Construct();
        }
        /// <summary>
        /// Shared by both constructors. The draw list is created first so that DisposeShape and the
        /// hit test have a list to walk before any rebuild has run.
        /// </summary>
        private void Construct()
        {
            m_dxDrawDataArray = new List<DrawData3D>();
            ConstructInstanceTextDisplayProperties();
            ConstructSeriesTitle();
        }

        /// <summary>
        /// Builds a hidden value label with "Value" text, black color, an outer border of width 2,
        /// a light gray solid fill and no shadow. SetValueLabelStyle also calls it to restore
        /// defaults when given null.
        /// </summary>
        private void ConstructInstanceTextDisplayProperties()
        {
            m_valueLabelStyle = new Arction.WinForms.Charting.Titles.ValueTitle3DBar(this, CustomUsage.TitleReservedBarSeriesValue);
            m_valueLabelStyle.m_shadow.SetParent(m_title);
            m_valueLabelStyle.m_bVisible = false;
            m_valueLabelStyle.m_strTitleText = "Value";
            m_valueLabelStyle.m_dAngle = 0;
            m_valueLabelStyle.m_color = Color.Black;
            m_valueLabelStyle.m_border.m_style = BorderType.Outer;
            m_valueLabelStyle.m_border.m_fWidth = 2;
            m_valueLabelStyle.m_fill.m_enumStyle = RectFillStyle.ColorOnly;
            m_valueLabelStyle.m_fill.m_enumGradientFillType = Arction.RenderingDefinitions.GradientFill.Radial;
            m_valueLabelStyle.m_fill.m_color = Color.LightGray;
            m_valueLabelStyle.m_fill.m_colorGradient = Color.DarkGray;
            m_valueLabelStyle.m_shadow.m_style = TextShadowStyle.Off;
        }
        /// <summary>
        /// Builds a hidden red title. Its shadow is preset to semi-transparent black with a 1,1
        /// offset but stays off until enabled. SetSeriesTittle also calls it when given null.
        /// </summary>
        private void ConstructSeriesTitle()
        {
            m_title = new Arction.WinForms.Charting.Titles.SeriesTitle3DBar(this, CustomUsage.TitleReservedBarSeriesTitle);
            m_title.m_bVisible = false;
            m_title.m_dAngle = 0;
            m_title.m_color = Color.Red;
            m_title.m_shadow.m_color = Color.FromArgb(200, Color.Black);
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_shadow.m_style = TextShadowStyle.Off;
            m_title.m_strTitleText = "Series Name";
        }

        #region property methods
        //private methods
        private void SetValueLabelStyle(Arction.WinForms.Charting.Titles.ValueTitle3DBar bartitle)
        {
            // Disposes the old style only when a different instance replaces it, so assigning the
            // current style back does not destroy it.
            if (m_valueLabelStyle != null && m_valueLabelStyle != bartitle)
            {
                m_valueLabelStyle.Dispose();
            }

            m_valueLabelStyle = bartitle;

            // A null argument falls back to a freshly built default style, so m_valueLabelStyle is
            // never left null by this setter.
            if (m_valueLabelStyle != null)
            {
                m_valueLabelStyle.SetParent(this);
            }
            else
            {
                this.ConstructInstanceTextDisplayProperties();
            }
        }
        private void SetSeriesTittle(Arction.WinForms.Charting.Titles.SeriesTitle3DBar barTitle)
        {
            // Disposes the old title only when a different instance replaces it.
            if (m_title != null && m_title != barTitle)
            {
                m_title.Dispose();
            }

            m_title = barTitle;

            // A null title is replaced by a new default title instead of staying null, because
            // DisposeShape reads m_title without a null check.
            if (m_title != null)
            {
                m_title.SetParent(this);
            }
            else
            {
                this.ConstructSeriesTitle();
            }
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Adds new value.
        /// </summary>
        /// <param name="values">new values to add</param>
        /// <param name="invalidateChart">Tells control to redraw itself.</param>
        /// <returns>Actual count of points after insert.</returns>
        public int AddValues(BarSeriesValue3D[] values, bool invalidateChart)
        {
            // The lock covers ownership, buffer update and the BarsY sum. Invalidation runs after
            // the lock is released.
            lock (gatherLock)
            {
                int iValuesLength = values.Length;

                //reference this
                for (int i = 0; i < iValuesLength; i++)
                {
                    // Each value is tagged with this series before it is stored. The buffer keeps
                    // references to the caller's objects, so later changes to them show in the
                    // series.
                    values[i].m_owner = this;
                }

                // Marks the geometry stale and forces min/max to be recalculated, before any
                // branch can return early.
                m_bPending = true;
                m_bMinMaxCalculated = false;

                // The first allocation is sized exactly to the input. Any later append that does
                // not fit falls into the reallocation branch.
                if (m_aValues == null)
                {
                    //alloc for the first time
                    this.m_aValues = new BarSeriesValue3D[values.Length];
                    System.Array.Copy(values, 0, this.m_aValues, 0, values.Length);
                    m_iActualPointCount = values.Length;
                }
                else if (m_iActualPointCount + values.Length > m_aValues.Length)
                {
                    //realloc
                    int iNewBufferSize = 6 * (m_iActualPointCount + values.Length) / 4;
                    // The new buffer is 1.5 times the needed count, rounded down. With 10 stored
                    // and 4 added it holds 6 * 14 / 4 = 21 slots, leaving 7 spare for later
                    // appends.
                    BarSeriesValue3D[] newbuffer = null;
                    // On OutOfMemoryException, a full garbage collection runs and the allocation
                    // is tried once more.
                    try
                    {
                        newbuffer = new BarSeriesValue3D[iNewBufferSize];
                    }
                    catch (System.OutOfMemoryException)
                    {
                        //The following logic tries to cleans resources
                        System.GC.Collect();
                        try
                        {
                            newbuffer = new BarSeriesValue3D[iNewBufferSize];
                        }
                        catch (System.OutOfMemoryException e)
                        {
                            // If the second try also fails, an error is posted when the chart can
                            // report it, and the old count is returned. The new values are not
                            // stored in the buffer.
                            if (ExtensionsClass.CanReport(m_chart, false))
                                m_chart.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, "Out of memory when adding new series values.", e.StackTrace, false, e);

                            return this.m_iActualPointCount;
                        }
                    }
                    // Copies only the valid prefix, then appends the new values directly behind
                    // it.
                    System.Array.Copy(this.m_aValues, newbuffer, m_iActualPointCount);

                    for (int i = m_iActualPointCount; i < m_iActualPointCount + iValuesLength; i++)
                    {
                        newbuffer[i] = values[i - m_iActualPointCount];
                    }
                    this.m_aValues = newbuffer;
                    m_iActualPointCount += iValuesLength;
                }
                else
                {
                    // There is enough spare room, so the values are appended in place without
                    // allocating.
                    for (int i = m_iActualPointCount; i < m_iActualPointCount + iValuesLength; i++)
                    {
                        m_aValues[i] = values[i - m_iActualPointCount];
                    }
                    m_iActualPointCount += iValuesLength;
                }

                // Adds each new absolute Y to BarsY, so a value of -3 adds 3.
                foreach (BarSeriesValue3D val in values)
                {
                    //Storage for SUM
                    BarsY += Math.Abs(val.Y);
                }
            }
            // When false, the values are stored but no rebuild is requested until something else
            // invalidates the series.
            if (invalidateChart)
                InvalidateBase(this, this, 0, "");

            return this.m_iActualPointCount;
        }

        /// <summary>
        /// Use this IF you need individual X,Y,Z to all data values
        /// </summary>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Y value.</param>
        /// <param name="zValue">Z value.</param>
        /// <param name="text">text to display</param>
        /// <param name="invalidateChart">Tells control to redraw itself.</param>
        /// <returns>Actual count of points after insert.</returns>
        public int AddValue(double xValue, double yValue, double zValue, string text, bool invalidateChart)
        {
            // Wraps one value in a one-element array so it follows the same ownership, growth and
            // lock path as AddValues.
            BarSeriesValue3D[] values = new BarSeriesValue3D[1];
            values[0] = new BarSeriesValue3D(xValue, yValue, zValue, text);
            return AddValues(values, invalidateChart);
        }

        /// <summary>
        /// Gets the X value from values array.
        /// </summary>
        /// <param name="valueIndex">Index on values array.</param>
        /// <returns>X value.</returns>
        public double GetXValue(int valueIndex)
        {
            // Any index outside the valid prefix, including spare buffer slots and negative
            // numbers, returns 0 instead of throwing.
            if (this.m_aValues != null && valueIndex >= 0 && valueIndex < this.m_iActualPointCount)
                return this.m_aValues[valueIndex].X;
            else
                return 0.0;
        }

        /// <summary>
        /// Gets the Y value from values array.
		///	</summary>
        /// <param name="valueIndex">Index on values array.</param>
        /// <returns>Y value.</returns>
        public double GetYValue(int valueIndex)
        {
            // Same bounds rule as GetXValue: out-of-range indices return 0.
            if (this.m_aValues != null && valueIndex >= 0 && valueIndex < this.m_iActualPointCount)
                return this.m_aValues[valueIndex].Y;
            else
                return 0.0;
        }

        /// <summary>
        /// Gets the Z value from values array.
		///	</summary>
        /// <param name="valueIndex">Index on values array.</param>
        /// <returns>Z value.</returns>
        public double GetZValue(int valueIndex)
        {
            // Same bounds rule as GetXValue: out-of-range indices return 0.
            if (this.m_aValues != null && valueIndex >= 0 && valueIndex < this.m_iActualPointCount)
                return this.m_aValues[valueIndex].Z;
            else
                return 0.0;
        }

        /// <summary>
        /// Gets the text field from values array.
        /// </summary>
        /// <param name="valueIndex">Index on values array.</param>
        /// <returns>Text field.</returns>
        public string GetText(int valueIndex)
        {
            // Out-of-range indices return an empty string.
            if (this.m_aValues != null && valueIndex >= 0 && valueIndex < this.m_iActualPointCount)
                return this.m_aValues[valueIndex].Text;
            else
                return "";
        }


        /// <summary>
        /// Adds no bar-specific step; the base class does the hit handling.
        /// </summary>
        internal override bool MouseHitCheck(MouseEventArgs eventArgs, MouseEventType eventType, SharpData.Ray mouseWorldRay, ViewPortRectangle viewPort)
        {
            return base.MouseHitCheck(eventArgs, eventType, mouseWorldRay, viewPort);
        }

        /// <summary>
        /// Gets the bar that was hit by the mouse in the last hit test.
        /// </summary>
        /// <param name="barValueIndex">Index of the hit bar value, or -1.</param>
        /// <param name="xValue">X value of the hit bar.</param>
        /// <param name="yValue">Y value of the hit bar.</param>
        /// <param name="zValue">Z value of the hit bar.</param>
        /// <returns>True if a bar is under the mouse.</returns>
        public bool GetBarInfoOnMouseLocation(out int barValueIndex, out double xValue, out double yValue, out double zValue)
        {
            // A negative stored index means the last hit test found no bar, so all outputs are
            // zeroed.
            if (m_iBarValueIndexHit < 0)
            {
                barValueIndex = -1;
                xValue = 0;
                yValue = 0;
                zValue = 0;
                return false;
            }
            barValueIndex = m_iBarValueIndexHit;
            // Reads the coordinates from the value buffer at the stored index. That index came
            // from a draw entry built by the last DisposeShape.
            xValue = m_aValues[m_iBarValueIndexHit].X;
            yValue = m_aValues[m_iBarValueIndexHit].Y;
            zValue = m_aValues[m_iBarValueIndexHit].Z;
            return true;
        }

        /// <summary>
        /// Hit tests the bars by their bounding boxes and stores the index of the hit bar.
        /// </summary>
        internal override bool IntersectByBoundingBox(int pixelElementIndex, int subshapeIndex, SharpData.Ray mouseWorldRay, out float hitDepth, bool markMouseHit = false)
        {
            // Sends the hit index into m_iBarValueIndexHit, which GetBarInfoOnMouseLocation reads
            // later.
            return IntersectByBoundingBox(pixelElementIndex, subshapeIndex, mouseWorldRay, out hitDepth, out m_iBarValueIndexHit, markMouseHit);
        }

        /// <summary>
        /// Walks every draw entry, intersects the mouse ray with its axis-aligned box and keeps the
        /// nearest bar. Hit depth is the distance from the ray origin to the point where the ray
        /// enters the box. For example, bars hit at distances 7 and 4 give the bar at 4. Title and
        /// label entries have zero-size boxes and are skipped by the type check, even if the ray
        /// touches them.
        /// </summary>
        internal bool IntersectByBoundingBox(int pixelElementIndex, int subshapeIndex, SharpData.Ray mouseWorldRay, out float hitDepth, out int hitBarValueIndex, bool markMouseHit = false)
        {
            hitBarValueIndex = -1;
            hitDepth = -1;

            // With mouse interaction off, the outputs stay at -1 and no search runs.
            if (!this.m_bMouseInteraction)
            {
                return false;
            }

            //generic calculation for hitting pixel elements
            float fMinDistance = float.MaxValue;
            float barDistance = 0f;
            int minDistanceBarValueIndex = -1; 

            foreach (DrawData3D dd in m_dxDrawDataArray)
            {
                Vector3 boundingBoxHitPoint;
                if (mouseWorldRay.Intersects(ref dd.m_boundingBox, out boundingBoxHitPoint))
                {
                    barDistance = Vector3.Distance(mouseWorldRay.Position, boundingBoxHitPoint);
                    if (barDistance < fMinDistance && dd.m_drawType == BarDrawItemType3D.Bar)
                    {
                        fMinDistance = barDistance;
                        minDistanceBarValueIndex = dd.m_iValueIndex;
                    }
                }
            }

            // fMinDistance stays at float.MaxValue only when no Bar entry was hit.
            if (fMinDistance < float.MaxValue)
            {
                hitDepth = fMinDistance;
                hitBarValueIndex = minDistanceBarValueIndex;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Releases old draw data and rebuilds the bars, titles and value labels.
        /// </summary>
        internal void DisposeShape()
        {
            // No mesh can be built without the chart's renderer, so the old draw data is left as
            // it is in that case.
            if (m_chart == null || m_chart.m_rd == null) return;

            //3.0 shading ////
            ExtensionsClass.DisposeIfNotNull( this.shapeData as IDisposable);
            // The shared sphere is released first and is recreated below only for the Ellipsoid
            // shape.
            this.shapeData = null;

            // Every previous entry's mesh is released and the list is emptied, so the rebuild
            // starts from nothing and the hit test cannot find old boxes.
            foreach (DrawData3D dd in this.m_dxDrawDataArray)
            {
                Arction.RenderingEngine.DrawData.Dispose(dd.m_dx10Layer);
            }
            this.m_dxDrawDataArray.Clear();

            // Missing axis bindings are restored before any axis range is read below.
            if (m_AxisBinding3DX == null || m_AxisBinding3DY == null || m_AxisBinding3DZ == null)
            {
                ReBind();
            }

            //Are we visible
            if (this.m_bVisible == false || this.m_aValues == null)
            {
                // A hidden series, or one without values, keeps an empty draw list after the
                // release above.
                return;
            }

            // The owner is cast to View3D, so the series must belong to a 3D view when it is
            // rebuilt.
            View3D view3D = (View3D)m_owner;

            // Unit size for the ellipsoid sphere: a radius of 0.5 gives a diameter of 1, which the
            // later scaling stretches to the bar's width, height and depth.
            float barWidth = 1.0f;

            if (m_shape == BarShape3D.Ellipsoid)
            {
                // Rings and segments are each half the detail level, 30 each with the default of
                // 60.
                this.shapeData = m_chart.m_rd.CreateSphere(barWidth / 2.0f, m_iDetailLevel / 2, m_iDetailLevel / 2);
            }

            // X axis data span. Divided by the world width below, it gives data units per world
            // unit. An axis from 0 to 200 over a world width of 100 gives 2, so a world offset
            // times 2 becomes a data offset.
            double fValueRange = m_AxisBinding3DX.m_dMaximum - m_AxisBinding3DX.m_dMinimum;
            float fBarWidth;
            float fBarDepth;
            double visibleBarCount = view3D.m_barViewOptions.m_iBarSeriesVisibleCount;
            double maxBarCount = view3D.m_barViewOptions.m_iBarSeriesMaxValueCount;
            // Z depth of one visible series lane. A Z axis from 0 to 100 with 4 visible series
            // gives lanes 25 deep.
            double fBarsZStep = (m_AxisBinding3DZ.m_dMaximum - m_AxisBinding3DZ.m_dMinimum) / visibleBarCount;

            //Scaling from X data range to world width
            double fNowBarScaleX = fValueRange / view3D.m_dimensions.m_fX;

            double fBackSideOffset = 0;

            // Gap between neighboring series' bars inside one group, in world units. It is scaled
            // to data units wherever it is added to an X position.
            double distBetweenBarSeries = view3D.m_barViewOptions.m_dBarSpacing;

            double distBetweenIndexGroups = 0;
            double distBetweenBarsInIndexGroups = 0;
            double distFromSeriesLeftSideToBarCenterX = 0;

            // Base bar size. The GroupedIndexedFitWidth mode replaces the width per bar inside the
            // loop.
            fBarWidth = (float)m_dBarWidth;
            fBarDepth = (float)m_dBarDepth;
            //Create shapes

            //Caption style.
            if (m_title.m_bVisible)
            {
                // Series-level title, placed once per series in the Manhattan and stacked modes.
                // Grouped modes add one title per bar inside the value loop instead.
                BarViewGrouping3D grouping1 = view3D.m_barViewOptions.m_enumViewGrouping;
                switch (grouping1)
                {
                    case BarViewGrouping3D.Manhattan:
                        {
                            #region series gap-all series side-by-side

                            DrawData3D ddSER = new DrawData3D(this, BarDrawItemType3D.Title);

                            // The Manhattan title sits at the X maximum, at base level, and in the
                            // middle of this series' Z lane.
                            Vector3 point1 = view3D.TransformDataToFittedSpace(m_AxisBinding3DX.m_dMaximum,
                                m_dBaseLevel,
                                m_AxisBinding3DZ.m_dMinimum + fBarsZStep / 2.0 + m_iGroupIndex * fBarsZStep,
                                this);

                            // The title's world offset is added after the data transform, so it
                            // shifts the label in world units, not data units. A box of zero size
                            // marks an anchor point, not a hit region.
                            Vector3 point2ser = new Vector3((float)(point1.X + m_title.m_worldOffset.X), (float)(point1.Y + m_title.m_worldOffset.Y), (float)(point1.Z + m_title.m_worldOffset.Z));
                            ddSER.m_boundingBox.Minimum = point2ser;
                            ddSER.m_boundingBox.Maximum = point2ser;
                            ddSER.m_display = this.m_title;
                            this.m_dxDrawDataArray.Add(ddSER);
                            #endregion
                        }
                        break;
                    case BarViewGrouping3D.StackedIndexed://old stacked logic - only one stack and fixed height
                    case BarViewGrouping3D.StackedByXValue:
                        {
                            #region stacked-three in a line for one point
                            // Stacked titles need the first value, so an empty series gets no
                            // title.
                            if (m_iActualPointCount == 0) break;
                            DrawData3D ddSER = new DrawData3D(this, BarDrawItemType3D.Title);

                            // Placed at the X and Z minimum, halfway up the first value's segment
                            // of the stack.
                            Vector3 point1 = view3D.TransformDataToFittedSpace(m_AxisBinding3DX.m_dMinimum,
                                m_dBaseLevel + this.m_aValues[0].dBarOffsetY + this.m_aValues[0].Y / 2.0,//show in the middle of the stack
                                m_AxisBinding3DZ.m_dMinimum,
                                this);

                            Vector3 point2ser = new Vector3((float)(point1.X + m_title.m_worldOffset.X), (float)(point1.Y + m_title.m_worldOffset.Y), (float)(point1.Z + m_title.m_worldOffset.Z));
                            ddSER.m_boundingBox.Minimum = point2ser;
                            ddSER.m_boundingBox.Maximum = point2ser;
                            ddSER.m_display = this.m_title;
                            this.m_dxDrawDataArray.Add(ddSER);
                            #endregion
                        }
                        break;
                    case BarViewGrouping3D.StackedStretchedToSum:
                        {
                            #region stacked -three in a line for one point - stretch to sum
                            if (m_iActualPointCount == 0) break;
                            DrawData3D ddSER = new DrawData3D(this, BarDrawItemType3D.Title);

                            // Same anchor as the stacked case, but the offset and height are
                            // scaled by the target stack sum divided by this stack's sum. This
                            // matches the bar scaling in the loop below.
                            double position = this.m_aValues[0].dBarOffsetY * view3D.m_barViewOptions.m_dStackSum / this.m_aValues[0].m_barInfo.dStackSum;

                            position += this.m_aValues[0].Y * view3D.m_barViewOptions.m_dStackSum / this.m_aValues[0].m_barInfo.dStackSum / 2.0;

                            Vector3 point1 = view3D.TransformDataToFittedSpace(m_AxisBinding3DX.m_dMinimum,
                                m_dBaseLevel + position,//show in the middle of the stack
                                m_AxisBinding3DZ.m_dMinimum,
                                this);

                            Vector3 point2ser = new Vector3((float)(point1.X + m_title.m_worldOffset.X), (float)(point1.Y + m_title.m_worldOffset.Y), (float)(point1.Z + m_title.m_worldOffset.Z));
                            ddSER.m_boundingBox.Minimum = point2ser;
                            ddSER.m_boundingBox.Maximum = point2ser;
                            ddSER.m_display = this.m_title;
                            this.m_dxDrawDataArray.Add(ddSER);

                            #endregion
                        }
                        break;
                }
            }

            // One bar per valid value. fX, fY and fZ start as the value's data coordinates, and
            // the grouping mode below rewrites them.
            for (var i=0;i<m_iActualPointCount;i++)
            {
                double fX = this.m_aValues[i].X;
                double fY = this.m_aValues[i].Y;                
                double fZ = this.m_aValues[i].Z;
                double myOffset = 0;

                // On a logarithmic Y axis the default bar bottom is 1 instead of 0. The Manhattan
                // and grouped modes overwrite it with the base level, and the stacked modes add
                // their offset on top of it.
                if (view3D.m_YAxisPrimary3D.m_scaleType == ScaleType.Logarithmic)
                {
                    myOffset = 1;
                }

                //find out offset if needed - depending on current configs.
                switch (view3D.m_barViewOptions.m_enumViewGrouping)
                {
					case BarViewGrouping3D.Manhattan:
						#region series gap-all series side-by-side
						// Manhattan ignores the value's own Z and puts the bar in the middle of
						// this series' lane.
						fZ = m_AxisBinding3DZ.m_dMinimum + (fBarsZStep / 2) + (m_iGroupIndex * fBarsZStep);
						myOffset = m_dBaseLevel;
						#endregion
						break;
                    case BarViewGrouping3D.GroupedIndexed://old indexed  logic - only one group and fixed size bars. Try to get the same logic as for stack height.

                        #region old indexed logic - only one group
                        distBetweenBarsInIndexGroups = (m_dBarWidth + (visibleBarCount > 0 ? distBetweenBarSeries : 0)) * fNowBarScaleX;
						// World width not used by bars, split over the gaps between maxBarCount
						// groups. A world width of 100 with 40 taken by bars and 4 groups gives 60
						// / 3 = 20.
						distBetweenIndexGroups = (view3D.m_dimensions.m_fX - view3D.m_barViewOptions.m_dBarSeriesTotalWidth) / (maxBarCount - 1);
						double tempdFullWidth = m_aValues[i].m_barInfo.dHeight + ((visibleBarCount - 1) * distBetweenBarSeries) + (visibleBarCount > 0 ? distBetweenIndexGroups : 0);

                        double tempBarHeight = m_aValues[i].m_barInfo.dHeightScale * (view3D.m_dimensions.m_fX / maxBarCount);
						fBackSideOffset = tempdFullWidth * fNowBarScaleX;
						// Bar center from the series' left edge: half a group gap, plus half the
						// bar width, plus the value's X offset, plus its series slot times the
						// spacing, all converted to data units.
						distFromSeriesLeftSideToBarCenterX = ((distBetweenIndexGroups / 2) + (m_dBarWidth / 2) + m_aValues[i].dBarXOffset + m_aValues[i].dBarXIndex * distBetweenBarSeries) * fNowBarScaleX;
											
                        // The value's own X is replaced. The position is the axis minimum plus the
                        // center offset plus the value's height scale times one group slot of
                        // world width, also converted to data units.
                        fX = m_AxisBinding3DX.m_dMinimum + distFromSeriesLeftSideToBarCenterX + tempBarHeight * fNowBarScaleX;
						fBarWidth = (float)(m_dBarWidth);

                        myOffset = m_dBaseLevel;

                        // Grouped modes label each bar with the series title at the bar's X, at
                        // the Y axis minimum and the Z minimum.
                        if (m_title.m_bVisible)
                        {
                            DrawData3D ddSER = new DrawData3D(this, BarDrawItemType3D.Title, i);
                            Vector3 point1 = view3D.TransformDataToFittedSpace(fX, m_AxisBinding3DY.m_dMinimum,
                                m_AxisBinding3DZ.m_dMinimum,
                                this);

                            Vector3 point2ser = new Vector3((float)(point1.X + m_title.m_worldOffset.X), (float)(point1.Y + m_title.m_worldOffset.Y), (float)(point1.Z + m_title.m_worldOffset.Z));
                            ddSER.m_boundingBox.Minimum = point2ser;
                            ddSER.m_boundingBox.Maximum = point2ser;
                            ddSER.m_display = this.m_title;
                            this.m_dxDrawDataArray.Add(ddSER);
                        }
                        #endregion
                        break;

                    case BarViewGrouping3D.GroupedIndexedFitWidth://new indexedfit logic - fit bars for all groups
                        #region new indexedfit logic - fit groups and bars in group
						// Bar width chosen so that all groups fill the world width. For example,
						// take width 100, margins 5, 3 groups with gaps of 10, 2 bar gaps of 1 and
						// 6 bars in total. That gives (100 - 10 - 20 - 2) / 6, about 11.33.
						distBetweenIndexGroups = view3D.m_barViewOptions.m_dIndexGroupingFitGroupDistance;
						double sideMargins = view3D.m_barViewOptions.m_dIndexGroupingFitGroupSideMargins;
						double tempBarWidth = (view3D.m_dimensions.m_fX -
												(sideMargins * 2) -
												( ((maxBarCount - 1) * distBetweenIndexGroups) + (view3D.m_barViewOptions.m_dBarSeriesTotalBarGapCount * distBetweenBarSeries)))
													/ view3D.m_barViewOptions.m_dBarSeriesTotalBarCount;
						double scaleValueIndGroup = tempBarWidth * fNowBarScaleX;
						distBetweenBarsInIndexGroups = scaleValueIndGroup + (visibleBarCount > 0 ? distBetweenBarSeries * fNowBarScaleX : 0);

						double tempBackSideOffset = sideMargins * fNowBarScaleX;
						// X distance from one group to the next: all visible bars, their gaps and
						// one group gap, in data units.
						fBackSideOffset = (visibleBarCount) * scaleValueIndGroup + ((visibleBarCount - 1) * distBetweenBarSeries + distBetweenIndexGroups) * fNowBarScaleX;
						distFromSeriesLeftSideToBarCenterX = tempBackSideOffset + (scaleValueIndGroup / 2);

						// X = first bar center + value index × group stride + series slot × bar
						// stride. So value i lands in group i, and this series lands in its own
						// slot within it.
						fX = m_AxisBinding3DX.m_dMinimum + distFromSeriesLeftSideToBarCenterX +
							(i * fBackSideOffset) + //to stay in the same group
							distBetweenBarsInIndexGroups * m_aValues[i].dBarXIndex;//to stay in appropriate bar

						// In this mode bars take the computed width instead of BarWidth.
						fBarWidth = (float)(tempBarWidth);

						myOffset = m_dBaseLevel;

						if (m_title.m_bVisible)
						{
							DrawData3D ddSER = new DrawData3D(this, BarDrawItemType3D.Title, i);
							Vector3 point1 = view3D.TransformDataToFittedSpace(fX, m_AxisBinding3DY.m_dMinimum,
								m_AxisBinding3DZ.m_dMinimum,
								this);

							Vector3 point2ser = new Vector3((float)(point1.X + m_title.m_worldOffset.X), (float)(point1.Y + m_title.m_worldOffset.Y), (float)(point1.Z + m_title.m_worldOffset.Z));
							ddSER.m_boundingBox.Minimum = point2ser;
							ddSER.m_boundingBox.Maximum = point2ser;
							ddSER.m_display = this.m_title;
							this.m_dxDrawDataArray.Add(ddSER);
						}
						#endregion
                        break;

                    case BarViewGrouping3D.GroupedByXValue:
						#region grouped by x value
						//get back or front by x value and do it with series
						double posOffset = -((m_aValues[i].m_barInfo.dHeight + ((visibleBarCount - 1) * distBetweenBarSeries)) / 2)//center calculation
						  + m_aValues[i].dBarXOffset + (m_aValues[i].dBarXIndex * distBetweenBarSeries) + (m_dBarWidth / 2);
						// Centers the group of series around the value's X. For example, bar
						// widths summing to 6, 3 visible series and spacing 1 give a group 8 wide,
						// which starts at -4. Series slot 1 with offset 2 and width 2 then gets -4
						// + 2 + 1 + 1 = 0 and sits exactly at X.
						fX += posOffset * fNowBarScaleX;
						fBarWidth = (float)m_dBarWidth;
						myOffset = m_dBaseLevel;

						if (m_title.m_bVisible)
						{
							DrawData3D ddSER = new DrawData3D(this, BarDrawItemType3D.Title, i);
							Vector3 point1 = view3D.TransformDataToFittedSpace(fX, m_AxisBinding3DY.m_dMinimum,
								m_AxisBinding3DZ.m_dMinimum,
								this);

							Vector3 point2ser = new Vector3((float)(point1.X + m_title.m_worldOffset.X), (float)(point1.Y + m_title.m_worldOffset.Y), (float)(point1.Z + m_title.m_worldOffset.Z));
							ddSER.m_boundingBox.Minimum = point2ser;
							ddSER.m_boundingBox.Maximum = point2ser;
							ddSER.m_display = this.m_title;
							this.m_dxDrawDataArray.Add(ddSER);
						}
						#endregion
						break;
                        
                    case BarViewGrouping3D.StackedIndexed://old stacked logic - only one stack and fixed height
                    case BarViewGrouping3D.StackedByXValue:
                        #region stacked logic
                         // Stacked modes keep the value's own X and Z and lift the bar by its
                         // offset in the stack.
                         myOffset += this.m_aValues[i].dBarOffsetY;
                        break;
                        #endregion
                    case BarViewGrouping3D.StackedStretchedToSum:
                        #region stacked logic - stretch to sum
                        //relative ratio of value to ratio of barStackSum -> stacked value
                        myOffset += this.m_aValues[i].dBarOffsetY * view3D.m_barViewOptions.m_dStackSum / this.m_aValues[i].m_barInfo.dStackSum;

                        // Stretches the stack to the target sum. With a target of 100 and a stack
                        // sum of 40, offset 20 becomes 50 and height 10 becomes 25.
                        fY = this.m_aValues[i].Y * view3D.m_barViewOptions.m_dStackSum / this.m_aValues[i].m_barInfo.dStackSum;

                        break;
                        #endregion
                }
                // Each mesh is built centered at the origin with its absolute world height. The
                // translation set after the switch moves it into place.
                DrawData3D dd = new DrawData3D(this, BarDrawItemType3D.Bar, i);
                switch (this.m_shape)
                {
                    case BarShape3D.Simple:
                        //Simple shape bar
                        dd.m_dx10Layer = this.CreateBoxData(fY, myOffset, fBarWidth, fBarDepth);
                        break;
                    case BarShape3D.Cone:
                        //Cone shape bar
                        dd.m_dx10Layer = this.CreateConeData(fY, myOffset, fBarWidth, fBarDepth, m_iDetailLevel, false);
                        break;
                    case BarShape3D.ReversedCone:
                        //Reversed cone shape bar.
                        dd.m_dx10Layer = this.CreateConeData(fY, myOffset, fBarWidth, fBarDepth, m_iDetailLevel, true);
                        break;
                    case BarShape3D.Cylinder:
                        //Cylinder shape bar
                        dd.m_dx10Layer = this.CreateCylinderData(fY, myOffset, fBarWidth, fBarDepth, m_iDetailLevel);
                        break;
                    case BarShape3D.Beveled:
                        //Beveled box - box with straight tops
                        dd.m_dx10Layer = this.CreateBeveledBoxData(fY, myOffset, fBarWidth, fBarDepth);
                        break;
                    case BarShape3D.Pyramid:
                        dd.m_dx10Layer = this.CreatePyramidData(fY, myOffset, fBarWidth, fBarDepth, false);
                        break;
                    case BarShape3D.ReversedPyramid:
                        dd.m_dx10Layer = this.CreatePyramidData(fY, myOffset, fBarWidth, fBarDepth, true);
                        break;
                    // Rounded edges use a quarter of the detail level, 15 segments with the
                    // default of 60.
                    case BarShape3D.RoundedCylinder:
                        //Rounded cylinder - cylinder with roundings
                        dd.m_dx10Layer = this.CreateRoundedCylinderData(fY, myOffset, fBarWidth, fBarDepth, m_iDetailLevel, m_iDetailLevel / 4);
                        break;
                    case BarShape3D.Ellipsoid:
                        #region ellipsoid
                        {
                            // Bar bottom and top as world Y. The sphere's center goes halfway
                            // between them.
                            double fBottomInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(myOffset, view3D.m_dimensions.m_fY);
                            double fTopInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(fY + myOffset, view3D.m_dimensions.m_fY);
                            float fScaledY = (float)(fBottomInDataSpace + (fTopInDataSpace - fBottomInDataSpace) / 2);
                            
                            float x = (float)m_AxisBinding3DX.UnscaleDistanceToWorldCoordinate(fX, view3D.m_dimensions.m_fX);
                            float z = (float)m_AxisBinding3DZ.UnscaleDistanceToWorldCoordinate(fZ, view3D.m_dimensions.m_fZ);

                            Vector3 point_f = new Vector3(x, (float)fScaledY, z);

                            //bounding box
                            dd.m_boundingBox.Minimum = view3D.TransformDataToFittedSpace(fX, myOffset, fZ, this) - new Vector3(fBarWidth / 2, 0, fBarDepth/2);
                            dd.m_boundingBox.Maximum = view3D.TransformDataToFittedSpace(fX, fY + myOffset, fZ, this) + new Vector3(fBarWidth / 2, 0, fBarDepth / 2);

                            //Sphere - ellipsoid
                            dd.m_dx10Layer = m_chart.m_rd.CreateSphere(barWidth / 2.0f, m_iDetailLevel / 2, m_iDetailLevel / 2);

                            m_chart.m_rd.ChangeVerticeColors3D(dd.m_dx10Layer, m_material.DiffuseColor.ToWinFormsColor());

                            // The absolute height keeps the scale positive for bars that extend
                            // below their base.
                            float ty = (float)Math.Abs(fBottomInDataSpace - fTopInDataSpace);

                            // The scale is applied to the vertices, then the local transform is
                            // reset to identity. Only the translation remains to be applied when
                            // drawing.
                            dd.m_localTransformation = SharpDX.Matrix.Scaling(fBarWidth, ty, fBarDepth);
                            m_chart.m_rd.Transform3DDrawDataPositions(dd.m_dx10Layer, ref dd.m_localTransformation);

                            dd.m_positionTransformation = Matrix.Translation(point_f);
                            dd.m_localTransformation = Matrix.Identity;
                            break;
                        }
                        #endregion
                }

                //DX10/11 Shape is created in zero room. Move it to correct position
                if (this.m_shape != BarShape3D.Ellipsoid)
                {
                    //bounding box
                    dd.m_boundingBox.Minimum = view3D.TransformDataToFittedSpace(fX, myOffset, fZ, this) - new Vector3(fBarWidth / 2, 0, fBarDepth / 2);
                    // The hit box spans from the bar's bottom point to its top point in fitted
                    // space, widened on X and Z by half the bar width and half the depth.
                    dd.m_boundingBox.Maximum = view3D.TransformDataToFittedSpace(fX, fY + myOffset, fZ, this) + new Vector3(fBarWidth / 2, 0, fBarDepth / 2);

                    // Bottom and top of the bar in world Y. The mesh center goes to their
                    // midpoint: bottom 2 and top 10 give a translation Y of 6, and a bar that
                    // grows downward gets the same midpoint.
                    double fBottomInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(myOffset, view3D.m_dimensions.m_fY);
                    double fTopInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(fY + myOffset, view3D.m_dimensions.m_fY);
                    float fScaledY = (float)(fBottomInDataSpace + (fTopInDataSpace - fBottomInDataSpace) / 2);

                    float x = (float)m_AxisBinding3DX.UnscaleDistanceToWorldCoordinate(fX, view3D.m_dimensions.m_fX);
                    float z = (float)m_AxisBinding3DZ.UnscaleDistanceToWorldCoordinate(fZ, view3D.m_dimensions.m_fZ);

                    Vector3 point_f = new Vector3(x, (float)fScaledY, z);

                    dd.m_positionTransformation = Matrix.Translation(point_f);
                    dd.m_localTransformation = Matrix.Identity;
                }
                // The bar entry is added before its label entry, so each value's label follows its
                // bar in the list.
                this.m_dxDrawDataArray.Add(dd);

                if (this.m_valueLabelStyle.m_bVisible)
                {
                    DrawData3D dd_text = new DrawData3D(this, BarDrawItemType3D.Value, i);
                    // The label is anchored at the bar's top point plus the label style's world
                    // offset.
                    Vector3 point1_value = view3D.TransformDataToFittedSpace(fX, fY + myOffset, fZ, this);
                    Vector3 point2 = new Vector3((float)(point1_value.X + this.m_valueLabelStyle.m_worldOffset.X), (float)(point1_value.Y + this.m_valueLabelStyle.m_worldOffset.Y), (float)(point1_value.Z + this.m_valueLabelStyle.m_worldOffset.Z));
                    dd_text.m_boundingBox.Minimum = point2;
                    dd_text.m_boundingBox.Maximum = point2;
                    dd_text.m_bSameRender = m_valueLabelStyle.m_shadow.m_style != 0;
                    m_valueLabelStyle.m_boundingBox = System.Drawing.RectangleF.Empty;

                    SupplyCustomValueStringEventArgs value = new SupplyCustomValueStringEventArgs();
                    value.Series = this;
                    // The label shows the value's raw Y, even in stretched stack mode, where the
                    // drawn height was rescaled.
                    value.Value = this.m_aValues[i].Y;
                    ValueToString(this, value);
                    dd_text.m_stringToRender = value.ValueAsString;

                    this.m_dxDrawDataArray.Add(dd_text);
                }
            }
            m_bPending = false;			// we are done with creation and can release old resources
        }

        /// <summary>
        ///					Local method for creating box data.
        /// </summary>
        private DrawData CreateBoxData(double height, double offset, float width, float dhDepth)
        {
            View3D view3D = (View3D)m_owner;

            double heightInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(offset, view3D.m_dimensions.m_fY);
            // The absolute world distance between offset and offset plus height becomes the box
            // height, so a negative value gives the same positive height as its magnitude.
            float heightMaxAbsolute = (float)Math.Abs(m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(height + offset, view3D.m_dimensions.m_fY) - heightInDataSpace);


            return m_chart.m_rd.MakeBoxDrawData3D(width, heightMaxAbsolute, dhDepth, new Vector3(0, 0, 0), ConversionRoutines.ConvertColorToColorAndTransparency(m_material.DiffuseColor));
        }

        /// <summary>
        ///					Local method for creating beveled box data.
        /// </summary>
        private DrawData CreateBeveledBoxData(double height, double offset, float width, float dhDepth)
        {
            View3D view3D = (View3D)m_owner;

            // Bevel size is a share of the width: 25 percent of width 2 gives 0.5.
            float cornerBevelX = (float)m_dCornerPercentage * width / 100;

            double heightInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(offset, view3D.m_dimensions.m_fY);
            float heightMaxAbsolute = (float)Math.Abs(m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(height + offset, view3D.m_dimensions.m_fY) - heightInDataSpace);

            return m_chart.m_rd.MakeBeveledBoxDrawData3D(width, heightMaxAbsolute, dhDepth, cornerBevelX, new Vector3(0, 0, 0), ConversionRoutines.ConvertColorToColorAndTransparency(m_material.DiffuseColor));
        }

        /// <summary>
        ///					Local method for creating cylinder data.
        /// </summary>
        private DrawData CreateCylinderData(double height, double offset, float width, float dhDepth, int iGranularity)
        {
            View3D view3D = (View3D)m_owner;

            double heightInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(offset, view3D.m_dimensions.m_fY);
            float heightMaxAbsolute = (float)Math.Abs(m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(height + offset, view3D.m_dimensions.m_fY) - heightInDataSpace);

            // Round shapes take half the width as radius, so depth does not change their size.
            return m_chart.m_rd.MakeCylinderDrawData3D(width / 2, heightMaxAbsolute, iGranularity, new Vector3(0, 0, 0), ConversionRoutines.ConvertColorToColorAndTransparency(m_material.DiffuseColor));
        }

        /// <summary>
        /// Local method for creating cone data.
        /// </summary>
        private DrawData CreateConeData(double height, double offset, float width, float dhDepth, int iGranularity, bool bReversed)
        {
            View3D view3D = (View3D)m_owner;

            double heightInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(offset, view3D.m_dimensions.m_fY);
            float heightMaxAbsolute = (float)Math.Abs(m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(height + offset, view3D.m_dimensions.m_fY) - heightInDataSpace);

            // Same height rule as the box. The reversed flag is passed through to the renderer.
            return m_chart.m_rd.MakeConeDrawData3D(width / 2, heightMaxAbsolute, iGranularity, new Vector3(0, 0, 0), ConversionRoutines.ConvertColorToColorAndTransparency(m_material.DiffuseColor), bReversed);
        }

        /// <summary>
        /// Local method for creating rounded cylinder data.
        /// </summary>
        private DrawData CreateRoundedCylinderData(double height, double offset, float width, float dhDepth, int iGranularityCircle, int iGranularityEdge)
        {
            View3D view3D = (View3D)m_owner;
            // Edge radius uses the same percentage as the bevel: 25 percent of width 2 is 0.5.
            float edgeRadius = (float)m_dCornerPercentage * width / 100;

            double heightInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(offset, view3D.m_dimensions.m_fY);
            float heightMaxAbsolute = (float)Math.Abs(m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(height + offset, view3D.m_dimensions.m_fY) - heightInDataSpace);

            return m_chart.m_rd.MakeRoundedCylinderDrawData3D(width / 2, heightMaxAbsolute, edgeRadius, iGranularityCircle, iGranularityEdge, new Vector3(0, 0, 0), ConversionRoutines.ConvertColorToColorAndTransparency(m_material.DiffuseColor));
        }

        private DrawData CreatePyramidData(double height, double offset, float width, float dhDepth, bool bReversed)
        {
            View3D view3D = (View3D)m_owner;

            double heightInDataSpace = m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(offset, view3D.m_dimensions.m_fY);
            float heightMaxAbsolute = (float)Math.Abs(m_AxisBinding3DY.UnscaleDistanceToWorldCoordinate(height + offset, view3D.m_dimensions.m_fY) - heightInDataSpace);
            // Same height rule as the box. Width and depth are both passed, so the base can be
            // rectangular.
            return m_chart.m_rd.MakePyramidDrawData3D(width, heightMaxAbsolute, dhDepth, new Vector3(0, 0, 0), ConversionRoutines.ConvertColorToColorAndTransparency(m_material.DiffuseColor), bReversed);
        }
		
		/// <summary>
		/// Field initializers and constructors do not run during deserialization. So the
		/// non-serialized list, lock object and hit index are recreated here; otherwise AddValues
		/// and Clear would lock on null and DisposeShape would walk a null list.
		/// </summary>
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
			m_dxDrawDataArray = new System.Collections.Generic.List<DrawData3D>();
			gatherLock = new object();
			m_iBarValueIndexHit = -1;
		}

        #endregion

        /// <summary>
        /// Clear the series.
        /// </summary>
        public override void Clear()
        {
            // Drops the buffer instead of emptying it, so the next AddValues allocates afresh at
            // exact size. The method then invalidates unconditionally.
            lock (gatherLock)
            {
                m_bPending = true;
                m_aValues = null;
                this.m_iActualPointCount = 0;
                BarsY = 0;
                m_bMinMaxCalculated = false;
            }
            this.InvalidateBase(this, this, 0, "");
        }


        /// <summary>
        /// Release all series resources.
        /// </summary>
        internal override void ReleaseResources()
        {
            // Marks a rebuild as needed and frees each entry's mesh, but leaves the entries in the
            // list until DisposeShape clears it. Title and label styles release their own
            // resources.
            m_bPending = true;
            BarsY = 0;
            m_bMinMaxCalculated = false;
            foreach (DrawData3D dd in m_dxDrawDataArray)
            {
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref dd.m_dx10Layer);
            }
            if (m_title != null)
            {
                m_title.ReleaseResources();
            }
            if (m_valueLabelStyle != null)
            {
                m_valueLabelStyle.ReleaseResources();
            }
            //3.0 shading ////
            ExtensionsClass.DisposeIfNotNull(this.shapeData as IDisposable);
            this.shapeData = null;
        }


        /// <summary>
        /// Resets derived resources and releases the mouse bounding box layer.
        /// </summary>
        internal override void RestoreResources()
        {
            // The base reset runs first, then the mouse bounding-box layer is freed and its
            // reference set to null.
            base.RestoreResources();

            Arction.RenderingEngine.DrawData.DisposeAndNull( ref mouseBoundingBoxLayer); 

        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">True to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Draw data, sphere, title and label style are disposed only when disposing is true.
            // Their references are set to null in both cases before the base class runs.
            if (disposing)
            {
                foreach (DrawData3D dd in m_dxDrawDataArray)
                {
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref dd.m_dx10Layer); ;
                }
                this.m_dxDrawDataArray.Clear();


                //3.0 shading ////
                ExtensionsClass.DisposeIfNotNull(this.shapeData as IDisposable);

                if (m_title != null) m_title.Dispose();
                if (m_valueLabelStyle != null) m_valueLabelStyle.Dispose();
            }
            m_title = null;
            m_valueLabelStyle = null;
            shapeData = null;
            base.Dispose(disposing);
        }

        internal override int GetValuesCount()
        {
            // Count of valid values, not buffer capacity.
            return this.m_iActualPointCount;
        }
        internal override PointDouble3D GetValues(int valueIndex)
        {
            // An index at or past the count returns a point of double.MinValue coordinates as a
            // marker instead of throwing.
            if ((this.m_aValues != null) && (valueIndex < this.m_iActualPointCount))
            {
                BarSeriesValue3D p = this.m_aValues[valueIndex];
                return new PointDouble3D(p.X, p.Y, p.Z);
            }
            else
            {
                return new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
            }
        }

        #region Overrides to perform some additional actions on invalidation

        /// <summary>
        /// Every invalidation first frees this series' meshes and resets derived resources, then
        /// hands this series on to the base class.
        /// </summary>
        internal override void InvalidateBase(object series, object source, uint status, string type)
        {
            // Release all resources that are taken to this series.
            this.ReleaseResources();

            // Reset derived resources.
            this.RestoreResources();

            base.InvalidateBase(this, source, status, type);
        }

        #endregion

        /// <summary>
        /// Reassociates this object with all its subobjects.
        /// </summary>
        /// <param name="parentObject">Associates this with its parent object.</param>
        /// <returns>True if change in association took place.</returns>
        internal override bool SetParent(A.JE parentObject)
        {
            // The base association comes first. The material's result is OR-ed in, so a change in
            // either is reported.
            bool changed = base.SetParent(parentObject);

            if (m_aValues != null)
            {
                // Walks only the stored values, not the spare buffer slots.
                for (int i = 0, len = m_iActualPointCount; i < len; i++)
                {
                    m_aValues[i].m_owner = this;
                }
            }

            if (m_material != null)
            {
                changed |= m_material.SetParent(this);
            }


            return changed;
        }

        #region Load/Save CSV data

        /// <summary>
        /// Load data values from a CSV file.
        /// </summary>
        /// <param name="fileName">CSV file name.</param>
        /// <param name="separator">CSV separator displayed in the file.</param>
        /// <returns>True if loaded values from the file.</returns>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false without touching the current values.
            if (!File.Exists(fileName))
            {
                return false;
            }

            //1. Load new data ---------
            bool bGood = true;
            List<BarSeriesValue3D> allPoints = new List<BarSeriesValue3D>();
            try
            {
                using (StreamReader readFile = new StreamReader(fileName))
                {
                    char cSep, cSepDec;
                    ChartTools.GetParameters(separator, out cSep, out cSepDec);
                    //read initial comment line
                    string sLine = readFile.ReadLine();
                    //read first data
                    sLine = readFile.ReadLine();
                    // The first line is a header and is skipped. Each later line must split into
                    // exactly four fields: X, Y, Z and text. A text containing the separator
                    // splits into more fields and fails the whole load.
                    while (sLine != null)
                    {
                        String[] sValueStr = sLine.Split(cSep);
                        if (sValueStr.Length != 4)
                        {
                            // A bad line stops reading, and the method returns false with the old
                            // values unchanged.
                            bGood = false;
                            break;
                        }
                        BarSeriesValue3D aPoint = new BarSeriesValue3D();
                        aPoint.X = ParseDouble(sValueStr[0]);
                        aPoint.Y = ParseDouble(sValueStr[1]);
                        aPoint.Z = ParseDouble(sValueStr[2]);
                        aPoint.Text = sValueStr[3];

                        allPoints.Add(aPoint);
                        //read next data
                        sLine = readFile.ReadLine();
                    }
                }
            }
            catch
            {
                // Parse and I/O exceptions also give false, and nothing is replaced.
                bGood = false;
            }

            //2. Clear old data and insert new data
            if (bGood)
                Values = allPoints.ToArray();

            // On success, the Values setter replaces all data at once. A file with only a header
            // gives an empty series.
            return bGood;
        }

        /// <summary>
        /// Save data values to a CSV file.
        /// </summary>
        /// <param name="fileName">CSV file name.</param>
        /// <param name="separator">CSV separator to use in the file.</param>
        /// <returns>True if saved to a file ok.</returns>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            //delete old file
            if (File.Exists(fileName))
                File.Delete(fileName);
            // Deleting and creating the file are not wrapped in a try, so I/O errors reach the
            // caller as exceptions.
            bool bGood = false;


            using (StreamWriter writeFile = File.CreateText(fileName))
            {
                // With no buffer, the file stays empty, without even a header, and the method
                // still returns true.
                if (this.m_aValues != null)
                {
                    char cSep, cSepDec;
                    ChartTools.GetParameters(separator, out cSep, out cSepDec);
                    writeFile.WriteLine("X" + cSep + "Y" + cSep + "Z" + cSep + "Text");
                    BarSeriesValue3D p;
                    string strLine;
                    // Only the valid prefix is written, never the spare buffer slots.
                    int length = this.m_iActualPointCount;
                    for (int i = 0; i < length; i++)
                    {
                        p = this.m_aValues[i];
                        // Numbers are printed with the chosen decimal separator. The text field is
                        // written as it is.
                        strLine = string.Format("{0}" + cSep + "{1}" + cSep + "{2}" + cSep + "{3}",
                            ChartTools.PrintDouble(p.X, cSepDec),
                            ChartTools.PrintDouble(p.Y, cSepDec),
                            ChartTools.PrintDouble(p.Z, cSepDec),
                            p.Text);
                        writeFile.WriteLine(strLine);
                    }
                }
                bGood = true;
            }

            return bGood;
        }



        public override string ToString()
        {
            // Returns an empty string, not the type name.
            return "";
        }

        #endregion


        #region Properties

        [Description("Values array.")]
        public BarSeriesValue3D[] Values
        {
            get { return this.m_aValues; }
            set
            {
                // Stores the caller's array as given and sets the count to its full length. A null
                // value throws at Length. The values get this series as their owner, as in AddValues.
                m_aValues = value;
                m_iActualPointCount = m_aValues.Length;
                foreach (BarSeriesValue3D barValue in m_aValues)
                    barValue.m_owner = this;
                // Frees the old meshes; the invalidation then requests a rebuild with the new
                // count. The array has no spare room, so the next AddValues reallocates.
                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }

        [Description("Value count stored in the Values array.")]
        public int ValueCount
        {
            // Count of valid values, which can be less than Values.Length after AddValues has
            // grown the buffer.
            get { return this.m_iActualPointCount; }
        }

        [Description("Series value text display properties.")]
        public Arction.WinForms.Charting.Titles.ValueTitle3DBar ValueLabelSettings
        {
            get
            {
                return m_valueLabelStyle;
            }
            set
            {
                // Replacing the label style disposes the old one. Null falls back to a default
                // style.
                SetValueLabelStyle(value);
                InvalidateBase(this, this, 0, "");
            }
        }

        [Description("Series title.")]
        public Arction.WinForms.Charting.Titles.SeriesTitle3DBar Title
        {
            get
            {
                return m_title;
            }
            set
            {
                // Replacing the title disposes the old one. Null falls back to a default title.
                SetSeriesTittle(value);
                InvalidateBase(this, this, 0, "");
            }
        }


        [Description("Base level.")]
        [DefaultValue(typeof(double), "0")]
        public double BaseLevel
        {
            get { return m_dBaseLevel; }
            set
            {
                // The new base level takes effect on the next rebuild, for the Manhattan and
                // grouped modes.
                m_dBaseLevel = value;
                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }

        [DefaultValue(BarShape3D.Simple)]
        [Description("Bar shape.")]
        public BarShape3D Shape
        {
            get { return m_shape; }
            set
            {
                // Every shape change rebuilds all bars, because each shape has its own mesh
                // builder.
                m_shape = value;
                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }

        [DefaultValue(typeof(double), "2")]
        [Description("Bar width.")]
        public double BarWidth
        {
            get { return m_dBarWidth; }
            set
            {
                // Zero or negative widths become 1.
                m_dBarWidth = value > 0.0 ? value : 1;
                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }

        [DefaultValue(typeof(double), "2")]
        [Description("Bar depth.")]
        public double BarDepth
        {
            get { return m_dBarDepth; }
            set
            {
                // Zero or negative depths become 1.
                m_dBarDepth = value > 0.0 ? value : 1;
                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }

        [Description("Corner percentage on rounded cylinder and beveled styles.")]
        [DefaultValue(typeof(double), "25")]
        public double CornerPercentage
        {
            get { return m_dCornerPercentage; }
            set
            {
                // Negative input becomes 1 and input above 50 becomes 50. Values from 0 to 50 are
                // kept as given.
                if (value < 0)
                {
                    m_dCornerPercentage = 1;
                }
                else if (value > 50)
                {
                    m_dCornerPercentage = 50;
                }
                else
                {
                    m_dCornerPercentage = value;
                }

                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }

        [Description("Detail level on some draw styles.")]
        [DefaultValue(60)]
        public int DetailLevel
        {
            get { return m_iDetailLevel; }
            set
            {
                // Values of 4 or less become 4. That gives 2 sphere rings and 1 rounded-edge
                // segment.
                m_iDetailLevel = value > 4 ? value : 4;
                ReleaseResources();
                InvalidateBase(this, this, 0, "");
            }
        }
        #endregion
        #region Written for this build from their uses
        /// <summary>The bars' geometry is being built again; the old resources are released when it is done.</summary>
        [NonSerialized]
        internal bool m_bPending;

        /// <summary>Draw data of the bars' bounding boxes for the mouse hit test.</summary>
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData mouseBoundingBoxLayer;

        /// <summary>Binds the series to the axes its bindings select.</summary>
        internal void ReBind()
        {
            ConnectToDefaultAxes();
        }

        /// <summary>A number of a bar value file (invariant culture).</summary>
        internal static double ParseDouble(string text)
        {
            // Bad text throws a FormatException, which LoadFromCSV catches and turns into a false
            // result.
            return double.Parse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}

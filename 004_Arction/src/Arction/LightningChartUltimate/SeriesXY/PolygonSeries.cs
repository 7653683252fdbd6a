/*
 * Keeps a polygon given by an array of data points, triangulates it for filling, and turns it into
 * screen-space fill and border bitmaps for a chart view. Points arrive through the Points property
 * or CSV loading, which triangulate them under m_lockDataPoints. Calculate later reads them under
 * the same lock, closes the outline, maps the outline and the triangles to screen and stores
 * bitmaps per axis segment: index 0 goes to the main fields, any other index to the segment and
 * highlight fields. IsMouseOver hit-tests those bitmaps, and PointerMove drops them when the hover
 * state changes, so the next Calculate redraws the border with or without highlight color.
 * Property setters report changes upward through ChildPropertyChanged, and a static ear-clipping
 * routine (SearchEar with Ear and Inside) splits a vertex array into triangles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Maps;

namespace Arction.LightningChartUltimate.SeriesXY
{
    /// <summary>
    /// Polygon series
    /// </summary>
    ///
    [Serializable]
    [Description("Polygon series. Points must be in clockwise order.")]
    public class PolygonSeries : SeriesBaseXY
    {
        /// <summary>
        /// Two-state progress value for a triangulation conversion, either running or done.
        /// </summary>
        [Description("Triangulation conversion progress indication.")]
        public enum ConversionProgress
        {
            /// <summary>
            /// Conversion is running.
            /// </summary>
            [Description("Conversion is running.")]
            Running,

            /// <summary>
            /// Conversion is done.
            /// </summary>
            [Description("Conversion is done.")] 
            Done
        }

        #region Fields
        //*****************************************************
        //Series data
        //*****************************************************
        internal bool m_bAntialias = false;

        /// <summary>
        /// Title node; it also supplies the legend text and color through Exists and FindColor, and
        /// SetSubNodeOwners treats a null title as a sign that the series must be rebuilt with
        /// Construct.
        /// </summary>
        internal Titles.PolygonSeriesTitle m_title;

        /// <summary>
        /// Polygon vertices in data coordinates, starting empty; reads and writes go through
        /// m_lockDataPoints, and the outline need not repeat its first point because Calculate
        /// closes it.
        /// </summary>
        internal PointDouble2D[] m_aPoints = new PointDouble2D[0];

        /// <summary>
        /// Fill settings; replaced through SetFill, which disposes the old fill and falls back to a
        /// new default when given null.
        /// </summary>
        internal Fill m_fill;

        /// <summary>
        /// Border line style; Calculate copies its fields into a fresh style before drawing, so
        /// highlight coloring and the thin-line overrides never change this instance.
        /// </summary>
        internal LineStyle m_lineStyle;

        /// <summary>
        /// When false, Calculate builds no border bitmaps at all.
        /// </summary>
        internal bool m_bBorderVisible = true;

        /// <summary>
        /// Semi-transparent white (alpha 128), exposed through SimpleHighlightColor.
        /// </summary>
        internal Color m_colorSimpleHighlight = Color.FromArgb(128, Color.White);

        /// <summary>
        /// Exposed through Behind, whose setter reports change flags of 0 rather than
        /// PresentationChanged.
        /// </summary>
        internal bool m_bBehind = false;

        /// <summary>
        /// Polygon points in screen coordinates.
        /// </summary>
        [NonSerialized]
        internal PointFloat[]  m_aSplitToTrianglePoints;

        /// <summary>
        /// Triangulated polygon points, three for each triangle.
        /// </summary>
        [NonSerialized]
        internal PointDouble2D[] m_aPointsTriangulated;

        /// <summary>
        /// Triangle fill bitmap; ClearBitmaps sets it and m_triangleLines to null.
        /// </summary>
        [NonSerialized]
        internal ScreenBitmap m_triFillBitmap;
       
        [NonSerialized]
        internal ScreenBitmap m_triangleLines;

        /// <summary>
        /// Border bitmap for axis segment 0 at full line width and pattern; cleared by
        /// InvalidateChildData(0) and hit-tested by IsMouseOver.
        /// </summary>
        [NonSerialized]
        internal ScreenBitmap m_bitmapBorder;

        /// <summary>
        /// Thin companion of m_bitmapBorder, drawn 1 pixel wide with a solid pattern from the same
        /// screen points.
        /// </summary>
        [NonSerialized]
        internal ScreenBitmap m_bitmapBorderThin;

        /// <summary>
        /// Border bitmaps for any axis segment index other than 0: the full-width one here and the
        /// thin one below.
        /// </summary>
        [NonSerialized]
        internal ScreenBitmap m_bitmapBorderSegment1;

        [NonSerialized]
        internal ScreenBitmap m_bitmapBorderSegmentThinStored1;

        /// <summary>
        /// Holds the number of polygon points, not triangles: SetPoints sets it to the point array
        /// length and Clear sets it to 0. Calculate uses it as its loop bound and returns early
        /// when it is below 1.
        /// </summary>
        [NonSerialized]
        internal int m_triangleCount;

        /// <summary>
        /// Bounds and point count refreshed by Calculate; StatDataValid stays false until the
        /// bounds of the current points have been written.
        /// </summary>
        [NonSerialized]
        internal LineSeriesStat m_stat = new LineSeriesStat(); //[Cannot be serialized]


        /// <summary>
        /// Fill bitmap.
        /// </summary>
        [NonSerialized]
        internal ScreenBitmap m_bitmapFill;

        /// <summary>
        /// Fill bitmap for any axis segment index other than 0, hit-tested right after
        /// m_bitmapFill.
        /// </summary>
        [NonSerialized]
        internal ScreenBitmap m_bitmapFillHighlight;

        /// <summary>
        /// Set by Calculate: true once the data bounding box overlaps the axis ranges, false when
        /// the series lies outside them and no bitmaps were built.
        /// </summary>
        [NonSerialized]
        internal bool m_bSeriesPartiallyVisible;

        /// <summary>
        /// Polygon centroid mapped to screen coordinates by Calculate.
        /// </summary>
        [NonSerialized]
        internal PointFloat m_ptPolygonCenterOfGravityOnScreen;

        /// <summary>
        /// Used to protect the m_aPoints between the main thread and the colculation thread.
        /// </summary>
        internal object m_lockDataPoints = new object();
        #endregion

        #region Private member variables
        /// <summary>
        /// Reset to false whenever points are assigned through SetPoints.
        /// </summary>
        internal bool m_bPointsCreatedByDesignerRandomizer = false;

        /// <summary>
        /// Screen bounding box of the data for segment 0, clipped to the graph. IsMouseOver uses it
        /// together with m_screenRectangleHighlight as a cheap reject test before any bitmap hit
        /// test.
        /// </summary>
        [NonSerialized]
        internal System.Drawing.RectangleF m_screenRectangleMain = Rectangle.Empty;

        [NonSerialized]
        internal System.Drawing.RectangleF m_screenRectangleHighlight = Rectangle.Empty;

        /// <summary>
        /// Flag bit OR-ed into change notifications for edits that alter how the series looks.
        /// </summary>
        private const uint PresentationChanged = 32;

        #endregion

        #region Construction/initialization/destruction/cloning

        /// <summary>
        /// Constructor.
        /// </summary>
        public PolygonSeries()
        {
            // No axes or owner are set here, so Calculate returns early until they are assigned.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        /// <param name="axisX">X axis.</param>
        /// <param name="axisY">Y axis.</param>
        public PolygonSeries(Views.ViewXY.ViewXY owner, Axes.AxisX axisX, Axes.AxisY axisY)
            : base(owner)
        {
            // Axes and owner are set before Construct builds the title, fill and border children.
            this.m_axisY = axisY;
            this.m_axisX = axisX;
            AssignOwnerView(owner);
            Construct();
        }

        /// <summary>
        /// Construct this object. Packaged hereby so that it can be called from serialization also.
        /// </summary>
        protected override void Construct()
        {
            // Runs from both constructors and again from SetSubNodeOwners when the title is
            // missing; it replaces fill, border and title with defaults and marks the statistics
            // stale.
            base.Construct();

            this.FillPrimary();

            this.PointLineParameters();

            this.UpdateTitle();

            this.m_stat.StatDataValid = false;
        }

        private void UpdateTitle()
        {
            // Creates a default title bound to this series and gives the title's shadow its owner,
            // so nested change events reach the title.
            this.m_title = new Titles.PolygonSeriesTitle(this);

            this.m_title.m_shadow.SetSubNodeOwners(this.m_title);

            //Limit inside graph margins
            this.m_title.m_bLimitInsideGraphMargins = true;
        }


        private void FillPrimary()
        {
            //Fill (primary)
            this.m_fill = new Fill(this);
        }

        /// <summary>
        /// Default border: black, 2 pixels wide, normal antialiasing.
        /// </summary>
        private void PointLineParameters()
        {
            this.m_lineStyle = new LineStyle(this);
            this.m_lineStyle.m_color = Color.Black;
            this.m_lineStyle.m_fWidth = 2.0F;
            this.m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
        }

        /// <summary>
        /// Legend query: outputs the title text and returns whether the series is shown in the
        /// legend box.
        /// </summary>
        internal override bool Exists(out string text)
        {
            text = this.m_title.m_strTitleText;
            return this.m_bShowInLegendBox;
        }

        /// <summary>
        /// The legend color comes from the title, not from the fill or the border.
        /// </summary>
        internal override Color FindColor()
        {
            return this.m_title.m_color;
        }

        /// <summary>
        /// Disposes the current title, then either adopts the new one and wires it to this series
        /// or, when given null, builds a default through UpdateTitle, so this setter never leaves
        /// m_title null.
        /// </summary>
        private void SetTitle(Titles.PolygonSeriesTitle title)
        {
            if(this.m_title != null)
                this.m_title.Dispose();

            this.m_title = title;

            if(this.m_title != null)
                this.m_title.SetSubNodeOwners(this);
            else
                this.UpdateTitle();
        }

        /// <summary>
        /// Same pattern as SetTitle for the fill: dispose the old one, then adopt the new one, or
        /// recreate the default on null.
        /// </summary>
        private void SetFill(Fill fill)
        {
            if(this.m_fill != null)
                this.m_fill.Dispose();

            this.m_fill = fill;

            if(this.m_fill != null)
                this.m_fill.SetSubNodeOwners(this);
            else
                this.FillPrimary();
        }

        /// <summary>
        /// Adopts the given style and wires it to this series; null restores the default black
        /// 2-pixel border.
        /// </summary>
        private void SetLineStyle(LineStyle ls)
        {
            this.m_lineStyle = ls;

            if(this.m_lineStyle != null)
                this.m_lineStyle.SetSubNodeOwners(this);
            else
                this.PointLineParameters();
        }

        /// <summary>
        /// Assigns new vertices and triangulates them in one locked step, so Calculate, which takes
        /// the same lock, cannot run between the assignment and the triangulation. The array must
        /// be non-null, since its Length is read.
        /// </summary>
        private void SetPoints(PointDouble2D[] aPoints)
        {
            lock(m_lockDataPoints)
            {
                this.m_aPoints = aPoints;

                this.CalculateTriangles();

                // The stored count is the number of vertices; a 5-point array gives 5.
                this.m_triangleCount = this.m_aPoints.Length;

                this.m_bPointsCreatedByDesignerRandomizer = false;

                m_stat.PointCount = m_triangleCount;
            }
        }

        #endregion

        #region Data

        #region Calculations

        /// <summary>
        /// Rebuilds the screen bitmaps for one axis segment. It clears that segment's old bitmaps,
        /// updates the statistics from the points and stops if the data box misses the axis ranges.
        /// Otherwise it stores border lines, a clipped bounding rectangle and filled triangles. The
        /// caller supplies the X range and the drawing size; the Y range is read from the Y axis.
        /// </summary>
        internal void Calculate(float fTotalWidth, float fTotalHeight, double dAMinX, double dAMaxX, 
            int iAxisSegmentIndex, RectangleF graphBoundaries)
        {
            // Clearing first means an early return below leaves this segment without bitmaps, so
            // an empty or off-range series is neither drawn nor hit.
            InvalidateChildData(iAxisSegmentIndex);

            if(this.m_parentEventObserver == null || this.m_axisY == null || m_axisX == null 
                || this.m_parentEventObserver.m_viewXY == null 
                || this.m_triangleCount < 1 || !this.m_bVisible)
                return;

            double dAMinY = this.m_axisY.m_dMinimum;
            double dAMaxY = this.m_axisY.m_dMaximum;

            PointFloat[] aPoints = null;

            lock (this.m_lockDataPoints)
            {
                // Statistics are marked invalid while they are recomputed under the lock and set
                // valid once the bounds have been written.
                this.m_stat.StatDataValid = false;

                // dTadd and dPMax track the X minimum and maximum, dMmin and dMmax the Y ones;
                // each starts at the opposite extreme so the first point sets both. For points
                // (1,5), (4,2), (3,7) the result is X 1..4 and Y 2..7.
                double dTadd, dMmin, dMmax;
                dTadd = double.MaxValue; //X
                dMmin = double.MaxValue; //Y
                dMmax = double.MinValue; //Y
                double dPMax = double.MinValue;//X

                int iLength = this.m_triangleCount;

                m_stat.PointCount = iLength;

                for (int i = 0; i < iLength; i++)
                {
                    double dPadd = this.m_aPoints[i].X;
                    double dMin = this.m_aPoints[i].Y;

                    if (dMin < dMmin)
                        dMmin = dMin;

                    if (dMmax < dMin)
                        dMmax = dMin;
                    
                    if (dPadd < dTadd)
                        dTadd = dPadd;

                    if (dPMax < dPadd)
                        dPMax = dPadd;
                }

                this.m_stat.XMin = dTadd;
                this.m_stat.XMax = dPMax;

                this.m_stat.VisibleYMax = dMmax;
                this.m_stat.VisibleYMin = dMmin;

                this.m_stat.VisibleXMin = dTadd;
                this.m_stat.VisibleXMax = dPMax;

                this.m_stat.StatDataValid = true;

                //********************************************************************
                //Calculate positions for drawing.
                this.m_bSeriesPartiallyVisible = false;
                // Rejects the series when its data box lies wholly outside the axis ranges. For
                // example, data X 1..4 against an axis range 5..10 returns here with
                // m_bSeriesPartiallyVisible still false. Touching or overlapping boxes continue.
                if (dAMaxX < this.m_stat.VisibleXMin
                    || this.m_stat.VisibleXMax < dAMinX
                    || dAMaxY < this.m_stat.VisibleYMin
                    || this.m_stat.VisibleYMax < dAMinY)
                    return;

                this.m_bSeriesPartiallyVisible = true;

                //********************************************************************
                //Filled area
                //Add a closing segment if the series is not already closed.
                PointDouble2D[] aPointsClosed;
                // Closes the outline for the centroid and the border: a triangle (0,0),(1,0),(0,1)
                // becomes four points ending in (0,0), and an outline that already ends on its
                // first point is used as is. The early return above guarantees at least one point
                // here.
                if(this.m_aPoints[0].X != this.m_aPoints[this.m_triangleCount - 1].X
                    || this.m_aPoints[0].Y != this.m_aPoints[this.m_triangleCount - 1].Y)
                {
                    aPointsClosed = new PointDouble2D[this.m_triangleCount + 1];
                    Array.Copy(this.m_aPoints, aPointsClosed, this.m_triangleCount);
                    aPointsClosed[this.m_triangleCount].X = this.m_aPoints[0].X;
                    aPointsClosed[this.m_triangleCount].Y = this.m_aPoints[0].Y;
                }
                else
                    aPointsClosed = this.m_aPoints;
                //********************************************************************

                //*************************************************************
                //(3) Calculate polygon center of mass point in pixel coordinates
                PointDouble2D ptPolyCenter;
                // The centroid is computed in data space, then mapped through the view's
                // PolarAxisDataToScreen with the same axis parameters as the outline.
                ptPolyCenter = ChartTools.CalcPolygonCenterOfGravity(aPointsClosed);
                this.m_ptPolygonCenterOfGravityOnScreen = this.m_parentEventObserver.m_viewXY.PolarAxisDataToScreen(ptPolyCenter.X, ptPolyCenter.Y, fTotalWidth, fTotalHeight, 
                    dAMinX, dAMaxX, this.m_axisX, this.m_axisY);
                //*************************************************************

                aPoints = this.m_parentEventObserver.m_viewXY.PolarAxisDataToScreen(aPointsClosed, fTotalWidth, fTotalHeight, 
                    dAMinX, dAMaxX, this.m_axisX, this.m_axisY);


                int iPointCount = aPoints.Length;

                // Keeps a copy of the closed screen outline, separate from the aPoints array that
                // is reused below.
                this.m_aSplitToTrianglePoints = new PointFloat[iPointCount];
                Array.Copy(aPoints, this.m_aSplitToTrianglePoints, iPointCount);


                //***********
                //Border
                if (m_bBorderVisible)
                {
                    this.m_aSplitToTrianglePoints = new PointFloat[iPointCount];
                    Array.Copy(aPoints, this.m_aSplitToTrianglePoints, iPointCount);

                    // A detached copy of the border style with no owner, so the highlight color
                    // and the thin-line overrides below leave m_lineStyle as it is.
                    LineStyle ls = new LineStyle(null);

                    ls.m_color = this.m_lineStyle.m_color;

                    ls.m_enumAntiAliasing = this.m_lineStyle.m_enumAntiAliasing;
                    ls.m_enumJointMitering = this.m_lineStyle.m_enumJointMitering;
                    ls.m_enumPattern = this.m_lineStyle.m_enumPattern;
                    ls.m_fWidth = this.m_lineStyle.m_fWidth;
                    ls.m_iPatternScale = this.m_lineStyle.m_iPatternScale;

                    // While the mouse is over the series, the border color is blended halfway
                    // (parameter 50) toward a highlight color. Simple mode uses the fixed
                    // simple-highlight gradient. Any other mode uses the view's highlight colors
                    // and also increments the view's highlight counter.
                    if (m_mouseHighlight != MouseOverHighlight.None && m_bMouseOverSeries)
                    {
                        if (m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            ls.m_color = ChartTools.CalcGradient(
                                    this.m_lineStyle.m_color,
                                    DefaultColors.SimpleHighlightGradient, 50);
                        }
                        else
                        {
                            m_parentEventObserver.m_iHighlights++;
                            ls.m_color = ChartTools.CalcGradient(
                                    this.m_lineStyle.m_color,
                                    this.m_parentEventObserver.m_colorsHighlight, 50);
                        }
                    }

                    // Segment 0 stores into the main border fields and any other index into the
                    // segment fields. Each branch stores the styled line first, then a 1-pixel
                    // solid version from the same screen points.
                    if (iAxisSegmentIndex == 0)
                    {
                        this.m_bitmapBorder = this.m_parentEventObserver.m_rd.StoreLine(aPoints,
                            false, ls, true, false);

                        //Store thin line also.
                        ls.m_fWidth = 1.0F;
                        ls.m_enumPattern = LinePattern.Solid;
                        this.m_bitmapBorderThin = this.m_parentEventObserver.m_rd.StoreLine(aPoints,
                            false, ls, true, false);
                    }
                    else
                    {
                        this.m_bitmapBorderSegment1 = this.m_parentEventObserver.m_rd.StoreLine(aPoints,
                            false, ls, true, false);
                        //Store thin line also.
                        ls.m_fWidth = 1.0F;
                        ls.m_enumPattern = LinePattern.Solid;
                        this.m_bitmapBorderSegmentThinStored1 = this.m_parentEventObserver.m_rd.StoreLine(aPoints,
                            false, ls, true, false);
                    }
                }

                //**********
                //Needed max canvas

                PointDouble2D[] altPoints = new PointDouble2D[2];
                // The two opposite corners of the data box are mapped to screen. Min and Abs
                // normalise the rectangle because a flipped screen Y or a reversed axis can swap
                // the corners. For example, screen corners (50,300) and (200,100) give a rectangle
                // at (50,100) sized 150 by 200, which is then clipped to graphBoundaries.
                altPoints[0] = new PointDouble2D(dTadd, dMmin);
                altPoints[1] = new PointDouble2D(dPMax, dMmax);
                aPoints = this.m_parentEventObserver.m_viewXY.PolarAxisDataToScreen(altPoints, fTotalWidth, fTotalHeight, 
                    dAMinX, dAMaxX, this.m_axisX, this.m_axisY);
                if (iAxisSegmentIndex == 0)
                {
                    m_screenRectangleMain = new RectangleF(
                        Math.Min(aPoints[0].X, aPoints[1].X),
                        Math.Min(aPoints[0].Y, aPoints[1].Y),
                        Math.Abs(aPoints[1].X - aPoints[0].X),
                        Math.Abs(aPoints[1].Y - aPoints[0].Y));
                    m_screenRectangleMain.Intersect(graphBoundaries);

                }
                else
                {
                    m_screenRectangleHighlight = new RectangleF(
                        Math.Min(aPoints[0].X, aPoints[1].X),
                        Math.Min(aPoints[0].Y, aPoints[1].Y),
                        Math.Abs(aPoints[1].X - aPoints[0].X),
                        Math.Abs(aPoints[1].Y - aPoints[0].Y));
                    m_screenRectangleHighlight.Intersect(graphBoundaries);
                }
                
                //Fill bitmaps
                aPoints = this.m_parentEventObserver.m_viewXY.PolarAxisDataToScreen(this.m_aPointsTriangulated, 
                    fTotalWidth, fTotalHeight, dAMinX, dAMaxX, this.m_axisX, this.m_axisY);

                // The triangulated vertices, three per triangle, are drawn in white. The last
                // argument is true when exactly one axis is reversed, which is the case in which
                // mirroring flips the triangles' winding on screen.
                if (iAxisSegmentIndex == 0)
                {
                    //Normal
                    m_bitmapFill = this.m_parentEventObserver.m_rd.StoreIndexedTriangles(aPoints, Color.White,
                        m_axisY.m_bReversed ^ m_axisX.m_bReversed);
                }
                else
                {
                    m_bitmapFillHighlight = this.m_parentEventObserver.m_rd.StoreIndexedTriangles(aPoints, Color.White,
                        m_axisY.m_bReversed ^ m_axisX.m_bReversed);
                }
            }
        }

        /// <summary>
        /// Calculate X-range and Y-range of the series data.
        /// </summary>
        /// <param name="dYMinV">visible Y minimum value.</param>
        /// <param name="dYMaxV">Visible Y maximum value.</param>
        /// <param name="dXMin">Start X value.</param>
        /// <param name="dXMax">End X value.</param>
        /// <param name="bPositiveOnly">Calculate positive values only.</param>
        
        internal bool CalculatePointRangeX(out double dYMinV, out double dYMaxV, double dXMin, 
            double dXMax, bool bPositiveOnly)
        {
            // Finds the Y minimum and maximum over points whose X lies within [dXMin, dXMax], both
            // ends included; bPositiveOnly skips only points whose Y is exactly 0. With no
            // matching point the outputs stay at double.MaxValue and double.MinValue, and the
            // method returns true in every case. For example, points (1,5), (2,0), (9,3) with
            // range 0..5 and bPositiveOnly give 5..5.
            int iLength = this.m_aPoints.Length;

            dYMinV = double.MaxValue;
            dYMaxV = double.MinValue;
            for (int i = 0; i < iLength; i++)
            {
                if (dXMin <= this.m_aPoints[i].X && this.m_aPoints[i].X <= dXMax)
                {
                    if (!bPositiveOnly || this.m_aPoints[i].Y != 0)
                    {
                        if (this.m_aPoints[i].Y < dYMinV)
                            dYMinV = this.m_aPoints[i].Y;
                        if (dYMaxV < this.m_aPoints[i].Y)
                            dYMaxV = this.m_aPoints[i].Y;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Calculate point minimum and maximum values for X and Y 
        /// </summary>
        /// <param name="xMin">x min.</param>
        /// <param name="xMax">Maximum x.</param>
        /// <param name="yMin">Minimum y.</param>
        /// <param name="yMax">Maximum y.</param>
        /// <returns>Returns true on success.</returns>
        public bool GetMinMaxValues(out double xMin, out double xMax, out double yMin, out double yMax)
        {
            // Outputs are zeroed first, so an empty series returns false with all four at 0;
            // otherwise a single pass gives the bounds of all points, inside the axis ranges or
            // not.
            xMin = 0;
            xMax = 0;
            yMin = 0;
            yMax = 0;

            int iLength = this.m_aPoints.Length;

            if (iLength < 1)
                return false;

            //Init
            xMin = double.MaxValue;
            xMax = double.MinValue;
            yMin = double.MaxValue;
            yMax = double.MinValue;

            //Find min and max
            for (int i = 0; i < iLength; i++)
            {
                if (this.m_aPoints[i].X < xMin)
                    xMin = m_aPoints[i].X;
                if (this.m_aPoints[i].X > xMax)
                    xMax = m_aPoints[i].X;

                if (this.m_aPoints[i].Y < yMin)
                    yMin = this.m_aPoints[i].Y;
                if (this.m_aPoints[i].Y > yMax)
                    yMax = this.m_aPoints[i].Y;
            }

            return true;
        }

        /// <summary>
        /// Clear all data from this series.
        /// </summary>
        public override void Clear()
        {
            // Empties the points under the lock, then drops the cached bitmaps and the title
            // rectangle outside it. Calculate returns early while the count is 0, so no new
            // bitmaps are built until points are set again.
            lock (this.m_lockDataPoints)
            {
                this.m_aPoints = new PointDouble2D[0];
                this.m_triangleCount = 0;
            }
            
            this.InvalidateChildData();
        }

        /// <summary>
        /// Segment 0 clears the main border, the main fill and the main rectangle; any other index
        /// clears the segment border, the highlight fill and the highlight rectangle.
        /// </summary>
        private void InvalidateChildData(int iAxisSegmentIndex)
        {
            if (iAxisSegmentIndex == 0)
            {
                this.m_bitmapBorder = null;
                
                this.m_bitmapFill = null;
                this.m_screenRectangleMain = Rectangle.Empty;
            }
            else
            {
                this.m_bitmapBorderSegment1 = null;
                this.m_bitmapFillHighlight = null;
                this.m_screenRectangleHighlight = Rectangle.Empty;
            }
        }
        
        /// <summary>
        /// Clears both segment slots and resets the title's draw rectangle, so both are recomputed
        /// on the next layout pass.
        /// </summary>
        internal override void InvalidateChildData()
        {
            this.InvalidateChildData(0);
            this.InvalidateChildData(1);

            if (this.m_title != null)
                this.m_title.m_rectDraw = Rectangle.Empty;
        }

        /// <summary>
        /// Clears the base class bitmaps, then the triangle fill and line bitmaps.
        /// </summary>
        internal override void ClearBitmaps()
        {
            base.ClearBitmaps();


            this.m_triangleLines = null;
            this.m_triFillBitmap = null;
        }

        /// <summary>
        /// Invalidate the bitmap of the image created from the conversion.
        /// </summary>
        internal void InvalidateConvertedImage()
        {
            // Drops the fill's converted image; m_fill and its bitmap holder must be non-null.
            this.m_fill.m_bitmapFill.m_bitmap = null;
        }

        #endregion

        #endregion

        #region Public member functions (external interface)

        #region Child node events

        /// <summary>
        /// Event : Child node's property has changed - update this node.
        /// </summary>
        /// <param name="relayer">The direct child node that reported the event. Whenever possible it is advisable to report
        /// the direct children instead of leaf nodes.</param>
        /// <param name="source">The original source of the event. Ignored in this method.</param>
        /// <param name="flags">Event flags.</param>
        /// <param name="param">Event paramters. Not used in this method.</param>
        [Description("Child object property has changed.")]
        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            //Inform the correct dirty classes
            if (source == m_lineStyle)
                flags |= PresentationChanged;

            // Changes from the border style (as source) or from the title (as direct relayer) gain
            // the PresentationChanged bit. The event then goes to the owner with this series as
            // relayer; without an owner it stops here.
            if (relayer == this.m_title)
                flags |= PresentationChanged;

            if (m_owner != null)
                m_owner.ChildPropertyChanged(this, source, flags, param);        
        }

        #endregion

        /// <summary>
        /// Set subnode owners
        /// </summary>
        /// <param name="ownerNode">New owner node.</param>
        /// <returns>True if subnode structure was changed during the method.</returns>
        [Description("Set subnode owners.")]
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // When the title is missing, the whole child set is rebuilt through Construct and the
            // structure counts as changed. Otherwise the title, fill and border are rewired and
            // their change results OR-ed together.
            bool bChanged = base.SetSubNodeOwners(ownerNode);

            if (m_title == null)
            {
                Construct();
                bChanged = true;
            }
            else
            {
                bChanged |= this.m_title.SetSubNodeOwners(this);
                bChanged |= this.m_fill.SetSubNodeOwners(this);
                bChanged |= this.m_lineStyle.SetSubNodeOwners(this);
            }

            return bChanged;
        }

        /// <summary>
        /// Invalidate series data.
        /// </summary>
        public override void InvalidateData()
        {
            // Recomputes the triangles from the current points, outside m_lockDataPoints, then
            // reports a presentation change.
            CalculateTriangles();

            this.ChildPropertyChanged(this, this, PresentationChanged, "");
        }

        internal override bool PointerMove(MouseEventArgs e, MouseEventType enumMouseEventType,
            CIndexManager topXIndexer, bool bMouseCaptured, bool bAllowMultipleHighlights)
        {
            bool bRet = base.PointerMove(e, enumMouseEventType, topXIndexer, bMouseCaptured, bAllowMultipleHighlights);

            // Only a change in hover state drops the bitmaps, so the next Calculate rebuilds the
            // border with or without highlight color; ordinary moves that stay inside or outside
            // keep them.
            if(this.m_bMouseOverSeriesPrevious != this.m_bMouseOverSeries)
                InvalidateChildData();

            return bRet;
        }

        /// <summary>
        /// Returns true if mouse is over this series.
        /// </summary>
        /// <param name="x">Mouse coordinate.</param>
        /// <param name="y">Mouse coordinate.</param>
        /// <returns>True if mouse is over this series.</returns>
        public override bool IsMouseOver(int x, int y)
        {
            // With stacked segments, y must first fall within the Y axis segment. The point is
            // then rejected only when it lies outside both the main and the highlight screen
            // rectangles. Otherwise it is tested against the fill, highlight fill, border and
            // segment border bitmaps in that order, and the first hit returns true.
            float top, height;
            if (this.m_bLimitYToStackSegment && this.m_axisY != null)
            {
                this.m_axisY.GetGraphSegmentTopAndHeight(out top, out height);
                if (y < top || top + height < y)
                    return false;
            }

            bool bFillBitmapCheck = false;

            if (x < m_screenRectangleMain.Left || m_screenRectangleMain.Right < x ||
                y < m_screenRectangleMain.Top || m_screenRectangleMain.Bottom < y)
                bFillBitmapCheck = true;

            if (bFillBitmapCheck)
            {
                if (x < m_screenRectangleHighlight.Left 
                    || m_screenRectangleHighlight.Right < x 
                    || y < m_screenRectangleHighlight.Top
                    || m_screenRectangleHighlight.Bottom < y)
                    return false;
            }
            
            if (ScreenBitmapHitTest.IsHit(this.m_bitmapFill, x, y))
                return true;

            if (ScreenBitmapHitTest.IsHit(this.m_bitmapFillHighlight, x, y))
                return true;

            if (ScreenBitmapHitTest.IsHit(this.m_bitmapBorder, x, y))
                return true;
            
            if (ScreenBitmapHitTest.IsHit(this.m_bitmapBorderSegment1, x, y))
                return true;

            return false;
        }

        /// <summary>
        /// Load data from csv file and set as polygon series points.
        /// </summary>
        /// <param name="fileName">Data file name.</param>
        /// <param name="separator">Point coordinate separator</param>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file gives false. The first line is skipped as a header, and every later
            // line must split into exactly two fields, X then Y. Any other field count, a blank
            // line (one empty field) or any exception while reading or parsing gives false and
            // leaves the current points unchanged.
            if (!File.Exists(fileName))
                return false;

            bool bOk = true;
            List<PointDouble2D> pointList = new List<PointDouble2D>();
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    char cFieldSeparator, cDecimalSeparator;
                    ChartTools.CreateCSVSeparators(separator, out cFieldSeparator, out cDecimalSeparator);
                    

                    //(1) Skip the first line (column titles).
                    string line = sr.ReadLine();

                    //(2) Read rest of the file line by line.
                    line = sr.ReadLine();
                    while (line != null)
                    {
                        string[] aFields = line.Split(cFieldSeparator);
                        if (aFields.Length != 2)
                        {
                            bOk = false;
                            break;
                        }

                        PointDouble2D point = new PointDouble2D();
                        point.X = ParseDoubleUniversal(aFields[0]);
                        point.Y = ParseDoubleUniversal(aFields[1]);
                        pointList.Add(point);

                        line = sr.ReadLine();
                    }
                }
            }
            catch
            {
                bOk = false;
            }

            if (bOk)
            {
                // Assigns through the Points property, so triangulation and the change
                // notification run as for any other point update.
                this.Points = pointList.ToArray();
            }
            return bOk;
        }

        /// <summary>
        /// Save all polygon series point data to csv file.
        /// </summary>
        /// <param name="fileName">Data file name.</param>
        /// <param name="separator">Point coordinate separator</param>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // Replaces any existing file. The header ends with a trailing field separator, while
            // each data line has exactly two fields, the form LoadFromCSV reads back. File
            // exceptions propagate to the caller. A null point array produces an empty file and
            // still returns true.
            if (File.Exists(fileName))
                File.Delete(fileName);

            bool bOk = false;
            using (StreamWriter sw = File.CreateText(fileName))
            {
                if(this.m_aPoints != null)
                {
                    char cFieldSeparator, cDecimalSeparator;
                    ChartTools.CreateCSVSeparators(separator, out cFieldSeparator, out cDecimalSeparator);

                    //Write the first line which contains column names.
                    sw.WriteLine("\"coordinateX\"" + cFieldSeparator + "\"coordinateY\"" + cFieldSeparator);

                    //Then from the second line samples.
                    int iLen = this.m_aPoints.Length;
                    for (int i = 0; i < iLen; i++)
                    {
                        PointDouble2D aPoint = this.m_aPoints[i];
                        // Each value is formatted with the decimal separator that goes with the
                        // chosen field separator.
                        string text = string.Format( "{0}{1}{2}", 
                            ChartTools.FormatDouble(aPoint.X, cDecimalSeparator), 
                            cFieldSeparator,
                            ChartTools.FormatDouble(aPoint.Y, cDecimalSeparator) );

                        sw.WriteLine(text);
                    }
                
                }

                bOk = true;
            }

            return bOk;
        }
        #endregion

        /// <summary>
        /// Triangulates m_aPoints through MapConverter into a flat list, three points per triangle,
        /// and stores it as m_aPointsTriangulated; the winding output is not used.
        /// </summary>
        private void CalculateTriangles()
        {
            List<PointDouble2D> aTriPoints = new List<PointDouble2D>();

            bool bClockwise = false;

            MapConverter converter = new MapConverter(true);
            converter.TrianglesFromIndexedVertices(this.m_aPoints, aTriPoints, out bClockwise);

            //Set converted point data
            this.m_aPointsTriangulated = aTriPoints.ToArray();
        }

        /// <summary>
        /// For each directed edge, takes the 2D cross product of the edge vector and the vector to
        /// the point, and requires all three to be non-negative, meaning the point lies left of or
        /// on every edge. The triangle must therefore run counter-clockwise with X right and Y up,
        /// and points on an edge count as inside. For example, triangle (0,0),(1,0),(0,1) and point
        /// (0.25,0.25) give 0.25, 0.5 and 0.25.
        /// </summary>
        static bool Inside(double p_x, double p_y,
            double t1x, double t1y, double t2x, double t2y, double t3x, double t3y)
        {

            /* A Point is inside TRIANGLE only if it is on the same side all three
                lines.
                Line 1 : PT1->PT2
                Line 2 : PT2->PT3
                Line 3 : PT3->PT1
            */
            double x1y2 = (t2x - t1x) * (p_y - t1y);
            double y1x2 = (t2y - t1y) * (p_x - t1x);

            double x2y3 = (t3x - t2x) * (p_y - t2y);
            double y2x3 = (t3y - t2y) * (p_x - t2x);

            double x3y1 = (t1x - t3x) * (p_y - t3y);
            double y3x1 = (t1y - t3y) * (p_x - t3x);

            return x1y2 - y1x2 >= 0 && x2y3 - y2x3 >= 0 && x3y1 - y3x1 >= 0;

        }

        /*
        Checks whether the corner formed by the vertices i0, i1 and i2 is an ear:
        it must be convex and no other vertex of the remaining polygon may lie inside it.
        */
        static bool Ear(PointDouble2D[] t, int i0, int i1, int i2, int n, int[] V)
        {

            // The cross product of edges i0→i1 and i0→i2 must reach DEPSILON, which rejects reflex
            // and nearly collinear corners. Vertices with the same coordinates as any of the three
            // corners are skipped, so duplicated points do not block an ear. i0, i1 and i2 index
            // V, not t.
            if (DEPSILON > ((t[V[i1]].X - t[V[i0]].X) * (t[V[i2]].Y - t[V[i0]].Y) - (t[V[i1]].Y - t[V[i0]].Y) * (t[V[i2]].X - t[V[i0]].X)))
                return false;

            for (int p = 0; p < n; p++)
            {
                double x = t[V[p]].X;
                double y = t[V[p]].Y;
                if (x == t[V[i0]].X && y == t[V[i0]].Y) continue;
                if (x == t[V[i1]].X && y == t[V[i1]].Y) continue;
                if (x == t[V[i2]].X && y == t[V[i2]].Y) continue;

                if (Inside(x, y, t[V[i0]].X, t[V[i0]].Y, t[V[i1]].X, t[V[i1]].Y, t[V[i2]].X, t[V[i2]].Y))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Small positive threshold for the convexity test in Ear, compared against double cross
        /// products.
        /// </summary>
        private static float DEPSILON = (float)1e-9;

        /// <summary>
        /// Ear-clipping triangulation that appends each found triangle to r as three points; a
        /// convex quadrilateral yields two triangles, six points. Returns false for fewer than
        /// three vertices (bClockwise untouched) or when no ear can be found, and true once two
        /// vertices remain.
        /// </summary>
        internal static bool SearchEar(PointDouble2D[] t, List<PointDouble2D> r, ref bool bClockwise)
        {

            /* allocate and initialize list of Vertices in polygon */

            int n = t.Length;
            if (n < 3) return false;

            int[] V = new int[n];

            /* we want a counter-clockwise polygon in V */

            if (0 < ChartTools.CalcPolygonArea(t))
            {
                // A positive area keeps the input order and sets bClockwise; otherwise the index
                // list is reversed, so both windings reach Ear in the same orientation.
                bClockwise = true;
                
                for (int v = 0; v < n; v++)
                    V[v] = v;
            }
            else
            {
                bClockwise = false;
                for (int v = 0; v < n; v++)
                    V[v] = (n - 1) - v;
            }
                

            int nv = n;
            // Budget of failed ear attempts, reset to twice the remaining vertex count after each
            // clipped ear; running out means two full rounds found no ear.
            int count = 2 * nv;   /* error detection */
            int trianglecount = 0;
            for (int v = nv - 1; nv > 2; )
            {
                /* if we loop, it is probably a non-simple polygon */
                if (0 >= count--)
                {
                    // When the budget runs out with three vertices left whose first and third
                    // coincide, the leftover is a degenerate triangle and the result still counts
                    // as success.
                    int u = V[0];
                    int vv = V[2];

                    //Last triangle is topmost vertex : u == w.
                    if (nv == 3 && t[u].X == t[vv].X && t[u].Y == t[vv].Y)
                        return true;

                    return false;
                }

                // u1, v and w1 are three consecutive positions in V, wrapping to 0 at nv; each
                // iteration moves one step, so candidate corners are tried around the ring.
                int u1 = v;
                if (nv <= u1)
                    u1 = 0;

                v = u1 + 1;
                if (nv <= v)
                    v = 0;

                int w1 = v + 1;
                if (nv <= w1)
                    w1 = 0;

                if (Ear(t, u1, v, w1, nv, V))
                {
                    // Emits the ear's corners, then removes the middle vertex by shifting later
                    // entries down, so v now refers to the vertex that followed it. For example, V
                    // = [0,1,2,3] with the ear at positions 3, 0, 1 removes vertex 0 and leaves
                    // [1,2,3].
                    int a = V[u1];
                    int b = V[v];
                    int c = V[w1];

                    r.Add(t[a]);
                    r.Add(t[b]);
                    r.Add(t[c]);

                    trianglecount++;
                    int s, bSub;
                    for (s = v, bSub = v + 1; bSub < nv; s++, bSub++)
                        V[s] = V[bSub];

                    nv--;
                    count = 2 * nv;
                }

            }


            return true;
        }
        
        /// <summary>
        /// Returns an empty string, so the series has no text of its own.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        


        //*****************************************************
        //Global properties
        //*****************************************************

        /// <summary>
        /// Antialias area draw
        /// </summary>
        [DefaultValue(false)]
        [Description("Antialias area draw.")]
        public bool Antialias
        {
            get
            {
                return m_bAntialias;
            }
            set
            {
                // Each setter stores the value, then calls ChildPropertyChanged on this series,
                // which forwards the change to the owner.
                m_bAntialias = value;
                ChildPropertyChanged(this, this, PresentationChanged, "");
            }
        }

        /// <summary>
        /// Series title properties as required.
        /// </summary>
        [Description("Series title.")]
        public Titles.PolygonSeriesTitle Title
        {
            get
            {
                return m_title;
            }
            set
            {
                // Title changes are reported with flags 0. ChildPropertyChanged adds no bit here
                // because the relayer is the series itself, not the title.
                SetTitle(value);
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Filling area Surface filling by using predefined colors.
        /// </summary>
        [Description("Polygon fill.")]
        public Fill Fill
        {
            get
            {
                return m_fill;
            }
            set
            {
                // Null restores a default fill before the change is reported.
                SetFill(value);
                ChildPropertyChanged(this, this, PresentationChanged, "");

            }
        }

        /// <summary>
        /// Border style.
        /// </summary>
        [Description("Border style.")]
        public LineStyle Border
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                // Null restores the default black 2-pixel border.
                SetLineStyle(value);
                ChildPropertyChanged(this, this, PresentationChanged, "");
            }
        }

        /// <summary>
        /// Series border visibility.
        /// </summary>
        [DefaultValue(true)]
        [Description("Show border.")]
        public bool BorderVisible
        {
            get
            {
                return m_bBorderVisible;
            }
            set
            {
                // Takes effect on the next Calculate, which builds border bitmaps only while this
                // is true.
                m_bBorderVisible = value;
                ChildPropertyChanged(this, this, PresentationChanged, "");
            }
        }

        //***********
        //Series data
        //***********
        
        /// <summary>
        /// Series data points.
        /// </summary>
        [Description("Series points.")]
        public PointDouble2D[] Points
        {
            get
            {
                return m_aPoints;
            }
            set
            {
                // Triangulates under the data lock before notifying. The array reference is kept
                // as given, so later edits to its elements bypass triangulation until
                // InvalidateData is called.
                SetPoints(value);
                ChildPropertyChanged(this, this, PresentationChanged, "");
            }
        }
        
        /// <summary>
        /// Color to be used with simple highlight.
        /// </summary>
        [Description("Simple highlight color when mouse over.")]
        public Color SimpleHighlightColor
        {
            get
            {
                return m_colorSimpleHighlight;
            }
            set
            {
                m_colorSimpleHighlight = value;
                this.ChildPropertyChanged(this, this, PresentationChanged, "");
            }
        }
        
        
        

        /// <summary>
        /// Draw series behind Axes, Grid lines and Annotations.
        /// </summary>
        [DefaultValue(false)]
        [Description("Draw behind series.")]
        public bool Behind
        {
            get
            {
                return m_bBehind;
            }
            set
            {
                // Reported with flags 0, as Title is.
                m_bBehind = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }


        /// <summary>
        /// Statistics of the series.
        /// </summary>
        [Description("Statistics of the series.")]
        public LineSeriesStat Statistics
        {
            get
            {
                // Values are those from the last Calculate; check StatDataValid before relying on
                // them.
                return this.m_stat;
            }
        }
    }
}

/*
 * Keeps a rectangular grid of IntensityPoint values for an XY chart series and turns it into
 * render buffers. CRB projects every point through m_viewXY.UWB and builds vertices plus two
 * triangles per cell. It stores the surface, cross-triangulated, node, wireframe and contour
 * buffers in one of two sweep-page slots, 0 or 1. Values and colors come from m_data, or from the
 * jagged arrays SGB and TGB after SetValuesData or SetColorsData, read in the order UGB names.
 * With StaticData or DynamicValuesData the surface can go into static buffers (FGB to KGB), which
 * InvalidateValuesDataOnly and InvalidateColorsOnly patch in place; other changes go through
 * InvalidateData, or through CQB, which sets both UFB flags and frees those buffers. BQB and FXC
 * map the pointer back to a grid cell by hit-testing VFB and WFB, and raise MouseTraceCellChanged
 * when the traced cell or its nearest corner changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.Markers;
using Arction.LightningChartUltimate.Styles;
using Arction.LightningChartUltimate.SeriesXY.OrganizingElements;

namespace Arction.LightningChartUltimate.SeriesXY
{

    /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase
    /// 
    /// Intensity serie base.
    /// 
    [Serializable]
    [Description("Intensity series base.")]
    public class IntensitySeriesBase : SeriesBaseXY
    {
        /// <summary>
        /// Read by DRB and QQB to give the legend box its text and color; SetTitle replaces a null
        /// title with a new default one, so the later reads find an object.
        /// </summary>
        internal SeriesTitle m_title;
        internal String m_strUnitsText = global::A.TI.B(897);
        internal String m_strLegendBoxValuesFormat = global::A.TI.B(869);
        internal AxisValueType m_valueType = AxisValueType.Number;
        /// <summary>
        /// Indexed [column, row], that is [x, y]. CRB, CreateWireframe and CalculateContourLines
        /// take GetLength(0) as the column count and GetLength(1) as the row count. It may be null,
        /// and the SizeX and SizeY getters then report 0.
        /// </summary>
        internal IntensityPoint[,] m_data;
        internal IntensityFillStyle m_fillStyle = IntensityFillStyle.Paletted;
        /// <summary>
        /// When set, CRB builds a second index list over the same vertices using the other diagonal
        /// of each cell, and stores it in XFB or YFB, or in JGB or KGB when accelerated.
        /// </summary>
        internal bool m_bUseCrossTriangulating = false;
        internal Color m_toneColor = Color.Black;
        /// <summary>
        /// BQB looks up the cell under the pointer only when this is set and the pointer is over
        /// the series; otherwise the traced cell indices are not updated.
        /// </summary>
        internal bool m_bTraceMouseCell = true;
        internal IntensitySeriesOptimization m_optimization;
        internal ValueRangePalette m_palette;
        /// <summary>
        /// Kept non-negative by the FastContourZoneRange setter, which clamps negative input to 0.
        /// </summary>
        internal double m_dFastContourZoneRange = 1.0d;
        internal SurfaceWireframeType m_wireframeType;
        internal LineStyle m_lineStyleWireframe;
        /// <summary>
        /// Written to each point's Y by CreateNewDataArray and to each point's Value by Clear, so
        /// it touches different fields depending on the path.
        /// </summary>
        internal double m_dInitialValue = 0.0d;
        internal IntensitySeriesStencil m_intensitySeriesStencil;
        /// <summary>
        /// Grid dimensions used for bounds checks, buffer writes and CSV output. SetValuesData and
        /// SetColorsData set them without touching m_data, so they can differ from m_data's
        /// lengths.
        /// </summary>
        internal int m_iSizeX = 0;
        internal int m_iSizeY = 0;
        internal bool m_bShowNodes = false;
        internal ContourLineType m_contourLineType;
        internal LineStyle m_contourLineStyle;

        [NonSerialized]
        internal bool[] UFB = new bool[2] { false, false };
        
        /// <summary>
        /// Surface buffer of sweep page 0; WFB is the page-1 counterpart. It is null when that page
        /// went into static buffers or when no surface was built. IsMouseOver and FXC hit-test
        /// these two fields.
        /// </summary>
        [NonSerialized]
        internal A.U VFB;
        [NonSerialized]
        internal A.U WFB;
        /// <summary>
        /// Cross-triangulated buffer of page 0, with YFB for page 1; it shares the vertex array of
        /// that page's surface buffer.
        /// </summary>
        [NonSerialized]
        internal A.U XFB;
        [NonSerialized]
        internal A.U YFB;
        /// <summary>
        /// Wireframe or dot buffer of page 0, with AGB for page 1, both produced by
        /// CreateWireframe.
        /// </summary>
        [NonSerialized]
        internal A.U ZFB;
        [NonSerialized]
        internal A.U AGB;
        /// <summary>
        /// Contour line buffers of page 0, with CGB for page 1, one entry per traced polyline,
        /// produced by CreateContourLines.
        /// </summary>
        [NonSerialized]
        internal A.U[] BGB;
        [NonSerialized]
        internal A.U[] CGB;  
        /// <summary>
        /// Node marker buffer of page 0, with EGB for page 1, built only when m_bShowNodes is set.
        /// </summary>
        [NonSerialized]
        internal A.U DGB;
        [NonSerialized]
        internal A.U EGB;

        /// <summary>
        /// Static surface buffers from m_rd.LJ for page 0 (FGB) and page 1 (GGB). The buffer
        /// writers patch their values and colors in place, and DisposeStaticBuffers releases them.
        /// </summary>
        [NonSerialized]
        internal A.P FGB;
        [NonSerialized]
        internal A.P GGB;

        /// <summary>
        /// Static index buffers from m_rd.SJ: HGB and IGB hold the surface indices of pages 0 and
        /// 1, JGB and KGB the cross-triangulated ones.
        /// </summary>
        [NonSerialized]
        internal A.Q HGB;
        [NonSerialized]
        internal A.Q IGB;
        [NonSerialized]
        internal A.Q JGB;
        [NonSerialized]
        internal A.Q KGB;

        /// <summary>
        /// Traced cell column (MGB) and row (NGB), and nearest-corner column (OGB) and row (PGB);
        /// -1 means nothing is traced yet. BQB compares them with the values from before FXC ran to
        /// decide whether the traced cell changed.
        /// </summary>
        [NonSerialized]
        internal int MGB = -1;
        [NonSerialized]
        internal int NGB = -1;
        [NonSerialized]
        internal int OGB = -1;
        [NonSerialized]
        internal int PGB = -1;

        [NonSerialized]
        internal int MDB;

        [NonSerialized]
        internal A.U UZ;

        /// <summary>
        /// Contour levels cached by CalculateContourLines. They are set to null whenever data,
        /// values or colors are invalidated, so the next CreateContourLines traces them again from
        /// m_data and the palette.
        /// </summary>
        [NonSerialized]
        internal List<AH> LGB;

        [NonSerialized]
        private int m_iContourGridSizeY;
        [NonSerialized]
        private int m_iContourGridSizeX;

        internal A.BC m_staticSurfaceDrawDataType = global::A.BC.H;

        /// <summary>
        /// SetHeightDataFromBitmap replaces m_data while holding this lock; it is protected, so
        /// derived classes can lock on the same object.
        /// </summary>
        protected object m_lockData = new object();

        /// <summary>
        /// Values grid from SetValuesData. Wherever it is non-null it is read instead of m_data[x,
        /// y].Value, indexed [x][y] for ColumnsRows and [y][x] otherwise. Clear and a non-null Data
        /// assignment set it back to null.
        /// </summary>
        [NonSerialized]
        internal double[][] SGB = null;
        /// <summary>
        /// ARGB color grid from SetColorsData, indexed the same way as SGB. A non-null Data
        /// assignment clears it; Clear does not.
        /// </summary>
        [NonSerialized]
        internal int[][] TGB = null;
        /// <summary>
        /// One order value shared by SGB and TGB, so whichever of SetValuesData or SetColorsData
        /// ran last decides how both arrays are indexed.
        /// </summary>
        [NonSerialized]
        internal IntensityGridValuesDataOrder UGB;

        /// <summary>
        /// One contour level. A holds the palette step value it was traced at, B the polylines in
        /// data coordinates, and C the color they are drawn with.
        /// </summary>
        internal class AH
        {
            internal double A;
            internal List<PointDouble2D[]> B;
            internal Color C;
        }

        public IntensitySeriesBase() { }

        public IntensitySeriesBase(IChartNode owner) : base(owner) { }

        /// <summary>
        /// Drops the cached contour levels and, for an IntensityGridSeries, sets its VGB flag
        /// before the base invalidation runs.
        /// </summary>
        public override void InvalidateData()
        {
            this.LGB = null;
            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).VGB = true;
            base.InvalidateData();
        }

        /// <summary>
        /// Fast way to update intensity grid series range values. This method updated values in internal structures directly and it does not
        /// check if it is necessary in main rendering routine. This method does not help, if number of columns/rows is changed. In that case full data update is needed:
        /// InvalidateData() or Data = IntensityPoint[] method call.
        /// </summary>
        public void InvalidateValuesDataOnly()
        {
            // Without the chart, its view and both CB and DB there is nothing to patch, so the
            // call returns without even a full invalidation.
            if (this.B == null || this.B.m_viewXY == null || this.CB == null || this.DB == null)
            {
                return;
            }

            // Only DynamicValuesData is patched in place; StaticData and every other mode fall
            // back to a full InvalidateData.
            if (this.m_optimization != IntensitySeriesOptimization.DynamicValuesData)
            {
                this.InvalidateData();
                return;
            }

            // CRB fills FGB and GGB only when acceleration applied, so if neither exists there is
            // nothing to patch and a full rebuild is the only route.
            if (FGB == null && GGB == null)
            {
                this.InvalidateData();
                return;
            }

            // The contour lines depend on the values, so the cache is dropped and the
            // CreateContourLines calls below trace them again.
            LGB = null;

            if (FGB != null)
            {
                // Page 0: overwrite the values in place, then rebuild its contour lines projected
                // over CB's current minimum and maximum.
                WriteValuesToBuffer(FGB);

                float values_segment_top;
                float values_segment_height;
                this.DB.GetGraphSegmentTopAndHeight(out values_segment_top, out values_segment_height);

                A.U[] contourLines = CreateContourLines(this.CB.m_dMinimum, this.CB.m_dMaximum, values_segment_top, values_segment_height);
                // A null result means no contour line type is active, and the existing BGB is then
                // kept.
                if (contourLines != null)
                    BGB = contourLines;

                // Only the paletted wireframe and dot types carry data values in their vertices,
                // so only they are regenerated. Passing null colors works because those branches
                // never read colorsArgb.
                if (this.m_wireframeType == SurfaceWireframeType.WireframePaletted ||
                    this.m_wireframeType == SurfaceWireframeType.DotsPaletted)
                {
                    PointFloat[,] points = this.B.m_viewXY.UWB(this.m_data,
                    values_segment_top, values_segment_height, this.CB.m_dMinimum, this.CB.m_dMaximum, this.CB, this.DB);
                    this.ZFB = CreateWireframe(points, this.m_data.GetLength(0), this.m_data.GetLength(1), null);
                }
            }
            if (GGB != null)
            {
                WriteValuesToBuffer(GGB);

                float values_segment_top;
                float values_segment_height;
                this.DB.GetGraphSegmentTopAndHeight(out values_segment_top, out values_segment_height);

                // Page 1 is projected one full CB range further on. With CB from 0 to 10, h is 10,
                // so contours and wireframe are placed over 10 to 20. BQB applies the same shift
                // when orientation is 1.
                double h = this.CB.m_dMaximum - this.CB.m_dMinimum;
                A.U[] contourLines = CreateContourLines(this.CB.m_dMinimum + h, this.CB.m_dMaximum + h, values_segment_top, values_segment_height);
                if (contourLines != null)
                    CGB = contourLines;

                if (this.m_wireframeType == SurfaceWireframeType.WireframePaletted ||
                    this.m_wireframeType == SurfaceWireframeType.DotsPaletted)
                {
                    PointFloat[,] points = this.B.m_viewXY.UWB(this.m_data,
                    values_segment_top, values_segment_height, this.CB.m_dMinimum + h, this.CB.m_dMaximum + h, this.CB, this.DB);
                    this.AGB = CreateWireframe(points, this.m_data.GetLength(0), this.m_data.GetLength(1), null);
                }
            }

            // Both page flags are cleared, the same state CRB leaves after a full rebuild of a
            // page.
            UFB[0] = false;
            UFB[1] = false;

            this.B.KZB();
        }

        /// <summary>
        /// Uses the same guards and fallbacks as InvalidateValuesDataOnly, but rewrites only the
        /// color slot of each vertex in FGB and GGB. Positions, values, wireframe and contour
        /// buffers stay as they are; only the contour cache is dropped.
        /// </summary>
        public void InvalidateColorsOnly()
        {
            if (this.B == null || this.B.m_viewXY == null || this.CB == null || this.DB == null)
            {
                return;
            }

            if (this.m_optimization != IntensitySeriesOptimization.DynamicValuesData)
            {
                this.InvalidateData();
                return;
            }

            if (FGB == null && GGB == null)
            {
                this.InvalidateData();
                return;
            }

            this.LGB = null;

            if (FGB != null)
                WriteColorsToBuffer(FGB);
            if (GGB != null)
                WriteColorsToBuffer(GGB);

            UFB[0] = false;
            UFB[1] = false;

            this.B.KZB();
        }

        /// <summary>
        /// Overwrites one float per grid point inside the locked vertex buffer, starting at byte 24
        /// of the first vertex and moving on by the vertex stride YB.K. Points are visited row by
        /// row, y outer and x inner, the same order CRB used to fill the vertices, so each write
        /// lands in vertex y * m_iSizeX + x.
        /// </summary>
        private void WriteValuesToBuffer(SharpDX.Direct3D9.VertexBuffer buffer)
        {
            if (buffer == null)
                return;

            // If the tag's B is below m_iSizeX * m_iSizeY, the method returns without writing, so
            // a buffer built for a smaller grid is left untouched.
            if (((A.DB)buffer.Tag).B < this.m_iSizeX * this.m_iSizeY)
                return;

            // The tag's A gives the number of bytes locked, which covers the whole range the loop
            // seeks into.
            int bufferSizeBytes = ((A.DB)buffer.Tag).A;

            using (SharpDX.DataStream ds = buffer.Lock(0, bufferSizeBytes, SharpDX.Direct3D9.LockFlags.None))
            {
                int vertexStrideBytes = global::A.YB.K;

                float val;
                // Worked position: with m_iSizeX 3 and a stride of s bytes, point x = 1, y = 2 is
                // vertex 7, so its value goes to byte 24 + 7 * s.
                int counter = 24;

                for (int y = 0; y < m_iSizeY; y++)
                {
                    for (int x = 0; x < m_iSizeX; x++)
                    {
                        // SGB takes precedence over m_data, and UGB chooses [x][y] or [y][x]
                        // indexing.
                        if (this.SGB != null)
                        {
                            if (this.UGB == IntensityGridValuesDataOrder.ColumnsRows)
                                val = (float)this.SGB[x][y];
                            else
                                val = (float)this.SGB[y][x];
                        }
                        else
                            val = (float)this.m_data[x, y].Value;

                        ds.Seek(counter, SeekOrigin.Begin);
                        ds.Write(val);
                        counter += vertexStrideBytes;
                    }
                }

                // Unlock is called explicitly inside the using block, which only disposes the
                // returned stream.
                buffer.Unlock();
            }
        }

        /// <summary>
        /// Walks the grid the same way as WriteValuesToBuffer, but writes a 32-bit ARGB int at byte
        /// 16 of each vertex. The int comes from TGB when it is set, otherwise ConversionRoutines.C
        /// converts m_data[x, y].Color.
        /// </summary>
        private void WriteColorsToBuffer(SharpDX.Direct3D9.VertexBuffer buffer)
        {
            if (buffer == null)
                return;

            if (((A.DB)buffer.Tag).B < this.m_iSizeX * this.m_iSizeY)
                return;

            int bufferSizeBytes = ((A.DB)buffer.Tag).A;

            using (SharpDX.DataStream ds = buffer.Lock(0, bufferSizeBytes, SharpDX.Direct3D9.LockFlags.None))
            {
                int vertexStrideBytes = global::A.YB.K;

                int val;
                int counter = 16;
                for (int y = 0; y < m_iSizeY; y++)
                {
                    for (int x = 0; x < m_iSizeX; x++)
                    {
                        if (this.TGB != null)
                        {
                            if (this.UGB == IntensityGridValuesDataOrder.ColumnsRows)
                                val = this.TGB[x][y];
                            else
                                val = this.TGB[y][x];
                        }
                        else
                            val = ConversionRoutines.C(this.m_data[x, y].Color);

                        ds.Seek(counter, SeekOrigin.Begin);
                        ds.Write(val);
                        counter += vertexStrideBytes;
                    }
                }

                buffer.Unlock();
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::RefreshRenderingData
        /// 
        /// Recalculates the graphics. This method is called always if graph X and Y axis coordinates are changed.
        /// 
        /// * Call this method only if you have many these series in the same graph and render() is not called. Notice also, that GPU acceleration requires this method to be called.
        /// * Otherwise, if only one intensity series is in the graph, it is enough to call render() method, after calling m_lightningChart.setAxisXScroll() method.
        ///
        /// Full signature:
        /// public void RefreshRenderingData(double xAxisMin,double xAxisMax,int sweepPageIndex,float graphSegmentTop,float graphSegmentHeight)
        /// 
        /// Parameters:
        /// 
        /// * <i> xAxisMin </i>: Double. Graph X axis minimum value.
        /// * <i> xAxisMax </i>: Double. Graph X axis maximum value.
        /// * <i> sweepPageIndex </i>: Integer. Sweep page index choice. The sweep page can refer to own buffers. For example, when developing a real time oscilloscope with intensity rendering, the buffer can be used for the old samples (different sweep-page index) and the new samples (sweep-page index of 0). See also: BatchStart() batching method.
        /// * <i> graphSegmentTop </i>: Float. 0(default) = series auto-placed. Graph segment top.
        /// * <i> graphSegmentHeight </i>: Float. 0(default) = series auto-placed. Graph segment height.
        ///
        /// {c:#00A0A0}Example:{/c}
        ///
        /// {code_begin}
        ///
        /// private void butRefreshRenderingData_Click(object sender, EventArgs e)
        ///         {
        ///             //Change X axis scrolling minimum and maximum
        ///             m_lightningChart.ViewXY.XAxes[0].SetRange(0, 100);
        ///             // Refresh rendering data in intensity series also
        ///             m_intensityGridSeries.RefreshRenderingData(m_lightningChart.ViewXY.XAxes[0].Minimum, m_lightningChart.ViewXY.XAxes[0].Maximum, 0, 0, 0);
        ///         }
        ///
        /// {code_end}
        /// 
        public void RefreshRenderingData(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            // Only forwards to CRB, so a call rebuilds every buffer of the given sweep page.
            CRB(xAxisMin, xAxisMax, sweepPageIndex, graphSegmentTop, graphSegmentHeight);
        }

        /// <summary>
        /// Creates the owned sub-objects with their defaults. The palette's UYC runs right after
        /// CreatePalette, as SetPalette and LUC also run it after the palette changes. Mouse-over
        /// highlighting starts as None.
        /// </summary>
        protected override void Construct()
        {
            base.Construct();

            CreateContourLineStyle();
            CreateWireframeLineStyle();
            CreatePalette();
            m_palette.UYC();
            this.m_mouseHighlight = MouseOverHighlight.None;

            CreateTitle();
            CreateStencil();
        }

        private void CreateStencil()
        {
            m_intensitySeriesStencil = new IntensitySeriesStencil(this);
        }

        private void CreateTitle()
        {
            m_title = new SeriesTitle(this);
        }

        /// <summary>
        /// Default palette: minimum -50 and six opaque steps, blue at -10, teal at 10, green at 25,
        /// gold at 35, red at 60 and white at 100. Any steps the new palette started with are
        /// cleared first, so only these remain.
        /// </summary>
        private void CreatePalette()
        {
            m_palette = new ValueRangePalette(this);
            m_palette.m_listSteps.Clear();

            m_palette.m_dMinValue = -50.0d;

            byte alpha = 255;

            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(alpha, Color.Blue)), -10.0d));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(alpha, Color.Teal)), 10.0d));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(alpha, Color.Green)), 25.0d));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(alpha, Color.Gold)), 35.0d));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(alpha, Color.Red)), 60.0d));
            m_palette.m_listSteps.Add(new PaletteStep(m_palette, ConversionRoutines.A(Color.FromArgb(alpha, Color.White)), 100.0d));
        }

        /// <summary>
        /// Contour line default: black, width 1, normal anti-aliasing. CreateContourLines copies
        /// width, pattern and anti-aliasing from it for each polyline.
        /// </summary>
        private void CreateContourLineStyle()
        {
            m_contourLineStyle = new LineStyle(this);
            m_contourLineStyle.m_color = Color.Black;
            m_contourLineStyle.m_enumAntiAliasing = LineAntialias.Normal;
            m_contourLineStyle.m_fWidth = 1.0f;
        }

        private void CreateWireframeLineStyle()
        {
            m_lineStyleWireframe = new LineStyle(this);
            m_lineStyleWireframe.m_color = Color.Black;
            m_lineStyleWireframe.m_enumAntiAliasing = LineAntialias.Normal;
            m_lineStyleWireframe.m_fWidth = 1.0f;
        }

        /// <summary>
        /// Calls Dispose from the finalizer, so the static buffers of both pages are released even
        /// when Dispose was not called.
        /// </summary>
        ~IntensitySeriesBase()
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs base disposal first, then frees the static vertex and index buffers of sweep pages
        /// 0 and 1.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.DisposeStaticBuffers(0);
            this.DisposeStaticBuffers(1);
        }

        /// <summary>
        /// Assigning null does not leave the series without a title: a default one is created. A
        /// given title is re-parented to this series through SetSubNodeOwners.
        /// </summary>
        private void SetTitle(SeriesTitle title)
        {
            this.m_title = title;

            if (this.m_title != null)
            {
                this.m_title.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateTitle();
            }
        }

        /// <summary>
        /// Same null-means-default rule as SetTitle. UYC then runs on whichever palette ends up
        /// assigned.
        /// </summary>
        private void SetPalette(ValueRangePalette palette)
        {
            this.m_palette = palette;

            if (m_palette != null)
            {
                this.m_palette.SetSubNodeOwners(this);
            }
            else
            {
                this.CreatePalette();
            }
            m_palette.UYC();
        }

        /// <summary>
        /// Null is replaced by a new default wireframe style; a given style is re-parented to this
        /// series.
        /// </summary>
        private void SetWireframeLineStyle(LineStyle lineStyle)
        {
            this.m_lineStyleWireframe = lineStyle;

            if (m_lineStyleWireframe != null)
            {
                this.m_lineStyleWireframe.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateWireframeLineStyle();
            }
        }

        /// <summary>
        /// Null is replaced by a new stencil bound to this series; a given stencil is re-parented.
        /// </summary>
        private void SetStencil(IntensitySeriesStencil stencil)
        {
            this.m_intensitySeriesStencil = stencil;

            if (m_intensitySeriesStencil != null)
            {
                this.m_intensitySeriesStencil.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateStencil();
            }
        }

        /// <summary>
        /// Keeps the current row count, then creates or resizes m_data. m_iSizeX is read back from
        /// the array rather than taken from the argument, and grid series get VGB set so they
        /// rebuild.
        /// </summary>
        private void SetSizeXInternal(int sizeX)
        {
            if (m_data == null)
                this.CreateNewDataArray(sizeX, this.m_iSizeY);
            else
                ResizeData(sizeX, this.m_iSizeY);

            m_iSizeX = this.m_data.GetLength(0);

            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).VGB = true;
        }

        private void SetSizeYInternal(int sizeY)
        {
            if (m_data == null)
                this.CreateNewDataArray(this.m_iSizeX, sizeY);
            else
                ResizeData(this.m_iSizeX, sizeY);

            // Zeroed first so that a null m_data leaves the row count at 0 instead of a stale
            // value.
            m_iSizeY = 0;
            if (m_data != null)
                m_iSizeY = this.m_data.GetLength(1);

            if (this is IntensityGridSeries)
                ((IntensityGridSeries)this).VGB = true;
        }

        /// <summary>
        /// Null is replaced by a default black, 1-pixel contour style; a given style is
        /// re-parented.
        /// </summary>
        private void SetContourLineStyle(LineStyle lineStyle)
        {
            this.m_contourLineStyle = lineStyle;

            if (m_contourLineStyle != null)
            {
                this.m_contourLineStyle.SetSubNodeOwners(this);
            }
            else
            {
                this.CreateContourLineStyle();
            }
        }

        /// <summary>
        /// Hands the legend box the title text and reports whether the series is listed there.
        /// </summary>
        internal override bool DRB(out String A)
        {
            A = m_title.m_strTitleText;
            return m_bShowInLegendBox;
        }

        internal override Color QQB()
        {
            return m_title.m_color;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SetValuesData
        /// 
        /// Set intensity series values. This method can be used instead of SizeX, SizeY and Data strcuture when data is given as 2 dimensional double array. Notice: InitialValue parameter is ignored, if this method is used.
        /// 
        /// Full signature:
        /// public bool SetValuesData(double[][] data,IntensityGridValuesDataOrder order)
        /// 
        /// Parameters:
        /// 
        /// * <i> data </i>: Double[][]. Intensity series grid values as 2D array.
        /// * <i> order </i>: IntensityGridValuesDataOrder.. Intensity series grid values data order, [sizeX][sizeY]/[sizeY][sizeX].
        public bool SetValuesData(double[][] data, IntensityGridValuesDataOrder order)
        {
            // Sizes are reset before validation. A null or empty outer array therefore returns
            // false with m_iSizeX and m_iSizeY at 0, UGB already changed and SGB untouched.
            m_iSizeX = 0;
            m_iSizeY = 0;
            this.UGB = order;
            if (data != null)
            {
                // The outer length gives one dimension and data[0] the other; only the first inner
                // array is measured. Example: RowsColumns with 4 inner arrays of 10 gives m_iSizeY
                // 4 and m_iSizeX 10.
                if (order == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    m_iSizeX = data.Length;
                    if (m_iSizeX == 0)
                        return false;
                    m_iSizeY = data[0].Length;
                }
                else
                {
                    m_iSizeY = data.Length;
                    if (m_iSizeY == 0)
                        return false;
                    m_iSizeX = data[0].Length;
                }
            }
            else
                return false;
            // m_data is not touched; readers prefer SGB while it is set, and InvalidateData starts
            // a rebuild.
            SGB = data;

            this.InvalidateData();
            return true;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SetColorsData
        /// 
        /// Set intensity series colors as ARGB value. This method can be used instead of SizeX, SizeY and Data strcuture when data is given as 2 dimensional int array. Notice: InitialValue parameter is ignored, if this method is used.
        /// 
        /// Full signature:
        /// public bool SetColorsData(int[][] colorsArgb,IntensityGridValuesDataOrder order)
        /// 
        /// Parameters:
        /// 
        /// * <i> colorsArgb </i>: Int[][]. Colors for the intensity series grid as 2D array.
        /// * <i> order </i>: IntensityGridValuesDataOrder.. Colors for the intensity series values data order, [sizeX][sizeY]/[sizeY][sizeX].
        public bool SetColorsData(int[][] colorsArgb, IntensityGridValuesDataOrder order)
        {
            // Follows the same sizing and failure rules as SetValuesData, but stores ARGB ints in
            // TGB; UGB is shared, so it also changes how SGB is indexed.
            m_iSizeX = 0;
            m_iSizeY = 0;
            this.UGB = order;
            if (colorsArgb != null)
            {
                if (order == IntensityGridValuesDataOrder.ColumnsRows)
                {
                    m_iSizeX = colorsArgb.Length;
                    if (m_iSizeX == 0)
                        return false;
                    m_iSizeY = colorsArgb[0].Length;
                }
                else
                {
                    m_iSizeY = colorsArgb.Length;
                    if (m_iSizeY == 0)
                        return false;
                    m_iSizeX = colorsArgb[0].Length;
                }
            }
            else
                return false;
            TGB = colorsArgb;

            this.InvalidateData();
            return true;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SetDataValue
        /// 
        /// Set intensity series data value at the given coordinates.
        /// 
        /// Parameters:
        /// 
        /// * <i> columnIndex </i>: Integer. Data column index.
        /// * <i> rowIndex </i>: Integer. Data row index.
        /// * <i> value </i>: Double. Intensity.
        /// * <i> color </i>: Color. Color.
        /// 
        /// {c:#00A0A0}Example:{/c}
        /// 
        /// {code_begin}
        /// for (int j = 0; j < intensityGridSeries1.SizeY; j++)
        /// {
        ///     for (int i = 0; i < intensityGridSeries1.SizeX; i++)
        ///     {
        ///         intensityGridSeries1.SetDataValue(i, j, i, j, Math.Sin(i + j* 26.0 / 100), Color.Red);
        ///     }
        /// }
        /// {code_end}
        public bool SetDataValue(int columnIndex, int rowIndex, double x, double y, double value, Color color)
        {
            // Bounds are checked against m_iSizeX and m_iSizeY. All four fields of the point are
            // overwritten, and no invalidation call is made here.
            if (columnIndex < 0 || columnIndex >= this.m_iSizeX || rowIndex < 0 || rowIndex >= this.m_iSizeY)
            {
                return false;
            }
            else
            {
                this.m_data[columnIndex, rowIndex].X = x;
                this.m_data[columnIndex, rowIndex].Y = y;
                this.m_data[columnIndex, rowIndex].Value = value;
                this.m_data[columnIndex, rowIndex].Color = color;

                return true;
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::GetDataXValue
        /// 
        /// Get intensity series X data value in given coordinates.
        /// 
        /// Parameters:
        /// 
        /// * <i> columnIndex </i>: Integer. Data column index.
        /// * <i> rowIndex </i>: Integer. Data row index.
        /// 
        /// {c:#00A0A0}Example:{/c}
        /// 
        /// {code_begin}
        ///private void intensityGridSeries1_MouseTraceCellChanged(IntensitySeriesBase sender, int mouseX, int mouseY, int newCellColumn, int newCellRow, int nearestDataColumnIndex, int nearestDataRowIndex, IntensityPoint nearestCellCorner, float nearestCellCornerCoordX, float nearestCellCornerCoordY)
        ///{
        ///    m_lightningChart.ViewXY.GraphTitle.Text = "Mouse near cell (column,row,x,y)=(" + nearestDataColumnIndex.ToString() + ","
        ///    + nearestDataRowIndex.ToString() + "," + intensityGridSeries1.GetDataXValue( newCellColumn, newCellRow).ToString() + "," + intensityGridSeries1.GetDataYValue( newCellColumn, newCellRow).ToString() + ")";
        ///}
        /// {code_end}
        public double GetDataXValue(int columnIndex, int rowIndex)
        {
            // Out-of-range indices return 0, which cannot be told apart from a stored X of 0.
            if (columnIndex < 0 || columnIndex >= this.m_iSizeX || rowIndex < 0 || rowIndex >= this.m_iSizeY)
            {
                return 0;
            }
            else
            {
                return m_data[columnIndex, rowIndex].X;
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::GetDataYValue
        /// 
        /// Get intensity series Y data value in given coordinates.
        /// 
        /// Parameters:
        /// 
        /// * <i> columnIndex </i>: Integer. Data column index.
        /// * <i> rowIndex </i>: Integer. Data row index.
        /// 
        /// {c:#00A0A0}Example:{/c}
        /// 
        /// {code_begin}
        /// private void intensityGridSeries1_MouseTraceCellChanged(IntensitySeriesBase sender, int mouseX, int mouseY, int newCellColumn, int newCellRow, int nearestDataColumnIndex, int nearestDataRowIndex, IntensityPoint nearestCellCorner, float nearestCellCornerCoordX, float nearestCellCornerCoordY)
        ///{
        ///    m_lightningChart.ViewXY.GraphTitle.Text = "Mouse near cell (column,row,x,y)=(" + nearestDataColumnIndex.ToString() + ","
        ///    + nearestDataRowIndex.ToString() + "," + intensityGridSeries1.GetDataXValue( newCellColumn, newCellRow).ToString() + "," + intensityGridSeries1.GetDataYValue( newCellColumn, newCellRow).ToString() + ")";
        ///}
        /// {code_end}
        public double GetDataYValue(int columnIndex, int rowIndex)
        {
            // Out-of-range indices return 0, just as in GetDataXValue.
            if (columnIndex < 0 || columnIndex >= this.m_iSizeX || rowIndex < 0 || rowIndex >= this.m_iSizeY)
            {
                return 0;
            }
            else
            {
                return m_data[columnIndex, rowIndex].Y;
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::GetDataValue
        /// 
        /// Get data value in given coordinates.
        /// 
        /// Parameters:
        /// 
        /// * <i> columnIndex </i>: Integer. Data column index.
        /// * <i> rowIndex </i>: Integer. Data row index.
        ///
        /// {c:#00A0A0}Example:{/c}
        ///
        /// {code_begin}
        /// private void intensityGridSeries1_MouseTraceCellChanged(IntensitySeriesBase sender, int mouseX, int mouseY, int newCellColumn, int newCellRow, int nearestDataColumnIndex, int nearestDataRowIndex, IntensityPoint nearestCellCorner, float nearestCellCornerCoordX, float nearestCellCornerCoordY)
        ///{
        ///    m_lightningChart.ViewXY.GraphTitle.Text = "Mouse near cell (column,row,value)=(" 
        ///    + nearestDataColumnIndex.ToString() + "," + nearestDataRowIndex.ToString() + "," 
        ///    + intensityGridSeries1.GetDataValue( newCellColumn, newCellRow).ToString() + ")";
        ///}
        ///
        /// {code_end}
        public double GetDataValue(int columnIndex, int rowIndex)
        {
            // Out-of-range indices return 0; SGB is not consulted, only m_data.
            if (columnIndex < 0 || columnIndex >= this.m_iSizeX || rowIndex < 0 || rowIndex >= this.m_iSizeY)
            {
                return 0;
            }
            else
            {
                return m_data[columnIndex, rowIndex].Value;
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::GetDataColor
        /// 
        /// Get data color in given coordinates.
        /// 
        /// Parameters:
        /// 
        /// * <i> columnIndex </i>: Integer. Data column index.
        /// * <i> rowIndex </i>: Integer. Data row index.
        /// 
        /// {c:#00A0A0}Example:{/c}
        /// 
        /// {code_begin}
        ///private void intensityGridSeries1_MouseTraceCellChanged(IntensitySeriesBase sender, int mouseX, int mouseY, int newCellColumn, int newCellRow, int nearestDataColumnIndex, int nearestDataRowIndex, IntensityPoint nearestCellCorner, float nearestCellCornerCoordX, float nearestCellCornerCoordY)
        ///{
        ///    m_lightningChart.ViewXY.GraphTitle.Text = "Mouse near cell (column,row,color)=(" + nearestDataColumnIndex.ToString() + "," + nearestDataRowIndex.ToString() + "," +
        ///    intensityGridSeries1.GetDataColor( newCellColumn, newCellRow).ToString() + ")";
        ///}
        /// {code_end}
        public Color GetDataColor(int columnIndex, int rowIndex)
        {
            // Out-of-range indices give opaque black rather than an exception.
            if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeY)
            {
                Color a = Color.FromArgb(255, 0, 0, 0);
                return a;
            }
            else
            {
                return m_data[columnIndex, rowIndex].Color;
            }
        }

        /// <summary>
        /// Resets every existing point's Value to m_dInitialValue and its Color to the converted
        /// tone color, keeping X and Y. SGB is dropped but TGB is kept. CQB then sets both page
        /// flags and frees the static buffers.
        /// </summary>
        public override void Clear()
        {
            if (m_data != null)
            {
                int Rows = 0;
                int Columns = m_data.GetLength(0);
                // Rows is read only when there are columns, so a zero-column array leaves both
                // loops empty.
                if (Columns > 0)
                {
                    Rows = m_data.GetLength(1);
                }

                // The tone color is converted once, outside the loops, and then shared by every
                // point.
                Color c = ConversionRoutines.A(this.m_toneColor);

                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        m_data[j, i].Value = this.m_dInitialValue;
                        m_data[j, i].Color = c;
                    }
                }

                this.SGB = null;
            }
            CQB();
            ChildPropertyChanged(this, this, 0u, "");
        }

        internal override void CQB()
        {
            // Non-serialized fields skip their initializers during deserialization, so the flag
            // array can be null here and is recreated.
            if (UFB == null)
                UFB = new bool[2] { false, false };

            // Both pages are marked before their static buffers are freed, for page 0 and page 1
            // alike.
            UFB[0] = true;
            UFB[1] = true;

            DisposeStaticBuffers(0);
            DisposeStaticBuffers(1);
        }

        internal override void RQB()
        {
            base.RQB();
            // Drops UZ after the base step.
            UZ = null;
        }

        /// <summary>
        /// Reruns UYC on the palette when one is assigned; without a palette it does nothing.
        /// </summary>
        internal void LUC()
        {
            if (this.m_palette != null)
            {
                this.m_palette.UYC();
            }
        }

        /// <summary>
        /// Arguments, as BQB fills them: pointer position, traced cell column and row, nearest data
        /// corner column and row, that corner's point, and its screen coordinates.
        /// </summary>
        [Description("Delegate for MouseTraceCellChanged event.")]
        public delegate void MouseTraceCellChangedHandler(IntensitySeriesBase sender, int mouseX, int mouseY, int newCellColumn, int newCellRow, int nearestDataColumnIndex, int nearestDataRowIndex, IntensityPoint nearestCellCorner, float nearestCellCornerCoordX, float nearestCellCornerCoordY);

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::MouseTraceCellChanged
        /// 
        /// Mouse has been moved to over different intensity series cell.
        /// 
        /// 
        [Description("Mouse has been moved to over different intensity series cell.")]
        public virtual event MouseTraceCellChangedHandler MouseTraceCellChanged;

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::CreateNewDataArray
        /// 
        /// Create a new data array for this series. Old data array is removed. Items are filled with the default value.
        /// 
        public virtual void CreateNewDataArray(int sizeX, int sizeY)
        {
            // Replaces m_data outright. Each point gets Y = m_dInitialValue and Color = the
            // converted tone color, while X and Value stay at their default 0. A size of 0 in
            // either direction gives an empty array and empty loops.
            this.m_data = new IntensityPoint[sizeX, sizeY];

            Color tempColor = ConversionRoutines.A(this.m_toneColor);

            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    this.m_data[x, y].Y = this.m_dInitialValue;
                    this.m_data[x, y].Color = tempColor;
                }
            }

            // Sizes are set from the arguments after filling, keeping m_iSizeX and m_iSizeY equal
            // to the new array's lengths.
            this.m_iSizeX = sizeX;
            this.m_iSizeY = sizeY;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::GetMinimumsAndMaximums
        /// 
        /// Get intensity series minimum and maximum values.
        /// 
        /// Parameters:
        /// 
        /// * <i> minX </i>: Minimum X value.
        /// * <i> maxX </i>: Maximum X value.
        /// * <i> minY </i>: Minimum Y value.
        /// * <i> maxY </i>: Maximum Y value.
        /// * <i> minValue </i>: Minimum value.
        /// * <i> maxValue </i>: Maximum value.
        /// 
        public virtual bool GetMinimumsAndMaximums(out double minX, out double maxX, out double minY, out double maxY, out double minValue, out double maxValue)
        {
            // The base version reports no data: every output is 0 and the result is false.
            minX = 0;
            maxX = 0;
            minY = 0;
            maxY = 0;
            minValue = 0;
            maxValue = 0;

            return false;
        }

        /// <summary>
        /// Keeps the overlapping block of old and new sizes. Example: going from 4x3 to 2x5 keeps x
        /// 0..1 and y 0..2. The overlap is copied out and a new array is made with
        /// CreateNewDataArray, which sets the initial Y and the tone color everywhere. Y is then
        /// restored for every series, X and Value only for an IntensityMeshSeries.
        /// </summary>
        private void ResizeData(int sizeX, int sizeY)
        {
            int sizeXOld = 0;
            int sizeYOld = 0;
            if (this.m_data != null)
            {
                sizeXOld = this.m_data.GetLength(0);
                sizeYOld = this.m_data.GetLength(1);
            }

            // Same dimensions keep the existing array and its contents unchanged.
            if (sizeX == sizeXOld && sizeY == sizeYOld)
                return;

            IntensityPoint[,] dataOld = new IntensityPoint[sizeXOld, sizeYOld];

            int y_end = sizeY;
            if (sizeYOld < y_end)
                y_end = sizeYOld;
            int x_end = sizeX;
            if (sizeXOld < x_end)
                x_end = sizeXOld;
            for (int y = 0; y < y_end; y++)
            {
                for (int x = 0; x < x_end; x++)
                {
                    dataOld[x, y].X = this.m_data[x, y].X;
                    dataOld[x, y].Y = this.m_data[x, y].Y;
                    dataOld[x, y].Value = this.m_data[x, y].Value;
                }
            }

            this.CreateNewDataArray(sizeX, sizeY);

            for (int y = 0; y < y_end; y++)
            {
                for (int x = 0; x < x_end; x++)
                {
                    this.m_data[x, y].Y = dataOld[x, y].Y;
                }
            }

            if (this is IntensityMeshSeries)
            {
                for (int y = 0; y < y_end; y++)
                {
                    for (int x = 0; x < x_end; x++)
                    {
                        this.m_data[x, y].X = dataOld[x, y].X;
                        this.m_data[x, y].Value = dataOld[x, y].Value;
                    }
                }
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SetSize
        /// 
        /// Set grid size. Apply one of these defining methods:
        /// * Set size and InitialValue parameters
        /// * Set InitialValue parameter and then Data array
        /// 
        /// Full signature:
        /// public void SetSize(int sizeX,int sizeY)
        /// 
        /// Parameters:
        /// 
        /// * <i> sizeX </i>: Grid size in X dimension.
        /// * <i> sizeY </i>: Grid size in Y dimension.
        public void SetSize(int sizeX, int sizeY)
        {
            // Negative sizes clamp to 0.
            if (sizeX < 0)
                sizeX = 0;
            if (sizeY < 0)
                sizeY = 0;

            int sizeXOld = this.m_iSizeX;
            int sizeYOld = this.m_iSizeY;

            if (this.m_data == null)
                this.CreateNewDataArray(sizeX, sizeY);
            else
                this.ResizeData(sizeX, sizeY);

            // Sizes are read back from the array, so later comparisons see the real dimensions.
            if (m_data != null)
            {
                this.m_iSizeX = this.m_data.GetLength(0);
                this.m_iSizeY = this.m_data.GetLength(1);
            }

            // Flag 32 is sent only when the dimensions actually differ from the old m_iSizeX and
            // m_iSizeY.
            if (this.m_iSizeX != sizeXOld || this.m_iSizeY != sizeYOld)
            {
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        ///Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase.DisposeStaticBuffers(int)
        ///void  DisposeStaticBuffers (Int32 sweepPageIndex)
        ///
        /// Dispose static buffers.
        /// 
        /// Parameters:
        /// 
        /// * <i> sweepPageIndex </i>: Sweep page index.
        protected void DisposeStaticBuffers(int sweepPageIndex)
        {
            // Page 0 owns FGB, HGB and JGB; any other index means GGB, IGB and KGB, matching where
            // CRB stores them. Each buffer is disposed and then nulled, so a second call does
            // nothing.
            if (sweepPageIndex == 0)
            {
                if (this.FGB != null)
                {
                    this.FGB.Dispose();
                    this.FGB = null;
                }

                if (this.HGB != null)
                {
                    this.HGB.Dispose();
                    this.HGB = null;
                }

                if (this.JGB != null)
                {
                    this.JGB.Dispose();
                    this.JGB = null;
                }

            }
            else
            {
                if (this.GGB != null)
                {
                    this.GGB.Dispose();
                    this.GGB = null;
                }

                if (this.IGB != null)
                {
                    this.IGB.Dispose();
                    this.IGB = null;
                }


                if (this.KGB != null)
                {
                    this.KGB.Dispose();
                    this.KGB = null;
                }

            }
        }

        /// <summary>
        /// Scales value linearly so that range maps to int.MaxValue + 1. Example: value 0.25 with
        /// range 1 gives 0.25 * 2147483648 = 536870912.
        /// </summary>
        internal static int ZWC(double value, double range)
        {
            double yy = value * (int.MaxValue + 1.0d) / range;
            if (yy > (double)int.MaxValue + 1.0d)
                yy = (double)int.MaxValue + 1.0d;
            return (int)yy;
        }

        /// <summary>
        /// Rebuilds every render buffer of one sweep page. It clears the page with EXC and projects
        /// all points through UWB. It builds vertices and triangle indices when a surface buffer is
        /// needed and hands them to static buffers when acceleration applies. Then it adds
        /// wireframe and contour lines and clears the page's UFB flag.
        /// </summary>
        internal virtual void CRB(double xAxisMin, double xAxisMax, int sweepPageIndex, float graphSegmentTop, float graphSegmentHeight)
        {
            int pointsSizeX = 0;
            int pointsSizeY = 0;
            // EXC runs before the guards, so any early return leaves this page with no buffers at
            // all.
            this.EXC(sweepPageIndex);
            A.U surfaceBuffer = null;
            A.U crossBuffer = null;
            A.U nodesBuffer = null;

            if (this.m_iAssignYAxisIndex < 0 || this.B == null || this.B.m_rd == null || this.B.m_viewXY == null ||
                this.CB == null || this.DB == null)
                return;

            if (this.m_data == null)
                return;

            pointsSizeX = this.m_data.GetLength(0);
            pointsSizeY = this.m_data.GetLength(1);

            // Example: a 3x3 grid gives dx = dy = 2 cells per direction, 9 vertices,
            // indices_length 8 triangles and 24 indices.
            int dx = pointsSizeX - 1;
            int dy = pointsSizeY - 1;
            int cellCountX2 = pointsSizeX * pointsSizeY;
            int indices_length = dx * dy * 2;

            // A grid with a single row or column has no cells. The page flag is cleared and
            // nothing is built.
            if(indices_length == 0)
            {
                this.UFB[sweepPageIndex] = false;
                return;
            }

            bool fitsGpu = this.CheckSurfaceSizeForGPU(pointsSizeX, pointsSizeY);

            // Static buffers are used only in the StaticData and DynamicValuesData modes, and only
            // when the index count fits m_rd.JE. Mouse interaction turns this off so that VFB and
            // WFB keep their vertices for hit-testing in IsMouseOver and FXC.
            bool accelerate = (this.m_optimization == IntensitySeriesOptimization.StaticData ||
            this.m_optimization == IntensitySeriesOptimization.DynamicValuesData) &&
            fitsGpu;

            if (this.m_bMouseInteraction)
                accelerate = false;

            int[] colorsArgb = null;
            // The fast zone contour types need per-vertex values, so they force the surface buffer
            // to be built below.
            bool temp = (this.m_contourLineType == ContourLineType.FastColorZones || 
                this.m_contourLineType == ContourLineType.FastPalettedZones);
            // Per-point colors are gathered when the fill or the wireframe takes colors from the
            // source points. The order is y outer and x inner, so entry i = y * pointsSizeX + x,
            // the layout CreateWireframe indexes into.
            if (m_fillStyle == IntensityFillStyle.FromSurfacePoints ||
                m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored ||
                m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
            {
                colorsArgb = new int[cellCountX2];

                int i = 0;
                for (int y = 0; y < pointsSizeY; y++)
                {
                    for (int x = 0; x < pointsSizeX; x++)
                    {
                        IntensityPoint dataPoint = m_data[x, y];
                        if (TGB != null)
                        {
                            if (UGB == IntensityGridValuesDataOrder.ColumnsRows) 
                                colorsArgb[i] = TGB[x][y];
                            else
                                colorsArgb[i] = TGB[y][x];
                        }
                        else
                            colorsArgb[i] = ConversionRoutines.C(dataPoint.Color);
                        i++;
                    }
                }
            }

            // A surface buffer is built unless the fill is Paletted with no fast zones and no
            // mouse interaction; in that case surfaceBuffer stays null and so does this page's VFB
            // or WFB.
            bool adjustColorsByHeightValues = (m_fillStyle != IntensityFillStyle.Paletted || temp || m_bMouseInteraction);

            PointFloat[,] points = this.B.m_viewXY.UWB(this.m_data, graphSegmentTop, graphSegmentHeight, xAxisMin, xAxisMax, this.CB, this.DB);

            if (adjustColorsByHeightValues)
            {
                int i;

                surfaceBuffer = new A.U();
                surfaceBuffer.H = new A.YB[cellCountX2];
                surfaceBuffer.A = global::A.BC.H;

                // Toned and Paletted fills start with the tone color in every vertex;
                // FromSurfacePoints overwrites each vertex color below.
                if (m_fillStyle == IntensityFillStyle.Toned || m_fillStyle == IntensityFillStyle.Paletted)
                {
                    int tone = m_toneColor.ToArgb();
                    for (i = 0; i < cellCountX2; i++)
                    {
                        surfaceBuffer.H[i].H = tone;
                    }
                }

                bool useSurfacePointColors = m_fillStyle == IntensityFillStyle.FromSurfacePoints;

                i = 0;
                for (int y = 0; y < pointsSizeY; y++)
                {
                    for (int x = 0; x < pointsSizeX; x++)
                    {
                        IntensityPoint dataPoint = m_data[x, y];

                        // Each vertex takes its screen position from points and G = 1. J gets the
                        // data value, SGB first, and H gets the point's color when the fill uses
                        // surface point colors.
                        surfaceBuffer.H[i].B = points[x, y].X;
                        surfaceBuffer.H[i].C = points[x, y].Y;
                        surfaceBuffer.H[i].G = 1;

                        if (this.SGB != null)
                        {
                            if (this.UGB == IntensityGridValuesDataOrder.ColumnsRows)
                                surfaceBuffer.H[i].J = (float)SGB[x][y];
                            else
                                surfaceBuffer.H[i].J = (float)SGB[y][x];
                        }
                        else
                            surfaceBuffer.H[i].J = (float)dataPoint.Value;

                        if (useSurfacePointColors)
                        {
                            if (TGB != null)
                            {
                                if (UGB == IntensityGridValuesDataOrder.ColumnsRows)
                                    surfaceBuffer.H[i].H = TGB[x][y];
                                else
                                    surfaceBuffer.H[i].H = TGB[y][x];
                            }
                            else
                                surfaceBuffer.H[i].H = colorsArgb[i];
                        }
                        i++;
                    }
                }

                int k = 0;
                // Three indices per triangle. The 3x3 example gives 8 * 3 = 24.
                int index_count_comp = indices_length * 3;
                uint[] surfaceIndices = new uint[index_count_comp];
                uint[] crossIndices = null;

                #region Create Indices For Surface

                // In the two static modes, an index count above m_rd.JE raises a performance
                // warning; the build still goes on, with fitsGpu false.
                if (this.m_optimization == IntensitySeriesOptimization.StaticData || this.m_optimization == IntensitySeriesOptimization.DynamicValuesData)
                {
                    if (index_count_comp > this.B.m_rd.JE)
                    {
                        this.B.XBC(ErrorType.PerformanceWarning, this, string.Format(global::A.TI.B(39090), index_count_comp, this.B.m_rd.JE), "", false);
                    }
                }
                var isReversed = this.CB.m_bReversed;
                // Each cell gets two triangles from vertices numbered j * pointsSizeX + ix. When
                // CB.m_bReversed is set, the second and third index of each triangle are swapped,
                // which reverses its winding. For cell (0,0) of a 3x3 grid the normal order is
                // 0,1,3 and 3,1,4, and the reversed order is 0,3,1 and 3,4,1.
                if (isReversed)
                {
                    for (int j = 0; j < dy; j++)
                    {
                        for (int ix = 0; ix < dx; ix++)
                        {
                            surfaceIndices[k] = (uint)(j * pointsSizeX + ix);
                            surfaceIndices[k + 3] = (uint)((j + 1) * pointsSizeX + ix);

                            surfaceIndices[k + 2] = (uint)(j * pointsSizeX + ix + 1);
                            surfaceIndices[k + 1] = (uint)((j + 1) * pointsSizeX + ix);

                            surfaceIndices[k + 5] = (uint)(j * pointsSizeX + ix + 1);
                            surfaceIndices[k + 4] = (uint)((j + 1) * pointsSizeX + ix + 1);

                            // Six indices per cell in row-major cell order; FXC relies on this
                            // layout to turn a hit triangle back into a cell.
                            k += 6;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < dy; j++)
                    {
                        for (int ix = 0; ix < dx; ix++)
                        {
                            surfaceIndices[k] = (uint)(j * pointsSizeX + ix);
                            surfaceIndices[k + 3] = (uint)((j + 1) * pointsSizeX + ix);

                            surfaceIndices[k + 1] = (uint)(j * pointsSizeX + ix + 1);
                            surfaceIndices[k + 2] = (uint)((j + 1) * pointsSizeX + ix);

                            surfaceIndices[k + 4] = (uint)(j * pointsSizeX + ix + 1);
                            surfaceIndices[k + 5] = (uint)((j + 1) * pointsSizeX + ix + 1);

                            k += 6;
                        }
                    }
                }

                k = 0;
                // The cross list splits each cell along the other diagonal. For cell (0,0) of a
                // 3x3 grid that gives 0,1,4 and 0,4,3, or 0,4,1 and 0,3,4 when reversed.
                if (m_bUseCrossTriangulating)
                {
                    crossIndices = new uint[index_count_comp];
                        
                    if (isReversed)
                    {
                        for (int j = 0; j < dy; j++)
                        {
                            for (int ix = 0; ix < dx; ix++)
                            {
                                crossIndices[k] = (uint)(j * pointsSizeX + ix);
                                crossIndices[k + 3] = (uint)(j * pointsSizeX + ix);

                                crossIndices[k + 2] = (uint)(j * pointsSizeX + ix + 1);

                                crossIndices[k + 1] = (uint)((j + 1) * pointsSizeX + ix + 1);
                                crossIndices[k + 5] = (uint)((j + 1) * pointsSizeX + ix + 1);

                                crossIndices[k + 4] = (uint)((j + 1) * pointsSizeX + ix);

                                k += 6;
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < dy; j++)
                        {
                            for (int ix = 0; ix < dx; ix++)
                            {
                                crossIndices[k] = (uint) (j * pointsSizeX + ix);
                                crossIndices[k + 3] = (uint) (j * pointsSizeX + ix);

                                crossIndices[k + 1] = (uint) (j * pointsSizeX + ix + 1);

                                crossIndices[k + 2] = (uint) ((j + 1) * pointsSizeX + ix + 1);
                                crossIndices[k + 4] = (uint) ((j + 1) * pointsSizeX + ix + 1);

                                crossIndices[k + 5] = (uint) ((j + 1) * pointsSizeX + ix);

                                k += 6;
                            }
                        }
                    }
                }
                #endregion

                // When m_rd.IE equals T.B the index array is kept as is in K; otherwise YH.T
                // converts it into J.
                if (this.B.m_rd.IE == global::A.T.B)
                {
                    surfaceBuffer.K = surfaceIndices;
                }
                else
                {
                    surfaceBuffer.J = global::A.YH.T(surfaceIndices);
                }

                // The vertex array is taken before YH.G may replace surfaceBuffer, so the cross
                // buffer below shares the original vertices.
                A.YB[] vertices = surfaceBuffer.H;

                // Grids whose index count does not fit m_rd.JE are passed through YH.G before use.
                if (!fitsGpu)
                {
                    surfaceBuffer = global::A.YH.G(surfaceBuffer, false);
                }

                if (m_bUseCrossTriangulating)
                {
                    crossBuffer = new A.U();
                    crossBuffer.H = vertices;
                    crossBuffer.A = global::A.BC.H;
                    if (this.B.m_rd.IE == global::A.T.B)
                    {
                        crossBuffer.K = crossIndices;
                    }
                    else
                    {
                        crossBuffer.J = global::A.YH.T(crossIndices);
                    }
                    if (!fitsGpu)
                    {
                        crossBuffer = global::A.YH.G(crossBuffer, false);
                    }
                }

                // Page 0 goes to FGB, HGB and JGB, other pages to GGB, IGB and KGB, with the
                // previous buffer passed in each time. surfaceBuffer is then nulled, so VFB or WFB
                // stays null for an accelerated page.
                if (accelerate)
                {
                    if (sweepPageIndex == 0)
                    {
                        this.FGB = this.B.m_rd.LJ(this.FGB, surfaceBuffer, false, out MDB);
                        this.HGB = this.B.m_rd.SJ(this.HGB, surfaceBuffer, false);

                        if (m_bUseCrossTriangulating)
                            this.JGB = this.B.m_rd.SJ(this.JGB, crossBuffer, false);
                    }
                    else
                    {
                        this.GGB = this.B.m_rd.LJ(this.GGB, surfaceBuffer, false, out MDB);
                        this.IGB = this.B.m_rd.SJ(this.IGB, surfaceBuffer, false);

                        if (m_bUseCrossTriangulating)
                            this.KGB = this.B.m_rd.SJ(this.KGB, crossBuffer, false);
                    }

                    m_staticSurfaceDrawDataType = global::A.BC.H;
                    surfaceBuffer = null;
                }

                // Nodes are 5x5 rectangles with white fill and black border. Without source colors
                // every node gets white in the color array.
                if (m_bShowNodes)
                {
                    PointShapeStyle nodeStyle = new PointShapeStyle(null,
                        Shape.Rectangle,
                        Color.White,
                        Color.Black,
                        Color.Gray,
                        Color.Black,
                        5f, 5f, 0f, 45f,
                        GradientFillPoint.Edge, Direction.Down,
                        null
                        );

                    // The 2D point grid is flattened for SH.
                    PointFloat[] points1D = ChartTools.Convert2DArrayTo1D<PointFloat>(points);

                    if (colorsArgb == null)
                    {
                        colorsArgb = new int[cellCountX2];
                        int c1 = Color.White.ToArgb();
                        for (int n = 0; n < cellCountX2; n++)
                        {
                            colorsArgb[n] = c1;
                        }
                    }

                    nodesBuffer = this.B.m_rd.SH(points1D, nodeStyle, colorsArgb);
                }
            }

            // Page 0 results go to VFB, XFB and DGB, any other page to WFB, YFB and EGB.
            if (sweepPageIndex == 0)
            {
                this.VFB = surfaceBuffer;
                this.XFB = crossBuffer;
                this.DGB = nodesBuffer;
            }
            else
            {
                this.WFB = surfaceBuffer;
                this.YFB = crossBuffer;
                this.EGB = nodesBuffer;
            }

            // Uses the same screen points and colors as the surface. A null result, when no
            // wireframe type is set, leaves the field at the null EXC put there.
            A.U wireframe = CreateWireframe(points, pointsSizeX, pointsSizeY, colorsArgb);

            if (wireframe != null)
            {
                if (sweepPageIndex == 0)
                {
                    this.ZFB = wireframe;
                }
                else
                {
                    this.AGB = wireframe;
                }
            }

            // Contour lines are projected over the x range passed in rather than CB's own range; a
            // null result keeps the field null.
            A.U[] contourLines = CreateContourLines(xAxisMin, xAxisMax, graphSegmentTop, graphSegmentHeight);

            if (contourLines != null)
            {
                if (sweepPageIndex == 0)
                    this.BGB = contourLines;
                else
                    this.CGB = contourLines;
            }

            // The page flag is cleared only after the full rebuild has finished.
            this.UFB[sweepPageIndex] = false;
        }

        internal System.Drawing.Drawing2D.DashStyle AXC(LinePattern pattern)
        {
            if (pattern == LinePattern.Dash)
                return System.Drawing.Drawing2D.DashStyle.Dash;

            if (m_lineStyleWireframe.m_enumPattern == LinePattern.DashDot)
                return System.Drawing.Drawing2D.DashStyle.DashDot;

            if (m_lineStyleWireframe.m_enumPattern == LinePattern.Dot)
                return System.Drawing.Drawing2D.DashStyle.Dot;

            return System.Drawing.Drawing2D.DashStyle.Solid;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::InvalidateStencil
        /// 
        /// Invalidates the current stencil mask.
        /// 
        public void InvalidateStencil()
        {
            // Runs UPC on the stencil when one is assigned; otherwise nothing happens.
            if (m_intensitySeriesStencil != null)
            {
                m_intensitySeriesStencil.UPC();
            }
        }

        /// <summary>
        /// Builds a wireframe or dot buffer from screen points, or returns null when the type
        /// matches no branch. Wireframe types emit one segment between each pair of neighbouring
        /// points; dot types emit one vertex per point. colorsArgb is read only for the
        /// source-point-colored types.
        /// </summary>
        private A.U CreateWireframe(PointFloat[,] points, int sizeX, int sizeY, int[] colorsArgb)
        {
            if (this.B == null || this.B.m_rd == null)
                return null;

            // Source-colored types take per-endpoint colors from colorsArgb; the other types use
            // the line color or the data value.
            bool temp = (m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType.DotsSourcePointColored);

            A.U wireframe = null;

            if (m_wireframeType == SurfaceWireframeType.Wireframe || m_wireframeType == SurfaceWireframeType.WireframePaletted || m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored)
            {
                int lineColor = m_lineStyleWireframe.m_color.ToArgb();

                // Lines wider than 1 pixel or with a pattern are emitted as plain coordinate pairs
                // together with the LineStyle (kind BC.C), whatever the palette or source color
                // setting.
                if (m_lineStyleWireframe.m_fWidth > 1.0f || m_lineStyleWireframe.m_enumPattern != LinePattern.Solid)
                {
                    wireframe = new A.U();

                    wireframe.A = global::A.BC.C;
                    wireframe.G = m_lineStyleWireframe;

                    // Segment count: sizeY rows of sizeX - 1 horizontal segments plus sizeX
                    // columns of sizeY - 1 vertical ones. A 3x3 grid gives 3*2 + 3*2 = 12 segments
                    // and 24 endpoints. Horizontal segments are written first, row by row, then
                    // vertical ones column by column.
                    int lineCount = sizeY * (sizeX - 1) + sizeX * (sizeY - 1);
                    wireframe.F = new SharpDX.Vector2[lineCount * 2];

                    int counter = 0;
                    for (int y = 0; y < sizeY; y++)
                    {
                        for (int x = 1; x < sizeX; x++)
                        {
                            wireframe.F[counter].X = points[x - 1, y].X;
                            wireframe.F[counter].Y = points[x - 1, y].Y;
                            wireframe.F[counter + 1].X = points[x, y].X;
                            wireframe.F[counter + 1].Y = points[x, y].Y;

                            counter += 2;
                        }
                    }
                    for (int x = 0; x < sizeX; x++)
                    {
                        for (int y = 1; y < sizeY; y++)
                        {
                            wireframe.F[counter].X = points[x, y - 1].X;
                            wireframe.F[counter].Y = points[x, y - 1].Y;
                            wireframe.F[counter + 1].X = points[x, y].X;
                            wireframe.F[counter + 1].Y = points[x, y].Y;
                            counter += 2;
                        }
                    }
                }
                else if (m_wireframeType == SurfaceWireframeType.WireframePaletted)
                {
                    // Paletted wireframe: each endpoint carries its data value in J, with G = 1,
                    // like the surface vertices.
                    wireframe = new A.U();
                    wireframe.A = global::A.BC.A;

                    int count = sizeY * (sizeX - 1) + sizeX * (sizeY - 1);
                    A.YB[] vertices = new A.YB[count * 2];

                    int counter = 0;
                    for (int y = 0; y < sizeY; y++)
                    {
                        for (int x = 1; x < sizeX; x++)
                        {
                            vertices[counter].B = points[x - 1, y].X;
                            vertices[counter].C = points[x - 1, y].Y;
                            vertices[counter].G = 1f;
                            vertices[counter].J = (float)m_data[x - 1, y].Value;

                            vertices[counter + 1].B = points[x, y].X;
                            vertices[counter + 1].C = points[x, y].Y;
                            vertices[counter + 1].G = 1f;
                            vertices[counter + 1].J = (float)m_data[x, y].Value;

                            counter += 2;
                        }
                    }
                    for (int x = 0; x < sizeX; x++)
                    {
                        for (int y = 1; y < sizeY; y++)
                        {
                            vertices[counter].B = points[x, y - 1].X;
                            vertices[counter].C = points[x, y - 1].Y;
                            vertices[counter].G = 1f;
                            vertices[counter].J = (float)m_data[x, y - 1].Value;

                            vertices[counter + 1].B = points[x, y].X;
                            vertices[counter + 1].C = points[x, y].Y;
                            vertices[counter + 1].G = 1f;
                            vertices[counter + 1].J = (float)m_data[x, y].Value;
                            counter += 2;
                        }
                    }

                    wireframe.H = vertices;
                }
                else
                {
                    // Solid 1-pixel lines with a fixed color or source colors. Endpoint colors
                    // index colorsArgb at y * sizeX + x. Example: in a 4-wide grid, the segment
                    // ending at x = 2, y = 1 uses entries 5 and 6.
                    wireframe = new A.U();
                    wireframe.A = global::A.BC.A;

                    int count = sizeY * (sizeX - 1) + sizeX * (sizeY - 1);
                    A.V[] vertices = new A.V[count * 2];

                    int counter = 0;
                    for (int y = 0; y < sizeY; y++)
                    {
                        for (int x = 1; x < sizeX; x++)
                        {
                            vertices[counter].B = points[x - 1, y].X;
                            vertices[counter].C = points[x - 1, y].Y;

                            if (temp)
                            {
                                vertices[counter].F = colorsArgb[y * sizeX + x - 1];
                            }
                            else
                            {
                                vertices[counter].F = lineColor;
                            }

                            vertices[counter + 1].B = points[x, y].X;
                            vertices[counter + 1].C = points[x, y].Y;

                            if (temp)
                            {
                                vertices[counter + 1].F = colorsArgb[y * sizeX + x];
                            }
                            else
                            {
                                vertices[counter + 1].F = lineColor;
                            }

                            counter += 2;
                        }
                    }
                    for (int x = 0; x < sizeX; x++)
                    {
                        for (int y = 1; y < sizeY; y++)
                        {
                            vertices[counter].B = points[x, y - 1].X;
                            vertices[counter].C = points[x, y - 1].Y;

                            if (temp)
                            {
                                vertices[counter].F = colorsArgb[(y - 1) * sizeX + x];
                            }
                            else
                            {
                                vertices[counter].F = lineColor;
                            }

                            vertices[counter + 1].B = points[x, y].X;
                            vertices[counter + 1].C = points[x, y].Y;

                            if (temp)
                            {
                                vertices[counter + 1].F = colorsArgb[y * sizeX + x];
                            }
                            else
                            {
                                vertices[counter + 1].F = lineColor;
                            }

                            counter += 2;
                        }
                    }

                    // When m_rd.L is set the vertices are kept as is in C; otherwise TH.H converts
                    // them into B.
                    if (this.B.m_rd.L)
                        wireframe.C = vertices;
                    else
                        wireframe.B = global::A.TH.H(vertices);
                }
            }

            // Dot types produce one vertex per grid point (kind BC.I) instead of segments, so a
            // 3x3 grid gives 9 vertices.
            if (m_wireframeType == SurfaceWireframeType.Dots || m_wireframeType == SurfaceWireframeType.DotsPaletted || m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
            {
                // Paletted dots carry the data value in J, like the paletted wireframe.
                if (m_wireframeType == SurfaceWireframeType.DotsPaletted)
                {
                    wireframe = new A.U();

                    wireframe.A = global::A.BC.I;

                    int count = sizeY * sizeX;
                    A.YB[] vertices = new A.YB[count];

                    int counter = 0;
                    for (int y = 0; y < sizeY; y++)
                    {
                        for (int x = 0; x < sizeX; x++)
                        {
                            vertices[counter].B = points[x, y].X;
                            vertices[counter].C = points[x, y].Y;
                            vertices[counter].G = 1f;
                            vertices[counter].J = (float)m_data[x, y].Value;

                            counter++;
                        }
                    }

                    wireframe.H = vertices;
                }
                else
                {
                    int lineColor = m_lineStyleWireframe.m_color.ToArgb();

                    wireframe = new A.U();

                    wireframe.A = global::A.BC.I;

                    int count = sizeY * sizeX;
                    A.V[] vertices = new A.V[count];

                    int counter = 0;
                    for (int y = 0; y < sizeY; y++)
                    {
                        for (int x = 0; x < sizeX; x++)
                        {
                            vertices[counter].B = points[x, y].X;
                            vertices[counter].C = points[x, y].Y;

                            if (temp)
                            {
                                vertices[counter].F = colorsArgb[y * sizeX + x];
                            }
                            else
                            {
                                vertices[counter].F = lineColor;
                            }


                            counter++;
                        }
                    }
                    if (this.B.m_rd.L)
                        wireframe.C = vertices;
                    else
                        wireframe.B = global::A.TH.H(vertices);
                }
            }

            return wireframe;
        }

        private A.U[] CreateContourLines(double xAxisMin, double xAxisMax, float graphSegmentTop, float graphSegmentHeight)
        {
            // Without the chart view, CB or DB nothing can be projected, so null is returned.
            if (this.B == null || this.B.m_viewXY == null ||
                this.CB == null || this.DB == null)
                return null;

            // Only PalettedLine and ColorLine produce traced lines here; the fast zone types
            // return null.
            if (this.m_contourLineType == ContourLineType.PalettedLine ||
                this.m_contourLineType == ContourLineType.ColorLine)
            {
                // Levels are traced once and reused until InvalidateData or one of the
                // Invalidate*Only methods drops LGB.
                if (LGB == null)
                    LGB = CalculateContourLines();

                List<A.U> ret = new List<A.U>();

                foreach (AH level in LGB)
                {
                    foreach (PointDouble2D[] points in level.B)
                    {
                        PointFloat[] p = this.B.m_viewXY.UWB(points, graphSegmentTop, graphSegmentHeight, xAxisMin, xAxisMax, CB, DB);

                        // A new style per polyline copies width, pattern scale, pattern and
                        // anti-aliasing from m_contourLineStyle but takes its color from the
                        // level.
                        LineStyle ls = new LineStyle(null);
                        ls.m_color = level.C;
                        ls.m_fWidth = this.m_contourLineStyle.m_fWidth;
                        ls.m_iPatternScale = this.m_contourLineStyle.m_iPatternScale;
                        ls.m_enumPattern = this.m_contourLineStyle.m_enumPattern;
                        ls.m_enumAntiAliasing = this.m_contourLineStyle.m_enumAntiAliasing;

                        // Polylines the renderer returns null for are skipped, so the array can be
                        // shorter than the number of traced polylines.
                        A.U l = this.B.m_rd.BG(p, false, ls, true, false);
                        if (l != null)
                            ret.Add(l);
                    }
                }

                return ret.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Wraps each data point in an A.L grid cell, then traces one level per palette step from
        /// PJB at that step's maximum value. ColorLine gives every level the contour style's color;
        /// otherwise each level keeps its step color.
        /// </summary>
        private List<AH> CalculateContourLines()
        {
            // The grid sizes come from m_data itself, not from m_iSizeX and m_iSizeY.
            m_iContourGridSizeX = this.m_data.GetLength(0);
            m_iContourGridSizeY = this.m_data.GetLength(1);

            List<AH> levels = new List<AH>();

            A.L[,] grid = new A.L[m_iContourGridSizeX, m_iContourGridSizeY];
            for (int a = 0; a < m_iContourGridSizeX; a++)
            {
                for (int b = 0; b < m_iContourGridSizeY; b++)
                {
                    grid[a, b] = new A.L(m_data[a, b]);
                }
            }

            foreach (PaletteStep step in this.m_palette.PJB)
            {
                AH level = new AH();
                level.C = step.m_color;

                if (m_contourLineType == ContourLineType.ColorLine)
                    level.C = this.m_contourLineStyle.m_color;

                level.A = step.m_dMaxValue;
                A.O tracer = new A.O();
                level.B = tracer.L(step.m_dMaxValue, grid);
                levels.Add(level);
            }

            return levels;
        }

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // A change relayed from the palette invalidates the data, which also drops the contour
            // cache built from the palette steps.
            if (relayer == this.m_palette)
            {
                InvalidateData();
            }

            // Flag 4096 makes the palette rerun UYC.
            if ((flags & 4096u) == 4096u)
            {
                this.m_palette.UYC();
            }

            // Flags 32 and 64 are always added before forwarding. Example: Clear sends 0, which
            // goes upward as 96, the same value Fill and ToneColor pass.
            flags |= 32u;
            flags |= 64u;

            if (this.A != null)
                this.A.ChildPropertyChanged(this, source, flags, param);
        }

        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool result = base.SetSubNodeOwners(ownerNode);

            // A null m_contourLineStyle is taken as a sign that Construct has not run, so it runs
            // now and the result reports a change; otherwise the existing sub-objects are
            // re-parented.
            if (this.m_contourLineStyle == null)
            {
                this.Construct();
                result = true;
            }

            else
            {
                result |= this.m_palette.SetSubNodeOwners(this);
                result |= this.m_title.SetSubNodeOwners(this);
                result |= this.m_contourLineStyle.SetSubNodeOwners(this);
                result |= this.m_lineStyleWireframe.SetSubNodeOwners(this);
            }

            if (this.m_intensitySeriesStencil != null)
            {
                result |= this.m_intensitySeriesStencil.SetSubNodeOwners(this);
            }

            // A missing CB is taken from m_listXAxes at m_iAssignXAxisIndex, but only when the
            // chart, its view and the list exist and the index is in range.
            if (this.CB == null)
                if (this.B != null)
                    if (this.B.m_viewXY != null)
                        if (this.B.m_viewXY.m_listXAxes != null)
                            if (0 <= this.m_iAssignXAxisIndex && this.m_iAssignXAxisIndex < this.B.m_viewXY.m_listXAxes.Count)
                                this.CB = this.B.m_viewXY.m_listXAxes[this.m_iAssignXAxisIndex];

            // DB is resolved the same way from m_listYAxes at m_iAssignYAxisIndex.
            if (this.DB == null)
                if (this.B != null)
                    if (this.B.m_viewXY != null)
                        if (this.B.m_viewXY.m_listYAxes != null)
                            if (0 <= this.m_iAssignYAxisIndex && this.m_iAssignYAxisIndex < this.B.m_viewXY.m_listYAxes.Count)
                                this.DB = this.B.m_viewXY.m_listYAxes[this.m_iAssignYAxisIndex];

            return result;
        }

        /// Arction.LightningChartUltimate.SeriesXY.IntensitySeriesBase.CheckSurfaceSizeForGPU(Int32,Int32)
        /// 
        ///Boolean CheckSurfaceSizeForGPU (Int32 gridSizeX,Int32 gridSizeZ)
        ///
        /// Returns true if surface size is small enough to use GPU acceleration.
        /// Notice: Method uses this.m_lightningChart reference so series must be added to chart if to be used.
        /// 
        /// Parameters:
        /// 
        /// * <i> gridSizeX </i>: Data array size in X direction (X grid size).
        /// * <i> gridSizeZ </i>: Data array size in Z direction (Z grid size).
        public bool CheckSurfaceSizeForGPU(int gridSizeX, int gridSizeZ)
        {
            // Two triangles per cell and three indices each. Example: 101 x 101 points give 2 *
            // 100 * 100 = 20000 triangles and 60000 indices, which must not exceed m_rd.JE.
            var cellCount = 2 * (gridSizeX - 1) * (gridSizeZ - 1);
            var indexCount = cellCount * 3;

            if (this.B == null || this.B.m_rd == null)
                return false;

            return this.B.m_rd.JE >= indexCount;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::IsMouseOver
        /// 
        /// 
        public override bool IsMouseOver(int x, int y)
        {
            // The base test must pass first; a failure there returns false before any rectangle or
            // triangle test.
            if (!base.IsMouseOver(x, y))
                return false;

            if (this is IntensityGridSeries)
            {
                IntensityGridSeries temp = (this as IntensityGridSeries);

                if (temp.m_data != null || temp.SGB != null)
                {

                    // For a grid series with data, a point inside CHB or DHB, edges included,
                    // counts as over the series. An empty rectangle is skipped.
                    if (temp.CHB != RectangleF.Empty
                        && temp.CHB.Left <= x && x <= temp.CHB.Left + temp.CHB.Width
                        && temp.CHB.Top <= y && y <= temp.CHB.Top + temp.CHB.Height)
                    {
                        return true;
                    }

                    if (temp.DHB != RectangleF.Empty
                        && temp.DHB.Left <= x && x <= temp.DHB.Left + temp.DHB.Width
                        && temp.DHB.Top <= y && y <= temp.DHB.Top + temp.DHB.Height)
                    {
                        return true;
                    }
                }
            }

            int triangleIndex;
            // Otherwise the surface triangles of page 0, then page 1, are hit-tested with
            // tolerance 1, looser than the 0.10 FXC uses. A page with a null buffer cannot match.
            if (VFB != null && global::A.TH.Q(VFB, x, y, 1f, out triangleIndex))
                return true;

            int triangleIndex2;
            if (WFB != null && global::A.TH.Q(WFB, x, y, 1f, out triangleIndex2))
                return true;

            return false;
        }

        /// <summary>
        /// Reports no hit: distance -1, cell -1 and -1, and false.
        /// </summary>
        internal bool SQB(int mouseX, int mouseY, SharpDX.Ray ray, out float distance, out int cellX, out int cellY)
        {
            distance = -1f;
            cellX = -1;
            cellY = -1;

            return false;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SetHeightDataFromBitmap
        /// 
        /// Set height data from a bitmap.
        /// 
        unsafe public bool SetHeightDataFromBitmap(double xMin, double xMax, double yMin, double yMax, double intensityMin, double intensityMax, Bitmap bitmapIn, BitmapAntialiasOptions options)
        {
            if (bitmapIn == null)
                return false;

            Bitmap bmpTemp = bitmapIn;
            // Non-ARGB bitmaps are converted so the pixel loop below can read 4 bytes per pixel.
            if (bitmapIn.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                bmpTemp = (Bitmap)ChartTools.ConvertImageToFormat32bppArgb(bitmapIn);
            }

            if (options != null)
            {
                bmpTemp = ChartTools.AntiAliasBitmap(bmpTemp, options);
            }

            int width = bmpTemp.Width;
            int height = bmpTemp.Height;
            // At least two pixels per direction are required, because the coordinate steps divide
            // by width - 1 and height - 1.
            if (width < 2 || height < 2)
                return false;

            // Grid series take their X and Y ranges directly from the arguments.
            if (this is IntensityGridSeries)
                (this as IntensityGridSeries).SetRangesXY(xMin, xMax, yMin, yMax);

            lock (m_lockData)
            {
                this.m_data = new IntensityPoint[width, height];

                BitmapData data = bmpTemp.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                byte* scan0 = (byte*)(void*)data.Scan0;
                int strideBytes = data.Stride;

                // Bitmap row 0 is the top row, so it is written to the last data row and the
                // highest Y; rows count downwards from yCell = height - 1.
                int yCell = height - 1;
                double xCoord = 0.0d, intensityValue = 0.0d;
                double yCoord = 0.0d;

                for (int y = 0; y < height; y++)
                {
                    yCoord = yMin + (yMax - yMin) * yCell / (height - 1);

                    for (int x = 0; x < width; x++)
                    {
                        // Example: width 5 and x = 2 give xMin + (xMax - xMin) * 2 / 4, the
                        // midpoint.
                        xCoord = xMin + (xMax - xMin) * x / (width - 1);

                        // Format32bppArgb stores each pixel as blue, green, red, alpha in memory,
                        // hence the byte offsets 0 to 3.
                        byte b = scan0[y * strideBytes + x * 4 + 0];
                        byte g = scan0[y * strideBytes + x * 4 + 1];
                        byte r = scan0[y * strideBytes + x * 4 + 2];
                        byte a = scan0[y * strideBytes + x * 4 + 3];

                        // The intensity is linear in the sum of red, green and blue. White (765)
                        // gives intensityMax; gray 51,51,51 gives 153 / 765 = 0.2 of the way from
                        // intensityMin. Alpha is ignored here.
                        intensityValue = intensityMin + (intensityMax - intensityMin) * (r + b + g) / 765.0d;

                        this.m_data[x, yCell] = new IntensityPoint(xCoord, yCoord, intensityValue, Color.FromArgb(a, r, g, b));
                    }
                    yCell -= 1;
                }

                bmpTemp.UnlockBits(data);

                // Sizes are set from the bitmap inside the lock, together with the new array.
                m_iSizeX = width;
                m_iSizeY = height;
            }

            this.InvalidateData();

            return true;
        }

        /// <summary>
        /// Frees the static buffers of one page, then nulls that page's surface, cross, contour,
        /// node and wireframe fields, so CRB starts from nothing.
        /// </summary>
        internal void EXC(int sweepPageIndex)
        {
            this.DisposeStaticBuffers(sweepPageIndex);
            if (sweepPageIndex == 0)
            {
                this.VFB = null;
                this.XFB = null;
                this.BGB = null;
                this.DGB = null;
                this.ZFB = null;
            }
            else
            {
                this.WFB = null;
                this.YFB = null;
                this.CGB = null;
                this.EGB = null;
                this.AGB = null;
            }
        }

        internal override bool BQB(System.Windows.Forms.MouseEventArgs mouseArgs, MouseEventType eventType, A.FC context, bool cursorHandled, bool mouseCaptured)
        {
            // The base result is combined with the cell trace result at the end.
            bool result = base.BQB(mouseArgs, eventType, context, cursorHandled, mouseCaptured);

            bool cellNewTrace = false;

            // The trace indices from before this event are saved so a change can be detected after
            // FXC overwrites them.
            int cellOldUpperLeftX = MGB;
            int cellOldUpperLeftY = NGB;

            int cornerOldIndexX = OGB;
            int cornerOldIndexY = PGB;

            float nearestCornerX = 0;
            float nearestCornerY = 0;

            IntensityPoint nearestCorner = new IntensityPoint();

            // A captured mouse never counts as over the series here.
            bool mouseOver = this.IsMouseOver(this.m_iMouseX, this.m_iMouseY) && !mouseCaptured;
            m_bMouseOver = mouseOver;

            bool leftButton = mouseArgs.Button == System.Windows.Forms.MouseButtons.Left;
            bool rightButton = mouseArgs.Button == System.Windows.Forms.MouseButtons.Right;

            if (m_bTraceMouseCell && mouseOver)
            {
                int orientation = 0;
                bool replacement = false;

                // FXC writes MGB and NGB directly; on failure they become -1, or 0 when there is
                // no chart or no CB or DB.
                bool cellFound = FXC(this.m_iMouseX, this.m_iMouseY, out MGB, out NGB, out orientation, out replacement);

                if (cellFound && this.B != null && this.CB != null && this.DB != null)
                {
                    // A pixel-rendered grid reports replacement true, and then no corner is
                    // computed: OGB and PGB keep their old values and nearestCorner stays default.
                    if (replacement == false)
                    {
                        // Corners of the traced cell: 0 is (x, y), 1 is (x+1, y), 2 is (x, y+1)
                        // and 3 is (x+1, y+1), matching the index choices below.
                        PointDouble2D[] points = new PointDouble2D[4];

                        points[0].X = m_data[MGB, NGB].X;
                        points[0].Y = m_data[MGB, NGB].Y;

                        points[1].X = m_data[MGB + 1, NGB].X;
                        points[1].Y = m_data[MGB + 1, NGB].Y;

                        points[2].X = m_data[MGB, NGB + 1].X;
                        points[2].Y = m_data[MGB, NGB + 1].Y;

                        points[3].X = m_data[MGB + 1, NGB + 1].X;
                        points[3].Y = m_data[MGB + 1, NGB + 1].Y;

                        double min = CB.m_dMinimum;
                        double max = CB.m_dMaximum;
                        double h = max - min;
                        // A hit on page 1 (orientation 1) is projected one CB range further on,
                        // the same shift used when building page 1.
                        if (orientation == 1)
                        {
                            min += h;
                            max += h;
                        }
                        float values_segment_top;
                        float values_segment_height;
                        this.DB.GetGraphSegmentTopAndHeight(out values_segment_top, out values_segment_height);

                        PointFloat[] points_float = this.B.m_viewXY.UWB(points, values_segment_top, values_segment_height, min, max, CB, DB);

                        float mouse_x = this.m_iMouseX;
                        float mouse_y = this.m_iMouseY;
                        float distance2;
                        float distance2_min = float.MaxValue;

                        int minimum_distance_index = 0;

                        // Squared screen distance is enough to find the nearest corner. On ties
                        // the first corner in order 0 to 3 wins, since only a strictly smaller
                        // distance replaces it.
                        for (int i = 0; i < 4; i++)
                        {
                            distance2 = (mouse_x - points_float[i].X) * (mouse_x - points_float[i].X) + (mouse_y - points_float[i].Y) * (mouse_y - points_float[i].Y);

                            if (distance2 < distance2_min)
                            {
                                distance2_min = distance2;
                                minimum_distance_index = i;
                                nearestCornerX = points_float[i].X;
                                nearestCornerY = points_float[i].Y;
                            }
                        }

                        if (minimum_distance_index == 0)
                        {
                            OGB = MGB;
                            PGB = NGB;
                        }
                        else if (minimum_distance_index == 1)
                        {
                            OGB = MGB + 1;
                            PGB = NGB;
                        }
                        else if (minimum_distance_index == 2)
                        {
                            OGB = MGB;
                            PGB = NGB + 1;
                        }
                        else if (minimum_distance_index == 3)
                        {
                            OGB = MGB + 1;
                            PGB = NGB + 1;
                        }

                        nearestCorner = m_data[OGB, PGB];
                    }

                    // A found cell promotes Idle to IdleMouseOver, as plain mouse-over does below.
                    if (this.C == MouseItemBase.ObjectMouseState.Idle)
                        this.C = MouseItemBase.ObjectMouseState.IdleMouseOver;
                }
            }
            else if (mouseOver)
            {
                if (this.C == MouseItemBase.ObjectMouseState.Idle)
                    this.C = MouseItemBase.ObjectMouseState.IdleMouseOver;
            }
            else if (leftButton || rightButton)
            {
                // A click away from the series returns to Idle unless a drag is in progress.
                if (this.C != MouseItemBase.ObjectMouseState.Drag)
                    this.C = MouseItemBase.ObjectMouseState.Idle;
            }
            else
                this.C = MouseItemBase.ObjectMouseState.Idle;

            if (this.C != MouseItemBase.ObjectMouseState.Idle)
            {
                // Left button down over the series starts a drag when dragging is allowed; if no
                // one else set the cursor, it becomes the No cursor.
                if (eventType == MouseEventType.MouseDown)
                {
                    if (leftButton)
                    {
                        if (m_bDisableDragging == false)
                        {
                            this.C = MouseItemBase.ObjectMouseState.Drag;

                            if (cursorHandled == false)
                            {
                                if (this.B != null)
                                {
                                    SetChartCursor(System.Windows.Forms.Cursors.No);
                                }
                            }
                        }
                    }
                }

                if (this.m_bTraceMouseCell)
                {
                    // Any change in cell or corner indices counts as a new trace, including a
                    // change to -1 when FXC finds nothing.
                    if (MGB != cellOldUpperLeftX || NGB != cellOldUpperLeftY || OGB != cornerOldIndexX || PGB != cornerOldIndexY)
                    {
                        cellNewTrace = true;
                        this.G = true;
                    }
                }
            }

            if (cellNewTrace && MouseTraceCellChanged != null && this.B != null)
            {
                // The event arguments are passed as an object array in the delegate's parameter
                // order.
                this.B.WAC(
                MouseTraceCellChanged,
                new object[] {
                this,
                m_iMouseX, m_iMouseY,
                MGB, NGB,
                OGB, PGB,
                nearestCorner,
                nearestCornerX, nearestCornerY
                });
            }

            // True when the base handled the event or a new cell was traced.
            if (result == true)
                return true;
            else
                return cellNewTrace;
        }

        /// <summary>
        /// Finds the grid cell under a screen point. Pixel-rendered grid series divide the axis
        /// span evenly; all other series hit-test the surface triangles of both pages and decode
        /// the triangle index. orientation reports which page matched, and xyCellTriangle reports
        /// that the pixel path was used.
        /// </summary>
        internal bool FXC(int mouseX, int mouseY, out int cellUpperLeftIndexX, out int cellUpperLeftIndexY, out int orientation, out bool xyCellTriangle)
        {
            xyCellTriangle = false;
            if (this.B == null || this.CB == null || this.DB == null)
            {
                cellUpperLeftIndexX = 0;
                cellUpperLeftIndexY = 0;
                orientation = 0;
                return false;
            }

            cellUpperLeftIndexX = -1;
            cellUpperLeftIndexY = -1;
            orientation = 0;

            // Lookup is done only when mouse interaction is on; CRB also keeps the surface buffers
            // out of static buffers in that mode.
            if (!this.m_bMouseInteraction)
            {
                return false;
            }

            int dataSizeX = 0;
            int dataSizeY = 0;

            int cellCount2 = 0;
            int cellCount = 0;
            int ind6;

            if (m_data != null)
            {
                // dataSizeX and dataSizeY are cell counts (points minus one). cellCount is the
                // number of indices per row of cells: 2 triangles * 3 indices * dataSizeX, as laid
                // out by CRB.
                dataSizeX = m_data.GetLength(0) - 1;
                dataSizeY = m_data.GetLength(1) - 1;

                cellCount2 = dataSizeX * 2;
                cellCount = cellCount2 * 3;
            }
            else if (SGB != null)
            {
                dataSizeX = m_iSizeX - 1;
                dataSizeY = m_iSizeY - 1;

                cellCount2 = dataSizeX * 2;
                cellCount = cellCount2 * 3;
            }
            else if (TGB != null)
            {
                dataSizeX = m_iSizeX - 1;
                dataSizeY = m_iSizeY - 1;

                cellCount2 = dataSizeX * 2;
                cellCount = cellCount2 * 3;
            }

            IntensityGridSeries series = null;

            if (this is IntensityGridSeries)
            {
                series = (IntensityGridSeries)this;

                if (series.m_bPixelRendering)
                    xyCellTriangle = true;
            }

            if (xyCellTriangle && series != null)
            {
                #region Calculation in XY-grid

                var xAxis = this.CB;
                var yAxis = this.DB;

                double d_XAxisMin = xAxis.m_dMinimum;
                double d_XAxisMax = xAxis.m_dMaximum;

                float f_pixelXAxisMin = xAxis.BWB(series.m_dXMin, d_XAxisMin, d_XAxisMax);
                float f_pixelXAxisMax = xAxis.BWB(series.m_dXMax, d_XAxisMin, d_XAxisMax);

                float f_pixelYAxisMin = yAxis.ValueToCoord(series.m_dYMin);
                float f_pixelYAxisMax = yAxis.ValueToCoord(series.m_dYMax);

                // The span is divided by the point count, not the cell count. Example: pixels 100
                // to 500 with 4 points give cells 100 wide, and a mouse at x 250 maps to column 1.
                float pixelCellSizeX = (f_pixelXAxisMax - f_pixelXAxisMin) / (dataSizeX + 1);
                float pixelCellSizeY = (f_pixelYAxisMax - f_pixelYAxisMin) / (dataSizeY + 1);

                float x = mouseX;
                float y = mouseY;

                cellUpperLeftIndexX = (int)((x - f_pixelXAxisMin) / pixelCellSizeX);
                cellUpperLeftIndexY = (int)((y - f_pixelYAxisMin) / pixelCellSizeY);

                // Columns 0..dataSizeX and rows 0..dataSizeY are accepted, both ends included.
                if (cellUpperLeftIndexX >= 0 && cellUpperLeftIndexX <= dataSizeX && cellUpperLeftIndexY >= 0 && cellUpperLeftIndexY <= dataSizeY)
                    return true;
                else
                    return false;

                #endregion
            }
            else
            {
                // Page 1 is tested before page 0, so where both overlap the page-1 hit wins.
                List<A.U> buffers = new List<A.U>();
                if (this.WFB != null)
                    buffers.Add(this.WFB);
                if (this.VFB != null)
                    buffers.Add(this.VFB);

                int bufferCount = buffers.Count;

                float hitTolerance = 0.10f;

                int triangleIndex;

                for (int i = 0; i < bufferCount; i++)
                {
                    A.U buffer = buffers[i];

                    if (buffer == this.VFB)
                    {
                        orientation = 0;
                    }
                    else if (buffer == this.WFB)
                    {
                        orientation = 1;
                    }

                    if (global::A.TH.Q(buffer, mouseX, mouseY, hitTolerance, out triangleIndex))
                    {
                        // Example: 5 points per row give cellCount 24. Triangle 13 starts at index
                        // 39, so the row is 39 / 24 = 1 and the column is (39 - 24) / 6 = 2.
                        int indexPosition = triangleIndex * 3;
                        cellUpperLeftIndexY = indexPosition / cellCount;

                        ind6 = (indexPosition - (cellUpperLeftIndexY * cellCount)) / 6;

                        cellUpperLeftIndexX = ind6;

                        return true;
                    }
                }
                return false;
            }
        }

        /// 
        /// Recreates the buffer update flags after deserialization.
        /// 
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // The flags are not serialized, so they are recreated as false before the base handler
            // runs.
            UFB = new bool[2] { false, false };

            base.OnDeserialized(context);
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::LoadFromCSV
        /// 
        /// Load series data from a comma separated value file file.
        /// 
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            // A missing file returns false without touching the current data.
            if (!File.Exists(fileName))
                return false;

            bool success = true;

            List<IntensityPoint> points = new List<IntensityPoint>();
            int sizeX = 0, sizeY = 0;

            char csvSeparatorPrimary, csvSeparatorSecondary;

            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    // The primary separator splits fields; the secondary one is handed to TTC
                    // through ChartTools.M's outputs.
                    ChartTools.M(separator, out csvSeparatorPrimary, out csvSeparatorSecondary);

                    string line = sr.ReadLine();
                    // The header line must have exactly 4 fields, or the load fails before any
                    // data line is read.
                    string[] substrings = line.Split(csvSeparatorPrimary);
                    if (substrings.Length != 4)
                        return false;

                    // Each header field keeps only the text between its first two characters and
                    // its last one, which must parse as an integer. The sizes are read here,
                    // before the point count is checked.
                    string temp = substrings[0].Substring(2);
                    temp = temp.Remove(temp.Length - 1);
                    sizeX = Int32.Parse(temp);

                    temp = substrings[1].Substring(2);
                    temp = temp.Remove(temp.Length - 1);
                    sizeY = Int32.Parse(temp);

                    line = sr.ReadLine();
                    while (line != null)
                    {
                        // Each data line must have exactly 4 fields: X, Y, Value and an integer
                        // color. Any other count stops reading and marks the load as failed.
                        substrings = line.Split(csvSeparatorPrimary);

                        if (substrings.Length != 4)
                        {
                            success = false;
                            break;
                        }

                        int argb = Int32.Parse(substrings[3]);

                        IntensityPoint point = new IntensityPoint();
                        point.X = TTC(substrings[0]);
                        point.Y = TTC(substrings[1]);
                        point.Value = TTC(substrings[2]);
                        // The color int packs alpha in its low byte, then blue, green and red
                        // moving up. Example: 0xFF0000FF gives alpha 255, red 255, green 0 and
                        // blue 0, opaque red.
                        point.Color = System.Drawing.Color.FromArgb((int)((byte)argb), (int)((byte)(argb >> 24)), (int)((byte)(argb >> 16)), (int)((byte)(argb >> 8)));
                        points.Add(point);

                        line = sr.ReadLine();
                    }
                }
            }
            catch
            {
                // Any exception while reading or parsing turns into a false result and leaves the
                // existing data unchanged.
                success = false;
            }

            if (success)
            {
                // The point count must equal sizeX * sizeY, otherwise nothing is assigned.
                if (sizeX * sizeY != points.Count)
                    return false;

                int counter = 0;
                IntensityPoint[,] dataNew = new IntensityPoint[sizeX, sizeY];

                // Lines are taken row by row, x inner, the same order SaveToCSV writes them.
                for (int i = 0; i < sizeY; i++)
                {
                    for (int j = 0; j < sizeX; j++)
                    {
                        dataNew[j, i] = points[counter];
                        counter++;
                    }
                }

                // Assigning through Data clears SGB and TGB, updates the sizes and invalidates.
                this.Data = dataNew;
            }

            return success;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SaveToCSV
        /// 
        /// Save data and style to a comma separated value file.
        /// 
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            // Any existing file is deleted first, so the output always starts empty.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            bool success = false;

            using (StreamWriter sw = File.CreateText(fileName))
            {
                // With neither m_data nor SGB the file stays empty, yet the result is still true.
                if (this.m_data != null || SGB != null)
                { 
                    IntensityPoint dataPoint = new IntensityPoint();

                    char csvSeparatorPrimary, csvSeparatorSecondary;
                    ChartTools.M(separator, out csvSeparatorPrimary, out csvSeparatorSecondary);

                    // The header carries m_iSizeX and m_iSizeY, which LoadFromCSV reads back from
                    // its first two fields.
                    sw.WriteLine(global::A.TI.B(39413) + m_iSizeX.ToString() + global::A.TI.B(14472) + csvSeparatorPrimary + global::A.TI.B(40102) + m_iSizeY.ToString() + global::A.TI.B(14472) + csvSeparatorPrimary + global::A.TI.B(40107) + csvSeparatorPrimary + global::A.TI.B(39042));

                    string s;
                    Color temp = Color.Black;

                    for (int i = 0; i < m_iSizeY; i++)
                    {
                        for (int j = 0; j < m_iSizeX; j++)
                        {
                            // Values come from SGB when it is set, in UGB order. X, Y and Color
                            // then come from m_data when it exists, otherwise 0, 0 and black.
                            if (this.SGB != null)
                            {
                                if (this.UGB == IntensityGridValuesDataOrder.ColumnsRows)
                                    dataPoint.Value = this.SGB[j][i];
                                else if (this.UGB == IntensityGridValuesDataOrder.RowsColumns)
                                    dataPoint.Value = this.SGB[i][j];

                                if (m_data != null)
                                {
                                    var data2 = m_data[j, i];
                                    dataPoint.X = data2.X;
                                    dataPoint.Y = data2.Y;
                                    dataPoint.Color = data2.Color;
                                }
                                else
                                {
                                    dataPoint.X = 0;
                                    dataPoint.Y = 0;
                                    dataPoint.Color = temp;
                                }
                            }
                            else
                                dataPoint = this.m_data[j, i];

                            // TGB colors, when set, replace whatever color the point had.
                            if (this.TGB != null)
                            {
                                if (this.UGB == IntensityGridValuesDataOrder.ColumnsRows)
                                    dataPoint.Color = Color.FromArgb(this.TGB[j][i]);
                                else if (this.UGB == IntensityGridValuesDataOrder.RowsColumns)
                                    dataPoint.Color = Color.FromArgb(this.TGB[i][j]);
                            }

                            // Numbers are written through ChartTools.O with the secondary
                            // separator, and the color through ConversionRoutines.C.
                            s = string.Format(global::A.TI.B(39014) + csvSeparatorPrimary + global::A.TI.B(39021) + csvSeparatorPrimary + global::A.TI.B(39028) + csvSeparatorPrimary + global::A.TI.B(39035),
                                ChartTools.O(dataPoint.X, csvSeparatorSecondary),
                                ChartTools.O(dataPoint.Y, csvSeparatorSecondary),
                                ChartTools.O(dataPoint.Value, csvSeparatorSecondary),
                                ConversionRoutines.C(dataPoint.Color));

                            sw.WriteLine(s);
                        }
                    }
                }

                success = true;
            }

            return success;
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::Title
        /// 
        /// Series title.
        /// 
        /// 
        [Description("Series title.")]
        public SeriesTitle Title
        {
            get
            {
                return this.m_title;
            }
            set
            {
                // Null is replaced by a default title inside SetTitle before the change is
                // reported.
                SetTitle(value);
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::LegendBoxUnits
        /// 
        /// Intensity series units, shown in legend box. Use this for intensity data units, not Y axis units.
        /// 
        [DefaultValue("Units")]
        [Description("Intensity series units, shown in legend box. Use this for intensity data units, not Y axis units.")]
        public String LegendBoxUnits
        {
            get
            {
                return this.m_strUnitsText;
            }
            set
            {
                this.m_strUnitsText = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::LegendBoxValuesFormat
        /// 
        /// Numeric format for showing legend box value labels.
        /// 
        [DefaultValue("0.0")]
        [Description("Numeric format for showing legend box value labels.")]
        public String LegendBoxValuesFormat
        {
            get
            {
                return this.m_strLegendBoxValuesFormat;
            }
            set
            {
                this.m_strLegendBoxValuesFormat = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::LegendBoxValueType
        /// 
        /// Value type: time, numeric or coordinates. Affects legend box value formatting.
        /// 
        [DefaultValue(typeof(AxisValueType), "Number")]
        [Description("Value type: time, numeric or coordinates. Affects legend box value formatting.")]
        public AxisValueType LegendBoxValueType
        {
            get
            {
                return this.m_valueType;
            }
            set
            {
                m_valueType = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::Data
        /// 
        /// Intensity series data
        /// 
        /// 
        [Description("Intensity series data")]
        public IntensityPoint[,] Data
        {
            get
            {
                return m_data;
            }
            set
            {
                // Only a non-null array clears SGB and TGB; assigning null keeps them and the
                // current sizes.
                if (value != null)
                {
                    SGB = null;
                    TGB = null;
                }

                m_data = value;

                if (m_data != null)
                {
                    this.m_iSizeX = m_data.GetLength(0);
                    this.m_iSizeY = m_data.GetLength(1);
                }
                InvalidateData();
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::Fill
        /// 
        /// Fill.
        /// 
        /// 
        [DefaultValue(IntensityFillStyle.Paletted)]
        [Description("Fill.")]
        public IntensityFillStyle Fill
        {
            get
            {
                return this.m_fillStyle;
            }
            set
            {
                this.m_fillStyle = value;
                // 96 is flags 32 and 64 together, the same pair ChildPropertyChanged adds to every
                // forwarded change.
                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::ToneColor
        /// 
        /// Surface tone color.
        /// 
        /// 
        [DefaultValue(typeof(Color), "Black")]
        [Description("Surface tone color.")]
        public Color ToneColor
        {
            get
            {
                return this.m_toneColor;
            }
            set
            {
                m_toneColor = value;
                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::FullInterpolation
        /// 
        /// Render with full interpolation. If only half interpolation is used, it can give performance increment with large instensity series.
        /// 
        /// 
        [DefaultValue(false)]
        [Description("Render with full interpolation. If only half interpolation is used, it can give performance increment with large instensity series.")]
        public bool FullInterpolation
        {
            get
            {
                return this.m_bUseCrossTriangulating;
            }
            set
            {
                // The cross-triangulated buffers are built by CRB, so the change takes effect on
                // the next rebuild of each page.
                m_bUseCrossTriangulating = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::TraceMouseCell
        /// 
        /// Trace the surface cell mouse is over.
        /// 
        /// 
        [Description("Trace the surface cell mouse is over.")]
        [DefaultValue(false)]
        public bool TraceMouseCell
        {
            get
            {
                return m_bTraceMouseCell;
            }
            set
            {
                this.m_bTraceMouseCell = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::Optimization
        /// 
        /// Optimization selection for the series usage.
        /// 
        /// 
        [Description("Optimization selection for the series usage.")]
        [DefaultValue(typeof(IntensitySeriesOptimization), "DynamicData")]
        public IntensitySeriesOptimization Optimization
        {
            get
            {
                return this.m_optimization;
            }
            set
            {
                m_optimization = value;
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::ValueRangePalette
        /// 
        /// Color palette for Y value information.
        /// 
        /// 
        [Description("Color palette for Y value information.")]
        public ValueRangePalette ValueRangePalette
        {
            get
            {
                return this.m_palette;
            }
            set
            {
                SetPalette(value);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::FastContourZoneRange
        /// 
        /// Data value range for fast contour zones. The fast contour zone is a contour line equivalent.
        /// 
        /// 
        [DefaultValue(typeof(Double), "1.0")]
        [Description("Data value range for fast contour zones. The fast contour zone is a contour line equivalent.")]
        public Double FastContourZoneRange
        {
            get
            {
                return this.m_dFastContourZoneRange;
            }
            set
            {
                // Negative ranges are clamped to 0.
                if (value < 0.0d)
                {
                    value = 0.0d;
                }
                m_dFastContourZoneRange = value;
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::WireframeType
        /// 
        /// Wireframe type.
        /// 
        /// 
        [Description("Wireframe type.")]
        [DefaultValue(typeof(SurfaceWireframeType), "None")]
        public SurfaceWireframeType WireframeType
        {
            get
            {
                return this.m_wireframeType;
            }
            set
            {
                m_wireframeType = value;
                ChildPropertyChanged(this, this, 64u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::WireframeLineStyle
        /// 
        /// Line style.
        /// 
        /// 
        [Description("Line style.")]
        public LineStyle WireframeLineStyle
        {
            get
            {
                return this.m_lineStyleWireframe;
            }
            set
            {
                SetWireframeLineStyle(value);
                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::InitialValue
        /// 
        /// Initial value for data Y. Clears the series. It is applied when creating or resizing Data array.
        /// 
        /// 
        [DefaultValue(typeof(Double), "0")]
        [Description("Initial value for data Y. Clears the series. It is applied when creating or resizing Data array.")]
        public Double InitialValue
        {
            get
            {
                return m_dInitialValue;
            }
            set
            {
                // Setting the value also clears the series, writing it into every point's Value
                // through Clear.
                this.m_dInitialValue = value;
                this.Clear();
                ChildPropertyChanged(this, this, 0u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::Stencil
        /// 
        /// Stencil.
        /// 
        /// 
        [Description("Stencil.")]
        public IntensitySeriesStencil Stencil
        {
            get
            {
                return this.m_intensitySeriesStencil;
            }
            set
            {
                // Flag 16384 marks the stencil change, and null is replaced by a default stencil.
                SetStencil(value);
                ChildPropertyChanged(this, this, 16384u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SizeX
        /// 
        /// Grid size in X dimension (Data array columns).
        /// 
        /// 
        [Description("Grid size in X dimension (Data array columns).")]
        [DefaultValue(0)]
        public Int32 SizeX
        {
            get
            {
                // Reads the array length rather than m_iSizeX, so the getter reports 0 while only
                // SGB or TGB hold data.
                if (this.m_data != null)
                {
                    return m_data.GetLength(0);
                }
                else
                {
                    return 0;
                }

            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                int sizeXOld = m_iSizeX;

                // The setter keeps the row count and resizes m_data, so existing points in the
                // overlap keep their Y.
                this.SetSizeXInternal(value);

                if (m_iSizeX != sizeXOld)
                {
                    ChildPropertyChanged(this, this, 32u, "");
                }
            }
        }
        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::SizeY
        /// 
        /// Grid size in Y dimension (Data array rows).
        /// 
        /// 
        [Description("Grid size in Y dimension (Data array rows).")]
        [DefaultValue(0)]
        public Int32 SizeY
        {
            get
            {
                if (this.m_data != null)
                {
                    return m_data.GetLength(1);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                int sizeYOld = m_iSizeY;

                // The setter keeps the column count; the change is reported only if the row count
                // really changed.
                SetSizeYInternal(value);

                if (m_iSizeY != sizeYOld)
                {
                    ChildPropertyChanged(this, this, 32u, "");
                }
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::ShowNodes
        /// 
        /// Show nodes
        /// 
        /// 
        [DefaultValue(false)]
        [Description("Show nodes")]
        public bool ShowNodes
        {
            get
            {
                return this.m_bShowNodes;
            }
            set
            {
                m_bShowNodes = value;
                ChildPropertyChanged(this, this, 64u, "");
            }
        }

        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::ContourLineType
        /// 
        /// Contour line style.
        /// 
        /// 
        [DefaultValue(typeof(ContourLineType), "None")]
        [Description("Contour line style.")]
        public ContourLineType ContourLineType
        {
            get
            {
                return m_contourLineType;
            }
            set
            {
                m_contourLineType = value;
                // Changing the type invalidates the data, which drops the cached contour levels so
                // they are traced again with the new type's colors.
                this.InvalidateData();
                ChildPropertyChanged(this, this, 64u, "");
            }
        }
        /// Arction::LightningChartUltimate::SeriesXY::IntensitySeriesBase::ContourLineStyle
        /// 
        /// Line style.
        /// 
        /// 
        [Description("Line style.")]
        public virtual LineStyle ContourLineStyle
        {
            get
            {
                return this.m_contourLineStyle;
            }
            set
            {
                // Null is replaced by a default contour style; the new style's color is used only
                // by the ColorLine type.
                SetContourLineStyle(value);
                ChildPropertyChanged(this, this, 64u, "");
            }
        }
    }
}

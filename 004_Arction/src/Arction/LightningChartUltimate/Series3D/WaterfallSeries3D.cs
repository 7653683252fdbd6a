/*
 * Turns a grid of data points into a 3D waterfall series: one vertical strip per Z row, each
 * filling the space between the data curve and a flat base level in Y. CreateGeometry reads m_data
 * and projects both the data points and copies dropped to the base level through the owning view.
 * It emits two triangles for each neighbouring pair of points, optionally computes normals, builds
 * wireframe lines around each quad, and inserts the triangles into the renderer's static geometry.
 * The properties store style settings and report changes through ChildPropertyChanged, while the
 * Is... overrides translate the waterfall wireframe and contour enums into yes/no answers.
 */
namespace Arction.LightningChartUltimate.Series3D
{
    using System;
    using System.ComponentModel;
    using System.Drawing;

    using SharpDX;

    using Arction.LightningChartUltimate.Views;
    using Arction.LightningChartUltimate.Views.View3D;
    using Arction.LightningChartUltimate.Axes3D;
    using Arction.LightningChartUltimate.Annotations;

    /// <summary>
    /// Waterfall series. Shows multiple waterfall areas stacked Z direction. As a specialty, the strips can be freely bent, in X and Z directions.
    /// </summary>
    [Serializable]
    [Description("Waterfall series. Shows multiple waterfall areas stacked Z direction. As a specialty, the strips can be freely bent, in X and Z directions.")]
    public class WaterfallSeries3D : SurfaceSeries3DBase
    {
        /// <summary>
        /// Y value every strip drops to; CreateGeometry copies it into the Y of each cloned point,
        /// so the lower edge of each strip lies at this level.
        /// </summary>
        internal double m_dBaseLevel;
        /// <summary>
        /// Default contour style; with FastColorZones, IsFastContourZones returns true and
        /// IsPalettedContourZones returns false.
        /// </summary>
        internal WaterfallContourLineType m_contourLineStyle = WaterfallContourLineType.FastColorZones;
        /// <summary>
        /// Default wireframe style; WireframePaletted makes IsWireframeVisible true, so
        /// CreateGeometry builds wireframe lines unless the style is changed to a value outside the
        /// three wireframe values.
        /// </summary>
        internal WaterfallWireframeType m_wireframeStyle = WaterfallWireframeType.WireframePaletted;

        #region Construction and disposing

        /// <summary>
        /// Constructor.
        /// </summary>
        public WaterfallSeries3D()
            : base(null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
        {
            // The parameterless form passes a null owner to the base; CreateGeometry returns early
            // while m_owner is null.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner.</param>
        public WaterfallSeries3D(Arction.LightningChartUltimate.Views.View3D.View3D owner,
            Axis3DBinding xAxis,
            Axis3DBinding yAxis,
            Axis3DBinding zAxis
            )
            : base(owner, xAxis, yAxis, zAxis)
        {
            // Same setup as the parameterless form, with the owning view and the chosen axis
            // bindings passed to the base.
            Construct();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~WaterfallSeries3D()
        {
            // Runs Dispose when the garbage collector finalizes the object.
            Dispose();
        }

        #endregion

        #region Subnodes

        protected override void CreatePalette()
        {
            base.CreatePalette();
            // Set after the base has created the palette, so the waterfall series starts with a
            // gradient palette.
            m_palette.m_type = PaletteType.Gradient;
        }

        protected override void CreateTitle()
        {
            base.CreateTitle();
            // Replaces the base title text with a localized string looked up by resource id.
            m_title.m_strTitleText = Localization.GetString(39473);
        }

        protected override void CreateWireframeOffset()
        {
            base.CreateWireframeOffset();
            // Offset of -0.1 in Z only; CreateGeometry adds it to every wireframe line endpoint,
            // moving the lines slightly off the filled triangles.
            m_wireframeOffset.SetValues(0, 0, -0.1f);
        }

        #endregion

        #region Routines

        internal override bool IsWireframeVisible()
        {
            // Three of the wireframe styles count as visible; any other WaterfallWireframeType
            // value makes CreateGeometry skip building line data.
            if (m_wireframeStyle == WaterfallWireframeType.Wireframe ||
                m_wireframeStyle == WaterfallWireframeType.WireframePaletted ||
                m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
                return true;
            return false;
        }

         internal override bool IsWireframeSourcePointColored()
        {
            // True only for WireframeSourcePointColored; then CreateGeometry records each vertex's
            // source point color, and the thin-line path colors line ends with it instead of the
            // single wireframe color.
            if (m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored)
                return true;
            return false;
        }

        internal override bool IsFastContourZones()
        {
            // Both fast zone styles count here; IsPalettedContourZones narrows this to the
            // paletted one.
            if (m_contourLineStyle == WaterfallContourLineType.FastColorZones ||
                m_contourLineStyle == WaterfallContourLineType.FastPalettedZones)
                return true;
            return false;
        }

        internal override bool IsPalettedContourZones()
        {
            if (m_contourLineStyle == WaterfallContourLineType.FastPalettedZones)
                return true;
            return false;
        }
 
       // call this to recalculate geometry. May be time consuming
        internal override void CreateGeometry()
        {
            // Called before any early return, so each exit below happens after the previous static
            // buffers were disposed.
            DisposeStaticBuffers(true, true, true);

            // Without an owner there is neither a renderer to insert into nor a view to re-link
            // the sub nodes from.
            if (m_owner == null)
                return;

            // If the view or any of the contour sub node references is missing, they are re-linked
            // from the owner's view before _view3D is used for projection.
            if (_view3D == null || _colorContourLineNode == null ||	_colorContourSurfaceNode == null ||
                _paletteContourLineNode == null)
            {
                SetSubNodeOwners(m_owner.m_view3D);
            }

            int nSizeX = 0;
            int nSizeZ = 0;

            // Missing or empty data gives no geometry; dimension 0 of m_data is the X count along
            // each strip and dimension 1 the Z count, one strip per Z index.
            if (m_data == null || m_data.GetLength(0) == 0 || m_data.GetLength(1) == 0)
                return;

            nSizeX = m_data.GetLength(0);
            nSizeZ = m_data.GetLength(1);

            // Marks min/max as not calculated; this happens before the single-column check, so it
            // is also reset when nSizeX is 1.
            m_bMinMaxCalculated = false;

            //for each point of data, we create a strip of rectangles 0-> this.m_dBaseLevel in y direction

            int nDataPairs = (nSizeX - 1) * 6;
            // Each strip has nSizeX - 1 quads of 6 vertices. Example: nSizeX = 4, nSizeZ = 3 gives
            // nDataPairs = 18 and nOutputPoints = 54.
            int nOutputPoints = nSizeZ * nDataPairs;

            //each waterfall area consist of (nSizeX - 1) * 2 triangles
            int nOutputWaterFallGridsX = nSizeX - 1;
            // A single column has no neighbouring pair to span, so there is nothing to draw.
            if (nOutputWaterFallGridsX < 1)
                return;


            Arction.LightningChartUltimate.Views.View3D.View3D parView3D = _view3D as Arction.LightningChartUltimate.Views.View3D.View3D;
            // Projected data points, indexed [x][z] as the loops below read them.
            SharpDX.Vector3[][] P = parView3D.GetPoints(m_data, this);

            //this is clone of source data with modified Y value

            SurfacePoint[,] dP = new SurfacePoint[nSizeX, nSizeZ];
            // The copy keeps X and Z of each data point but sets Y to the base level, so after
            // projection dPp holds the bottom edge point matching each data point.
            for (int z = 0; z < nSizeZ; z++)
                for (int x = 0; x < nSizeX; x++)
                {
                    dP[x, z].X = m_data[x, z].X;
                    dP[x, z].Y = this.m_dBaseLevel;
                    dP[x, z].Z = m_data[x, z].Z;
                }

            // Projected base-level points, in the same [x][z] layout as P.
            SharpDX.Vector3[][] dPp = parView3D.GetPoints(dP, this);

            // Triangle list sized to exactly nOutputPoints; the loops below write every slot once.
            m_wfArrays = new DataArrays();
            m_wfArrays.Type = DataArrayType.TriangleList;
            //for waterfall, one grid is 6 points
            m_wfArrays.Points = new ArrayElement[nOutputPoints];

            int nOutputPointTmp = 0;

            //process as quads

            SurfacePoint _p1, _p2;
            // Despite the names, the P_ variables receive base-level positions from dPp and the
            // dP_ variables receive data positions from P.
            SharpDX.Vector3 dP_p1p1;
            dP_p1p1 = new SharpDX.Vector3();
            SharpDX.Vector3 P_p1p1;
            P_p1p1 = new SharpDX.Vector3();
            SharpDX.Vector3 dP_p2p1;
            dP_p2p1 = new SharpDX.Vector3();
            SharpDX.Vector3 P_p2p1;
            P_p2p1 = new SharpDX.Vector3();

            // Color given to every vertex unless the fill style is FromSurfacePoints.
            int argbMain = m_baseColor.ToArgb();

            int gridAARGBp1 = 0;
            int gridAARGBp2 = 0;

            bool bUsePalette = (m_fillStyle == SurfaceFillStyle.FromSurfacePoints);

            bool bWireframeSourcePointColored = (m_wireframeStyle == WaterfallWireframeType.WireframeSourcePointColored);
            // Per-vertex source colors, allocated only for source-point-colored wireframes;
            // indexed like m_wfArrays.Points, so the line pass can look up the color of the vertex
            // each endpoint comes from.
            int[] gridPointColor = null;

            if (bWireframeSourcePointColored)
                gridPointColor = new int[nOutputPoints];

            int colori = 0;
            int colorj = 0;

            // For each Z row, quads span x to x+1; vertex order is base x, data x, base x+1, then
            // base x+1, data x, data x+1.
            for (int zz = 0; zz < nSizeZ; zz++)
            {
                for (int xx = 0; xx < nOutputWaterFallGridsX; xx++)
                {
                    // Only the first quad of a row fetches its left side; later quads reuse the
                    // right side of the previous quad, which relies on xx advancing by one within
                    // the same row.
                    if (xx == 0)
                    {
                        _p1 = m_data[xx, zz];
                        P_p1p1 = dPp[xx][zz];
                        dP_p1p1 = P[xx][zz];
                        colori = ConversionRoutines.ConvertToARGB(_p1.Color);

                        if (bUsePalette == true)
                            gridAARGBp1 = colori;
                        else
                            gridAARGBp1 = argbMain;
                    }
                    else
                    {
                        P_p1p1 = P_p2p1;
                        dP_p1p1 = dP_p2p1;
                        colori = colorj;
                        if (bUsePalette == true)
                            gridAARGBp1 = gridAARGBp2;
                        else
                            gridAARGBp1 = argbMain;
                    }
                    // Right side of this quad; it is carried over as the left side of the next
                    // quad.
                    _p2 = m_data[xx + 1, zz];
                    P_p2p1 = dPp[xx + 1][zz];
                    dP_p2p1 = P[xx + 1][zz];
                    colorj = ConversionRoutines.ConvertToARGB(_p2.Color);

                    if (bUsePalette == true)
                        gridAARGBp2 = colorj;
                    else
                        gridAARGBp2 = argbMain;

                    //first triangle
                    m_wfArrays.Points[nOutputPointTmp].Col = gridAARGBp1;
                    // gridPointColor always gets the raw source color, while the vertex color may
                    // be the base color; the two match only when the fill uses surface points.
                    if (bWireframeSourcePointColored)
                        gridPointColor[nOutputPointTmp] = colori;
                    m_wfArrays.Points[nOutputPointTmp++].Vec = P_p1p1;

                    m_wfArrays.Points[nOutputPointTmp].Col = gridAARGBp1;
                    if (bWireframeSourcePointColored)
                        gridPointColor[nOutputPointTmp] = colori;
                    m_wfArrays.Points[nOutputPointTmp++].Vec = dP_p1p1;

                    m_wfArrays.Points[nOutputPointTmp].Col = gridAARGBp2;
                    if (bWireframeSourcePointColored)
                        gridPointColor[nOutputPointTmp] = colorj;
                    m_wfArrays.Points[nOutputPointTmp++].Vec = P_p2p1;

                    //second triangle
                    m_wfArrays.Points[nOutputPointTmp].Col = gridAARGBp2;
                    // The second triangle shares the base x+1 and data x corners with the first,
                    // closing the quad.
                    if (bWireframeSourcePointColored)
                        gridPointColor[nOutputPointTmp] = colorj;
                    m_wfArrays.Points[nOutputPointTmp++].Vec = P_p2p1;

                    m_wfArrays.Points[nOutputPointTmp].Col = gridAARGBp1;
                    if (bWireframeSourcePointColored)
                        gridPointColor[nOutputPointTmp] = colori;
                    m_wfArrays.Points[nOutputPointTmp++].Vec = dP_p1p1;
                    
                    m_wfArrays.Points[nOutputPointTmp].Col = gridAARGBp2;
               	    if (bWireframeSourcePointColored)
                        gridPointColor[nOutputPointTmp] = colorj;
                    m_wfArrays.Points[nOutputPointTmp++].Vec = dP_p2p1;
              }
            }

            // Normals are computed only when lighting is on, and only after every vertex position
            // has been written.
            if (m_bSuppressLighting == false)
            {
                bool bPrimarySideLit = this.m_bPrimarySurfaceSideLit;
                GeomRoutines.CalculateNormals(m_wfArrays.Points, bPrimarySideLit);
            }

            #region Wireframe or contour line data

            if (IsWireframeVisible())
            {
                bool bWireframeSourcePointColoredl = IsWireframeSourcePointColored();
                int nColorARGB = m_lineStyleWireframe.m_color.ToArgb();
                // Wireframe offset, added to each line endpoint in both branches below.
                SharpDX.Vector3 ivec = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);


                Vector3 d1, d2, d3, d4, d5, d6;

                // Wide or patterned lines go to a ThickLines array of plain positions drawn with
                // the wireframe line style; thin solid lines go to a LineList with a color per
                // endpoint.
                if (m_lineStyleWireframe.m_fWidth > 1F || m_lineStyleWireframe.m_enumPattern != LinePattern.Solid)
                {
                    //separate line lines for each item to render it individually

                    m_wfContourLineArrays = new DataArrays();
                    m_wfContourLineArrays.Type = DataArrayType.ThickLines;
                    m_wfContourLineArrays.LineStyle = this.m_lineStyleWireframe;

                    // Per row: one left vertical edge plus three lines per quad (bottom, top,
                    // right vertical). Example: nSizeX = 4 gives numt = 3 * 3 + 1 = 10 lines,
                    // which is 20 endpoints per row.
                    int numt = nOutputWaterFallGridsX * 3 + 1;
                    int mPointCount = nSizeZ * numt;
                    m_wfContourLineArrays.Positions = new SharpDX.Vector3[mPointCount * 2];

                    //for each row of points 

                    nOutputPointTmp = 0;

                    for (int i = 0; i < nSizeZ; i++)
                    {
                        // ij steps over the 6 vertices of each quad in row i: d1 = base x, d2 =
                        // data x, d3 and d4 = base x+1, d5 = data x, d6 = data x+1.
                        for (int ij = i * nDataPairs; ij < i * nDataPairs + nDataPairs; ij += 6)
                        {
                            d1 = m_wfArrays.Points[ij].Vec;
                            d2 = m_wfArrays.Points[ij + 1].Vec;
                            d3 = m_wfArrays.Points[ij + 2].Vec;
                            d4 = m_wfArrays.Points[ij + 3].Vec;
                            d5 = m_wfArrays.Points[ij + 4].Vec;
                            d6 = m_wfArrays.Points[ij + 5].Vec;

                            // The left vertical edge is added only for the first quad; each later
                            // quad's left edge is the previous quad's right edge, d6 to d4.
                            if (ij == i * nDataPairs)
                            {
                                m_wfContourLineArrays.Positions[nOutputPointTmp++] = d1;
                                m_wfContourLineArrays.Positions[nOutputPointTmp++] = d2;
                            }

                           // Bottom edge along the base level.
                           m_wfContourLineArrays.Positions[nOutputPointTmp++] = d1;
                           m_wfContourLineArrays.Positions[nOutputPointTmp++] = d3;

                           // Top edge along the data curve.
                           m_wfContourLineArrays.Positions[nOutputPointTmp++] = d5;
                           m_wfContourLineArrays.Positions[nOutputPointTmp++] = d6;

                            // Right vertical edge, from data down to base.
                            m_wfContourLineArrays.Positions[nOutputPointTmp++] = d6;
                            m_wfContourLineArrays.Positions[nOutputPointTmp++] = d4;
                        }
                    }

                    // The offset is applied in a separate pass here, while the LineList branch
                    // adds it inline to each endpoint.
                    for (int i = 0; i < mPointCount * 2; i++)
                    {
                        m_wfContourLineArrays.Positions[i].X += ivec.X;
                        m_wfContourLineArrays.Positions[i].Y += ivec.Y;
                        m_wfContourLineArrays.Positions[i].Z += ivec.Z;
                    }
                }
                else
                {
                    m_wfContourLineArrays = new DataArrays();
                    m_wfContourLineArrays.Type = DataArrayType.LineList;

                    int numt = nOutputWaterFallGridsX * 3 + 1;
                    int mPointCount = nSizeZ * numt;
                    // Same line layout and count as the thick branch, but each endpoint also
                    // carries a color.
                    m_wfContourLineArrays.ColoredPoints = new ColoredPoint[mPointCount * 2];

                    //for each row of points
                    nOutputPointTmp = 0;

                    for (int i = 0; i < nSizeZ; i++)
                    {
                        for (int ij = i * nDataPairs; ij < i * nDataPairs + nDataPairs; ij += 6)
                        {
                            d1 = m_wfArrays.Points[ij].Vec;
                            d2 = m_wfArrays.Points[ij + 1].Vec;
                            d3 = m_wfArrays.Points[ij + 2].Vec;
                            d4 = m_wfArrays.Points[ij + 3].Vec;
                            d5 = m_wfArrays.Points[ij + 4].Vec;
                            d6 = m_wfArrays.Points[ij + 5].Vec;

                            if (ij == i * nDataPairs)
                            {
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d1.X + ivec.X;
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d1.Y + ivec.Y;
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d1.Z + ivec.Z;
                                // The color comes from gridPointColor at the index of the vertex
                                // used for that endpoint, otherwise from the wireframe line color.
                                if (bWireframeSourcePointColoredl == true)
                                    m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij];
                                else
                                    m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                                nOutputPointTmp++;

                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d2.X + ivec.X;
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d2.Y + ivec.Y;
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d2.Z + ivec.Z;
                                if (bWireframeSourcePointColoredl == true)
                                    m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij + 1];
                                else
                                    m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                                nOutputPointTmp++;
                            }


                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d1.X + ivec.X;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d1.Y + ivec.Y;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d1.Z + ivec.Z;
                            if (bWireframeSourcePointColoredl == true)
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij];
                            else
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                            nOutputPointTmp++;

                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d3.X + ivec.X;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d3.Y + ivec.Y;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d3.Z + ivec.Z;
                            if (bWireframeSourcePointColoredl == true)
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij + 2];
                            else
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                            nOutputPointTmp++;

                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d5.X + ivec.X;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d5.Y + ivec.Y;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d5.Z + ivec.Z;
                            if (bWireframeSourcePointColoredl == true)
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij + 4];
                            else
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                            nOutputPointTmp++;

                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d6.X + ivec.X;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d6.Y + ivec.Y;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d6.Z + ivec.Z;
                            if (bWireframeSourcePointColoredl == true)
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij + 5];
                            else
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                            nOutputPointTmp++;

                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d6.X + ivec.X;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d6.Y + ivec.Y;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d6.Z + ivec.Z;
                            if (bWireframeSourcePointColoredl == true)
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij + 5];
                            else
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                            nOutputPointTmp++;

                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].X = d4.X + ivec.X;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Y = d4.Y + ivec.Y;
                            m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Z = d4.Z + ivec.Z;
                            if (bWireframeSourcePointColoredl == true)
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = gridPointColor[ij + 3];
                            else
                                m_wfContourLineArrays.ColoredPoints[nOutputPointTmp].Col = nColorARGB;
                            nOutputPointTmp++;

                        }
                    }

                }
               
            }
            #endregion


            // Inserts the triangle list into the renderer's static geometry, passing the current
            // m_nodeMain and storing the node returned.
            m_nodeMain = m_owner.m_rd.StaticGeometryInsert(m_nodeMain, m_wfArrays, false);

            m_mainNodeArrayType = DataArrayType.TriangleList;
            // The triangle list stays reachable for min/max calculation after m_wfArrays is
            // cleared; the line data stays in m_wfContourLineArrays.
            m_wfArraysForMinMaxCalc = m_wfArrays;

            m_wfArrays = null;
            // Reached only when geometry was built; every early return leaves the dirty flag as it
            // was.
            m_bGeometryDirty = false;
            
             }

        #endregion

        public override string ToString()
        {
            // Returns an empty string rather than a description of the series.
            return "";
        }

        #region Properties

        /// <summary>
        /// Base level (Y value).
        /// </summary>
        [Description("Base level (Y value).")]
        [DefaultValue(0.0)]
        public double BaseLevel
        {
            get
            {
                return m_dBaseLevel;
            }
            set
            {
                m_dBaseLevel = value;
                // Reported with code 32u, the same code LightedSurface uses.
                ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Face side which is being lit.
        /// </summary>
        [Description("Face side which is being lit."), DefaultValue(LightedSide.Front)]
        public LightedSide LightedSurface
        {
            get
            {
                // Stored as a bool: the setter maps Front to true and any other value to false, so
                // the getter returns Back for anything except Front.
                if (this.m_bPrimarySurfaceSideLit)
                    return LightedSide.Front;
                else
                    return LightedSide.Back;
            }
            set
            {
                this.m_bPrimarySurfaceSideLit = (value == LightedSide.Front);
                ChildPropertyChanged(this, this, 32u, "");
            }
        }
       

        /// <summary>
        /// Contour line type.
        /// </summary>
        [Description("Contour line type.")]
        [DefaultValue(WaterfallContourLineType.FastColorZones)]
        public WaterfallContourLineType ContourLineType
        {
            get
            {
                return m_contourLineStyle;
            }
            set
            {
                m_contourLineStyle = value;
                // Both style properties report with code 64u; the new value takes effect when
                // CreateGeometry next reads the field through the Is... overrides.
                ChildPropertyChanged(this, this, 64u, "");
            }
        }

        /// <summary>
        /// Wireframe style.
        /// </summary>
        [Description("Wireframe style.")]
        [DefaultValue(WaterfallWireframeType.WireframePaletted)]
        public WaterfallWireframeType WireframeType
        {
            get
            {
                return m_wireframeStyle;
            }
            set
            {
                m_wireframeStyle = value;
                ChildPropertyChanged(this, this, 64u, "");
            }
        }

        /// <summary>
        /// Surface fill.
        /// </summary>
        [Description("Surface fill.")]
        public IntensityFillStyle Fill
        {
            get
            {
                // The public IntensityFillStyle is converted to and from the stored
                // SurfaceFillStyle by the base's ConvertFillStyle; CreateGeometry uses per-point
                // colors when the stored value is FromSurfacePoints.
                return Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase.ConvertFillStyle(m_fillStyle);
            }
            set
            {
                m_fillStyle = Arction.LightningChartUltimate.Series3D.SurfaceSeries3DBase.ConvertFillStyle(value);
                ChildPropertyChanged(this, this, 96u, "");
            }
        }

        #endregion
    }

}

using System;
using Arction.RenderingDefinitions;
using SharpDX;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace Arction.RenderingEngine
{
//! Abstract class for rendering engine.
public abstract partial class RenderingEngineBase : IRenderingEngine, IDisposable
{
  #region check if mouse (or other) coordinates are inside a triangle
  /** Check if point p is inside triangle (t1,t2,t3) edges.
    * Point must be inside triangle edges.
    * Sorry this is not the mathematicians choice
    * but as good as it gets if you want to implement
    * zooming with triangles also. */
  public static bool CheckIfPointIsInsideTriangleWithEdges(Vector3 t1, Vector3 t2, Vector3 t3, Vector3 p)
  {
    // Barycentric weights in the XY plane only; Z of every point is ignored. For a triangle with
    // zero area in XY the denominator is zero, the weights become infinity or NaN, and the final
    // test is then always false.
    double denominator = ((t2.Y - t3.Y)*(t1.X - t3.X) + (t3.X - t2.X)*(t1.Y - t3.Y));
    double a = ((t2.Y - t3.Y)*(p.X - t3.X) + (t3.X - t2.X)*(p.Y - t3.Y))/denominator;
    double b = ((t3.Y - t1.Y)*(p.X - t3.X) + (t1.X - t3.X)*(p.Y - t3.Y))/denominator;
    var c = 1.0 - a - b;
    // A small negative bound so that a point lying exactly on an edge still counts when rounding
    // makes its weight a tiny negative number. For example, p equal to t1 gives a = 1, b = 0 and c
    // = 0, which is accepted.
    var e = -0.000001;

    // Each weight must lie in (e, 1]. A point outside the triangle always has at least one weight
    // below zero.
    return a > e && a <= 1.0 && b > e && b <= 1.0 && c > e && c <= 1.0;
  }
  /**<summary>Check if point p is inside triangle (t1,t2,t3)</summary>
    * <param name="tolerance">How much to increase or decrease(in case of negative tolerance) for accuracy in case of small distances.
    * Set to 0 for absolute accuracy.
    * </param>
    * Point does not have to be inside triangle edges.
    * Sorry this is not the mathematicians choice
    * but as good as it gets if you want to implement
    * zooming with triangles also. */
  public static bool CheckIfPointIsInsideTriangle(Vector3 t0, Vector3 t1, Vector3 t2, Vector3 p, float tolerance)
  {
    // A nonzero tolerance pushes every coordinate of every vertex away from the centroid by the
    // tolerance, one axis at a time. A negative tolerance pulls the vertices inward. For example,
    // t0 = (0,0), t1 = (3,0), t2 = (0,3) has its centre at (1,1). With tolerance 0.5 the vertices
    // become (-0.5,-0.5), (3.5,-0.5) and (-0.5,3.5).
    if (tolerance != 0)
    {
      // Use tolerance to make triangle points bit larger.
      var center = new Vector3(
        (t0.X + t1.X + t2.X) / 3.0f,
        (t0.Y + t1.Y + t2.Y) / 3.0f,
        (t0.Z + t1.Z + t2.Z) / 3.0f );
      // The comparison is strict, so a coordinate equal to the centre's coordinate is moved in the
      // positive direction.
      if (t0.X < center.X)
        t0.X -= tolerance;
      else
        t0.X += tolerance;
      if (t0.Y < center.Y)
        t0.Y -= tolerance;
      else
        t0.Y += tolerance;
      if (t0.Z < center.Z)
        t0.Z -= tolerance;
      else
        t0.Z += tolerance;

      if (t1.X < center.X)
        t1.X -= tolerance;
      else
        t1.X += tolerance;
      if (t1.Y < center.Y)
        t1.Y -= tolerance;
      else
        t1.Y += tolerance;
      if (t1.Z < center.Z)
        t1.Z -= tolerance;
      else
        t1.Z += tolerance;

      if (t2.X < center.X)
        t2.X -= tolerance;
      else
        t2.X += tolerance;
      if (t2.Y < center.Y)
        t2.Y -= tolerance;
      else
        t2.Y += tolerance;
      if (t2.Z < center.Z)
        t2.Z -= tolerance;
      else
        t2.Z += tolerance;
    }
    // The vertices are struct parameters, so the widened values stay local and the caller's
    // vectors are unchanged.
    return CheckIfPointIsInsideTriangle(t0, t1, t2, p);
  }
  #endregion
  /**<summary>
   * Called by Series3DBase.MakeHighlitedTriangle. 
   * For example in DX9RenderingEngine, it will create a set of DrawData
   * containing highlighted triangles.
   * </summary>*/
  public virtual DrawData MakeHighlightedTriangleDrawData(DrawData ddSource, ColorRD colorHighlight, double dGradientPositionPercents)
  {
    // The base class has no implementation. Debug builds stop here, and release builds get null.
    // Concrete engines must override this.
    Debug.Assert(false);
    return null;
  }
  /**<summary>This can be executed for intensity and surface series if eg. enabling the wireframe, changing columns or rows or changing the size of the surface.
    * Every time we disable and enable the wireframe on the 3d series DrawData must be rebuild so that indices are exactly how they are supposed to be at the moment
    * Do not use index buffer because dx9 draws the wireframe so bad - almost smooth.</summary>*/
  public virtual DrawData RebuildWireframeInner(IntensityRenderingPoint[][] renderingPoints,
    int iVertexCols, int iVertexRows, SurfaceWireframeType wireframeType,
    ColorRD lineColor, float width, LinePattern linePattern, int linePatternScale, LineAntialias lineAA)
  {
    // This is a placeholder like the one above: it asserts in debug builds and returns null
    // otherwise.
    Debug.Assert(false);
    return null;
  }
  // Somehow sometime may set Primitive length count to 0 and in this case it's good to re-create vertex color data.
  public virtual void UpdateColorFieldsInVertexBuffer(object vb, int[][] aData, int sizeX, int sizeY, bool columnsFirst,
    int[,] aColor)
  {
  }
  /// <summary>Check if rendering engines texture matches specified width and height.</summary>
  public virtual bool TextureSizeMatch(int texture, int width, int height)
  {
    // A negative texture index means no texture, so it never matches.
    if (texture < 0)
      return false;
    TextureUVBase uvTextureTemp = m_TextureUVContainer.GetItem(texture);
    if (uvTextureTemp != null)
    {
      // A size of 0 by 0 is taken to mean the size has not been read yet. It is refreshed once
      // before the comparison.
      if (uvTextureTemp.Width == 0 && uvTextureTemp.Height == 0)
        uvTextureTemp.UpdateSize();
      if (uvTextureTemp.Width == width && uvTextureTemp.Height == height)
        return true;
    }

    return false;
  }
  /** This function calculates vertex and index data for intensity grids.
   * Note that there is an optimized version of this function in the derived classes
   * of RenderingEngineBase class.
   * @param ddIntensityGrid This variable returns intensity drawing object.
   * @param ddCrossTriangulation Only used if useCrossTriangulating is true.
   * @param ddTriangleNodes This variable returns node point drawing object.
   * @param texture This variable returns the created texture. -1 means no texture created.
   */
  public virtual void MakeIntensityDrawData(
    double xAxisMin,
    double xAxisMax, bool xAxisReversed,
    int sweepPageIndex,
    float graphSegmentTop,
    float graphSegmentHeight,
    int iVertexCols, int iVertexRows,
    out DrawData ddIntensity,
    out DrawData ddCross,
    out DrawData ddNodes,
    int iVertexCount, int iTriangleCount,
    out int vertexStrideSize,
    bool mouseInteraction,
    IntensitySeriesOptimization optimization,
    IntensityFillStyle fillStyle,
    ContourLineTypeXY contourLineType,
    SurfaceWireframeType wireframeType,
    bool columnFirst,
    bool useCrossTriangulating,
    bool showNodes,
    int toneColor,
    IntensityRenderingPoint[][] renderingPoints,
    ref object vbStaticSurface0, ref object ibStaticSurface0,
    ref object vbStaticSurface1, ref object ibStaticSurface1,
    ref object ibStaticSurfaceCross0, ref object ibStaticSurfaceCross1,
    ref int staticSurfaceDrawDataType,
    ref bool internsityGridIsTooBig)
  {
    // The out parameters are still assigned after the assert so that release builds compile and
    // return a defined state. A vertexStrideSize of -1 marks that nothing was built.
    Debug.Assert(false);

    ddIntensity = null;
    ddCross = null;
    ddNodes = null;
    vertexStrideSize = -1;
  }
  /// <summary>Intensity pixel texture is often recreated. It's used with 2D heat map mode in IntensitySeries3D.</summary>
  public virtual TextureUVBase MakeIntensityPixelTexture(
    int sweepPageIndex,
    int iCols, int iRows,
    IntensityFillStyle fillStyle,
    bool columnFirst,
    int toneColor,
    ref int[][] fastColorsData,
    ref int[,] colorData,
    ref float fPixelMapMinValue,
    ref float fPixelMapMaxValue,
    out TextureUVBase preserveTexture)
  {
    // At most one of the two colour sources may be supplied.
    Debug.Assert((colorData == null) || (fastColorsData == null));

    preserveTexture = null;
    Debug.Assert(false);
    return null;
  }
  public virtual void UpdateIntensityGridPixelTexture(
    DrawData drawData,
    out int texture,
    int cols,
    int rows)
  {
    // -1 is the "no texture created" value used by the other intensity methods.
    texture = -1;
  }

  /**<summary>Inserts new row of points to the back of the grid and scrolls all the other data to the front by one step.
    * Triangles are also scrolled and smoothed normals are suppressed since single row data can not affect shading for other rows.</summary>
    * @param coordsWY Y axis coordinate data rows for each X axis column.*/
  public virtual void InsertRowBackAndScrollToSurfaceGrid3DIndexedDrawData(
    DrawData drawData,
    int colCount,
    int rowCount,
    int newDataCopyCount,
    bool suppressLighting,
    bool oppositeNormals,
    ref float[] coordsWY)
  {
  }

  /**<summary>Inserts new row of triangle points to the back of the grid and scrolls all the other data to the front by one step.
  * Triangles are also scrolled and smoothed normals are suppressed since single row data can not affect shading for other rows.
  * Note DrawData must be created without using vertex index buffer or this routine is useless.
  * Note InvalidateDataQueriedFromPrimitiveBackEnd must be called each time vertex color data is modified.</summary>
  * @param coordsWY Y axis coordinate data rows for each X axis column.
  * @param coordsAtRow coordsAtRow Y axis coordinate data row where newRow is inserted in target.
  * @param cellRow Row on "renderingPointsNew" which will be the new row inserted to the target "drawData" back.*/
  public virtual void InsertRowBackAndScrollToSurfaceGrid3DTriangleDrawData(
    DrawData drawData,
    int colCount,
    int rowCount,
    int newDataCopyCount,
    bool suppressLighting,
    bool oppositeNormals,
    int cellRow,
    float[] coordsAtRow,
    ref float[] coordsWY)
  {
  }

  /// <summary>Needed to be able to have correct per pixel size with rendering.</summary>
  public virtual void SetDpiFactor(float dpix, float dpiy, bool DpiAware)
  {
    m_bDpiAware = DpiAware;
    m_sizeDpiFactor = new SizeFloat(dpix, dpiy);
    // This only records the new values. The flag tells later rendering that sizes depending on DPI
    // must be recalculated.
    m_bDPIChanged = true;
  }

  /** Gets the dpi value for the window of specified id.<br>
   * This DPI library function can only support one window at a time which means that dual monitor with different DPI values
   * is not supported completely.
   * if Windows XP is used and handle is not 0, then 96,96 is returned.*/
  public static PointFloat GetDPI(IntPtr handle)
  {
    // A zero handle takes the device-context path. Any other handle asks the window for its DPI.
    if (handle == IntPtr.Zero)
    {
      /* XP */
      var hdc = holiv(handle);
      // NOTICE: some say that in dual montor cases only first monitors
      // values are returned although the mouse was hovering over second monitor.
      int dpiX = holix(hdc, 88).ToInt32(); // 88 = LOGPIXELSX
      int dpiY = holix(hdc, 90).ToInt32(); // 90 = LOGPIXELSY
      holiw(IntPtr.Zero, hdc);
      return new PointFloat(dpiX, dpiY);
    }

    // Starting from Win 8.1
    float dpi = 96f;

    // The library handle and the function pointer are cached in static fields after the first
    // successful lookup. A failed lookup is tried again on the next call.
    if (m_pToLibraryUser32 == IntPtr.Zero)
      m_pToLibraryUser32 = LoadLibrary("user32.dll");
    if (m_pToLibraryUser32 != IntPtr.Zero)
    {
      if (m_pToGetDpiForWindow == IntPtr.Zero)
        m_pToGetDpiForWindow = GetProcAddress(m_pToLibraryUser32, "GetDpiForWindow");
      // When GetDpiForWindow cannot be found, the result stays at 96 on both axes.
      if (m_pToGetDpiForWindow != IntPtr.Zero)
        dpi = GetDpiForWindow(handle);
    }
    // A per-window DPI is a single value, so X and Y are the same.
    return new PointFloat(dpi, dpi);
  }


  //! Create vertices and indices for zoombox tubes which face towards front of plane XY.
  /// Important: Need to have zoomOutCross initialized as false for per column triangle data because normals are wrong.
  /// @param indicesEdge returns bounding lines created with succession of line-pair indices.
  /// @param verticesEdge Vertices needed by InteractiveTools_Zoombox::OutlineCorners.
  public void CreateBoxTube3DVerticesPlaneXY( ZoomBoxStyle style,
    bool showZoomOutCross, // Only true if grid is per row triangle data.
    Vector3 frontTL,
    Vector3 backBR,

    out Vector3[] vertices,
    out Vector3[] normals,
    out UInt32[] indices,
    out Vector3[] verticesEdge,
    out UInt32[] indicesEdge)
  {
    // The tube has 4 faces with 4 vertices each. Vertices are not shared between faces because
    // each face carries its own flat normal. There are 2 triangles per face, which gives 4 × 2 × 3
    // = 24 indices. The ends along Z are left open.
    int tubeVertexCount = 16;
    var nVertices = tubeVertexCount;
    vertices = new Vector3[nVertices];
    normals = new Vector3[nVertices];
    // Corner order is the same for both rectangles: top-left, top-right, bottom-right,
    // bottom-left. Slots 0 to 3 are at backBR.Z and slots 4 to 7 are at frontTL.Z.
    verticesEdge = new Vector3[8];

    // For lines between tubes.
    indicesEdge = null;
    // 24 indices hold 12 lines (two rectangles and four connectors), with 2 indices per line. 28
    // adds two diagonal lines for the zoom-out cross. Any other style leaves indicesEdge null.
    if ((style == ZoomBoxStyle.EdgeTube) || (style == ZoomBoxStyle.Edge && !showZoomOutCross))
      indicesEdge = new UInt32[24];
    else if (style == ZoomBoxStyle.Edge && showZoomOutCross)
      indicesEdge = new UInt32[28];

    indices = new UInt32[24];
    int i = 0;
    int i_indices = 0;

    int j;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[0] = vertices[i];
    normals[i++] = new Vector3(-1, 0, 0);

    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[4] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[3] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[7] = vertices[i];
    normals[i++] = normals[j];

    // The index order within each triangle decides which side faces forward. It differs from face
    // to face, so it must be checked against the normal before any order is changed.
    indices[i_indices++] = 0;
    indices[i_indices++] = 1;
    indices[i_indices++] = 2;

    indices[i_indices++] = 2;
    indices[i_indices++] = 1;
    indices[i_indices++] = 3;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(0, 1, 0);

    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[5] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[1] = vertices[i];
    normals[i++] = normals[j];

    indices[i_indices++] = 4;
    indices[i_indices++] = 5;
    indices[i_indices++] = 6;

    indices[i_indices++] = 6;
    indices[i_indices++] = 5;
    indices[i_indices++] = 7;

    j = i;
    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(1, 0, 0);

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[2] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[6] = vertices[i];
    normals[i++] = normals[j];

    indices[i_indices++] = 8;
    indices[i_indices++] = 9;
    indices[i_indices++] = 10;

    indices[i_indices++] = 10;
    indices[i_indices++] = 11;
    indices[i_indices++] = 8;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(0, -1, 0);

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    normals[i] = normals[j];

    indices[i_indices++] = 12;
    indices[i_indices++] = 14;
    indices[i_indices++] = 13;

    indices[i_indices++] = 13;
    indices[i_indices++] = 14;
    indices[i_indices] = 15;

    if (indicesEdge == null)
      return;

    // Edge data for zoom out cross.

    i_indices = 0;
    // These indices point into verticesEdge, not vertices. They form the loop of the back
    // rectangle, then the loop of the front rectangle, then the four connectors between matching
    // corners.
    indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 1;
    indicesEdge[i_indices++] = 1; indicesEdge[i_indices++] = 2;
    indicesEdge[i_indices++] = 2; indicesEdge[i_indices++] = 3;
    indicesEdge[i_indices++] = 3; indicesEdge[i_indices++] = 0;

    indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 5;
    indicesEdge[i_indices++] = 5; indicesEdge[i_indices++] = 6;
    indicesEdge[i_indices++] = 6; indicesEdge[i_indices++] = 7;
    indicesEdge[i_indices++] = 7; indicesEdge[i_indices++] = 4;

    indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 4;
    indicesEdge[i_indices++] = 1; indicesEdge[i_indices++] = 5;
    indicesEdge[i_indices++] = 2; indicesEdge[i_indices++] = 6;
    indicesEdge[i_indices++] = 3; indicesEdge[i_indices++] = 7;

    if ((style == ZoomBoxStyle.Edge) && showZoomOutCross)
    {
      // The cross is the two diagonals of the rectangle at frontTL.Z.
      indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 6;
      indicesEdge[i_indices++] = 5; indicesEdge[i_indices++] = 7;
    }
  }

  //! Note: Need to have zoomOutCross initialized as false for per column triangle data because normals are wrong.
  public void CreateBoxTube3DVerticesPlaneXZ( ZoomBoxStyle style,
    bool showZoomOutCross, // Only true if grid is per row triangle data.
    Vector3 frontTL,
    Vector3 backBR,

    out Vector3[] vertices,
    out Vector3[] normals,
    out UInt32[] indices,
    out Vector3[] verticesEdge,
    out UInt32[] indicesEdge)
  {
    // This is the same layout as the XY variant, but the faces here are +Z, +X, -Z and -X. The
    // ends along Y are left open.
    int tubeVertexCount = 16;
    int nVertices = tubeVertexCount;
    vertices = new Vector3[nVertices];
    normals = new Vector3[nVertices];
    indices = new UInt32[24];

    verticesEdge = new Vector3[8];
    // For lines between tubes.
    indicesEdge = null;
    if ((style == ZoomBoxStyle.EdgeTube) || (style == ZoomBoxStyle.Edge && !showZoomOutCross))
      indicesEdge = new UInt32[24];
    else if ((style == ZoomBoxStyle.Edge) && showZoomOutCross)
      indicesEdge = new UInt32[28];

    int i = 0;
    int i_indices = 0;

    int j;

    j = i;
    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    // verticesEdge slots keep the same corner meaning as in the XY variant, so a caller can treat
    // all three planes alike.
    verticesEdge[2] = vertices[i];
    normals[i++] = new Vector3(0, 0, 1);

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[1] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[0] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[3] = vertices[i];
    normals[i++] = normals[j];

    indices[i_indices++] = 0;
    indices[i_indices++] = 1;
    indices[i_indices++] = 2;

    indices[i_indices++] = 2;
    indices[i_indices++] = 3;
    indices[i_indices++] = 0;

    j = i;
    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(1, 0, 0);

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = normals[j];

    indices[i_indices++] = 4;
    indices[i_indices++] = 5;
    indices[i_indices++] = 6;

    indices[i_indices++] = 6;
    indices[i_indices++] = 7;
    indices[i_indices++] = 4;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[4] = vertices[i];
    normals[i++] = new Vector3(0, 0, -1);

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[5] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[6] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[7] = vertices[i];
    normals[i++] = normals[j];

    indices[i_indices++] = 8;
    indices[i_indices++] = 9;
    indices[i_indices++] = 10;

    indices[i_indices++] = 10;
    indices[i_indices++] = 11;
    indices[i_indices++] = 8;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(-1, 0, 0);

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    normals[i] = normals[j];

    indices[i_indices++] = 12;
    indices[i_indices++] = 13;
    indices[i_indices++] = 14;

    indices[i_indices++] = 14;
    indices[i_indices++] = 15;
    indices[i_indices] = 12;

    if (indicesEdge == null)
      return;

    // Edge data for zoom out cross.

    i_indices = 0;

    // The loops here are the rectangle at X = backBR.X (1, 2, 6, 5) and the rectangle at X =
    // frontTL.X (0, 4, 7, 3). The connectors run along X.
    indicesEdge[i_indices++] = 1; indicesEdge[i_indices++] = 2;
    indicesEdge[i_indices++] = 2; indicesEdge[i_indices++] = 6;
    indicesEdge[i_indices++] = 6; indicesEdge[i_indices++] = 5;
    indicesEdge[i_indices++] = 5; indicesEdge[i_indices++] = 1;

    indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 4;
    indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 7;
    indicesEdge[i_indices++] = 7; indicesEdge[i_indices++] = 3;
    indicesEdge[i_indices++] = 3; indicesEdge[i_indices++] = 0;

    indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 1;
    indicesEdge[i_indices++] = 3; indicesEdge[i_indices++] = 2;
    indicesEdge[i_indices++] = 7; indicesEdge[i_indices++] = 6;
    indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 5;

    if ((style == ZoomBoxStyle.Edge) && showZoomOutCross)
    {
      // The cross is the two diagonals of the face at Y = frontTL.Y (corners 0, 1, 4 and 5).
      indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 5;
      indicesEdge[i_indices++] = 1; indicesEdge[i_indices++] = 4;
    }
  }
  //! Create vertices and indices for zoombox tubes which face towards front of plane YZ.
  //! Need to have zoomOutCross initialized as false for per column triangle data becaue normals are wrong.
  public void CreateBoxTube3DVerticesPlaneYZ( ZoomBoxStyle style,
    bool showZoomOutCross, // Only true if grid is per row triangle data.
    Vector3 frontTL,
    Vector3 backBR,

    out Vector3[] vertices,
    out Vector3[] normals,
    out UInt32[] indices,
    out Vector3[] verticesEdge,
    out UInt32[] indicesEdge)
  {
    // The faces here are +Z at frontTL.Z, +Y, -Z at backBR.Z and -Y. The ends along X are left
    // open.
    int tubeVertexCount = 16;
    int nVertices = tubeVertexCount;
    vertices = new Vector3[nVertices];
    normals = new Vector3[nVertices];
    verticesEdge = new Vector3[8];
    indices = new UInt32[24];

    // For lines between tubes.
    indicesEdge = null;
    if ((style == ZoomBoxStyle.EdgeTube) || (style == ZoomBoxStyle.Edge && !showZoomOutCross))
      indicesEdge = new UInt32[24];
    else if ((style == ZoomBoxStyle.Edge) && showZoomOutCross)
      indicesEdge = new UInt32[28];

    int i = 0;
    int i_indices = 0;

    int j;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[0] = vertices[i];
    normals[i++] = new Vector3(0, 0, 1);

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[3] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[2] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    verticesEdge[1] = vertices[i];
    normals[i++] = normals[j];

    indices[i_indices++] = 0;
    indices[i_indices++] = 1;
    indices[i_indices++] = 2;

    indices[i_indices++] = 2;
    indices[i_indices++] = 0;
    indices[i_indices++] = 3;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(0, 1, 0);

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    indices[i_indices++] = 4;
    indices[i_indices++] = 5;
    indices[i_indices++] = 6;

    indices[i_indices++] = 6;
    indices[i_indices++] = 7;
    indices[i_indices++] = 4;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[4] = vertices[i];
    normals[i++] = new Vector3(0, 0, -1);

    vertices[i].X = backBR.X;
    vertices[i].Y = frontTL.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[5] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[6] = vertices[i];
    normals[i++] = normals[j];

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    verticesEdge[7] = vertices[i];
    normals[i++] = normals[j];

    indices[i_indices++] = 8;
    indices[i_indices++] = 9;
    indices[i_indices++] = 10;

    indices[i_indices++] = 10;
    indices[i_indices++] = 11;
    indices[i_indices++] = 8;

    j = i;
    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    normals[i++] = new Vector3(0, -1, 0);

    vertices[i].X = frontTL.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = backBR.Z;
    normals[i++] = normals[j];

    vertices[i].X = backBR.X;
    vertices[i].Y = backBR.Y;
    vertices[i].Z = frontTL.Z;
    normals[i] = normals[j];

    indices[i_indices++] = 12;
    indices[i_indices++] = 13;
    indices[i_indices++] = 14;

    indices[i_indices++] = 12;
    indices[i_indices++] = 14;
    indices[i_indices] = 15;

    if (indicesEdge == null)
      return;

    // Edge data for zoom out cross.

    i_indices = 0;

    // The loops here are the rectangle at X = backBR.X (1, 2, 6, 5) and the rectangle at X =
    // frontTL.X (0, 4, 7, 3).
    indicesEdge[i_indices++] = 1; indicesEdge[i_indices++] = 2;
    indicesEdge[i_indices++] = 2; indicesEdge[i_indices++] = 6;
    indicesEdge[i_indices++] = 6; indicesEdge[i_indices++] = 5;
    indicesEdge[i_indices++] = 5; indicesEdge[i_indices++] = 1;

    indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 4;
    indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 7;
    indicesEdge[i_indices++] = 7; indicesEdge[i_indices++] = 3;
    indicesEdge[i_indices++] = 3; indicesEdge[i_indices++] = 0;

    indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 1;
    indicesEdge[i_indices++] = 3; indicesEdge[i_indices++] = 2;
    indicesEdge[i_indices++] = 7; indicesEdge[i_indices++] = 6;
    indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 5;

    if ((style == ZoomBoxStyle.Edge) && showZoomOutCross)
    {
      // The cross is the two diagonals of the face at X = frontTL.X (corners 0, 3, 4 and 7).
      indicesEdge[i_indices++] = 0; indicesEdge[i_indices++] = 7;
      indicesEdge[i_indices++] = 4; indicesEdge[i_indices++] = 3;
    }
  }
  public static T[] Convert2DArrayTo1D<T>(T[,] array) where T : struct
  {
    // An empty dimension returns null, not an empty array, so callers must check for null.
    int size_x = array.GetLength(0);
    if (size_x == 0)
      return null;
    int size_y = array.GetLength(1);
    if (size_y == 0)
      return null;

    T[] result = new T[size_x * size_y];
    int z = 0;
    // The first index (x) varies fastest. For a 2×3 array the result is a[0,0], a[1,0], a[0,1],
    // a[1,1], a[0,2], a[1,2].
    for (int y = 0; y < size_y; ++y)
    {
      for (int x = 0; x < size_x; ++x)
        result[z++] = array[x, y];
    }
    return result;
  }
  ///<summary>Ray and triangle intersection test.</summary>
  public static bool RayIntersectsTriangle(ref Ray ray,
                                           ref Vector3 vertex0, ref Vector3 vertex1, ref Vector3 vertex2,
                                           out float distance, out Vector3 intersectionPoint)
  {
    intersectionPoint = new Vector3();

    Vector3 edge1;
    edge1.X = vertex1.X - vertex0.X;
    edge1.Y = vertex1.Y - vertex0.Y;
    edge1.Z = vertex1.Z - vertex0.Z;
    Vector3 edge2;
    edge2.X = vertex2.X - vertex0.X;
    edge2.Y = vertex2.Y - vertex0.Y;
    edge2.Z = vertex2.Z - vertex0.Z;
    // The direction is normalised on a copy, so the ray is left unchanged and the returned
    // distance is in world units.
    Vector3 rayCopy = ray.Direction;
    rayCopy.Normalize();

    Vector3 pvec;
    pvec.X = rayCopy.Y * edge2.Z - rayCopy.Z * edge2.Y;
    pvec.Y = rayCopy.Z * edge2.X - rayCopy.X * edge2.Z;
    pvec.Z = rayCopy.X * edge2.Y - rayCopy.Y * edge2.X;

    float det;
    float epsilon = 0.000001f;

    det = edge1.X * pvec.X + edge1.Y * pvec.Y + edge1.Z * pvec.Z;
    // A determinant near zero means the ray runs parallel to the triangle's plane, so there is no
    // hit.
    if (det > -epsilon && det < epsilon)
    {
      distance = 0.0f;
      return false;
    }
    float invDet = 1.0f / det;

    Vector3 tvec;
    tvec.X = ray.Position.X - vertex0.X;
    tvec.Y = ray.Position.Y - vertex0.Y;
    tvec.Z = ray.Position.Z - vertex0.Z;

    float u = tvec.X * pvec.X + tvec.Y * pvec.Y + tvec.Z * pvec.Z;
    u *= invDet;
    // u and v are barycentric coordinates of the hit point. Points outside [0,1] or with u + v > 1
    // are outside the triangle. Points exactly on an edge are accepted.
    if (u < 0 || u > 1)
    {
      distance = 0.0f;
      return false;
    }


    Vector3 qvec;
    qvec.X = tvec.Y * edge1.Z - tvec.Z * edge1.Y;
    qvec.Y = tvec.Z * edge1.X - tvec.X * edge1.Z;
    qvec.Z = tvec.X * edge1.Y - tvec.Y * edge1.X;

    float v = rayCopy.X * qvec.X + rayCopy.Y * qvec.Y + rayCopy.Z * qvec.Z;
    v *= invDet;
    if (v < 0 || (u + v) > 1)
    {
      distance = 0.0f;
      return false;
    }

    float dist = (edge2.X * qvec.X + edge2.Y * qvec.Y + edge2.Z * qvec.Z) * invDet;
    // A negative distance means the plane is behind the ray origin, which does not count as a hit.
    if (dist < 0)
    {
      distance = 0.0f;
      return false;
    }

    intersectionPoint = ray.Position + rayCopy * dist;
    distance = dist;
    return true;
  }
  //! Convert float value to nearest integer. The fast way.
  [Description("Convert float value to nearest integer. The fast way.")]
  public static int RoundToInt(float x)
  {
    // Values are clamped so that the integer cast cannot overflow.
    if (x > int.MaxValue)
      return int.MaxValue;
    if (x < int.MinValue)
      return int.MinValue;
    // Halves round away from zero, so 2.5 gives 3 and -2.5 gives -3. Adding the double 0.5 makes
    // the sum use double arithmetic before truncation.
    return x < 0 ? (int)(x - 0.5) : (int)(x + 0.5);
  }
}
}

/*
 * Holds a surface as a grid of SurfacePoint values in m_data, indexed [column, row], keeps
 * m_iSizeX and m_iSizeZ matched to that array, and turns the grid into surface fill, wireframe,
 * dot and contour line data. Data comes in through SetDataValue, Data, SetSize, SizeX, SizeZ,
 * SetHeightDataFromBitmap or LoadFromCSV. Those paths set XF or call ChildPropertyChanged, which
 * forwards to A with bits 32 and 64 added. CRB rebuilds ABB, BBB and CBB from the positions
 * view.IDD returns, can move the surface into GPU buffers, and keeps a CPU copy in FBB. SQB
 * hit-tests that copy on worker threads and keeps the nearest triangle. BQB and HandleMouseOver
 * compare the traced cell in LBB and MBB with its previous value to raise MouseTraceCellChanged,
 * and derived series choose which parts CRB builds by overriding boolean hooks that return false
 * here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using A;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views.View3D;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Ray = SharpDX.Ray;
using Vector3 = SharpDX.Vector3;

namespace Arction.WinForms.Charting.Series3D
{
  /// <summary>
  ///   Surface series base.
  /// </summary>
  [Serializable]
  [Description("Surface series base.")]
  public class SurfaceSeries3DBase : SeriesBase3D
  {
    /// <summary>
    ///   The main rendering object which contains vertices for the single-presentation rendering batch  for this object type.
    /// </summary>
    [NonSerialized] 
    internal EB ABB;

    /// <summary>
    /// Line or point data built by CRB: wireframe segments when VQB() is true, one vertex per grid
    /// point when XQB() is true. CRB sets it to null at the start of every rebuild that reaches the
    /// reset step.
    /// </summary>
    [NonSerialized]
    internal EB BBB;

    /// <summary>
    /// One entry per palette step in m_palette.PJB, in the same order, filled by
    /// CreateContourLines. Null after CRB resets it or when ZQB() is false.
    /// </summary>
    [NonSerialized] 
    internal EB[] CBB;

    /// <summary>
    /// Result of B.m_rd.QJ when CRB uploads the surface. DisposeStaticBuffers disposes it together
    /// with JBB whenever vertex buffers are dropped.
    /// </summary>
    [NonSerialized]
    internal P DBB;

    /// <summary>
    /// Result of B.m_rd.RJ, assigned only when CRB rebuilt the index arrays. CRB keeps it only
    /// while it is not disposed and GBB and HBB still equal the current grid size.
    /// </summary>
    [NonSerialized]
    internal Q EBB;

    /// <summary>
    /// CPU copy of the last surface data CRB built. It outlives ABB, which is set to null after a
    /// GPU upload, so SQB can still hit-test the surface and CRB can reuse the cached index arrays
    /// G and H when the grid size has not changed.
    /// </summary>
    [NonSerialized]
    internal EB FBB;

    /// <summary>
    /// Grid size (m_iSizeX, m_iSizeZ) for which the index arrays in FBB and EBB were generated. A
    /// mismatch with the current size makes CRB drop every buffer and rebuild the indices.
    /// </summary>
    [NonSerialized]
    internal int GBB;

    [NonSerialized]
    internal int HBB;

    /// <summary>
    /// Set by CRB to CC.B when the uploaded surface uses bitmap (SB) vertices and to CC.A
    /// otherwise. This records which vertex kind went into DBB.
    /// </summary>
    [NonSerialized] 
    internal CC IBB;

    [NonSerialized] 
    internal SharpDX.Direct3D9.VertexBuffer JBB;

    [NonSerialized] 
    internal CC KBB = CC.C;

    /// <summary>
    /// Locked by SetHeightDataFromBitmap while it replaces m_data and the size fields.
    /// </summary>
    [NonSerialized]
    protected object m_lockData = new object();

    /// <summary>
    /// Cell under the mouse as SQB writes it when NGC runs with CAB false. The value -1 means no
    /// cell. HandleMouseOver compares these with the values BQB saved before the hit test.
    /// </summary>
    [NonSerialized] 
    internal int LBB = -1;

    [NonSerialized]
    internal int MBB = -1;

    /// <summary>
    /// Copies of LBB and MBB taken by BQB before the base mouse handling runs, so HandleMouseOver
    /// can tell whether the traced cell changed.
    /// </summary>
    [NonSerialized]
    private int m_iPreviousTraceColumn;

    [NonSerialized]
    private int m_iPreviousTraceRow;

    /// <summary>
    ///   True if surface shading is done on primary/front side (in LC 5: DirectX left handed system normals are used). False to do shading on negative/back face. Setting this False
    ///   may be useful when data is in left-handed coordinate systen.
    /// </summary>
    internal bool m_bPrimarySurfaceSideLit = true;

    /// <summary>
    /// When true, CRB uses a zero offset for the wireframe instead of m_wireframeOffset.
    /// </summary>
    internal bool m_bDrawWireframeThrough;

    /// <summary>
    /// GetLength(0) is the column count along X and GetLength(1) the row count along Z. Every
    /// flattened index in this class is row-major: y * columns + x.
    /// </summary>
    internal SurfacePoint[,] m_data;

    /// <summary>
    /// When true, CRB skips the YH.I, YH.O and YH.P passes on the surface vertices.
    /// </summary>
    internal bool m_bSuppressLighting;

    /// <summary>
    ///   Colored lines appear in all areas where surface components are close to integer numbers, such as in mathematical
    ///   functions where development of components is cut-off by fractions. "Fast contour zone range" defines the amount of
    ///   difference from integer numbers which are considered as "close enough".
    /// </summary>
    internal double m_dFastContourZoneRange = 1;

    internal LineStyle m_lineStyleWireframe;

    internal bool m_bDisableZTest;

    /// <summary>
    /// Added to every wireframe, dot and contour vertex in CRB and CreateContourLines.
    /// CreateWireframeOffset starts it at (0, 0.1, 0).
    /// </summary>
    internal PointFloatXYZ m_wireframeOffset;

    /// <summary>
    /// Each step in PJB gives one contour level and one CBB entry in CreateContourLines.
    /// </summary>
    internal ValueRangePalette m_palette;

    /// <summary>
    /// Y value written into every cell by CreateNewDataArray and Clear, and kept by ResizeDataArray
    /// for cells outside the old overlap.
    /// </summary>
    internal double m_dInitialValue;

    /// <summary>
    /// The ColorSaturation setter clamps this to 0..100.
    /// </summary>
    internal double m_dColorSaturation = 50;

    internal SeriesTitle3D m_title;

    /// <summary>
    /// The FadeAway setter clamps this to 0..100.
    /// </summary>
    internal double m_dFadeAway;

    internal SurfaceRenderingOrder m_renderingOrder = SurfaceRenderingOrder.AfterPointLineSeries;

    /// <summary>
    /// Copy of m_data.GetLength(0), kept up to date by the sizing methods, Data and
    /// SetHeightDataFromBitmap. SetDataValue and the GetData methods check their indices against
    /// these fields, not against the array.
    /// </summary>
    internal int m_iSizeX;

    internal int m_iSizeZ;

    /// <summary>
    /// When true, BQB replaces the mode it passes to the base handler with FC.C.
    /// </summary>
    internal bool m_bTraceMouseCell = true;

    /// <summary>
    ///   Base color for surface series with tone filling style.
    ///   Sugggested default: Color.White.
    /// </summary>
    internal Color m_toneColor = Color.White;

    /// <summary>
    ///   Line width for contour lines.
    /// </summary>
    internal double m_dContourLineWidth = 1;

    /// <summary>
    /// Color given to new and cleared cells after ConversionRoutines.A. CRB also uses it as the
    /// starting vertex color for Paletted, Toned and None fills.
    /// </summary>
    internal Color m_baseColor = Color.FromArgb(240, 240, 240);

    /// <summary>
    /// Contour line color, used whenever CreateContourLines does not take the palette step color.
    /// </summary>
    internal Color m_colorContourLine = Color.Black;

    /// <summary>
    /// Created in Construct and released and set to null in Dispose. CRB reads its image size and
    /// mirror flags for texture coordinates.
    /// </summary>
    internal BitmapFill3D m_bitmapFill = null;

    /// <summary>
    /// Picks the vertex kind in CRB (bitmap SB vertices or colored RB vertices) and decides whether
    /// point colors are copied onto the surface vertices.
    /// </summary>
    internal SurfaceFillStyle m_fillStyle = SurfaceFillStyle.Paletted;

    public SurfaceSeries3DBase(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner, xAxis, yAxis, zAxis)
    {
    }


    protected override void Construct()
    {
      // The base setup runs first. After it, each Create method fills its own field with a
      // default, so the order of those calls does not matter.
      base.Construct();
      CreatePalette();
      this.CreateLineStyleWireframe();
      this.CreateWireframeOffset();
      this.CreateTitle();

      m_bitmapFill = new BitmapFill3D(this);

      // Mouse highlighting starts off for surfaces.
      m_mouseHighlight = MouseOverHighlight.None;
    }


    internal override Color WGC()
    {
      // The color this series reports through WGC is the title color.
      return m_title.m_color;
    }


    protected override void CreateMaterial()
    {
      base.CreateMaterial();
      // Passes a dark gray of (10, 10, 10) to the material's RAD after the base material exists.
      this.m_material.RAD(Color.FromArgb(10, 10, 10));
    }


    protected virtual void CreatePalette()
    {
      // Virtual, so a derived series can install a different palette type.
      m_palette = new ValueRangePalette(this);
    }


    private void CreateLineStyleWireframe()
    {
      m_lineStyleWireframe = new LineStyle(this);
      // Only the color is set here; the rest of the line style keeps the LineStyle defaults.
      m_lineStyleWireframe.m_color = Color.Black;
    }


    protected virtual void CreateWireframeOffset()
    {
      // The default lifts the wireframe 0.1 units along Y relative to the fill positions.
      m_wireframeOffset = new PointFloatXYZ(this, 0, 0.1f, 0);
    }


    protected virtual void CreateTitle()
    {
      m_title = new SeriesTitle3D(this);

      // Set title invisible by default.
      m_title.m_bVisible = false;

      m_title.m_shadow.m_style = TextShadowStyle.Off;
      m_title.m_font = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular);
      m_title.m_color = Color.Black;

      m_title.m_strTitleText = TI.B(39081);
    }


    ~SurfaceSeries3DBase()
    {
      // The finalizer runs the same cleanup as Dispose, so the GPU buffers and the bitmap fill are
      // released even when Dispose is never called.
      this.Dispose();
    }


    public override void Dispose()
    {
      base.Dispose();
      // All three groups are released: vertex buffers, index buffers and the cached surface data.
      this.DisposeStaticBuffers(true, true, true);

      if (m_bitmapFill != null)
      {
        // The field is set to null after disposing, so a second Dispose call, such as the one from
        // the finalizer, skips it.
        m_bitmapFill.Dispose();
        m_bitmapFill = null;
      }
    }


    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      base.OnDeserialized(context);

      // After a stream rebuilds this object, the palette, wireframe style, offset, title and
      // bitmap fill are attached to this series again.
      this.SetSubNodeOwners(this);
    }


    private void SetLineStyleWireframe(LineStyle lineStyleWireframe)
    {
      // A null style is replaced by a new default black style, so the field is never left null.
      m_lineStyleWireframe = lineStyleWireframe;
      if (m_lineStyleWireframe != null)
      {
        m_lineStyleWireframe.SetSubNodeOwners(this);
      }
      else
      {
        this.CreateLineStyleWireframe();
      }
    }


    private void SetWireframeOffset(PointFloatXYZ wireframeOffset)
    {
      // A null offset is replaced by the (0, 0.1, 0) default.
      m_wireframeOffset = wireframeOffset;

      if (m_wireframeOffset != null)
      {
        m_wireframeOffset.SetSubNodeOwners(this);
      }
      else
      {
        this.CreateWireframeOffset();
      }
    }


    private void SetPalette(ValueRangePalette palette)
    {
      m_palette = palette;

      if (m_palette != null)
      {
        m_palette.SetSubNodeOwners(this);
      }
      else
      {
        this.CreatePalette();
      }
      // UYC runs in both branches, so the assigned palette and a newly created default palette are
      // both refreshed.
      m_palette.UYC();
    }


    private void SetTitle(SeriesTitle3D title)
    {
      // A null title is replaced by a new hidden default title.
      m_title = title;

      if (m_title != null)
      {
        m_title.SetSubNodeOwners(this);
      }
      else
      {
        this.CreateTitle();
      }
    }


    public bool SetDataValue(int columnIndex, int rowIndex, double x, double y, double z, Color color)
    {
      // Out-of-range indices give false instead of an exception. The bounds come from m_iSizeX and
      // m_iSizeZ.
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        return false;
      }

      // All four parts of the point are overwritten. No change flag or notification is raised
      // here.
      m_data[columnIndex, rowIndex].X = x;
      m_data[columnIndex, rowIndex].Y = y;
      m_data[columnIndex, rowIndex].Z = z;
      m_data[columnIndex, rowIndex].Color = color;

      return true;
    }


    public double GetDataXValue(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        // Out of range gives 0, which looks the same as a stored 0.
        return 0;
      }

      return m_data[columnIndex, rowIndex].X;
    }


    public double GetDataYValue(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        // Same bounds rule as GetDataXValue; out of range gives 0.
        return 0;
      }

      return m_data[columnIndex, rowIndex].Y;
    }


    public double GetDataZValue(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        // Same bounds rule; out of range gives 0.
        return 0;
      }

      return m_data[columnIndex, rowIndex].Z;
    }


    public Color GetDataColor(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        // Out-of-range cells report opaque black.
        return Color.FromArgb(255, 0, 0, 0);
      }

      return m_data[columnIndex, rowIndex].Color;
    }


    public override void Clear()
    {
      // With a null array the loops are skipped, but the data is still marked changed and the
      // change is still reported.
      int numRows = 0;
      int iNumCols = 0;

      if (m_data != null)
      {
        iNumCols = m_data.GetLength(0);

        if (iNumCols > 0)
        {
          // The row count is read only when there are columns, so an array with 0 columns leaves
          // both loops empty.
          numRows = m_data.GetLength(1);
        }

        Color fillColor = ConversionRoutines.A(this.m_baseColor);

        for (int i = 0; i < numRows; i++)
        {
          for (int j = 0; j < iNumCols; j++)
          {
            // X and Z stay as they are; only the height and the color are reset.
            m_data[j, i].Y = this.m_dInitialValue;
            m_data[j, i].Color = fillColor;
          }
        }
      }

      XF = true;
      // The flags are 0 here, but this class's ChildPropertyChanged adds 32 and 64 before it
      // forwards the call.
      ChildPropertyChanged(this, this, 0, "");
    }

    public override void InvalidateData()
    {
      base.InvalidateData();
      // This also forces a new min/max calculation and frees only the vertex buffers. The index
      // buffer and FBB stay, so CRB can reuse them if the size is unchanged.
      XF = true;
      m_bMinMaxCalculated = false;
      DisposeStaticBuffers(true, false, false);
    }


    internal override void QEC()
    {
      base.QEC();
      // After the base step, UZ is set to null.
      this.UZ = null;
    }


    internal void LUC()
    {
      if (m_palette != null)
      {
        // Skipped when there is no palette yet.
        m_palette.UYC();
      }
    }


    /// <summary>
    ///   Mouse has been moved to over different surface series cell.
    /// </summary>
    [Description("Mouse has been moved to over different surface series cell.")]
    public virtual event MouseTraceCellChangedHandler MouseTraceCellChanged;


    public virtual void CreateNewDataArray(int sizeX, int sizeZ)
    {
      // The old array is replaced outright, and X and Z of every cell start at 0. ResizeDataArray
      // puts back whatever it keeps.
      m_data = new SurfacePoint[sizeX, sizeZ];
      Color fillColor = ConversionRoutines.A(this.m_baseColor);

      for (int i = 0; i < sizeZ; i++)
      {
        for (int j = 0; j < sizeX; j++)
        {
          m_data[j, i].Y = m_dInitialValue;
          m_data[j, i].Color = fillColor;
        }
      }

      // The size fields are taken from the arguments after the fill.
      this.m_iSizeX = sizeX;
      this.m_iSizeZ = sizeZ;

      // Marks the data changed but raises no notification. SetSize and the SizeX and SizeZ setters
      // do that themselves.
      m_bMinMaxCalculated = false;
      XF = true;
    }


    /// <summary>
    /// Creates the specified grid size.
    /// The new array is filled with old array data within defined intervals.
    /// </summary>
    /// <param name="sizeX">The grid size x.</param>
    /// <param name="sizeZ">The grid size z.</param>
    private void ResizeDataArray(int sizeX, int sizeZ)
    {
      // With no array the old sizes stay 0, so a null array resized to 0 by 0 returns without
      // allocating.
      int oldX = 0;
      int oldZ = 0;

      // Resize ordinary Y value array.
      if (m_data != null)
      {
        oldX = m_data.GetLength(0);
        oldZ = m_data.GetLength(1);
      }

      // Same size: nothing changes, not even the heights.
      if (sizeX == oldX && sizeZ == oldZ)
      {
        return;
      }

      // Temporary copy of the overlap, needed because CreateNewDataArray replaces m_data.
      SurfacePoint[,] oldData = new SurfacePoint[oldX, oldZ];

      // Copy current grid data.
      int minimumOldZSize = sizeZ;
      // The overlap is the smaller of the old and new size in each dimension. Example: a 4 by 3
      // grid resized to 2 by 5 keeps columns 0..1 and rows 0..2.
      if (oldZ < minimumOldZSize)
      {
        minimumOldZSize = oldZ;
      }

      int minimumOldXSize = sizeX;
      if (oldX < minimumOldXSize)
      {
        minimumOldXSize = oldX;
      }

      for (int y = 0; y < minimumOldZSize; y++)
      {
        for (int x = 0; x < minimumOldXSize; x++)
        {
          oldData[x, y].X = m_data[x, y].X;
          oldData[x, y].Y = m_data[x, y].Y;
          oldData[x, y].Z = m_data[x, y].Z;
        }
      }

      // After this call every cell, old or new, has the InitialValue height and the base color.
      // Point colors from before are not put back.
      CreateNewDataArray(sizeX, sizeZ);

      // Transfer old Y values.
      for (int y = 0; y < minimumOldZSize; y++)
      {
        for (int x = 0; x < minimumOldXSize; x++)
        {
          // Heights inside the overlap are restored; new cells keep the initial value.
          m_data[x, y].Y = oldData[x, y].Y;
        }
      }

      // Transfer XZ data for non-grid surface.
      if (this is SurfaceMeshSeries3D || this is WaterfallSeries3D)
      {
        // Reached only for mesh and waterfall series. For every other series, X and Z stay 0 in
        // the new array.
        for (int y = 0; y < minimumOldZSize; y++)
        {
          for (int x = 0; x < minimumOldXSize; x++)
          {
            m_data[x, y].X = oldData[x, y].X;
            m_data[x, y].Z = oldData[x, y].Z;
          }
        }
      }
    }


    public void SetSize(int sizeX, int sizeZ)
    {
      // Negative sizes are clamped to 0.
      if (sizeX < 0)
      {
        sizeX = 0;
      }

      if (sizeZ < 0)
      {
        sizeZ = 0;
      }

      int oldXSize = m_iSizeX;
      int oldZSize = m_iSizeZ;

      // The first call allocates; later calls keep the overlapping heights through
      // ResizeDataArray.
      if (m_data == null)
      {
        CreateNewDataArray(sizeX, sizeZ);
      }
      else
      {
        ResizeDataArray(sizeX, sizeZ);
      }

      if (m_data != null)
      {
        // The size fields are read back from the array itself.
        m_iSizeX = m_data.GetLength(0);
        m_iSizeZ = m_data.GetLength(1);
      }

      // Notifies only when a dimension really changed.
      if (m_iSizeX != oldXSize || m_iSizeZ != oldZSize)
      {
        XF = true;
        ChildPropertyChanged(this, this, 32, "");
      }
    }


    /// <summary>
    /// These hooks all return false here. CRB reads them this way: VQB turns on wireframe, WQB
    /// per-point colors, XQB dots, YQB triangle generation for contours, ZQB contour lines, and BRB
    /// GPU upload. CreateContourLines reads ARB for palette-colored contours.
    /// </summary>
    internal virtual bool VQB()
    {
      return false;
    }


    internal virtual bool WQB()
    {
      return false;
    }


    internal virtual bool XQB()
    {
      return false;
    }


    internal virtual bool YQB()
    {
      return false;
    }


    internal virtual bool ZQB()
    {
      return false;
    }


    internal virtual bool ARB()
    {
      return false;
    }


    internal virtual bool BRB()
    {
      return false;
    }


    protected void DisposeStaticBuffers(bool disposeVertexBuffers, bool disposeIndexBuffers, bool disposeSurfaceCache)
    {
      // Each flag releases its own group. The surface cache is only dereferenced, not disposed.
      if (disposeVertexBuffers)
      {
        if (DBB != null)
        {
          DBB.Dispose();
          DBB = null;
        }

        if (JBB != null)
        {
          JBB.Dispose();
          JBB = null;
        }
      }

      if (disposeIndexBuffers)
      {
        // The index buffer is disposed only when asked, so InvalidateData can keep it for reuse.
        if (EBB != null)
        {
          EBB.Dispose();
          EBB = null;
        }
      }

      if (disposeSurfaceCache)
      {
        if (FBB != null)
        {
          // FBB is only dropped; ABB may still point to the same object.
          FBB = null;
        }
      }
    }


    /// <summary>
    /// Force regeneration of rendering data on next render cycle. This must be called if direct data values are manipulated.
    /// </summary>
    public void RefreshRenderingData()
    {
      // CRB rebuilds right away, on the calling thread.
      CRB();
    }


    internal virtual void CRB()
    {
      // Must not render without render data and valid data
      View3D view = this.A as View3D;
      // Without the view, B or B.m_rd, nothing is reset, so the previous rendering data stays in
      // place.
      if (view == null || B == null || B.m_rd == null)
      {
        return;
      }

      // Reset old rendering objects.
      this.BBB = null;
      // Old surface, wireframe and contour data are dropped before the rebuild. A null array
      // returns with all three left null.
      this.ABB = null;
      this.CBB = null;

      if (m_data == null)
      {
        return;
      }

      // The thread limit and the pool choice are passed to YH.I when the lit surface is prepared
      // for the GPU.
      int parallelThreadNumMax = B.DZB();
      bool bUseThreadPool = B.m_renderOptions.m_bUseThreadPool;

      int numColumns = 0;
      int numRows = 0;

      if (LE == null || ME == null || NE == null)
      {
        // PTC runs when LE, ME or NE is missing. NE is read further down to pick the lit side.
        this.PTC();
      }

      numColumns = m_data.GetLength(0);
      numRows = m_data.GetLength(1);

      int numColumnsMinus1 = numColumns - 1;
      int numRowsMinus1 = numRows - 1;

      // One vertex per grid point. Example: 3 columns by 2 rows give 6 vertices and (2 * 1) * 2 =
      // 4 triangles.
      int iVertexSize = numColumns * numRows;

      // Number of triangles in the surface.
      int iIndexSize = numColumnsMinus1 * numRowsMinus1 * 2;

      // A cell needs at least 2 columns and 2 rows. With fewer, no surface is built and XF is
      // cleared so the rebuild is not retried.
      if (numColumnsMinus1 <= 0 || numRowsMinus1 <= 0)
      {
        this.ABB = null;
        this.XF = false;
        return;
      }

      // Try to build the optimized GPU data.
      bool bGPUReady = this.BRB() && CheckSurfaceSizeForGPU(numColumns, numRows);

      // GPU upload needs BRB() and an index count no larger than B.m_rd.JE, which
      // CheckSurfaceSizeForGPU tests.
      bool bCreateGPUBuffer = bGPUReady;

      ushort[] us = null;
      uint[] ui = null;
      // Index arrays from the last build, kept so they can be reused when the size has not
      // changed.
      if (this.FBB != null)
      {
        us = this.FBB.G;
        ui = this.FBB.H;
      }
      // Reuse needs a cache, the same grid size as when the indices were made, an index buffer
      // that is not disposed, and GPU readiness.
      bool bGPUBufferExists = this.FBB != null && this.GBB == this.m_iSizeX && this.HBB == this.m_iSizeZ && this.EBB != null && !this.EBB.IsDisposed && bGPUReady;

      // Delete all static buffers only if size has changed!
      if (bGPUBufferExists == false)
      {
        // Any mismatch drops all buffers and the cache, so CRB rebuilds everything below.
        this.DisposeStaticBuffers(true, true, true);
      }

      int[] availableSurfaceColorsArray = null;

      // Define surface rendering requirements.
      bool bColorsFromSurfacePoints = this.WQB();

      bool bContoursRendering = this.YQB();

      this.ARB();

      // Build Color array.
      if (m_fillStyle == SurfaceFillStyle.FromSurfacePoints || bColorsFromSurfacePoints)
      {
        // Colors are flattened row by row (y * numColumns + x), the same order in which vertices
        // are written. Entry l therefore belongs to vertex l and to the same grid point in the
        // wireframe and dot loops.
        availableSurfaceColorsArray = new int[iVertexSize];
        int iColorCounter = 0;
        for (int y = 0; y < numRows; y++)
        {
          for (int x = 0; x < numColumns; x++)
          {
            SurfacePoint point = m_data[x, y];
            availableSurfaceColorsArray[iColorCounter] = ConversionRoutines.C(point.Color);
            iColorCounter++;
          }
        }
      }


      // Triangles are built for fill, for contours, or for mouse interaction alone, because SQB
      // hit-tests the surface triangles even when nothing is filled.
      bool bGenerateIndexedSurface = m_fillStyle != SurfaceFillStyle.None || bContoursRendering || this.m_bMouseInteraction;
      // Positions arrive indexed [column][row], as returned by view.IDD.
      SharpDX.Vector3[][] surfacePositions = view.IDD(m_data, this);

      if (bGenerateIndexedSurface)  // Surface fill needed.
      {
        this.ABB = new EB();
        bool bSmallDetails = false;
        // CC.A marks colored RB vertices; the bitmap branch switches to CC.B.
        this.ABB.A = CC.A;

        if (m_fillStyle == SurfaceFillStyle.Bitmap)
        {
          this.ABB.B = null;
          // Bitmap fill uses SB vertices with a position in B and a texture coordinate in F. Every
          // other style uses RB vertices with a position in C and a color in G.
          this.ABB.F = new SB[iVertexSize];
          this.ABB.A = CC.B;
          bSmallDetails = true;
        }
        else
        {
          this.ABB.F = null;
          this.ABB.B = new RB[iVertexSize];

          if (m_fillStyle == SurfaceFillStyle.Paletted || m_fillStyle == SurfaceFillStyle.None || m_fillStyle == SurfaceFillStyle.Toned)
          {
            // Paletted, Toned and None start every vertex at the base color. FromSurfacePoints
            // overwrites each vertex color in the loop below.
            int iBaseArgb = this.m_baseColor.ToArgb();
            if (bSmallDetails == false)
            {
              for (int i = 0; i < iVertexSize; i++)
              {
                this.ABB.B[i].G = iBaseArgb;
              }
            }
          }
        }

        bool bColorsFromSpots = m_fillStyle == SurfaceFillStyle.FromSurfacePoints;

        int l = 0;

        if (bSmallDetails == true)
        {
          // The texture extent defaults to 1 by 1. When B.m_rd.BC is set, KB.YG supplies other
          // maxima from the image width and height.
          float fBitmapMaxX = 1, fBitmapMaxZ = 1;
          if (B.m_rd.BC == true)
          {
            KB.YG(this.m_bitmapFill.m_image.Width, this.m_bitmapFill.m_image.Height, out fBitmapMaxX, out fBitmapMaxZ);
          }
          // Texture step per cell. With a maximum of 1 and 5 columns, w = 0.25, so the columns get
          // 0, 0.25, 0.5, 0.75, 1.
          float w = fBitmapMaxX / (numColumns - 1);
          float h = fBitmapMaxZ / (numRows - 1);
          bool mirrorX = this.m_bitmapFill.m_bMirrorHorizontal;
          bool mirrorY = this.m_bitmapFill.m_bMirrorVertical;

          // The four branches differ only in which axis runs backwards. Mirrored X gives u = max -
          // x*w, so column 1 of 5 gets 0.75. Unmirrored Y gives v = max - y*h, so row 0 gets v =
          // max and the last row gets 0. Mirrored Y counts v up from 0.
          if (mirrorX == true && mirrorY == true)
          {
            for (int y = 0; y < numRows; y++)
            {
              for (int x = 0; x < numColumns; x++)
              {
                this.ABB.F[l].B = surfacePositions[x][y];
                this.ABB.F[l].F = new SharpDX.Vector2(fBitmapMaxX - (x * w), y * h);
                l++;
              }
            }
          }
          else if (mirrorX == true && mirrorY == false)
          {
            for (int y = 0; y < numRows; y++)
            {
              for (int x = 0; x < numColumns; x++)
              {
                this.ABB.F[l].B = surfacePositions[x][y];
                this.ABB.F[l].F = new SharpDX.Vector2(fBitmapMaxX - (x * w), fBitmapMaxZ - (y * h));
                l++;
              }
            }
          }
          else if (mirrorX == false && mirrorY == true)
          {
            for (int y = 0; y < numRows; y++)
            {
              for (int x = 0; x < numColumns; x++)
              {
                this.ABB.F[l].B = surfacePositions[x][y];
                this.ABB.F[l].F = new SharpDX.Vector2(x * w, y * h);
                l++;
              }
            }
          }
          else //mirrorX == false && mirrorY == false
          {
            for (int y = 0; y < numRows; y++)
            {
              for (int x = 0; x < numColumns; x++)
              {
                this.ABB.F[l].B = surfacePositions[x][y];
                this.ABB.F[l].F = new SharpDX.Vector2(x * w, fBitmapMaxZ - (y * h));
                l++;
              }
            }
          }
        }
        else
        {
          for (int y = 0; y < numRows; y++)
          {
            for (int x = 0; x < numColumns; x++)
            {
              // Colored vertex positions are written in the same row-major order as the color
              // array.
              this.ABB.B[l].C = surfacePositions[x][y];
              if (bColorsFromSpots)
              {
                this.ABB.B[l].G = availableSurfaceColorsArray[l];
              }
              l++;
            }
          }
        }
        // Indices are generated only when the cached ones cannot be reused.
        if (bGPUBufferExists == false)
        {
          // Three indices per triangle, so 4 triangles give 12.
          int iWfVertCount = iIndexSize * 3;
          uint[] wfIndexArr = new uint[iWfVertCount];

          // Going past B.m_rd.JE only raises a performance warning through B.XBC; the build
          // continues.
          if (iWfVertCount > B.m_rd.JE)
          {
            B.XBC(ErrorType.PerformanceWarning, this, String.Format(TI.B(39090), iWfVertCount, B.m_rd.JE), "", false);
          }

          int i = 0;
          // Each cell (x, y) becomes two triangles over the row-major vertex list. With 3 columns,
          // cell (0,0) gives 0,1,3 and 3,1,4. Six indices per cell make 6 * (numColumns - 1) per
          // row of cells, which SQB uses to map a hit back to its cell.
          for (int y = 0; y < numRowsMinus1; y++)
          {
            for (int x = 0; x < numColumnsMinus1; x++)
            {
              wfIndexArr[i] = (uint)(y * numColumns + x);
              wfIndexArr[i + 1] = (uint)(y * numColumns + x + 1);
              wfIndexArr[i + 2] = (uint)((y + 1) * numColumns + x);

              wfIndexArr[i + 3] = wfIndexArr[i + 2];
              wfIndexArr[i + 4] = wfIndexArr[i + 1];
              wfIndexArr[i + 5] = (uint)((y + 1) * numColumns + x + 1);

              i += 6;
            }
          }

          // When B.m_rd.IE is T.B the indices are kept as the uint array H. Otherwise YH.T
          // converts them into the ushort array G.
          if (B.m_rd.IE == T.B)
          {
            this.ABB.H = wfIndexArr;
          }
          else
          {
            this.ABB.G = YH.T(wfIndexArr);
          }

          // Records the grid size these indices match, for the reuse test on the next build.
          this.GBB = this.m_iSizeX;
          this.HBB = this.m_iSizeZ;
        }
        else
        {
          // Reused index arrays from the cache.
          this.ABB.G = us;
          this.ABB.H = ui;
        }

        // The lit side flips once for back-side lighting and once more when NE.m_bReversed is set,
        // so the two together cancel out.
        bool bReversLit = !m_bPrimarySurfaceSideLit;
        if (this.NE.m_bReversed == true)
        {
          bReversLit = !bReversLit;
        }

        if (m_bSuppressLighting == false)
        {
          if (bGPUReady == true)
          {

            uint[] indexArray = this.ABB.H;
            // YH.I works on uint indices, so the ushort form in G is converted by YH.U first.
            if (B.m_rd.IE == T.A)
            {
              indexArray = YH.U(this.ABB.G);
            }

            if (bSmallDetails)
            {
              YH.I(this.ABB.F, indexArray, bReversLit, parallelThreadNumMax, bUseThreadPool);
            }
            else
            {
              YH.I(this.ABB.B, indexArray, bReversLit, parallelThreadNumMax, bUseThreadPool);
            }
          }
        }


        if (bGPUReady == false)
        {
          // Without GPU upload the data goes through YH.G. YH.O or YH.P then run only when BRB()
          // is false and lighting is not suppressed.
          this.ABB = YH.G(this.ABB);
          if (this.BRB() == false && m_bSuppressLighting == false)
          {
            if (bSmallDetails == true)
            {
              YH.P(this.ABB.F, bReversLit);
            }
            else
            {
              YH.O(this.ABB.B, bReversLit);
            }
          }
        }

        // Cache surface data.
        this.FBB = this.ABB;


        // FBB already holds this data, so setting ABB to null after the upload keeps the CPU copy
        // for hit-testing and reuse.
        if (bCreateGPUBuffer == true)
        {
          // The vertex buffer is refreshed on every build; the index buffer only when the indices
          // were regenerated.
          DBB = B.m_rd.QJ(DBB, ABB, false);
          if (bGPUBufferExists == false)
          {
            EBB = B.m_rd.RJ(EBB, ABB, false);
          }

          // IBB records which vertex kind went into DBB.
          if (this.ABB.A == CC.B)
          {
            IBB = CC.B;
          }
          else
          {
            IBB = CC.A;
          }

          // Surface data is now cached on the GPU.
          this.ABB = null;
        }
      }


      // Initialize wireframe rendering data if it's used.
      if (this.VQB() == true)
      {
        // Wireframe: one segment for each grid edge along rows and along columns.
        int iWireframeColorArgb = m_lineStyleWireframe.m_color.ToArgb();
        SharpDX.Vector3 wireframeOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);
        // Drawing through the fill uses no offset.
        if (m_bDrawWireframeThrough)
        {
          wireframeOffset = new SharpDX.Vector3(0, 0, 0);
        }

        // Wide or patterned lines.
        if (m_lineStyleWireframe.m_fWidth > 1.0f || m_lineStyleWireframe.m_enumPattern != LinePattern.Solid)
        {
          // Wide or patterned lines store plain positions in J plus the line style. This form
          // carries no per-point colors.
          BBB = new EB();
          BBB.A = CC.G;
          BBB.I = m_lineStyleWireframe;

          // Segments: numRows * (numColumns - 1) along rows plus numColumns * (numRows - 1) along
          // columns. A 3 by 2 grid gives 2*2 + 3*1 = 7 segments, so 14 vertices.
          int iIndexCount = numRows * (numColumnsMinus1) + (numColumns) * numRowsMinus1;

          BBB.J = new Vector3[iIndexCount * 2];
          int iLineCounter = 0;
          // Row edges are written first, then column edges, two vertices per segment.
          for (int z = 0; z < numRows; z++)
          {
            for (int x = 1; x < numColumns; x++)
            {

              BBB.J[iLineCounter] = surfacePositions[x - 1][z];
              BBB.J[iLineCounter].X += wireframeOffset.X;
              BBB.J[iLineCounter].Y += wireframeOffset.Y;
              BBB.J[iLineCounter].Z += wireframeOffset.Z;


              BBB.J[iLineCounter + 1] = surfacePositions[x][z];
              BBB.J[iLineCounter + 1].X += wireframeOffset.X;
              BBB.J[iLineCounter + 1].Y += wireframeOffset.Y;
              BBB.J[iLineCounter + 1].Z += wireframeOffset.Z;

              iLineCounter += 2;
            }
          }
          for (int x = 0; x < numColumns; x++)
          {
            for (int z = 1; z < numRows; z++)
            {

              BBB.J[iLineCounter] = surfacePositions[x][z - 1];
              BBB.J[iLineCounter].X += wireframeOffset.X;
              BBB.J[iLineCounter].Y += wireframeOffset.Y;
              BBB.J[iLineCounter].Z += wireframeOffset.Z;

              BBB.J[iLineCounter + 1] = surfacePositions[x][z];
              BBB.J[iLineCounter + 1].X += wireframeOffset.X;
              BBB.J[iLineCounter + 1].Y += wireframeOffset.Y;
              BBB.J[iLineCounter + 1].Z += wireframeOffset.Z;

              iLineCounter += 2;
            }
          }
        }
        // Simple solid lines.
        else
        {
          // Thin solid lines use colored OB vertices: the grid point's color when WQB() is true,
          // the wireframe color otherwise.
          BBB = new EB();
          BBB.A = CC.C;

          int iIndexCount = numRows * (numColumnsMinus1) + (numColumns) * numRowsMinus1;

          BBB.C = new OB[iIndexCount * 2];

          int lineCounter = 0;

          for (int y = 0; y < numRows; y++)
          {
            for (int x = 1; x < numColumns; x++)
            {
              // First vertex.
              SharpDX.Vector3 pos = surfacePositions[x - 1][y];

              BBB.C[lineCounter].C = pos.X + wireframeOffset.X;
              BBB.C[lineCounter].F = pos.Y + wireframeOffset.Y;
              BBB.C[lineCounter].G = pos.Z + wireframeOffset.Z;
              if (bColorsFromSurfacePoints)
              {
                // The color index is this vertex's own row-major position, so each end of a
                // segment takes its grid point's color.
                BBB.C[lineCounter].H = availableSurfaceColorsArray[y * numColumns + (x - 1)];
              }

              else
              {
                BBB.C[lineCounter].H = iWireframeColorArgb;
              }

              // Second vertex.
              pos = surfacePositions[x][y];

              BBB.C[lineCounter + 1].C = pos.X + wireframeOffset.X;
              BBB.C[lineCounter + 1].F = pos.Y + wireframeOffset.Y;
              BBB.C[lineCounter + 1].G = pos.Z + wireframeOffset.Z;
              if (bColorsFromSurfacePoints)
              {
                BBB.C[lineCounter + 1].H = availableSurfaceColorsArray[y * numColumns + (x)];
              }
              else
              {
                BBB.C[lineCounter + 1].H = iWireframeColorArgb;
              }

              lineCounter += 2;
            }
          }

          for (int x = 0; x < numColumns; x++)
          {
            for (int y = 1; y < numRows; y++)
            {

              // First vertex.
              SharpDX.Vector3 pos = surfacePositions[x][y - 1];

              BBB.C[lineCounter].C = pos.X + wireframeOffset.X;
              BBB.C[lineCounter].F = pos.Y + wireframeOffset.Y;
              BBB.C[lineCounter].G = pos.Z + wireframeOffset.Z;
              if (bColorsFromSurfacePoints)
              {
                // For column edges the first vertex is the point in the previous row, so its color
                // comes from row y - 1.
                BBB.C[lineCounter].H = availableSurfaceColorsArray[(y - 1) * numColumns + x];
              }
              else
              {
                BBB.C[lineCounter].H = iWireframeColorArgb;
              }

              // Second vertex.
              pos = surfacePositions[x][y];

              BBB.C[lineCounter + 1].C = pos.X + wireframeOffset.X;
              BBB.C[lineCounter + 1].F = pos.Y + wireframeOffset.Y;
              BBB.C[lineCounter + 1].G = pos.Z + wireframeOffset.Z;
              if (bColorsFromSurfacePoints)
              {
                BBB.C[lineCounter + 1].H = availableSurfaceColorsArray[y * numColumns + x];
              }
              else
              {
                BBB.C[lineCounter + 1].H = iWireframeColorArgb;
              }

              lineCounter += 2;
            }
          }
        }
      }


      // Vertex only mesh data, points
      if (XQB() == true)
      {
        // Dots use the wireframe color and m_wireframeOffset. m_bDrawWireframeThrough does not
        // remove the offset here.
        int iMeshColorArgb = m_lineStyleWireframe.m_color.ToArgb();

        SharpDX.Vector3 wireframeOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);

        BBB = new EB();
        BBB.A = CC.I;

        // One OB vertex per grid point, in row-major order.
        int iIndexCount = numRows * numColumns;
        int iSurfaceVertexIndexCounter = 0;

        BBB.C = new OB[iIndexCount];

        for (int y = 0; y < numRows; y++)
        {
          for (int x = 0; x < numColumns; x++)
          {
            SharpDX.Vector3 pos = surfacePositions[x][y];
            BBB.C[iSurfaceVertexIndexCounter].C = pos.X + wireframeOffset.X;
            BBB.C[iSurfaceVertexIndexCounter].F = pos.Y + wireframeOffset.Y;
            BBB.C[iSurfaceVertexIndexCounter].G = pos.Z + wireframeOffset.Z;
            if (bColorsFromSurfacePoints)
            {
              BBB.C[iSurfaceVertexIndexCounter].H = availableSurfaceColorsArray[y * numColumns + x];
            }
            else
            {
              BBB.C[iSurfaceVertexIndexCounter].H = iMeshColorArgb;
            }

            iSurfaceVertexIndexCounter++;
          }
        }
      }


      if (ZQB() == true)
      {
        // Contours are built from the same positions the surface used.
        CreateContourLines(surfacePositions, numRows, numColumns);
      }

      // Rendering data generated.
      this.XF = false;
    }


    private void CreateContourLines(SharpDX.Vector3[][] surfacePositions, int numRows, int numColumns)
    {
      int iPaletteColorCount = m_palette.PJB.Count;
      // One EB per palette step, in PJB order.
      this.CBB = new EB[iPaletteColorCount];

      int iColorIndex = 0;

      int iContourColorArgb = 0;

      // CRB calls this only when ZQB() is true, so in practice the color choice below depends on
      // ARB().
      bool bIntensityIsPaletted = this.ZQB();

      bool bContourFaceFilling = ARB();

      // Data points indexed by column and row.
      L[,] dataPoints = new L[numColumns, numRows];

      for (int column = 0; column < numColumns; column++)
      {
        for (int row = 0; row < numRows; row++)
        {
          SharpDX.Vector3 vector = surfacePositions[column][row];
          // Each position goes into an L built from its X, Z and Y, in that order. The points
          // returned for it are read back as X and Z.
          dataPoints[column, row] = new L(vector.X, vector.Z, vector.Y);
        }
      }

      foreach (PaletteStep step in m_palette.PJB)
      {
        if (bContourFaceFilling && bIntensityIsPaletted == true)
        {
          iContourColorArgb = step.m_color.ToArgb();
        }
        else
        {
          iContourColorArgb = this.m_colorContourLine.ToArgb();
        }

        // calculate the contour lines
        O contourTracer = new O();
        // Every vertex of this step's contours gets Y equal to the step's maximum value.
        float stepMaxValue = (float)step.m_dMaxValue;
        // O.L returns point arrays for the level step.m_dMaxValue. Consecutive points in one array
        // are joined into segments below.
        var stepContourValues = contourTracer.L(step.m_dMaxValue, dataPoints);
        var stepContourArrayCollection = new List<SharpDX.Vector3[]>(stepContourValues.Count);

        foreach (var points in stepContourValues)
        {
          int lineArrayIndices = points.Length;

          var stepContourArray = new SharpDX.Vector3[lineArrayIndices];
          for (int iValueIndex = 0; iValueIndex < lineArrayIndices; iValueIndex++)
          {
            stepContourArray[iValueIndex].X = (float)points[iValueIndex].X;
            stepContourArray[iValueIndex].Y = stepMaxValue;
            stepContourArray[iValueIndex].Z = (float)points[iValueIndex].Y;
          }
          stepContourArrayCollection.Add(stepContourArray);
        }

        // Find out all contour line vertices count in all contour value line arrays.
        int iContourVerticesCount = 0;

        // Segments per array are the point count minus 1, and single points add none. Arrays of 4
        // and 1 points give 3 segments, so 6 vertices.
        foreach (SharpDX.Vector3[] stepContourArr in stepContourArrayCollection)
        {
          int iNumPoints = stepContourArr.Length;
          if (iNumPoints > 1)
          {
            iContourVerticesCount += iNumPoints - 1;
          }
        }

        // Create simple lines rendering data structure.
        if (m_dContourLineWidth <= 1)
        {
          // Widths up to 1 use pairs of colored OB vertices.
          this.CBB[iColorIndex] = new EB();
          this.CBB[iColorIndex].C = new OB[iContourVerticesCount * 2];
          this.CBB[iColorIndex].A = CC.C;

          int iLineVertexCounter = 0;
          SharpDX.Vector3 wireframeOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);

          foreach (SharpDX.Vector3[] stepContourArr in stepContourArrayCollection)
          {
            int iNumPoints = stepContourArr.Length;
            if (iNumPoints > 1)
            {
              for (int i = 1; i < iNumPoints; i++)
              {
                SharpDX.Vector3 pos1 = stepContourArr[i - 1];
                SharpDX.Vector3 pos2 = stepContourArr[i];

                // First vertex.
                CBB[iColorIndex].C[iLineVertexCounter].C = pos1.X + wireframeOffset.X;
                CBB[iColorIndex].C[iLineVertexCounter].F = pos1.Y + wireframeOffset.Y;
                CBB[iColorIndex].C[iLineVertexCounter].G = pos1.Z + wireframeOffset.Z;
                CBB[iColorIndex].C[iLineVertexCounter].H = iContourColorArgb;

                iLineVertexCounter++;

                // Second vertex.
                CBB[iColorIndex].C[iLineVertexCounter].C = pos2.X + wireframeOffset.X;
                CBB[iColorIndex].C[iLineVertexCounter].F = pos2.Y + wireframeOffset.Y;
                CBB[iColorIndex].C[iLineVertexCounter].G = pos2.Z + wireframeOffset.Z;
                CBB[iColorIndex].C[iLineVertexCounter].H = iContourColorArgb;

                iLineVertexCounter++;
              }
            }
          }
        }
        else
        {
          // Create line colors array.
          this.CBB[iColorIndex] = new EB();
          // Wider lines store plain positions in J and a LineStyle without an owner that carries
          // this step's color and width.
          this.CBB[iColorIndex].J = new SharpDX.Vector3[iContourVerticesCount * 2];
          this.CBB[iColorIndex].A = CC.G;
          LineStyle lineStyle = new LineStyle((IChartNode)null);
          lineStyle.m_color = Color.FromArgb(iContourColorArgb);
          lineStyle.m_fWidth = (float)m_dContourLineWidth;
          this.CBB[iColorIndex].I = lineStyle;

          int iLineVertexCounter = 0;
          SharpDX.Vector3 wireframeOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);

          foreach (SharpDX.Vector3[] stepContourArr in stepContourArrayCollection)
          {
            int iNumPoints = stepContourArr.Length;
            if (iNumPoints > 1)
            {
              for (int i = 1; i < iNumPoints; i++)
              {
                SharpDX.Vector3 pos1 = stepContourArr[i - 1];
                SharpDX.Vector3 pos2 = stepContourArr[i];
                // First vertex.
                CBB[iColorIndex].J[iLineVertexCounter].X = pos1.X + wireframeOffset.X;
                CBB[iColorIndex].J[iLineVertexCounter].Y = pos1.Y + wireframeOffset.Y;
                CBB[iColorIndex].J[iLineVertexCounter].Z = pos1.Z + wireframeOffset.Z;


                iLineVertexCounter++;

                // Second vertex.
                CBB[iColorIndex].J[iLineVertexCounter].X = pos2.X + wireframeOffset.X;
                CBB[iColorIndex].J[iLineVertexCounter].Y = pos2.Y + wireframeOffset.Y;
                CBB[iColorIndex].J[iLineVertexCounter].Z = pos2.Z + wireframeOffset.Z;
                iLineVertexCounter++;
              }
            }
          }
        }

        // The index advances for every step, even one with no contour, so CBB stays aligned with
        // PJB.
        iColorIndex++;
      }
    }


    /// <summary>
    /// Bit 4096 makes the palette refresh its references through UYC. Bits 32 and 64 are then added
    /// to every notification before it goes to A, so the 0, 32 and 96 flags the setters pass all
    /// arrive with both set. Nothing is forwarded when A is null.
    /// </summary>
    public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
    {
      // Palette changed?
      if ((flags & 4096) == 4096)
      {
        // Update palette references.
        this.m_palette.UYC();
      }

      // Force re-render surface content and vertex data.
      flags |= 32;
      flags |= 64;

      if (this.A != null)
      {
        this.A.ChildPropertyChanged(this, source, flags, param);
      }
    }


    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      // Results are combined with |=, which does not short-circuit, so every sub-node is visited
      // and the result is true if any of them changed owner.
      bool bChanged = base.SetSubNodeOwners(ownerNode);

      bChanged |= this.m_palette.SetSubNodeOwners(this);
      bChanged |= this.m_lineStyleWireframe.SetSubNodeOwners(this);
      bChanged |= this.m_wireframeOffset.SetSubNodeOwners(this);
      bChanged |= this.m_title.SetSubNodeOwners(this);

      // The bitmap fill can be null after Dispose.
      if (m_bitmapFill != null)
      {
        bChanged |= m_bitmapFill.SetSubNodeOwners(this);
      }

      return bChanged;
    }


    public bool CheckSurfaceSizeForGPU(int gridSizeX, int gridSizeZ)
    {
      // Example: a 100 by 100 grid gives 2*99*99 = 19602 triangles and 58806 indices, which must
      // not be more than B.m_rd.JE.
      int iTriangleCount = 2 * (gridSizeX - 1) * (gridSizeZ - 1);
      int iIndexCount = iTriangleCount * 3;

      // Without the chart, engine parameters can't be accessed.
      if (this.B == null)
      {
        return false;
      }

      int iMaximumIndicesPerBatch = this.B.m_rd.JE;
      return iMaximumIndicesPerBatch >= iIndexCount;
    }


    public bool IsMouseOver(int x, int y, out int hitColumnIndex, out int hitRowIndex)
    {
      hitColumnIndex = -1;
      hitRowIndex = -1;

      if (B == null)
      {
        return false;
      }

      // B.JDC turns the screen point into a ray. Passing true lets SQB answer even when mouse
      // interaction is off, and LBB and MBB are not touched.
      Ray ray = B.JDC(new SharpDX.Vector2(x, y));
      float fHitDistance;

      return SQB(x, y, ray, out fHitDistance, out hitColumnIndex, out hitRowIndex, true);
    }


    internal override bool NGC(int x, int y, Ray mouseRay, out float hitDistance, bool option = false)
    {
      // With CAB set, the hit is tested but LBB and MBB keep their values. Otherwise SQB writes
      // the hit cell straight into them.
      if (CAB)
      {
        int numColumnHitIndex = -1;
        int iLocalRowHitIndex = -1;
        return SQB(x, y, mouseRay, out hitDistance, out numColumnHitIndex, out iLocalRowHitIndex, false);
      }
      else
      {
        return SQB(x, y, mouseRay, out hitDistance, out LBB, out MBB, false);
      }
    }

    private static void WaitAllHandles(object handlesObject)
    {
      ManualResetEvent[] handles = handlesObject as ManualResetEvent[];
      // Runs on its own MTA thread because WaitHandle.WaitAll with several handles is not
      // supported on an STA thread.
      WaitHandle.WaitAll(handles);
    }


    private void FindHitTriangle(RB[] positions, uint[] indices, Ray mouseRay, int iIndicesPerRow, out int hitColumnIndex, out int hitRowIndex, out float hitDistance)
    {
      hitColumnIndex = -1;
      hitRowIndex = -1;
      hitDistance = float.MaxValue;

      // Element count to scan: the index count when indices exist, otherwise the vertex count.
      int iIndicesBufSize = positions.Length;
      if (indices != null)
      {
        iIndicesBufSize = indices.Length;
      }

      // Nothing to test; the defaults (-1, -1, MaxValue) report no hit.
      if (iIndicesBufSize == 0)
      {
        return;
      }

      int iParallelThreadNumMax = this.B.DZB();

      // Splits the buffer into one part per worker. Workers step by 3 from each StartIndex, so
      // every part has to begin on a triangle boundary.
      ArrayProcessThreadInfo[] infoArr = ChartTools.DivideArrayForThreads(iIndicesBufSize, iParallelThreadNumMax, 3);
      int iWorkersCount = infoArr.Length;

      HitTestParams[] threadParams = new HitTestParams[iWorkersCount];

      Thread[] threadArr = new Thread[iWorkersCount];
      bool bUseThreadPool = this.B.m_renderOptions.m_bUseThreadPool;

      ManualResetEvent[] eh = null;
      Thread ThreadParent = null;

      // Pool mode: each work item sets its own event, and one MTA thread waits for all of them.
      // The caller then joins that thread.
      if (bUseThreadPool)
      {
        eh = new ManualResetEvent[iWorkersCount];
        for (int i = 0; i < iWorkersCount; i++)
          eh[i] = new ManualResetEvent(false);

        ThreadParent = new Thread(WaitAllHandles);
        ThreadParent.Name = TI.B(39356);
        ThreadParent.SetApartmentState(ApartmentState.MTA);
        ThreadParent.Start(eh);
      }

      for (int z = 0; z < iWorkersCount; z++)
      {
        HitTestParams threadParam = new HitTestParams();
        threadParam.StartIndex = infoArr[z].StartIndex;
        threadParam.Count = infoArr[z].Count;
        threadParam.Indices = indices;
        threadParam.Positions = positions;
        threadParam.MouseRay = mouseRay;
        threadParam.IndicesPerRow = iIndicesPerRow;
        // Each worker writes only to its own params object, so reading the results needs no
        // locking once every worker has finished.
        threadParams[z] = threadParam;

        if (bUseThreadPool)
        {
          threadParam.DoneEvent = eh[z];
          ThreadPool.QueueUserWorkItem(HitTestWorker, threadParam);
        }
        else
        {
          threadParam.DoneEvent = null;
          ParameterizedThreadStart ts = new ParameterizedThreadStart(HitTestWorker);
          Thread thread = new Thread(ts);
          thread.Name = TI.B(39356);
          threadArr[z] = thread;
          thread.Start(threadParam);
        }
      }

      if (bUseThreadPool)
      {
        // Both paths block until every worker has finished before the results are read.
        ThreadParent.Join();
      }
      else
      {
        // Wait for worker threads to finish.
        for (int z = 0; z < iWorkersCount; z++)
        {
          threadArr[z].Join();
        }
      }

      // Retrieve worker thread data.
      for (int z = 0; z < iWorkersCount; z++)
      {
        // Keeps the nearest hit over all parts. On equal distances the earlier part wins, because
        // the comparison is strict.
        float fHitDistance = threadParams[z].HitDistance;
        if (fHitDistance < hitDistance)
        {
          hitDistance = fHitDistance;
          hitColumnIndex = threadParams[z].HitColumn;
          hitRowIndex = threadParams[z].HitRow;
        }
      }
    }


    private void HitTestWorker(object parameter)
    {
      HitTestParams threadParam = (HitTestParams)parameter;

      // Each part is half-open: from StartIndex up to, but not including, StartIndex + Count.
      int iIndexEnd = threadParam.StartIndex + threadParam.Count;

      Ray mouseRay = threadParam.MouseRay;
      uint[] indexArrayI = threadParam.Indices;
      int iIndicesPerRow = threadParam.IndicesPerRow;
      RB[] positionArrayNormal = threadParam.Positions;

      Vector3 hitTriangleVertex; // Hit 3D position.
      float fNewDistance;
      float fHitDistance = float.MaxValue;
      int iHitColumnIndex = -1;
      int iHitRowIndex = -1;

      // Indexed: each triple of indices selects three vertices. Without indices, vertices are read
      // in consecutive triples.
      if (indexArrayI != null)
      {
        for (int index = threadParam.StartIndex; index < iIndexEnd; index += 3)
        {
          if (mouseRay.Intersects(ref positionArrayNormal[indexArrayI[index]].C, ref positionArrayNormal[indexArrayI[index + 1]].C, ref positionArrayNormal[indexArrayI[index + 2]].C, out hitTriangleVertex))
          {
            // Distance from the ray origin to the hit point. The nearest one in this part is kept.
            fNewDistance = Vector3.Distance(mouseRay.Position, hitTriangleVertex);
            if (fNewDistance < fHitDistance)
            {
              fHitDistance = fNewDistance;
              // Cell from the index position. With IndicesPerRow = 6 * (columns - 1), 24 for 5
              // columns, index 30 gives row 1, offset 6, column 1. Both triangles of a cell map to
              // the same column because their offsets are 0..5 within it.
              iHitRowIndex = index / iIndicesPerRow;
              int iOffset = index - iHitRowIndex * iIndicesPerRow;
              iHitColumnIndex = iOffset / 6;
            }
          }
        }
      }
      else
      {
        for (int index = threadParam.StartIndex; index < iIndexEnd; index += 3)
        {
          if (mouseRay.Intersects(ref positionArrayNormal[index].C, ref positionArrayNormal[index + 1].C, ref positionArrayNormal[index + 2].C, out hitTriangleVertex))
          {
            fNewDistance = Vector3.Distance(mouseRay.Position, hitTriangleVertex);
            if (fNewDistance < fHitDistance)
            {
              fHitDistance = fNewDistance;
              iHitRowIndex = index / iIndicesPerRow;
              int iOffset = index - iHitRowIndex * iIndicesPerRow;
              iHitColumnIndex = iOffset / 6;
            }
          }
        }
      }

      // These stay -1 and MaxValue when nothing in this part was hit.
      threadParam.HitRow = iHitRowIndex;
      threadParam.HitColumn = iHitColumnIndex;
      threadParam.HitDistance = fHitDistance;

      // Signal end of thread execution.
      if (threadParam.DoneEvent != null)
      {
        // Only pool mode has an event; in thread mode the caller joins the thread instead.
        threadParam.DoneEvent.Set();
      }
    }


    /// <summary>
    /// Same procedure as the RB overload, but for bitmap SB vertices, whose position is field B.
    /// </summary>
    private void FindHitTriangle(SB[] positions, uint[] indices, Ray mouseRay, int iIndicesPerRow, out int hitColumnIndex, out int hitRowIndex, out float hitDistance)
    {
      hitColumnIndex = -1;
      hitRowIndex = -1;
      hitDistance = float.MaxValue;

      int iIndicesBufSize = positions.Length;
      if (indices != null)
      {
        iIndicesBufSize = indices.Length;
      }

      int iParallelThreadNumMax = this.B.DZB();

      ArrayProcessThreadInfo[] infoArr = ChartTools.DivideArrayForThreads(iIndicesBufSize, iParallelThreadNumMax, 3);
      int iWorkersCount = infoArr.Length;

      BitmapHitTestParams[] threadParams = new BitmapHitTestParams[iWorkersCount];

      Thread[] threadArr = new Thread[iWorkersCount];
      bool bUseThreadPool = this.B.m_renderOptions.m_bUseThreadPool;

      ManualResetEvent[] eh = null;
      Thread ThreadParent = null;

      if (bUseThreadPool)
      {
        eh = new ManualResetEvent[iWorkersCount];
        for (int i = 0; i < iWorkersCount; i++)
          eh[i] = new ManualResetEvent(false);

        ThreadParent = new Thread(WaitAllHandles);
        ThreadParent.Name = TI.B(39356);
        ThreadParent.SetApartmentState(ApartmentState.MTA);
        ThreadParent.Start(eh);
      }

      for (int z = 0; z < iWorkersCount; z++)
      {
        BitmapHitTestParams threadParam = new BitmapHitTestParams();
        threadParam.StartIndex = infoArr[z].StartIndex;
        threadParam.Count = infoArr[z].Count;
        threadParam.Indices = indices;
        threadParam.Positions = positions;
        threadParam.MouseRay = mouseRay;
        threadParam.IndicesPerRow = iIndicesPerRow;
        threadParams[z] = threadParam;

        if (bUseThreadPool)
        {
          threadParam.DoneEvent = eh[z];
          ThreadPool.QueueUserWorkItem(BitmapHitTestWorker, threadParam);
        }
        else
        {
          threadParam.DoneEvent = null;
          ParameterizedThreadStart ts = new ParameterizedThreadStart(BitmapHitTestWorker);
          Thread thread = new Thread(ts);
          thread.Name = TI.B(39356);
          threadArr[z] = thread;
          thread.Start(threadParam);
        }
      }

      if (bUseThreadPool)
      {
        ThreadParent.Join();
      }
      else
      {
        // Wait for worker threads to finish.
        for (int z = 0; z < iWorkersCount; z++)
        {
          threadArr[z].Join();
        }
      }

      // Retrieve worker thread data.
      for (int z = 0; z < iWorkersCount; z++)
      {
        float fHitDistance = threadParams[z].HitDistance;
        if (fHitDistance < hitDistance)
        {
          hitDistance = fHitDistance;
          hitColumnIndex = threadParams[z].HitColumn;
          hitRowIndex = threadParams[z].HitRow;
        }
      }
    }


    /// <summary>
    /// Same loop as HitTestWorker, reading each vertex position from field B of the SB vertex.
    /// </summary>
    private void BitmapHitTestWorker(object parameter)
    {
      BitmapHitTestParams threadParam = (BitmapHitTestParams)parameter;

      // Parallel render thread variables.
      int iIndexEnd = threadParam.StartIndex + threadParam.Count;

      Ray mouseRay = threadParam.MouseRay;
      uint[] indexArrayI = threadParam.Indices;
      int iIndicesPerRow = threadParam.IndicesPerRow;
      SB[] positionArray = threadParam.Positions;

      Vector3 hitTriangleVertex; // Hit position.
      float fNewDistance;
      float fHitDistance = float.MaxValue;
      int iHitColumnIndex = -1;
      int iHitRowIndex = -1;

      if (indexArrayI != null)
      {
        for (int index = threadParam.StartIndex; index < iIndexEnd; index += 3)
        {
          if (mouseRay.Intersects(ref positionArray[indexArrayI[index]].B, ref positionArray[indexArrayI[index + 1]].B, ref positionArray[indexArrayI[index + 2]].B, out hitTriangleVertex))
          {
            fNewDistance = Vector3.Distance(mouseRay.Position, hitTriangleVertex);
            if (fNewDistance < fHitDistance)
            {
              fHitDistance = fNewDistance;
              iHitRowIndex = index / iIndicesPerRow;
              int iOffset = index - iHitRowIndex * iIndicesPerRow;
              iHitColumnIndex = iOffset / 6;
            }
          }
        }
      }
      else
      {
        for (int index = threadParam.StartIndex; index < iIndexEnd; index += 3)
        {
          if (mouseRay.Intersects(ref positionArray[index].B, ref positionArray[index + 1].B, ref positionArray[index + 2].B, out hitTriangleVertex))
          {
            fNewDistance = Vector3.Distance(mouseRay.Position, hitTriangleVertex);
            if (fNewDistance < fHitDistance)
            {
              fHitDistance = fNewDistance;
              iHitRowIndex = index / iIndicesPerRow;
              int iOffset = index - iHitRowIndex * iIndicesPerRow;
              iHitColumnIndex = iOffset / 6;
            }
          }
        }
      }

      threadParam.HitRow = iHitRowIndex;
      threadParam.HitColumn = iHitColumnIndex;
      threadParam.HitDistance = fHitDistance;

      // Signal end of thread execution.
      if (threadParam.DoneEvent != null)
      {
        threadParam.DoneEvent.Set();
      }
    }



    internal bool SQB(int x, int y, Ray mouseRay, out float hitDistance, out int hitColumnIndex, out int iLocalRowHitIndex, bool findPointOnSurfaceOnly)
    {
      // The defaults report no hit.
      hitDistance = -1;
      hitColumnIndex = -1;
      iLocalRowHitIndex = -1;

      // Mouse-driven tests stop here when mouse interaction is off. IsMouseOver passes true and
      // skips this check.
      if (findPointOnSurfaceOnly == false && this.m_bMouseInteraction == false)
      {
        return false;
      }

      float minDistance = 0;

      int numColumnsMinusOne = 0;
      int indexMinimumRange = 0;
      if (m_data != null)
      {
        numColumnsMinusOne = m_data.GetLength(0) - 1;

        // Indices per row of cells: 2 triangles per cell times 3 indices, so 24 for 5 columns.
        int numVerticesPerRow = 2 * numColumnsMinusOne;
        indexMinimumRange = 3 * numVerticesPerRow;
      }

      // Try to use vertex buffer first since then we render what the user is really hitting.
      EB buffer_used_to_render_surface = null;
      // ABB is tried first. After a GPU upload it is null, and FBB holds the same data.
      if (ABB != null)
      {
        buffer_used_to_render_surface = ABB;
      }
      else if (FBB != null)
      {
        buffer_used_to_render_surface = FBB;
      }

      if (buffer_used_to_render_surface != null)
      {
        // uint indices in H are used as they are; ushort indices in G go through YH.U first.
        if (buffer_used_to_render_surface.H != null)
        {
          if (buffer_used_to_render_surface.B != null)
          {
            FindHitTriangle(buffer_used_to_render_surface.B, buffer_used_to_render_surface.H, mouseRay, indexMinimumRange, out hitColumnIndex, out iLocalRowHitIndex, out minDistance);
          }
          else if (buffer_used_to_render_surface.F != null)
          {
            FindHitTriangle(buffer_used_to_render_surface.F, buffer_used_to_render_surface.H, mouseRay, indexMinimumRange, out hitColumnIndex, out iLocalRowHitIndex, out minDistance);
          }
        }
        else if (buffer_used_to_render_surface.G != null)
        {
          if (buffer_used_to_render_surface.B != null)
          {
            FindHitTriangle(buffer_used_to_render_surface.B, YH.U(buffer_used_to_render_surface.G), mouseRay, indexMinimumRange, out hitColumnIndex, out iLocalRowHitIndex, out minDistance);
          }
          else if (buffer_used_to_render_surface.F != null)
          {
            FindHitTriangle(buffer_used_to_render_surface.F, YH.U(buffer_used_to_render_surface.G), mouseRay, indexMinimumRange, out hitColumnIndex, out iLocalRowHitIndex, out minDistance);
          }
        }
        // If no indexing data available.
        else if (buffer_used_to_render_surface.B != null)
        {
          // Without indices, only the vertex kind that matches the array type is tested: CC.A for
          // RB, CC.B for SB.
          if (buffer_used_to_render_surface.A == CC.A)
          {
            FindHitTriangle(buffer_used_to_render_surface.B, null, mouseRay, indexMinimumRange, out hitColumnIndex, out iLocalRowHitIndex, out minDistance);
          }
        }
        else if (buffer_used_to_render_surface.F != null)
        {
          if (buffer_used_to_render_surface.A == CC.B)
          {
            FindHitTriangle(buffer_used_to_render_surface.F, null, mouseRay, indexMinimumRange, out hitColumnIndex, out iLocalRowHitIndex, out minDistance);
          }
        }
      }


      // With no usable buffer, minDistance stays 0 and both indices stay -1, so the result is
      // false.
      hitDistance = minDistance;

      // A hit needs a distance below MaxValue and both indices set.
      if (minDistance < float.MaxValue && hitColumnIndex >= 0 && iLocalRowHitIndex >= 0)
      {
        return true;
      }
      return false;
    }


    public unsafe bool SetHeightDataFromBitmap(double xMin, double xMax, double yMin, double yMax, double zMin,
                            double zMax, Bitmap bitmapIn, BitmapAntialiasOptions options, bool setNegativeInfinityForAlpha0)
    {
      if (bitmapIn == null)
      {
        // A null bitmap changes nothing and returns false.
        return false;
      }

      // Clone bitmap to 32bppArgb format if needed.
      Bitmap bitmap = bitmapIn;

      // LockBits below reads 32bpp ARGB, so bitmaps in other formats are converted first.
      if (bitmapIn.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
      {
        bitmap = (Bitmap)ChartTools.ConvertImageToFormat32bppArgb(bitmapIn);
      }

      // Check now if Antialias has been set with BitmapAntialiasOptions.
      if (options != null)
      {
        // Antialiase bitmap with the given options.
        bitmap = ChartTools.AntiAliasBitmap(bitmap, options);
      }

      int szBitmapWidth = bitmap.Width;
      int szBitmapHeight = bitmap.Height;

      // Grid size equals the bitmap pixel column/row count.
      int gridSizeX = szBitmapWidth;
      int gridSizeZ = szBitmapHeight;

      // At least 2 by 2 pixels are needed, because the X and Z formulas divide by the size minus
      // 1.
      if (gridSizeX < 2 || gridSizeZ < 2)
      {
        return false;
      }

      // Update grid to match the bitmap pixel column/row count.
      if (this is SurfaceGridSeries3D)
      {
        ((SurfaceGridSeries3D)this).SetRangesXZ(xMin, xMax, zMin, zMax);
      }

      // Grid series also get their X and Z ranges from SetRangesXZ above; every series gets X and
      // Z per point from the same ranges below.
      System.Drawing.Imaging.BitmapData bmData;
      byte* scan0;
      int iStride, iBitmapDataIndex;
      byte b, g, r, a;

      lock (this.m_lockData)
      {
        // The array is replaced inside the lock, with one cell per pixel.
        m_data = new SurfacePoint[gridSizeX, gridSizeZ];

        // Lock map bitmap data, retrieve surface color and height.
        bmData = bitmap.LockBits(new Rectangle(0, 0, gridSizeX, gridSizeZ), System.Drawing.Imaging.ImageLockMode.ReadOnly,
                                  System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        scan0 = (byte*)bmData.Scan0;
        iStride = bmData.Stride;  // Pixel data row width in bytes.

        // Bitmap row 0, the top of the image, is stored in the last grid row, so the top of the
        // image ends up at the highest row index and at zMax.
        int bitmapRow = gridSizeZ - 1;

        double fx = 0; double fy = 0; double fz = 0;

        for (int z = 0; z < gridSizeZ; z++)
        {
          // Z is linear in the stored row r: zMin + (zMax - zMin) * r / (rows - 1). Pixel row 0 is
          // stored at r = rows - 1 and gets zMax.
          fz = zMin + (zMax - zMin) * bitmapRow / (gridSizeZ - 1);

          for (int x = 0; x < gridSizeX; x++)
          {
            // Example: with xMin 0, xMax 10 and 11 columns, pixel column 3 gets X = 3.
            fx = xMin + (xMax - xMin) * x / (gridSizeX - 1);

            // A 32bpp ARGB pixel lies in memory as B, G, R, A. The stride includes any padding at
            // the end of a row.
            iBitmapDataIndex = z * iStride + x * 4;  // 0 <= x < szBitmapWidth, 0 <= z < szBitmapHeight.
            b = scan0[iBitmapDataIndex + 0];
            g = scan0[iBitmapDataIndex + 1];
            r = scan0[iBitmapDataIndex + 2];
            a = scan0[iBitmapDataIndex + 3];

            // When the flag is set, fully transparent pixels get negative infinity as their
            // height.
            if (a == 0 && setNegativeInfinityForAlpha0 == true)
            {
              fy = double.NegativeInfinity;
            }
            else
            {
              // Height scales with the sum of R, G and B. With yMin 0 and yMax 10, pure red (255,
              // 0, 0) gives 10*255/765 ≈ 3.33 and white gives 10.
              fy = yMin + (yMax - yMin) * (r + b + g) / (255 * 3);
            }

            // The pixel's own color, alpha included, becomes the point color.
            m_data[x, bitmapRow] = new SurfacePoint(fx, fy, fz, Color.FromArgb(a, r, g, b));
          }

          bitmapRow--;
        }

        // The sizes are updated before the lock is released, so code holding the same lock sees
        // the array and the sizes together.
        bitmap.UnlockBits(bmData);

        this.m_iSizeX = gridSizeX;
        this.m_iSizeZ = gridSizeZ;
      }

      this.ChildPropertyChanged(this, this, 32, "");
      return true;
    }


    internal override bool BQB(System.Windows.Forms.MouseEventArgs args, MouseEventType evtType, Ray ray, FC mode)
    {
      // The previous cell is saved before the base call, which can reach NGC and so change LBB and
      // MBB.
      this.m_iPreviousTraceColumn = LBB;
      this.m_iPreviousTraceRow = MBB;

      if (m_bTraceMouseCell == true)
      {
        mode = FC.C;
      }

      // CAB is cleared so that NGC writes the traced cell into LBB and MBB during this mouse
      // event.
      CAB = false;
      return base.BQB(args, evtType, ray, mode);
    }


    protected override void HandleMouseOver()
    {
      base.HandleMouseOver();

      // Fires only when the traced cell differs from the one saved in BQB, there are listeners and
      // B exists. The event is raised through B.WAC with the sender, column and row.
      if (LBB != m_iPreviousTraceColumn || MBB != m_iPreviousTraceRow)
      {
        if (this.MouseTraceCellChanged != null && B != null)
        {
          G = true;
          B.WAC(this.MouseTraceCellChanged, new object[]
                        {
                            this,
                            LBB,
                            MBB
                        });
        }
      }
    }


    internal override int MHC()
    {
      if (m_data != null)
      {
        // Length of a two-dimensional array is columns times rows.
        return m_data.Length;
      }

      return 0;
    }


    internal override PointDouble3D NHC(int index)
    {
      if (m_data != null && 0 < m_data.GetLength(0))
      {
        int iNumCols = m_data.GetLength(0);
        // Flat index to cell, row-major: with 4 columns, index 9 gives column 1, row 2.
        int iRealCol = index%iNumCols;
        int iRealRow = index/iNumCols;

        return new PointDouble3D(m_data[iRealCol, iRealRow].X, m_data[iRealCol, iRealRow].Y, m_data[iRealCol, iRealRow].Z);
      }

      // MinValue coordinates stand for no data.
      return new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
    }


    internal static IntensityFillStyle RUC(SurfaceFillStyle fillStyle)
    {
      switch (fillStyle)
      {
        case SurfaceFillStyle.Bitmap:
          // Bitmap has no intensity counterpart and maps to None, so it does not survive a round
          // trip through the other RUC.
          return IntensityFillStyle.None;
        case SurfaceFillStyle.FromSurfacePoints:
          return IntensityFillStyle.FromSurfacePoints;
        case SurfaceFillStyle.None:
          return IntensityFillStyle.None;
        case SurfaceFillStyle.Paletted:
          return IntensityFillStyle.Paletted;
        case SurfaceFillStyle.Toned:
          return IntensityFillStyle.Toned;
      }
      return IntensityFillStyle.None;
    }


    internal static SurfaceFillStyle RUC(IntensityFillStyle fillStyle)
    {
      switch (fillStyle)
      {
        case IntensityFillStyle.FromSurfacePoints:
          return SurfaceFillStyle.FromSurfacePoints;
        case IntensityFillStyle.None:
          return SurfaceFillStyle.None;
        case IntensityFillStyle.Paletted:
          return SurfaceFillStyle.Paletted;
        case IntensityFillStyle.Toned:
          return SurfaceFillStyle.Toned;
      }
      // Any other value falls back to None.
      return SurfaceFillStyle.None;
    }


    /// <summary>
    /// Loads surface data from CSV (Comma Separated Values) file. CSV format is created with method SaveToCSV. Data points are stored row by row: (x0,z0), (x1,z0)... (xn,z0), (x0,z1), (x1,z1)...
    /// </summary>
    /// <param name="fileName">Fully qualified name of the file to read.</param>
    /// <param name="separator">Separator for the CSV values.</param>
    /// <returns>
    ///   <b>true</b> if file reading was successful, otherwise <b>false</b>.
    /// </returns>
    public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
    {
      // A missing file returns false and leaves the data untouched.
      if (File.Exists(fileName) == false)
      {
        return false;
      }

      bool dataReadSuccess = true;
      int iCountX = 0;
      int iCountZ = 0;

      List<SurfacePoint> surfaceDataPoints = new List<SurfacePoint>();

      try
      {
        using (StreamReader sr = new StreamReader(fileName))
        {
          char cSeparatorChar, cDecimalChar;
          ChartTools.M(separator, out cSeparatorChar, out cDecimalChar);

          string strLine;
          // Count and check data header.
          strLine = sr.ReadLine();

          // The header must split into exactly 4 fields. An empty file makes ReadLine return null,
          // Split then throws, and the catch turns that into false.
          string[] strValues = strLine.Split(cSeparatorChar);
          if (strValues.Length != 4)
          {
            return false;
          }
          // Counts come from fields 0 and 2 with their first two characters and their last
          // character removed.
          string strCountX = strValues[0].Substring(2);
          strCountX = strCountX.Remove(strCountX.Length - 1);
          iCountX = int.Parse(strCountX);

          string strCountZ = strValues[2].Substring(2);
          strCountZ = strCountZ.Remove(strCountZ.Length - 1);
          iCountZ = int.Parse(strCountZ);

          // Continue reading row values now.
          strLine = sr.ReadLine();
          while (strLine != null)
          {
            string[] xyzRGB = strLine.Split(cSeparatorChar);
            // A line that does not split into 4 fields stops reading and fails the load.
            if (xyzRGB.Length != 4)
            {
              dataReadSuccess = false;
              break;
            }

            // The color field packs R in the top byte, then G, then B, with alpha in the low byte.
            int iRGB = int.Parse(xyzRGB[3]);

            SurfacePoint dataPoint = new SurfacePoint();
            // Coordinates are parsed by TTC.
            dataPoint.X = TTC(xyzRGB[0]);
            dataPoint.Y = TTC(xyzRGB[1]);
            dataPoint.Z = TTC(xyzRGB[2]);
            dataPoint.Color = Color.FromArgb((byte)iRGB, (byte)(iRGB >> 24), (byte)(iRGB >> 16), (byte)(iRGB >> 8));

            surfaceDataPoints.Add(dataPoint);
            strLine = sr.ReadLine();
          }
        }
      }
      catch
      {
        // Any parse or IO exception fails the load without touching the data.
        dataReadSuccess = false;
      }

      if (dataReadSuccess == true)
      {
        // The point count must equal the header's X*Z. If it does not, the load fails and the
        // current Data and size fields are kept.
        if (iCountX * iCountZ != surfaceDataPoints.Count)
        {
          // This return leaves the current data and size fields as they are.
          return false;
        }

        int i = 0;
        SurfacePoint[,] surfaceGridData = new SurfacePoint[iCountX, iCountZ];

        // Points are placed row by row with x changing fastest, the order SaveToCSV writes them
        // in.
        for (int z = 0; z < iCountZ; z++)
        {
          for (int x = 0; x < iCountX; x++)
          {
            surfaceGridData[x, z] = surfaceDataPoints[i];
            i++;
          }
        }
        // Assigned through Data, so the sizes, the min/max state and the notification follow.
        this.Data = surfaceGridData;
      }

      return dataReadSuccess;
    }


    /// <summary>
    /// Saves surface data to CSV (Comma Separated Values) file. Data points are stored row by row: (x0,z0), (x1,z0)... (xn,z0), (x0,z1), (x1,z1)...
    /// Each row holds the X, Y and Z values and the color as an integer.
    /// </summary>
    /// <param name="fileName">Fully qualified name of the file to write.</param>
    /// <param name="separator">Separator for the CSV values.</param>
    /// <returns>
    ///   <b>true</b> if file writing was successful, otherwise <b>false</b>.
    /// </returns>
    public override bool SaveToCSV(string fileName, SeparatorCSV separator)
    {
      // An existing file is deleted and written again.
      if (File.Exists(fileName) == true)
      {
        File.Delete(fileName);
      }

      bool bSuccess = false;
      using (StreamWriter writer = File.CreateText(fileName))
      {
        // With no data an empty file is still created, and the method returns true.
        if (m_data != null)
        {
          char cSeparatorChar, cDecimalChar;
          ChartTools.M(separator, out cSeparatorChar, out cDecimalChar);

          // Data count header.
          writer.WriteLine(TI.B(39413) + m_iSizeX.ToString() + TI.B(14472) + cSeparatorChar +
                            TI.B(39011) + cSeparatorChar +
                            TI.B(39418) + m_iSizeZ.ToString() + TI.B(14472) + cSeparatorChar +
                            TI.B(39042));

          // One line per point, z in the outer loop and x in the inner, the order LoadFromCSV
          // expects.
          for (int z = 0; z < m_iSizeZ; z++)
          {
            for (int x = 0; x < m_iSizeX; x++)
            {
              SurfacePoint dataPoint = m_data[x, z];
              string strFormat = TI.B(39014) + cSeparatorChar + TI.B(39021) + cSeparatorChar + TI.B(39028) + cSeparatorChar +
                                 TI.B(39035);
              // Coordinates are formatted with the separator's decimal character, and the color
              // through ConversionRoutines.C.
              string strLine = String.Format(strFormat, ChartTools.O(dataPoint.X, cDecimalChar), ChartTools.O(dataPoint.Y, cDecimalChar),
                                              ChartTools.O(dataPoint.Z, cDecimalChar), ConversionRoutines.C(dataPoint.Color));
              writer.WriteLine(strLine);
            }
          }
        }
        // IO exceptions are not caught here and reach the caller.
        bSuccess = true;
      }

      return bSuccess;
    }


    public override string ToString()
    {
      return "";
    }


    [Description("Series 3D point data.")]
    public SurfacePoint[,] Data
    {
      get { return m_data; }
      set
      {
        // The array is stored as given; later changes to it by the caller change the series.
        m_data = value;

        // Update grid rendering data creation to force re-generation on next cycle.
        if (this is SurfaceGridSeries3D)
        {
          ((SurfaceGridSeries3D)this).PBB = true;
        }

        this.m_bMinMaxCalculated = false;

        // Sizes follow the new array. A null value leaves the size fields unchanged.
        if (m_data != null)
        {
          m_iSizeX = m_data.GetLength(0);
          m_iSizeZ = m_data.GetLength(1);
        }

        ChildPropertyChanged(this, this, 32, "");
      }
    }


    [Description("Height (Y-axis value range) for  fast contour zones. The fast contour zone is a contour line equivalent."), DefaultValue(typeof(double), "1")]
    public double FastContourZoneHeight
    {
      get { return m_dFastContourZoneRange; }
      set
      {
        // Negative heights are clamped to 0.
        if (value < 0.0)
        {
          value = 0;
        }
        m_dFastContourZoneRange = value;
        ChildPropertyChanged(this, this, 0, "");
      }
    }


    [DefaultValue(typeof(double), "50"), Description("Surface fill color saturation.")]
    public double ColorSaturation
    {
      get { return m_dColorSaturation; }
      set
      {
        // Clamped to the range 0..100.
        if (value < 0.0)
        {
          value = 0;
        }

        if (value > 100)
        {
          value = 100;
        }

        m_dColorSaturation = value;
        ChildPropertyChanged(this, this, 0, "");
      }
    }


    /// <summary>
    /// Suppress all light calculations on this this surface series.
    /// </summary>
    [Description("Suppress all light calculations on this this surface series."), DefaultValue(false)]
    public bool SuppressLighting
    {
      get { return m_bSuppressLighting; }
      set
      {
        m_bSuppressLighting = value;
        ChildPropertyChanged(this, this, 32, "");
      }
    }

    [Description("Line style.")]
    public LineStyle WireframeLineStyle
    {
      get { return m_lineStyleWireframe; }
      set
      {
        SetLineStyleWireframe(value);
        // 96 is 32 | 64.
        ChildPropertyChanged(this, this, 96, "");
      }
    }


    /// <summary>
    /// Disable depth buffer test. Disabling this improves performance, but may cause erroneous painting order of objects.
    /// </summary>
    [Description("Disable depth buffer test. Disabling this improves performance, but may cause erroneous painting order of objects."), DefaultValue(false)]
    public bool DisableDepthTest
    {
      get { return m_bDisableZTest; }
      set
      {
        m_bDisableZTest = value;
        ChildPropertyChanged(this, this, 96, "");
      }
    }


    [DefaultValue(SurfaceRenderingOrder.AfterPointLineSeries), Description("Drawing order related to PointLineSeries.")]
    public SurfaceRenderingOrder RenderingOrder
    {
      get { return this.m_renderingOrder; }
      set
      {
        m_renderingOrder = value;
        ChildPropertyChanged(this, this, 0, "");
      }
    }


    [Description("Trace the surface cell mouse is over."), DefaultValue(true)]
    public bool TraceMouseCell
    {
      get { return m_bTraceMouseCell; }
      set
      {
        m_bTraceMouseCell = value;
        // Flag 32 is passed explicitly, though the override adds it anyway.
        ChildPropertyChanged(this, this, 32, "");
      }
    }


    /// <summary>
    /// Wireframe shift amount from fill.
    /// </summary>
    [Description("Wireframe shift amount from fill.")]
    public PointFloatXYZ WireframeOffset
    {
      get { return m_wireframeOffset; }
      set
      {
        // SetWireframeOffset puts a default in place of null.
        this.SetWireframeOffset(value);
      }
    }


    /// <summary>
    /// Solid fill tone color.
    /// </summary>
    /// <default>White</default>
    [Description("Solid fill tone color."), DefaultValue(typeof(Color), "White")]
    public Color ToneColor
    {
      get { return m_toneColor; }
      set
      {
        m_toneColor = value;
        ChildPropertyChanged(this, this, 96, "");
      }
    }


    [Description("Color palette for Y value information.")]
    public ValueRangePalette ContourPalette
    {
      get { return this.m_palette; }
      set
      {
        // Null installs a default palette; in both cases UYC refreshes it.
        this.SetPalette(value);
        ChildPropertyChanged(this, this, 32, "");
      }
    }


    /// <summary>
    /// Base color for filling.
    /// </summary>
    [Description("Base color for filling.")]
    public Color BaseColor
    {
      get { return m_baseColor; }
      set
      {
        m_baseColor = value;
        ChildPropertyChanged(this, this, 96, "");
      }
    }


    /// <summary>
    /// Contour line color.
    /// </summary>
    [Description("Contour line color."), DefaultValue(typeof(Color), "Black")]
    public Color ContourLineColor
    {
      get { return m_colorContourLine; }
      set
      {
        m_colorContourLine = value;
        ChildPropertyChanged(this, this, 64, "");
      }
    }


    /// <summary>
    /// Initial value for data Y. Clears the series. It is applied when creating or resizing Data array.
    /// </summary>
    [DefaultValue(typeof(double), "0"), Description("Initial value for data Y. Clears the series. It is applied when creating or resizing Data array.")]
    public double InitialValue
    {
      get { return m_dInitialValue; }
      set
      {
        m_dInitialValue = value;
        // Clear writes the new height and the base color into every cell, then notifies once; this
        // setter notifies again.
        this.Clear();
        ChildPropertyChanged(this, this, 0, "");
      }
    }


    /// <summary>
    /// Series title.
    /// </summary>
    [Description("Series title.")]
    public SeriesTitle3D Title
    {
      get { return m_title; }
      set
      {
        this.SetTitle(value);
        ChildPropertyChanged(this, this, 0, "");
      }
    }


    [Description("Fade away surface/waterfall towards back (higher data row numbers), with given percent."), DefaultValue(typeof(double), "0")]
    public double FadeAway
    {
      get { return m_dFadeAway; }
      set
      {
        // Clamped to the range 0..100.
        if (value < 0)
        {
          value = 0;
        }
        if (value > 100)
        {
          value = 100;
        }

        m_dFadeAway = value;
        ChildPropertyChanged(this, this, 32, "");
      }
    }


    [DefaultValue(0), Description("Grid size in X dimension (Data array columns).")]
    public int SizeX
    {
      get
      {
        // Reads the array, not m_iSizeX.
        if (m_data == null)
        {
          return 0;
        }
        return m_data.GetLength(0);
      }
      set
      {
        if (value < 0)
        {
          value = 0;
        }

        int oldXSize = m_iSizeX;

        // The other dimension comes from m_iSizeZ.
        if (m_data == null)
        {
          CreateNewDataArray(value, m_iSizeZ);
        }
        else
        {
          ResizeDataArray(value, m_iSizeZ);
        }

        // Read back from the array after creating or resizing it.
        m_iSizeX = m_data.GetLength(0);

        // Update grid value for SurfaceGridSeries.
        if (this is SurfaceGridSeries3D)
        {
          ((SurfaceGridSeries3D)this).PBB = true;
        }

        // Notifies only when the column count changed; the grid flag above is set in every case.
        if (m_iSizeX != oldXSize)
        {
          XF = true;
          m_bMinMaxCalculated = false;
          ChildPropertyChanged(this, this, 32, "");
        }
      }
    }


    [Description("Grid size in Z dimension (Data array rows)."), DefaultValue(0)]
    public int SizeZ
    {
      get
      {
        if (m_data == null)
        {
          return 0;
        }
        return m_data.GetLength(1);
      }
      set
      {
        if (value < 0)
        {
          value = 0;
        }

        int oldSizeZ = m_iSizeZ;

        if (m_data == null)
        {
          // The other dimension comes from m_iSizeX.
          CreateNewDataArray(m_iSizeX, value);
        }
        else
        {
          ResizeDataArray(m_iSizeX, value);
        }

        // Set to 0 first, so a null array reports 0.
        m_iSizeZ = 0;
        if (m_data != null)
        {
          m_iSizeZ = m_data.GetLength(1);
        }

        // Update grid value for SurfaceGridSeries.
        if (this is SurfaceGridSeries3D)
        {
          ((SurfaceGridSeries3D)this).PBB = true;
        }

        // Notifies only when the row count changed.
        if (m_iSizeZ != oldSizeZ)
        {
          XF = true;
          m_bMinMaxCalculated = false;
          ChildPropertyChanged(this, this, 32, "");
        }
      }
    }


    /// <summary>
    /// Work item for hit testing a part of the surface triangles.
    /// </summary>
    internal class HitTestParams
    {
      /// <summary>
      /// Half-open range of this worker in the index or vertex buffer.
      /// </summary>
      internal int StartIndex;
      internal int Count;
      internal RB[] Positions;
      internal uint[] Indices;
      internal Ray MouseRay;
      internal int IndicesPerRow;
      /// <summary>
      /// Set only in thread pool mode; null when the worker runs on its own thread.
      /// </summary>
      internal ManualResetEvent DoneEvent;
      /// <summary>
      /// Written by the worker; MaxValue and -1 mean no hit in this part.
      /// </summary>
      internal float HitDistance;
      internal int HitColumn;
      internal int HitRow;
    }


    /// <summary>
    /// Work item for hit testing a part of the bitmap filled surface triangles.
    /// </summary>
    internal class BitmapHitTestParams
    {
      /// <summary>
      /// Same layout as HitTestParams, but for SB vertices.
      /// </summary>
      internal int StartIndex;
      internal int Count;
      internal SB[] Positions;
      internal uint[] Indices;
      internal Ray MouseRay;
      internal int IndicesPerRow;
      internal ManualResetEvent DoneEvent;
      internal float HitDistance;
      internal int HitColumn;
      internal int HitRow;
    }


    /// <summary>
    /// Delegate for MouseTraceCellChanged event.
    /// </summary>
    [Description("Delegate for MouseTraceCellChanged event.")]
    public delegate void MouseTraceCellChangedHandler(SurfaceSeries3DBase sender, int newColumn, int newRow);

    /// <summary>How the surface is drawn (surface, wireframe, ...); written for this build from the grid and mesh
    /// series' uses.</summary>
    internal SurfaceWireframeType3D m_wireframeType = SurfaceWireframeType3D.Surface;

    #region The surfaces' steps and draw data under the names of the grid, mesh and waterfall series
    // Written for this build from the derived series (files of a newer build than this base) and the chart's
    // drawing code: the derived series answer these questions about their drawing style; the base answers no.

    internal virtual bool AllowSmoothShading()
    {
      // The base answers false for every hook in this region; derived series override the ones
      // they use.
      return false;
    }

    internal virtual bool IsWireframeOptimized()
    {
      return false;
    }

    internal virtual bool IsSourcePointColored()
    {
      return false;
    }

    internal virtual bool IsDotsOptimized()
    {
      return false;
    }

    internal virtual bool IsFastContourMode()
    {
      return false;
    }

    internal virtual bool IsContourLineMode()
    {
      return false;
    }

    internal virtual bool IsContourLineByY()
    {
      return false;
    }

    internal virtual bool IsPalettedZoneFill()
    {
      return false;
    }

    internal virtual bool ProvideNormals()
    {
      return false;
    }

    internal virtual bool IsDrawLines()
    {
      return false;
    }

    internal virtual bool IsPerPointLinesColor()
    {
      return false;
    }

    internal virtual bool IsDrawDots()
    {
      return false;
    }

    internal virtual bool IsDrawContourLines()
    {
      return false;
    }

    internal virtual bool IsCustomContourLines()
    {
      return false;
    }

    internal virtual bool IsYCustomContourLines()
    {
      return false;
    }

    internal virtual bool IsPalettedContourLines()
    {
      return false;
    }

    internal virtual bool PHC()
    {
      return false;
    }

    internal virtual bool QHC()
    {
      return false;
    }

    internal virtual bool SHC()
    {
      return false;
    }

    internal virtual bool VHC()
    {
      return false;
    }

    /// <summary>Regular wireframe (drawn with wide lines when the line is wider than one pixel).</summary>
    internal virtual bool RHC()
    {
      // RHC gives the same answer as PHC unless it is overridden.
      return PHC();
    }

    /// <summary>Prepares the data before the geometry is built.</summary>
    internal virtual void PrepareData()
    {
    }

    /// <summary>Builds the surface's geometry.</summary>
    internal virtual void GHC()
    {
    }

    /// <summary>Draw data of the surface, its cached copy and the wireframe.</summary>
    [NonSerialized]
    internal DrawData TMB;
    [NonSerialized]
    internal DrawData ANB;
    [NonSerialized]
    internal DrawData UMB;

    /// <summary>The renderer's vertex and index buffers of the surface, and their draw data type.</summary>
    [NonSerialized]
    internal object YMB;
    [NonSerialized]
    internal object ZMB;
    [NonSerialized]
    internal DrawDataType3D DNB;

    /// <summary>The renderer's vertex buffer of the wireframe, and its draw data type.</summary>
    [NonSerialized]
    internal object FNB;
    [NonSerialized]
    internal DrawDataType3D GNB;

    /// <summary>Draw data of the contour lines.</summary>
    [NonSerialized]
    internal object[] VMB;

    /// <summary>The primary (front) side of the surface is lit.</summary>
    internal bool ENB = true;

    /// <summary>The wireframe is drawn through the surface (without the depth test).</summary>
    internal bool HNB
    {
      // Alias of m_bDrawWireframeThrough: both names read and write the same field, which CRB
      // checks to drop the wireframe offset.
      get { return m_bDrawWireframeThrough; }
      set { m_bDrawWireframeThrough = value; }
    }
    #endregion
  }
}

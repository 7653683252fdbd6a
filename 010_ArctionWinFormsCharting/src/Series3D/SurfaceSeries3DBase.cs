// Written for this build from its callers (the grid, mesh and waterfall series, the 3D view and the chart's
// drawing code). The members the callers use are taken over from the older build's class of this name
// (004's Series3D/SurfaceSeries3DBase.cs, out of this build); its own surface builder (device buffers, normals,
// contour tracer and CPU hit test of that build's renderer) is not: the geometry is made in GHC through the
// rendering engine, as the waterfall series does.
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
  public class SurfaceSeries3DBase : SeriesBase3D, IChartOwner
  {
    [NonSerialized]
    protected object m_lockData = new object();

    [NonSerialized] 
    internal int LBB = -1;

    [NonSerialized]
    internal int MBB = -1;

    /// <summary>Set while a hit test is to leave the traced cell (LBB, MBB) as it is.</summary>
    [NonSerialized]
    internal bool CAB;

    [NonSerialized]
    private int m_iPreviousTraceColumn;

    [NonSerialized]
    private int m_iPreviousTraceRow;

    /// <summary>
    ///   True if surface shading is done on primary/front side (in LC 5: DirectX left handed system normals are used). False to do shading on negative/back face. Setting this False
    ///   may be useful when data is in left-handed coordinate systen.
    /// </summary>
    internal bool m_bPrimarySurfaceSideLit = true;

    internal bool m_bDrawWireframeThrough;

    internal SurfacePoint[,] m_data;

    internal bool m_bSuppressLighting;

    /// <summary>
    ///   Colored lines appear in all areas where surface components are close to integer numbers, such as in mathematical
    ///   functions where development of components is cut-off by fractions. "Fast contour zone range" defines the amount of
    ///   difference from integer numbers which are considered as "close enough".
    /// </summary>
    internal double m_dFastContourZoneRange = 1;

    internal LineStyle m_lineStyleWireframe;

    internal bool m_bDisableZTest;

    internal PointFloatXYZ m_wireframeOffset;

    internal ValueRangePalette m_palette;

    internal double m_dInitialValue;

    internal double m_dColorSaturation = 50;

    internal SeriesTitle3D m_title;

    internal double m_dFadeAway;

    internal int m_iSizeX;

    internal int m_iSizeZ;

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

    internal Color m_baseColor = Color.FromArgb(240, 240, 240);

    internal Color m_colorContourLine = Color.Black;

    internal BitmapFill3D m_bitmapFill = null;

    internal SurfaceFillStyle m_fillStyle = SurfaceFillStyle.PalettedByY;

    /// <summary>Shading of the surface; waterfall-shaded surfaces are listed before the others by the 3D view.</summary>
    internal SurfaceShadeStyle m_shadeStyle = SurfaceShadeStyle.Normal;

    public SurfaceSeries3DBase(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis) : base(owner, xAxis, yAxis, zAxis)
    {
    }


    protected override void Construct()
    {
      base.Construct();
      CreatePalette();
      this.CreateLineStyleWireframe();
      this.CreateWireframeOffset();
      this.CreateTitle();

      m_bitmapFill = new BitmapFill3D(this);

      m_mouseHighlight = MouseOverHighlight.None;
    }


    internal override Color WGC()
    {
      return m_title.m_color;
    }


    protected override void CreateMaterial()
    {
      base.CreateMaterial();
      this.m_material.SetEmissiveColor(Color.FromArgb(10, 10, 10));
    }


    protected virtual void CreatePalette()
    {
      m_palette = new ValueRangePalette(this);
    }


    private void CreateLineStyleWireframe()
    {
      m_lineStyleWireframe = new LineStyle(this);
      m_lineStyleWireframe.m_color = Color.Black;
    }


    protected virtual void CreateWireframeOffset()
    {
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
      this.Dispose();
    }


    public override void Dispose()
    {
      base.Dispose();
      this.DisposeStaticBuffers(true, true, true);

      if (m_bitmapFill != null)
      {
        m_bitmapFill.Dispose();
        m_bitmapFill = null;
      }
    }


    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      base.OnDeserialized(context);

      this.SetSubNodeOwners(this);
    }


    private void SetLineStyleWireframe(LineStyle lineStyleWireframe)
    {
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
      m_palette.UpdateValidSteps();
    }


    private void SetTitle(SeriesTitle3D title)
    {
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
      // An index out of range is ignored and returns false. The getters below return 0 or opaque
      // black in that case.
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        return false;
      }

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
        return 0;
      }

      return m_data[columnIndex, rowIndex].X;
    }


    public double GetDataYValue(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        return 0;
      }

      return m_data[columnIndex, rowIndex].Y;
    }


    public double GetDataZValue(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        return 0;
      }

      return m_data[columnIndex, rowIndex].Z;
    }


    public Color GetDataColor(int columnIndex, int rowIndex)
    {
      if (columnIndex < 0 || columnIndex >= m_iSizeX || rowIndex < 0 || rowIndex >= m_iSizeZ)
      {
        return Color.FromArgb(255, 0, 0, 0);
      }

      return m_data[columnIndex, rowIndex].Color;
    }


    public override void Clear()
    {
      int numRows = 0;
      int iNumCols = 0;

      if (m_data != null)
      {
        iNumCols = m_data.GetLength(0);

        if (iNumCols > 0)
        {
          numRows = m_data.GetLength(1);
        }

        // Clear resets only heights and colors. X and Z are kept, so the positions on a mesh
        // survive.
        Color fillColor = ConversionRoutines.ToColor(this.m_baseColor);

        for (int i = 0; i < numRows; i++)
        {
          for (int j = 0; j < iNumCols; j++)
          {
            m_data[j, i].Y = this.m_dInitialValue;
            m_data[j, i].Color = fillColor;
          }
        }
      }

      IZ = true;
      ChildPropertyChanged(this, this, 0, "");
    }

    /// <summary>The contour line width or type changed: the contour lines are built again with it on the next draw.</summary>
    internal void AddContourLineWidthToDrawData()
    {
      IZ = true;
    }

    public override void InvalidateData()
    {
      base.InvalidateData();
      IZ = true;
      m_bMinMaxCalculated = false;
      // Only vertex buffers are freed here. Index buffers and the cache stay and can be reused
      // when the grid size is unchanged.
      DisposeStaticBuffers(true, false, false);
    }


    internal void LUC()
    {
      if (m_palette != null)
      {
        m_palette.UpdateValidSteps();
      }
    }


    /// <summary>
    ///   Mouse has been moved to over different surface series cell.
    /// </summary>
    [Description("Mouse has been moved to over different surface series cell.")]
    public virtual event MouseTraceCellChangedHandler MouseTraceCellChanged;


    public virtual void CreateNewDataArray(int sizeX, int sizeZ)
    {
      // X and Z start at 0. Only the height and the color are initialized.
      m_data = new SurfacePoint[sizeX, sizeZ];
      Color fillColor = ConversionRoutines.ToColor(this.m_baseColor);

      for (int i = 0; i < sizeZ; i++)
      {
        for (int j = 0; j < sizeX; j++)
        {
          m_data[j, i].Y = m_dInitialValue;
          m_data[j, i].Color = fillColor;
        }
      }

      this.m_iSizeX = sizeX;
      this.m_iSizeZ = sizeZ;

      m_bMinMaxCalculated = false;
      IZ = true;
    }


    /// <summary>
    /// Creates the specified grid size.
    /// The new array is filled with old array data within defined intervals.
    /// </summary>
    /// <param name="sizeX">The grid size x.</param>
    /// <param name="sizeZ">The grid size z.</param>
    private void ResizeDataArray(int sizeX, int sizeZ)
    {
      int oldX = 0;
      int oldZ = 0;

      // Resize ordinary Y value array.
      if (m_data != null)
      {
        oldX = m_data.GetLength(0);
        oldZ = m_data.GetLength(1);
      }

      if (sizeX == oldX && sizeZ == oldZ)
      {
        return;
      }

      // The temporary array has the old size, and only the part overlapping the new size is copied
      // into it.
      SurfacePoint[,] oldData = new SurfacePoint[oldX, oldZ];

      // Copy current grid data.
      int minimumOldZSize = sizeZ;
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

      CreateNewDataArray(sizeX, sizeZ);

      // Transfer old Y values.
      for (int y = 0; y < minimumOldZSize; y++)
      {
        for (int x = 0; x < minimumOldXSize; x++)
        {
          m_data[x, y].Y = oldData[x, y].Y;
        }
      }

      // Transfer XZ data for non-grid surface.
      if (this is SurfaceMeshSeries3D || this is WaterfallSeries3D)
      {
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

      if (m_data == null)
      {
        CreateNewDataArray(sizeX, sizeZ);
      }
      else
      {
        ResizeDataArray(sizeX, sizeZ);
      }

      // The size fields are read back from the array, because CreateNewDataArray also sets them.
      if (m_data != null)
      {
        m_iSizeX = m_data.GetLength(0);
        m_iSizeZ = m_data.GetLength(1);
      }

      if (m_iSizeX != oldXSize || m_iSizeZ != oldZSize)
      {
        IZ = true;
        ChildPropertyChanged(this, this, 32, "");
      }
    }


    protected void DisposeStaticBuffers(bool disposeVertexBuffers, bool disposeIndexBuffers, bool disposeSurfaceCache)
    {
      // The renderer's buffers go back to it; the draw data made in GHC is disposed with them.
      if (disposeVertexBuffers)
      {
        if (O != null && O.m_rd != null)
        {
          O.m_rd.DisposeVertexBuffer(ref YMB);
          O.m_rd.DisposeVertexBuffer(ref FNB);
        }
        DrawData.DisposeAndNull(ref TMB);
        DrawData.DisposeAndNull(ref UMB);
      }

      if (disposeIndexBuffers && O != null && O.m_rd != null)
      {
        O.m_rd.DisposeIndexBuffer(ref ZMB);
      }

      if (disposeSurfaceCache)
      {
        DrawData.DisposeAndNull(ref ANB);
      }
    }


    /// <summary>
    /// Force regeneration of rendering data on next render cycle. This must be called if direct data values are manipulated.
    /// </summary>
    public void RefreshRenderingData()
    {
      IZ = true;
    }

    public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
    {
      // Palette changed?
      if ((flags & 4096) == 4096)
      {
        // Update palette references.
        this.m_palette.UpdateValidSteps();
      }

      // Force re-render surface content and vertex data.
      flags |= 32;
      flags |= 64;

      base.ChildPropertyChanged(this, source, flags, param);
    }


    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool bChanged = base.SetSubNodeOwners(ownerNode);

      // These sub-objects are assumed to be non-null. The setters above recreate them when null is
      // assigned.
      bChanged |= this.m_palette.SetSubNodeOwners(this);
      bChanged |= this.m_lineStyleWireframe.SetSubNodeOwners(this);
      bChanged |= this.m_wireframeOffset.SetSubNodeOwners(this);
      bChanged |= this.m_title.SetSubNodeOwners(this);

      if (m_bitmapFill != null)
      {
        bChanged |= m_bitmapFill.SetSubNodeOwners(this);
      }

      return bChanged;
    }


    public bool CheckSurfaceSizeForGPU(int gridSizeX, int gridSizeZ)
    {
      // Example: a 100x100 grid has 2 * 99 * 99 = 19602 triangles and 58806 indices, which must
      // fit within the device's per-batch maximum.
      int iTriangleCount = 2 * (gridSizeX - 1) * (gridSizeZ - 1);
      int iIndexCount = iTriangleCount * 3;

      // Without the chart, engine parameters can't be accessed.
      if (this.O == null || this.O.m_rd == null)
      {
        return false;
      }

      int iMaximumIndicesPerBatch = this.O.m_rd.IndexBufferMaxSize();
      return iMaximumIndicesPerBatch >= iIndexCount;
    }


    public bool IsMouseOver(int x, int y, out int hitColumnIndex, out int hitRowIndex)
    {
      hitColumnIndex = -1;
      hitRowIndex = -1;

      if (O == null || O.RB == null)
      {
        return false;
      }

      Ray ray = O.RB.VVD(new SharpDX.Vector2(x, y));
      float fHitDistance;

      return SQB(x, y, ray, out fHitDistance, out hitColumnIndex, out hitRowIndex);
    }


    internal override bool NGC(int x, int y, Ray mouseRay, out float hitDistance, bool option = false)
    {
      // CAB controls whether the hit is kept in LBB/MBB. When it is set, the indices are thrown
      // away.
      if (CAB)
      {
        int numColumnHitIndex = -1;
        int iLocalRowHitIndex = -1;
        return SQB(x, y, mouseRay, out hitDistance, out numColumnHitIndex, out iLocalRowHitIndex);
      }
      else
      {
        return SQB(x, y, mouseRay, out hitDistance, out LBB, out MBB);
      }
    }


    /// <summary>
    /// Hit test of the mouse ray against the surface's triangles, through the renderer (cells of two triangles,
    /// six indices each, row by row).
    /// </summary>
    internal bool SQB(int x, int y, Ray mouseRay, out float hitDistance, out int hitColumnIndex, out int hitRowIndex)
    {
      hitDistance = -1;
      hitColumnIndex = -1;
      hitRowIndex = -1;
      if (O == null || O.m_rd == null || TMB == null || m_data == null || m_data.GetLength(0) < 2)
      {
        return false;
      }

      O.m_rd.IsMouseOverSurfaceSeries3D(TMB, x, y, mouseRay, (m_data.GetLength(0) - 1) * 6, out hitDistance, out hitColumnIndex, out hitRowIndex);
      return !float.IsNaN(hitDistance) && hitColumnIndex >= 0 && hitRowIndex >= 0;
    }


    public unsafe bool SetHeightDataFromBitmap(double xMin, double xMax, double yMin, double yMax, double zMin,
                            double zMax, Bitmap bitmapIn, BitmapAntialiasOptions options, bool setNegativeInfinityForAlpha0)
    {
      if (bitmapIn == null)
      {
        return false;
      }

      // Clone bitmap to 32bppArgb format if needed.
      Bitmap bitmap = bitmapIn;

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

      if (gridSizeX < 2 || gridSizeZ < 2)
      {
        return false;
      }

      // Update grid to match the bitmap pixel column/row count.
      if (this is SurfaceGridSeries3D)
      {
        ((SurfaceGridSeries3D)this).SetRangesXZ(xMin, xMax, zMin, zMax);
      }

      System.Drawing.Imaging.BitmapData bmData;
      byte* scan0;
      int iStride, iBitmapDataIndex;
      byte b, g, r, a;

      // The lock covers only the swap of the array and its size fields. The bitmap conversion
      // above runs outside it.
      lock (this.m_lockData)
      {
        m_data = new SurfacePoint[gridSizeX, gridSizeZ];

        // Lock map bitmap data, retrieve surface color and height.
        bmData = bitmap.LockBits(new Rectangle(0, 0, gridSizeX, gridSizeZ), System.Drawing.Imaging.ImageLockMode.ReadOnly,
                                  System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        scan0 = (byte*)bmData.Scan0;
        iStride = bmData.Stride;  // Pixel data row width in bytes.

        // Bitmap rows run top to bottom, but grid rows run from zMin upward. Pixel row z is
        // therefore stored in grid row size-1-z, so the image is not flipped vertically.
        int bitmapRow = gridSizeZ - 1;

        double fx = 0; double fy = 0; double fz = 0;

        for (int z = 0; z < gridSizeZ; z++)
        {
          fz = zMin + (zMax - zMin) * bitmapRow / (gridSizeZ - 1);

          for (int x = 0; x < gridSizeX; x++)
          {
            fx = xMin + (xMax - xMin) * x / (gridSizeX - 1);

            // The stride is used rather than width*4 because rows can be padded. The bytes of a
            // 32bppArgb pixel are read in memory order B, G, R, A.
            iBitmapDataIndex = z * iStride + x * 4;  // 0 <= x < szBitmapWidth, 0 <= z < szBitmapHeight.
            b = scan0[iBitmapDataIndex + 0];
            g = scan0[iBitmapDataIndex + 1];
            r = scan0[iBitmapDataIndex + 2];
            a = scan0[iBitmapDataIndex + 3];

            if (a == 0 && setNegativeInfinityForAlpha0 == true)
            {
              fy = double.NegativeInfinity;
            }
            else
            {
              // Height scales with the average of R, G and B. Example: yMin 0, yMax 10 and pixel
              // (255,0,0) give 10 * 255/765 ≈ 3.33.
              fy = yMin + (yMax - yMin) * (r + b + g) / (255 * 3);
            }

            m_data[x, bitmapRow] = new SurfacePoint(fx, fy, fz, Color.FromArgb(a, r, g, b));
          }

          bitmapRow--;
        }

        bitmap.UnlockBits(bmData);

        this.m_iSizeX = gridSizeX;
        this.m_iSizeZ = gridSizeZ;
        this.m_bMinMaxCalculated = false;
      }

      this.ChildPropertyChanged(this, this, 32, "");
      return true;
    }


    internal override bool EFC(System.Windows.Forms.MouseEventArgs args, MouseEventType evtType, Ray ray, MB mode)
    {
      // The previous cell is stored before the base handler runs, because hit testing there may
      // overwrite LBB/MBB. HandleMouseOver then compares against it.
      this.m_iPreviousTraceColumn = LBB;
      this.m_iPreviousTraceRow = MBB;

      if (m_bTraceMouseCell == true)
      {
        // Cell tracing forces the mode that fills the cell indices.
        mode = MB.F;
      }

      CAB = false;
      return base.EFC(args, evtType, ray, mode);
    }


    protected override void HandleMouseOver()
    {
      base.HandleMouseOver();

      // The event fires only when the traced column or row actually changed.
      if (LBB != m_iPreviousTraceColumn || MBB != m_iPreviousTraceRow)
      {
        if (this.MouseTraceCellChanged != null && O != null)
        {
          O.QNC(this.MouseTraceCellChanged, new object[]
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
        return m_data.Length;
      }

      return 0;
    }


    internal override PointDouble3D NHC(int index)
    {
      if (m_data != null && 0 < m_data.GetLength(0))
      {
        int iNumCols = m_data.GetLength(0);
        // A flat index is taken as row-major over the columns. Example with 4 columns: index 9 is
        // column 1, row 2.
        int iRealCol = index%iNumCols;
        int iRealRow = index/iNumCols;

        return new PointDouble3D(m_data[iRealCol, iRealRow].X, m_data[iRealCol, iRealRow].Y, m_data[iRealCol, iRealRow].Z);
      }

      return new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
    }


    internal static IntensityFillStyle WCE(SurfaceFillStyle fillStyle)
    {
      switch (fillStyle)
      {
        case SurfaceFillStyle.Bitmap:
          return IntensityFillStyle.None;
        case SurfaceFillStyle.FromSurfacePoints:
          return IntensityFillStyle.FromSurfacePoints;
        case SurfaceFillStyle.None:
          return IntensityFillStyle.None;
        case SurfaceFillStyle.PalettedByY:
          return IntensityFillStyle.Paletted;
        case SurfaceFillStyle.Toned:
          return IntensityFillStyle.Toned;
      }
      return IntensityFillStyle.None;
    }


    internal static SurfaceFillStyle WCE(IntensityFillStyle fillStyle)
    {
      switch (fillStyle)
      {
        case IntensityFillStyle.FromSurfacePoints:
          return SurfaceFillStyle.FromSurfacePoints;
        case IntensityFillStyle.None:
          return SurfaceFillStyle.None;
        case IntensityFillStyle.Paletted:
          return SurfaceFillStyle.PalettedByY;
        case IntensityFillStyle.Toned:
          return SurfaceFillStyle.Toned;
      }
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

          string[] strValues = strLine.Split(cSeparatorChar);
          if (strValues.Length != 4)
          {
            return false;
          }
          // Each header field has a two-character prefix and one trailing character around the
          // count, and these are stripped before parsing. The third field holds the Z count.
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
            if (xyzRGB.Length != 4)
            {
              dataReadSuccess = false;
              break;
            }

            int iRGB = int.Parse(xyzRGB[3]);

            SurfacePoint dataPoint = new SurfacePoint();
            dataPoint.X = ChartTools.ParseDouble(xyzRGB[0], cDecimalChar);
            dataPoint.Y = ChartTools.ParseDouble(xyzRGB[1], cDecimalChar);
            dataPoint.Z = ChartTools.ParseDouble(xyzRGB[2], cDecimalChar);
            // The stored integer is read as ARGB packed high to low, as SaveToCSV writes it.
            // Example: 0x80FF0000 gives alpha 0x80 and red 0xFF.
            dataPoint.Color = Color.FromArgb((byte)(iRGB >> 24), (byte)(iRGB >> 16), (byte)(iRGB >> 8), (byte)iRGB);

            surfaceDataPoints.Add(dataPoint);
            strLine = sr.ReadLine();
          }
        }
      }
      catch
      {
        dataReadSuccess = false;
      }

      if (dataReadSuccess == true)
      {
        // The point count must equal the header's X*Z. If it does not, the load fails and the
        // current Data and size fields are kept.
        if (iCountX * iCountZ != surfaceDataPoints.Count)
        {
          return false;
        }

        int i = 0;
        SurfacePoint[,] surfaceGridData = new SurfacePoint[iCountX, iCountZ];

        for (int z = 0; z < iCountZ; z++)
        {
          for (int x = 0; x < iCountX; x++)
          {
            surfaceGridData[x, z] = surfaceDataPoints[i];
            i++;
          }
        }
        // Setting Data updates the size fields and raises the change notification.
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
      if (File.Exists(fileName) == true)
      {
        // An existing file is removed first. If creating the file throws, the exception is not
        // caught and escapes to the caller.
        File.Delete(fileName);
      }

      bool bSuccess = false;
      using (StreamWriter writer = File.CreateText(fileName))
      {
        if (m_data != null)
        {
          char cSeparatorChar, cDecimalChar;
          ChartTools.M(separator, out cSeparatorChar, out cDecimalChar);

          // Data count header.
          writer.WriteLine(TI.B(39413) + m_iSizeX.ToString() + TI.B(14472) + cSeparatorChar +
                            TI.B(39011) + cSeparatorChar +
                            TI.B(39418) + m_iSizeZ.ToString() + TI.B(14472) + cSeparatorChar +
                            TI.B(39042));

          for (int z = 0; z < m_iSizeZ; z++)
          {
            for (int x = 0; x < m_iSizeX; x++)
            {
              SurfacePoint dataPoint = m_data[x, z];
              string strFormat = TI.B(39014) + cSeparatorChar + TI.B(39021) + cSeparatorChar + TI.B(39028) + cSeparatorChar +
                                 TI.B(39035);
              string strLine = String.Format(strFormat, ChartTools.RepDouble(dataPoint.X, cDecimalChar), ChartTools.RepDouble(dataPoint.Y, cDecimalChar),
                                              ChartTools.RepDouble(dataPoint.Z, cDecimalChar), ConversionRoutines.ToArgb(dataPoint.Color));
              writer.WriteLine(strLine);
            }
          }
        }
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
        m_data = value;

        // The grid places its points from its ranges again before the next build.
        if (this is SurfaceGridSeries3D)
        {
          ((SurfaceGridSeries3D)this).m_bDataScrolled = true;
        }

        this.m_bMinMaxCalculated = false;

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


    [Description("Trace the surface cell mouse is over."), DefaultValue(true)]
    public bool TraceMouseCell
    {
      get { return m_bTraceMouseCell; }
      set
      {
        m_bTraceMouseCell = value;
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

        if (m_data == null)
        {
          CreateNewDataArray(value, m_iSizeZ);
        }
        else
        {
          ResizeDataArray(value, m_iSizeZ);
        }

        // The array here is never null, because one of the two branches above has just created or
        // resized it.
        m_iSizeX = m_data.GetLength(0);

        // The grid places its points from its ranges again before the next build.
        if (this is SurfaceGridSeries3D)
        {
          ((SurfaceGridSeries3D)this).m_bDataScrolled = true;
        }

        if (m_iSizeX != oldXSize)
        {
          IZ = true;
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
          CreateNewDataArray(m_iSizeX, value);
        }
        else
        {
          ResizeDataArray(m_iSizeX, value);
        }

        // This is reset first so that a null array leaves the size at 0.
        m_iSizeZ = 0;
        if (m_data != null)
        {
          m_iSizeZ = m_data.GetLength(1);
        }

        // The grid places its points from its ranges again before the next build.
        if (this is SurfaceGridSeries3D)
        {
          ((SurfaceGridSeries3D)this).m_bDataScrolled = true;
        }

        if (m_iSizeZ != oldSizeZ)
        {
          IZ = true;
          m_bMinMaxCalculated = false;
          ChildPropertyChanged(this, this, 32, "");
        }
      }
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
    // drawing code. Each derived series answers these questions about its drawing style under its own build's names
    // (the grid IsWireframeOptimized, IsFastContourMode, ...; the mesh IsDrawLines, IsDrawContourLines, ...; the
    // waterfall PHC, SHC, ...). The base answers a name a series does not override from the wireframe type they share
    // or from the series' other name of the same question, so every series answers every name.

    /// <summary>Smooth shading (normals per vertex): the grid answers it, the mesh through ProvideNormals.</summary>
    internal virtual bool AllowSmoothShading()
    {
      return ProvideNormals();
    }

    /// <summary>The wireframe is drawn as lines.</summary>
    internal virtual bool IsWireframeOptimized()
    {
      return m_wireframeType == SurfaceWireframeType3D.Wireframe || m_wireframeType == SurfaceWireframeType3D.WireframePalettedByY
        || m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType3D.WireframePalettedByValue;
    }

    /// <summary>The wireframe or dots take the source points' colours.</summary>
    internal virtual bool IsSourcePointColored()
    {
      return m_wireframeType == SurfaceWireframeType3D.WireframeSourcePointColored || m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored;
    }

    /// <summary>The wireframe is drawn as dots.</summary>
    internal virtual bool IsDotsOptimized()
    {
      return m_wireframeType == SurfaceWireframeType3D.Dots || m_wireframeType == SurfaceWireframeType3D.DotsPalettedByY
        || m_wireframeType == SurfaceWireframeType3D.DotsSourcePointColored || m_wireframeType == SurfaceWireframeType3D.DotsPalettedByValue;
    }

    /// <summary>Fast contour zones (colour or paletted): the mesh answers through IsDrawContourLines.</summary>
    internal virtual bool IsFastContourMode()
    {
      return IsDrawContourLines();
    }

    /// <summary>Contour lines (by Y or by value): the mesh answers through IsCustomContourLines.</summary>
    internal virtual bool IsContourLineMode()
    {
      return IsCustomContourLines();
    }

    /// <summary>Contour lines by Y: the mesh answers through IsYCustomContourLines.</summary>
    internal virtual bool IsContourLineByY()
    {
      return IsYCustomContourLines();
    }

    /// <summary>The contour zones or lines take the palette's colours: the mesh answers through IsPalettedContourLines.</summary>
    internal virtual bool IsPalettedZoneFill()
    {
      return IsPalettedContourLines();
    }

    /// <summary>Normals for smooth shading: the mesh answers it.</summary>
    internal virtual bool ProvideNormals()
    {
      // The grid asks AllowSmoothShading (its override) and a waterfall builds its normals itself, so no series without an override reaches this.
      return false;
    }

    /// <summary>The wireframe is drawn as lines (the grid's IsWireframeOptimized).</summary>
    internal virtual bool IsDrawLines()
    {
      return IsWireframeOptimized();
    }

    /// <summary>The wireframe or dots take the source points' colours (the grid's IsSourcePointColored).</summary>
    internal virtual bool IsPerPointLinesColor()
    {
      return IsSourcePointColored();
    }

    /// <summary>The wireframe is drawn as dots (the grid's IsDotsOptimized).</summary>
    internal virtual bool IsDrawDots()
    {
      return IsDotsOptimized();
    }

    internal virtual bool IsDrawContourLines()
    {
      // Fast contour zones: the grid answers IsFastContourMode and the waterfall SHC (their overrides), the mesh this; nothing asks a grid or waterfall this name.
      return false;
    }

    internal virtual bool IsCustomContourLines()
    {
      // Contour lines: the grid answers IsContourLineMode, the mesh this; a waterfall has contour zones only (WaterfallContourLineType), never lines.
      return false;
    }

    internal virtual bool IsYCustomContourLines()
    {
      // Contour lines by Y: the grid answers IsContourLineByY, the mesh this; a waterfall draws no contour lines.
      return false;
    }

    internal virtual bool IsPalettedContourLines()
    {
      // Paletted contours: the grid answers IsPalettedZoneFill, the waterfall VHC and the mesh this; nothing asks a grid or waterfall this name.
      return false;
    }

    /// <summary>The wireframe is drawn as lines (the waterfall's name).</summary>
    internal virtual bool PHC()
    {
      return IsDrawLines();
    }

    /// <summary>The wireframe takes the source points' colours (the waterfall's name).</summary>
    internal virtual bool QHC()
    {
      return IsPerPointLinesColor();
    }

    /// <summary>Fast contour zones (the waterfall's name; the frame asks it).</summary>
    internal virtual bool SHC()
    {
      return IsFastContourMode();
    }

    /// <summary>The contours take the palette's colours (the waterfall's name; the frame asks it).</summary>
    internal virtual bool VHC()
    {
      return IsPalettedZoneFill();
    }

    /// <summary>Contour lines along the grid lines (the frame draws the series' contour lines, VMB).</summary>
    internal virtual bool THC()
    {
      return IsContourLineMode();
    }

    /// <summary>Regular wireframe (drawn with wide lines when the line is wider than one pixel).</summary>
    internal virtual bool RHC()
    {
      return PHC();
    }

    /// <summary>Prepares the data before the geometry is built.</summary>
    internal virtual void PrepareData()
    {
      // A mesh's and a waterfall's points carry their own X and Z; only the grid places its points from its ranges (its override), so the base has nothing to prepare.
    }

    /// <summary>
    /// Builds the surface's geometry through the rendering engine: the surface (TMB, its cache ANB and static
    /// buffers) and, where the series draws one, the wireframe or dots (UMB). The points go to the engine in world
    /// coordinates, one array per column; colours and texture coordinates row by row (column + row * columns).
    /// </summary>
    internal virtual void GHC()
    {
      // Static buffers and the contour lines made from the old data are released before any early return, so empty data
      // leaves nothing stale on screen.
      DisposeStaticBuffers(true, true, true);
      FreeLightSlice();

      if (O == null || O.m_rd == null)
        return;

      if (ZY == null || AZ == null || BZ == null)
        YEC(M);

      View3D view = M as View3D;
      if (view == null)
        return;

      PrepareData();

      if (m_data == null)
        return;

      int columns = m_data.GetLength(0);
      int rows = m_data.GetLength(1);
      m_bMinMaxCalculated = false;

      // Fewer than 2 columns or rows give no cell: nothing is drawn.
      if (columns < 2 || rows < 2)
      {
        IZ = false;
        return;
      }

      Vector3[][] gridCoords = view.CreateSurfaceVectors(m_data, this);

      int[] pointColors = null;
      if (m_fillStyle == SurfaceFillStyle.FromSurfacePoints || IsSourcePointColored() || IsPerPointLinesColor())
      {
        pointColors = new int[columns * rows];
        for (int row = 0; row < rows; row++)
          for (int column = 0; column < columns; column++)
            pointColors[column + row * columns] = m_data[column, row].Color.ToArgb();
      }

      SharpDX.Vector2[][] textureVectors = null;
      if (m_fillStyle == SurfaceFillStyle.Bitmap && m_bitmapFill != null)
      {
        // Texture coordinates span 0..1 across the grid; a mirrored direction is measured from the far edge.
        textureVectors = new SharpDX.Vector2[columns][];
        for (int column = 0; column < columns; column++)
        {
          textureVectors[column] = new SharpDX.Vector2[rows];
          for (int row = 0; row < rows; row++)
          {
            float u = (float)column / (columns - 1);
            float v = (float)row / (rows - 1);
            textureVectors[column][row] = new SharpDX.Vector2(m_bitmapFill.m_bMirrorHorizontal ? 1 - u : u, m_bitmapFill.m_bMirrorVertical ? v : 1 - v);
          }
        }
      }

      bool useVertexBuffers = CheckSurfaceSizeForGPU(columns, rows);
      int triangleCount = 2 * (columns - 1) * (rows - 1);
      byte imageAlpha = m_bitmapFill != null ? m_bitmapFill.m_btImageAlpha : (byte)255;
      O.m_rd.MakeSurfaceSeriesDrawData3D(ref TMB, ref ANB, (RenderingEngineBase.SurfaceFillStyle)m_fillStyle, columns * rows,
        m_baseColor, null, imageAlpha, false, false, columns, rows, ref gridCoords, ref pointColors, textureVectors,
        triangleCount, useVertexBuffers, ref m_iCacheSurfaceSizeX, ref m_iCacheSurfaceSizeZ, ref m_iSizeX, ref m_iSizeZ,
        m_bPrimarySurfaceSideLit, BZ != null && BZ.m_bReversed, m_bSuppressLighting, true, AllowSmoothShading(),
        ref YMB, ref ZMB, ref DNB, null);

      if (IsWireframeOptimized() || IsDotsOptimized() || IsDrawLines() || IsDrawDots())
      {
        SharpDX.Vector3 wireframeOffset = new SharpDX.Vector3(m_wireframeOffset.m_fX, m_wireframeOffset.m_fY, m_wireframeOffset.m_fZ);
        O.m_rd.MakeSurfaceSeriesWireFrameDrawData3D(columns, rows, ref UMB, ref gridCoords, ref pointColors,
          m_lineStyleWireframe.m_enumLineOptimization, m_lineStyleWireframe.m_color.ToArgb(), m_lineStyleWireframe.m_fWidth,
          m_lineStyleWireframe.m_enumPattern, m_lineStyleWireframe.m_iPatternScale, wireframeOffset,
          IsSourcePointColored() || IsPerPointLinesColor(), false, null);
      }

      // Cleared only after the draw data is built; the early returns above leave it set.
      IZ = false;
    }

    /// <summary>Grid size the engine's cached surface was made for.</summary>
    [NonSerialized]
    internal int m_iCacheSurfaceSizeX;
    [NonSerialized]
    internal int m_iCacheSurfaceSizeZ;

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

    /// <summary>The contour lines' shared mesh along the other grid direction, and its placements per level.</summary>
    [NonSerialized]
    internal object WMB;
    [NonSerialized]
    internal SharpDX.Matrix[][] XMB;

    /// <summary>The view the series belongs to.</summary>
    internal View3D View3D
    {
      get { return M as View3D; }
    }

    /// <summary>Frees the contour lines' draw data, which depends on the Y axis.</summary>
    internal void FreeLightSlice()
    {
      if (VMB != null)
      {
        for (int i = 0; i < VMB.Length; i++)
          DrawData.DisposeAndNull(ref VMB[i]);
        VMB = null;
      }
      DrawData.DisposeAndNull(ref WMB);
      XMB = null;
    }

    /// <summary>The texture coordinates follow the axes: the geometry is built again before the next frame.</summary>
    internal void RecalculateTextureCoordinates()
    {
      IZ = true;
    }

    /// <summary>The primary (front) side of the surface is lit.</summary>
    internal bool ENB = true;

    /// <summary>The wireframe is drawn through the surface (without the depth test).</summary>
    internal bool HNB
    {
      get { return m_bDrawWireframeThrough; }
      set { m_bDrawWireframeThrough = value; }
    }

    /// <summary>The primary (top) side is lit, under the mesh series' name.</summary>
    internal bool m_bLightTopSide
    {
      get { return m_bPrimarySurfaceSideLit; }
      set { m_bPrimarySurfaceSideLit = value; }
    }

    /// <summary>The geometry is built again before the next frame (IZ), under the mesh series' name.</summary>
    internal bool requireGxUpdatedData
    {
      get { return IZ; }
      set { IZ = value; }
    }

    /// <summary>The chart, under the mesh series' name.</summary>
    internal LightningChartUltimate owner
    {
      get { return O; }
    }

    /// <summary>Reports a change of the series, under the mesh series' name.</summary>
    internal void RaiseChanged(object sender, object item, ChangeFlags flags, string name)
    {
      ChildPropertyChanged(sender, item, flags, name);
    }
    #endregion
  }
}

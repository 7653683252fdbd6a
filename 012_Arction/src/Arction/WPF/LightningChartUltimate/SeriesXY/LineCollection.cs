using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Titles;

namespace Arction.Wpf.Charting.SeriesXY
{
  /// <summary>
  /// Line collection. Just a bunch of lines, going from point A to B. This is not a polyline. 
  /// </summary>
  [Serializable]
  [Description("Line collection. Just a bunch of lines, going from point A to B. This is not a polyline. ")]
  public partial class LineCollection : SeriesBaseXY
  {
    // Written from the callers: set while the collection is highlighted (012's letter).
    internal bool SE;

    #region Variables

    //do not serialize this variable.
    [NonSerialized]
    private object m_criticalSectionData = new object();

    [NonSerialized]
    internal LineList NHB;
    [NonSerialized]
    internal LineList OHB;
    [NonSerialized]
    internal LineListDx11 PHB;
    [NonSerialized]
    internal LineListDx11 QHB;

    [NonSerialized]
    internal bool RHB = true;
    [NonSerialized]
    internal bool SHB = true;

    [NonSerialized]
    internal LineList m_vb0;
    [NonSerialized]
    internal LineList m_vb1;

    //text
    internal SeriesTitle m_title;

    //properties
    internal LineStyle m_lineStyle;
    internal SegmentLine[] m_aLineSegments = new SegmentLine[0];
    internal bool m_bBehind;
    internal LineSeriesStat m_stat = new LineSeriesStat();

    #endregion

    #region Constructors

    /// <summary>
    /// Creates instance of LineCollection.
    /// </summary>
    public LineCollection()
      : base()
    {
      Construct();
    }

    /// <summary>
    /// Creates instance of LineCollection.
    /// </summary>
    /// <param name="owner">ViewXY owner.</param>
    /// <param name="axisX">X-axis.</param>
    /// <param name="axisY">Y-axis.</param>
    public LineCollection(ViewXY owner, AxisX axisX, AxisY axisY)
      : base(owner)
    {
      m_axisYbottom = axisY;
      m_axisX = axisX;
      // The axes are assigned before Construct so anything it triggers already sees them.
      PVB(owner);
      Construct();
    }

    #endregion


    #region Dependency properties

    /// <summary>
    /// Gets or sets series title. This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(SeriesTitle), typeof(LineCollection),
        new PropertyMetadata(null, new PropertyChangedCallback(TitleChanged)));
    /// <summary>
    /// Gets or sets series title. This is a dependency property.
    /// </summary>
    [Description("Gets or sets series title. This is a dependency property.")]
    public SeriesTitle Title
    {
      get
      {
        return (SeriesTitle)this.GetValue(TitleProperty);
      }
      set
      {
        this.SetValue(TitleProperty, value);
      }
    }
    internal static void TitleChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      LineCollection _owner = (LineCollection)d;
      SeriesTitle new_val = (SeriesTitle)e.NewValue;
      // A null title is replaced by a freshly created default in SetTitle, so m_title is never
      // left null after a change.
      if (_owner.m_title != new_val)
      {
        _owner.SetTitle(new_val);
        _owner.FQB(SeriesInvalidateFlags.Cosmetic);
      }
    }

    /// <summary>
    /// Gets or sets line style. This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty LineStyleProperty =
        DependencyProperty.Register("LineStyle", typeof(LineStyle), typeof(LineCollection),
        new PropertyMetadata(null, new PropertyChangedCallback(LineStyleChanged)));
    /// <summary>
    /// Gets or sets line style. This is a dependency property.
    /// </summary>
    [Description("Gets or sets line style. This is a dependency property.")]
    public virtual LineStyle LineStyle
    {
      get
      {
        return (LineStyle)this.GetValue(LineStyleProperty);
      }
      set
      {
        this.SetValue(LineStyleProperty, value);
      }
    }
    internal static void LineStyleChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      LineCollection _owner = (LineCollection)d;
      LineStyle new_val = (LineStyle)e.NewValue;
      // A line style change invalidates data rather than cosmetics because the geometry bakes in
      // width, pattern and colour.
      if (_owner.m_lineStyle != new_val)
      {
        _owner.SetLineStyle(new_val);
        _owner.FQB(SeriesInvalidateFlags.Data);
      }
    }

    /// <summary>
    /// Gets or sets line segments. This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty LinesProperty =
        DependencyProperty.Register("Lines", typeof(SegmentLine[]), typeof(LineCollection),
        new PropertyMetadata(null, new PropertyChangedCallback(LinesChanged)));
    /// <summary>
    /// Gets or sets line segments. This is a dependency property.
    /// </summary>
    [Description("Gets or sets line segments. This is a dependency property.")]
    public SegmentLine[] Lines
    {
      get
      {
        return (SegmentLine[])this.GetValue(LinesProperty);
      }
      set
      {
        this.SetValue(LinesProperty, value);
      }
    }
    internal static void LinesChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      LineCollection _owner = (LineCollection)d;
      SegmentLine[] new_val = (SegmentLine[])e.NewValue;
      // The segment array is swapped and the statistics rebuilt under the data lock, so a reader
      // holding the same lock never sees the new array paired with the old statistics.
      // Invalidation runs after the lock is released.
      lock (_owner.m_criticalSectionData)
      {
        // Identity check only. Setting the same array instance again after editing its elements in
        // place returns here, so neither statistics nor drawing are refreshed; InvalidateData
        // handles that case.
        if (_owner.m_aLineSegments == new_val)
        {
          return;
        }
        _owner.m_aLineSegments = new_val;
        _owner.HGD();
      }
      _owner.FQB(SeriesInvalidateFlags.Data);
    }

    /// <summary>
    /// Gets statistics of the series. This is a dependency property.
    /// </summary>
    public static readonly DependencyProperty StatisticsProperty =
      DependencyProperty.Register("Statistics", typeof(LineSeriesStat), typeof(LineCollection),
      new PropertyMetadata(new LineSeriesStat(), new PropertyChangedCallback(MouseItemBase.ReadOnlyChanged)));
    /// <summary>
    /// Gets statistics of the series. This is a dependency property.
    /// </summary>
    [Description("Gets statistics of the series. This is a dependency property.")]
    public LineSeriesStat Statistics
    {
      get { return (LineSeriesStat)GetValue(StatisticsProperty); }
    }

    /// <summary>
    /// LineCollection can be drawn behind bars.
    /// </summary>
    public static readonly DependencyProperty BehindProperty =
        DependencyProperty.Register("Behind", typeof(bool), typeof(LineCollection),
        new PropertyMetadata(false, new PropertyChangedCallback(BehindChanged)));
    /// <summary>
    /// LineCollection will be drawn behind bars.
    /// </summary>
    [Description("LineCollection will be drawn behind bars.")]
    [System.ComponentModel.DefaultValue(false)]
    public bool Behind
    {
      get
      {
        return (bool)this.GetValue(BehindProperty);
      }
      set
      {
        this.SetValue(BehindProperty, value);
      }
    }
    internal static void BehindChanged(DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      LineCollection _owner = (LineCollection)d;
      bool new_val = (bool)e.NewValue;
      if (_owner.m_bBehind != new_val)
      {
        _owner.m_bBehind = new_val;
        _owner.FQB(SeriesInvalidateFlags.Cosmetic);
      }
    }

    #endregion

    /// <summary>
    ///   When implemented in a derived class, creates a new instance of the <see
    ///   cref="T:System.Windows.Freezable"/> derived class.
    /// </summary>
    /// <returns>
    ///   The new instance.
    /// </returns>
    protected override Freezable CreateInstanceCore()
    {
      // Freezable cloning needs a parameterless instance; the axes and owner are not carried over
      // here.
      return new LineCollection();
    }

    /// <summary>
    /// Common init (before DP default values are modified).
    /// </summary>
    protected override void Construct()
    {
      // The style and title are created after base init and before statistics are published,
      // because CreateTitle and CreateLineStyle push values into dependency properties this
      // instance owns.
      base.Construct();
      CreateLineStyle();
      CreateTitle();

      // The statistics start invalid until HGD runs over real segments.
      m_stat.StatDataValid = false;
      SetCurrentValue(StatisticsProperty, m_stat);
    }

    #region Create new objects

    private void CreateTitle()
    {
      m_title = new SeriesTitle(this);
      m_title.m_shadow.SetSubNodeOwners(m_title);
      m_title.m_bLimitInsideGraphMargins = true;
      SetCurrentValue(TitleProperty, m_title);
    }
    private void CreateLineStyle()
    {
      m_lineStyle = new LineStyle(this);
      m_lineStyle.m_color = System.Drawing.Color.Black;
      m_lineStyle.m_fWidth = 2;
      m_lineStyle.m_enumAntiAliasing = LineAntialias.Normal;
      SetCurrentValue(LineStyleProperty, m_lineStyle);
    }

    #endregion

    /// <summary>
    /// The legend text comes from the title. The return value says whether the series appears in
    /// the legend at all.
    /// </summary>
    internal override bool VOB(out string strText)
    {
      //text in the legendbox
      strText = m_title.m_strTitleText;

      //show in the legendbox
      return m_bShowInLegendBox;
    }
    internal override System.Drawing.Color WOB()
    {
      return m_title.m_color;
    }

    #region Draw

    private void SetTitle(SeriesTitle new_title)
    {
      m_title = new_title;
      if (m_title != null)
      {
        m_title.SetSubNodeOwners(this);
      }
      else
      {
        // CreateTitle stores the new title back into TitleProperty, which re-enters TitleChanged.
        // That call does nothing because m_title already equals the new value.
        CreateTitle();
      }
    }
    private void SetLineStyle(LineStyle new_style)
    {
      m_lineStyle = new_style;
      if (m_lineStyle != null)
      {
        m_lineStyle.SetSubNodeOwners(this);
      }
      else
      {
        // CreateLineStyle writes the default back into LineStyleProperty. The callback then sees
        // m_lineStyle already equal and stops.
        CreateLineStyle();
      }
    }

    #endregion

    #region Mouse over

    /// <summary>
    /// Determines whether the specified location is hot (within the series) or not.
    /// </summary>
    /// <param name="x">The x-coordinate of the test location.</param>
    /// <param name="y">The y-coordinate of the test location.</param>
    /// <returns>
    /// 	<c>true</c> if the specified location is hot; otherwise, <c>false</c>.           
    /// </returns>
    public override bool IsMouseOver(int x, int y)
    {
      // With no B the series has no rendered geometry to test against.
      if (this.B == null)
      {
        return false;
      }
      if (!base.IsMouseOver(x, y))
      {
        return false;
      }
      // The hit test checks the rectangles of both geometry sets, so a point counts as over the
      // series if it falls in either one.
      if (Direct3DTools.PointInRect(NHB, x, y))
      {
        return true;
      }
      if (Direct3DTools.PointInRect(OHB, x, y))
      {
        return true;
      }
      return false;
    }

    #endregion

    internal void EPB(double fBeginPos, double fEndPos, int iIndex)
    {
      // The cached geometry for this index is dropped before the early returns, so a missing
      // renderer, axis or segment array leaves no stale lines behind.
      XOB(iIndex);

      //	Check!
      if (this.B == null ||
          this.B.m_rd == null ||
          m_axisX == null ||
          m_axisYbottom == null)
      {
        return;
      }

      if (m_aLineSegments == null)
      {
        return;
      }

      //	Count points
      int iPoints_Count = m_aLineSegments.Length;
      // Two vertices per segment: entry 2*i is point A and 2*i+1 is point B of segment i, so a
      // renderer that draws the list as pairs gets each segment as its own line with no joins
      // between neighbours. Ten segments give 20 vertices.
      int iVertices_Count = iPoints_Count * 2;

      //	Allocate points!
      PointDouble2D[] points = new PointDouble2D[iVertices_Count];
      int temp = 0;
      for (int i = 0; i < iPoints_Count; i++)
      {
        points[temp].X = m_aLineSegments[i].AX;
        points[temp++].Y = m_aLineSegments[i].AY;         //	Vertex 1

        points[temp].X = m_aLineSegments[i].BX;
        points[temp++].Y = m_aLineSegments[i].BY;         //	Vertex 2
      }

      //	Convert DATA point to SCREEN coord
      ViewXY view = A;

      float fTop = 0;
      float fHeight = 0;
      m_axisYbottom.GetGraphSegmentTopAndHeight(out fTop, out fHeight);

      PointFloat[] points_screen = view.ZFC(
        points,
        fTop, fHeight,
        fBeginPos, fEndPos,
        m_axisX, m_axisYbottom).ToWpf();

      //modify for mouse over highlight effect
      if (this.m_mouseHighlight != MouseOverHighlight.None || SE)
      {
        System.Drawing.Color col_highlight = DefaultColors.I;
        float width_mod = 0;

        if (this.m_mouseHighlight == MouseOverHighlight.Blink)
        {
          col_highlight = this.B.m_blinkColor;
          width_mod = 2;
        }
        else if (this.m_mouseHighlight == MouseOverHighlight.Simple)
        {
          col_highlight = DefaultColors.I;
          width_mod = 2;
        }
        else
        {
          col_highlight = m_lineStyle.m_color;
        }

        // A separate style built with a null owner so the highlight changes never touch the user's
        // LineStyle.
        LineStyle line_mod = new LineStyle(null);
        line_mod.m_fWidth = m_lineStyle.m_fWidth + width_mod;
        line_mod.m_enumPattern = m_lineStyle.m_enumPattern;
        line_mod.m_iPatternScale = m_lineStyle.m_iPatternScale;
        line_mod.m_enumJointMitering = m_lineStyle.m_enumJointMitering;
        line_mod.m_color = ChartTools.CalcGradient(m_lineStyle.m_color, col_highlight, 50);
        line_mod.m_enumAntiAliasing = m_lineStyle.m_enumAntiAliasing;
        // Index 0 and 1 keep separate geometry in NHB and OHB. Hit testing checks both, so each
        // must be built or cleared with its own index.
        if (iIndex == 0)
        {
          this.NHB = this.B.m_rd.ZG(points_screen, true, line_mod, true, false);
        }
        else
        {
          this.OHB = this.B.m_rd.ZG(points_screen, true, line_mod, true, false);
        }
        MakePassDrawData(points_screen, line_mod, iIndex);
      }
      else
      {
        if (iIndex == 0)
        {
          this.NHB = this.B.m_rd.ZG(points_screen, true, m_lineStyle, true, false);
        }
        else
        {
          this.OHB = this.B.m_rd.ZG(points_screen, true, m_lineStyle, true, false);
        }
        MakePassDrawData(points_screen, m_lineStyle, iIndex);
      }

      // Cleared only after the geometry for this index has been rebuilt. XOB(iIndex) sets the flag
      // back to true.
      if (iIndex == 0)
      {
        RHB = false;
      }
      else
      {
        SHB = false;
      }
    }

    /// <summary>
    /// Invalidates series data.
    /// </summary>
    /// <remarks>
    /// Can be related to when series content is changed. For example linecollection lines changed.
    /// </remarks>
    public override void InvalidateData()
    {
      // Statistics are rebuilt before the base invalidation, so whatever the base triggers sees
      // ranges that match the current segments.
      HGD();
      base.InvalidateData();
    }

    internal void AEC(double fBeginPos, double fEndPos, int iIndex)
    {
      // Same data preparation as EPB but produces the Direct3D 11 geometry into PHB or QHB. Unlike
      // EPB it does not check the axes for null before they are used below, and it leaves RHB and
      // SHB as they are.
      XOB(iIndex);

      //	Check!
      if (this.B == null || this.B.m_rd == null)
      {
        return;
      }

      if (this.m_aLineSegments == null)
      {
        return;
      }

      //	Count points
      int iPoints_Count = m_aLineSegments.Length;
      int iVertices_Count = iPoints_Count * 2;

      //	Allocate points!
      PointDouble2D[] points = new PointDouble2D[iVertices_Count];
      int temp = 0;
      for (int i = 0; i < iPoints_Count; i++)
      {
        points[temp].X = m_aLineSegments[i].AX;
        points[temp++].Y = m_aLineSegments[i].AY;         //	Vertex 1

        points[temp].X = m_aLineSegments[i].BX;
        points[temp++].Y = m_aLineSegments[i].BY;         //	Vertex 2
      }

      //	Convert DATA point to SCREEN coord
      ViewXY view = A;

      float fTop = 0;
      float fHeight = 0;
      m_axisYbottom.GetGraphSegmentTopAndHeight(out fTop, out fHeight);

      PointFloat[] points_screen = view.ZFC(
        points,
        fTop, fHeight,
        fBeginPos, fEndPos,
        this.m_axisX, this.m_axisYbottom).ToWpf();

      //modify for mouse over highlight effect
      if (this.m_mouseHighlight != MouseOverHighlight.None || SE)
      {
        System.Drawing.Color col_highlight = DefaultColors.I;
        float width_mod = 0;

        if (this.m_mouseHighlight == MouseOverHighlight.Blink)
        {
          col_highlight = this.B.m_blinkColor;
          width_mod = 2;
        }
        else if (this.m_mouseHighlight == MouseOverHighlight.Simple)
        {
          col_highlight = DefaultColors.I;
          width_mod = 2;
        }
        else
        {
          col_highlight = m_lineStyle.m_color;
        }

        LineStyle line_mod = new LineStyle(null);
        line_mod.m_fWidth = m_lineStyle.m_fWidth + width_mod;
        line_mod.m_enumPattern = m_lineStyle.m_enumPattern;
        line_mod.m_iPatternScale = m_lineStyle.m_iPatternScale;
        line_mod.m_enumJointMitering = m_lineStyle.m_enumJointMitering;
        line_mod.m_color = ChartTools.CalcGradient(m_lineStyle.m_color, col_highlight, 50);
        line_mod.m_enumAntiAliasing = m_lineStyle.m_enumAntiAliasing;

        if (iIndex == 0)
        {
          this.PHB = this.B.QAB.IB(points_screen, true, line_mod, true);
        }
        else
        {
          this.QHB = this.B.QAB.IB(points_screen, true, line_mod, true);
        }
      }
      else
      {
        if (iIndex == 0)
        {
          this.PHB = this.B.QAB.IB(points_screen, true, m_lineStyle, true);
        }
        else
        {
          this.QHB = this.B.QAB.IB(points_screen, true, m_lineStyle, true);
        }
      }
    }

    /// <summary>
    /// Clears all the data from series.
    /// </summary>
    /// <remarks>
    /// This may cause memory deallocation.
    /// </remarks>
    public override void Clear()
    {
      XOB();
    }

    #region Some override methods

    internal void XOB(int iIndex)
    {
      if (iIndex == 0)
      {
        NHB = null;
        RHB = true;
      }
      else
      {
        OHB = null;
        SHB = true;
      }
    }
    /// <summary>
    /// This clears the geometry for both indexes and resets the title's cached drawing rectangles
    /// so it is laid out again on the next draw.
    /// </summary>
    internal override void XOB()
    {
      XOB(0);
      XOB(1);

      if (m_title != null)
      {
        m_title.m_rectDraw = System.Drawing.Rectangle.Empty;
        m_title.GC = System.Drawing.RectangleF.Empty;
      }
    }
    internal override void YOB()
    {
      base.YOB();
      // The m_vb buffers are only dropped here, after the base release.
      m_vb0 = null;
      m_vb1 = null;
    }
    /// <summary>
    /// String representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return "";
    }

    #endregion

    #region Statistics

    // The X axis' name of the statistics refresh.
    internal void internal_RecalculateStats()
    {
      HGD();
    }

    internal void HGD()
    {
      m_stat.PointCount = 0;
      m_stat.StatDataValid = false;
      m_stat.VisiblePointCount = 0;

      //calculate statistics
      if (m_aLineSegments != null)
      {
        int count = m_aLineSegments.Length;
        // PointCount counts endpoints, two per segment, while VisiblePointCount below is set to
        // the segment count. Three segments give PointCount 6 and VisiblePointCount 3.
        m_stat.PointCount = count * 2;

        // Ranges start inverted so the first endpoint sets both bounds. With an empty array the
        // loop never runs, so XMin stays double.MaxValue and XMax stays double.MinValue, yet
        // StatDataValid is still set to true.
        double x_min = double.MaxValue;
        double x_max = double.MinValue;
        double y_min = double.MaxValue;
        double y_max = double.MinValue;

        for (int t = 0; t < count; t++)
        {
          if (m_aLineSegments[t].AX < x_min)
          {
            x_min = m_aLineSegments[t].AX;
          }
          if (m_aLineSegments[t].AX > x_max)
          {
            x_max = m_aLineSegments[t].AX;
          }
          if (m_aLineSegments[t].BX < x_min)
          {
            x_min = m_aLineSegments[t].BX;
          }
          if (m_aLineSegments[t].BX > x_max)
          {
            x_max = m_aLineSegments[t].BX;
          }

          if (m_aLineSegments[t].AY < y_min)
          {
            y_min = m_aLineSegments[t].AY;
          }
          if (m_aLineSegments[t].AY > y_max)
          {
            y_max = m_aLineSegments[t].AY;
          }
          if (m_aLineSegments[t].BY < y_min)
          {
            y_min = m_aLineSegments[t].BY;
          }
          if (m_aLineSegments[t].BY > y_max)
          {
            y_max = m_aLineSegments[t].BY;
          }
        }

        //	Update Visible STAT.				
        m_stat.VisibleXMin = x_min;
        m_stat.VisibleXMax = x_max;
        m_stat.VisibleYMin = y_min;
        m_stat.VisibleYMax = y_max;

        //	Update All.
        m_stat.XMin = x_min;
        m_stat.XMax = x_max;
        m_stat.VisiblePointCount = count;
        m_stat.StatDataValid = true;
      }

      //finally update the DP
      SetCurrentValue(StatisticsProperty, m_stat);
    }

    #endregion

    #region CSV

    /// <summary>
    /// Loads series points and settings from CSV file.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="separator">Any of separator values.</param>
    /// <returns>
    /// Boolean value indicating success.
    /// </returns>
    public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
    {
      if (!System.IO.File.Exists(fileName))
      {
        return false;
      }

      bool success = true;

      //Load header, find settings
      List<SegmentLine> myData = new List<SegmentLine>();
      try
      {
        using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
        {
          char column_separator;
          char decimal_separator;
          ChartTools.M(separator, out column_separator, out decimal_separator);

          //	Skip header, it is fixed!
          string strLine = sr.ReadLine();

          //	Read local data
          strLine = sr.ReadLine();
          while (strLine != null)
          {
            string[] strsColumns = strLine.Split(column_separator);
            // Each row must split into exactly four columns, in the order AX, AY, BX, BY. Any
            // other count, including the four-column header that SaveToCSV writes with a trailing
            // separator, stops reading and fails the whole load.
            if (strsColumns.Length != 4)
            {
              success = false;
              break;
            }

            //Load segment line
            SegmentLine segment = new SegmentLine();
            segment.AX = TVB(strsColumns[0]);
            segment.AY = TVB(strsColumns[1]);
            segment.BX = TVB(strsColumns[2]);
            segment.BY = TVB(strsColumns[3]);
            myData.Add(segment);

            //	Next
            strLine = sr.ReadLine();
          }
        }
      }
      catch
      {
        success = false;
      }

      // Lines are replaced only on full success, so a bad row or read error leaves the current
      // segments untouched. Assigning Lines goes through LinesChanged, which rebuilds the
      // statistics and invalidates the drawing.
      if (success)
      {
        Lines = myData.ToArray();
      }
      return success;
    }
    /// <summary>
    /// Save series points to CSV file.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <param name="separator">Any of separator values.</param>
    /// <returns>
    /// Boolean value indicating success.
    /// </returns>
    public override bool SaveToCSV(string fileName, SeparatorCSV separator)
    {
      //	Delete previus file!
      if (System.IO.File.Exists(fileName))
      {
        try
        {
          System.IO.File.Delete(fileName);
        }
        catch
        {
          return false;
        }
      }

      bool success = false;

      //	Write data to the file ...
      System.IO.StreamWriter sw = System.IO.File.CreateText(fileName);
      try
      {
        // With no segment array the file is left empty, with no header, and the save still reports
        // success.
        if (m_aLineSegments != null)
        {
          char column_separator;
          char decimal_separator;
          ChartTools.M(separator, out column_separator, out decimal_separator);

          //	put column names like in the user interface property grid header
          sw.WriteLine(
            "AX" + column_separator +
            "AY" + column_separator +
            "BX" + column_separator +
            "BY" + column_separator);

          //	Write local data set!
          int segCount = m_aLineSegments.Length;
          for (int i = 0; i < segCount; i++)
          {
            SegmentLine segment = m_aLineSegments[i];
            // Numbers are formatted with the ChartTools.NR format after ChartTools.O applies the
            // chosen decimal separator, so the column and decimal separators can differ.
            string format = "{0:" + ChartTools.NR + "}" + column_separator +
              "{1:" + ChartTools.NR + "}" + column_separator +
              "{2:" + ChartTools.NR + "}" + column_separator +
              "{3:" + ChartTools.NR + "}";
            string line = string.Format(format,
              ChartTools.O(segment.AX, decimal_separator),
              ChartTools.O(segment.AY, decimal_separator),
              ChartTools.O(segment.BX, decimal_separator),
              ChartTools.O(segment.BY, decimal_separator));
            sw.WriteLine(line);
          }
        }
        success = true;
      }
      finally
      {
        if (sw != null)
        {
          sw.Dispose();
        }
      }
      return success;
    }

    #endregion
  }
}

/*
 * Holds the state shared by XY and polar event markers: a label, a point-shape symbol, a pixel
 * offset, visibility, and two symbol rectangles used for hit testing. Construct creates the three
 * child nodes with defaults, and the Set methods swap in caller-supplied ones, creating a default
 * whenever null is passed. Dragging runs in two steps: SetItemDragStartPosition records the gap
 * between the pointer and the symbol's anchor, and SetItemDragPosition adds that gap back to every
 * later pointer position. EventMarkerBase adds an X value, which its BQB rewrites from the mouse
 * while dragging. ChartEventMarker binds that value to an X axis chosen by index and resolves the
 * axis when node owners are set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization;
using A;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Views;

namespace Arction.LightningChartUltimate.EventMarkers
{
  /// <summary>
  /// Event marker common base class.
  /// </summary>
  [Serializable, TypeConverter(typeof(GeneralTypeConverter)), Description("Event marker common base class.")]
  public abstract class EventMarkerCommonBase : MouseMoveItem, IDisposable
  {      
    /// <summary>
    /// A scale of 1.0 meaning no scaling.
    /// </summary>
    internal const float DefaultScale = 1.0f;
    
    internal bool m_bVisible = true;
    /// <summary>
    /// The symbol's two hit-test rectangles; IsMouseOver accepts a point inside either one.
    /// </summary>
    internal RectangleF m_rectSymbolPage0 = new RectangleF();
    internal RectangleF m_rectSymbolPage1 = new RectangleF();

    internal EventMarkerTitle m_label;

    internal PointShapeStyle m_symbol;
    protected Cursor m_cursorDragging = Cursors.SizeWE;
    internal PointIntXY m_offset;
    /// <summary>
    /// The drag offsets and symbol coordinates are marked NonSerialized, so they reset to 0 on
    /// deserialization; they only matter during a drag.
    /// </summary>
    [NonSerialized]
    internal int m_iDragOffsetX;
    [NonSerialized]
    internal int m_iDragOffsetY;
    [NonSerialized]
    internal int m_iSymbolX;
    [NonSerialized]
    internal int m_iSymbolY;
    
    public EventMarkerCommonBase() { }
    public EventMarkerCommonBase(IChartNode owner)
      : base(owner)
    {
    }

    protected virtual void CreateLabel()
    {
      this.m_label = new EventMarkerTitle(this);
      // The label defaults to white 8 point sans-serif text, with right and bottom alignment and
      // its shadow switched off.
      this.m_label.m_font = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular);
      this.m_label.m_color = Color.White;
      this.m_label.m_enumHorizAlign = AlignmentHorizontal.Right;
      this.m_label.m_enumVertAlign = AlignmentVertical.Bottom;

      this.m_label.m_shadow.m_style = TextShadowStyle.Off;
    }
    protected virtual void CreateSymbol()
    {
      this.m_symbol = new PointShapeStyle(this);
      // The symbol defaults to a 10 by 10 rectangle with red, black and yellow colors and a
      // rightward linear gradient.
      this.m_symbol.m_color1 = Color.Red;
      this.m_symbol.m_color2 = Color.Black;
      this.m_symbol.m_color3 = Color.Yellow;
      this.m_symbol.m_enumLinearGradientDirection = Direction.Right;
      this.m_symbol.m_enumShape = Shape.Rectangle;
      this.m_symbol.m_fHeight = 10;
      this.m_symbol.m_fWidth = 10;
    }
    protected virtual void CreateOffset()
    {
      // The offset starts at (0, 0), so the symbol sits at its designated position until the
      // offset is changed.
      this.m_offset = new PointIntXY(this, 0, 0);
    }
    ~EventMarkerCommonBase()
    {
      this.Dispose();
    }
    public override void Dispose()
    {
      base.Dispose();
      // Only the symbol is disposed here; the label and offset are left as they are.
      if (this.m_symbol != null)
      {
        this.m_symbol.Dispose();
        this.m_symbol = null;
      }
    }
    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      // The child nodes are re-linked to this marker after deserialization, because no constructor
      // runs then.
      SetSubNodeOwners(this);
    }
    internal void SetLabel(EventMarkerTitle label)
    {
      this.m_label = label;
      // A null label is replaced by a default one from CreateLabel, so m_label never stays null
      // through this path. SetSymbol and SetOffset follow the same rule for their nodes.
      if ((this.m_label != null))
        this.m_label.SetSubNodeOwners(this);
      else
        this.CreateLabel();
    }
    internal void SetSymbol(PointShapeStyle symbol)
    {
      this.m_symbol = symbol;
      if ((this.m_symbol != null))
        this.m_symbol.SetSubNodeOwners(this);
      else      
        this.CreateSymbol();
    }
    internal void SetOffset(PointIntXY offset)
    {
      this.m_offset = offset;
      if ((this.m_offset != null))
        this.m_offset.SetSubNodeOwners(this);
      else
        this.CreateOffset();
    }
    protected override void SetItemDragStartPosition()
    {
      base.SetItemDragStartPosition();
      this.K = this.I;
      this.L = this.J;
      // Flag shapes are anchored at the symbol's left edge with Height added to Y, while other
      // shapes are anchored at their center. With m_iSymbolX 100, m_iSymbolY 50, I 95, J 40 and a
      // 10 by 10 symbol, a flag gives offsets (5, 20) and a rectangle gives (10, 15).
      if (this.m_symbol.m_enumShape == Arction.LightningChartUltimate.Shape.Flag || this.m_symbol.m_enumShape == Arction.LightningChartUltimate.Shape.FlagLightning)
      {
        this.m_iDragOffsetX = this.m_iSymbolX - this.I;
        this.m_iDragOffsetY = (int)(this.m_iSymbolY - this.J + this.m_symbol.Height);
      }
      else
      {
        // The int casts truncate, so an odd width such as 9 adds 4 rather than 4.5.
        this.m_iDragOffsetX = (int)(this.m_iSymbolX - this.I + this.m_symbol.Width / 2.0f);
        this.m_iDragOffsetY = (int)(this.m_iSymbolY - this.J + this.m_symbol.Height / 2.0f);
      }
    }
    protected override void SetItemDragPosition(int x, int y)
    {
      // Adding the offsets recorded at drag start keeps the grabbed point of the symbol under the
      // pointer, instead of snapping the anchor to the pointer.
      base.SetItemDragPosition(x + this.m_iDragOffsetX, y + this.m_iDragOffsetY);
    }
    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool bTellParent = base.SetSubNodeOwners(ownerNode);

      // label
      bTellParent |= this.m_label.SetSubNodeOwners(this);

      // symbol
      if ((this.m_symbol != null)) bTellParent |= this.m_symbol.SetSubNodeOwners(this);
      else this.CreateSymbol();

      // offset
      if ((this.m_offset != null)) bTellParent |= this.m_offset.SetSubNodeOwners(this);

      return bTellParent;
    }
    public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
    {
      // The relayer argument is replaced with this marker before the change is passed up, so
      // ancestors see the marker as the relayer whatever child reported.
      base.ChildPropertyChanged(this, source, flags, param);
    }
    #region Properties
    /// <summary>Is event marker visible or not.</summary>
    [DefaultValue(true), Description("Is event marker visible or not.")]
    public bool Visible { get { return this.m_bVisible; } set { this.m_bVisible = value; this.ChildPropertyChanged(this, this, 0, ""); } }
    /// <summary>Event marker title.</summary>
    [Description("Event marker title.")]
    public EventMarkerTitle Label { get { return this.m_label; } set { this.SetLabel(value); this.ChildPropertyChanged(this, this, 0, ""); } }
    /// <summary>Marker symbol.</summary>
    [Description("Marker symbol.")]
    public PointShapeStyle Symbol { get { return this.m_symbol; } set { this.SetSymbol(value); this.ChildPropertyChanged(this, this, 0, ""); } }
    /// <summary>Symbol offset from it's designated position.</summary>
    [Description("Symbol offset from it's designated position.")]
    public PointIntXY Offset { get { return this.m_offset; } set { this.SetOffset(value); this.ChildPropertyChanged(this, this, 0, ""); } }
    #endregion

    protected virtual void Construct()
    {
      // The order is label, symbol, offset. The parameterless and owner constructors do not call
      // Construct, so subclasses call it themselves before they use m_offset or the other
      // children.
      this.CreateLabel();
      this.CreateSymbol();
      this.CreateOffset();
    }
  }
  
  /// <summary>
  /// Event marker base class.
  /// </summary>
  [Serializable, TypeConverter(typeof(GeneralTypeConverter)), Description("Event marker base class.")]
  public abstract class EventMarkerBase : EventMarkerCommonBase
  {
    [Serializable, Description("Delegate for event PositionChanged.")]
    public delegate void PositionChangedHandler(EventMarkerBase sender, double newValue, ref bool cancelRendering);
    
    /// <summary>
    /// Stored directly by BQB while dragging; only the XValue setter raises PositionChanged.
    /// </summary>
    internal double m_dXValue;

    internal EventMarkerBase() { }
    public EventMarkerBase(IChartNode owner)
      : base(owner)
    {
    }

    internal override bool BQB(MouseEventArgs args, MouseEventType eventType, A.FC state, bool flag1, bool flag2)
    {
      // Hidden markers and markers with mouse interaction off ignore the mouse and report no
      // change.
      if ((!this.m_bVisible) || (!m_bMouseInteraction))
        return false;
      // The base call always receives A.FC.C, whatever state was passed in.
      bool bTellParent = base.BQB(args, eventType, global::A.FC.C, flag1, flag2);
      if (this.C == ObjectMouseState.Drag)
      {
        bTellParent = true;
        try
        {
          bool bDone = false;
          // An unbound ChartEventMarker is dragged freely: the raw mouse position becomes its
          // pixel offset, and the X value is left untouched.
          if ((this is ChartEventMarker))
          {
            if (((ChartEventMarker)this).m_bBindToXAxis == false)
            {
              this.m_offset.m_iX = this.m_iMouseX;
              this.m_offset.m_iY = this.m_iMouseY;
              bDone = true;
            }
          }
          if (bDone == false)
          {
            double dXValue = 0.0;
            AxisX axis = null;
            bool bClipInside = false;
            if ((this is ChartEventMarker))
            {
              axis = ((ChartEventMarker)this).CB;
              bClipInside = ((ChartEventMarker)this).m_bClipInsideGraph;
            }
            else if ((this is SeriesEventMarker))
            {
              axis = ((SeriesEventMarker)this).CB;
              bClipInside = ((SeriesEventMarker)this).m_bClipInsideGraph;
            }
            // If no axis is found, dXValue stays 0.0, and the X value is set to 0.
            if ((axis != null))
            {
              // When BB is set, the drag offset is added and the marker's own clip setting
              // applies; otherwise the raw mouse X is converted with clipping forced on.
              if (this.BB)
                axis.CoordToValue(this.m_iMouseX + m_iDragOffsetX, out dXValue, bClipInside);
              else
                axis.CoordToValue(this.m_iMouseX, out dXValue, true);
            }
            // Written to the field rather than through XValue, so the base PositionChanged event
            // and ChildPropertyChanged are not triggered here.
            this.m_dXValue = dXValue;
          }
        }
        catch
        {
        }
      }
      return bTellParent;
    }
    #region Methods 
    public override bool IsMouseOver(int x, int y)
    {
      // The bounds are inclusive on every side: a rectangle at X 10 with width 8 accepts x from 10
      // to 18.
      if (x >= this.m_rectSymbolPage0.X && x <= this.m_rectSymbolPage0.Right && y >= this.m_rectSymbolPage0.Y && y <= this.m_rectSymbolPage0.Bottom)
        return true;
      if (x >= this.m_rectSymbolPage1.X && x <= this.m_rectSymbolPage1.Right && y >= this.m_rectSymbolPage1.Y && y <= this.m_rectSymbolPage1.Bottom)
        return true;
      return false;
    }
    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool bTellParent = base.SetSubNodeOwners(ownerNode);

      // The B link is resolved only once, when a real owner is set. A series owner reaches the
      // view through its own A, and a view owner is used directly.
      if ((ownerNode != this) && (this.B == null))
      {
        if ((this.A is SeriesBaseXY))
        {
          SeriesBaseXY serie = (SeriesBaseXY)this.A;
          Views.ViewXY.ViewXY view = (Views.ViewXY.ViewXY)serie.A;
          if ((view != null)) this.B = view.B;
          bTellParent = true;
        }
        else if ((this.A is Views.ViewXY.ViewXY))
        {
          Views.ViewXY.ViewXY view = (Views.ViewXY.ViewXY)this.A;
          this.B = view.B;
          bTellParent = true;
        }
      }
      return bTellParent;
    }
    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      base.OnDeserialized(context);
      SetSubNodeOwners(this);
    }
    #endregion Methods 

    #region Events
    /// <summary>
    /// Event marker position on axis has been changed.
    /// </summary>
    [field: NonSerialized]
    [Description("Event marker position on axis has been changed.")]
    public event PositionChangedHandler PositionChanged;
    #endregion

    #region Properties
    /// <summary>X value of event.</summary>
    [DefaultValue(typeof(System.Double), "0"), Description("X value of event.")]
    public double XValue
    {
      get
      {
        return this.m_dXValue;
      }
      set
      {
        uint flags = 0;
        bool bChanged = false;
        // Assigning the current value returns without any event or change notification.
        if (this.m_dXValue != value)
          bChanged = true;
        this.m_dXValue = value;
        if (bChanged)
        {
          bool cancel = false;
          // Handlers run only when B has been resolved. Setting cancel turns on flag 0x8000 in the
          // notification that follows.
          if ((this.B != null) && (this.PositionChanged != null))
            this.PositionChanged(this, this.m_dXValue, ref cancel);
          if (cancel)
            flags |= 0x8000;
          this.ChildPropertyChanged(this, this, flags, "");
        }
      }
    }
    #endregion Properties 
  }

  /// <summary>
  /// Chart event marker class.
  /// </summary>
  [Serializable, TypeConverter(typeof(GeneralTypeConverter)), Description("Chart event marker class.")]
  public class ChartEventMarker : EventMarkerBase
  {
    #region Fields
    internal int m_iAssignXAxisIndex;
    internal bool m_bBindToXAxis = true;
    internal bool m_bClipInsideXRange = true;
    internal ChartEventMarkerVerticalPosition m_enumVertPosition = ChartEventMarkerVerticalPosition.GraphCenter;
    internal bool m_bClipInsideGraph = true;

    /// <summary>
    /// This delegate and the PositionChanged event below have their own signature without a cancel
    /// flag. This event is raised from this class's BQB after a drag changes the X value.
    /// </summary>
    [Serializable, Description("Delegate for event PositionChanged.")]
    public delegate void PositionChangedHandler(ChartEventMarker sender, double x);

    #endregion

    #region Methods
    public ChartEventMarker(Views.ViewXY.ViewXY ownerView, PointShapeStyle symbol, ChartEventMarkerVerticalPosition verticalPos, bool bindToXAxis, AxisX axisX, double xValue, EventMarkerTitle label, PointInt offset)
      : base(ownerView)
    {
      // Construct runs first so that m_offset exists before its coordinates are written below.
      this.Construct();

      this.m_dXValue = xValue;
      this.SetLabel(label);
      this.m_bBindToXAxis = bindToXAxis;
      // IndexOf gives -1 when the axis is not in the view's list, so an unknown axis is stored as
      // index -1 while CB still holds it.
      if ((axisX != null)) this.m_iAssignXAxisIndex = ownerView.m_listXAxes.IndexOf(axisX); else this.m_iAssignXAxisIndex = -1;
      this.CB = axisX;

      // Clipping to the X range follows the binding: unbound markers start without it.
      this.m_bClipInsideXRange = bindToXAxis;
      this.SetSymbol(symbol);
      this.m_enumVertPosition = verticalPos;
      this.m_offset.m_iX = offset.X;
      this.m_offset.m_iY = offset.Y;
    }
    /// <summary> Standard constructor. </summary>
    public ChartEventMarker()
    {
      this.Construct();
    }
    protected override void Construct()
    {
      base.Construct();

      this.m_bVisible = true;
    }
    #endregion Methods 

    #region Events
    /// <summary>
    /// Event marker X or Y value has been changed.
    /// </summary>
    [Description("Event marker X or Y value has been changed.")]
    public event PositionChangedHandler PositionChanged;
    #endregion Events 

    #region Properties
    /// <summary>Is the marker bound to X axis by XValue.</summary>
    [DefaultValue(true), Description("Is the marker bound to X axis by XValue.")]
    public bool BindToXAxis { get { return this.m_bBindToXAxis; } set { this.m_bBindToXAxis = value; this.ChildPropertyChanged(this, this, 0, ""); } }
    /// <summary>Clip inside X axis range.</summary>
    [DefaultValue(true), Description("Clip inside X axis range.")]
    public bool ClipInsideXRange { get { return this.m_bClipInsideXRange; } set { this.m_bClipInsideXRange = value; this.ChildPropertyChanged(this, this, 0, ""); } }
    /// <summary>Marker is drawn inside graph area.</summary>
    [DefaultValue(true), Description("Marker is drawn inside graph area.")]
    public bool ClipInsideGraph { get { return this.m_bClipInsideGraph; } set { this.m_bClipInsideGraph = value; this.ChildPropertyChanged(this, this, 0, ""); } }
    /// <summary>Index of X axis assigned to this series.</summary>
    [DefaultValue(0), Description("Index of X axis assigned to this series.")]
    public int AssignXAxisIndex
    {
      get
      {
        // Once both links exist, the index is read from the current axis list, so it follows the
        // axis if the list is reordered, and it is -1 if the axis was removed.
        if ((this.B != null) && this.CB != null)
          return this.B.m_viewXY.m_listXAxes.IndexOf(this.CB);
        return this.m_iAssignXAxisIndex;
      }
      set
      {
        // Without B, the value is only stored unchecked; SetSubNodeOwners later resolves it to an
        // axis if it is in range.
        if ((this.B != null))
        {
          AxisX axis = this.CB;
          // -1 detaches the axis; other values must index an existing axis, or an exception with
          // the TI.B(286) message is thrown before anything is stored.
          if (value == -1)
            this.CB = null;
          else if (value >= 0 && value < this.B.m_viewXY.m_listXAxes.Count)
            this.CB = this.B.m_viewXY.m_listXAxes[(int)value];
          else
            throw new Exception(TI.B(286));
          this.m_iAssignXAxisIndex = value;
          // A change is reported only when a different axis results, so reassigning the same index
          // does nothing visible.
          if (this.CB != axis)
            this.ChildPropertyChanged(this, this, 0, "");
        }
        this.m_iAssignXAxisIndex = value;
      }
    }
    /// <summary>Event marker vertical position.</summary>
    [DefaultValue(ChartEventMarkerVerticalPosition.GraphCenter), Description("Event marker vertical position.")]
    public ChartEventMarkerVerticalPosition VerticalPosition
    {
      get
      {
        return this.m_enumVertPosition;
      }
      set
      {
        this.m_enumVertPosition = value;
        this.ChildPropertyChanged(this, this, 0, "");
      }
    }
    #endregion Properties 

    #region Construct
    protected override void SetItemDragStartPosition()
    {
      // This override does not call the base method; it applies the centered anchor to every
      // shape, including flags.
      this.K = this.I;
      this.L = this.J;
      AxisX axisX = this.CB;
      Views.ViewXY.ViewXY ownerView = this.B.m_viewXY;
      if (axisX == null) axisX = ownerView.m_listXAxes[0];
      // Integer division by 2 halves Width before the cast, so with m_iSymbolX 100, I 90 and Width
      // 10 the offset is 15.
      m_iDragOffsetX = ((int)(m_iSymbolX + m_symbol.Width / 2) - I);
      m_iDragOffsetY = ((int)(m_iSymbolY + m_symbol.Height / 2) - J);
    }
    protected override void SetItemDragPosition(int mouseX, int mouseY)
    {
      if (((this.B != null) && (this.B.m_viewXY != null)))
      {
        AxisX axisX = this.CB;
        AxisY axisY = this.DB;
        Views.ViewXY.ViewXY ownerView = this.B.m_viewXY;
        // Unbound markers, and markers without an assigned axis, are positioned against the view's
        // first X axis; a missing Y axis falls back to the first Y axis.
        if ((axisX == null) || !m_bBindToXAxis)
          axisX = ownerView.m_listXAxes[0];
        if (axisY == null)
          axisY = ownerView.m_listYAxes[0];
        if ((axisX != null) && (axisY != null))
        {
          double xValue;
          // The X value is clipped when either ClipInsideGraph or ClipInsideXRange is set.
          axisX.CoordToValue(mouseX + this.m_iDragOffsetX, out xValue, this.ClipInsideGraph || this.m_bClipInsideXRange);

          double yValue;
          // The pixel offset is removed, so the stored Y value describes the designated point
          // rather than the drawn symbol.
          int mY = mouseY + this.m_iDragOffsetY - this.m_offset.m_iY;
          if (this.ClipInsideGraph)
          {
            // With ClipInsideGraph set, mY is held between the top margin and PM minus the bottom
            // margin: with a top margin of 30, an mY of 10 becomes 30.
            if (mY < this.B.m_viewXY.m_iMarginTop)
              mY = this.B.m_viewXY.m_iMarginTop;
            else if (this.B.PM - this.B.m_viewXY.m_iMarginBottom < mY)
              mY = this.B.PM - this.B.m_viewXY.m_iMarginBottom;
          }
          axisY.CoordToValue(mY, out yValue);
          // The dragged position is stored in AB as a pair of axis values (x, y).
          this.AB = new PointDouble2D(xValue, yValue);
        }
      }
    }
    internal override bool BQB(MouseEventArgs args, MouseEventType eventType, A.FC state, bool flag1, bool flag2)
    {
      if ((!this.m_bVisible) || (!m_bMouseInteraction))
        return false;

      // The X value is saved before the base call so that a change made by the drag can be
      // detected afterwards.
      double oldXValue = this.m_dXValue;

      bool bTellParent = base.BQB(args, eventType, state, flag1, flag2);

      if (this.m_dXValue != oldXValue)
      {
        if (this.m_bVisible)
        {
          bTellParent = true;
          // Raised only when the drag actually moved the value, and with the new X value.
          if ((this.PositionChanged != null)) this.PositionChanged(this, this.m_dXValue);
        }
      }
      return bTellParent;
    }
    public override bool SetSubNodeOwners(IChartNode ownerNode)
    {
      // ownership
      bool bTellParent = base.SetSubNodeOwners(ownerNode);
      // The axis is resolved from the stored index only if it is not already set, the marker is
      // bound, and the index is within the current axis list.
      if ((this.CB == null))
      {
        if ((this.m_bBindToXAxis) && (this.B != null) && (this.B.m_viewXY != null))
          if ((this.B.m_viewXY.m_listXAxes != null))
            if ((this.m_iAssignXAxisIndex >= 0) && this.m_iAssignXAxisIndex < this.B.m_viewXY.m_listXAxes.Count)
              this.CB = this.B.m_viewXY.m_listXAxes[this.m_iAssignXAxisIndex];
      }
      return bTellParent;
    }
    #endregion
    /// <summary>
    /// An empty string is returned, so the marker shows no name in places that use ToString.
    /// </summary>
    public override string ToString() { return ""; }

  }
}

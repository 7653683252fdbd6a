/*
 * Holds the appearance settings and mouse behaviour of a chart legend box: its fonts, colors,
 * border, fill, shadow and offset, its checkbox and title events, and its dragging. Neither
 * constructor builds the fill, shadow, offset or fonts. SetSubNodeOwners runs Construct whenever
 * it finds m_fill null, which covers fresh objects and deserialized ones. Each public setter
 * stores its field and then reports the change to m_listeners through ChildPropertyChanged. The
 * two dispatchers read m_series or m_descriptionObject, so callers must set those fields before
 * dispatching, and both forward through m_viewBase.InvokeEventHandler, returning its result.
 */
namespace Arction.LightningChartUltimate.Views {

  /// <summary>
  /// Legend box shows the series names and line/point styles in a box.
  /// </summary>
  [System.Serializable]
  [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
  [System.ComponentModel.Description("Legend box shows the series names and line/point styles in a box.")]
  public class LegendBoxBase : Arction.LightningChartUltimate.MouseMoveItem, System.IDisposable {

    /// <summary>
    /// Leaves every sub-object null; the first SetSubNodeOwners call sees the null m_fill and runs
    /// Construct.
    /// </summary>
    internal LegendBoxBase() { }
    /// <summary>
    /// Passes the owner to the base class only; the styling objects are still created later by
    /// SetSubNodeOwners.
    /// </summary>
    public LegendBoxBase(IChartNode owner) : base(owner) { }

    /// <summary>
    /// Typed as object because CheckBoxStateChanged_Dispatcher tests it against several series and
    /// slice types. It is not serialized, so it is null after deserialization until assigned again.
    /// </summary>
    [System.NonSerialized]
    internal object m_series;

    /// <summary>
    /// Sent as the only argument of every series title mouse event.
    /// </summary>
    [System.NonSerialized]
    internal object m_descriptionObject = null;

    /// <summary>
    /// Creates all owned sub-objects with defaults. It is virtual, and so is CreateOffset, so a
    /// subclass can add to or replace the defaults.
    /// </summary>
    protected virtual void Construct() {
      Construct_Fonts();
      Construct_Fonts_Units();
      Construct_Fonts_Values();
      Construct_Fill();
      Construct_Shadow();
      CreateOffset();
    }

    /// <summary>
    /// Constructs a fill brush by default.
    /// </summary>
    private void Construct_Fill() {
      // Writes the default colors straight into the fill's fields, so no change notification is
      // raised during construction.
      this.m_fill = new Arction.LightningChartUltimate.Fill(this);
      this.m_fill.m_color = DefaultColors.LegendBox;
      this.m_fill.m_colorGradient = DefaultColors.LegendBoxGradient;
    }

    /// <summary>
    /// The default shadow is visible, with an offset of 2 on both X and Y.
    /// </summary>
    private void Construct_Shadow() {
      this.m_shadow = new Arction.LightningChartUltimate.Shadow(this);
      this.m_shadow.m_color = DefaultColors.LegendBoxShadow;
      this.m_shadow.m_offset.m_iX = 2;
      this.m_shadow.m_offset.m_iY = 2;
      this.m_shadow.m_bVisible = true;
    }

    /// <summary>
    /// A zero offset leaves the box exactly where its Position property places it.
    /// </summary>
    protected virtual void CreateOffset() {
      this.m_offset = new PointIntXY(this, 0, 0);
    }

    /// <summary>
    /// The finalizer reuses Dispose. Because Dispose nulls each field it releases, a later explicit
    /// call skips what is already gone.
    /// </summary>
    ~LegendBoxBase() {
      Dispose();
    }

    /// <summary>
    /// Releases base resources first, then the fill and the three fonts. Each reference is set to
    /// null after disposal so that repeated calls do nothing more.
    /// </summary>
    public override void Dispose() {
      base.Dispose();
      if (this.m_fill != null) {
        this.m_fill.Dispose();
        this.m_fill = null;
      }
      if (this.m_fontSeriesTitle != null) {
        this.m_fontSeriesTitle.Dispose();
        this.m_fontSeriesTitle = null;
      }
      if (this.m_fontUnitsText != null) {
        this.m_fontUnitsText.Dispose();
        this.m_fontUnitsText = null;
      }
      if (this.m_fontValueText != null) {
        this.m_fontValueText.Dispose();
        this.m_fontValueText = null;
      }
    }

    /// <summary>
    /// Offset.
    /// </summary>
    private void m_offset_set(PointIntXY value) {
      // A non-null offset is re-parented to this box; a null one is replaced by a new zero offset,
      // so m_offset does not stay null.
      this.m_offset = value;
      if (this.m_offset != null) this.m_offset.SetSubNodeOwners(this);
      else CreateOffset();
    }

    /// <summary>
    /// Fill brush.
    /// </summary>
    private void m_fill_set(Fill value) {
      // The previous fill is disposed before it is replaced. Passing null gives a fresh default
      // fill from Construct_Fill.
      if (this.m_fill != null) {
        this.m_fill.Dispose();
      }
      this.m_fill = value;
      if (this.m_fill != null) this.m_fill.SetSubNodeOwners(this);
      else Construct_Fill();
    }

    /// <summary>
    /// Unlike the fill setter, this does not dispose the previous shadow. Null is replaced by a new
    /// default shadow.
    /// </summary>
    private void m_shadow_set(Shadow value) {
      this.m_shadow = value;
      if (this.m_shadow != null) this.m_shadow.SetSubNodeOwners(this);
      else Construct_Shadow();
    }

    /// <summary>
    /// Delegate for event CheckBoxStateChanged.
    /// </summary>
    [System.ComponentModel.Description("Delegate for event CheckBoxStateChanged.")]
    public delegate void CheckBoxStateChangedHandler(MouseItemBase series, bool isChecked);

    /// <summary>
    /// Delegate for event SeriesTitleMouseUpHandler.
    /// </summary>
    [System.ComponentModel.Description("Delegate for event SeriesTitleMouseUpHandler.")]
    public delegate void SeriesTitleMouseClickHandler(MouseItemBase series);

    /// <summary>
    /// Delegate for event SeriesTitleMouseDoubleClickHandler.
    /// </summary>
    [System.ComponentModel.Description("Delegate for event SeriesTitleMouseDoubleClickHandler.")]
    public delegate void SeriesTitleMouseDoubleClickHandler(MouseItemBase series);

    /// <summary>
    /// Delegate for event SeriesTitleDownHandler.
    /// </summary>
    [System.ComponentModel.Description("Delegate for event SeriesTitleDownHandler.")]
    public delegate void SeriesTitleMouseDownHandler(MouseItemBase series);

    /// <summary>
    /// Delegate for event SeriesTitleMouseUpHandler.
    /// </summary>
    [System.ComponentModel.Description("Delegate for event SeriesTitleMouseUpHandler.")]
    public delegate void SeriesTitleMouseUpHandler(MouseItemBase series);

    /// <summary>
    /// The handler fields are not serialized, so subscriptions are lost on deserialization. The
    /// event accessors add and remove directly on these fields.
    /// </summary>
    [System.NonSerialized]
    CheckBoxStateChangedHandler m_EH_CheckBoxStateChanged;

    /// <summary>
    /// Series visibility checkbox has been clicked.
    /// </summary>
    [System.ComponentModel.Description("Series visibility checkbox has been clicked.")]
    public virtual event CheckBoxStateChangedHandler CheckBoxStateChanged { add { m_EH_CheckBoxStateChanged += value; } remove { m_EH_CheckBoxStateChanged -= value; } }

    [System.NonSerialized]
    SeriesTitleMouseDownHandler m_EH_SeriesTitleMouseDown;

    [System.ComponentModel.Description("Series title has been clicked down.")]
    public virtual event SeriesTitleMouseDownHandler SeriesTitleMouseDown { add { m_EH_SeriesTitleMouseDown += value; } remove { m_EH_SeriesTitleMouseDown -= value; } }

    [System.NonSerialized]
    SeriesTitleMouseUpHandler m_EH_SeriesTitleMouseUp;

    [System.ComponentModel.Description("Series title has been clicked up.")]
    public virtual event SeriesTitleMouseUpHandler SeriesTitleMouseUp { add { m_EH_SeriesTitleMouseUp += value; } remove { m_EH_SeriesTitleMouseUp -= value; } }

    [System.NonSerialized]
    SeriesTitleMouseClickHandler m_EH_SeriesTitleMouseClick;

    [System.ComponentModel.Description("Series title has been clicked up.")]
    public virtual event SeriesTitleMouseClickHandler SeriesTitleMouseClick { add { m_EH_SeriesTitleMouseClick += value; } remove { m_EH_SeriesTitleMouseClick -= value; } }

    [System.NonSerialized]
    SeriesTitleMouseDoubleClickHandler m_EH_SeriesTitleMouseDoubleClick;

    [System.ComponentModel.Description("Series title has been doubleclicked.")]
    public virtual event SeriesTitleMouseDoubleClickHandler SeriesTitleMouseDoubleClick { add { m_EH_SeriesTitleMouseDoubleClick += value; } remove { m_EH_SeriesTitleMouseDoubleClick -= value; } }

    /// <summary>
    /// Works out the checked state from the runtime type of m_series: the visible flag for XY, 3D
    /// and polar series and for polar sectors, and the explode flag for a pie slice. Any other
    /// type, or null, gives false. For example, an exploded pie slice is reported to handlers as
    /// checked = true.
    /// </summary>
    internal bool CheckBoxStateChanged_Dispatcher() {

      bool isChecked = false;
      if (this.m_series is SeriesXY.SeriesBaseXY)
        isChecked = ((SeriesXY.SeriesBaseXY)m_series).m_bVisible;
      else if (this.m_series is Series3D.SeriesBase3D)
        isChecked = ((Series3D.SeriesBase3D)m_series).m_bVisible;
      else if (this.m_series is SeriesPolar.SeriesBasePolar)
        isChecked = ((SeriesPolar.SeriesBasePolar)m_series).m_bVisible;
      else if (this.m_series is SeriesPolar.Sector)
        isChecked = ((SeriesPolar.Sector)m_series).m_bVisible;
      else if (this.m_series is Views.ViewPie3D.PieSlice)
        isChecked = ((Views.ViewPie3D.PieSlice)m_series).m_bExplode;

      // Needs m_viewBase set; this method does not test it for null. Handlers receive the series
      // object and the derived flag.
      return this.m_viewBase.InvokeEventHandler(m_EH_CheckBoxStateChanged, new object[] { this.m_series, isChecked });
    }

    /// <summary>
    /// Maps Down, Clicked, Up and DoubleClicked to their own handler fields. Any other event type
    /// invokes nothing and returns false.
    /// </summary>
    internal bool SeriesTitleMouse_Dispatcher(MouseEventType mouseEventType) {

      if (mouseEventType == MouseEventType.Down) return this.m_viewBase.InvokeEventHandler(m_EH_SeriesTitleMouseDown, new object[] { this.m_descriptionObject });
      else if (mouseEventType == MouseEventType.Clicked) return this.m_viewBase.InvokeEventHandler(m_EH_SeriesTitleMouseClick, new object[] { this.m_descriptionObject });
      else if (mouseEventType == MouseEventType.Up) return this.m_viewBase.InvokeEventHandler(m_EH_SeriesTitleMouseUp, new object[] { this.m_descriptionObject });
      else if (mouseEventType == MouseEventType.DoubleClicked) return this.m_viewBase.InvokeEventHandler(m_EH_SeriesTitleMouseDoubleClick, new object[] { this.m_descriptionObject });

      return false;
    }

    public override bool IsMouseOver(int x, int y) {
      // All four edges count as inside. With X = 10 and Width = 50, Right is 60, so x = 60 is
      // still over the box.
      return x >= this.m_borderRect.X && x <= this.m_borderRect.Right && y >= this.m_borderRect.Y && y <= this.m_borderRect.Bottom;
    }

    protected override void SetItemDragStartPosition() {
      // Records the box's current top-left corner as the drag origin and clears the pending target
      // offsets.
      this.last_x = this.m_borderRect.Location.X;
      this.last_y = this.m_borderRect.Location.Y;
      this.xTo = 0;
      this.yTo = 0;
    }

    /// <summary>
    /// Begins with the raw mouse coordinates. When a view is attached, it converts to chart values:
    /// through the legend's own axes or the view's first axes.
    /// </summary>
    protected override void SetItemDragPosition(int x, int y) {
      double newX = x, newY = y;
      // Marks the drag position as set before any conversion.
      this.dragPositionFixed = true;

      if (this.m_viewBase != null) {
        Axes.AxisX axisX = this.m_axisX;
        Axes.AxisY axisY = this.m_axisY;
        if (this.m_viewBase.m_chartType == ActiveView.ViewXY) {
          Views.ViewXY.ViewXY viewXY = this.m_viewBase.m_viewXY;
          // Uses index 0, so an XY view must have at least one X axis and one Y axis when the
          // legend has none of its own.
          if (axisX == null) axisX = viewXY.m_listXAxes[0];
          if (axisY == null) axisY = viewXY.m_listYAxes[0];
        } else if (this.m_viewBase.m_chartType == ActiveView.ViewPolar) {
          Axes.AxisPolar axisPolar = this.m_axisPolar;
          if (axisPolar == null) axisPolar = this.m_viewBase.m_viewPolar.m_listAxesPolar[0];

          // Converts the mouse point using half of the polar axis's inner radius.
          axisPolar.CoordToValue(x, y, axisPolar.m_innerRadius / 2.0, out newX, out newY);
        }
        // Converts the box's top-left corner, not the mouse point. If m_axisX and m_axisY are both
        // set, this result also replaces the polar result above.
        if (axisX != null && axisY != null) {
          axisX.CoordToValue(m_borderRect.X, out newX, false);
          axisY.CoordToValue(m_borderRect.Y, out newY);
        }
      }
      this.dragPosition = new Arction.LightningChartUltimate.PointDouble2D(newX, newY);
    }

    /// <summary>
    /// Rectangle is a struct, so changing its members here updates the field itself.
    /// GetRenderedRect returns a copy.
    /// </summary>
    internal void SetRenderedRect(int x, int y, int width, int height) {
      this.m_renderedRect.Location = new System.Drawing.Point(x, y);
      this.m_renderedRect.Width = width;
      this.m_renderedRect.Height = height;
    }

    public System.Drawing.Rectangle GetRenderedRect() {
      return this.m_renderedRect;
    }

    #region FIELDS

    internal bool m_bVisible = true;
    internal LegendBoxPosition m_position = LegendBoxPosition.BottomRight;
    internal PointIntXY m_offset;
    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value.
    /// </summary>
    internal LegendBoxLayout m_layout;
    internal bool m_bShowCheckboxes = true;
    internal System.Drawing.Color m_colorCheckBox = DefaultColors.LegendBoxCheckBox;
    internal System.Drawing.Color m_colorCheckMark = DefaultColors.LegendBoxCheckMark;
    internal System.Drawing.Font m_fontSeriesTitle;
    internal System.Drawing.Color m_colorSeriesTitle = DefaultColors.LegendBoxText;
    internal System.Drawing.Font m_fontValueText;
    internal System.Drawing.Color m_colorSeriesValue = DefaultColors.LegendBoxText;
    internal System.Drawing.Font m_fontUnitsText;
    internal System.Drawing.Color m_colorUnits = DefaultColors.LegendBoxText;
    internal bool m_bUseSeriesTitlesColors = false;
    internal Arction.LightningChartUltimate.Fill m_fill;
    internal int m_iBorderWidth = 1;
    internal System.Drawing.Color m_colorBorder = DefaultColors.LegendBoxBorder;
    internal Shadow m_shadow;
    /// <summary>
    /// Used for hit testing and as the drag origin, separately from m_renderedRect. It is not
    /// updated in this class.
    /// </summary>
    internal System.Drawing.Rectangle m_borderRect = new System.Drawing.Rectangle();
    internal bool m_bMoveFromSeriesTitle = true;
    internal bool m_bShowIcons = true;
    internal bool m_bHighlightSeriesWhenMouseOverTitle = true;
    internal System.Drawing.Color m_colorHighlightSeriesTitle = System.Drawing.Color.Yellow;

    /// <summary>
    /// Not serialized; it is empty after deserialization until SetRenderedRect runs again.
    /// </summary>
    [System.NonSerialized]
    private System.Drawing.Rectangle m_renderedRect;

    #endregion

    /// <summary>
    /// Every setter in this group stores the value and then calls ChildPropertyChanged. The flag
    /// argument varies by property (16, 96 or 0) and is passed through unchanged.
    /// </summary>
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Description("Is legend box visible.")]
    public bool Visible { get { return this.m_bVisible; } set { this.m_bVisible = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.DefaultValue(LegendBoxPosition.BottomRight)]
    [System.ComponentModel.Description("Position.")]
    public LegendBoxPosition Position { get { return this.m_position; } set { this.m_position = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Offset from location calculated by Position property.")]
    public PointIntXY Offset { get { return this.m_offset; } set { this.m_offset_set(value); this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Layout.")]
    [System.ComponentModel.DefaultValue(LegendBoxLayout.Horizontal)]
    public LegendBoxLayout Layout { get { return this.m_layout; } set { this.m_layout = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Show checkboxes for selecting visiblity of series.")]
    [System.ComponentModel.DefaultValue(true)]
    public bool ShowCheckboxes { get { return this.m_bShowCheckboxes; } set { this.m_bShowCheckboxes = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Checkbox color.")]
    public System.Drawing.Color CheckBoxColor { get { return this.m_colorCheckBox; } set { this.m_colorCheckBox = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Checkbox mark color.")]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Khaki")]
    public System.Drawing.Color CheckMarkColor { get { return this.m_colorCheckMark; } set { this.m_colorCheckMark = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Series title font.")]
    public System.Drawing.Font SeriesTitleFont { get { return this.m_fontSeriesTitle; } set { this.m_fontSeriesTitle = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "White")]
    [System.ComponentModel.Description("Series title color.")]
    public System.Drawing.Color SeriesTitleColor { get { return this.m_colorSeriesTitle; } set { this.m_colorSeriesTitle = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Series value label font.")]
    public System.Drawing.Font ValueLabelFont { get { return this.m_fontValueText; } set { this.m_fontValueText = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "White")]
    [System.ComponentModel.Description("Series value label color.")]
    public System.Drawing.Color ValueLabelColor { get { return this.m_colorSeriesValue; } set { this.m_colorSeriesValue = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Units text font.")]
    public System.Drawing.Font UnitsFont { get { return this.m_fontUnitsText; } set { this.m_fontUnitsText = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "White")]
    [System.ComponentModel.Description("Units text color.")]
    public System.Drawing.Color UnitsColor { get { return this.m_colorUnits; } set { this.m_colorUnits = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Use series title color.")]
    [System.ComponentModel.DefaultValue(false)]
    public bool UseSeriesTitlesColors { get { return this.m_bUseSeriesTitlesColors; } set { this.m_bUseSeriesTitlesColors = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Fill.")]
    public Fill Fill { get { return this.m_fill; } set { this.m_fill_set(value); this.ChildPropertyChanged(this, this, 96u, ""); } }

    [System.ComponentModel.Description("Shadow beneath the legend box.")]
    public Shadow Shadow { get { return this.m_shadow; } set { this.m_shadow_set(value); this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.DefaultValue(1)]
    [System.ComponentModel.Description("Border width.")]
    public int BorderWidth { get { return this.m_iBorderWidth; } set { if (value < 0) value = 0; this.m_iBorderWidth = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Border color.")]
    public System.Drawing.Color BorderColor { get { return this.m_colorBorder; } set { this.m_colorBorder = value; this.ChildPropertyChanged(this, this, 16u, ""); } }

    [System.ComponentModel.Description("Allow legendbox moving from series title, which prevents sending messages from the series title clicks.")]
    [System.ComponentModel.DefaultValue(true)]
    public bool MoveFromSeriesTitle { get { return this.m_bMoveFromSeriesTitle; } set { this.m_bMoveFromSeriesTitle = value; } }

    [System.ComponentModel.Description("Highlight series, if mouse is over it or title on legendbox.")]
    [System.ComponentModel.DefaultValue(true)]
    public bool HighlightSeriesOnTitle { get { return this.m_bHighlightSeriesWhenMouseOverTitle; } set { this.m_bHighlightSeriesWhenMouseOverTitle = value; this.ChildPropertyChanged(this, this, 0u, ""); } }

    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Yellow")]
    [System.ComponentModel.Description("Highlighted series title color on legend box.")]
    public System.Drawing.Color HighlightSeriesTitleColor { get { return this.m_colorHighlightSeriesTitle; } set { this.m_colorHighlightSeriesTitle = value; this.ChildPropertyChanged(this, this, 0u, ""); } }

    [System.ComponentModel.Description("Show icons.")]
    [System.ComponentModel.DefaultValue(true)]
    public bool ShowIcons { get { return this.m_bShowIcons; } set { this.m_bShowIcons = value; this.ChildPropertyChanged(this, this, 0u, ""); } }

    private void Construct_Fonts() {
      // Titles default to a 10-point generic sans-serif font; units and value labels default to
      // 8-point.
      this.m_fontSeriesTitle = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
    }

    private void Construct_Fonts_Units() {
      this.m_fontUnitsText = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
    }

    private void Construct_Fonts_Values() {
      this.m_fontValueText = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
    }
    /// <summary>
    /// Rebuilds the links to sub-objects after deserialization. This also constructs the defaults
    /// if no fill was stored.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized()]
    protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
      this.SetSubNodeOwners(this);
    }

    public override void ChildPropertyChanged(object relayer, object source, uint flags, string param) {
      // Passes this box as the relayer and ignores the incoming relayer. With no listeners the
      // change is simply dropped.
      if (this.m_listeners != null) this.m_listeners.ChildPropertyChanged(this, source, flags, param);
    }

    public override bool SetSubNodeOwners(IChartNode ownerNode) {
      // Runs the base owner setup first, then checks whether construction has happened yet.
      bool ret = base.SetSubNodeOwners(ownerNode);

      // Check if constructor was not called?
      if (this.m_fill == null) {
        // A null fill is taken to mean nothing was constructed, so all defaults are built and the
        // result is reported as changed.
        this.Construct();
        ret = true;
      } else {
        // Always do owner setups!
        ret |= this.m_fill.SetSubNodeOwners(this);
        ret |= this.m_shadow.SetSubNodeOwners(this);
        ret |= this.m_offset.SetSubNodeOwners(this);
      }

      return ret;
    }

    #region ToString

    public override string ToString() {

      // Returns an empty string whatever the box's state.
      return "";
    }

    #endregion
  }
}

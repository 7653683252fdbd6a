/*
 * Implements the 3D pie view on top of the shared 3D view base. It holds the slices, annotations,
 * material, legend box and zoom/pan options, and binds each of them to itself through YEC when
 * they are assigned or deserialized. Most property setters end in WEC, which first drops cached
 * slice and annotation draw data through JPC and then passes the change to the base. Move, press
 * and click events go through a fixed order: chart title, scroll bars, legend box, annotations,
 * slice titles, then slices picked by the mouse ray in XPD. The first handler that claims one of
 * those events ends it, while a release is offered to every handler. The slice total MW is rebuilt
 * under a lock on m_objSync, so construction or deserialization must create that object before WPD
 * runs.
 */
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Titles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Light3D = Arction.WinForms.Charting.Views.View3D.Light3D;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
  /// <summary>3D pie view class.</summary>
  /// <remarks>
  ///   <para>
  ///     Access to this class is obtained through the
  ///     Arction.WinForms.Charting.LightningChartUltimate.ViewPie3D property.
  ///   </para>
  /// </remarks>
  [Serializable]
  [Description("3D pie view class.")]
  [TypeConverter(typeof (GeneralTypeConverter))]
  public partial class ViewPie3D : View3DBase
  {
    /// <summary>
    /// Default X, Y and Z extents that CreateDimensions gives a new view: a pie 150 units wide and
    /// deep and 25 units thick, which matches the Thickness default.
    /// </summary>
    internal const float IW = 150f;
    internal const float JW = 25f;
    internal const float KW = 150f;
    /// <summary>
    /// Kept at 0 or more by ExplodePercents. PGC grows an exploded slice's radius by this share, so
    /// 10 turns a radius of 75 into 82.5.
    /// </summary>
    internal double m_dExplodePercent = 10.0;
    /// <summary>
    /// Clamped to 0..100 by DonutInnerPercents.
    /// </summary>
    internal double m_dDonutInnerPercent = 50.0;
    internal PieStyle3D m_enumPieStyle;
    internal string m_strTitlesNumberFormat = "0.0";
    internal PieTitleStyle m_titlesStyle;
    /// <summary>
    /// Clamped to 0..100 by Rounding.
    /// </summary>
    internal double m_dRoundingPercentage = 5.0;
    internal double m_dStartAngle;
    /// <summary>
    /// The Values setter never leaves this null; it swaps a null list for an empty one. WPD sums
    /// it, XPD hit-tests it and every mouse handler walks it.
    /// </summary>
    internal List<PieSlice> m_listPieItems = new List<PieSlice>();
    internal MaterialPie3D m_material;
    internal LightingScheme m_lightingScheme = LightingScheme.DirectionalFromCamera;
    /// <summary>
    /// The Annotations setter likewise never leaves this null. The mouse handlers walk it from the
    /// last entry to the first.
    /// </summary>
    internal List<Annotation3DPie> m_listAnnotations = new List<Annotation3DPie>();
    internal LegendBoxPie3D m_legendBox3DPie;
    internal ZoomPanOptionsPie3D m_zoomPanOptions;
    [NonSerialized]
    internal int LW;
    [NonSerialized]
    internal double MW;
    [NonSerialized]
    private int m_iLastAnnotationCount;
    [NonSerialized]
    private object m_objSync;
    [NonSerialized]
    private List<A.SD> m_listHitItems;

    /// <summary>Camera viewpoint has changed.</summary>
    [field: NonSerialized]
    [Description("Camera viewpoint has changed")]
    public event ViewPie3D.CameraViewChangedHandler CameraViewChanged;

    /// <summary>Dimensions have changed.</summary>
    [field: NonSerialized]
    [Description("Dimensions have changed")]
    public event ViewPie3D.DimensionsChangedHandler DimensionsChanged;

    /// <summary>Constructor</summary>
    public ViewPie3D(LightningChartUltimate owner)
      : base(owner)
    {
      // The parameterless constructor also calls Construct, so both paths build the material,
      // legend box, zoom/pan options and default lights.
      this.Construct();
    }

    /// <summary>Constructor</summary>
    public ViewPie3D() => this.Construct();

    /// <summary>3D pie draw style.</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is PieStyle3D.Pie.
    ///   </para>
    /// </remarks>
    [DefaultValue(PieStyle3D.Pie)]
    [Description("3D pie draw style.")]
    public PieStyle3D Style
    {
      get => this.m_enumPieStyle;
      set
      {
        this.m_enumPieStyle = value;
        // As with the other shape setters, WEC first discards every slice's cached draw data
        // through JPC and then passes the change to the base.
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Dimensions (size) of the 3D chart view.</summary>
    [Browsable(false)]
    [Description("Dimensions (size) of the 3D chart view.")]
    public override PointFloatXYZ Dimensions => this.m_dimensions;

    /// <summary>Explode percent.</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is 10 percent.
    ///   </para>
    /// </remarks>
    [Description("Explode percent.")]
    [DefaultValue(typeof (double), "10")]
    public double ExplodePercents
    {
      get => this.m_dExplodePercent;
      set
      {
        // Negative values become 0 and there is no upper bound. A value of 150 makes an exploded
        // slice's radius 2.5 times its normal radius in PGC.
        this.m_dExplodePercent = value < 0.0 ? 0.0 : value;
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Donut inner diameter, in percents.</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is 50 percent.
    ///   </para>
    /// </remarks>
    [DefaultValue(typeof (double), "50")]
    [Description("Donut inner diameter, in percents.")]
    public double DonutInnerPercents
    {
      get => this.m_dDonutInnerPercent;
      set
      {
        // Clamped to 0..100: -5 stores 0, 120 stores 100, and 40 stays 40.
        this.m_dDonutInnerPercent = value < 0.0 ? 0.0 : (100.0 < value ? 100.0 : value);
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Number formatting string used when a numeric titles style is selected</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is '0.0'.
    ///   </para>
    /// </remarks>
    [DefaultValue("0.0")]
    [Description("Number formatting string used when a numeric titles style is selected")]
    public string TitlesNumberFormat
    {
      get => this.m_strTitlesNumberFormat;
      set
      {
        this.m_strTitlesNumberFormat = value;
        // Passes flags 0 to WEC, as the TitlesStyle and ZoomPanOptions setters do, while the shape
        // setters pass 1024. WEC still runs JPC in both cases.
        this.WEC(this, this, 0U, "");
      }
    }

    /// <summary>Pie slice values.</summary>
    [Description("Pie slice values.")]
    public List<PieSlice> Values
    {
      get => this.m_listPieItems;
      set
      {
        // The list is stored by reference. Later edits to the caller's list reach the pie without
        // passing through this setter, and only ItemListChanged then rebuilds the total.
        this.m_listPieItems = value;
        if (this.m_listPieItems != null)
        {
          foreach (PieSlice pieSlice in this.m_listPieItems)
          {
            // Each non-null slice is bound to this view through YEC before the total is rebuilt.
            if (pieSlice != null)
              pieSlice.YEC(this);
          }
        }
        else
          this.m_listPieItems = new List<PieSlice>();
        // WPD must run after the binding pass so that MW matches the new list before WEC asks for
        // a redraw.
        this.WPD();
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Pie thickness.</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is 25.
    ///   </para>
    /// </remarks>
    [Description("Pie thickness.")]
    [DefaultValue(typeof (double), "25")]
    public double Thickness
    {
      // Thickness is the Y extent of the dimensions. The setter writes the float field directly,
      // so the value is stored as a float and negatives become 0.
      get => (double) this.m_dimensions.Y;
      set
      {
        this.m_dimensions.m_fY = (float) (value < 0.0 ? 0.0 : value);
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Titles style</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is PieTitleStyle.Titles.
    ///   </para>
    /// </remarks>
    [DefaultValue(PieTitleStyle.Titles)]
    [Description("Titles style")]
    public PieTitleStyle TitlesStyle
    {
      get => this.m_titlesStyle;
      set
      {
        this.m_titlesStyle = value;
        this.WEC(this, this, 0U, "");
      }
    }

    /// <summary>Edge rounding percentage.</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is 5 percent.
    ///   </para>
    /// </remarks>
    [Description("Edge rounding percentage.")]
    [DefaultValue(typeof (double), "5")]
    public double Rounding
    {
      get => this.m_dRoundingPercentage;
      set
      {
        // Clamped to 0..100 in the same way as DonutInnerPercents.
        this.m_dRoundingPercentage = value < 0.0 ? 0.0 : (100.0 < value ? 100.0 : value);
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Pie first item start angle.</summary>
    /// <remarks>
    ///   <para>
    ///     Default value is 0 degrees.
    ///   </para>
    /// </remarks>
    [Description("Pie first item start angle.")]
    [DefaultValue(typeof (double), "0")]
    public double StartAngle
    {
      get => this.m_dStartAngle;
      set
      {
        this.m_dStartAngle = value;
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Lighting scheme.</summary>
    [DefaultValue(LightingScheme.DirectionalFromCamera)]
    [Description("Lighting scheme.")]
    public LightingScheme LightingScheme
    {
      get => this.m_lightingScheme;
      set
      {
        this.m_lightingScheme = value;
        // The chosen scheme is applied through SetPredefinedLightingScheme before WEC reports the
        // change.
        this.SetPredefinedLightingScheme(this.m_lightingScheme);
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>List of annotations.</summary>
    [Description("List of annotations.")]
    public List<Annotation3DPie> Annotations
    {
      get => this.m_listAnnotations;
      set
      {
        this.m_listAnnotations = value;
        if (this.m_listAnnotations != null)
        {
          foreach (Annotation3DPie annotation in this.m_listAnnotations)
          {
            if (annotation != null)
              annotation.YEC(this);
          }
        }
        else
          this.m_listAnnotations = new List<Annotation3DPie>();
        // Unlike the other setters, this passes 0 rather than the view as the item, together with
        // flags 0.
        this.WEC(this, 0, 0U, "");
      }
    }

    /// <summary>Pie material.</summary>
    [Description("Pie material.")]
    public MaterialPie3D Material
    {
      get => this.m_material;
      set
      {
        // SetMaterial replaces null with a fresh material, so Material does not stay null after
        // this setter.
        this.SetMaterial(value);
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Pie legend box.</summary>
    [Description("Pie legend box.")]
    public LegendBoxPie3D LegendBox3DPie
    {
      get => this.m_legendBox3DPie;
      set
      {
        // Unlike Material and ZoomPanOptions, a null legend box is stored as null. The mouse
        // handlers and JPC check for null before they use it.
        this.SetLegendBox(value);
        this.WEC(this, this, 1024U, "");
      }
    }

    /// <summary>Zoom, pan and rotation options.</summary>
    [Description("Zoom, pan and rotation options.")]
    public ZoomPanOptionsPie3D ZoomPanOptions
    {
      get => this.m_zoomPanOptions;
      set
      {
        // A null value is replaced by new ZoomPanOptionsPie3D options owned by this view.
        this.SetZoomPanOptions(value);
        this.WEC(this, this, 0U, "");
      }
    }

    /// <summary>
    /// Release all resources used by this Arction.WinForms.Charting.Views.ViewPie3D.ViewPie3D.
    /// </summary>
    /// <param name="disposing">Are we disposing?</param>
    protected override void Dispose(bool disposing)
    {
      // Child objects are disposed and lists cleared only when disposing is true. The three child
      // references are set to null in both cases before the base runs.
      if (disposing)
      {
        if (this.m_material != null)
          this.m_material.Dispose();
        if (this.m_legendBox3DPie != null)
          this.m_legendBox3DPie.Dispose();
        if (this.m_listAnnotations != null)
          this.m_listAnnotations.Clear();
        if (this.m_listHitItems != null)
          this.m_listHitItems.Clear();
        if (this.m_listPieItems != null)
          this.m_listPieItems.Clear();
        if (this.m_zoomPanOptions != null)
          this.m_zoomPanOptions.Dispose();
      }
      this.m_material = null;
      this.m_legendBox3DPie = null;
      this.m_zoomPanOptions = null;
      base.Dispose(disposing);
    }

    protected override void Construct()
    {
      // The base is built first. The sync object is created next, so WPD can lock, and then the
      // material, legend box and zoom/pan options, each owned by this view.
      base.Construct();
      this.m_objSync = new object();
      this.CreateMaterial();
      this.CreateLegendBox();
      this.CreateZoomPanOptions();
      ExtensionsClass.FB<Light3D>(this.m_listLights);
      // The lights list is replaced by a new list filled from View3DBase.CreateDefaultLights.
      this.m_listLights = new List<Light3D>(View3DBase.CreateDefaultLights());
    }

    protected override void HandleDeserialization()
    {
      // m_objSync is not serialized, so it is recreated here. Zoom/pan options that are absent
      // after deserialization are rebuilt.
      this.m_objSync = new object();
      if (this.m_zoomPanOptions == null)
        this.m_zoomPanOptions = new ZoomPanOptionsPie3D(this);
      base.HandleDeserialization();
    }

    private void CreateMaterial()
    {
      // Used by Construct and by SetMaterial's null path. Any material still held is disposed
      // before the replacement is created.
      if (this.m_material != null)
        this.m_material.Dispose();
      this.m_material = new MaterialPie3D(this);
    }

    private void CreateLegendBox()
    {
      // Any legend box still held is disposed before a new one bound to this view replaces it.
      if (this.m_legendBox3DPie != null)
        this.m_legendBox3DPie.Dispose();
      this.m_legendBox3DPie = new LegendBoxPie3D(this);
    }

    protected override void CreateCamera()
    {
      // Made at the pie's own preset (not the base's Default first), so the preset locks the turn axis from the new
      // camera: the pie turns about its vertical axis.
      if (this.m_camera != null)
        this.m_camera.Dispose();
      this.m_camera = new Camera3D(this);
      this.m_camera.TQD(PredefinedCamera.PiePerspective);
    }

    protected override void CreateDimensions()
    {
      // Uses the 150 x 25 x 150 defaults, with this view passed to the point as its owner.
      this.m_dimensions = new PointFloatXYZ(this, IW, JW, KW);
    }

    private void CreateZoomPanOptions()
    {
      this.m_zoomPanOptions = new ZoomPanOptionsPie3D(this);
    }

    private void SetMaterial(MaterialPie3D material)
    {
      // A non-null material is bound to this view through YEC and kept. Only null falls through to
      // CreateMaterial, which then has nothing to dispose because the field was just set to null.
      this.m_material = material;
      if (this.m_material != null)
      {
        this.m_material.YEC(this);
        return;
      }
      this.CreateMaterial();
    }

    private void SetLegendBox(LegendBoxPie3D legendBox)
    {
      this.m_legendBox3DPie = legendBox;
      // A null legend box is not replaced here, unlike in SetMaterial and SetZoomPanOptions.
      if (this.m_legendBox3DPie != null)
        this.m_legendBox3DPie.YEC(this);
    }

    private void SetZoomPanOptions(ZoomPanOptionsPie3D options)
    {
      // Same pattern as SetMaterial: non-null options are bound to this view, and null is replaced
      // by new options.
      this.m_zoomPanOptions = options;
      if (this.m_zoomPanOptions != null)
      {
        this.m_zoomPanOptions.YEC(this);
        return;
      }
      this.CreateZoomPanOptions();
    }

    internal void WPD()
    {
      // Records whether any non-null slice exists, so JPC runs only when there is slice draw data
      // to drop.
      bool anySlice = false;
      lock (this.m_objSync)
      {
        // The total is rebuilt from zero while m_objSync is held.
        this.MW = 0.0;
        if (this.m_listPieItems != null)
        {
          foreach (PieSlice slice in this.m_listPieItems)
          {
            if (slice != null)
            {
              slice.YEC(this);
              anySlice = true;
              // NaN values are skipped and negative values count by their magnitude: the values 3,
              // -2 and NaN give MW = 5.
              if (!double.IsNaN(slice.m_dValue))
                this.MW += Math.Abs(slice.m_dValue);
            }
          }
        }
      }
      // JPC runs after the lock has been released.
      if (anySlice)
        this.JPC();
    }

    internal override void QEC()
    {
      // Invalidation requests from the base take the same cache drop that WEC uses.
      this.JPC();
    }

    internal void JPC()
    {
      // The legend box is invalidated first, then every slice, then every annotation.
      if (this.m_legendBox3DPie != null)
        this.m_legendBox3DPie.QEC();
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          // Each slice gets its FW flag set and its YV draw data released through
          // ExtensionsClass.TB before the reference is cleared. EW, when present, gets K().
          slice.FW = true;
          ExtensionsClass.TB(slice.YV as DrawData);
          slice.YV = null;
          if (slice.EW != null)
            slice.EW.K();
        }
      }
      if (this.m_listAnnotations != null)
      {
        // Each annotation's draw data is dropped through QEC with A.RB.A.
        foreach (Annotation3DPie annotation in this.m_listAnnotations)
          annotation.QEC(A.RB.A);
      }
    }

    internal override void SFC(bool force = false)
    {
      // Only annotation draw data is freed here; slice draw data is dropped by JPC.
      this.FreeAnnotationsDrawData();
    }

    /// <summary>
    /// Does nothing for the pie view.
    /// </summary>
    internal override void RFC()
    {
    }

    protected override void FreeAnnotationsDrawData()
    {
      // The base frees its own annotation data first, then each pie annotation drops its data
      // through QEC.
      base.FreeAnnotationsDrawData();
      if (this.m_listAnnotations == null)
        return;
      foreach (Annotation3DPie annotation in this.m_listAnnotations)
        annotation.QEC(A.RB.A);
    }

    protected override void HandleMarginsChanged()
    {
      base.HandleMarginsChanged();
    }

    protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
    {
      // With M null, the event is reported as unhandled before any state is touched.
      if (this.M == null)
        return false;
      if (this.m_legendBox3DPie != null)
      {
        // The legend's UQ and VQ are cleared on every move, so values read later in this event
        // come only from this event's legend hit tests.
        this.m_legendBox3DPie.UQ = null;
        this.m_legendBox3DPie.VQ = null;
      }
      if (base.MouseMoved(eventArguments, eventType, chart))
        return true;
      bool outsideGraph = !this.m_bMouseIsOverGraph;
      int x = chart.JE;
      int y = chart.KE;
      // A move to the same coordinates as the last one stops here with false.
      if (this.MoveOnSameCoordinate(x, y))
        return false;
      MouseItemBase activeItem = null;
      // A focused item in the middle of an operation (any state but IdleMouseOver, Idle or
      // Release) gets the move first, unless KBB is set. If it declines, focus is cleared. A
      // focused item in the Idle state simply loses focus.
      if (!this.KBB && this.FS.Item is MouseItemBase)
      {
        MouseItemBase item = this.FS.Item as MouseItemBase;
        if (item.LO != MouseItemBase.ObjectMouseState.IdleMouseOver && item.LO != MouseItemBase.ObjectMouseState.Idle && item.LO != MouseItemBase.ObjectMouseState.Release)
        {
          activeItem = item;
          if (this.HandleMouseMoveAction(eventArguments, outsideGraph, item))
            return true;
          this.FS.Item = null;
        }
        else if (item.LO == MouseItemBase.ObjectMouseState.Idle)
          this.FS.Item = null;
      }
      // The chart title is skipped when it is the focused item that was already offered this move
      // above.
      if (this.O.m_title.m_bVisible && this.O.m_title.m_bMouseInteraction && O.m_title != activeItem && this.HandleMouseMoveAction(eventArguments, outsideGraph, this.O.m_title))
        return true;
      if (this.HandleHorizontalScrollBarsMouseMove(eventArguments, outsideGraph, activeItem))
        return true;
      if (this.HandleVerticalScrollBarsMouseMove(eventArguments, outsideGraph, activeItem))
        return true;
      // The legend box is skipped in the same way when it is the focused item.
      if (this.m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible && this.m_legendBox3DPie.m_bMouseInteraction && m_legendBox3DPie != activeItem)
      {
        this.m_legendBox3DPie.UQ = null;
        this.m_legendBox3DPie.VQ = null;
        bool changed = false;
        // Hover highlighting runs only while the legend box itself is in IdleMouseOver. The first
        // slice entry that H reports under the cursor is highlighted through AFC, and every other
        // slice is unhighlighted.
        if (this.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle && this.m_legendBox3DPie.LO == MouseItemBase.ObjectMouseState.IdleMouseOver)
        {
          bool entryFound = false;
          this.m_legendBox3DPie.GR = false;
          if (this.m_listPieItems != null)
          {
            foreach (PieSlice pieSlice in this.m_listPieItems)
            {
              LegendBoxMouseObject legendObject = (LegendBoxMouseObject) pieSlice;
              PieSlice slice = legendObject.F as PieSlice;
              if (slice != null)
              {
                bool highlightedBefore = slice.AP;
                A.XB highlightable = slice;
                if (!entryFound && legendObject.H(x, y, this.m_legendBox3DPie, this))
                {
                  if (highlightable != null)
                    highlightable.AFC(true);
                  changed = true;
                  entryFound = true;
                }
                else if (highlightable != null)
                  highlightable.AFC(false);
                // AP is compared before and after, so the legend entry update runs only for slices
                // whose highlight actually flipped.
                if (highlightedBefore != slice.AP)
                {
                  this.SetLegendEntryHighlight(slice.AP, slice);
                  changed = true;
                }
              }
            }
          }
          // A found entry makes the legend box the focused item if none is set, marks it NO and
          // ends the event.
          if (entryFound)
          {
            this.m_legendBox3DPie.MO = this.m_legendBox3DPie.LO;
            this.m_legendBox3DPie.GR = true;
            if (this.FS.Item == null)
              this.FS.Item = this.m_legendBox3DPie;
            this.m_legendBox3DPie.NO = true;
            return true;
          }
        }
        // Once the legend box goes Idle after a highlight (GR set), every slice highlight is
        // cleared and GR is reset.
        if (this.m_legendBox3DPie.GR && this.m_legendBox3DPie.LO == MouseItemBase.ObjectMouseState.Idle)
        {
          if (this.m_listPieItems != null)
          {
            foreach (PieSlice pieSlice in this.m_listPieItems)
            {
              PieSlice slice = ((LegendBoxMouseObject) pieSlice).F as PieSlice;
              if (slice != null)
              {
                A.XB highlightable = slice;
                if (highlightable != null)
                  highlightable.AFC(false);
              }
            }
          }
          this.m_legendBox3DPie.GR = false;
        }
        if (this.HandleMouseMoveOnLegendBoxScrollBars(this.m_legendBox3DPie, eventArguments, outsideGraph))
        {
          if (changed)
            this.m_legendBox3DPie.NO = true;
          return true;
        }
        if (this.HandleMouseMoveAction(eventArguments, outsideGraph, this.m_legendBox3DPie))
        {
          if (changed)
            this.m_legendBox3DPie.NO = true;
          return true;
        }
        // A highlight change counts as handled even when no legend action applied.
        if (changed)
          return true;
      }
      // Annotations are tried from the last list entry to the first, so where they overlap the
      // later entry gets the move.
      for (int index = (this.m_listAnnotations != null ? this.m_listAnnotations.Count : 0) - 1; 0 <= index; index--)
      {
        Annotation3DPie annotation = this.m_listAnnotations[index];
        if (annotation.m_bVisible && annotation != activeItem && this.HandleMouseMoveAction(eventArguments, outsideGraph, annotation))
          return true;
      }
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          if (this.HandleMouseMoveAction(eventArguments, outsideGraph, slice.m_title))
            return true;
        }
      }
      // The pick ray is rebuilt from the cursor position and stored in YY before XPD tests the
      // slices with it.
      this.YY = this.VVD(new SharpDX.Vector2(x, y));
      object hitObject = this.XPD(x, y, eventArguments.Button, this.YY);
      // A slice hit by the ray is the only slice tried. With no hit, every slice except the
      // focused one gets the move through OGC.
      if (hitObject is PieSlice)
      {
        if (this.OGC(eventArguments, eventType, hitObject as PieSlice, A.MB.F))
          return true;
      }
      else if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          if (slice != activeItem && this.OGC(eventArguments, eventType, slice, A.MB.F))
            return true;
        }
      }
      return false;
    }

    private void SetLegendEntryHighlight(bool highlighted, PieSlice slice)
    {
      if (slice != null)
      {
        // Updates the legend entry through VJD and then raises the legend's series-title
        // mouse-over event with the same flag.
        this.m_legendBox3DPie.VJD(highlighted, slice);
        this.m_legendBox3DPie.OnSeriesTitleMouseMoveOver(highlighted, slice);
      }
    }

    protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
    {
      if (this.M == null)
        return false;
      // The base handler runs first, but its result is ignored; the pie's own dispatch decides the
      // return value.
      base.MouseDown(eventArguments, eventType, chart);
      bool outsideGraph = !this.m_bMouseIsOverGraph;
      int x = chart.JE;
      int y = chart.KE;
      // The chart title takes the press only when it is visible, interactive and movable by mouse.
      if (this.O.m_title != null && this.O.m_title.m_bVisible && this.O.m_title.m_bMouseInteraction && this.O.m_title.m_bMoveByMouse && this.HandleMouseDownAction(eventArguments, outsideGraph, this.O.m_title))
        return true;
      if (this.HandleHorizontalScrollBarsMouseDown(eventArguments, eventType, outsideGraph))
        return true;
      if (this.HandleVerticalScrollBarsMouseDown(eventArguments, eventType, outsideGraph))
        return true;
      if (this.m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible && this.m_legendBox3DPie.m_bMouseInteraction)
      {
        if (x >= this.m_legendBox3DPie.m_borderRect.X && x <= this.m_legendBox3DPie.m_borderRect.Right && y >= this.m_legendBox3DPie.m_borderRect.Y && y <= this.m_legendBox3DPie.m_borderRect.Bottom)
        {
          this.m_legendBox3DPie.UQ = null;
          this.m_legendBox3DPie.VQ = null;
          if (this.m_legendBox3DPie.m_bShowCheckboxes && this.m_listPieItems != null)
          {
            foreach (PieSlice slice in this.m_listPieItems)
            {
              if (((LegendBoxMouseObject) slice).I(x, y, this.m_legendBox3DPie, this))
                return true;
            }
          }
          else if (this.m_listPieItems != null)
          {
            foreach (PieSlice slice in this.m_listPieItems)
            {
              if (((LegendBoxMouseObject) slice).J(x, y, this.m_legendBox3DPie, this))
              {
                this.m_legendBox3DPie.seriesTitleMouseAction(eventType);
                return true;
              }
            }
          }
        }
        if (this.HandleMouseDownOnLegendBoxScrollBars(this.m_legendBox3DPie, eventArguments, eventType, outsideGraph))
          return true;
        if (this.HandleMouseDownAction(eventArguments, outsideGraph, this.m_legendBox3DPie))
          return true;
      }
      // Annotations again go from the last entry to the first.
      int annotationCount = this.m_listAnnotations != null ? this.m_listAnnotations.Count : 0;
      if (annotationCount > 0)
      {
        for (int index = annotationCount - 1; 0 <= index; index--)
        {
          Annotation3DPie annotation = this.m_listAnnotations[index];
          if (this.HandleMouseDownAction(eventArguments, outsideGraph, annotation))
            return true;
        }
      }
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          if (this.HandleMouseDownAction(eventArguments, outsideGraph, slice.m_title))
            return true;
        }
      }
      // A slice picked by the ray gets the press before any camera action is considered.
      this.YY = this.VVD(new SharpDX.Vector2(x, y));
      MouseItemBase hitItem = this.XPD(x, y, eventArguments.Button, this.YY) as MouseItemBase;
      if (hitItem != null && this.HandleMouseDownAction(eventArguments, outsideGraph, hitItem))
        return true;
      bool leftButton = eventArguments.Button == MouseButtons.Left;
      bool rightButton = eventArguments.Button == MouseButtons.Right;
      bool middleButton = eventArguments.Button == MouseButtons.Middle;
      // A button mapped to Rotate starts the camera turn through WQD. The start point, the camera
      // target, VW, TW, XW and the three rotation angles are recorded so the drag can be measured
      // from them.
      if (leftButton && this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3DPie.Rotate || rightButton && this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3DPie.Rotate || middleButton && this.m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3DPie.Rotate)
      {
        this.WQD(new Double2(x, y));
        this.FBB = new PointInt(x, y);
        this.m_vPanZoomStartCamTarget = new SharpDX.Vector3(this.m_camera.m_target.m_fX, this.m_camera.m_target.m_fY, this.m_camera.m_target.m_fZ);
        this.m_vPanZoomStartCamLocation = this.m_camera.VW;
        this.IBB = this.m_camera.TW;
        this.JBB = this.m_camera.XW;
        this.m_dCamRotationXOnStart = this.m_camera.m_dRotationX;
        this.m_dCamRotationYOnStart = this.m_camera.m_dRotationY;
        this.m_dCamRotationZOnStart = this.m_camera.m_dRotationZ;
      }
      // Pan records the same start point and camera values as Rotate, but not the rotation angles.
      if (leftButton && this.m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction3DPie.Pan || rightButton && this.m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction3DPie.Pan || middleButton && this.m_zoomPanOptions.m_mouseButtonActionMiddle == MouseButtonAction3DPie.Pan)
      {
        this.GBB = MouseButtonAction3D.Pan;
        // The drag pans the camera's target in the base move step, as the 3D view's pan does, until the release (OFC).
        this.SetDragAndWheelStartPoints(x, y, MouseButtonAction3D.Pan);
        this.FBB = new PointInt(x, y);
        this.m_vPanZoomStartCamTarget = new SharpDX.Vector3(this.m_camera.m_target.m_fX, this.m_camera.m_target.m_fY, this.m_camera.m_target.m_fZ);
        this.m_vPanZoomStartCamLocation = this.m_camera.VW;
        this.IBB = this.m_camera.TW;
        this.JBB = this.m_camera.XW;
      }
      // Returns false even when a rotate or pan has just started.
      return false;
    }

    protected override bool MouseClicked(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
    {
      // The base result is ignored. Each item below receives the click through EFC and claims it
      // if it then leaves the Idle state.
      base.MouseClicked(eventArguments, eventType, chart);
      bool outsideGraph = !this.m_bMouseIsOverGraph;
      int x = chart.JE;
      int y = chart.KE;
      if (this.O.m_title.m_bVisible && this.O.m_title.m_bMouseInteraction)
      {
        this.O.m_title.EFC(eventArguments, eventType, A.MB.F, true, outsideGraph, false);
        if (this.O.m_title.LO != MouseItemBase.ObjectMouseState.Idle)
        {
          this.FS.Item = this.O.m_title;
          return true;
        }
      }
      if (this.HandleHorizontalScrollBarsClicked(eventArguments, eventType, outsideGraph))
        return true;
      if (this.HandleVerticalScrollBarsClicked(eventArguments, eventType, outsideGraph))
        return true;
      if (this.m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible && this.m_legendBox3DPie.m_bMouseInteraction)
      {
        if (x >= this.m_legendBox3DPie.m_borderRect.X && x <= this.m_legendBox3DPie.m_borderRect.Right && y >= this.m_legendBox3DPie.m_borderRect.Y && y <= this.m_legendBox3DPie.m_borderRect.Bottom)
        {
          this.m_legendBox3DPie.UQ = null;
          this.m_legendBox3DPie.VQ = null;
          if (this.m_legendBox3DPie.m_bShowCheckboxes && this.m_listPieItems != null)
          {
            foreach (PieSlice slice in this.m_listPieItems)
            {
              if (((LegendBoxMouseObject) slice).I(x, y, this.m_legendBox3DPie, this))
                return true;
            }
          }
          else if (this.m_listPieItems != null)
          {
            foreach (PieSlice slice in this.m_listPieItems)
            {
              if (((LegendBoxMouseObject) slice).J(x, y, this.m_legendBox3DPie, this))
              {
                this.m_legendBox3DPie.seriesTitleMouseAction(eventType);
                return true;
              }
            }
          }
        }
        if (this.HandleMouseClickedOnLegendBoxScrollBars(this.m_legendBox3DPie, eventArguments, eventType, outsideGraph))
          return true;
        this.m_legendBox3DPie.EFC(eventArguments, eventType, A.MB.F, false, outsideGraph, false);
        if (this.m_legendBox3DPie.LO != MouseItemBase.ObjectMouseState.Idle)
        {
          this.FS.Item = this.m_legendBox3DPie;
          return true;
        }
      }
      for (int index = (this.m_listAnnotations != null ? this.m_listAnnotations.Count : 0) - 1; index >= 0; index--)
      {
        Annotation3DPie annotation = this.m_listAnnotations[index];
        // Each annotation, from the last to the first, gets the click through EFC. The first one
        // that leaves Idle becomes the focused item.
        annotation.EFC(eventArguments, eventType, A.MB.F, false, false, false);
        if (annotation.LO != MouseItemBase.ObjectMouseState.Idle)
        {
          this.FS.Item = annotation;
          // When the clicked annotation has OO set, OO is cleared on every other annotation and
          // their draw data dropped. WEC is called once, and only if at least one annotation was
          // changed.
          if (annotation.OO)
          {
            bool deselected = false;
            foreach (Annotation3DPie other in this.m_listAnnotations)
            {
              if (other != annotation && other.OO)
              {
                other.OO = false;
                other.QEC(A.RB.A);
                deselected = true;
              }
            }
            if (deselected)
              this.WEC(this, this, 0U, "");
          }
          return true;
        }
      }
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          SeriesTitle3D title = slice.m_title;
          // Slice titles follow the same rule: the first one that leaves Idle takes focus and ends
          // the click.
          title.EFC(eventArguments, eventType, A.MB.F, true, outsideGraph, false);
          if (title.LO != MouseItemBase.ObjectMouseState.Idle)
          {
            this.FS.Item = title;
            return true;
          }
        }
      }
      // A slice picked by the ray receives the click through EFC with A.MB.A. Any other hit type
      // is judged only by its current LO state.
      this.YY = this.VVD(new SharpDX.Vector2(x, y));
      MouseItemBase hitItem = this.XPD(x, y, eventArguments.Button, this.YY) as MouseItemBase;
      if (hitItem != null)
      {
        if (hitItem is PieSlice)
          (hitItem as PieSlice).EFC(eventArguments, eventType, this.YY, A.MB.A);
        if (hitItem.LO != MouseItemBase.ObjectMouseState.Idle)
        {
          this.FS.Item = hitItem;
          return true;
        }
      }
      return false;
    }

    protected override bool MouseUp(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
    {
      if (this.M == null)
        return false;
      bool outsideGraph = !this.m_bMouseIsOverGraph;
      bool notHandledYet = true;
      bool handled = false;
      int x = chart.JE;
      int y = chart.KE;
      // The release ends a turn or pan the press started.
      this.OFC();
      // Every handler below is called in turn, with notHandledYet and handled passed by ref, so
      // each one sees whether an earlier one took the release.
      if (this.O.m_title.m_bVisible && this.O.m_title.m_bMouseInteraction)
        this.HandleMouseUpAction(eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled, this.O.m_title);
      this.HandleHorizontalScrollBarsMouseUp(eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled);
      this.HandleVerticalScrollBarsMouseUp(eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled);
      if (this.m_legendBox3DPie != null && this.m_legendBox3DPie.m_bVisible && this.m_legendBox3DPie.m_bMouseInteraction)
      {
        // Legend entry releases inside the border return at once. K is tested when checkboxes are
        // shown; otherwise L is tested and triggers the series-title action.
        if (x >= this.m_legendBox3DPie.m_borderRect.X && x <= this.m_legendBox3DPie.m_borderRect.Right && y >= this.m_legendBox3DPie.m_borderRect.Y && y <= this.m_legendBox3DPie.m_borderRect.Bottom)
        {
          this.m_legendBox3DPie.UQ = null;
          this.m_legendBox3DPie.VQ = null;
          if (this.m_legendBox3DPie.m_bShowCheckboxes && this.m_listPieItems != null)
          {
            foreach (PieSlice slice in this.m_listPieItems)
            {
              if (((LegendBoxMouseObject) slice).K(x, y, this.m_legendBox3DPie, this))
              {
                // UQ is cleared just above and set only by the legend hit, so a non-null value
                // means a checkbox was hit. Releasing on a checkbox toggles that slice's explode
                // state, and raises CheckBoxStateChanged.
                if (this.m_legendBox3DPie.UQ != null)
                {
                  slice.m_bExplode = !slice.m_bExplode;
                  this.m_legendBox3DPie.onCheckBoxStateChanged();
                }
                return true;
              }
            }
          }
          else if (this.m_listPieItems != null)
          {
            foreach (PieSlice slice in this.m_listPieItems)
            {
              if (((LegendBoxMouseObject) slice).L(x, y, this.m_legendBox3DPie, this))
              {
                this.m_legendBox3DPie.seriesTitleMouseAction(eventType);
                return true;
              }
            }
          }
        }
        // The legend scroll bars and the legend box get the release whether or not the cursor was
        // inside the border.
        this.HandleMouseUpOnLegendBoxScrollBars(this.m_legendBox3DPie, eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled);
        this.HandleMouseUpAction(eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled, this.m_legendBox3DPie);
      }
      int annotationCount = this.m_listAnnotations != null ? this.m_listAnnotations.Count : 0;
      if (annotationCount > 0)
      {
        // All annotations, then all slice titles, receive the release; none of them ends the
        // dispatch.
        for (int index = annotationCount - 1; 0 <= index; index--)
        {
          Annotation3DPie annotation = this.m_listAnnotations[index];
          this.HandleMouseUpAction(eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled, annotation);
        }
      }
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
          this.HandleMouseUpAction(eventArguments, eventType, outsideGraph, ref notHandledYet, ref handled, slice.m_title);
      }
      this.YY = this.VVD(new SharpDX.Vector2(x, y));
      MouseItemBase hitItem = this.XPD(x, y, eventArguments.Button, this.YY) as MouseItemBase;
      if (hitItem != null)
      {
        bool sliceHandled = false;
        if (hitItem is PieSlice)
          sliceHandled = ((PieSlice) hitItem).EFC(eventArguments, eventType, this.YY, A.MB.A);
        // When the picked slice handles the release but an earlier handler already took it, the
        // slice is set back to idle. It becomes the focused item only if none is set.
        if (sliceHandled)
        {
          if (!notHandledYet)
            ViewBase.SetMousedItemToIdle(hitItem);
          if (this.FS.Item == null)
            this.FS.Item = hitItem;
          notHandledYet = false;
          handled = true;
        }
      }
      // XPD has just filled this list, so it is not null. Every hit after the first is set to
      // idle, so only the first can stay in a mouse state.
      int hitCount = this.m_listHitItems.Count;
      if (1 < hitCount)
      {
        for (int index = 1; index < hitCount; index++)
          ViewBase.SetMousedItemToIdle(this.m_listHitItems[index].A as MouseItemBase);
      }
      return handled;
    }

    internal override bool ZFC(MouseEventArgs eventArguments, LightningChartUltimate chart)
    {
      bool outsideGraph = !this.m_bMouseIsOverGraph;
      // Wheel input goes first to a focused item in an active state (not IdleMouseOver or Idle),
      // unless KBB is set. The wheel counts as handled if the item stays out of Idle after EFC;
      // otherwise the base decides.
      if (!this.KBB && this.FS.Item is MouseItemBase)
      {
        MouseItemBase item = this.FS.Item as MouseItemBase;
        if (item.LO != MouseItemBase.ObjectMouseState.IdleMouseOver && item.LO != MouseItemBase.ObjectMouseState.Idle)
        {
          item.EFC(eventArguments, MouseEventType.WheelScrolled, A.MB.F, false, outsideGraph, false);
          if (item.LO != MouseItemBase.ObjectMouseState.Idle)
            return true;
        }
      }
      return base.ZFC(eventArguments, chart);
    }

    internal override bool OGC(MouseEventArgs eventArguments, MouseEventType eventType, MouseItemBase item, A.MB mode)
    {
      bool handled = false;
      // Only slices are handled here, and they read the stored ray YY. All other items go to the
      // base.
      if (item is PieSlice)
        (item as PieSlice).EFC(eventArguments, eventType, this.YY, mode);
      else
        return base.OGC(eventArguments, eventType, item, mode);
      // By operator precedence, this holds when the item is focused and hovering, or when it is in
      // any drag, resize, rotate, selecting or selected state, focused or not. Such items get NO
      // and take focus if none is set.
      if (item == this.FS.Item && item.LO == MouseItemBase.ObjectMouseState.IdleMouseOver || item.LO == MouseItemBase.ObjectMouseState.Drag || item.LO == MouseItemBase.ObjectMouseState.Resize || item.LO == MouseItemBase.ObjectMouseState.Rotate || item.LO == MouseItemBase.ObjectMouseState.Selecting || item.LO == MouseItemBase.ObjectMouseState.ContextMenuSelecting || item.LO == MouseItemBase.ObjectMouseState.OtherMouseButtonSelecting || item.LO == MouseItemBase.ObjectMouseState.Selected)
      {
        item.NO = true;
        handled = true;
        if (this.FS.Item == null)
          this.FS.Item = item;
      }
      else if (item.LO == MouseItemBase.ObjectMouseState.IdleMouseOver || item.LO == MouseItemBase.ObjectMouseState.Release)
      {
        // A hovered or released item takes focus only when no item holds it, and counts as handled
        // either way.
        if (this.FS.Item == null)
          this.FS.Item = item;
        handled = true;
      }
      else if (item.LO == MouseItemBase.ObjectMouseState.Idle && this.FS.Item == item)
      {
        // An Idle item that holds focus loses it, except an annotation whose OO flag is still set.
        if (item is AnnotationBase)
        {
          if (!(item as AnnotationBase).OO)
            this.FS.Item = null;
        }
        else
          this.FS.Item = null;
      }
      return handled;
    }

    internal override void OFC()
    {
      // After the base reset, the drag state is cleared on the chart's m_viewPie3D, which is
      // reached through O.
      base.OFC();
      this.O.m_viewPie3D.GBB = MouseButtonAction3D.None;
      this.O.m_viewPie3D.m_enumMouseDragAction = MouseButtonAction3D.None;
      this.O.m_viewPie3D.KBB = false;
    }

    internal object XPD(int x, int y, MouseButtons button, SharpDX.Ray ray)
    {
      object hitObject = null;
      // The list is reused between calls and cleared rather than reallocated.
      if (this.m_listHitItems == null)
        this.m_listHitItems = new List<A.SD>(10);
      else
        this.m_listHitItems.Clear();
      float distance = -1f;
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          // Every slice is tested, so overlapping slices all enter the list with their distances.
          if (slice.NGC(x, y, ray, out distance))
          {
            A.SD hit = default(A.SD);
            hit.A = slice;
            hit.C = distance;
            hit.F = button;
            this.m_listHitItems.Add(hit);
          }
        }
      }
      if (this.m_listHitItems.Count > 0)
      {
        // The hits are sorted with the 3D view's GVD comparison, and the first entry is returned.
        // With no hit the result is null.
        this.m_listHitItems.Sort(new Comparison<A.SD>(Arction.WinForms.Charting.Views.View3D.View3D.GVD));
        hitObject = this.m_listHitItems[0].A;
      }
      else
        hitObject = null;
      return hitObject;
    }

    /// <summary>Sets the pie diameter, scaling the thickness in proportion.</summary>
    /// <param name="size">New diameter, at least 1.</param>
    public void SetPieSize(float size)
    {
      // Sizes below 1 are raised to 1. A 150 x 25 x 150 pie resized to 300 gets scale 2 and
      // thickness 50, and X and Z both take the new size.
      if (size < 1f)
        size = 1f;
      float scale = size / this.m_dimensions.m_fX;
      this.m_dimensions.SetValues(size, this.m_dimensions.m_fY * scale, size);
      this.WEC(this, this, 1024U, "");
    }

    internal override ZoomPanOptions3DBase LGC()
    {
      // LGC and GetZoomPanOptions both give the base the same pie-specific options object.
      return this.m_zoomPanOptions;
    }

    internal override ZoomPanOptions3DBase GetZoomPanOptions()
    {
      return this.m_zoomPanOptions;
    }

    internal override List<SharpDX.Vector3> PGC()
    {
      // Starts from the base's point list and adds rim points for each slice.
      List<SharpDX.Vector3> points = base.PGC();
      float width = this.m_dimensions.m_fX;
      float thickness = this.m_dimensions.m_fY;
      float depth = this.m_dimensions.m_fZ;
      float halfWidth = width / 2f;
      float halfDepth = depth / 2f;
      // The radius is half of the smaller of width and depth; 150 by 150 gives 75.
      float radius = halfWidth < halfDepth ? halfWidth : halfDepth;
      // With sin on X and cos on Z, the 90-degree offset puts angle 0 on the +X axis, since
      // sin(90°) = 1 and cos(90°) = 0.
      double angleOffset = MathRoutines.DegreesAsRadians(90.0);
      // π/18 radians, a step of 10 degrees.
      double angleStep = 0.17453292519943295;
      for (int index = 0; this.m_listPieItems != null && index < this.m_listPieItems.Count; index++)
      {
        PieSlice slice = this.m_listPieItems[index];
        // A slice with a NaN start or end angle, or with zero span, adds no points.
        if (!double.IsNaN(slice.CW) && !double.IsNaN(slice.DW) && slice.CW != slice.DW)
        {
          float sliceRadius = radius;
          if (slice.m_bExplode)
            sliceRadius += (float) (sliceRadius * this.m_dExplodePercent / 100.0);
          double angle = slice.CW;
          double endAngle = slice.DW;
          // The step count truncates. A 45-degree span gives 4.5, so 4, and the do-while adds
          // points at 0, 10, 20, 30 and 40 degrees past the start: ten points counting top and
          // bottom. At least one pair is added for each slice that gets this far.
          int steps = (int) (MathRoutines.AngleDiffRad(angle, endAngle) / angleStep);
          do
          {
            float sin = (float) Math.Sin(angle + angleOffset);
            float cos = (float) Math.Cos(angle + angleOffset);
            // Each angle adds a top point and a bottom point, at plus and minus half the
            // thickness.
            points.Add(new SharpDX.Vector3(sin * sliceRadius, thickness / 2f, cos * sliceRadius));
            points.Add(new SharpDX.Vector3(sin * sliceRadius, -thickness / 2f, cos * sliceRadius));
            angle += angleStep;
            steps--;
          }
          while (0 <= steps);
        }
      }
      return points;
    }

    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      // After deserialization, a new sync object is created and YEC binds every child to this view
      // again.
      this.m_objSync = new object();
      this.YEC(this);
    }

    protected override void ItemListChanged(object sender, ListChangedEventArgs e)
    {
      base.ItemListChanged(sender, e);
      // Only a change to the slice list rebuilds the total.
      if (sender == m_listPieItems)
        this.WPD();
    }

    internal override void WEC(object sender, object item, uint flags, string propertyName)
    {
      // Changes that come from the camera skip JPC, so turning or moving the camera keeps the
      // cached draw data. The base always receives this view as sender.
      if (!(sender is Camera3D))
        this.JPC();
      base.WEC(this, item, flags, propertyName);
    }

    internal override bool YEC(A.JE owner)
    {
      // Each child's YEC result is ORed in, and every non-null child is visited even after a
      // change has been found.
      bool changed = base.YEC(owner);
      if (this.m_zoomPanOptions != null)
        changed |= this.m_zoomPanOptions.YEC(this);
      if (this.m_material != null)
        changed |= this.m_material.YEC(this);
      if (this.m_legendBox3DPie != null)
        changed |= this.m_legendBox3DPie.YEC(this);
      if (this.m_listPieItems != null)
      {
        foreach (PieSlice slice in this.m_listPieItems)
        {
          if (slice != null)
            changed |= slice.YEC(this);
        }
      }
      if (this.m_listAnnotations != null)
      {
        foreach (Annotation3DPie annotation in this.m_listAnnotations)
        {
          if (annotation != null)
            changed |= annotation.YEC(this);
        }
      }
      // A change in annotation count is reported once and then stored.
      int annotationCount = this.m_listAnnotations != null ? this.m_listAnnotations.Count : 0;
      if (this.m_iLastAnnotationCount != annotationCount)
      {
        changed = true;
        this.m_iLastAnnotationCount = annotationCount;
      }
      // A slice count that differs from LW is reported, but only YPD updates LW, so this stays
      // true until YPD runs.
      if (this.LW != (this.m_listPieItems != null ? this.m_listPieItems.Count : 0))
        changed = true;
      return changed;
    }

    protected override void RaiseCameraViewChangedEvent()
    {
      // Raised through the chart's QNC, with arguments in the handler's order: camera, view,
      // chart.
      if (this.CameraViewChanged != null)
        this.O.QNC(this.CameraViewChanged, new object[] { this.m_camera, this, this.M });
    }

    protected override void RaiseDimensionsChangedEvent()
    {
      // Arguments follow DimensionsChangedHandler's order: the X, Y and Z extents, then the view
      // and the chart.
      if (this.DimensionsChanged != null)
        this.O.QNC(this.DimensionsChanged, new object[] { this.m_dimensions.m_fX, this.m_dimensions.m_fY, this.m_dimensions.m_fZ, this, this.M });
    }

    internal bool YPD()
    {
      // Reports each count change once: after YPD stores 5, a second call with 5 slices returns
      // false.
      int count = this.m_listPieItems != null ? this.m_listPieItems.Count : 0;
      bool changed = this.LW != count;
      this.LW = count;
      return changed;
    }

    internal void QFC()
    {
      if (this.m_listAnnotations != null)
      {
        foreach (Annotation3DPie annotation in this.m_listAnnotations)
        {
          // Only annotations with a bitmap fill are touched; AJC is called on each of those fills.
          if (annotation.m_fill != null && annotation.m_fill.m_bitmapFill != null)
            annotation.m_fill.m_bitmapFill.AJC();
        }
      }
    }

    internal override void WFC(int width, int height)
    {
      // After the base resize, CID runs, and then the cached draw data is dropped through JPC.
      base.WFC(width, height);
      this.CID();
      this.JPC();
    }

    internal A.AE EPD(float scale, LightningChartUltimate.CC context)
    {
      // Lays out the legend from the slices shown in the legend box. It returns null when M is not
      // a LightningChartUltimate.
      A.AE layout = new A.AE(this.m_legendBox3DPie, context, scale);
      LightningChartUltimate chart = this.M as LightningChartUltimate;
      if (chart == null)
        return null;
      LegendBoxBase legend = this.m_legendBox3DPie;
      if (legend.m_layout == LegendBoxLayout.Horizontal || legend.m_layout == LegendBoxLayout.HorizontalRowSpan)
      {
        // JHD is called with each shown slice's title text, and entryCount counts those slices.
        int entryCount = 0;
        if (this.m_listPieItems != null)
        {
          foreach (PieSlice slice in this.m_listPieItems)
          {
            SeriesTitle3DBase title = slice.m_title;
            if (slice.m_bShowInLegendBox)
            {
              entryCount++;
              ViewBase.JHD(context, legend, layout, title.m_strTitleText);
            }
          }
        }
        layout.M = layout.CB;
        layout.L = entryCount;
        layout.J = 1;
        // Only HorizontalRowSpan splits. With M at 100, 7 entries and chart.au at 300, 700 > 300
        // gives J = 3 and L = floor(7/3) = 2, and the loop raises J to 4 so that L x J = 8 covers
        // all 7 entries.
        if (layout.M * entryCount > chart.au && legend.m_layout == LegendBoxLayout.HorizontalRowSpan)
        {
          layout.J = (int) Math.Ceiling((double) (layout.M * (float) entryCount / chart.au));
          if (layout.J > entryCount)
            layout.J = entryCount;
          layout.L = (int) Math.Floor((double) (entryCount / (float) layout.J));
          // The guard keeps the loop finite: with L at 0 the product would never grow.
          if (0 < layout.L)
          {
            while (layout.L * layout.J < entryCount)
              layout.J++;
          }
        }
      }
      else if (legend.m_layout == LegendBoxLayout.Vertical || legend.m_layout == LegendBoxLayout.VerticalColumnSpan)
      {
        // The K value left by JHD for each shown entry is added to the running total.
        int totalHeight = 0;
        if (this.m_listPieItems != null)
        {
          foreach (PieSlice slice in this.m_listPieItems)
          {
            SeriesTitle3DBase title = slice.m_title;
            if (slice.m_bShowInLegendBox)
            {
              ViewBase.JHD(context, legend, layout, title.m_strTitleText);
              totalHeight += layout.K;
            }
          }
        }
        // With checkboxes shown, CB grows by RQ plus twice QQ before M takes the larger of CB and
        // FB.
        if (legend.m_bShowCheckboxes)
          layout.CB += legend.RQ + legend.QQ * 2;
        layout.M = Math.Max(layout.CB, layout.FB);
        layout.J = (int) (totalHeight / (float) layout.K);
        // Only VerticalColumnSpan splits. A total of 200 with K at 20 and chart.at at 90 gives L =
        // 3 and J = (int)(200/3/20) = 3. Since 3 x 3 < 10, the loop raises L to 4.
        if (totalHeight > chart.at && legend.m_layout == LegendBoxLayout.VerticalColumnSpan)
        {
          layout.L = (int) Math.Ceiling((double) (totalHeight / (float) chart.at));
          layout.J = (int) (totalHeight / (float) layout.L / layout.K);
          // As above, a J of 0 would keep the loop from ending, so it only runs when J is
          // positive.
          if (0 < layout.J)
          {
            while (layout.L * layout.J < totalHeight / layout.K)
              layout.L++;
          }
        }
      }
      // A.WE.AC receives the computed values and writes the layout's out fields.
      A.WE.AC(chart, this.m_legendBox3DPie, layout.L, layout.M, layout.J, layout.K, out layout.A, out layout.C, out layout.F, out layout.H, layout.I);
      return layout;
    }

    public override string ToString()
    {
      return A.HM.C(38657);
    }

    [Description("Delegate for CameraViewChanged event")]
    public delegate void CameraViewChangedHandler(
      Camera3D newCameraViewPoint,
      ViewPie3D view,
      LightningChartUltimate chart);

    [Description("Delegate for DimensionsChanged event")]
    public delegate void DimensionsChangedHandler(
      double newWidth,
      double newHeight,
      double newDepth,
      ViewPie3D view,
      LightningChartUltimate chart);
    #region Mouse operation state, written for this build from its uses
    /// <summary>The mouse ray of the last mouse event (the slices read it when they handle the event).</summary>
    [NonSerialized]
    internal SharpDX.Ray YY;

    /// <summary>An item keeps the mouse focus while the button is held.</summary>
    [NonSerialized]
    internal bool KBB;

    /// <summary>Where the mouse operation began, what it does, and the camera's view and projection then.</summary>
    [NonSerialized]
    internal PointInt FBB;
    [NonSerialized]
    internal MouseButtonAction3D GBB = MouseButtonAction3D.None;
    [NonSerialized]
    internal SharpDX.Matrix IBB;
    [NonSerialized]
    internal SharpDX.Matrix JBB;

    /// <summary>Sum of the slices' absolute values (the name the slices read it by).</summary>
    internal double TotalValues
    {
      get { return this.MW; }
    }

    /// <summary>Begins rotating the camera from the given mouse position (pixels; the camera turns by radians): the base move
    /// step turns it while the drag is Rotate, until the release (OFC).</summary>
    internal void WQD(Double2 mousePosition)
    {
      this.GBB = MouseButtonAction3D.Rotate;
      this.m_enumMouseDragAction = MouseButtonAction3D.Rotate;
      // Without a camera, only the drag state is set.
      if (this.m_camera != null)
        this.m_camera.BeginMouseRotation(mousePosition * this.GetRotationSensitivityRadians());
    }
    #endregion
  }
}

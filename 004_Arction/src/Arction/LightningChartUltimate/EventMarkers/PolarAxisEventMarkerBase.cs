/*
 * Places an event marker at an angle and amplitude on a polar axis of a polar view, on top of the
 * label, symbol and offset shared with other markers. The angle is kept twice: as the value users
 * see in m_dAngleUI, and as m_dAngleRad, which is derived from it by MathRoutines and rebuilt
 * after deserialization. The axis is held in EB and tracked by index: the constructor records the
 * index, and SetSubNodeOwners turns it back into an axis. Dragging converts the pointer position
 * into a new angle and amplitude through the axis. PolarEventMarker is the concrete type, and it
 * runs Construct before applying its constructor arguments.
 */
using System;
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
using Arction.LightningChartUltimate.Views.ViewPolar;

namespace Arction.LightningChartUltimate.EventMarkers
{
  /// <summary>
  /// Polar event marker base class.
  /// </summary>
  [Serializable, Description("Polar event marker base class.")]
  public abstract class PolarAxisEventMarkerBase : EventMarkerCommonBase
  {
    internal const float DefaultScale = 1.0f;

    /// <summary>
    /// When the axis or view is null at construction, the index keeps its default of 0.
    /// </summary>
    internal int m_iAssignPolarAxisIndex;

    /// <summary>
    /// Only m_dAngleUI is serialized; m_dAngleRad is NonSerialized and has to be derived again.
    /// </summary>
    double m_dAngleUI = 0.0;
    [NonSerialized]
    internal double m_dAngleRad;
    internal double m_dAmplitude;

    [Serializable, Description("Delegate for event OnPositionChanged.")]
    public delegate void PositionChangedHandler(PolarAxisEventMarkerBase sender, double newValue, ref bool cancelRendering);

    public PolarAxisEventMarkerBase(Views.ViewPolar.ViewPolar owner, AxisPolar axis) : base(owner)
    {
      EB = axis;
      if ((axis != null) && (owner != null))
        this.m_iAssignPolarAxisIndex = owner.m_listAxesPolar.IndexOf(axis);
    }
    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
      // Recomputed here because the NonSerialized radian field is 0 after deserialization.
      this.m_dAngleRad = MathRoutines.DegreesAsRadians(this.m_dAngleUI);
    }

    #region Methods
    public bool SetSubNodeOwners(IChartNode ownerNode)
    {
      bool bTellParent = base.SetSubNodeOwners(ownerNode);
      // Nothing is resolved before B is set or while the view has no polar axes.
      if ((this.B != null) && (0 < this.B.m_viewPolar.m_listAxesPolar.Count))
      {
        // An index past the end falls back to the first axis: with 3 axes, a stored 5 becomes 0. A
        // stored -1 leaves EB unchanged.
        if ((this.B.m_viewPolar.m_listAxesPolar.Count <= this.m_iAssignPolarAxisIndex))
          this.m_iAssignPolarAxisIndex = 0;
        if (this.m_iAssignPolarAxisIndex >= 0)
          this.EB = this.B.m_viewPolar.m_listAxesPolar[this.m_iAssignPolarAxisIndex];
      }
      return bTellParent;
    }
    #endregion Methods
    public override bool IsMouseOver(int x, int y)
    {
      if (x >= this.m_rectSymbolPage0.X && x <= this.m_rectSymbolPage0.Right && y >= this.m_rectSymbolPage0.Y && y <= this.m_rectSymbolPage0.Bottom)
        return true;
      if (x >= this.m_rectSymbolPage1.X && x <= this.m_rectSymbolPage1.Right && y >= this.m_rectSymbolPage1.Y && y <= this.m_rectSymbolPage1.Bottom)
        return true;
      return false;
    }

    /// <summary>
    /// Uses the stored mouse position plus drag offsets instead of the x and y arguments. It writes
    /// the angle fields directly, so PositionChanged is not raised by dragging.
    /// </summary>
    protected override void SetItemDragPosition(int x, int y)
    {
      if ((this.EB == null))
        return;
      // BB is set before the conversion, even if the conversion then throws.
      this.BB = true;
      {
        try
        {
          // define amplitude and angle based on mouse position
          this.EB.CWB(this.m_iMouseX + this.m_iDragOffsetX, this.m_iMouseY + this.m_iDragOffsetY, this.EB.IH / 2.0, out this.m_dAngleRad, out this.m_dAmplitude);
          // The degree value is derived from the new radians, so both angle fields agree after a
          // drag.
          this.m_dAngleUI = MathRoutines.RadiansAsDegrees(this.m_dAngleRad);
          // AB takes the pair (angle in radians, amplitude).
          this.AB = new PointDouble2D(this.m_dAngleRad, this.m_dAmplitude);
        }
        catch
        {
        }
      }
    }

    #region Events
    /// <summary>
    /// Event marker position on axis has been changed.
    /// </summary>
    [field: NonSerialized]
    [Description("Event marker position on axis has been changed.")]
    public event PositionChangedHandler PositionChanged;
    #endregion Events

    #region Properties
    /// <summary>Index of polar axis assigned to this series.</summary>
    [DefaultValue(0), Description("Index of polar axis assigned to this series.")]
    public int AssignPolarAxisIndex
    {
      get
      {
        // Once the axis is linked, the index is read from the view's current list and reflects any
        // reordering.
        if ((this.A != null))
        {
          Views.ViewPolar.ViewPolar view = (Views.ViewPolar.ViewPolar)this.A;
          if ((this.EB != null) && (view != null))
            return view.m_listAxesPolar.IndexOf(this.EB);
        }
        return this.m_iAssignPolarAxisIndex;
      }
      set
      {
        // Without a view owner, the value is stored without checks.
        Views.ViewPolar.ViewPolar view = (Views.ViewPolar.ViewPolar)this.A;
        if ((view != null))
        {
          AxisPolar axis = this.EB;
          // -1 detaches the axis; an out-of-range value throws with the TI.B(6681) message before
          // anything is stored; an actual change of axis is reported with flags 0x60.
          if (value == -1)
            this.EB = null;
          else if (value >= 0 && value < view.m_listAxesPolar.Count)
            this.EB = view.m_listAxesPolar[(int)value];
          else
            throw new Exception(TI.B(6681));
          if (this.EB != axis)
            this.ChildPropertyChanged(this, this, 0x60, "");
        }
        this.m_iAssignPolarAxisIndex = value;
      }
    }
    /// <summary>Angle value of event.</summary>
    [DefaultValue(typeof(System.Double), "0"), Description("Angle value of event.")]
    public double AngleValue
    {
      get
      {
        return this.m_dAngleUI;
      }
      set
      {
        // Both angle fields are written even when the value is unchanged, but events and
        // notifications are sent only on a change.
        bool bChanged = (this.m_dAngleUI != value);
        this.m_dAngleUI = value;
        this.m_dAngleRad = MathRoutines.DegreesAsRadians(value);
        if (bChanged)
        {
          uint flags = 0x20;
          bool cancel = false;
          // Handlers run only once B is resolved; setting cancel turns on flag 0x8000 next to
          // 0x20.
          if ((this.B != null))
          {
            if ((this.PositionChanged != null)) this.PositionChanged(this, this.m_dAngleUI, ref cancel);
            if (cancel) flags |= 0x8000;
          }
          this.ChildPropertyChanged(this, this, flags, "");
        }
      }
    }
    /// <summary>Amplitude of event.</summary>
    [DefaultValue(typeof(System.Double), "0"), Description("Amplitude of event.")]
    public double Amplitude
    {
      get
      {
        return this.m_dAmplitude;
      }
      set
      {
        this.m_dAmplitude = value;
        // Notifies on every assignment with flags 0x20, with no equality check and no
        // PositionChanged event.
        this.ChildPropertyChanged(this, this, 0x20, "");
      }
    }
    #endregion
    public override string ToString() { return ""; }
  }

  /// <summary>Polar axis event marker class.</summary>
  [Serializable, Description("Polar axis event marker class.")]
  public class PolarEventMarker : PolarAxisEventMarkerBase
  {
    #region Methods
    public PolarEventMarker(Views.ViewPolar.ViewPolar owner, AxisPolar axis, PointShapeStyle symbol, double angleValue, double amplitude, EventMarkerTitle label, PointInt offset)
      : base(owner, axis)
    {
      // Construct runs before the arguments, so m_offset exists when it is written and the label
      // and symbol can be swapped in.
      this.Construct();
      // Assigned through AngleValue so that the radian angle is also computed; with a nonzero
      // angle this also reaches the event and notification path.
      this.AngleValue = angleValue;
      // The amplitude is written to the field directly, which skips the change notification.
      this.m_dAmplitude = amplitude;
      this.SetLabel(label);
      this.SetSymbol(symbol);
      this.m_offset.m_iX = offset.X;
      this.m_offset.m_iY = offset.Y;
    }
    /// <summary>
    /// Standard constructor.
    /// </summary>
    public PolarEventMarker()
      : base(null, null)
    {
      this.Construct();
    }
    protected override void Construct()
    {
      base.Construct();

      this.m_bVisible = true;
    }
    #endregion Methods
    public override string ToString() { return ""; }
  }
}

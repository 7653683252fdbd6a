namespace Arction.WinForms.Charting.Views.ViewPolar
{
  using System;
  using System.ComponentModel;

  using Arction.WinForms.Charting;
  using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewRound;

  /// <summary>
  /// Zoom and pan options for PolarViewControl.
  /// </summary>
  [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
  [Description("Zoom, pan options for Polar view.")]
  [Serializable]
  public class ZoomPanOptionsPolar : ViewRound.ZoomPanOptionsRound
  {
    #region Fields (2) 

    /// <summary>
    /// Initial value must stay equal to the DefaultValue attribute on AxisMouseWheelAction; the
    /// designer compares against that attribute to decide whether to serialize the property, so a
    /// mismatch would drop or misreport saved settings.
    /// </summary>
    internal AxisMouseWheelAction m_axisMouseWheelAction = AxisMouseWheelAction.Pan;

    /// <summary>
    /// Must match the DefaultValue of MouseWheelRotateAction for the same reason.
    /// </summary>
    internal PolarAxisRotateAction m_axisRotateAction = PolarAxisRotateAction.Rotate;
    #endregion Fields 

    #region Constructors (2) 

    /// <summary>
    /// Constructor.
    /// </summary>
    public ZoomPanOptionsPolar()
      : base()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="owner"></param>
    [Description("Constructor.")]
    public ZoomPanOptionsPolar(ViewRoundBase owner)
      : base(owner)
    {
    }

    #endregion Constructors 

    #region Properties (2) 

    /// <summary>
    /// Mouse wheel action on amplitude axis.
    /// </summary>
    [DefaultValue(AxisMouseWheelAction.Pan)]
    [Description("Mouse wheel action on amplitude axis.")]
    public AxisMouseWheelAction AxisMouseWheelAction
    {
      get { return m_axisMouseWheelAction; }
      // Stores the value as given with no validation or change notification, so the view sees it
      // only when it next reads the option.
      set { m_axisMouseWheelAction = value; }
    }

    /// <summary>
    /// Gets or sets the mouse wheel action on circumference.
    /// </summary>
    [Description("Mouse wheel action on circumference.")]
    [DefaultValue(PolarAxisRotateAction.Rotate)]
    public PolarAxisRotateAction MouseWheelRotateAction
    {
      get { return m_axisRotateAction; }
      set { m_axisRotateAction = value; }
    }

    #endregion Properties 
  }
}

/*
 * Holds the mouse wheel settings that the polar view adds to the round-view zoom and pan options:
 * what the wheel does over the amplitude axis, which is pan by default, and over the
 * circumference, which is rotate by default. Both properties only read and write a field, with no
 * validation and no change event, and both constructors pass straight to the round base.
 */
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewRound;

namespace Arction.Wpf.Charting.Views.ViewPolar
{
 /// <summary>
 /// Zoom, pan options.
 /// </summary>
 [Serializable]
 [Description("Zoom, pan options for Polar view.")]
 [TypeConverter(typeof(GeneralTypeConverter))]
 public class ZoomPanOptionsPolar : ZoomPanOptionsRound
 {
  #region Construction and init..
  /// <summary>
  /// The constructor.
  /// </summary>
  public ZoomPanOptionsPolar()
   : base()
  {
  }

  /// <summary>
  /// The constructor.
  /// </summary>
  [Description("Constructor.")]
  public ZoomPanOptionsPolar(ViewRound.ViewRoundBase owner)
   : base(owner)
  {
  }
  #endregion

  // Variables.
  internal AxisMouseWheelAction m_axisMouseWheelAction = AxisMouseWheelAction.Pan;
  /// <summary>
  /// Read and written by MouseWheelRotateAction; the Rotate start value matches that property's
  /// DefaultValue attribute, so a designer treats an untouched instance as unchanged.
  /// </summary>
  internal PolarAxisRotateAction m_axisRotateAction = PolarAxisRotateAction.Rotate;

  #region AxisMouseWheelAction
  [DefaultValue(AxisMouseWheelAction.Pan)]
  [Description("Mouse wheel action on amplitude axis.")]
  public AxisMouseWheelAction AxisMouseWheelAction
  {
   get
   {
    return m_axisMouseWheelAction;
   }
   set
   {
    m_axisMouseWheelAction = value;
   }
  }
  #endregion

  #region MouseWheelRotateAction
  [Description("Mouse wheel action on circumference.")]
  [DefaultValue(PolarAxisRotateAction.Rotate)]
  public PolarAxisRotateAction MouseWheelRotateAction
  {
   get
   {
    return m_axisRotateAction;
   }
   set
   {
    m_axisRotateAction = value;
   }
  }
  #endregion
 }
}

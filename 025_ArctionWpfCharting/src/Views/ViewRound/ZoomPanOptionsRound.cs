/*
 * Extends the shared zoom and pan options with settings for the Smith and polar views: padding
 * around the zoom area, mouse wheel zooming, the right-to-left zoom action and access to the
 * tertiary button. Only the padding setter has side effects: it asks an owning view to re-apply
 * its zoom restriction and then raises a property change. The wheel flag is exposed under two
 * property names over one field. The tertiary-button property maps onto the middle-button field
 * kept by the base class.
 */
using System;
using System.ComponentModel;
using Arction.Wpf.Charting.TypeConverters;
using System.Windows;

namespace Arction.Wpf.Charting.Views.ViewRound
{
 /// <summary>
 /// Zoom, pan options.
 /// </summary>
 [Serializable]
 [Description("Zoom, pan options for Smith -and Polar views")]
 [TypeConverter(typeof(GeneralTypeConverter))]
 public class ZoomPanOptionsRound : ZoomPanOptionsBase
 {
  #region Construction and init..
  /// <summary>
  /// The constructor.
  /// </summary>
  public ZoomPanOptionsRound() : base()
  {
  }

  /// <summary>
  /// The constructor.
  /// </summary>
  [Description("Constructor.")]
  public ZoomPanOptionsRound(ViewRoundBase owner)
   : base(owner)
  {
  }
  #endregion

  // Variables.
  [NonSerialized]
  private static readonly Thickness DefPadding = new Thickness(30);
  /// <summary>
  /// Starts as the shared padding of 30 on every side; Thickness is a struct, so each instance
  /// holds its own copy and changing one instance's padding leaves the default untouched.
  /// </summary>
  internal Thickness m_ppZoomPadding = DefPadding;
  internal bool m_mouseWheelZooming = true;
  internal RightToLeftZoomActionRound m_rightToLeftZoomAction = RightToLeftZoomActionRound.ZoomToLabelsArea;

  #region SetOwner & BoundToRoot
  /// <summary>
  /// Sets owner for this and all subnodes.
  /// </summary>
  [Description("Set subnode owners.")]
  internal override bool TDC(INodeOwner A)
  {
   return base.TDC(A);
  }
  #endregion

  #region Dispose
  // Dispose.
  protected override void Dispose(bool disposing)
  {
   base.Dispose(disposing); 
  }
  #endregion

  #region ZoomPadding
  [Description("Padding affecting zooming operations. The space left between the zoom area and the margins.")]
  [DefaultValue(typeof(Thickness), "30")]
  public Thickness ZoomPadding
  {
   get
   {
    return m_ppZoomPadding;
   }
   set
   {
    m_ppZoomPadding = value;

    // Only a ViewBase owner is asked to re-apply its zoom restriction, before listeners hear of
    // the change; with no owner or another owner type this step is skipped, but the property
    // change event still fires.
    var viewBase = Owner as ViewBase;
    if (viewBase != null)
     viewBase.HandleZoomRestriction();

    FireEvents(this, this, FiredEvent.PropertyChanged, null);
   }
  }
  #endregion

  #region MouseWheelZooming
  [Description("Mouse wheel zooming")]
  [DefaultValue(true)]
  public bool MouseWheelZooming
  {
   get
   {
    return m_mouseWheelZooming;
   }
   set
   {
    m_mouseWheelZooming = value;
   }
  }
  #endregion

  #region WheelZooming, DeviceTertiaryButtonAction
  // Written from their caller (the half-donut control sets them): the newer names of mouse wheel zooming and of
  // the middle button's action.
  [Description("Mouse wheel zooming")]
  [DefaultValue(true)]
  public bool WheelZooming
  {
   get
   {
    // Shares its field with MouseWheelZooming, so writing either property changes what both
    // return.
    return m_mouseWheelZooming;
   }
   set
   {
    m_mouseWheelZooming = value;
   }
  }

  [Description("Action of the tertiary button of the pointing device.")]
  public UserInteractiveDeviceButtonAction DeviceTertiaryButtonAction
  {
   get
   {
    // Casts between the two enums by underlying value and writes the base class field directly,
    // without the base setter that MiddleMouseButtonAction goes through.
    return (UserInteractiveDeviceButtonAction)m_mouseButtonActionMiddle;
   }
   set
   {
    m_mouseButtonActionMiddle = (MouseButtonAction)value;
   }
  }
  #endregion

  #region RightToLeftZoomAction
  [Description("Right-to-left zoom action.")]
  [DefaultValue(RightToLeftZoomActionRound.ZoomToLabelsArea)]
  public RightToLeftZoomActionRound RightToLeftZoomAction
  {
   get
   {
    return m_rightToLeftZoomAction;
   }
   set
   {
    m_rightToLeftZoomAction = value;
   }
  }
  #endregion
 }
}

/*
 * Keeps the zoom and pan settings shared by the chart views: the actions of the three mouse
 * buttons, the line and fill of the zoom-in and zoom-out rectangles, a pan threshold, a zoom
 * factor and a minimum size for rectangle zooming. Each constructor runs Construct once, which
 * builds the default line, fill and threshold subnodes, each owned by this node. Setters for these
 * subnodes re-own a supplied node and rebuild the default when given null, so after construction
 * the fields stay non-null until Dispose. All button actions pass through one setter, which
 * refuses Zoom while an owning XY view has a sweeping X axis.
 */
using Arction.RenderingDefinitions;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewRound;
using Arction.Wpf.Charting.Views.ViewXY;
using System.Windows;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting;

namespace Arction.Wpf.Charting.Views
{
 [Serializable]
 [TypeConverter(typeof(GeneralTypeConverter))]
 [Description("Zoom, pan options base for ViewXY.")]
 public class ZoomPanOptionsBase : ChartNode
 {

  #region Construction & Initalization

  public ZoomPanOptionsBase()
  {
   Construct();
  }

  [Description("Constructor.")]
  public ZoomPanOptionsBase(ViewBase owner)
   : base(owner)
  {
   Construct();
  }

  // Variables.
  internal MouseButtonAction m_mouseButtonActionLeft = MouseButtonAction.Zoom;
  internal MouseButtonAction m_mouseButtonActionMiddle = MouseButtonAction.Pan;
  internal MouseButtonAction m_mouseButtonActionRight = MouseButtonAction.Pan;
  internal LineStyle m_zoomRectLine;
  internal int m_iMousePanThreshold = 5;
  internal double m_dZoomFactor = 2.0;
  internal double m_dRailAngle = 20;
  // Variables.
  internal Fill m_zoomRectFill;
  internal Fill m_zoomOutRectFill;
  internal PointIntXY m_rectangleZoomingThreshold;
  internal LineStyle m_zoomOutRectLine;
  internal bool m_bRectangleZoomAboutOrigin = false;

  /// <summary>
  /// Guards Construct: a second call on the same instance throws, so the full set of defaults is
  /// built only once per object; the single-node helpers below can still be called alone by the
  /// setters.
  /// </summary>
  private bool Constructed = false;
  protected virtual void Construct()
  {
   if (Constructed) throw new Exception("Unable to construct new instance.");
   Constructed = true;
   // Each helper disposes any node already in its field before creating the replacement, so a
   // rebuild from a setter does not leave the earlier node alive.
   ConstructZoomRectLine();
   Constructed_ZoomRectFill();
   Constructed_ZoomOutRectFill();
   ConstructedRectangleZoomingThreshold();
   ConstructedZoomOutRectLine();
  }
  private void ConstructZoomRectLine()
  {
   // Set initial settings for zoom rectangle.
   if (m_zoomRectLine != null) m_zoomRectLine.Dispose();
   m_zoomRectLine = new LineStyle(this);
   m_zoomRectLine.m_color = DefaultColors.geBlue;
   m_zoomRectLine.m_enumPattern = LinePattern.SmallDot;
   m_zoomRectLine.m_fWidth = 1.5f;
   m_zoomRectLine.m_iPatternScale = 1;
  }
  private void Constructed_ZoomRectFill()
  {
   // Set default settings for zoomrectfill
   if (m_zoomRectFill != null) m_zoomRectFill.Dispose();
   m_zoomRectFill = new Fill(this);
   m_zoomRectFill.m_color = DefaultColors.geLightBlue;
   m_zoomRectFill.m_enumGradientFillType = GradientFill.Solid;
  }
  private void Constructed_ZoomOutRectFill()
  {
   // Set default settings for zoomrectfill
   if (m_zoomOutRectFill != null) m_zoomOutRectFill.Dispose();
   m_zoomOutRectFill = new Fill(this);
   m_zoomOutRectFill.m_color = DefaultColors.geLightBlue;
   m_zoomOutRectFill.m_enumGradientFillType = GradientFill.Solid;
  }
  private void ConstructedRectangleZoomingThreshold()
  {
   if (m_rectangleZoomingThreshold != null) m_rectangleZoomingThreshold.Dispose();
   // Default threshold of 4 in both X and Y.
   m_rectangleZoomingThreshold = new PointIntXY(this, 4, 4);
  }
  private void ConstructedZoomOutRectLine()
  {
   // Set default settings for zoomOutRectLine.
   if (m_zoomOutRectLine != null) m_zoomOutRectLine.Dispose();
   m_zoomOutRectLine = new LineStyle(this);
   m_zoomOutRectLine.m_color = DefaultColors.geBlue;
   m_zoomOutRectLine.m_enumPattern = LinePattern.Solid;
   m_zoomOutRectLine.m_enumAntiAliasing = LineAntialias.Normal;
   m_zoomOutRectLine.m_fWidth = 1.5f;
  }
  #endregion

  #region Dispose
  // Dispose.
  protected override void Dispose(bool disposing)
  {
   // Child nodes are disposed only on an explicit dispose; the references are cleared in both
   // cases, before the base class runs its own cleanup.
   if (disposing)
   {
    if (m_rectangleZoomingThreshold != null) m_rectangleZoomingThreshold.Dispose();
    if (m_zoomOutRectFill != null) m_zoomOutRectFill.Dispose();
    if (m_zoomOutRectLine != null) m_zoomOutRectLine.Dispose();
    if (m_zoomRectFill != null) m_zoomRectFill.Dispose();
    if (m_zoomRectLine != null) m_zoomRectLine.Dispose();

   }
   m_rectangleZoomingThreshold = null;
   m_zoomOutRectFill = null;
   m_zoomOutRectLine = null;
   m_zoomRectFill = null;
   m_zoomRectLine = null;
   base.Dispose(disposing);
  }

  /// <summary>
  /// This method is called when prototype conditions change in the owning view
  /// and changes (if any) are to be committed to the view.
  /// </summary>
  internal void UpdatePrototypeChanges()
  {
   // Only the two fills are forwarded; the line styles and the threshold are not touched by a
   // prototype change.
   if (m_zoomOutRectFill != null) m_zoomOutRectFill.UpdatePrototypeChanges();
   if (m_zoomRectFill != null) m_zoomRectFill.UpdatePrototypeChanges();
  }
  #endregion

  #region LeftMouseButton
  /// <summary>
  /// Gets or sets mouse button action.
  /// </summary>
  [DefaultValue(MouseButtonAction.Zoom)]
  [Description("Left mouse button action.")]
  public MouseButtonAction LeftMouseButtonAction
  {
   get
   {
    return m_mouseButtonActionLeft;
   }
   set
   {
    // Goes through the same check as DevicePrimaryButtonAction, so the sweeping-axis rule holds
    // whichever property name is used.
    SetLeftMouseButtonAction(value);
   }
  }
  #endregion

  #region DeviceButtons
  /// <summary>
  /// Action of the primary button of the pointing device (the left mouse button).
  /// </summary>
  [Description("Action of the primary button of the pointing device.")]
  public UserInteractiveDeviceButtonAction DevicePrimaryButtonAction
  {
   get
   {
    // Cast by underlying value; this property and LeftMouseButtonAction read the same field, so
    // both always report the same left-button action.
    return (UserInteractiveDeviceButtonAction)m_mouseButtonActionLeft;
   }
   set
   {
    SetLeftMouseButtonAction((MouseButtonAction)value);
   }
  }

  /// <summary>
  /// Action of the secondary button of the pointing device (the right mouse button).
  /// </summary>
  [Description("Action of the secondary button of the pointing device.")]
  public UserInteractiveDeviceButtonAction DeviceSecondaryButtonAction
  {
   get
   {
    return (UserInteractiveDeviceButtonAction)m_mouseButtonActionRight;
   }
   set
   {
    SetRightMouseButtonAction((MouseButtonAction)value);
   }
  }
  #endregion

  #region MiddleMouseButton
  /// <summary>
  /// Gets or sets mouse button action.
  /// </summary>
  [DefaultValue(MouseButtonAction.Pan)]
  [Description("Middle mouse button action.")]
  public MouseButtonAction MiddleMouseButtonAction
  {
   get
   {
    return m_mouseButtonActionMiddle;
   }
   set
   {
    SetMiddleMouseButtonAction(value);
   }
  }
  #endregion

  #region RightMouseButton
  /// <summary>
  /// Gets or sets mouse button action.
  /// </summary>
  [DefaultValue(MouseButtonAction.Pan)]
  [Description("Right mouse button action.")]
  public MouseButtonAction RightMouseButtonAction
  {
   get
   {
    return m_mouseButtonActionRight;
   }
   set
   {
    SetRightMouseButtonAction(value);
   }
  }
  #endregion

  #region ZoomRectLine
  [Description("Zoom rectangle line style")]
  public LineStyle ZoomRectLine
  {
   get
   {
    return m_zoomRectLine;
   }
   set
   {
    SetZoomRectLine(value);
   }
  }
  #endregion

  #region MousePanThreshold
  [DefaultValue(5)]
  [Description("Margin in pixels.")]
  public int MousePanThreshold
  {
   get
   {
    return m_iMousePanThreshold;
   }
   set
   {
    // Negative values are stored as 0, e.g. -3 becomes 0.
    if (value < 0) value = 0;
    m_iMousePanThreshold = value;
   }
  }
  #endregion

  #region ZoomFactor
  /// <summary>
  /// Gets or sets zoomFactor for x axis zoom in / out methods
  /// </summary>
  [Description("Zoom factor for zoom in / out")]
  [DefaultValue(typeof(double), "2")]
  public double ZoomFactor
  {
   get
   {
    return m_dZoomFactor;
   }
   set
   {
    // Values below 0.001, including zero and negatives, are raised to 0.001, e.g. 0 becomes 0.001;
    // larger values are stored as given.
    if (value < 0.001) value = 0.001;
    m_dZoomFactor = value;
   }
  }
  #endregion

  #region ZoomRectFill
  [Description("Zoom rectangle fill.")]
  public Fill ZoomRectFill
  {
   get
   {
    return m_zoomRectFill;
   }
   set
   {
    // The change event below fires even when the setter returns early because the same fill was
    // assigned again.
    SetZoomRectFill(value);
    FireEvents(this, this, FiredEvent.PropertyChanged, "");
   }
  }
  #endregion

  #region ZoomOutRectFill
  [Description("Zoom out rectangle fill.")]
  public Fill ZoomOutRectFill
  {
   get
   {
    return m_zoomOutRectFill;
   }
   set
   {
    SetZoomOutRectFill(value);
    FireEvents(this, this, FiredEvent.PropertyChanged, "");
   }
  }
  #endregion

  #region RectangleZoomingThreshold
  [Description("Gets or sets rectangle zooming threshold.")]
  public PointIntXY RectangleZoomingThreshold
  {
   get
   {
    return m_rectangleZoomingThreshold;
   }
   set
   {
    SetRectangleZoomingThreshold(value);
   }
  }
  #endregion

  #region ZoomOutRectLine
  [Description("Gets or sets zoom out rectangle line style.")]
  public LineStyle ZoomOutRectLine
  {
   get
   {
    return m_zoomOutRectLine;
   }
   set
   {
    SetZoomOutRectLine(value);
   }
  }
  #endregion

  #region RectangleZoomAboutOrigin
  /// <summary>
  /// Gets or sets if rectangle zooming is performed about an axis origin.
  /// </summary>
  [DefaultValue(false)]
  [Description("Enable zooming around axis values defined in axes ZoomOrigin property.")]
  public bool RectangleZoomAboutOrigin
  {
   get
   {
    return m_bRectangleZoomAboutOrigin;
   }
   set
   {
    m_bRectangleZoomAboutOrigin = value;
   }
  }
  #endregion

  #region Safety set methods
  /// <summary>
  /// Sets mouse button1 action.
  /// </summary>
  private void SetLeftMouseButtonAction(MouseButtonAction A)
  {
   SetMouseButtonAction(A, ref m_mouseButtonActionLeft);
  }

  /// <summary>
  /// Sets mouse button2 action.
  /// </summary>
  private void SetRightMouseButtonAction(MouseButtonAction A)
  {
   SetMouseButtonAction(A, ref m_mouseButtonActionRight);
  }

  /// <summary>
  /// Sets mouse button3 action.
  /// </summary>
  private void SetMiddleMouseButtonAction(MouseButtonAction A)
  {
   SetMouseButtonAction(A, ref m_mouseButtonActionMiddle);
  }

  /// <summary>
  /// Sets mouse button action.
  /// </summary>
  private void SetMouseButtonAction(MouseButtonAction A, ref MouseButtonAction C)
  {
   // The zoom check runs only for a ViewXY owner whose chart reports ready and whose X axis list
   // exists; any other owner falls through to the final assignment.
   var notification = Owner as ViewXY.ViewXY;
   if (notification != null && ParentChart.IsReady(false) && notification.m_listXAxes != null)
   {
    if (A == MouseButtonAction.Zoom)
    {
     var areAxesScrolling = false;
     foreach (AxisX axis in notification.m_listXAxes)
     {
      // A single sweeping axis is enough to refuse Zoom, whatever the other axes use.
      if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
       areAxesScrolling = true;
     }
     if (areAxesScrolling) // this ViewXY has scrolling axes.
     {
      // Replacing the request with the current action makes the final assignment below keep the
      // old action, e.g. Pan stays Pan while a warning is logged.
      A = C; // Don't allow zoom ability - else there will be flicker
      ParentChart.LogMessage(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "This ViewXY has sweeping axes. Cannot assign Zoom MouseButtonAction.", String.Empty, true, null);
     }
    }
    else
    {
     C = A;
    }
   }
   var notificationRound = Owner as ViewRoundBase;
   if (notificationRound != null) // Smith or Polar
   {
    ParentChart.IsReady(false);
   }
   // Stores the requested action, or the previous one if Zoom was refused above; the ref parameter
   // writes straight into the chosen button field.
   C = A;
  }
  /// <summary>
  /// Sets zoom rectangle line.
  /// </summary>
  private void SetZoomRectLine(LineStyle A)
  {
   // Assigning the current line again does nothing; otherwise the old line is disposed before the
   // new one is taken.
   if (this.m_zoomRectLine == A && A != null) return;
   if (this.m_zoomRectLine != null) this.m_zoomRectLine.Dispose();
   this.m_zoomRectLine = A;
   if (this.m_zoomRectLine != null)
    this.m_zoomRectLine.SetOwner(this);
   else
    ConstructZoomRectLine();
  }
  /// <summary>
  /// Sets zoom rectangle fill.
  /// </summary>
  private void SetZoomRectFill(Fill A)
  {
   // Returns at once for the same fill or when both are null; otherwise the old fill is disposed,
   // and null rebuilds the default solid light-blue fill.
   if (A == m_zoomRectFill) return;
   if (this.m_zoomRectFill != null) m_zoomRectFill.Dispose();
   this.m_zoomRectFill = A;

   if (A != null)
    m_zoomRectFill.SetOwner(this);
   else
    Constructed_ZoomRectFill();
  }
  private void SetZoomOutRectFill(Fill A)
  {
   if (A == m_zoomOutRectFill) return;
   if (this.m_zoomOutRectFill != null) m_zoomOutRectFill.Dispose();
   this.m_zoomOutRectFill = A;

   if (A != null)
    m_zoomOutRectFill.SetOwner(this);
   else
    Constructed_ZoomOutRectFill();
  }
  private void SetRectangleZoomingThreshold(PointIntXY A)
  {
   // A supplied threshold is re-owned by this node; null rebuilds the 4 by 4 default.
   this.m_rectangleZoomingThreshold = A;

   if (A != null)
    m_rectangleZoomingThreshold.SetOwner(this);
   else
    ConstructedRectangleZoomingThreshold();
  }
  /// <summary>
  /// Sets zoom out rectangle line.
  /// </summary>
  private void SetZoomOutRectLine(LineStyle A)
  {
   // A supplied line is re-owned by this node; null rebuilds the default solid, antialiased blue
   // line.
   this.m_zoomOutRectLine = A;
   if (this.m_zoomOutRectLine != null)
    this.m_zoomOutRectLine.SetOwner(this);
   else
    ConstructedZoomOutRectLine();
  }
  #endregion

  #region Serialization
  [OnDeserialized]
  protected void OnDeserialized(StreamingContext context)
  {
   // Once the serializer has finished, calls SetOwner with this node so its subnodes are attached
   // to it again.
   SetOwner(this);
  }
  #endregion
  #region Set owner & Bound to root
  /// <summary>
  /// Sets owner for this and all subnodes.
  /// </summary>
  [Description("Set subnode owners.")]
  internal override bool TDC(INodeOwner A)
  {
   // The result is the OR of the base call and each child's SetOwner, so a true return from any of
   // them makes the whole call return true. A missing zoom line makes Construct rebuild all the
   // defaults in place of re-owning that line; the zoom-out line and the threshold are not
   // re-owned here.
   bool B = base.TDC(A);
   if (m_zoomRectLine == null)
   {
    Construct();
   }
   else
   {
    B |= m_zoomRectLine.SetOwner(this);
   }
   B |= m_zoomOutRectFill.SetOwner(this);
   B |= m_zoomRectFill.SetOwner(this);
   return B;
  }
  #endregion  
  #region ToString
  public override string ToString()
  {
   // Returns an empty string instead of the type name that object.ToString would give.
   return "";
  }
  #endregion
 }
}

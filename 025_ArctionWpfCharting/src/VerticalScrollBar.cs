using System;

using Arction.Wpf.Charting.TypeConverters;

using System.ComponentModel;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
/// <summary>
/// Represents a vertical scroll bar control. Values use unsigned 64-bit integer value range.
/// </summary>
[Serializable]
[Description("Represents a vertical scroll bar control. Values use unsigned 64-bit integer value range.")]
[TypeConverter(typeof(GeneralTypeConverter))]
public class VerticalScrollBar : ScrollBarBase
{
  /// <summary>
  /// This initial value must stay equal to the DefaultValue attribute on Alignment, or designers
  /// and serializers will treat the default as a changed value.
  /// </summary>
  internal VerticalScrollBarAlignment m_alignment = VerticalScrollBarAlignment.RightToGraph;

  #region **************************** Constructors ***************************************
  ///<summary>Constructor.</summary>
  public
  VerticalScrollBar()
  {
    InitDefaults();
  }


  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="owner">Owner LightningChart instance.</param>
  public
  VerticalScrollBar(LightningChart owner)
    : base(owner)
  {
    InitDefaults();
  }

  internal
  VerticalScrollBar(IChartNode parentNode)
    : base(parentNode)
  {
    InitDefaults();
  }   
  #endregion CONSTRUCTORS


  #region **************************** Dispose ***************************************
  /// <summary> Releases allocated resources. </summary>
  /// <param name="disposing"><b>True</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
  protected override void
  Dispose(bool disposing)
  {
    base.Dispose(disposing);
  }
  #endregion Dispose


  /// <summary>
  /// Runs after the base constructor in every constructor, so these vertical settings replace
  /// whatever defaults the base class set.
  /// </summary>
  private void
  InitDefaults()
  {
    // The background gradient is turned 180 degrees to suit the vertical orientation.
    m_backgroundFill.m_dGradientDirection = 180;

    //Default for vertical scroll bar arrows is vertical gradient.
    m_buttonOptions.m_buttonShape.m_enumLinearGradientDirection = Direction.Right;

    //Vertical scroll bar arrow symbols are rotated by 180 degrees.
    m_buttonOptions.m_symbol.m_fAngle = 180;

    //Default for vertical scroll bar thumb is vertical gradient.
    m_scrollThumbOptions.m_buttonShape.m_enumLinearGradientDirection = Direction.Right;

    // The default size is 20 wide by 100 tall, so the bar is narrow and long.
    m_size = new Size(20, 100);
  }

  #region ************************** Properties ***************************************
  ///<summary> Alignment.</summary>
  [Description("Alignment.")]
  [DefaultValue(VerticalScrollBarAlignment.RightToGraph)]
  public VerticalScrollBarAlignment
  Alignment
  {
    get { return m_alignment; }
    set
    {
      // The notification below is sent on every set, even when the value is unchanged.
      m_alignment = value;
      //Notification
      SDC(this, this, 512u, "");
    }
  }
  #endregion PROPERTIES
}
}

using System;
using System.ComponentModel;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.Views.ViewRound;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting.Views.ViewSmith
{
 /// <summary>
 /// Zoom, pan options.
 /// </summary>
 [Serializable]
 [Description("Zoom, pan options for Smith view")]
 [TypeConverter(typeof(GeneralTypeConverter))]
 public class ZoomPanOptionsSmith : ZoomPanOptionsRound
 {
  #region construction..
  /// <summary>
  /// The constructor.
  /// </summary>
  public ZoomPanOptionsSmith()
   : base()
  {
  }

  /// <summary>
  /// The constructor.
  /// </summary>
  public ZoomPanOptionsSmith(ViewSmithBase owner)
   : base(owner)
  {
  }
  #endregion
 }
}

using System.Windows.Input;

namespace Arction.Wpf.Charting.Views
{
  /// <summary>
  /// Provides data for SeriesTitleMouseAction events
  /// </summary>
  public class
  SeriesTitleMouseActionEventArgs : ChartEventArgs
  {
    /// <summary>
    /// Event source
    /// </summary>
    public MouseItemBase 
    Series;

    /// <summary>
    /// Reference to mouse event args
    /// </summary>
    public MouseEventArgs
    MouseEventArguments;
  }
}

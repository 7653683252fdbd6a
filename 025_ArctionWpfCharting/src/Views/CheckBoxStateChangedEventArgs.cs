namespace Arction.Wpf.Charting.Views
{
  /// <summary>
  /// Provides data for event CheckBoxStateChanged
  /// </summary>
  public class
  CheckBoxStateChangedEventArgs : ChartEventArgs
  {
    /// <summary>
    /// True if series is checked; otherwise false
    /// </summary>
    public bool
    IsChecked;

    /// <summary>
    /// Series where CheckBox is clicked and has changed
    /// </summary>
    public MouseItemBase 
    Series;
  }
}

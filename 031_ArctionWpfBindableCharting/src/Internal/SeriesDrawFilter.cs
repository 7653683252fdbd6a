/*
 * Chooses which series pass is drawn: the series layered behind the data series, or the series
 * drawn in front of them.
 */
namespace Arction.Wpf.BindableCharting.Internal
{
  /// <summary>
  /// Series drawing filter/order options
  /// </summary>
  [System.ComponentModel.Description("Series drawing filter/order options.")]
  internal enum SeriesDrawFilter
  {
    /// <summary>
    /// Explicit values fix each member's integer meaning, even if the members are reordered.
    /// </summary>
    [System.ComponentModel.Description("Draw series that are behind the data series.")]
    Background = 0,
    [System.ComponentModel.Description("Draw series that are on front of the data series.")]
    Foreground = 1,
  }
}

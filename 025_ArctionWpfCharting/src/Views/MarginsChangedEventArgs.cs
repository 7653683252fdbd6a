namespace Arction.Wpf.Charting.Views
{
  ///<summary>
  /// Contain event data for <seealso cref="LightningChartUltimate.MarginsChanged"/> event.
  ///</summary>
  public class
  MarginsChangedEventArgs : ChartEventArgs
  {
    /// <summary> Reference to new marginLeft value in pixels. </summary>
    public int
    NewMarginLeft;

    /// <summary> Reference to old marginLeft value in pixels. </summary>
    public int
    OldMarginLeft;

    /// <summary> Reference to new marginTop value in pixels. </summary>
    public int
    NewMarginTop;

    /// <summary> Reference to old marginTop value in pixels. </summary>
    public int
    OldMarginTop;

    /// <summary> Reference to new marginBottom value in pixels. </summary>
    public int
    NewMarginBottom;

    /// <summary> Reference to old marginBottom value in pixels. </summary>
    public int
    OldMarginBottom;

    /// <summary> Reference to new marginRight value in pixels. </summary>
    public int
    NewMarginRight;

    /// <summary> Reference to old marginRight value in pixels. </summary>
    public int
    OldMarginRight;
  }
}

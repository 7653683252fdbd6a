using System.Collections.ObjectModel;

namespace Arction.Wpf.SemibindableCharting.Series3D {
  /// <summary>
  /// Collection type for <see cref="PointLineSeries3D"/> objects.
  /// </summary>
  public class PointLineSeries3DCollection : ChildObjectCollection<PointLineSeries3D> {
    /// <summary>
    /// Creates new instance of <see cref="PointLineSeries3DCollection"/>.
    /// </summary>
    public PointLineSeries3DCollection() {
    }
  }
}

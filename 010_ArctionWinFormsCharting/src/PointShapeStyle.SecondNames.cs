using A;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The point style's shape information under the name the chart's drawing code calls it by (written for this
    /// build from those callers).
    /// </summary>
    public partial class PointShapeStyle
    {
        internal IE SC()
        {
            return this.ToShapeInfo();
        }
    }
}

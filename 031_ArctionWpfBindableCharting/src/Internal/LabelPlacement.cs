/*
 * Holds a label's location as a float point, plus its horizontal and vertical alignment.
 */
using Arction.RenderingDefinitions;
using Arction.Wpf.BindableCharting;

namespace Arction.Wpf.BindableCharting.Internal
{
  internal class LabelPlacement
  {
    internal Alignment HorizontalAlignment;
    internal Alignment VerticalAlignment;
    internal PointFloat Location;
  }
}

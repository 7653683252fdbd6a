// Written from its callers (the Smith grid's spokes, A.GL, turn the engine's points into the chart's with FB; the
// other way is ExtensionsClass.FB).
namespace Arction.Wpf.Charting
{
	internal static partial class RenderingDefinitionsExtensions
	{
		internal static PointFloat FB(this Arction.RenderingDefinitions.PointFloat point)
		{
			return new PointFloat(point.X, point.Y);
		}
	}
}

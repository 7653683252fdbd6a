/*
 * Converts points, sizes and point arrays from the rendering layer's types into the chart's own
 * types, computes squared distances between points, and turns a packed integer into a WPF media
 * color. Each method is a stateless extension that copies coordinates into a new value.
 */
using Arction.RenderingDefinitions;
using System.Windows;
using System.Windows.Media;

namespace Arction.Wpf.Charting
{
	internal static partial class RenderingDefinitionsExtensions
	{
		internal static PointFloat ToChartPoint(this Arction.RenderingDefinitions.PointFloat point)
		{
			return new PointFloat(point.X, point.Y);
		}
		internal static Arction.RenderingDefinitions.PointFloat ToRenderingPoint(this Arction.Wpf.Charting.PointFloat point)
		{
			return new Arction.RenderingDefinitions.PointFloat(point.X, point.Y);
		}
		internal static PointInt ToChartPoint(this Arction.RenderingDefinitions.PointInt point)
		{
			return new PointInt(point.X, point.Y);
		}
		internal static SizeInt ToChartSize(this Arction.RenderingDefinitions.SizeInt size)
		{
			return new SizeInt(size.Width, size.Height);
		}
		internal static Arction.RenderingDefinitions.BorderType ToChartBorderType(this Arction.RenderingDefinitions.BorderType borderType)
		{
			return ((Arction.RenderingDefinitions.BorderType)(int)borderType);
		}
		internal static PointFloat[] ToChartPoints(this Arction.RenderingDefinitions.PointFloat[] points)
		{
			// The result has the input's length, so an empty array yields an empty array; a null
			// array throws on reading Length.
			PointFloat[] result = new PointFloat[points.Length];
			for(int i = 0; i < points.Length; i++)
			{
				result[i] = new PointFloat(points[i].X, points[i].Y);
			}
			return result;
		}
		/// <summary>Squared distance between two points (the polar and Smith views' hit tests, the touch zoom).</summary>
		internal static double DistanceSquareTo(this Arction.RenderingDefinitions.PointFloat point, Arction.RenderingDefinitions.PointFloat other)
		{
			double dx = point.X - other.X;
			double dy = point.Y - other.Y;
			// Skipping the square root keeps ordering intact: (0,0) to (3,4) gives 25, which
			// compares against a squared threshold exactly as 5 compares against a plain one.
			return dx * dx + dy * dy;
		}
		internal static double DistanceCbSquareTo(this Arction.RenderingDefinitions.PointFloat point, Arction.RenderingDefinitions.PointFloat other)
		{
			// Returns exactly the DistanceSquareTo value.
			return DistanceSquareTo(point, other);
		}
		internal static System.Windows.Media.Color ToMediaColor(this int argb)
		{
			// FromArgb reads alpha from the top byte, so 0x7FFF0000 becomes half-transparent red
			// before the WPF conversion.
			return ExtensionsClass.ToWpfColor(System.Drawing.Color.FromArgb(argb));
		}
	}
}

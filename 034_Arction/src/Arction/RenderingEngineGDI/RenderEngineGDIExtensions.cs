/*
 * Converts point, size, border-type and packed-color values from the rendering-definitions types
 * into the charting types, and single float points back the other way. Each conversion copies
 * every coordinate or dimension into a new struct.
 */
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting;

namespace Arction.RenderingEngineGDI
{
	internal static class RenderEngineGDIExtensions
	{
		internal static Arction.Wpf.SemibindableCharting.PointFloat ToChart(this Arction.RenderingDefinitions.PointFloat pf)
		{
			return new Arction.Wpf.SemibindableCharting.PointFloat(pf.X, pf.Y);				
		}

		internal static Arction.RenderingDefinitions.PointFloat ToRD(this Arction.Wpf.SemibindableCharting.PointFloat pf)
		{
			return new Arction.RenderingDefinitions.PointFloat(pf.X, pf.Y);
		}

		internal static Arction.Wpf.SemibindableCharting.PointInt ToChart(this Arction.RenderingDefinitions.PointInt rd)
		{
			return new Arction.Wpf.SemibindableCharting.PointInt(rd.X, rd.Y);
		}
		internal static Arction.Wpf.SemibindableCharting.SizeInt ToChart(this Arction.RenderingDefinitions.SizeInt rd)
		{
			return new Arction.Wpf.SemibindableCharting.SizeInt(rd.Width, rd.Height);
		}		
		/// <summary>
		/// The cast keeps the underlying integer, so both enums must give matching members the same
		/// numeric values.
		/// </summary>
		internal static Arction.Wpf.SemibindableCharting.BorderType ToChart(this Arction.RenderingDefinitions.BorderType rd)
		{
			return (Arction.Wpf.SemibindableCharting.BorderType)rd;
		}

		/// <summary>
		/// Builds a new array of equal length element by element, so an empty input yields an empty
		/// array.
		/// </summary>
		internal static Arction.Wpf.SemibindableCharting.PointFloat[] ToChart(this Arction.RenderingDefinitions.PointFloat[] rd)
		{
			Arction.Wpf.SemibindableCharting.PointFloat[] chart = new Arction.Wpf.SemibindableCharting.PointFloat[rd.Length];
			for (int i = 0; i < rd.Length; i++)
			{
				chart[i] = new Arction.Wpf.SemibindableCharting.PointFloat(rd[i].X, rd[i].Y);
			}
			return chart;
		}

		/// <summary>
		/// The int is read as packed ARGB with alpha in the top byte, so 0x7F00FF00 gives alpha 127
		/// and green 255.
		/// </summary>
		internal static System.Windows.Media.Color ToColor(this int ARGB)
		{
			System.Windows.Media.Color c1 = Arction.Wpf.SemibindableCharting.ExtensionsClass.ToWpfColor(System.Drawing.Color.FromArgb(ARGB));
			return c1;
		}
	}
}

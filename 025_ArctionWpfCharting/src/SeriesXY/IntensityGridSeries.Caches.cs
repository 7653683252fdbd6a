// Written from its callers (the intensity grid drawing in 011's LightningChart.IntensityStencil.cs and 025's
// LightningChartUltimate.IntensitySeriesDrawing.cs hands these to the palette effect).
namespace Arction.Wpf.Charting.SeriesXY
{
	public partial class IntensityGridSeries
	{
		/// <summary>The fill opacity the fast contour effect draws with.</summary>
		internal float m_interpolatedOpacity = 1f;

		/// <summary>The fill opacity at the palette minimum.</summary>
		internal float m_interpolatedFillOpacity = 1f;

		/// <summary>The grid's offset for the flat paletted effect.</summary>
		internal SharpDX.Vector3 m_vGridOffset;

		/// <summary>The grid's X and Z step scale for the flat paletted effect.</summary>
		internal SharpDX.Vector3 m_vGridDirectionScaleXZ = new SharpDX.Vector3(1f, 0f, 1f);
	}
}

// Written from its callers (011's intensity legend items take the series' fill style under this name).
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.SeriesXY
{
	public partial class IntensityMeshSeries
	{
		internal static SurfaceFillStyle ltcfc(IntensitySeriesBase series)
		{
			return GetSurfaceMeshFillStyle(series);
		}
	}
}

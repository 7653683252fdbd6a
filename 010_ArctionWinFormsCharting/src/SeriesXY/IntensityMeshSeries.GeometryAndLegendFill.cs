// Written for this build from its callers (the chart manager and the legend box drawing): the mesh series'
// geometry release and the fill style a legend box shows for an intensity series.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.SeriesXY
{
    public partial class IntensityMeshSeries
    {
        /// <summary>The series' geometry is made again with the next frame.</summary>
        internal void Internal_InvalidateGeometry()
        {
            QEC(false);
        }

        /// <summary>The legend's fill style of the series' fill: paletted by value, toned, from the points, or
        /// none.</summary>
        internal static SurfaceFillStyle GetLegendFillStyle(IntensitySeriesBase series)
        {
            switch (series.m_fillStyle)
            {
                case IntensityFillStyle.Paletted:
                    return SurfaceFillStyle.PalettedByValue;
                case IntensityFillStyle.Toned:
                    return SurfaceFillStyle.Toned;
                case IntensityFillStyle.FromSurfacePoints:
                    return SurfaceFillStyle.FromSurfacePoints;
                case IntensityFillStyle.SolidColored:
                    return SurfaceFillStyle.Solid;
                default:
                    return SurfaceFillStyle.None;
            }
        }
    }
}

// Written for this build from its callers: the value range palette of a surface series compares the view's primary
// Y axis values with its steps (ValueRangePalette).
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Series3D;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3D
    {
        /// <summary>Values on the series' own axes to values on the view's primary axes at the same world position.</summary>
        internal PointDouble3D TransformSeriesValueToViewAxisValue(double x, double y, double z, SeriesBase3D series)
        {
            PointDouble3D world = ConvertSeriesValueTo3DWorldCoord(series, x, y, z);
            return new PointDouble3D(m_XAxisPrimary3D.WorldCoordToValue(world.X, m_dimensions.m_fX),
                m_YAxisPrimary3D.WorldCoordToValue(world.Y, m_dimensions.m_fY),
                m_ZAxisPrimary3D.WorldCoordToValue(world.Z, m_dimensions.m_fZ));
        }
    }
}

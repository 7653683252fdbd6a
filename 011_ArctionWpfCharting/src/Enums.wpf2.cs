// Enumerations the main control's drawing uses and no part declares, written from their uses: only the members used,
// in the order the code first uses them (the first is the default).
namespace Arction.Wpf.Charting
{
    /// <summary>
    /// How a 3D series' transparent triangles are drawn: as they come, ordered from the camera, or blended without
    /// ordering by the shader.
    /// </summary>
    public enum TransparencyRenderMode
    {
        Unordered = 0,
        OrderingTriangles = 1,
        ShaderApproximation = 2,
    }

    /// <summary>What a 3D point line series' points hold (the drawing chooses the draw data by it).</summary>
    public enum PointsType3D
    {
        DefaultPointsRange = 0,
        Points3D = 1,
        CompactPoints = 2,
        CompactPointsColor = 3,
    }
}

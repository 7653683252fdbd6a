namespace Arction.RenderingEngine9
{
    /// <summary>
    /// 2D line or triangle draw data whose vertices_0_dx9 holds the untransformed vertices and vertices their
    /// pre-transformed form (which of the two is kept depends on the device's vertex format support).
    /// </summary>
    internal class DrawDataPrim9 : SeriesDrawData
    {
        public DrawDataPrim9(RenderingEngine9 renderingEngine)
            : base(renderingEngine)
        {
        }

        internal ref dyhwg[] vertices_0_dx9 => ref vertexArray3;
        internal new ref dyhwi[] vertices => ref vertexArray1;
    }

    /// <summary>
    /// 2D triangles and polylines of the shape makers: vertexData holds the untransformed vertices; vertices, the
    /// form the hardware path keeps, holds X, Y, color and RHW.
    /// </summary>
    internal class DrawData2DPrimitivePolyline : SeriesDrawData
    {
        public DrawData2DPrimitivePolyline(RenderingEngine9 renderingEngine)
            : base(renderingEngine)
        {
        }

        internal ref dyhwg[] vertexData => ref vertexArray3;
        internal new Vertex2D[] vertices;
    }
}

using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine9
{
    /// <summary>
    /// Builds the untransformed vertices of a point list from its points and colors (one vertex per point, the
    /// color of the same index); BuildVertex is the body of a parallel loop over the points.
    /// </summary>
    internal class PointVertexBuilder
    {
        internal PointFloat[] Points;
        internal ColorRD[] Colors;
        internal dyhwg[] Vertexes;

        internal void BuildVertex(int i)
        {
            Vertexes[i] = new dyhwg(Points[i].X, Points[i].Y, Colors[i].ToArgb());
        }
    }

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
    /// 3D draw data of the solid shapes and 3D lines (boxes, spheres, cylinders, tori, axes, model meshes), also
    /// called DrawDataPrim9_3D: its vertices are the point-and-line vertices (the untransformed 3D lines).
    /// </summary>
    internal class DrawData3DObject : MeshDrawData
    {
        public DrawData3DObject(RenderingEngine9 renderingEngine)
            : base(renderingEngine)
        {
        }

        internal new ref dyhwo[] vertices => ref vertexArray3;
    }

    /// <summary>
    /// 2D triangles of the arrow tips, whose type is their primitive; vertices holds the untransformed vertices
    /// and verticesNonIndexed their pre-transformed form.
    /// </summary>
    internal class Direct3DData : SeriesDrawData
    {
        public Direct3DData(RenderingEngine9 renderingEngine)
            : base(renderingEngine)
        {
        }

        internal new ref dyhwc type => ref primitiveType;
        internal ref dyhwi[] verticesNonIndexed => ref vertexArray1;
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
        internal new ref Vertex2D[] vertices => ref Vertices2D;
    }
}

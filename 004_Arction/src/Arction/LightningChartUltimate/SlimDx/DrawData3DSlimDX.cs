using System;
using SlimDX;

namespace Arction.LightningChartUltimate.SlimDx
{
    /// <summary>
    /// Container for DirectX3D drawing data.
    /// </summary>
    internal class DrawData3DSlimDX
    {
        //Low-level rendering system data:
        internal DrawDataType3D Type;
        internal PositionNormalColored[] PrimitiveVerticesWithNormals;
        internal PositionColored[] PrimitiveVertices;
        /// <summary>
        /// Index data may be held in a 16-bit array or a 32-bit one, and vertices with or without
        /// normals.
        /// </summary>
        internal ushort[] Indices16;
        internal uint[] Indices32;
        internal LineStyle LineStyle;
        internal Vector3[] DxLineVectors;
    }

}

/*
 * Defines a 24-byte 3D vertex of position, packed color and one UV pair. It is described only by a
 * fixed-function format of position, diffuse color and one texture set, with no element array.
 */
using System;
using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.DXGI;
using Device = SharpDX.Direct3D9.Device;
using Arction.RenderingEngine;

namespace Arction.RenderingEngine9
{
    unsafe internal struct Vertex3DColorTexture
    {
        public float X;
        public float Y;
        public float Z;
        public Int32 Color; 
        public float U;
        public float V;
        public const VertexFormat Format = VertexFormat.Position | VertexFormat.Diffuse | VertexFormat.Texture1;
        /// <summary>
        /// 12 bytes of position, 4 of color and 8 of UV give 24.
        /// </summary>
        public const int SizeInBytes = 24;

        public Vector3 Position
        {
            get
            {
                return new Vector3(X, Y, Z);
            }
            set
            {
                X = value.X;Y = value.Y;Z = value.Z;
            }
        }
        public Vertex3DColorTexture(Vector3 vertex, Int32 color, float texU, float texV) { X = vertex.X; Y = vertex.Y; Z = vertex.Z; Color = color; U = texU; V = texV; }
        public Vertex3DColorTexture(float vertX, float vertY, float vertZ, Int32 color, float texU, float texV) { X = vertX; Y = vertY; Z = vertZ; Color = color; U = texU; V = texV; }
    }
}

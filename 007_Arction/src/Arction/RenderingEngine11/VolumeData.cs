/*
 * Holds the Direct3D 11 state for one volume: a cube mesh of 24 vertices with 36 indices, plus
 * buffers, shader resource views, transfer-function buffers, lighting colors and sampling
 * settings. The constructor stores the rendering engine only through a weak reference and builds a
 * cube of size 1. That reference is used only when the engine-side texture is released.
 * Dispose(bool) releases each Direct3D object and the sampling manager, frees the engine texture,
 * then nulls the fields and raises the disposed flag that IsDisposed reports.
 */
using System;
using SharpDX;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.D3DCompiler;
using Buffer = SharpDX.Direct3D11.Buffer;


namespace Arction.RenderingEngine11
{
    /// <summary>
    /// Implements IDisposable interface
    /// </summary>
    public class VolumeData : IVolumeData, IDisposable
    {
        /// <summary>
        /// Excluded from serialization; it is set only at the end of Dispose(bool) and read through
        /// IsDisposed.
        /// </summary>
        [NonSerialized]
        bool disposedValue = false;

        /// <summary>
        /// A weak reference does not keep the engine alive, so its Target can be null by the time
        /// DisposeTexture runs, and that method checks for this.
        /// </summary>
        internal WeakReference rdWeakReference;
        /// <summary>
        /// Positions and normals from GetCubeVertices, four per face in the face order that
        /// indicesIsoSurface expects.
        /// </summary>
        internal BoxV[] vertices;
        internal Buffer vertexBuffer = null;
        internal Buffer indexBuffer = null;
        internal VertexBufferBinding vertexBufferBinding;
        internal ShaderResourceView shaderResourceView_textureData = null;

        // transfer function
        internal Buffer ctBuffer = null;

        internal Buffer ctColorBuffer = null;

        internal int voxelRangeX = 24;
        internal int voxelRangeY = 24;
        internal int voxelRangeZ = 24;
        /// <summary>
        /// Each group of six indices covers one face's four vertices with two triangles. For the z-
        /// face, vertices 0..3 sit at (-,-), (-,+), (+,-), (+,+), so triangles 0,1,2 and 2,1,3
        /// share the edge 1-2 and fill the quad.
        /// </summary>
        internal uint[] indicesIsoSurface = new uint[36] {
                        0,1,2,   2,1,3,
                        4,5,6,   6,5,7,
                        8,9,10,  10,9,11,
                        12,13,14,   14,13,15,
                        16,17,18,   18,17,19,
                        20,21,22,   22,21,23};//index array describing which vertices have to be drawed
        /// <summary>
        /// A value of -1 means no engine texture is held. DisposeTexture resets it to -1, so a
        /// second call does nothing.
        /// </summary>
        internal int textureHandle = -1;
        internal Vector4 diffuseColor = new Vector4(1, 1, 1, 1);
        internal Vector4 ambientColor = new Vector4(0, 0, 0, 0);
        internal Vector4 lightColor = new Vector4(1, 1, 1, 1);
        internal Vector4 speculaColor = new Vector4(1, 1, 1, 1);
        internal Vector4 surfaceColor = new Vector4(1, 1, 1, 1);
        internal Vector4 colorWeights = new Vector4(0.1f, 0.1f, 0.1f, 1);
        /// <summary>
        /// Created with the object so that Dispose always has a manager to release; Dispose(bool)
        /// disposes it and sets it to null.
        /// </summary>
        internal SamplingRateManager sampling = new SamplingRateManager(100, 128, 512) { randomUnsampling = true, maxInteractiveSampling = 512, targetRenderingTime = 20 };
        internal int tex_width_height = 128;
        internal RayFunction rayFunction = RayFunction.None;//ray function
        internal float preIntegralSamplingDistance = 1.0f;
        internal float difference_thresholdValue = 1.0f;
        internal int thresholdTableSize = 16;//threshold table size for preintegration
        internal int ctTextureSize = 256;
        internal ShaderResourceView shaderResourceView_ctBuffer;
        internal Texture2D tmpTexture2D_ = null;
        internal RenderTargetView renderTargetView_Duplicate;

        /// <summary>
        /// Constructor
        /// </summary>
        public VolumeData(IRenderingEngine rd)
        {
            // Only a weak reference is kept, so this object does not extend the engine's lifetime.
            this.rdWeakReference = new WeakReference(rd);
            // With size 1 every coordinate is ±0.5, giving a unit cube centered on the origin.
            this.vertices = GetCubeVertices(1f, 1f, 1f);
        }

        /// <summary>
        /// Generate cube face vertices from width, height and length
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        internal static BoxV[] GetCubeVertices(float width, float height, float length)
        {
            int i = 0;

            // Halving centers the box. For example, width 4 gives w = 2, so X runs from -2 to 2.
            float w = width / 2;
            float h = height / 2;
            float l = length / 2;

            // There are 24 vertices rather than 8 because each face needs its own normal, so every
            // corner is stored three times with different normals.
            BoxV[] tmpVertices = new BoxV[24];

            //z-
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = -l;
            // The post-increment sits on the Normal assignment, so i moves to the next vertex only
            // after that vertex's position and normal are both set.
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, -1);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, -1);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, -1);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, -1);

            //x+
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(1, 0, 0);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(1, 0, 0);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(1, 0, 0);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(1, 0, 0);

            //z+
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, 1);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, 1);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, 1);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 0, 1);

            //x-
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(-1, 0, 0);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(-1, 0, 0);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(-1, 0, 0);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(-1, 0, 0);

            //y+
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 1, 0);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 1, 0);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 1, 0);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, 1, 0);

            //y-
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, -1, 0);
            tmpVertices[i].Position.X = w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, -1, 0);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = -l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, -1, 0);
            tmpVertices[i].Position.X = -w; tmpVertices[i].Position.Y = -h; tmpVertices[i].Position.Z = l;
            tmpVertices[i++].Normal = new SharpDX.Vector3(0, -1, 0);

            // Six faces of four vertices each leave i at 24, matching the array length and the
            // largest index 23 in indicesIsoSurface.
            return tmpVertices;
        }

        /// <summary>
        /// Dispose Direct3D Texture
        /// </summary>
        public void DisposeTexture()
        {
            // Skips the release when no handle is held or no engine reference exists.
            if (textureHandle >= 0 && this.rdWeakReference != null)
            {
                // The cast yields null if the engine has been collected or is of another type. In
                // that case the engine call is skipped.
                RenderingEngine11 rd = this.rdWeakReference.Target as RenderingEngine11;
                if (rd != null)
                {
                    rd.DisposeTexture(textureHandle);
                }
                // The handle is cleared even when the engine could not be reached, so it is never
                // passed to an engine again.
                textureHandle = -1;
            }
        }


        #region IDisposable Support
        /// <summary>
        /// Clear memory
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases the Direct3D objects. The flag only decides that release,
            // because the field nulling below runs for either value.
            System.GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Direct3D objects, the sampling manager and the engine texture are released only on
            // this branch. With disposing false, the references are just dropped.
            if (disposing)
            {
                if (vertexBuffer != null)
                    vertexBuffer.Dispose();

                if (indexBuffer != null)
                    indexBuffer.Dispose();

                if (shaderResourceView_textureData != null)
                    shaderResourceView_textureData.Dispose();

                if (sampling != null)
                    sampling.Dispose();

                if (shaderResourceView_ctBuffer != null)
                    shaderResourceView_ctBuffer.Dispose();

                if (tmpTexture2D_ != null)
                    tmpTexture2D_.Dispose();

                if (renderTargetView_Duplicate != null)
                    renderTargetView_Duplicate.Dispose();

                if (ctBuffer != null)
                    ctBuffer.Dispose();

                if (ctColorBuffer != null)
                    ctColorBuffer.Dispose();

                // The engine texture is freed last, through the weak reference, after all objects
                // owned directly here.
                DisposeTexture();
            }

            // Nulling every released field means a repeated Dispose call finds nothing to release.
            // DisposeTexture also does nothing then because its handle is already -1.
            vertices = null;
            vertexBuffer = null;
            indexBuffer = null;
            shaderResourceView_textureData = null;
            sampling = null;
            this.indicesIsoSurface = null;

            shaderResourceView_ctBuffer = null;
            tmpTexture2D_ = null;
            renderTargetView_Duplicate = null;

            ctBuffer = null;
            ctColorBuffer = null;

            // set flag
            disposedValue = true;
        }

        /// <summary>
        /// Reports the flag that Dispose(bool) sets after clearing its fields, so callers can tell
        /// when the buffers and views here are no longer usable.
        /// </summary>
        internal bool IsDisposed
        {
            get
            {
                return this.disposedValue;
            }
        }

        #endregion
    }

}

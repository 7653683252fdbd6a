// Stand-in for the Direct3D 9 device resources of the persistent rendering layers (a host device; this build
// draws through the rendering engine, not a Direct3D 9 device). Written for this build from the layers' calls: the
// chart has no such device (m_dxResources is null), so the layers' device paths are skipped; a render image made
// here holds no texture.
using System;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    internal class Direct3D9Init
    {
        /// <summary>No Direct3D 9 device.</summary>
        internal SharpDX.Direct3D9.Device D3dDevice
        {
            get { return null; }
        }

        internal DXRenderImage GetTemporaryRenderTarget(int width, int height)
        {
            // No Direct3D 9 device: an image without texture, which the layers draw through the engine ids instead.
            return new DXRenderImage();
        }

        internal SharpDX.Direct3D9.Surface GetBackBuffer()
        {
            // No Direct3D 9 device, so no back buffer.
            return null;
        }
    }

    /// <summary>A render image of the device (stand-in: no texture); Disposed after Dispose.</summary>
    internal class DXRenderImage : IDisposable
    {
        internal SharpDX.Direct3D9.Texture Texture;
        internal Direct3D9Init DXResources;
        /// <summary>The device object the image is released with.</summary>
        internal object m_d3dObj;
        internal bool Disposed;
        /// <summary>The engine texture of the image (-1: none); the chart's layer drawing takes the image as it.</summary>
        internal int TextureId = -1;

        public void Dispose()
        {
            Disposed = true;
        }

        public static implicit operator int(DXRenderImage image)
        {
            return image != null ? image.TextureId : -1;
        }
    }

    /// <summary>A render texture of the device (stand-in: no texture), as the engine would make it.</summary>
    internal class RenderTexture : DXRenderImage
    {
        internal bool IsDisposed
        {
            get { return Disposed; }
        }
    }
}

/*
 * Wraps a Direct3D 9 texture together with its size, scale factors and an owner of type JJ.
 * Disposal goes through that owner, and it always ends with the texture reference dropped.
 */
using System;

using SharpDX;
using SharpDX.Direct3D9;

namespace A
{
    internal class DeviceTexture : IDisposable
    {
        internal int Width;

        internal int Height;

        internal Texture m_texture;

        internal JJ Owner;

        internal float ScaleX = 1f;

        internal float ScaleY = 1f;

        public bool IsDisposed
        {
            get
            {
                // A null texture counts as disposed, so a wrapper cleared by Dispose reports true.
                if (this.m_texture != null)
                {
                    return this.m_texture.IsDisposed;
                }
                return true;
            }
        }

        public DeviceTexture(Texture texture)
        {
                this.m_texture = texture;
        }

        public void Dispose()
        {
            // The texture is passed to Owner.KH and is not disposed here. With no owner, the
            // thrown exception is caught below. Either way the reference is cleared and no
            // exception escapes.
            try
            {
                if (this.m_texture != null)
                {
                    if (this.Owner != null)
                    {
                        this.Owner.KH(this);
                    }
                    else
                    {
                        throw new Exception(DK.B(12921));
                    }
                    this.m_texture = null;
                }
            }
            catch (Exception)
            {
                this.m_texture = null;
            }
        }

        internal void SaveToFile(string fileName, ImageFileFormat format)
        {
            // Level 0 is the full-size mip level. Its surface is released after writing.
            Surface surfaceLevel = this.m_texture.GetSurfaceLevel(0);
            Surface.ToFile(surfaceLevel, fileName, format);
            surfaceLevel.Dispose();
        }
    }
}

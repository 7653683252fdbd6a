/*
 * Wraps a Direct3D 9 texture or surface for the engine's texture base class, and lets shallow
 * copies share one reference count. UpdateFromObject switches the source by adopting m_object when
 * it is a Surface or Texture. UpdateFromStream switches it by loading a new texture. Both dispose
 * the old resource only when the shared count allows it, then give this instance a fresh counter.
 * UpdateSize and Dispose each run UpdateFromObject first, so a pending m_object is applied before
 * sizes are read or resources released. AddReference and ReleaseReference copy the native COM
 * reference count into the shared counter.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Arction.RenderingEngine;
using SharpDX.Direct3D9;
using Device = SharpDX.Direct3D9.Device;

namespace Arction.RenderingEngine9
{
    unsafe internal partial class DxTexture : TextureUVBase
    {
        /// <summary>
        /// A reference type, so every shallow copy holding the same instance sees and changes one
        /// count; Count starts at 1 for the creating holder.
        /// </summary>
        private class ReferenceCounter
        {
            public int Count = 1;
        }

        /// <summary>
        /// After UpdateFromObject or UpdateFromStream at most one of m_texture and m_surface is
        /// set; GetRenderTargetSurface prefers m_surface when both exist.
        /// </summary>
        internal Texture m_texture;
        internal Surface m_surface;
        /// <summary>
        /// Disposed and cleared whenever the source changes and on disposal, regardless of the
        /// shared count.
        /// </summary>
        internal Surface m_auxSurface;
        /// <summary>
        /// Invoked from Dispose(true) with this instance, after the texture and surfaces are
        /// handled and before ReleaseReference.
        /// </summary>
        internal RenderingEngine9.LRTexDispCB m_disposeCallback;
        private ReferenceCounter m_refCounter = new ReferenceCounter();
        public DxTexture() { }
        public DxTexture(Texture tex) : base(tex){m_texture=tex;UpdateSize();}
        public DxTexture(Surface surface) : base(surface)
        {
            m_surface=surface;
            UpdateSize();
        }

        /// <summary>
        /// Stores the new native count returned by Marshal.AddRef in the shared counter and returns
        /// it. With no live texture it returns -1 and leaves the counter alone; a surface-only
        /// wrapper is never counted.
        /// </summary>
        internal int AddReference()
        {
            if (m_texture != null && !m_texture.IsDisposed)
                m_refCounter.Count = Marshal.AddRef(m_texture.NativePointer);
            else
                return -1;
            return m_refCounter.Count;
        }
        /// <summary>
        /// Mirrors AddReference with Marshal.Release; with no live texture it sets the shared count
        /// to 0 and returns -1.
        /// </summary>
        internal int ReleaseReference()
        {
            if (m_texture != null && !m_texture.IsDisposed)
                m_refCounter.Count = Marshal.Release(m_texture.NativePointer);
            else
            {
                m_refCounter.Count = 0;
                return -1;
            }
            return m_refCounter.Count;
        }
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                // Applies a pending m_object first so the resources checked below are the current
                // ones.
                if (m_object != null) UpdateFromObject();
                var cnt = m_refCounter.Count;
                // A count of 1 or less means no shallow copy still shares the resource, so it is
                // disposed; at a count of 2 the native objects stay alive for the other holder.
                if (m_texture != null && cnt <= 1 && !m_texture.IsDisposed) m_texture.Dispose();
                if (m_surface != null && cnt <= 1 && !m_surface.IsDisposed)
                {
                    m_surface.Dispose();
                    m_surface = null;
                }
                if (m_auxSurface != null) { m_auxSurface.Dispose(); m_auxSurface = null; }

                if (m_disposeCallback != null) m_disposeCallback(this);
                // If the texture was disposed above, this call takes the no-texture branch: the
                // shared count becomes 0 and -1 is returned.
                ReleaseReference();
            }

            // These clears run whether or not disposing is true.
            m_texture = null;
            m_surface = null;
            m_renderDevice = null;
            m_object = null;
            m_disposeCallback = null;
            m_auxSurface = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// The copy wraps the same native texture or surface without adding a COM reference. It
        /// then takes over this instance's counter, so both see one count; the counter its
        /// constructor created is dropped.
        /// </summary>
        public override TextureUVBase ShallowCopy()
        {
            DxTexture tex;
            if (m_texture != null)
                tex = new DxTexture(m_texture);
            else if (m_surface != null)
                tex = new DxTexture(m_surface);
            else
                tex = new DxTexture();
            tex.m_refCounter = m_refCounter;
            return tex;
        }

		public override object GetRenderTargetSurface()
		{
			// For a texture, the level-0 surface fetched here is handed to the caller, whereas
			// UpdateSize disposes the one it fetches.
			if (m_surface != null) return m_surface;

			return m_texture.GetSurfaceLevel(0);
		}

        /// <summary>
        /// Equal when ID, pixel size, m_fU and m_fV all match; the native objects themselves are
        /// not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DxTexture)
            {
                var t = obj as DxTexture;
                return t.ID == ID && t.m_iWidth == m_iWidth && t.m_iHeight == m_iHeight && t.m_fU == m_fU && t.m_fV == m_fV;
            }
            return false;
        }
        public override void UpdateFromStream(Stream stream)
        {
            // Pre-decrement: the new value is tested, so the texture is disposed when no other
            // holder remains. For example, a count of 1 becomes 0 and the texture is disposed.
            if (--m_refCounter.Count <= 0 && m_texture != null) m_texture.Dispose();
            // Giving this instance a fresh counter detaches it from any copies that share the old
            // one. The new texture is loaded through the render device's Direct3D 9 device, so
            // m_renderDevice must be set.
            if (m_auxSurface != null) { m_auxSurface.Dispose(); m_auxSurface = null; }
            m_refCounter = new ReferenceCounter();
            m_texture = Texture.FromStream(m_renderDevice.GetDevice() as Device, stream);
            m_surface = null;
        }
        /// <summary>
        /// Each branch adopts m_object, drops the reference to the other kind of resource without
        /// disposing it, and disposes the auxiliary surface. A null m_object, or one of any other
        /// type, leaves everything unchanged.
        /// </summary>
        public override void UpdateFromObject()
        {
            var newTexture = false;
            var count = m_refCounter.Count;
            if (m_object is Surface)
            {
                // The old surface is disposed only when this instance is its sole holder and the
                // object really changed; adopting the same surface again disposes nothing.
                if (count <= 1 && m_surface != m_object)
                {
                    if (m_surface != null)
                        m_surface.Dispose();
                    newTexture = true;
                }
                m_surface = m_object as Surface; m_texture = null;
                if (m_auxSurface != null) { m_auxSurface.Dispose(); m_auxSurface = null; }
            }
            else if (m_object is Texture)
            {
                // Same rule as the surface branch: the old texture is disposed only when unshared
                // and different from m_object.
                if (count <= 1 && m_object != m_texture)
                {
                    if (m_texture != null)
                        m_texture.Dispose();
                    newTexture = true;
                }
                m_texture = m_object as Texture;
                if (m_auxSurface != null) { m_auxSurface.Dispose(); m_auxSurface = null; }
                m_surface = null;
            }

            // Example: count 1 and a different texture in m_object. The old texture is disposed,
            // the old counter drops to 0 and this instance starts a new counter at 1. With a count
            // of 2 nothing is disposed and the counter stays shared.
            if (newTexture)
            {
                m_refCounter.Count--;
                m_refCounter = new ReferenceCounter();
            }
        }
        /// <summary>
        /// Width and height come from mip level 0 of the texture, or else from the surface; with
        /// neither alive both become 0.
        /// </summary>
        public override void UpdateSize()
        {
            UpdateFromObject();
            if (m_texture != null && !m_texture.IsDisposed)
            {
                // The level-0 surface is a temporary wrapper, disposed as soon as its description
                // is read.
                var surface = m_texture.GetSurfaceLevel(0);
                m_iWidth = surface.Description.Width;
                m_iHeight = surface.Description.Height;
                surface.Dispose();
            }
            else
                if (m_surface != null && !m_surface.IsDisposed)
                {
                    m_iWidth = m_surface.Description.Width;
                    m_iHeight = m_surface.Description.Height;
                }
                else
                {
                    m_iWidth = 0;
                    m_iHeight = 0;
                }
        }
    }
}

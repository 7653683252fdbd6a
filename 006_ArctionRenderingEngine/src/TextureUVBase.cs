using System;
using System.Linq;

namespace Arction.RenderingEngine
{
    public abstract class TextureUVBase : DisposableItem
    {
        public System.Diagnostics.StackTrace m_DebugCreateStackTrace;
        public System.Diagnostics.StackTrace m_DebugDisposeStackTrace;


    
        /// <summary>
        /// Texture-coordinate scale. The default of 1.0 leaves coordinates unscaled.
        /// </summary>
        public float m_fU = 1.0f;
		public float m_fV = 1.0f;


		/// <summary>
		/// Width in pixels
		/// </summary>
		public int	m_iWidth;

		/// <summary>
		/// Height in pixels
		/// </summary>
		public int	m_iHeight;

        
		/// <summary>
		/// Width in pixels
		/// </summary>
		public int Width
		{
			get
			{
				return m_iWidth;
			}
		}
		
		/// <summary>
		/// Height in pixels
		/// </summary>
		public int Height
		{
			get
			{
				return m_iHeight;
			}
		}

		/// <summary>
		/// Pointer to the "owner" of this object
		/// </summary>
		[NonSerialized]
		protected object m_object;

		/// <summary>
		/// Rendering engine that disposes this texture
		/// </summary>
		public IRenderingEngine m_renderDevice;

		public TextureUVBase()
		{
		}

		public TextureUVBase(object t)
		{
			m_object = t;
		}

		public virtual object GetRenderTargetSurface()
		{
			return null;
		}

		/// <summary>
		/// should update texture and create render target surface
		/// </summary>
		public virtual void UpdateFromObject()
		{
		}

		public void SetEngine(IRenderingEngine reb)
		{
			m_renderDevice = reb;
		}

		/// <summary>
		/// The engine is asked to release the texture by ID only when disposing is true. The engine
		/// and owner references are cleared on both paths, so no link remains afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_renderDevice != null)
					m_renderDevice.DisposeTexture(ID);
			}
			m_renderDevice = null;
			m_object = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Save image to local file.
		/// </summary>
		/// <param name="fileName">File like "c:/image.jpg"</param>
		/// <param name="imageFileFormat">Format of image save.</param>
		public virtual void SaveToFile(string fileName, int imageFileFormat)
		{
		}

		/// <summary>
		/// Read image from stream
		/// </summary>
		/// <param name="ms">An image that will be read</param>
		public virtual void UpdateFromStream(System.IO.Stream ms)
		{
		}

		/// <summary>
		/// Update image size.
		/// </summary>
		public virtual void UpdateSize()
		{
			// The base version has no image to measure, so it reports a size of zero.
			m_iWidth = 0;
			m_iHeight = 0;
		}

        public abstract TextureUVBase ShallowCopy();
	}
}

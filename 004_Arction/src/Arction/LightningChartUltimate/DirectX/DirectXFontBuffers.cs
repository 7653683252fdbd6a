/*
 * Maps System.Drawing fonts to Direct3D 9 font objects and disposes all of them in one call.
 */
#region Using


using System;
using System.Collections.Generic;
using System.Drawing;


#endregion


namespace Arction.LightningChartUltimate.DirectX
{
	/// <summary>
	/// DirectX font buffers.
	/// </summary>
	[Serializable()]
	internal class DirectXFontBuffers
	{
		Dictionary<Font, SharpDX.Direct3D9.Font> m_dictFonts = new Dictionary<Font, SharpDX.Direct3D9.Font>();

		internal Dictionary<Font, SharpDX.Direct3D9.Font> FontBuffers
		{
			get { return m_dictFonts; }
		}

		/// <summary>
		/// Dispose all objects.
		/// </summary>
		internal void DisposeAll()
		{
			// Values are copied into an array first; each non-null font is then disposed, and only
			// the local array slot is cleared.
			int i32Count = m_dictFonts.Values.Count;
			SharpDX.Direct3D9.Font[] arfonts = new SharpDX.Direct3D9.Font[i32Count];
			m_dictFonts.Values.CopyTo(arfonts, 0);
			for (int i = 0; i < i32Count; i++)
			{
				if (arfonts[i] != null)
				{
					arfonts[i].Dispose();
					arfonts[i] = null;
				}
			}
		}
	}
}

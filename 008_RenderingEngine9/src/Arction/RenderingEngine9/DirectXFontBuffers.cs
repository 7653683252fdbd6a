using System;
using SharpDX.Direct3D9;
using SharpDX;
using Arction.RenderingDefinitions;
using System.Collections.Generic;

namespace Arction.RenderingEngine9 {
	/// <summary>For internal use</summary>
	[Serializable]
	class DirectXFontBuffers {
		/// <summary>For internal use</summary>
		internal Dictionary<Arction.RenderingDefinitions.SharedFont, SharpDX.Direct3D9.Font> Fonts {
			get { return m_dictFonts; }
		}
		private Dictionary<Arction.RenderingDefinitions.SharedFont, SharpDX.Direct3D9.Font> m_dictFonts = new Dictionary<Arction.RenderingDefinitions.SharedFont, SharpDX.Direct3D9.Font>();

		/// <summary>For internal use</summary>
		internal void DisposeFonts() {
			// Disposes from a copy of the values, so the dictionary is not enumerated while fonts
			// are released. Entries stay in the dictionary and now hold disposed fonts.
			var length = m_dictFonts.Values.Count;
			var values = new SharpDX.Direct3D9.Font[length];
			m_dictFonts.Values.CopyTo(values, 0);
			for (int i = 0; i < length; i++) {
				if (null != values[i]) {
					values[i].Dispose();
					// Clears only the local copy, not the dictionary entry.
					values[i] = null;
				}
			}
		}
	}
}

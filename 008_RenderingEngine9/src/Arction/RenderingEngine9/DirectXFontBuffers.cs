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

		/// <summary>The font dictionary under the names other parts of the engine use.</summary>
		internal Dictionary<Arction.RenderingDefinitions.SharedFont, SharpDX.Direct3D9.Font> rvdyw {
			get { return m_dictFonts; }
		}
		internal Dictionary<Arction.RenderingDefinitions.SharedFont, SharpDX.Direct3D9.Font> Items {
			get { return m_dictFonts; }
		}
		internal Dictionary<Arction.RenderingDefinitions.SharedFont, SharpDX.Direct3D9.Font> m_RuntimeFonts {
			get { return m_dictFonts; }
		}

		/// <summary>Disposes the fonts, as DisposeFonts.</summary>
		internal void mwohw() {
			DisposeFonts();
		}

		/// <summary>Disposes the fonts and empties the dictionary.</summary>
		internal void DisposeAndClearItems() {
			DisposeFonts();
			m_dictFonts.Clear();
		}

		/// <summary>Drops the cached fonts, so text is measured and drawn with new ones.</summary>
		internal void ClearTextCaches() {
			DisposeAndClearItems();
		}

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

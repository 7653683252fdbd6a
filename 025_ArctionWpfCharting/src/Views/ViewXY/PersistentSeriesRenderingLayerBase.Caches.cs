// Written from its callers: 011's layer drawing (LightningChart.HighLowDataAndLayers.cs, LightningChart.RenderLayersAndErrorBars.cs) names the layer's textures and
// steps with its own spellings; they are the members 025's drawing uses.
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting.Views.ViewXY
{
	public partial class PersistentSeriesRenderingLayerBase
	{
		/// <summary>The layer texture (OM).</summary>
		internal ref int cjkkd => ref OM;

		/// <summary>The layer texture (OM): the content drawn in earlier frames.</summary>
		internal ref int m_iTextureBackgroundDrawn => ref OM;

		/// <summary>The render target saved while the layer is drawn (FCC).</summary>
		internal ref int cjkqm => ref FCC;

		/// <summary>The render target saved while the layer is drawn (FCC).</summary>
		internal ref int m_tempRenderTarget => ref FCC;

		/// <summary>The clear colour.</summary>
		internal System.Drawing.Color cjkql => m_clearColor;

		/// <summary>The X axis the layer belongs to.</summary>
		internal AxisX m_axisX => MB;

		/// <summary>The chart's rendering engine.</summary>
		internal Arction.RenderingEngine.IRenderingEngine HIC()
		{
			return H != null ? H.m_rd : null;
		}

		/// <summary>A lost texture is created again (OKE).</summary>
		internal void dlunh()
		{
			OKE();
		}

		/// <summary>The layer's textures are freed (BIC); they are created again on the next drawing.</summary>
		internal void Reset()
		{
			BIC();
		}
	}
}

// Written from its callers: 011's intensity layer drawing (LightningChart.HighLowDataAndLayers.cs, LightningChart.RenderLayersAndErrorBars.cs) names the layer's
// textures with its own spellings; they are the members 025's drawing uses.
namespace Arction.Wpf.Charting.Views.ViewXY
{
	public partial class PersistentSeriesRenderingIntensityLayer
	{
		/// <summary>This frame's drawing target (GCC).</summary>
		internal ref int cjkqg => ref GCC;

		/// <summary>This frame's drawing (GCC), decoded into the layer.</summary>
		internal ref int m_iFBLastTempID => ref GCC;

		/// <summary>The merge target (HCC), swapped with the layer texture after a merge.</summary>
		internal ref int m_iFBTemp_FASTDATA => ref HCC;

		/// <summary>False while a lost texture is cleared (ICC).</summary>
		internal ref bool cjkqi => ref ICC;
	}
}

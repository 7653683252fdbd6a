using System;
using System.Collections.Generic;
using System.Windows;
using Arction.WPF.LightningChartUltimate.Utils;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Axes;
using System.Drawing;

#pragma warning disable 1591

namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
  /// <summary>
  /// Represents a persistent series rendering area.
  /// </summary>
  [Serializable]
  public class PersistentSeriesRenderingLayer : PersistentSeriesRenderingLayerBase
  {

    /// <summary>
    /// Creates new PersistentSeriesRenderingLayer instance.
    /// </summary>
    /// <param name="ownerView">Related XY-view.</param>
    /// <param name="xAxis">Related X-axis.</param>
    public PersistentSeriesRenderingLayer(ViewXY ownerView, AxisX xAxis)
      : base(ownerView, xAxis)
    {
      CreateTextures();
    }



    /// <summary>
    /// Clears the rendering layer. The area is set to transparent.
    /// </summary>
    public new void Clear()
    {
      // The new modifier hides the base Clear, so a call through a base-typed reference does not
      // reach this overload.
      Clear(System.Drawing.Color.Transparent);
    }

    /// <summary>
    /// Clears the rendering layer. The area is set using the given color.
    /// </summary>
    /// <param name="color">Color used in clearing.</param>
    public void Clear(Color color)
    {
      this.DoClear(color);
    }

    internal A.BB m_oldTexture;

    internal override void DisposeTextures()
    {
      base.DisposeTextures();

      // Clearing the field after Dispose means a second call will not dispose the same texture
      // again.
      if (m_oldTexture != null)
      {
        m_oldTexture.Dispose();
        m_oldTexture = null;
      }
    }

    /// <summary>
    /// Render new series in this rendering area.
    /// </summary>
    /// <param name="seriesList">List of new series that should be rendered.</param>
    /// <returns>Result of rendering.</returns>
    public PersistentRenderingResult RenderSeries(List<PointLineSeriesBase> seriesList)
    {
      return RenderSeriesPVT(seriesList);
    }


    /// <summary>
    /// Multiplies the alpha of the rendering layer contents by the given factor.
    /// </summary>
    /// <param name="factor">Alpha multiplication factor. Negative values are treated as zero.</param>
    public void MultiplyAlpha(double factor)
    {
      // Negative factors are clamped, so -0.5 becomes 0 and the contents become fully transparent.
      if (factor < 0) factor = 0;

      m_fAlphaFactor = (float)factor;

      if (this.TT != null && !this.TT.I)
      {
        if (this.ZH != null && this.ZH.B != null && this.ZH.B.m_rd != null)
        {  //Main colorbuffer exists, no need to wait that we can destroy old one.
          // The current texture is kept as m_oldTexture while fresh textures are created, then
          // disposed. The alpha factor is reset to 1 so it is not applied a second time when the
          // pending multiply runs.
          this.m_oldTexture = this.TT;
          this.TT = null;
          this.m_bAlphaMultiplyPending = true; //Do lazy alphamultipy.
          CreateTextures();
          if (this.ZH != null && this.ZH.A != null && this.ZH.B.m_rd != null)
          {
            this.m_oldTexture.H = this.ZH.B.m_rd;
          }
          m_oldTexture.Dispose();
          m_oldTexture = null;
          m_fAlphaFactor = 1f;
        }
      }

      // Deferred drawing runs whether or not the textures were swapped above.
      this.DoDeferredDrawing();
    }

  }
}

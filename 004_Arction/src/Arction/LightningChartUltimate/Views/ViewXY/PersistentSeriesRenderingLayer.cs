/*
 * Keeps a persistent render target that series are drawn into and that survives between redraws;
 * the constructor creates it. RenderSeries passes the whole list to the base rendering in one
 * call, and Clear forwards a color, transparent by default, to DoClear. MultiplyAlpha swaps the
 * target for a new one while the old image and factor are held in fields, then releases the old
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Arction.WinForms.Charting.Views.ViewXY
{
   /// <summary>
   /// PersistentSeriesRenderingLayer class.
   /// </summary>
   [Serializable]
   public partial class PersistentSeriesRenderingLayer : PersistentSeriesRenderingLayerBase
   {
      #region Fields

      internal DXRenderImage m_oldTexture;
      
      #endregion

      #region Constructors

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="ownerView"></param>
      /// <param name="xAxis"></param>
      public PersistentSeriesRenderingLayer(ViewXY ownerView, Arction.WinForms.Charting.Axes.AxisX xAxis)
         : base(ownerView, xAxis)
      {
         CreateRenderTarget();
      }

      #endregion

      #region Methods - Public

      /// <summary>
      /// Clear with transparent color.
      /// </summary>
      public void Clear()
      {
         Clear(Color.Transparent);
      }

      /// <summary>
      /// Clear with certain color.
      /// </summary>
      /// <param name="color">Clear color</param>
      public void Clear(Color color)
      {
         DoClear(color);
      }
      #endregion

      #region Methods - Internal
      /// <summary>
      /// Before render target disposal
      /// </summary>
      internal override void OnBeforeRenderTargetDisposal()
      {
         base.OnBeforeRenderTargetDisposal();
         if (m_oldTexture != null)
         {
            // Releases a previous image still held from MultiplyAlpha before the target goes.
            m_oldTexture.Dispose();
            m_oldTexture = null;
         }
      }
      /// <summary>
      /// Render series
      /// </summary>
      /// <param name="seriesList"></param>
      /// <returns></returns>
      public PersistentRenderingResult RenderSeries(List<Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase> seriesList)
      {
         return DoRenderSeries(seriesList);
      }

      /// <summary>
      /// Multiply alpha.
      /// </summary>
      /// <param name="factor"></param>
      public void MultiplyAlpha(double factor)
      {
         if (factor < 0)
            factor = 0;
         // Negative factors clamp to 0, and 0.5 is stored as 0.5f. If the target or DirectX
         // resources are missing, the factor stays stored and the chart is only invalidated.
         m_fAlphaFactor = (float)factor;
         if (m_DXRenderImage != null && m_DXRenderImage.Disposed == false && m_ownerView != null && m_ownerView.Chart != null && m_ownerView.Chart.m_dxResources != null)
         {
            // The old image, the pending flag and the factor are all set before
            // CreateRenderTarget, so that call can see them; afterwards the old image is disposed
            // and the factor is reset to 1.
            m_oldTexture = m_DXRenderImage;
            m_DXRenderImage = null;

            this.m_bAlphaMultiplyPending = true;

            // Create new texture.
            CreateRenderTarget();

            // Release old
            if (m_oldTexture != null)
            {
               if (m_ownerView != null && m_ownerView.Chart != null && m_ownerView.Chart.m_dxResources != null)
               {
                  m_oldTexture.DXResources = m_ownerView.Chart.m_dxResources;
               }
               m_oldTexture.Dispose();
               m_oldTexture = null;
            }

            m_fAlphaFactor = 1.0f;
         }
         InvalidateChart();
      }
     
      #endregion

   }
}

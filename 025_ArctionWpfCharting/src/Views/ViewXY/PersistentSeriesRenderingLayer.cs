using A;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.TypeConverters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    /// <summary>
    /// PersistentSeriesRenderingLayer represents a persistent rendering target, that can be used to
    /// render different parts of series incrementally.
    /// </summary>
    [Serializable]
    public class PersistentSeriesRenderingLayer : PersistentSeriesRenderingLayerBase
    {
        /// <summary>
        /// This temporarily holds the previous texture while a new one is created. -1 means none.
        /// </summary>
        internal int m_oldTexture = -1;

        /* Constructors */

        /// <summary>
        /// Constructor.
        /// </summary>
        public PersistentSeriesRenderingLayer(ViewXY ownerView, AxisX xAxis)
            : base(ownerView, xAxis)
        {
            // The texture is created at construction, so rendering can start right away.
            OKE();
        }

        /* Methods */

        /// <summary>
        /// Clears the render target.
        /// </summary>
        public void Clear()
        {
            Clear(System.Drawing.Color.Transparent);
        }

        /// <summary>
        /// Clears the render target.
        /// </summary>
        /// <param name="color">Clear color.</param>
        public void Clear(System.Drawing.Color color)
        {
            DoClear(color);
        }

        internal override void BIC()
        {
            base.BIC();
            if (0 <= this.m_oldTexture)
            {
                ExtensionsClass.CC(H, ref this.m_oldTexture);
            }
        }
        
        /// <summary>
        /// Renders list of series to the target.
        /// </summary>
        /// <param name="seriesList">Series list.</param>
        /// <returns>Status of the rendering process.</returns>
        public PersistentRenderingResult RenderSeries(List<PointLineSeriesBase> seriesList)
        {
            // The whole list is rendered in one pass, unlike the intensity layer, which renders
            // one series per pass.
            return QKE(seriesList);
        }

        /// <summary>
        /// Multiply alpha by specified value.
        /// </summary>
        /// <param name="factor">Multiplication factor</param>
        public void MultiplyAlpha(double factor)
        {
            // Negative factors become 0.
            if (factor < 0.0)
            {
                factor = 0.0;
            }
            // The factor is applied only to the texture recreation below and is then reset to 1.
            // Without a texture or chart, the stored factor stays as set.
            base.m_fAlphaFactor = (float)factor;
            if (0 <= OM && QB!=null && ExtensionsClass.TB(QB.H, false) && QB.H.m_rd != null)
            {
                m_oldTexture = OM;
                OM = -1;
                m_bAlphaMultiplyPending = true;
                OKE();
                // The old texture is released only after OKE has created its replacement.
                ExtensionsClass.CC(H, ref m_oldTexture);
                base.m_fAlphaFactor = 1F;
            }
            RKE();
        }
    }
}

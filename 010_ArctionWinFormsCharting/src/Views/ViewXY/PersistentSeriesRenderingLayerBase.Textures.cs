// Written for this build from its callers (the chart's layer drawing and the XY view's release of draw data): the
// engine textures of a persistent rendering layer under the chart's names (-1 while none is made), the owner names
// the layer's own code uses, and the layer's hooks.
using System.Drawing;
using Arction.WinForms.Charting.Axes;

namespace Arction.WinForms.Charting.Views.ViewXY
{
    public partial class PersistentSeriesRenderingLayerBase
    {
        /// <summary>The layer's texture (J) and the render target the chart switches back to (KT).</summary>
        internal int J = -1;
        internal int KT = -1;

        /// <summary>The image an exported layer is drawn from; none until the layer is saved.</summary>
        internal Bitmap m_imgSourceTexture;

        internal int m_iRenderingTextureId
        {
            get { return J; }
        }

        internal AxisX m_AxisX
        {
            get { return m_axisX; }
        }

        /// <summary>The chart (the layer's code reads the chart as its owner node).</summary>
        internal LightningChartUltimate m_ownerNode
        {
            get { return m_viewXY != null ? m_viewXY.m_graph : null; }
        }

        internal ViewXY m_ownerView
        {
            get { return m_viewXY; }
        }

        /// <summary>The layer's render image of the Direct3D 9 device (none in this build, see Direct3D9Init.cs).</summary>
        [System.NonSerialized]
        internal DXRenderImage m_DXRenderImage;

        /// <summary>The chart draws again.</summary>
        internal void InvalidateChart()
        {
            LightningChartUltimate chart = m_ownerNode;
            if (chart != null)
                chart.Invalidate();
        }

        /// <summary>Runs before the chart releases the layer's render target.</summary>
        internal virtual void OnBeforeRenderTargetDisposal()
        {
            // The base layer's textures (J, KT) are released by the XY view itself (ViewXY.QEC); nothing else of it is bound to the target.
        }

        /// <summary>The layer keeps no data for the drawing thread besides its textures.</summary>
        internal void UpdateThreadSafeDataObjectsOnEvaluationPhase()
        {
            // The chart draws on its own thread here: the layer's textures are its only drawing data, and they are not copied.
        }
    }

    public partial class PersistentSeriesRenderingLayer
    {
        /// <summary>Makes the layer's render image on the chart's Direct3D 9 device, when there is one.</summary>
        internal void CreateRenderTarget()
        {
            LightningChartUltimate chart = m_ownerNode;
            if (chart == null || chart.m_dxResources == null)
                return;
            m_DXRenderImage = chart.m_dxResources.GetTemporaryRenderTarget(chart.ClientSize.Width, chart.ClientSize.Height);
        }

        /// <summary>Makes the layer's texture at the chart's size, cleared to the clear colour.</summary>
        internal void IKD()
        {
            LightningChartUltimate chart = m_ownerNode;
            if (chart == null || chart.m_rd == null)
                return;
            m_iWidth = chart.ClientSize.Width;
            m_iHeight = chart.ClientSize.Height;
            J = chart.m_rd.CreateRenderTargetTexture(m_iWidth, m_iHeight);
        }
    }

    public partial class PersistentSeriesRenderingIntensityLayer
    {
        /// <summary>The intensity layer's textures: the value texture (FT), the coloured texture (GT), the palette
        /// gradient (m_iGradientTextureId); HT is false while the layer is cleared from the chart.</summary>
        internal int FT = -1;
        internal int GT = -1;
        internal int m_iGradientTextureId = -1;
        internal bool HT = true;

        /// <summary>The palette's low colour; negative while no palette colours the layer.</summary>
        internal int m_iLowColor = -1;
    }
}

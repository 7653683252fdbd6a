// Written for this build from its callers: what the main control's 3D bar drawing (LightningChartUltimate.Series3DPlotting.cs,
// .Bars3DAndPie3D.cs) reads of a bar series under its names. This build's bar series builds its draw data per bar into
// m_dxDrawDataArray (DisposeShape); the frame draws them from its bar list (ULB), made from that array.
using System.Collections.Generic;

namespace Arction.WinForms.Charting.Series3D
{
    public partial class BarSeries3D
    {
        /// <summary>The frame drew the series highlighted.</summary>
        internal bool AB;

        /// <summary>The place of the series among the visible bar series.</summary>
        internal int intSeriesIndex;

        internal List<A.PF> ULB = new List<A.PF>();

        /// <summary>
        /// Builds the bars (DisposeShape) and lists them for the frame: a bar's mesh with its world matrix (the shape's
        /// scaling, then its place), a value label's text and a title, each with its box, whose far corner the frame
        /// places the texts at.
        /// </summary>
        internal void GHC()
        {
            DisposeShape();
            ULB.Clear();
            foreach (DrawData3D item in m_dxDrawDataArray)
            {
                A.PF bar = new A.PF(this, item.m_drawType, item.m_iValueIndex);
                bar.J = item.m_boundingBox;
                if (item.m_drawType == BarDrawItemType3D.Bar)
                {
                    bar.I = item.m_dx10Layer;
                    bar.F = item.m_localTransformation * item.m_positionTransformation;
                }
                else if (item.m_drawType == BarDrawItemType3D.Value)
                    bar.A = item.m_stringToRender;
                else
                    bar.C = item.m_display;
                ULB.Add(bar);
            }
            IZ = false;
        }

        /// <summary>The view's bar options and dimensions the bars were built for; when they changed, the bars are built
        /// again.</summary>
        internal void CreatePropertiesChecksums(Views.View3D.View3D view)
        {
            Views.View3D.BarViewOptions3D options = view.m_barViewOptions;
            int checksum = new { options.m_enumViewGrouping, options.m_dBarSpacing, options.m_dStackSum, options.m_dIndexGroupingFitGroupDistance,
                options.m_dIndexGroupingFitGroupSideMargins, view.m_dimensions.m_fX, view.m_dimensions.m_fY, view.m_dimensions.m_fZ }.GetHashCode();
            if (checksum != m_iPropertiesChecksum)
            {
                m_iPropertiesChecksum = checksum;
                IZ = true;
            }
        }

        private int m_iPropertiesChecksum;
    }
}

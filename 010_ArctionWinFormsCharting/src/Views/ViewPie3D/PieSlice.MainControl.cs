// Written for this build from its callers: what the main control's 3D pie frame and pie legend
// (LightningChartUltimate.Bars3DAndPie3D.cs, .PieLegendItemAndPolarFrame.cs) read of a slice under the other build's names: its draw item for the depth
// sort, its geometry state, title places, explode vector, legend rectangles and highlight.
using System.Drawing;
using Arction.RenderingEngine;
using SharpDX;

namespace Arction.WinForms.Charting.Views.ViewPie3D
{
    public partial class PieSlice
    {
        /// <summary>The rectangles the legend box drew the slice's check box and label in.</summary>
        internal struct LegendRects
        {
            internal System.Drawing.Rectangle CheckBox;
            internal System.Drawing.Rectangle Label;
        }

        internal LegendRects m_lastUsedRects;

        /// <summary>The slice's item in the frame's depth sort.</summary>
        internal DrawItem m_sliceDrawItem;

        /// <summary>The slice's geometry is to be worked out again (CalculateGeometricCoordinates): its mesh mark (FW).</summary>
        internal bool m_bGeometryNeedsRecalculation { get { return m_updateMesh; } set { m_updateMesh = value; } }

        /// <summary>How far an exploded slice is moved out, and its title places at its middle and outside it.</summary>
        internal Vector3 m_explodeVector { get { return m_vectorExpl; } }
        internal Vector3 m_titlePosCenter { get { return m_vectorNorm; } }
        internal Vector3 m_titlePosOutSide { get { return m_intersectLoc; } }

        internal MouseHighlight m_mouseHighlight = MouseHighlight.None;

        internal ObjectMouseState MouseOverState { get { return m_mouseState; } }

        /// <summary>
        /// Keeps the slice's angles, makes its draw item and, by 004's CalculatePie, works out its explode vector and title
        /// places and has the chart's engine make the slice's mesh (a pie or a donut slice) for the pie's width, height and
        /// depth (radius half the smaller of width and depth, one sector per degree, rounding a percentage of half the
        /// height), beside the mesh CalculatePie keeps for the mouse hit test.
        /// </summary>
        internal void CalculateGeometricCoordinates(double startAngle, double endAngle, double radiusX, double radiusY, double radiusZ)
        {
            CW = startAngle;
            DW = endAngle;
            if (m_sliceDrawItem == null)
                m_sliceDrawItem = new DrawItem { m_pieSlice = this };
            DrawData.DisposeAndNull(ref m_sliceDrawItem.m_3dDrawData);
            CalculatePie(startAngle, endAngle);
            m_bGeometryNeedsRecalculation = false;
        }

        /// <summary>The value and explode state the slice's geometry was last made for.</summary>
        private double m_dChecksumValue = double.NaN;
        private bool m_bChecksumExplode;

        /// <summary>When the slice's value or explode state changed since the last frame, its draw data and geometry
        /// are made again.</summary>
        internal void CreatePropertiesChecksums(ViewPie3D view)
        {
            if (m_dChecksumValue.Equals(m_dValue) && m_bChecksumExplode == m_bExplode)
                return;
            m_dChecksumValue = m_dValue;
            m_bChecksumExplode = m_bExplode;
            FW = true;
        }
    }
}

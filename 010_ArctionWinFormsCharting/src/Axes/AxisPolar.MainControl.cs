// Written for this build from its callers: what the main control's polar frame (LightningChartUltimate.PieLegendItemAndPolarFrame.cs) draws
// of an amplitude axis, under the other build's names: the axis line, circle, grids, ticks and labels this build's
// axis keeps, its mouse-over area, and the frame's update steps (this build's axis makes its draw data itself).
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisPolar
    {
        internal DrawData m_axisLineDrawData { get { return m_amplitudeAxisDrawData; } }
        internal DrawData m_geomAngAxis { get { return drawDataLine; } }
        internal DrawData m_geomCirAxis { get { return drawDataCircle; } }
        internal List<DrawData> m_rgGridLineListX { get { return m_radialGridDrawData; } }
        internal List<DrawData> m_rgGridLineListY { get { return m_decimalGridDrawData; } }
        internal DrawData m_tickListTickStrips { get { return m_amplitudeMajorTickDrawData; } }
        internal List<BatchTextDrawItem> m_tickListStripLabels { get { return labelDrawItems; } }
        internal List<BatchTextDrawItem> m_rgTickStringsTextCoordinates { get { return m_arrAmplitudeLabelDrawData; } }

        /// <summary>The scale nib ends' draw data; this build draws the nib as one item.</summary>
        internal DrawData m_minBrickDrawData;
        internal DrawData m_maxBrickDrawData;

        internal AxisMouseOverState m_mouseOverAreaType { get { return m_mouseOverState; } }

        /// <summary>The scale was changed by a step and the mouse rectangles are to be made again; this build's axis
        /// keeps them up to date itself.</summary>
        internal bool m_bWasIncrement;
        internal bool m_bMouseInteractionRectListsInvalid;

        /// <summary>The angle and amplitude grow clockwise and outward (1), or the other way (-1).</summary>
        internal void GetDirectionOfSweep(out double angleSweepMultiplier, out double amplitudeSweepMultiplier)
        {
            angleSweepMultiplier = m_bReversed ? -1 : 1;
            amplitudeSweepMultiplier = 1;
        }

        /// <summary>The axis line's and scale nibs' rectangles the mouse is tested against are made again (with the
        /// amplitude axis' draw data, at the drawn diameter).</summary>
        internal void AmplitudeAxisItemGeometry_UpdateMouseInteractionRectListsIfInvalid()
        {
            m_dAngleLineLength = drawDiameter;
            RebuildAmplitudeAxis();
            m_bMouseInteractionRectListsInvalid = false;
        }

        /// <summary>
        /// Makes the draw data the frame draws of the axis again where it is out of date (all of it when forced): the
        /// angular axis circle, the radial grid with the angular grid, and the amplitude axis with its ticks, labels
        /// and scale nib rectangles, all at the drawn diameter.
        /// </summary>
        internal void AmplitudeAxisItemGeometry_UpdateGridGeometries(bool force)
        {
            m_dAngleLineLength = drawDiameter;
            RedrawCircle(force);
            if (force || m_bRedrawGrid)
                BuildRadialGrid();
            if (force || m_bRedrawLine || RebuildAmplitudeScaleNibs)
            {
                RebuildAmplitudeAxis();
                m_bRedrawLine = false;
            }
        }

        /// <summary>The scale nibs are placed again after a step change of the scale (RebuildAmplitudeAxis places them).</summary>
        internal void UpdateScaleNibData()
        {
            if (m_bWasIncrement || RebuildAmplitudeScaleNibs)
            {
                m_dAngleLineLength = drawDiameter;
                RebuildAmplitudeAxis();
            }
            m_bWasIncrement = false;
        }

        /// <summary>The amplitude scale nibs are to be made again (cleared when the axis' draw data is made).</summary>
        internal bool RebuildAmplitudeScaleNibs;
    }
}

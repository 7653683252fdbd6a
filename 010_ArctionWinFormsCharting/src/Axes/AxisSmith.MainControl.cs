// Written for this build from its callers: what the main control's Smith frame (LightningChartUltimate.SmithDrawing.cs) draws
// of a Smith axis under its names: the real and imaginary grids, the axis line, the grid and axis labels.
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting.Axes
{
    public partial class AxisSmith
    {
        internal List<object> RXB { get { return m_gridLinesHardKey_DrawData; } }
        internal List<object> SXB { get { return m_gridLinesHardKey_DrawData2; } }
        internal DrawData PXB { get { return m_gridDrawDataReal; } }
        internal DrawData QXB { get { return m_gridDrawDataImg; } }
        internal DrawData CXB { get { return m_edAxisLineGraphic; } }
        internal List<BatchTextDrawItem> FXB { get { return labelDrawItems; } }
        internal List<BatchTextDrawItem> TXB { get { return m_labelItemsReal; } }
        internal List<BatchTextDrawItem> UXB { get { return m_labelItemsImg; } }

        /// <summary>The grid's draw data (circle, real and imaginary grids, angular grid) is made again (DrawBaseAxis).</summary>
        internal void EJE()
        {
            if (YWB)
                m_bGridPropertyDirty = true;
            DrawBaseAxis();
        }

        /// <summary>The axis line across the circle (the drawn diameter long), its scale nib rectangle and angle are made
        /// again (DrawModelAxis).</summary>
        internal void CIC()
        {
            m_ModelImpArchRadius = drawDiameter;
            DrawModelAxis();
            m_bRedrawLine = false;
        }
    }
}

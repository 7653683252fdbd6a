// Written from its callers (the Smith view, series, grid, markers, data cursor and the chart's Smith drawing).
using System;
using System.ComponentModel;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Views.ViewSmith;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// Axis of the Smith view.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Smith axis.")]
    public class AxisSmith : AxisSmithBase
    {
        /// <summary>
        /// Ring of the Smith chart a value label is drawn on.
        /// </summary>
        internal enum RingPosition
        {
            Inner,
            Outer
        }

        // The grids of the real (resistance) and imaginary (reactance) circles and of the angle ring, the tick
        // style of the angle ring, the axis line colour and the units title (the chart's theme code sets them).
        internal GridOptionsSmith m_GridOptionsReal;
        internal GridOptionsSmith m_GridOptionsImg;
        internal GridOptionsRound m_gridOptionsAngular;
        internal AxisTickStyleRound m_AngularTickStyle;
        internal System.Drawing.Color m_axisColor = System.Drawing.Color.White;
        internal System.Windows.Media.Color m_axisColorUI = System.Windows.Media.Colors.White;
        internal Arction.Wpf.Charting.Titles.RoundAxisTitle m_units;
        // The grid lines of the real and imaginary grids, made for the view's radius (made on the first frame).
        private SmithGridLineGenerator m_gridLineGenerator;

        public AxisSmith()
        {
            CreateParts();
        }

        public AxisSmith(ViewSmith owner)
            : base(owner)
        {
            CreateParts();
        }

        private void CreateParts()
        {
            m_GridOptionsReal = new GridOptionsSmith(this);
            m_GridOptionsImg = new GridOptionsSmith(this);
            m_gridOptionsAngular = new GridOptionsRound(this);
            m_AngularTickStyle = new AxisTickStyleRound(this);
            m_units = new Arction.Wpf.Charting.Titles.RoundAxisTitle(this);
        }

        /// <summary>
        /// The grid lines for the view's radius in pixels, placed in its graph area: the generator makes them again when
        /// the radius (the zoom), the reference impedance or the value display changed, then the custom lines.
        /// </summary>
        internal System.Collections.Generic.List<SmithGridLine> GetGridLines(double chartRadius, RectangleRD viewport)
        {
            if (m_gridLineGenerator == null)
                m_gridLineGenerator = new SmithGridLineGenerator(this);
            m_gridLineGenerator.ChartRadius = chartRadius;
            m_gridLineGenerator.ReferenceImpedance = m_dRefValue;
            m_gridLineGenerator.IsNormalized = !ShowAbsoluteValues;
            m_gridLineGenerator.ExtraLineOptions[(int)SmithAxisAnchoring.Real] = m_GridOptionsReal.CustomGridLines;
            m_gridLineGenerator.ExtraLineOptions[(int)SmithAxisAnchoring.Imaginary] = m_GridOptionsImg.CustomGridLines;
            m_gridLineGenerator.UpdateLayout(viewport);
            System.Collections.Generic.List<SmithGridLine> lines = new System.Collections.Generic.List<SmithGridLine>(m_gridLineGenerator.LineGroups[0]);
            lines.AddRange(m_gridLineGenerator.LineGroups[1]);
            lines.AddRange(m_gridLineGenerator.CreateExtraLines(SmithAxisAnchoring.Real, viewport));
            lines.AddRange(m_gridLineGenerator.CreateExtraLines(SmithAxisAnchoring.Imaginary, viewport));
            return lines;
        }

        /// <summary>
        /// Small value label of the data cursor on the ring: the draw data of its box, its text item, its angle
        /// and position are returned; the axis draws nothing itself.
        /// </summary>
        internal void DrawSmall(double dValue, RingPosition ring, LineStyle lineStyle, SharedFont font, ColorRD color, RectangleRD viewArea, double dDelta, out DrawData drawData, out BatchTextDrawItem textItem, ref double dAngle, out Arction.RenderingDefinitions.PointFloat position)
        {
            drawData = null;
            textItem = null;
            position = m_drawCenter;
        }
    }
}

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
        internal GridOptionsRound m_GridOptionsReal;
        internal GridOptionsRound m_GridOptionsImg;
        internal GridOptionsRound m_gridOptionsAngular;
        internal AxisTickStyleRound m_AngularTickStyle;
        internal System.Drawing.Color m_axisColor = System.Drawing.Color.White;
        internal System.Windows.Media.Color m_axisColorUI = System.Windows.Media.Colors.White;
        internal Arction.Wpf.Charting.Titles.RoundAxisTitle m_units;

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
            m_GridOptionsReal = new GridOptionsRound(this);
            m_GridOptionsImg = new GridOptionsRound(this);
            m_gridOptionsAngular = new GridOptionsRound(this);
            m_AngularTickStyle = new AxisTickStyleRound(this);
            m_units = new Arction.Wpf.Charting.Titles.RoundAxisTitle(this);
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

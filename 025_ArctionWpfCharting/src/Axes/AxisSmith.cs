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

        public AxisSmith()
        {
        }

        public AxisSmith(ViewSmith owner)
            : base(owner)
        {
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

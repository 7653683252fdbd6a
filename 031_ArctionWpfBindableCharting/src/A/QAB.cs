using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace A
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a shape the chart's drawing
    /// context draws: filled rectangles, polylines and point markers in one colour (J, a brush, replaces the
    /// colour of the fills when set).
    /// </summary>
    internal class SC
    {
        internal Color Color;
        internal Brush J;
        internal float LineWidth = 1f;
        internal List<RectangleF> Rects = new List<RectangleF>();
        internal List<Arction.RenderingDefinitions.PointFloat[]> Lines = new List<Arction.RenderingDefinitions.PointFloat[]>();

        internal Color FillColor
        {
            get { return J is SolidBrush brush ? brush.Color : Color; }
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): the chart's drawing context
    /// over its rendering engine: clip, texts, rectangles and shapes. Shapes given between KB and LB form a group,
    /// drawn at LB (in the colour of the gradient MB sets, if any).
    /// </summary>
    internal class QAB
    {
        private readonly IRenderingEngine m_rd;
        private List<SC> m_group;
        private SC m_groupGradient;

        internal QAB(IRenderingEngine rd)
        {
            m_rd = rd;
        }

        /// <summary>The clip rectangle.</summary>
        internal RectangleF XB()
        {
            return m_rd.GetClipRect();
        }

        /// <summary>Sets the clip rectangle (empty: no clip).</summary>
        internal void YB(RectangleF clip)
        {
            m_rd.SetClipRect(clip);
        }

        /// <summary>Draws texts.</summary>
        internal void WB(List<BatchTextDrawItem> items)
        {
            m_rd.DrawRotatedStringBatch(items, false);
        }

        /// <summary>Fills a rectangle.</summary>
        internal void ZB(RectangleF rect, Color color)
        {
            m_rd.DrawRect(rect, color);
        }

        /// <summary>Draws a rotated text.</summary>
        internal void EC(string text, Arction.RenderingDefinitions.PointFloat location, Arction.RenderingDefinitions.PointFloat anchor, SharedFont font, ColorRD color, double angle, ref RectangleRD measured)
        {
            m_rd.DrawRotatedString(text, location, anchor, font, color, angle, ref measured);
        }

        /// <summary>Draws shapes.</summary>
        internal void HB(List<SC> items)
        {
            foreach (SC item in items)
                Draw(item);
        }

        private void Draw(SC item)
        {
            if (item == null)
                return;
            Color fill = m_groupGradient != null ? m_groupGradient.Color : item.FillColor;
            foreach (RectangleF rect in item.Rects)
                m_rd.DrawRect(rect, fill);
            foreach (Arction.RenderingDefinitions.PointFloat[] line in item.Lines)
                m_rd.DrawPolyLine(line, item.LineWidth, LinePattern.Solid, 1, LineAntialias.None, item.Color.ToArgb(), LineJointMitering.None);
        }

        /// <summary>Adds shapes to the group (drawn at once when no group is open).</summary>
        internal void IB(List<SC> items)
        {
            foreach (SC item in items)
                IB(item);
        }

        internal void IB(SC item)
        {
            if (m_group != null)
                m_group.Add(item);
            else
                Draw(item);
        }

        internal void IB(Rectangle rect)
        {
            SC item = new SC();
            item.Rects.Add(rect);
            IB(item);
        }

        /// <summary>Opens a group.</summary>
        internal void KB()
        {
            // Shapes given from here on (IB) are kept until LB draws them.
            m_group = new List<SC>();
            m_groupGradient = null;
        }

        /// <summary>Gives the open group the gradient's colour.</summary>
        internal void MB(SC gradient)
        {
            m_groupGradient = gradient;
        }

        /// <summary>Draws the open group and closes it.</summary>
        internal void LB()
        {
            List<SC> group = m_group;
            m_group = null;
            if (group != null)
                HB(group);
            m_groupGradient = null;
        }

        /// <summary>Ends the shapes pass: an open group is dropped.</summary>
        internal void NB()
        {
            // The shapes kept since KB are dropped undrawn.
            m_group = null;
            m_groupGradient = null;
        }

        /// <summary>
        /// The fills of an area between the low and high edges of draw columns: one pixel wide rectangles, in
        /// colorHigh where high is above low (returned) and in colorLow where it is below (lowAreas). An area series
        /// (isArea) fills between the edge and the low limit line.
        /// </summary>
        internal List<SC> FC(DrawColumnForArea[] columns, float limitLow, float limitHigh, bool reversed, bool isArea, Color colorHigh, Color colorLow, out List<SC> lowAreas)
        {
            SC high = new SC { Color = colorHigh };
            SC low = new SC { Color = colorLow };
            foreach (DrawColumnForArea column in columns)
            {
                float top = isArea ? Math.Min(column.fHighMinY, limitLow) : Math.Min(column.fHighMinY, column.fLowMinY);
                float bottom = isArea ? Math.Max(column.fHighMaxY, limitLow) : Math.Max(column.fHighMaxY, column.fLowMaxY);
                bool highAbove = reversed ? column.fHighMinY > column.fLowMinY : column.fHighMinY <= column.fLowMinY;
                (highAbove || isArea ? high : low).Rects.Add(new RectangleF(column.iX, top, 1f, Math.Max(1f, bottom - top)));
            }
            lowAreas = new List<SC> { low };
            return new List<SC> { high };
        }

        /// <summary>
        /// The low and high edge lines of draw columns ([0] low, [1] high; null where the line is hidden).
        /// </summary>
        internal List<SC> SB(DrawColumnForArea[] columns, bool lowVisible, bool highVisible, Arction.Wpf.BindableCharting.LineStyle lowStyle, Arction.Wpf.BindableCharting.LineStyle highStyle)
        {
            Func<bool, Arction.Wpf.BindableCharting.LineStyle, Func<DrawColumnForArea, float>, SC> line = (visible, style, y) =>
            {
                if (!visible || columns.Length == 0)
                    return null;
                Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                    points[i] = new Arction.RenderingDefinitions.PointFloat(columns[i].iX, y(columns[i]));
                SC item = new SC { Color = style.m_color, LineWidth = style.m_fWidth };
                item.Lines.Add(points);
                return item;
            };
            return new List<SC>
            {
                line(lowVisible, lowStyle, c => c.fLastLowY),
                line(highVisible, highStyle, c => c.fLastHighY),
            };
        }

        /// <summary>
        /// Point markers of shape at points, skipping the points whose state is not 0 (outside the graph area).
        /// </summary>
        internal SC BC(Arction.Wpf.BindableCharting.PointFloat[] points, PointShapeData shape, PointColoringTarget coloring, int[] pointStates)
        {
            SC item = new SC { Color = Color.FromArgb(shape.color1) };
            for (int i = 0; i < points.Length; i++)
            {
                if (pointStates != null && i < pointStates.Length && pointStates[i] != 0)
                    continue;
                item.Rects.Add(new RectangleF(points[i].X - shape.width / 2f, points[i].Y - shape.height / 2f, shape.width, shape.height));
            }
            return item;
        }

        /// <summary>
        /// A rectangle shape in color1 (a gradient to color2 is drawn in color1).
        /// </summary>
        internal SC VB(RectangleF rect, double angle, Color color1, Color color2, double gradientAngle)
        {
            SC item = new SC { Color = color1 };
            item.Rects.Add(rect);
            return item;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Builds the shapes of a vector drawing of the chart (written for this build from the annotations, which call
    /// it on the chart's VectorRenderer, the engine of a vector export, while there is one): filled polygons, lines
    /// with the chart's line style, and lines with arrow tips.
    /// </summary>
    internal static class VectorRenderer
    {
        internal static VectorPrimitive CreatePolygon(this Arction.RenderingEngine.IRenderingEngine engine, PointFloat[] points, Color color, bool closed)
        {
            VectorPrimitive polygon = new VectorPrimitive { Color = color, Filled = true, Closed = closed };
            AddPoints(polygon, points);
            return polygon;
        }

        internal static VectorPrimitive CreateLine(this Arction.RenderingEngine.IRenderingEngine engine, PointFloat[] points, bool closed, LineStyle lineStyle, bool useStyle)
        {
            VectorPrimitive line = new VectorPrimitive { Closed = closed, Color = Color.Black, LineWidth = 1f };
            if (useStyle && lineStyle != null)
            {
                line.Color = lineStyle.m_color;
                line.LineWidth = lineStyle.m_fWidth;
                line.Pattern = lineStyle.m_enumPattern;
            }
            AddPoints(line, points);
            return line;
        }

        /// <summary>
        /// A line from its first to its last point, with the tip shapes at its begin and end (none for
        /// ArrowStyle.None), sized by the line width.
        /// </summary>
        internal static void CreateLineWithArrowTips(this Arction.RenderingEngine.IRenderingEngine engine, PointFloat[] points, LineStyle lineStyle, ArrowStyle begin, ArrowStyle end,
            out List<VectorPrimitive> line, out List<VectorPrimitive> beginTip, out List<VectorPrimitive> endTip)
        {
            line = new List<VectorPrimitive> { CreateLine(null, points, false, lineStyle, true) };
            beginTip = new List<VectorPrimitive>();
            endTip = new List<VectorPrimitive>();
            if (points == null || points.Length < 2)
                return;
            Color color = lineStyle != null ? lineStyle.m_color : Color.Black;
            float size = 4f * Math.Max(1f, lineStyle != null ? lineStyle.m_fWidth : 1f);
            AddTip(beginTip, begin, points[0], points[1], size, color);
            AddTip(endTip, end, points[points.Length - 1], points[points.Length - 2], size, color);
        }

        private static void AddTip(List<VectorPrimitive> tip, ArrowStyle style, PointFloat at, PointFloat from, float size, Color color)
        {
            double dx = at.X - from.X;
            double dy = at.Y - from.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (style == ArrowStyle.None || length == 0.0)
                return;
            float ux = (float)(dx / length);
            float uy = (float)(dy / length);
            float nx = -uy;
            float ny = ux;
            PointFloat[] shape;
            switch (style)
            {
                case ArrowStyle.Arrow:
                    shape = new PointFloat[] { at, new PointFloat(at.X - ux * size * 2f + nx * size, at.Y - uy * size * 2f + ny * size), new PointFloat(at.X - ux * size * 2f - nx * size, at.Y - uy * size * 2f - ny * size) };
                    break;
                case ArrowStyle.Caliper:
                    shape = new PointFloat[] { new PointFloat(at.X + nx * size, at.Y + ny * size), new PointFloat(at.X - nx * size, at.Y - ny * size) };
                    tip.Add(CreateLine(null, shape, false, null, false));
                    tip[tip.Count - 1].Color = color;
                    return;
                case ArrowStyle.Circle:
                    shape = new PointFloat[16];
                    for (int i = 0; i < shape.Length; i++)
                    {
                        double a = 2.0 * Math.PI * i / shape.Length;
                        shape[i] = new PointFloat(at.X + (float)(Math.Cos(a) * size), at.Y + (float)(Math.Sin(a) * size));
                    }
                    break;
                default:
                    shape = new PointFloat[] { new PointFloat(at.X - size, at.Y - size), new PointFloat(at.X + size, at.Y - size), new PointFloat(at.X + size, at.Y + size), new PointFloat(at.X - size, at.Y + size) };
                    break;
            }
            tip.Add(CreatePolygon(null, shape, color, true));
        }

        private static void AddPoints(VectorPrimitive primitive, PointFloat[] points)
        {
            if (points == null)
                return;
            foreach (PointFloat point in points)
                primitive.Points.Add(new PointF(point.X, point.Y));
        }
    }
}

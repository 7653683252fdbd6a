using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// A point shape as the GDI engine draws it at each point of a shape list; written for this build from the
    /// engine's call (MakeShapeListDrawData). The outline is taken from the shape's kind (round, triangular, a
    /// cross, else rectangular) at the shape's width and height, rotated by its angle about the point; it is
    /// filled in the first colour (or the point's own colour) and bordered in the border colour.
    /// </summary>
    internal class PolyColorTriangleDrawData
    {
        internal readonly PointF[] Outline;
        internal readonly Color FillColor;
        internal readonly Color BorderColor;
        internal readonly float BorderWidth;

        internal PolyColorTriangleDrawData(float width, float height, Color color1, Color color2, Color color3,
            float angle, Direction gradientDirection, GradientFillPoint gradientFillPoint, float borderWidth,
            Color borderColor, Shape shape, Image bitmap, int alpha, Color tintColor, bool flipH, bool flipV,
            float bodyThickness)
        {
            FillColor = Color.FromArgb(Math.Max(0, Math.Min(255, alpha)) * color1.A / 255, color1);
            BorderColor = borderColor;
            BorderWidth = borderWidth;
            Outline = OutlineOf(shape, width / 2f, height / 2f, Math.Max(1f, bodyThickness));
            double radians = angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            for (int i = 0; i < Outline.Length; i++)
            {
                PointF p = Outline[i];
                Outline[i] = new PointF(p.X * cos - p.Y * sin, p.X * sin + p.Y * cos);
            }
        }

        private static PointF[] OutlineOf(Shape shape, float rx, float ry, float thickness)
        {
            string name = shape.ToString().ToLowerInvariant();
            if (name.Contains("circle") || name.Contains("ellipse") || name.Contains("round") || name == "coin" || name == "sphere")
            {
                PointF[] round = new PointF[24];
                for (int i = 0; i < round.Length; i++)
                {
                    double a = 2 * Math.PI * i / round.Length;
                    round[i] = new PointF((float)(rx * Math.Cos(a)), (float)(ry * Math.Sin(a)));
                }
                return round;
            }
            if (name.Contains("triangle") || name == "pyramid")
                return new[] { new PointF(0, -ry), new PointF(rx, ry), new PointF(-rx, ry) };
            if (name == "cross")
            {
                float tx = Math.Min(rx, thickness / 2f), ty = Math.Min(ry, thickness / 2f);
                return new[]
                {
                    new PointF(-tx, -ry), new PointF(tx, -ry), new PointF(tx, -ty), new PointF(rx, -ty),
                    new PointF(rx, ty), new PointF(tx, ty), new PointF(tx, ry), new PointF(-tx, ry),
                    new PointF(-tx, ty), new PointF(-rx, ty), new PointF(-rx, -ty), new PointF(-tx, -ty)
                };
            }
            return new[] { new PointF(-rx, -ry), new PointF(rx, -ry), new PointF(rx, ry), new PointF(-rx, ry) };
        }
    }

    internal partial class GdiDevice
    {
        /// <summary>
        /// The shape at each centre point: its outline filled as one polygon and bordered with a closed line. With
        /// colors, point i takes colors[i] for its fill (targets Fill and the gradient colours) or for its border
        /// (target Border); targets None and UsePointShapeDataColor keep the shape's own colours.
        /// </summary>
        internal GdiDrawData MakeShapeListDrawData(PointFloat[] centers, PolyColorTriangleDrawData shape,
            PointColoringTarget colorsSelector, int[] colors)
        {
            List<GdiDrawData> items = new List<GdiDrawData>();
            PointF[] outline = shape.Outline;
            bool borderColors = colors != null && colorsSelector == PointColoringTarget.Border;
            bool fillColors = colors != null && !borderColors && colorsSelector != PointColoringTarget.None
                && colorsSelector != PointColoringTarget.UsePointShapeDataColor;
            for (int i = 0; i < centers.Length; i++)
            {
                PointFloat c = centers[i];
                GdiDrawData fill = new GdiDrawData(GdiDrawData.DataStore.Polygon);
                foreach (PointF p in outline)
                    fill.Points.Add(new PointF(c.X + p.X, c.Y + p.Y));
                fill.Colors.Add(fillColors && i < colors.Length ? Color.FromArgb(colors[i]) : shape.FillColor);
                items.Add(fill);
                if (shape.BorderWidth > 0)
                {
                    Color borderColor = borderColors && i < colors.Length ? Color.FromArgb(colors[i]) : shape.BorderColor;
                    GdiDrawData border = new GdiDrawData(GdiDrawData.DataStore.LineStrip);
                    border.Points.AddRange(fill.Points);
                    border.Points.Add(fill.Points[0]);
                    border.Pen = new Pen(borderColor, shape.BorderWidth);
                    items.Add(border);
                }
            }
            return GdiDrawData.Of(items);
        }
    }
}

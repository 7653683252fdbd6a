using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Arction.RenderingDefinitions;
using LineStyle = Arction.RenderingEngineGDI.Core.GdiLineStyle;
using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// The GDI device's methods that take a line style, a fill image or a border type; written for this build from
    /// the engine's calls.
    /// </summary>
    internal partial class GdiDevice
    {
        /// <summary>
        /// A polyline (or segments) in the line style's colour, width and pattern; mitered joints when asked.
        /// </summary>
        internal GdiDrawData MakeLineDrawData(PointFloat[] points, bool separateLines, LineStyle style, bool miterJoints)
        {
            return MakeLineDrawData(points, separateLines, style.Color, style.Width, DashStyleOf(style.Pattern), !miterJoints);
        }

        private static DashStyle DashStyleOf(LinePattern pattern)
        {
            switch (pattern)
            {
                case LinePattern.Dash: return DashStyle.Dash;
                case LinePattern.Dot:
                case LinePattern.SmallDot: return DashStyle.Dot;
                case LinePattern.DashDot: return DashStyle.DashDot;
                default: return DashStyle.Solid;
            }
        }

        /// <summary>
        /// The line through coords and a filled tip at each end in the line's colour (none for ArrowStyle.None): a
        /// square, a circle, or an arrow head pointing away from the line, sized from the line width.
        /// </summary>
        internal void LineTipsDrawData(PointFloat[] coords, LineStyle style, ArrowStyle beginTip, ArrowStyle endTip,
            out List<GdiDrawData> lineData, out List<GdiDrawData> beginTipData, out List<GdiDrawData> endTipData)
        {
            lineData = new List<GdiDrawData> { MakeLineDrawData(coords, false, style, true) };
            beginTipData = new List<GdiDrawData>();
            endTipData = new List<GdiDrawData>();
            if (coords == null || coords.Length < 2)
                return;
            float size = 3f * style.Width + 4f;
            AddTip(beginTipData, beginTip, coords[1], coords[0], size, style.Color);
            AddTip(endTipData, endTip, coords[coords.Length - 2], coords[coords.Length - 1], size, style.Color);
        }

        private void AddTip(List<GdiDrawData> list, ArrowStyle tip, PointFloat from, PointFloat at, float size, Color color)
        {
            if (tip == ArrowStyle.None)
                return;
            double angle = Math.Atan2(at.Y - from.Y, at.X - from.X);
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            Func<float, float, PointFloat> local = (along, across) =>
                new PointFloat(at.X + along * cos - across * sin, at.Y + along * sin + across * cos);
            PointFloat[] outline;
            if (tip == ArrowStyle.Square)
                outline = new[] { local(-size / 2, -size / 2), local(size / 2, -size / 2), local(size / 2, size / 2), local(-size / 2, size / 2) };
            else if (tip == ArrowStyle.Circle)
            {
                outline = new PointFloat[16];
                for (int i = 0; i < outline.Length; i++)
                {
                    double a = 2 * Math.PI * i / outline.Length;
                    outline[i] = new PointFloat(at.X + (float)(size / 2 * Math.Cos(a)), at.Y + (float)(size / 2 * Math.Sin(a)));
                }
            }
            else
                outline = new[] { local(0, 0), local(-size, -size / 2), local(-size, size / 2) };
            List<PointFloat> triangles = new List<PointFloat>();
            for (int i = 1; i + 1 < outline.Length; i++)
            {
                triangles.Add(outline[0]);
                triangles.Add(outline[i]);
                triangles.Add(outline[i + 1]);
            }
            list.Add(MakeTriangleDrawData(triangles.ToArray(), color, true));
        }

        /// <summary>
        /// Draws a border around rect, rotated by angle degrees (counter-clockwise, as the text) about its anchor point
        /// (0 to 1 of its size), inside or outside the rectangle by the border type, with a pen running from the start
        /// to the stop colour.
        /// Returns the bounds of the border.
        /// </summary>
        internal Rectangle DrawRotatedBorder(RectangleF rect, PointFloat anchor, double angle, BorderType borderType,
            float borderWidth, Color colorStart, Color colorStop)
        {
            if (borderType == BorderType.None || borderWidth <= 0)
                return Rectangle.Round(rect);
            float shift = borderType == BorderType.Inner ? -borderWidth / 2 : borderWidth / 2;
            RectangleF border = RectangleF.Inflate(rect, shift, shift);
            PointF pivot = new PointF(rect.X + anchor.X * rect.Width, rect.Y + anchor.Y * rect.Height);
            GraphicsState state = m_graphics.Save();
            m_graphics.TranslateTransform(pivot.X, pivot.Y);
            m_graphics.RotateTransform(-(float)angle);
            m_graphics.TranslateTransform(-pivot.X, -pivot.Y);
            if (border.Width > 0 && border.Height > 0)
                using (LinearGradientBrush brush = new LinearGradientBrush(border, colorStart, colorStop, LinearGradientMode.Horizontal))
                using (Pen pen = new Pen(brush, borderWidth))
                    m_graphics.DrawRectangle(pen, border.X, border.Y, border.Width, border.Height);
            m_graphics.Restore(state);
            return Rectangle.Round(RectangleF.Inflate(border, borderWidth / 2, borderWidth / 2));
        }

        /// <summary>
        /// Draws the fill's image stretched over the rectangle of the size whose anchor point (0 to 1 of the size)
        /// lies on location, rotated by angle degrees (counter-clockwise, as the text) about location and shrunk by
        /// borderInset on each side; a fill without an image draws nothing.
        /// </summary>
        internal void DrawRotatedRectangle(PointFloat anchor, PointFloat location, SizeFloat size, Image fillImage, double angle, float borderInset)
        {
            if (fillImage == null)
                return;
            RectangleF target = new RectangleF(-anchor.X * size.Width + borderInset, -anchor.Y * size.Height + borderInset,
                size.Width - 2 * borderInset, size.Height - 2 * borderInset);
            if (target.Width <= 0 || target.Height <= 0)
                return;
            GraphicsState state = m_graphics.Save();
            m_graphics.TranslateTransform(location.X, location.Y);
            m_graphics.RotateTransform(-(float)angle);
            m_graphics.DrawImage(fillImage, target);
            m_graphics.Restore(state);
        }
    }
}

// Written from its callers (TC, the chart's GDI paint path, and 011's fxpqq through fxpny): the vector recorder of the
// GDI painter. It takes the drawing calls a GDI+ Graphics takes and records them as SVG elements, each with the current
// transform and clip, and gives the document as text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace A
{
    internal class HJ
    {
        private readonly int m_width;
        private readonly int m_height;
        private readonly StringBuilder m_defs = new StringBuilder();
        private readonly StringBuilder m_body = new StringBuilder();
        private System.Drawing.Drawing2D.Matrix m_transform = new System.Drawing.Drawing2D.Matrix();
        private string m_clipId;
        private string m_maskId;
        private RectangleF? m_clipRect;
        private int m_nextId;

        internal HJ(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        #region Transform

        /// <summary>The current transform (a copy is given and taken).</summary>
        internal System.Drawing.Drawing2D.Matrix myTransformation
        {
            get { return m_transform.Clone(); }
            set { m_transform = value == null ? new System.Drawing.Drawing2D.Matrix() : value.Clone(); }
        }

        /// <summary>Starts a fresh transform (identity); callers keep the old one and set it back.</summary>
        internal void PushMatrix()
        {
            // The callers keep the old transform (myTransformation) and set it back.
            m_transform = new System.Drawing.Drawing2D.Matrix();
        }

        internal void TranslateTransform(float dx, float dy, MatrixOrder order)
        {
            m_transform.Translate(dx, dy, order);
        }

        internal void ScaleTransform(float sx, float sy)
        {
            m_transform.Scale(sx, sy);
        }

        internal void RotateTransform(float angle)
        {
            m_transform.Rotate(angle);
        }

        #endregion

        #region Clip

        /// <summary>Clips the following drawing to the rectangle (in the current transform).</summary>
        internal void SetClip(RectangleF rect)
        {
            ResetClip();
            PointF[] corners = { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom) };
            m_transform.TransformPoints(corners);
            m_clipRect = RectangleF.FromLTRB(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y),
                Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
            m_clipId = NewId("clip");
            m_defs.AppendFormat(CultureInfo.InvariantCulture, "<clipPath id=\"{0}\"><rect x=\"{1}\" y=\"{2}\" width=\"{3}\" height=\"{4}\"/></clipPath>\n",
                m_clipId, m_clipRect.Value.X, m_clipRect.Value.Y, m_clipRect.Value.Width, m_clipRect.Value.Height);
        }

        /// <summary>
        /// Combines a path with the clip: Intersect clips the following drawing to the path, Exclude masks the path out.
        /// </summary>
        internal void SetClip(GraphicsPath path, CombineMode mode)
        {
            if (path == null || path.PointCount == 0)
                return;
            string d = PathData(path);
            if (mode == CombineMode.Exclude)
            {
                m_maskId = NewId("mask");
                m_defs.AppendFormat(CultureInfo.InvariantCulture,
                    "<mask id=\"{0}\" maskUnits=\"userSpaceOnUse\"><rect x=\"0\" y=\"0\" width=\"{1}\" height=\"{2}\" fill=\"white\"/><path d=\"{3}\" fill=\"black\"/></mask>\n",
                    m_maskId, m_width, m_height, d);
            }
            else
            {
                m_clipId = NewId("clip");
                m_defs.AppendFormat("<clipPath id=\"{0}\"><path d=\"{1}\"/></clipPath>\n", m_clipId, d);
            }
        }

        internal void ResetClip()
        {
            // The following drawing is not clipped (no clip rectangle, path clip or mask).
            m_clipRect = null;
            m_clipId = null;
            m_maskId = null;
        }

        /// <summary>Drops the path clips (mask and path clip), keeping the rectangle clip.</summary>
        internal void EndPathClip()
        {
            m_maskId = null;
            if (m_clipRect == null)
                m_clipId = null;
            else
                SetClipDevice(m_clipRect.Value);
        }

        private void SetClipDevice(RectangleF rect)
        {
            m_clipId = NewId("clip");
            m_defs.AppendFormat(CultureInfo.InvariantCulture, "<clipPath id=\"{0}\"><rect x=\"{1}\" y=\"{2}\" width=\"{3}\" height=\"{4}\"/></clipPath>\n",
                m_clipId, rect.X, rect.Y, rect.Width, rect.Height);
        }

        #endregion

        #region Drawing

        internal void DrawLine(Pen pen, PointF p1, PointF p2)
        {
            DrawLines(pen, new[] { p1, p2 });
        }

        internal void DrawLines(Pen pen, PointF[] points)
        {
            if (pen == null || points == null || points.Length < 2)
                return;
            Element(string.Format("<polyline points=\"{0}\" fill=\"none\"{1}/>", Points(points), Stroke(pen)));
        }

        internal void FillPolygon(Brush brush, PointF[] points)
        {
            if (brush == null || points == null || points.Length < 3)
                return;
            Element(string.Format("<polygon points=\"{0}\"{1}/>", Points(points), Fill(brush)));
        }

        internal void FillRectangle(Brush brush, RectangleF rect)
        {
            if (brush == null)
                return;
            Element(string.Format(CultureInfo.InvariantCulture, "<rect x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\"{4}/>", rect.X, rect.Y, rect.Width, rect.Height, Fill(brush)));
        }

        internal void FillEllipse(Brush brush, float x, float y, float width, float height)
        {
            if (brush == null)
                return;
            Element(string.Format(CultureInfo.InvariantCulture, "<ellipse cx=\"{0}\" cy=\"{1}\" rx=\"{2}\" ry=\"{3}\"{4}/>", x + width / 2, y + height / 2, width / 2, height / 2, Fill(brush)));
        }

        /// <summary>Fills the whole document with the colour (no transform, no clip).</summary>
        internal void FillWhole(Color color)
        {
            m_body.AppendFormat("<rect x=\"0\" y=\"0\" width=\"{0}\" height=\"{1}\" fill=\"{2}\"{3}/>\n", m_width, m_height, ColorText(color), Opacity("fill-opacity", color));
        }

        internal void DrawString(string text, Font font, Brush brush, PointF location, StringFormat format)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return;
            // GDI+ places the text's top left at the location; SVG places the baseline.
            float ascent = font.Size * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            string weight = font.Bold ? " font-weight=\"bold\"" : "";
            string style = font.Italic ? " font-style=\"italic\"" : "";
            Element(string.Format(CultureInfo.InvariantCulture, "<text x=\"{0}\" y=\"{1}\" font-family=\"{2}\" font-size=\"{3}px\"{4}{5}{6}>{7}</text>",
                location.X, location.Y + ascent * FontUnitToPixels(font), Escape(font.FontFamily.Name), font.SizeInPoints * 96f / 72f, weight, style, Fill(brush), Escape(text)));
        }

        /// <summary>The size the text takes in the font, measured with GDI+.</summary>
        internal SizeF MeasureString(string text, Font font, PointF location, StringFormat format)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
                return graphics.MeasureString(text ?? "", font, location, format);
        }

        /// <summary>The bitmap at the origin of the current transform, in its own size.</summary>
        internal void DrawImage(Bitmap bitmap)
        {
            if (bitmap != null)
                DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
        }

        internal void DrawImage(Image image, float x, float y, float width, float height)
        {
            if (image == null)
                return;
            Element(string.Format(CultureInfo.InvariantCulture, "<image x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\" preserveAspectRatio=\"none\" xlink:href=\"data:image/png;base64,{4}\"/>",
                x, y, width, height, ImageData(image)));
        }

        /// <summary>The part source (pixels) of the image drawn into destination.</summary>
        internal void DrawImage(Image image, RectangleF destination, RectangleF source, GraphicsUnit unit)
        {
            if (image == null || source.Width <= 0 || source.Height <= 0)
                return;
            using (Bitmap part = new Bitmap((int)Math.Ceiling(source.Width), (int)Math.Ceiling(source.Height)))
            {
                using (Graphics graphics = Graphics.FromImage(part))
                    graphics.DrawImage(image, new RectangleF(0, 0, source.Width, source.Height), source, unit);
                DrawImage(part, destination.X, destination.Y, destination.Width, destination.Height);
            }
        }

        #endregion

        #region The chart code's names

        internal System.Drawing.Drawing2D.Matrix XC
        {
            get { return myTransformation; }
            set { myTransformation = value; }
        }

        internal void O() { PushMatrix(); }
        internal void Q(float dx, float dy) { TranslateTransform(dx, dy, MatrixOrder.Prepend); }
        internal void RD(Image image, RectangleF destination, RectangleF source) { DrawImage(image, destination, source, GraphicsUnit.Pixel); }

        #endregion

        /// <summary>The recorded document.</summary>
        internal string ToSvgString()
        {
            StringBuilder svg = new StringBuilder();
            svg.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
            svg.AppendFormat("<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\">\n", m_width, m_height);
            if (m_defs.Length > 0)
                svg.Append("<defs>\n").Append(m_defs).Append("</defs>\n");
            svg.Append(m_body);
            svg.Append("</svg>\n");
            return svg.ToString();
        }

        #region Text of the elements

        private void Element(string element)
        {
            StringBuilder group = new StringBuilder("<g");
            if (m_clipId != null)
                group.AppendFormat(" clip-path=\"url(#{0})\"", m_clipId);
            if (m_maskId != null)
                group.AppendFormat(" mask=\"url(#{0})\"", m_maskId);
            group.Append('>');
            float[] e = m_transform.Elements;
            if (!m_transform.IsIdentity)
                group.AppendFormat(CultureInfo.InvariantCulture, "<g transform=\"matrix({0} {1} {2} {3} {4} {5})\">{6}</g>", e[0], e[1], e[2], e[3], e[4], e[5], element);
            else
                group.Append(element);
            m_body.Append(group).Append("</g>\n");
        }

        private string NewId(string prefix)
        {
            return prefix + (m_nextId++).ToString(CultureInfo.InvariantCulture);
        }

        private static string Points(PointF[] points)
        {
            StringBuilder text = new StringBuilder();
            foreach (PointF p in points)
                text.AppendFormat(CultureInfo.InvariantCulture, "{0},{1} ", p.X, p.Y);
            return text.ToString().TrimEnd();
        }

        private static string PathData(GraphicsPath path)
        {
            StringBuilder d = new StringBuilder();
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            for (int i = 0; i < points.Length; i++)
            {
                PathPointType type = (PathPointType)(types[i] & (byte)PathPointType.PathTypeMask);
                d.Append(type == PathPointType.Start ? "M" : "L");
                d.AppendFormat(CultureInfo.InvariantCulture, "{0},{1} ", points[i].X, points[i].Y);
                if ((types[i] & (byte)PathPointType.CloseSubpath) != 0)
                    d.Append("Z ");
            }
            return d.ToString().TrimEnd();
        }

        private static string Stroke(Pen pen)
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, " stroke=\"{0}\" stroke-width=\"{1}\"", ColorText(pen.Color), pen.Width);
            text.Append(Opacity("stroke-opacity", pen.Color));
            if (pen.DashStyle != DashStyle.Solid)
            {
                StringBuilder dashes = new StringBuilder();
                foreach (float dash in pen.DashPattern)
                    dashes.AppendFormat(CultureInfo.InvariantCulture, "{0} ", dash * pen.Width);
                text.AppendFormat(" stroke-dasharray=\"{0}\"", dashes.ToString().TrimEnd());
            }
            text.Append(pen.LineJoin == LineJoin.Round ? " stroke-linejoin=\"round\"" : pen.LineJoin == LineJoin.Bevel ? " stroke-linejoin=\"bevel\"" : "");
            text.Append(pen.StartCap == LineCap.Round ? " stroke-linecap=\"round\"" : pen.StartCap == LineCap.Square ? " stroke-linecap=\"square\"" : "");
            return text.ToString();
        }

        private string Fill(Brush brush)
        {
            SolidBrush solid = brush as SolidBrush;
            if (solid != null)
                return string.Format(" fill=\"{0}\"{1}", ColorText(solid.Color), Opacity("fill-opacity", solid.Color));
            LinearGradientBrush linear = brush as LinearGradientBrush;
            if (linear != null)
            {
                string id = NewId("gradient");
                RectangleF r = linear.Rectangle;
                Color[] colors = linear.LinearColors;
                m_defs.AppendFormat(CultureInfo.InvariantCulture,
                    "<linearGradient id=\"{0}\" gradientUnits=\"userSpaceOnUse\" x1=\"{1}\" y1=\"{2}\" x2=\"{3}\" y2=\"{4}\"><stop offset=\"0\" stop-color=\"{5}\"{6}/><stop offset=\"1\" stop-color=\"{7}\"{8}/></linearGradient>\n",
                    id, r.Left, r.Top, r.Right, r.Top, ColorText(colors[0]), Opacity("stop-opacity", colors[0]), ColorText(colors[1]), Opacity("stop-opacity", colors[1]));
                return string.Format(" fill=\"url(#{0})\"", id);
            }
            return " fill=\"black\"";
        }

        private static string ColorText(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private static string Opacity(string attribute, Color color)
        {
            return color.A == 255 ? "" : string.Format(CultureInfo.InvariantCulture, " {0}=\"{1:0.###}\"", attribute, color.A / 255f);
        }

        private static float FontUnitToPixels(Font font)
        {
            return font.Unit == GraphicsUnit.Point ? 96f / 72f : 1f;
        }

        private static string ImageData(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        #endregion
    }
}

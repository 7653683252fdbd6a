// Written for this build from its callers (A.FL's SVG export, ZK.J): a writer that takes the GDI+-like drawing
// calls of FL and keeps them as the elements of an SVG document, which HD returns.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace A
{
    internal partial class FH
    {
        private readonly float m_width;
        private readonly float m_height;
        private readonly StringBuilder m_defs = new StringBuilder();
        private readonly StringBuilder m_body = new StringBuilder();
        private System.Drawing.Drawing2D.Matrix m_transform = new System.Drawing.Drawing2D.Matrix();
        private string m_clipId;
        private int m_iClipCount;

        internal FH(float width, float height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>The transform applied to the next elements (a copy is kept and given out).</summary>
        internal System.Drawing.Drawing2D.Matrix XC
        {
            get { return m_transform.Clone(); }
            set { m_transform = value != null ? value.Clone() : new System.Drawing.Drawing2D.Matrix(); }
        }

        /// <summary>Resets the transform.</summary>
        internal void O()
        {
            m_transform.Reset();
        }

        /// <summary>Rotates the transform by the angle in degrees.</summary>
        internal void U(float angle)
        {
            m_transform.Rotate(angle);
        }

        /// <summary>Translates the transform.</summary>
        internal void Q(float dx, float dy, MatrixOrder order = MatrixOrder.Prepend)
        {
            m_transform.Translate(dx, dy, order);
        }

        /// <summary>Scales the transform.</summary>
        internal void T(float sx, float sy)
        {
            m_transform.Scale(sx, sy);
        }

        /// <summary>Clips the next elements to the path (only the intersecting mode is written).</summary>
        internal void EC(GraphicsPath path, CombineMode mode)
        {
            PointF[] points = path.PathPoints;
            if (points.Length == 0)
                return;
            StartClip().Append("<polygon points=\"").Append(Points(points)).Append("\"/></clipPath>\n");
        }

        /// <summary>Clips the next elements to the rectangle.</summary>
        internal void EC(RectangleF rect)
        {
            StartClip().AppendFormat(CultureInfo.InvariantCulture, "<rect x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\"/></clipPath>\n",
                rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>Removes the clip.</summary>
        internal void HC()
        {
            // What is written next belongs to no clip path.
            m_clipId = null;
        }

        /// <summary>Fills the whole page with the colour.</summary>
        internal void OB(Color color)
        {
            Element("rect").AppendFormat(CultureInfo.InvariantCulture, " x=\"0\" y=\"0\" width=\"{0}\" height=\"{1}\"", m_width, m_height)
                .Append(Fill(color)).Append("/>\n");
        }

        /// <summary>Fills an ellipse in the rectangle.</summary>
        internal void SB(Brush brush, float x, float y, float width, float height)
        {
            Element("ellipse").AppendFormat(CultureInfo.InvariantCulture, " cx=\"{0}\" cy=\"{1}\" rx=\"{2}\" ry=\"{3}\"",
                x + width / 2, y + height / 2, width / 2, height / 2).Append(Fill(brush)).Append("/>\n");
        }

        /// <summary>Draws a line.</summary>
        internal void BB(Pen pen, PointF from, PointF to)
        {
            CB(pen, new[] { from, to });
        }

        /// <summary>Draws connected lines through the points.</summary>
        internal void CB(Pen pen, PointF[] points)
        {
            Element("polyline").Append(" points=\"").Append(Points(points)).Append("\" fill=\"none\"").Append(Stroke(pen)).Append("/>\n");
        }

        /// <summary>Fills a rectangle.</summary>
        internal void PB(Brush brush, RectangleF rect)
        {
            Element("rect").AppendFormat(CultureInfo.InvariantCulture, " x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\"",
                rect.X, rect.Y, rect.Width, rect.Height).Append(Fill(brush)).Append("/>\n");
        }

        /// <summary>Fills a polygon.</summary>
        internal void RB(Brush brush, PointF[] points)
        {
            Element("polygon").Append(" points=\"").Append(Points(points)).Append("\"").Append(Fill(brush)).Append("/>\n");
        }

        /// <summary>Draws the image at its own size at the origin.</summary>
        internal void RD(Bitmap image)
        {
            CC(image, 0, 0, image.Width, image.Height);
        }

        /// <summary>Draws the image into the rectangle (embedded as PNG).</summary>
        internal void CC(Image image, float x, float y, float width, float height)
        {
            if (image == null)
                return;
            string data;
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                data = Convert.ToBase64String(stream.ToArray());
            }
            Element("image").AppendFormat(CultureInfo.InvariantCulture, " x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\"", x, y, width, height)
                .Append(" preserveAspectRatio=\"none\" xlink:href=\"data:image/png;base64,").Append(data).Append("\"/>\n");
        }

        /// <summary>Draws the image into the rectangle (a map tile).</summary>
        internal void CC(Image image, RectangleF rect)
        {
            CC(image, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>Writes the text with its baseline at the point.</summary>
        internal void XB(string text, Font font, Brush brush, PointF point, StringFormat format)
        {
            Element("text").AppendFormat(CultureInfo.InvariantCulture, " x=\"{0}\" y=\"{1}\" font-family=\"{2}\" font-size=\"{3}\"",
                point.X, point.Y, Escape(font.FontFamily.Name), font.SizeInPoints * 96f / 72f);
            if (font.Bold)
                m_body.Append(" font-weight=\"bold\"");
            if (font.Italic)
                m_body.Append(" font-style=\"italic\"");
            m_body.Append(" xml:space=\"preserve\"").Append(Fill(brush)).Append('>').Append(Escape(text)).Append("</text>\n");
        }

        /// <summary>The size of the text in the font, measured with GDI+.</summary>
        internal SizeF YB(string text, Font font, PointF origin, StringFormat format)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
                return graphics.MeasureString(text, font, origin, format);
        }

        /// <summary>The SVG document of everything drawn.</summary>
        internal string HD()
        {
            StringBuilder document = new StringBuilder();
            document.AppendFormat(CultureInfo.InvariantCulture,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"{0}\" height=\"{1}\">\n",
                m_width, m_height);
            if (m_defs.Length > 0)
                document.Append("<defs>\n").Append(m_defs).Append("</defs>\n");
            return document.Append(m_body).Append("</svg>\n").ToString();
        }

        private StringBuilder StartClip()
        {
            m_clipId = "clip" + (++m_iClipCount).ToString(CultureInfo.InvariantCulture);
            return m_defs.Append("<clipPath id=\"").Append(m_clipId).Append("\">");
        }

        private StringBuilder Element(string name)
        {
            m_body.Append('<').Append(name);
            float[] m = m_transform.Elements;
            if (!m_transform.IsIdentity)
                m_body.AppendFormat(CultureInfo.InvariantCulture, " transform=\"matrix({0} {1} {2} {3} {4} {5})\"", m[0], m[1], m[2], m[3], m[4], m[5]);
            if (m_clipId != null)
                m_body.Append(" clip-path=\"url(#").Append(m_clipId).Append(")\"");
            return m_body;
        }

        private static string Points(PointF[] points)
        {
            StringBuilder text = new StringBuilder();
            foreach (PointF point in points)
                text.AppendFormat(CultureInfo.InvariantCulture, "{0},{1} ", point.X, point.Y);
            return text.ToString().TrimEnd();
        }

        private static string Fill(Brush brush)
        {
            SolidBrush solid = brush as SolidBrush;
            return Fill(solid != null ? solid.Color : Color.Black);
        }

        private static string Fill(Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, " fill=\"{0}\" fill-opacity=\"{1}\"", Rgb(color), color.A / 255f);
        }

        private static string Stroke(Pen pen)
        {
            string stroke = string.Format(CultureInfo.InvariantCulture, " stroke=\"{0}\" stroke-opacity=\"{1}\" stroke-width=\"{2}\"",
                Rgb(pen.Color), pen.Color.A / 255f, pen.Width);
            if (pen.DashStyle != DashStyle.Solid)
            {
                StringBuilder dashes = new StringBuilder(" stroke-dasharray=\"");
                foreach (float dash in pen.DashPattern)
                    dashes.AppendFormat(CultureInfo.InvariantCulture, "{0} ", dash * pen.Width);
                stroke += dashes.ToString().TrimEnd() + "\"";
            }
            return stroke;
        }

        private static string Rgb(Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.RenderingEngineGDI.Core
{
    /// <summary>
    /// The GDI engine's drawing surface over System.Drawing, written for this build from the engine's use (the
    /// tree holds no Arction.RenderingEngineGDI.Core). A frame is drawn into a bitmap the size of the control:
    /// UpdatePaintDC starts it by clearing to a colour, Draw and the text methods paint into it within the clip
    /// rectangle and the stencil mask, and EndFrame shows it on the control (destination LC) and writes it to the
    /// context's file when one is set. The methods that take line styles, fill images and border types are in
    /// GdiDevice.Chart.cs.
    /// </summary>
    internal partial class GdiDevice : IDisposable
    {
        private readonly GdiContext m_context;
        private readonly Control m_chart;
        private Bitmap m_bitmap;
        private Graphics m_graphics;
        private RectangleF m_clipRect = RectangleF.Empty;
        private Region m_mask;

        /// <summary>
        /// With clip optimisation on, a clip rectangle that covers the whole surface is not set as a clip.
        /// </summary>
        internal bool AllowClipOptimization = true;

        /// <summary>
        /// A layer drawn over each finished frame (the printer's overlay); none until one is made.
        /// </summary>
        internal GdiOverlay Overlay;

        internal GdiDevice(GdiContext context, object chart)
        {
            m_context = context;
            m_chart = chart as Control;
            ReCreateBitmap();
        }

        internal Graphics Graphics
        {
            get { return m_graphics; }
        }

        /// <summary>
        /// The finished frame.
        /// </summary>
        internal Bitmap Bitmap
        {
            get { return m_bitmap; }
        }

        /// <summary>
        /// Makes a new surface the size of the WinForms control, or for another chart the size in the context (at
        /// least 1 x 1).
        /// </summary>
        internal void ReCreateBitmap()
        {
            Size size = m_chart != null ? m_chart.ClientSize : m_context._Size;
            int width = Math.Max(1, size.Width);
            int height = Math.Max(1, size.Height);
            if (m_graphics != null)
                m_graphics.Dispose();
            if (m_bitmap != null)
                m_bitmap.Dispose();
            m_bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            m_graphics = Graphics.FromImage(m_bitmap);
            m_graphics.SmoothingMode = SmoothingMode.AntiAlias;
            m_graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            m_clipRect = new RectangleF(0, 0, width, height);
            m_mask = null;
        }

        /// <summary>
        /// Starts a frame: the whole surface is cleared to the colour.
        /// </summary>
        internal void UpdatePaintDC(int argb)
        {
            m_graphics.ResetClip();
            m_graphics.Clear(Color.FromArgb(argb));
            ApplyStencilMask();
        }

        /// <summary>
        /// Ends a frame: the overlay goes on top, then the frame is shown on the control (destination LC) and written
        /// to the context's file, in the format its extension names (PNG otherwise).
        /// </summary>
        internal void EndFrame()
        {
            if (Overlay != null)
                Overlay.DrawOn(m_graphics);
            if (m_context._Destination == RenderDestination.LC && m_chart != null && m_chart.IsHandleCreated)
            {
                using (Graphics target = m_chart.CreateGraphics())
                {
                    target.DrawImageUnscaled(m_bitmap, 0, 0);
                }
            }
            if (!string.IsNullOrEmpty(m_context._FileName))
                m_bitmap.Save(m_context._FileName, ImageFormatOf(m_context._FileName));
        }

        private static ImageFormat ImageFormatOf(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".bmp": return ImageFormat.Bmp;
                case ".jpg":
                case ".jpeg": return ImageFormat.Jpeg;
                case ".gif": return ImageFormat.Gif;
                case ".tif":
                case ".tiff": return ImageFormat.Tiff;
                case ".emf": return ImageFormat.Emf;
                default: return ImageFormat.Png;
            }
        }

        internal void SetClipRect(RectangleF rect)
        {
            m_clipRect = rect;
            ApplyStencilMask();
        }

        internal RectangleF GetClipRect()
        {
            return m_clipRect;
        }

        /// <summary>
        /// Adds the geometry of the store to the stencil mask: later drawing is kept inside the mask.
        /// </summary>
        internal void IncreaseMask(GdiDrawData store)
        {
            using (GraphicsPath path = PathOf(store))
            {
                if (m_mask == null)
                    m_mask = new Region(path);
                else
                    m_mask.Union(path);
            }
        }

        /// <summary>
        /// Takes the geometry of the store out of the stencil mask.
        /// </summary>
        internal void RemoveMask(GdiDrawData store)
        {
            if (m_mask == null)
                return;
            using (GraphicsPath path = PathOf(store))
            {
                m_mask.Exclude(path);
            }
        }

        /// <summary>
        /// An empty mask: nothing drawn until geometry is added.
        /// </summary>
        internal void ClearStencil()
        {
            if (m_mask != null)
                m_mask.Dispose();
            m_mask = new Region();
            m_mask.MakeEmpty();
            ApplyStencilMask();
        }

        /// <summary>
        /// No mask: drawing is kept inside the clip rectangle only.
        /// </summary>
        internal void ResetMask()
        {
            if (m_mask != null)
                m_mask.Dispose();
            m_mask = null;
            ApplyStencilMask();
        }

        /// <summary>
        /// Sets the surface's clip to the clip rectangle, within the mask when there is one. An empty clip rectangle
        /// (no width or height, as the chart sets Rectangle.Empty) turns clipping off: the whole surface.
        /// </summary>
        internal void ApplyStencilMask()
        {
            RectangleF surface = new RectangleF(0, 0, m_bitmap.Width, m_bitmap.Height);
            bool clipOff = m_clipRect.Width <= 0 || m_clipRect.Height <= 0;
            bool wholeSurface = clipOff || m_clipRect.Contains(surface);
            if (AllowClipOptimization && wholeSurface && m_mask == null)
            {
                m_graphics.ResetClip();
                return;
            }
            Region clip = new Region(clipOff ? surface : m_clipRect);
            if (m_mask != null)
                clip.Intersect(m_mask);
            m_graphics.Clip = clip;
        }

        /// <summary>
        /// Draws the store: triangles and polygons filled with the store's brush or their first vertex's colour,
        /// polylines and segments with the store's pen, a rotated rectangle filled left to right from its first to
        /// its second colour, the store's texture centred on each point at the store's width and height, or its
        /// texture laid on the three corners of an image store.
        /// </summary>
        internal void Draw(GdiDrawData dd, bool dispose)
        {
            List<PointF> p = dd.Points;
            switch (dd.Store)
            {
                case GdiDrawData.DataStore.TriangleList:
                    for (int i = 0; i + 2 < p.Count; i += 3)
                    {
                        PointF[] triangle = { p[i], p[i + 1], p[i + 2] };
                        if (dd.Brush != null)
                            m_graphics.FillPolygon(dd.Brush, triangle);
                        else
                            using (SolidBrush brush = new SolidBrush(dd.Colors[i]))
                                m_graphics.FillPolygon(brush, triangle);
                    }
                    break;
                case GdiDrawData.DataStore.LineStrip:
                    if (p.Count > 1)
                        m_graphics.DrawLines(dd.Pen, p.ToArray());
                    break;
                case GdiDrawData.DataStore.LineList:
                    for (int i = 0; i + 1 < p.Count; i += 2)
                        m_graphics.DrawLine(dd.Pen, p[i], p[i + 1]);
                    break;
                case GdiDrawData.DataStore.Rectangle:
                    GraphicsState state = m_graphics.Save();
                    RectangleF rect = dd.Rectangle;
                    m_graphics.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                    m_graphics.RotateTransform((float)dd.Angle);
                    RectangleF centered = new RectangleF(-rect.Width / 2, -rect.Height / 2, rect.Width, rect.Height);
                    if (centered.Width > 0 && centered.Height > 0)
                        using (LinearGradientBrush brush = new LinearGradientBrush(centered, dd.Colors[0], dd.Colors[1], LinearGradientMode.Horizontal))
                            m_graphics.FillRectangle(brush, centered);
                    m_graphics.Restore(state);
                    break;
                case GdiDrawData.DataStore.BitmapMeshDrawData:
                    if (dd.Texture != null && dd.Texture.Image != null)
                        foreach (PointF center in p)
                            m_graphics.DrawImage(dd.Texture.Image, center.X - dd.Width / 2, center.Y - dd.Height / 2, dd.Width, dd.Height);
                    break;
                case GdiDrawData.DataStore.List:
                    foreach (GdiDrawData item in dd.Items)
                        Draw(item, false);
                    break;
                case GdiDrawData.DataStore.Polygon:
                    if (p.Count > 2 && dd.Brush != null)
                        m_graphics.FillPolygon(dd.Brush, p.ToArray());
                    else if (p.Count > 2)
                        using (SolidBrush brush = new SolidBrush(dd.Colors[0]))
                            m_graphics.FillPolygon(brush, p.ToArray());
                    break;
                case GdiDrawData.DataStore.Image:
                    if (dd.Texture != null && dd.Texture.Image != null && p.Count > 2)
                        m_graphics.DrawImage(dd.Texture.Image, new[] { p[0], p[1], p[2] });
                    break;
            }
            if (dispose)
                dd.Dispose();
        }

        /// <summary>
        /// A rectangle rotated by angle degrees about its centre, filled from colorLeft to colorRight.
        /// </summary>
        internal GdiDrawData MakeRectangle(RectangleF rect, double angle, Color colorLeft, Color colorRight, int borderWidth)
        {
            GdiDrawData dd = new GdiDrawData(GdiDrawData.DataStore.Rectangle);
            dd.Rectangle = rect;
            dd.Angle = angle;
            dd.Colors.Add(colorLeft);
            dd.Colors.Add(colorRight);
            return dd;
        }

        /// <summary>
        /// Triangles of consecutive point triples, in one colour.
        /// </summary>
        internal GdiDrawData MakeTriangleDrawData(PointFloat[] points, Color color, bool clockwise)
        {
            GdiDrawData dd = new GdiDrawData(GdiDrawData.DataStore.TriangleList);
            foreach (PointFloat point in points)
            {
                dd.Points.Add(new PointF(point.X, point.Y));
                dd.Colors.Add(color);
            }
            return dd;
        }

        /// <summary>
        /// A polyline through the points, or with separateLines a segment per point pair, drawn with a pen of the
        /// colour, width and dash style; mitered joints unless roundJoints.
        /// </summary>
        internal GdiDrawData MakeLineDrawData(PointFloat[] points, bool separateLines, Color color, float width, DashStyle dashStyle, bool roundJoints)
        {
            GdiDrawData dd = new GdiDrawData(separateLines ? GdiDrawData.DataStore.LineList : GdiDrawData.DataStore.LineStrip);
            foreach (PointFloat point in points)
            {
                dd.Points.Add(new PointF(point.X, point.Y));
                dd.Colors.Add(color);
            }
            dd.Pen = new Pen(color, width);
            dd.Pen.DashStyle = dashStyle;
            dd.Pen.LineJoin = roundJoints ? LineJoin.Round : LineJoin.Miter;
            return dd;
        }

        internal RectangleRD MeasureString(string text, SharedFont sharedFont)
        {
            using (Font font = FontOf(sharedFont))
            {
                Size size = Size.Ceiling(m_graphics.MeasureString(text, font));
                return new RectangleRD(0, 0, size.Width, size.Height);
            }
        }

        /// <summary>
        /// The size of the text's glyphs without the padding GDI+ adds around text.
        /// </summary>
        internal RectangleRD MeasureStringTight(string text, SharedFont sharedFont)
        {
            using (Font font = FontOf(sharedFont))
            {
                SizeF size = m_graphics.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
                return new RectangleRD(0, 0, size.Width, size.Height);
            }
        }

        /// <summary>
        /// The GDI+ font of the engine's font description.
        /// </summary>
        internal static Font FontOf(SharedFont font)
        {
            FontStyle style = (font.Weight == SharedFontWeight.Bold ? FontStyle.Bold : FontStyle.Regular)
                | (font.Style == SharedFontStyle.Italic ? FontStyle.Italic : FontStyle.Regular)
                | (font.Underline ? FontStyle.Underline : FontStyle.Regular)
                | (font.Strikeout ? FontStyle.Strikeout : FontStyle.Regular);
            return new Font(font.Family, font.Size, style);
        }

        internal void DrawRotatedString(string text, PointFloat location, PointFloat anchor, SharedFont sharedFont, Color color, double angle, ref RectangleRD rectTextMeasured)
        {
            RectangleF measured = RectangleF.Empty;
            using (Font font = FontOf(sharedFont))
                DrawRotatedString(text, location, anchor, font, color, angle, ref measured);
            rectTextMeasured = measured;
        }

        /// <summary>
        /// Draws the text rotated by angle degrees (counter-clockwise on the screen, as a Y axis title at 90 reads)
        /// about location, placed so that the anchor point of its box (0 to 1 of its width and height from the top
        /// left) lies on location; rectTextMeasured gets the unrotated box.
        /// </summary>
        internal void DrawRotatedString(string text, PointFloat location, PointFloat anchor, Font font, Color color, double angle, ref RectangleF rectTextMeasured)
        {
            SizeF size = m_graphics.MeasureString(text, font);
            float x = -anchor.X * size.Width;
            float y = -anchor.Y * size.Height;
            rectTextMeasured = new RectangleF(location.X + x, location.Y + y, size.Width, size.Height);
            GraphicsState state = m_graphics.Save();
            m_graphics.TranslateTransform(location.X, location.Y);
            m_graphics.RotateTransform(-(float)angle);
            using (SolidBrush brush = new SolidBrush(color))
                m_graphics.DrawString(text, font, brush, x, y);
            m_graphics.Restore(state);
        }

        /// <summary>
        /// Draws each item's text rotated by its angle, as the Direct3D engines' batch text steps do: the alignment
        /// moves the location by half the turned text's bounds on each axis (Near: the bounds end at the location,
        /// Center: they are centred on it, Far: they start there), and the text is drawn about that point at the item's
        /// anchor; each item gets its measured box.
        /// </summary>
        internal void DrawRotatedStringBatch(IEnumerable<BatchTextDrawItem> items)
        {
            foreach (BatchTextDrawItem item in items)
            {
                if (string.IsNullOrEmpty(item.m_strText) || item.m_font == null)
                    continue;
                using (Font font = FontOf(item.m_font))
                {
                    SizeF size = m_graphics.MeasureString(item.m_strText, font);
                    double turn = item.m_dAngle * Math.PI / 180;
                    float turnedWidth = (float)(Math.Abs(size.Width * Math.Cos(turn)) + Math.Abs(size.Height * Math.Sin(turn)));
                    float turnedHeight = (float)(Math.Abs(size.Width * Math.Sin(turn)) + Math.Abs(size.Height * Math.Cos(turn)));
                    PointFloat location = new PointFloat(item.m_pnLocation.X - (AnchorOf(item.m_enumHorizontalAlign) - 0.5f) * turnedWidth,
                        item.m_pnLocation.Y - (AnchorOf(item.m_enumVerticalAlign) - 0.5f) * turnedHeight);
                    RectangleF measured = RectangleF.Empty;
                    DrawRotatedString(item.m_strText, location, item.m_pnAnchor, font, Color.FromArgb(item.m_color.Color), item.m_dAngle, ref measured);
                    item.m_rectFTextMeasured = new RectangleRD(measured.X, measured.Y, measured.Width, measured.Height);
                }
            }
        }

        private static float AnchorOf(Alignment alignment)
        {
            return alignment == Alignment.Near ? 1f : alignment == Alignment.Center ? 0.5f : 0f;
        }

        internal GraphicsPath PathOf(GdiDrawData store)
        {
            GraphicsPath path = new GraphicsPath();
            if (store.Store == GdiDrawData.DataStore.Rectangle)
            {
                path.AddRectangle(store.Rectangle);
                using (Matrix turn = new Matrix())
                {
                    RectangleF r = store.Rectangle;
                    turn.RotateAt((float)store.Angle, new PointF(r.X + r.Width / 2, r.Y + r.Height / 2));
                    path.Transform(turn);
                }
                return path;
            }
            if (store.Store == GdiDrawData.DataStore.Image)
            {
                List<PointF> p = store.Points;
                if (p.Count > 2)
                    path.AddPolygon(new[] { p[0], p[1], new PointF(p[1].X + p[2].X - p[0].X, p[1].Y + p[2].Y - p[0].Y), p[2] });
                return path;
            }
            if (store.Store == GdiDrawData.DataStore.Polygon)
            {
                if (store.Points.Count > 2)
                    path.AddPolygon(store.Points.ToArray());
                return path;
            }
            if (store.Store == GdiDrawData.DataStore.List)
            {
                foreach (GdiDrawData item in store.Items)
                    using (GraphicsPath itemPath = PathOf(item))
                        path.AddPath(itemPath, false);
                return path;
            }
            for (int i = 0; i + 2 < store.Points.Count; i += 3)
                path.AddPolygon(new[] { store.Points[i], store.Points[i + 1], store.Points[i + 2] });
            return path;
        }

        internal void Dispose(GdiDrawData dd)
        {
            if (dd != null)
                dd.Dispose();
        }

        public void Dispose()
        {
            if (m_graphics != null)
                m_graphics.Dispose();
            if (m_bitmap != null)
                m_bitmap.Dispose();
            if (m_mask != null)
                m_mask.Dispose();
            m_graphics = null;
            m_bitmap = null;
            m_mask = null;
        }
    }
}

/*
 * Renders chart primitives through GDI+ or an SVG builder, and writes the result to the screen, an
 * image file, the clipboard, an EMF or WMF file, or an SVG file. The constructor picks the drawing
 * surface for the export target. The Create methods turn chart geometry and styles into
 * RenderPrimitive objects that carry a kind, points, optional per-point colors, a brush and a pen.
 * Draw sends each primitive to m_graphics or, for SVG, to m_svg. Lines are clipped to the host
 * client rectangle, and text is measured and drawn with fonts scaled by the chart's
 * TextScaleFactor. Finish ends recording and saves or copies the output once all drawing is done.
 */
namespace Arction.WPF.LightningChartUltimate.Rendering
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>Draws chart primitives with GDI+ to the screen, a bitmap, a metafile or a vector document</summary>
    internal class GdiRenderer
    {
        /// <summary>
        /// Export settings read at construction: Target, FileName, and the Host that supplies the
        /// client size, the screen Graphics and the window handle used for clipboard and WMF
        /// output.
        /// </summary>
        private ExportSettings m_settings;
        /// <summary>
        /// Active GDI+ surface. It stays null for SVG export, so the GDI+ call sites check the
        /// target or this field before using it.
        /// </summary>
        internal Graphics m_graphics;
        /// <summary>
        /// SVG builder, created only for SvgFile export. Draw, the text methods, the border and
        /// bitmap-fill methods route to it when the target is SvgFile.
        /// </summary>
        internal SvgGraphics m_svg;
        /// <summary>
        /// Graphics on a helper bitmap whose device context is handed to a file metafile as its
        /// reference. For EMF and WMF export that context stays acquired until Finish calls
        /// ReleaseHdc.
        /// </summary>
        private Graphics m_hdcGraphics;
        /// <summary>
        /// Metafile being recorded for clipboard, EMF or WMF export. Recording goes through
        /// m_graphics and ends when that Graphics is disposed in Finish.
        /// </summary>
        private Metafile m_metafile;
        /// <summary>
        /// Backing bitmap. It is the drawing surface for ImageFile export and only a source of a
        /// reference device context for the metafile targets.
        /// </summary>
        private Bitmap m_bitmap;
        private string m_fileName;
        /// <summary>
        /// Last rectangle passed to SetClipRectangle, returned by GetClipRectangle.
        /// RectangleF.Empty means no rectangular clip.
        /// </summary>
        private RectangleF m_clipRectangle;
        private ExportTarget m_target;
        internal bool m_suspended;
        /// <summary>
        /// Chart that owns this renderer, read for TextScaleFactor when measuring and drawing text
        /// and for ExportBitmapFillsToSvg.
        /// </summary>
        private LightningChartUltimate m_chart;
        /// <summary>
        /// Temporary EMF file that WMF export records into; Finish converts it to the requested WMF
        /// file and then deletes it.
        /// </summary>
        private string m_tempFileName;
        internal bool m_enabled = true;

        [NonSerialized]
        private GraphicsPath m_clipPath = new GraphicsPath(FillMode.Winding);

        /// <summary>
        /// The surface is created right away, so a file target without a file name throws here
        /// rather than at the first draw.
        /// </summary>
        public GdiRenderer(ExportSettings settings, LightningChartUltimate chart)
        {
            this.m_settings = settings;
            this.m_chart = chart;
            this.Initialize();
        }

        /// <summary>
        /// Releases the GDI+ objects that Finish may have left behind. The screen Graphics is
        /// skipped because it belongs to the host, not to this renderer.
        /// </summary>
        ~GdiRenderer()
        {
            if (m_graphics != null && m_target != ExportTarget.Screen)
            { m_graphics.Dispose(); }
            if (m_hdcGraphics != null)
            { m_hdcGraphics.Dispose(); }
            if (m_metafile != null)
            { m_metafile.Dispose(); }
            if (m_bitmap != null)
            { m_bitmap.Dispose(); }
        }

        /// <summary>Creates the drawing surface for the export target</summary>
        private void Initialize()
        {
            // Target and file name are copied once. Later changes to the settings object do not
            // switch the surface that was created here.
            m_target = m_settings.Target;
            m_fileName = m_settings.FileName;

            switch (m_target)
            {
                // Image export draws straight onto a bitmap the size of the host client area;
                // Finish picks the file format and saves it.
                case ExportTarget.ImageFile:
                    // A missing file name is rejected with a message taken from the string
                    // resources, before any GDI+ object is created.
                    if (m_fileName == null)
                    { throw new Exception(StringResources.Get(14227)); }

                    if (m_bitmap != null)
                    { m_bitmap.Dispose(); }
                    m_bitmap = new Bitmap(m_settings.Host.ClientWidth, m_settings.Host.ClientHeight);
                    m_graphics = Graphics.FromImage(m_bitmap);
                    break;

                case ExportTarget.Clipboard:
                    {
                        // Clipboard export records into an in-memory metafile, so no file is
                        // written for this target.
                        MemoryStream stream = new MemoryStream();
                        if (m_bitmap != null)
                        { m_bitmap.Dispose(); }
                        m_bitmap = new Bitmap(m_settings.Host.ClientWidth, m_settings.Host.ClientHeight);
                        Graphics reference = Graphics.FromImage(m_bitmap);
                        // A metafile needs a reference device context for its resolution and
                        // units. One is borrowed from a bitmap Graphics and released right after
                        // the metafile exists, so no context stays held for this target.
                        IntPtr hdc = reference.GetHdc();
                        if (m_metafile != null)
                        { m_metafile.Dispose(); }
                        m_metafile = new Metafile(stream, hdc);
                        reference.ReleaseHdc(hdc);
                        reference.Dispose();
                        // All clipboard drawing goes into the metafile through this Graphics.
                        // Finish disposes it to close the recording before the copy.
                        m_graphics = Graphics.FromImage(m_metafile);
                    }
                    break;

                // EMF export records straight into the named file. The helper Graphics keeps its
                // device context acquired for the metafile's lifetime, and Finish releases it.
                case ExportTarget.EmfFile:
                    if (m_fileName == null)
                    { throw new Exception(StringResources.Get(14274)); }

                    if (m_bitmap != null)
                    { m_bitmap.Dispose(); }
                    m_bitmap = new Bitmap(m_settings.Host.ClientWidth, m_settings.Host.ClientHeight);
                    if (m_hdcGraphics != null)
                    { m_hdcGraphics.Dispose(); }
                    m_hdcGraphics = Graphics.FromImage(m_bitmap);
                    if (m_metafile != null)
                    { m_metafile.Dispose(); }
                    // The HDC returned by GetHdc stays locked on m_hdcGraphics while the metafile
                    // records. Finish releases it after the metafile is disposed.
                    m_metafile = new Metafile(m_fileName, m_hdcGraphics.GetHdc());
                    m_graphics = Graphics.FromImage(m_metafile);
                    break;

                // WMF export first records an EMF-only metafile into a temporary file, because
                // GDI+ records metafiles in EMF formats. Finish converts that file into the WMF at
                // m_fileName.
                case ExportTarget.WmfFile:
                    if (m_fileName == null)
                    { throw new Exception(StringResources.Get(14309)); }

                    if (m_bitmap != null)
                    { m_bitmap.Dispose(); }
                    m_bitmap = new Bitmap(m_settings.Host.ClientWidth, m_settings.Host.ClientHeight);
                    if (m_hdcGraphics != null)
                    { m_hdcGraphics.Dispose(); }
                    m_hdcGraphics = Graphics.FromImage(m_bitmap);
                    if (m_metafile != null)
                    { m_metafile.Dispose(); }
                    // Path.GetTempFileName creates an empty file and returns its path; the
                    // metafile then writes its records into it.
                    this.m_tempFileName = Path.GetTempFileName();
                    m_metafile = new Metafile(this.m_tempFileName, m_hdcGraphics.GetHdc(), EmfType.EmfOnly);
                    m_graphics = Graphics.FromImage(m_metafile);
                    break;

                // SVG export creates no GDI+ surface: m_graphics stays null and all output is
                // collected by m_svg. The file is written only in Finish.
                case ExportTarget.SvgFile:
                    if (m_fileName == null)
                    { throw new Exception(StringResources.Get(14344)); }

                    m_svg = new SvgGraphics();
                    break;

                // Screen drawing borrows the host's Graphics. Neither Finish nor the finalizer
                // disposes it.
                case ExportTarget.Screen:
                    m_graphics = m_settings.Host.ScreenGraphics;
                    break;
            }
        }

        /// <summary>Ends drawing and writes the export result</summary>
        public void Finish()
        {
            // Disposing the recording Graphics closes the metafile record, so this has to happen
            // before the metafile is copied or saved. The screen Graphics is left to the host, and
            // the None target has nothing to close.
            if (m_graphics != null && m_target != ExportTarget.Screen && m_target != ExportTarget.None)
            {
                m_graphics.Dispose();
                m_graphics = null;
            }

            switch (m_target)
            {
                // The completed metafile is placed on the clipboard on behalf of the host window.
                case ExportTarget.Clipboard:
                    MetafileHelper.CopyToClipboard(m_settings.Host.Handle, m_metafile);
                    if (m_hdcGraphics != null)
                    {
                        m_hdcGraphics.ReleaseHdc();
                        m_hdcGraphics.Dispose();
                    }
                    break;

                case ExportTarget.SvgFile:
                    {
                        // The SVG builder returns the whole document as text, which is written in
                        // one go. File.CreateText overwrites an existing file of that name.
                        string document = m_svg.GetDocument();
                        StreamWriter writer = File.CreateText(m_fileName);
                        writer.Write(document);
                        writer.Close();
                    }
                    break;

                // Disposing the metafile flushes and closes the EMF file on disk. The reference
                // device context is released afterwards.
                case ExportTarget.EmfFile:
                    if (m_metafile != null)
                    { m_metafile.Dispose(); }
                    if (m_hdcGraphics != null)
                    {
                        m_hdcGraphics.ReleaseHdc();
                        m_hdcGraphics.Dispose();
                    }
                    break;

                // The temporary EMF must be fully closed before SaveAsWmf reads it. The temporary
                // file is removed once the WMF has been written.
                case ExportTarget.WmfFile:
                    if (m_hdcGraphics != null)
                    {
                        m_hdcGraphics.ReleaseHdc();
                        m_hdcGraphics.Dispose();
                    }
                    if (m_metafile != null)
                    { m_metafile.Dispose(); }
                    MetafileHelper.SaveAsWmf(m_settings.Host.Handle, this.m_tempFileName, m_fileName);
                    File.Delete(this.m_tempFileName);
                    break;

                // The image format follows substrings of the file name, taken from the string
                // resources and checked in order. A name matching none of them is saved as PNG.
                // Contains is case-sensitive and matches anywhere in the path.
                case ExportTarget.ImageFile:
                    if (m_fileName.Contains(StringResources.Get(14379)) || m_fileName.Contains(StringResources.Get(14388)))
                    { m_bitmap.Save(m_fileName, ImageFormat.Jpeg); }
                    else if (m_fileName.Contains(StringResources.Get(14399)))
                    { m_bitmap.Save(m_fileName, ImageFormat.Gif); }
                    else if (m_fileName.Contains(StringResources.Get(14408)))
                    { m_bitmap.Save(m_fileName, ImageFormat.Bmp); }
                    else
                    { m_bitmap.Save(m_fileName, ImageFormat.Png); }
                    // The bitmap is released once saved, so Finish runs once per renderer.
                    m_bitmap.Dispose();
                    break;
            }
        }

        /// <summary>
        /// Draws the list in order, so later primitives paint over earlier ones. Each primitive
        /// loses its brush afterwards, as Draw(RenderPrimitive) does for single primitives.
        /// </summary>
        internal void Draw(List<RenderPrimitive> primitives)
        {
            foreach (RenderPrimitive primitive in primitives)
            { Draw(primitive); }
        }

        /// <summary>
        /// Builds one path from all the primitives and appends it to m_clipPath. Nothing changes on
        /// the surface until ApplyClipRegion runs.
        /// </summary>
        internal void AddClipRegion(List<RenderPrimitive> primitives)
        {
            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            foreach (RenderPrimitive primitive in primitives)
            { AddToPath(path, primitive); }

            // An empty path, for example from a polygon with fewer than three points, is not
            // appended.
            if (0 < path.PointCount)
            { this.m_clipPath.AddPath(path, false); }
        }

        /// <summary>
        /// Starts a fresh accumulated outline. A clip already applied to the Graphics is not reset
        /// here.
        /// </summary>
        internal void ResetClipRegion()
        {
            if (this.m_clipPath != null)
            { this.m_clipPath.Dispose(); }
            this.m_clipPath = new GraphicsPath(FillMode.Winding);
        }

        /// <summary>
        /// Single-primitive form of AddClipRegion; a null primitive is ignored.
        /// </summary>
        internal void AddClipRegion(RenderPrimitive primitive)
        {
            if (primitive == null) return;

            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            AddToPath(path, primitive);
            if (0 < path.PointCount)
            { this.m_clipPath.AddPath(path, false); }
        }

        /// <summary>
        /// Intersects the current clip with the accumulated outline, so drawing stays inside both.
        /// An empty outline or the SVG target (no Graphics) leaves the clip unchanged.
        /// </summary>
        internal void ApplyClipRegion()
        {
            if (this.m_clipPath != null && 0 < this.m_clipPath.PointCount && m_graphics != null)
            { m_graphics.SetClip(this.m_clipPath, CombineMode.Intersect); }
        }

        /// <summary>
        /// Removes the primitive's area from the current clip directly, without touching
        /// m_clipPath. It has no effect for SVG output because m_graphics is null there.
        /// </summary>
        internal void ExcludeClipRegion(RenderPrimitive primitive)
        {
            if (primitive == null) return;

            GraphicsPath path = new GraphicsPath(FillMode.Winding);
            AddToPath(path, primitive);
            if (0 < path.PointCount && m_graphics != null)
            { m_graphics.SetClip(path, CombineMode.Exclude); }
        }

        /// <summary>
        /// Converts a primitive into path figures for clipping. A polygon needs at least three
        /// points, rectangles come as corner pairs and triangles as point triples. Any other kind,
        /// such as lines or ellipses, adds nothing.
        /// </summary>
        private static void AddToPath(GraphicsPath path, RenderPrimitive primitive)
        {
            if (primitive == null) return;

            int count = primitive.Points.Count;
            switch (primitive.Kind)
            {
                case RenderPrimitive.PrimitiveKind.Polygon:
                    if (3 <= count)
                    { path.AddPolygon(primitive.Points.ToArray()); }
                    break;

                // Width and height are absolute differences, but the location is the pair's first
                // point, so pairs are expected as top-left then bottom-right. For (10,20),(30,50)
                // the rectangle is at (10,20) with size 20 by 30.
                case RenderPrimitive.PrimitiveKind.Rectangles:
                    for (int index = 0; index < count; index += 2)
                    {
                        float width = Math.Abs(primitive.Points[index + 1].X - primitive.Points[index].X);
                        float height = Math.Abs(primitive.Points[index + 1].Y - primitive.Points[index].Y);
                        path.AddRectangle(new RectangleF(primitive.Points[index].X, primitive.Points[index].Y, width, height));
                    }
                    break;

                // Each consecutive triple of points becomes one closed triangle figure. The
                // three-point buffer is refilled for every triangle.
                case RenderPrimitive.PrimitiveKind.Triangles:
                    {
                        PointF[] triangle = new PointF[3];
                        int index = 0;
                        while (index < count)
                        {
                            triangle[0] = primitive.Points[index++];
                            triangle[1] = primitive.Points[index++];
                            triangle[2] = primitive.Points[index++];
                            path.AddPolygon(triangle);
                        }
                    }
                    break;
            }
        }

        /// <summary>Draws a primitive and releases its brush</summary>
        internal void Draw(RenderPrimitive primitive)
        {
            // Null primitives and primitives with no points are ignored. These return before the
            // brush is disposed.
            if (primitive == null || primitive.Points.Count < 1) return;

            // GDI+ targets draw every kind here. The SVG branch below handles a smaller set and
            // skips Bitmaps and Polygons.
            if (m_graphics != null && m_target != ExportTarget.SvgFile)
            {
                int count = primitive.Points.Count;
                switch (primitive.Kind)
                {
                    case RenderPrimitive.PrimitiveKind.Bitmaps:
                        {
                            // Each image is centered on its point and rotated about that point:
                            // the transform is reset to identity, rotated, and the point plus the
                            // saved translation is appended. Only the translation of the saved
                            // transform carries over, and the saved transform is restored after
                            // the loop.
                            Matrix transform = m_graphics.Transform;
                            float offsetX = m_graphics.Transform.OffsetX;
                            float offsetY = m_graphics.Transform.OffsetY;
                            for (int index = 0; index < count; index++)
                            {
                                m_graphics.Transform = new Matrix();
                                m_graphics.RotateTransform(-primitive.Angle);
                                m_graphics.TranslateTransform(primitive.Points[index].X + offsetX, primitive.Points[index].Y + offsetY, MatrixOrder.Append);
                                m_graphics.DrawImage(primitive.Image, -primitive.Width / 2f, -primitive.Height / 2f, primitive.Width, primitive.Height);
                            }
                            m_graphics.Transform = transform;
                        }
                        break;

                    // Each point is an ellipse center, and Width and Height are the full ellipse
                    // size. A 10 by 6 marker at (50,40) fills the box from (45,37) to (55,43).
                    case RenderPrimitive.PrimitiveKind.Ellipses:
                        for (int index = 0; index < count; index++)
                        {
                            m_graphics.FillEllipse(primitive.Brush, primitive.Points[index].X - primitive.Width / 2f, primitive.Points[index].Y - primitive.Height / 2f, primitive.Width, primitive.Height);
                        }
                        break;

                    // One brush is reused and recolored for each point. Colors needs at least one
                    // entry and one per point.
                    case RenderPrimitive.PrimitiveKind.ColoredEllipses:
                        {
                            SolidBrush brush = new SolidBrush(primitive.Colors[0]);
                            for (int index = 0; index < count; index++)
                            {
                                brush.Color = primitive.Colors[index];
                                m_graphics.FillEllipse(brush, primitive.Points[index].X - primitive.Width / 2f, primitive.Points[index].Y - primitive.Height / 2f, primitive.Width, primitive.Height);
                            }
                        }
                        break;

                    // Points are pairs of segment ends. After clipping, fully rejected segments
                    // are gone, and each remaining pair is drawn as its own line.
                    case RenderPrimitive.PrimitiveKind.LineSegments:
                        {
                            PointF[] segments = ClipLineSegments(primitive.Points, m_settings.Host.ClientWidth, m_settings.Host.ClientHeight).ToArray();
                            for (int index = 0; index < segments.Length; index += 2)
                            { m_graphics.DrawLine(primitive.Pen, segments[index], segments[index + 1]); }
                        }
                        break;

                    // Points form one connected polyline, clipped to the client area before
                    // drawing.
                    case RenderPrimitive.PrimitiveKind.LineStrip:
                        {
                            int width = m_settings.Host.ClientWidth;
                            int height = m_settings.Host.ClientHeight;
                            // Each chunk starts at the last point of the previous one, because the
                            // step is 7999 while a chunk holds up to 8000 points, so the pieces
                            // join without a gap. A 20000-point strip is drawn as chunks starting
                            // at 0, 7999 and 15998, with 8000, 8000 and 4002 points.
                            if (8000 < count)
                            {
                                // GDI+ is given the strip in overlapping chunks
                                PointF[] strip = ClipPolyline(primitive.Points, width, height).ToArray();
                                // Length after clipping. It can differ from the raw count that
                                // chose this path.
                                int length = strip.Length;
                                for (int start = 0; start < length; start += 7999)
                                {
                                    int chunkLength = 8000;
                                    if (length - start < 8000)
                                    { chunkLength = length - start; }

                                    PointF[] chunk = new PointF[chunkLength];
                                    Array.Copy(strip, start, chunk, 0, chunkLength);
                                    m_graphics.DrawLines(primitive.Pen, chunk);
                                }
                            }
                            else
                            {
                                m_graphics.DrawLines(primitive.Pen, ClipPolyline(primitive.Points, width, height).ToArray());
                            }
                        }
                        break;

                    // Points come as corner pairs, top-left first. With per-rectangle colors,
                    // Colors is indexed by the pair's first point, so it needs an entry for every
                    // point; CreatePointShapes supplies two per rectangle.
                    case RenderPrimitive.PrimitiveKind.Rectangles:
                        for (int index = 0; index < count; index += 2)
                        {
                            float width = Math.Abs(primitive.Points[index + 1].X - primitive.Points[index].X);
                            float height = Math.Abs(primitive.Points[index + 1].Y - primitive.Points[index].Y);
                            RectangleF rect = new RectangleF(primitive.Points[index].X, primitive.Points[index].Y, width, height);
                            if (0 < primitive.Colors.Count)
                            { m_graphics.FillRectangle(new SolidBrush(primitive.Colors[index]), rect); }
                            else
                            { m_graphics.FillRectangle(primitive.Brush, rect); }
                        }
                        break;

                    // Consecutive point triples are filled as triangles. With colors present, each
                    // triangle takes the color of its third vertex, because after the three
                    // increments index - 1 points at that vertex.
                    case RenderPrimitive.PrimitiveKind.Triangles:
                        {
                            PointF[] triangle = new PointF[3];
                            int index = 0;
                            while (index < count)
                            {
                                triangle[0] = primitive.Points[index++];
                                triangle[1] = primitive.Points[index++];
                                triangle[2] = primitive.Points[index++];
                                if (0 < primitive.Colors.Count)
                                { m_graphics.FillPolygon(new SolidBrush(primitive.Colors[index - 1]), triangle); }
                                else
                                { m_graphics.FillPolygon(primitive.Brush, triangle); }
                            }
                        }
                        break;

                    // All points form a single polygon, filled with the primitive's brush.
                    case RenderPrimitive.PrimitiveKind.Polygon:
                        m_graphics.FillPolygon(primitive.Brush, primitive.Points.ToArray());
                        break;

                    // Points form polygons of VerticesPerPolygon vertices each, and points past
                    // the last full polygon are dropped by the integer division. Each polygon
                    // takes the color of its first vertex, at offset. For 10 points and 4
                    // vertices, two polygons use points 0-3 and 4-7.
                    case RenderPrimitive.PrimitiveKind.Polygons:
                        {
                            int polygonCount = primitive.Points.Count / primitive.VerticesPerPolygon;
                            int offset = 0;
                            PointF[] polygon = new PointF[primitive.VerticesPerPolygon];
                            PointF[] allPoints = primitive.Points.ToArray();
                            for (int index = 0; index < polygonCount; index++)
                            {
                                Array.Copy(allPoints, offset, polygon, 0, primitive.VerticesPerPolygon);
                                if (0 < primitive.Colors.Count)
                                { m_graphics.FillPolygon(new SolidBrush(primitive.Colors[offset]), polygon); }
                                else
                                { m_graphics.FillPolygon(primitive.Brush, polygon); }
                                offset += primitive.VerticesPerPolygon;
                            }
                        }
                        break;
                }
            }
            else if (m_svg != null && m_target == ExportTarget.SvgFile)
            {
                // SVG branch: rectangles and triangles use the primitive's brush rather than
                // per-point colors, and lines are passed on without client-area clipping.
                int count = primitive.Points.Count;
                switch (primitive.Kind)
                {
                    case RenderPrimitive.PrimitiveKind.Ellipses:
                        for (int index = 0; index < count; index++)
                        {
                            m_svg.FillEllipse(primitive.Brush, primitive.Points[index].X - primitive.Width / 2f, primitive.Points[index].Y - primitive.Height / 2f, primitive.Width, primitive.Height);
                        }
                        break;

                    case RenderPrimitive.PrimitiveKind.ColoredEllipses:
                        {
                            SolidBrush brush = new SolidBrush(primitive.Colors[0]);
                            for (int index = 0; index < count; index++)
                            {
                                brush.Color = primitive.Colors[index];
                                m_svg.FillEllipse(brush, primitive.Points[index].X - primitive.Width / 2f, primitive.Points[index].Y - primitive.Height / 2f, primitive.Width, primitive.Height);
                            }
                        }
                        break;

                    // Segments are drawn from the raw point pairs, without clipping to the client
                    // area.
                    case RenderPrimitive.PrimitiveKind.LineSegments:
                        for (int index = 0; index < count; index += 2)
                        { m_svg.DrawLine(primitive.Pen, primitive.Points[index], primitive.Points[index + 1]); }
                        break;

                    case RenderPrimitive.PrimitiveKind.LineStrip:
                        m_svg.DrawLines(primitive.Pen, primitive.Points.ToArray());
                        break;

                    case RenderPrimitive.PrimitiveKind.Rectangles:
                        for (int index = 0; index < count; index += 2)
                        {
                            float width = Math.Abs(primitive.Points[index + 1].X - primitive.Points[index].X);
                            float height = Math.Abs(primitive.Points[index + 1].Y - primitive.Points[index].Y);
                            m_svg.FillRectangle(primitive.Brush, new RectangleF(primitive.Points[index].X, primitive.Points[index].Y, width, height));
                        }
                        break;

                    // Same triple walk as the GDI+ branch, filled with the primitive's brush.
                    case RenderPrimitive.PrimitiveKind.Triangles:
                        {
                            PointF[] triangle = new PointF[3];
                            int index = 0;
                            while (index < count - 1)
                            {
                                triangle[0] = primitive.Points[index++];
                                triangle[1] = primitive.Points[index++];
                                triangle[2] = primitive.Points[index++];
                                m_svg.FillPolygon(primitive.Brush, triangle);
                            }
                        }
                        break;

                    case RenderPrimitive.PrimitiveKind.Polygon:
                        m_svg.FillPolygon(primitive.Brush, primitive.Points.ToArray());
                        break;
                }
            }

            // A primitive is drawn once. Its brush is released and cleared here, so callers do not
            // dispose it themselves.
            primitive.Brush.Dispose();
            primitive.Brush = null;
        }

        /// <summary>Clips a polyline to the client area and removes repeated points</summary>
        private static List<PointF> ClipPolyline(List<PointF> points, int width, int height)
        {
            // Clips each consecutive pair of points. keepDirection keeps every clipped piece in
            // its source segment's start-to-end order, so the pieces chain in path order.
            int count = points.Count;
            List<PointF> segments = new List<PointF>(count);
            for (int index = 0, last = count - 1; index < last; index++)
            { ClipSegment(segments, width, height, points[index], points[index + 1], true); }

            count = segments.Count;
            // Fewer than two surviving points means none of the strip is visible, and the caller
            // gets null here rather than an empty list.
            if (count < 2) return null;

            // Adjacent pieces share endpoints, so a point equal to the last kept one is dropped:
            // three inside points A, B, C clip to A, B, B, C and come out as A, B, C. Only the
            // last kept point is compared, so equal points that are not adjacent stay.
            List<PointF> result = new List<PointF>(count);
            result.Add(segments[0]);
            int lastIndex = 0;
            for (int index = 1; index < count; index++)
            {
                if (result[lastIndex].X == segments[index].X && result[lastIndex].Y == segments[index].Y)
                { continue; }

                result.Add(segments[index]);
                lastIndex++;
            }

            return result;
        }

        /// <summary>Clips separate line segments (point pairs) to the client area</summary>
        private static List<PointF> ClipLineSegments(List<PointF> points, int width, int height)
        {
            // An odd point count cannot be split into pairs and yields an empty list. Otherwise
            // each pair is clipped without direction control, since separate segments are drawn
            // independently.
            int count = points.Count;
            List<PointF> result = new List<PointF>(count);
            if (count % 2 == 0)
            {
                for (int index = 0; index < count; index += 2)
                { ClipSegment(result, width, height, points[index], points[index + 1], false); }
            }
            return result;
        }

        /// <summary>
        /// Appends either nothing or two points to output: the part of the segment from start to
        /// end that lies inside the rectangle from (0,0) to (width,height), edges included.
        /// </summary>
        private static void ClipSegment(List<PointF> output, int width, int height, PointF start, PointF end, bool keepDirection)
        {
            // Both ends are inside, so the segment is kept unchanged.
            if (0f <= start.X && start.X <= width && 0f <= end.X && end.X <= width && 0f <= start.Y && start.Y <= height && 0f <= end.Y && end.Y <= height)
            {
                output.Add(start);
                output.Add(end);
                return;
            }

            // Both ends lie beyond the same side, so nothing is visible and nothing is added.
            // Segments that pass outside a corner are not caught here and go on to the checks
            // below.
            if (start.X < 0f && end.X < 0f) return;
            if (start.Y < 0f && end.Y < 0f) return;
            if (width < start.X && width < end.X) return;
            if (height < start.Y && height < end.Y) return;

            PointF clippedStart, clippedEnd;

            // Vertical segment
            if (start.X == end.X)
            {
                // Vertical case: an end beyond the top or bottom edge is moved onto that edge, and
                // the other end is clamped too if it lies past the opposite edge. With height 50,
                // (10,10)-(10,80) becomes (10,10)-(10,50). Start and end keep their roles, so the
                // direction is preserved.
                if (start.Y < 0f && start.Y < end.Y)
                {
                    clippedStart = new PointF(start.X, 0f);
                    clippedEnd = height < end.Y ? new PointF(end.X, height) : new PointF(end.X, end.Y);
                }
                else if (end.Y < 0f && end.Y < start.Y)
                {
                    clippedEnd = new PointF(end.X, 0f);
                    clippedStart = height < start.Y ? new PointF(start.X, height) : new PointF(start.X, start.Y);
                }
                else if (height < start.Y && end.Y < start.Y)
                {
                    clippedStart = new PointF(start.X, height);
                    clippedEnd = end.Y < 0f ? new PointF(end.X, 0f) : new PointF(end.X, end.Y);
                }
                else if (height < end.Y && start.Y < end.Y)
                {
                    clippedEnd = new PointF(end.X, height);
                    clippedStart = start.Y < 0f ? new PointF(start.X, 0f) : new PointF(start.X, start.Y);
                }
                else
                {
                    clippedStart = new PointF(start.X, start.Y);
                    clippedEnd = new PointF(end.X, end.Y);
                }

                output.Add(clippedStart);
                output.Add(clippedEnd);
                return;
            }

            // Horizontal segment
            if (start.Y == end.Y)
            {
                // Horizontal case, mirroring the vertical one. With width 100, (-20,5)-(150,5)
                // becomes (0,5)-(100,5).
                if (start.X < 0f && start.X < end.X)
                {
                    clippedStart = new PointF(0f, start.Y);
                    clippedEnd = width < end.X ? new PointF(width, end.Y) : new PointF(end.X, end.Y);
                }
                else if (end.X < 0f && end.X < start.X)
                {
                    clippedEnd = new PointF(0f, end.Y);
                    clippedStart = width < start.X ? new PointF(width, start.Y) : new PointF(start.X, start.Y);
                }
                else if (width < start.X && end.X < start.X)
                {
                    clippedStart = new PointF(width, start.Y);
                    clippedEnd = end.X < 0f ? new PointF(0f, end.Y) : new PointF(end.X, end.Y);
                }
                else if (width < end.X && start.X < end.X)
                {
                    clippedEnd = new PointF(width, end.Y);
                    clippedStart = start.X < 0f ? new PointF(0f, start.Y) : new PointF(start.X, start.Y);
                }
                else
                {
                    clippedStart = new PointF(start.X, start.Y);
                    clippedEnd = new PointF(end.X, end.Y);
                }

                output.Add(clippedStart);
                output.Add(clippedEnd);
                return;
            }

            // Sloped segment: intersect with the client area border
            PointFloat[] border = new PointFloat[5]
            {
                new PointFloat(0f, height),
                new PointFloat(0f, 0f),
                new PointFloat(width, 0f),
                new PointFloat(width, height),
                new PointFloat(0f, height)
            };
            PointFloat from = new PointFloat(start.X, start.Y);
            PointFloat to = new PointFloat(end.X, end.Y);
            List<PointFloat> intersections = new List<PointFloat>(2);
            // The five border points close the rectangle, so edges 0 to 3 are its left, top, right
            // and bottom sides. Each edge from border[edge] to border[edge + 1] is tested against
            // the segment, and every hit is collected.
            for (int edge = 0; edge < 4; edge++)
            {
                PointFloat intersection;
                if (ChartTools.LineIntersection(from, to, border[edge], border[edge + 1], out intersection))
                { intersections.Add(intersection); }
            }

            // Direction of the source segment. The branches below compare it with candidate orders
            // of the clipped ends, within 0.1, to keep or swap them.
            double angle = ChartTools.CalcAngleOfLineVectorFloat(from, to);
            // Two hits: the segment enters and leaves the rectangle, so the part between the hits
            // is visible.
            if (2 == intersections.Count)
            {
                // With keepDirection the hits are ordered to match the source direction. If the
                // angle from the first hit to the second differs from the source angle by 0.1 or
                // more, the pair is swapped.
                if (keepDirection)
                {
                    double clippedAngle = ChartTools.CalcAngleOfLineVectorFloat(intersections[0], intersections[1]);
                    if (Math.Abs(angle - clippedAngle) < 0.1)
                    {
                        output.Add(new PointF(intersections[0].X, intersections[0].Y));
                        output.Add(new PointF(intersections[1].X, intersections[1].Y));
                        return;
                    }

                    output.Add(new PointF(intersections[1].X, intersections[1].Y));
                    output.Add(new PointF(intersections[0].X, intersections[0].Y));
                    return;
                }

                output.Add(new PointF(intersections[0].X, intersections[0].Y));
                output.Add(new PointF(intersections[1].X, intersections[1].Y));
                return;
            }

            // One hit: it is paired with start when start is inside the rectangle and with end
            // otherwise. With no hit, or more than two, nothing is added.
            if (1 == intersections.Count)
            {
                PointF crossing = new PointF(intersections[0].X, intersections[0].Y);
                // Start inside: the angle from start to the hit is compared with the source angle
                // to choose the order of start and hit.
                if (0f <= start.X && start.X <= width && 0f <= start.Y && start.Y <= height)
                {
                    double startAngle = ChartTools.CalcAngleOfLineVectorFloat(from, intersections[0]);
                    if (Math.Abs(angle - startAngle) < 0.1)
                    {
                        output.Add(start);
                        output.Add(crossing);
                        return;
                    }

                    output.Add(crossing);
                    output.Add(start);
                    return;
                }

                // Start outside: end and the hit are paired, and the angle from end to the hit
                // chooses their order.
                double endAngle = ChartTools.CalcAngleOfLineVectorFloat(to, intersections[0]);
                if (Math.Abs(angle - endAngle) < 0.1)
                {
                    output.Add(end);
                    output.Add(crossing);
                    return;
                }

                output.Add(crossing);
                output.Add(end);
            }
        }

        /// <summary>Creates a clipped line primitive with the pen of the line style</summary>
        internal RenderPrimitive CreateLine(PointFloat[] points, bool segments, LineStyle style, bool roundCaps)
        {
            // Fewer than two points cannot make a line, so null is returned.
            if (points == null || points.Length < 2) return null;

            // segments selects separate point pairs (LineSegments) instead of one connected strip
            // (LineStrip), which also picks the clipping helper below.
            RenderPrimitive primitive = new RenderPrimitive(segments ? RenderPrimitive.PrimitiveKind.LineSegments : RenderPrimitive.PrimitiveKind.LineStrip);
            primitive.Pen = new Pen(style.m_color);
            primitive.Pen.Width = style.m_fWidth;
            // Custom until the pattern switch below sets a dash pattern or switches to Solid.
            primitive.Pen.DashStyle = DashStyle.Custom;

            // Round caps and joins, or flat caps with clipped miter joins.
            if (roundCaps)
            {
                primitive.Pen.EndCap = LineCap.Round;
                primitive.Pen.StartCap = LineCap.Round;
                primitive.Pen.LineJoin = LineJoin.Round;
            }
            else
            {
                primitive.Pen.EndCap = LineCap.Flat;
                primitive.Pen.StartCap = LineCap.Flat;
                primitive.Pen.LineJoin = LineJoin.MiterClipped;
            }

            // Dash lengths come from the pattern scale and, for Dot, from the line width. With
            // pattern scale 3, Dash gives {6, 6}, DashDot {6, 3, 3, 3} and SmallDot {3, 3}; Dot
            // with width 2 gives {2, 6}.
            switch (style.m_enumPattern)
            {
                case LinePattern.Solid:
                    primitive.Pen.DashStyle = DashStyle.Solid;
                    break;

                case LinePattern.Dash:
                    primitive.Pen.DashPattern = new float[] { style.m_iPatternScale * 2, style.m_iPatternScale * 2 };
                    break;

                case LinePattern.DashDot:
                    primitive.Pen.DashPattern = new float[] { style.m_iPatternScale * 2, style.m_iPatternScale, style.m_iPatternScale, style.m_iPatternScale };
                    break;

                case LinePattern.Dot:
                    primitive.Pen.DashPattern = new float[] { style.m_fWidth, style.m_fWidth * style.m_iPatternScale };
                    break;

                case LinePattern.SmallDot:
                    primitive.Pen.DashPattern = new float[] { style.m_iPatternScale, style.m_iPatternScale };
                    break;
            }

            // Converts the points to PointF for the clipping helpers.
            int count = points.Length;
            List<PointF> linePoints = new List<PointF>(count);
            for (int index = 0; index < count; index++)
            { linePoints.Add(new PointF(points[index].X, points[index].Y)); }

            // Points are clipped to the host client area. Segments give a list that may be empty,
            // while a strip gives null when nothing is visible; that null makes this method return
            // null.
            if (segments)
            { linePoints = ClipLineSegments(linePoints, m_settings.Host.ClientWidth, m_settings.Host.ClientHeight); }
            else
            { linePoints = ClipPolyline(linePoints, m_settings.Host.ClientWidth, m_settings.Host.ClientHeight); }

            if (linePoints != null)
            {
                primitive.AddPoints(linePoints);
                return primitive;
            }

            return null;
        }

        /// <summary>
        /// Fills the whole surface with the color given as a packed ARGB integer, on whichever
        /// surfaces exist.
        /// </summary>
        internal void Clear(int argb)
        {
            if (m_graphics != null)
            { m_graphics.Clear(Color.FromArgb(argb)); }

            if (m_svg != null)
            { m_svg.Clear(Color.FromArgb(argb)); }
        }

        /// <summary>Creates a filled, optionally rotated rectangle with a solid or gradient brush</summary>
        internal RenderPrimitive CreateRectangle(RectangleF rect, double angle, Color color1, Color color2, double gradientAngle)
        {
            // Starts as a polygon; an unrotated rectangle is switched to the Rectangles kind
            // below.
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.Polygon);
            primitive.Pen = null;
            // Reduces the angle to the range (-360, 360). Any whole multiple of 360, positive or
            // negative, ends at zero and takes the unrotated path.
            angle %= 360d;

            PointFloat[] corners;
            // Unrotated: the rectangle is stored as its top-left and bottom-right corners, which
            // Draw and AddToPath read as a pair.
            if (angle % 360d == 0d)
            {
                corners = new PointFloat[2];
                primitive.Kind = RenderPrimitive.PrimitiveKind.Rectangles;
                corners[0] = new PointFloat(rect.Location.X, rect.Location.Y);
                corners[1] = new PointFloat(rect.Right, rect.Bottom);

                // Two different colors make a linear gradient across rect at the negated
                // gradientAngle, with a two-stop blend from color1 at 0 to color2 at 1. Equal
                // colors give a solid brush.
                if (color1 != color2)
                {
                    LinearGradientBrush brush = new LinearGradientBrush(rect, color1, color2, -(float)gradientAngle);
                    ColorBlend blend = new ColorBlend(2);
                    blend.Colors = new Color[] { color1, color2 };
                    blend.Positions = new float[] { 0f, 1f };
                    brush.InterpolationColors = blend;
                    primitive.Brush = brush;
                }
                else
                {
                    primitive.Brush = new SolidBrush(color1);
                }
            }
            else
            {
                // Rotated: the four corners are built around (0,0), rotated by the negated angle
                // in radians, and moved to the rectangle's center, so the rotation pivots on the
                // center.
                corners = new PointFloat[4];
                float left = -rect.Width / 2f;
                float top = -rect.Height / 2f;
                float right = rect.Width / 2f;
                float bottom = rect.Height / 2f;
                angle = -MathRoutines.DegreesAsRadians(angle);
                corners[0] = ChartTools.Rotate(new PointFloat(left, top), angle);
                corners[1] = ChartTools.Rotate(new PointFloat(right, top), angle);
                corners[2] = ChartTools.Rotate(new PointFloat(right, bottom), angle);
                corners[3] = ChartTools.Rotate(new PointFloat(left, bottom), angle);

                // For rect (10,20,40,10) the center is (30,25), so a corner that rotates to
                // (-5,-20) ends at (25,5).
                float centerX = rect.Left + rect.Width / 2f;
                float centerY = rect.Top + rect.Height / 2f;
                for (int index = 0; index < 4; index++)
                {
                    corners[index].X = corners[index].X + centerX;
                    corners[index].Y = corners[index].Y + centerY;
                }

                // The gradient spans the axis-aligned bounds of the rotated corners.
                if (color1 != color2)
                {
                    float minX = Math.Min(corners[0].X, corners[1].X);
                    minX = Math.Min(minX, corners[2].X);
                    minX = Math.Min(minX, corners[3].X);
                    float maxX = Math.Max(corners[0].X, corners[1].X);
                    maxX = Math.Max(maxX, corners[2].X);
                    maxX = Math.Max(maxX, corners[3].X);
                    float minY = Math.Min(corners[0].Y, corners[1].Y);
                    minY = Math.Min(minY, corners[2].Y);
                    minY = Math.Min(minY, corners[3].Y);
                    float maxY = Math.Max(corners[0].Y, corners[1].Y);
                    maxY = Math.Max(maxY, corners[2].Y);
                    maxY = Math.Max(maxY, corners[3].Y);

                    RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
                    // angle now holds the negated radians, so its degree value is minus the input.
                    // A rectangle at 30 degrees gets a brush angle of 90 - 30 = 60.
                    float brushAngle = 90f + (float)MathRoutines.RadiansAsDegrees(angle);
                    LinearGradientBrush brush = new LinearGradientBrush(bounds, color1, color2, brushAngle);
                    ColorBlend blend = new ColorBlend(2);
                    blend.Colors = new Color[] { color1, color2 };
                    blend.Positions = new float[] { 0f, 1f };
                    brush.InterpolationColors = blend;
                    primitive.Brush = brush;
                }
                else
                {
                    primitive.Brush = new SolidBrush(color1);
                }
            }

            primitive.AddPoints(corners);
            return primitive;
        }

        /// <summary>
        /// origin is the anchor point inside the rectangle, as fractions of its size, placed on
        /// position; X counts from the left and Y from the bottom. For width 40, height 20, origin
        /// (0,0) and position (100,50): offset (20,-10), left 0 and top -20, so the rectangle is
        /// (100,30,40,20) with its bottom-left corner on the position. Origin (0.5,0.5) centers it.
        /// The rotation angle also serves as the gradient angle.
        /// </summary>
        internal RenderPrimitive CreateRectangle(PointFloat origin, PointFloat position, float width, float height, float angle, Color color1, Color color2)
        {
            float offsetX = (0.5f - origin.X) * width;
            float offsetY = (origin.Y - 0.5f) * height;
            float left = -width / 2f + offsetX;
            float top = -height / 2f + offsetY;
            return this.CreateRectangle(new RectangleF(left + position.X, top + position.Y, width, height), angle, color1, color2, angle);
        }

        /// <summary>Draws rotated, aligned text items</summary>
        internal void DrawTexts(IEnumerable<TextItem> items)
        {
            // A null sequence draws nothing.
            if (items == null) return;

            foreach (TextItem item in items)
            {
                Brush brush = new SolidBrush(item.Color);
                // MeasureText applies TextScaleFactor itself, so the unscaled item font is passed
                // here.
                SizeF size = this.MeasureText(item.Text, item.Font);
                float width = size.Width;
                float height = size.Height;
                double angle = MathRoutines.DegreesAsRadians(item.Angle);

                // The corners of the text box around (0,0), rotated by the item angle, give the
                // rotated box's extents used for alignment.
                PointFloat[] corners = new PointFloat[4];
                corners[0] = ChartTools.Rotate(new PointFloat(-width / 2f, -height / 2f), angle);
                corners[1] = ChartTools.Rotate(new PointFloat(width / 2f, -height / 2f), angle);
                corners[2] = ChartTools.Rotate(new PointFloat(width / 2f, height / 2f), angle);
                corners[3] = ChartTools.Rotate(new PointFloat(-width / 2f, height / 2f), angle);

                float maxX = float.MinValue;
                float minX = float.MaxValue;
                float maxY = float.MinValue;
                float minY = float.MaxValue;
                for (int index = 0; index < corners.Length; index++)
                {
                    if (corners[index].X > maxX) maxX = corners[index].X;
                    if (corners[index].X < minX) minX = corners[index].X;
                    if (corners[index].Y > maxY) maxY = corners[index].Y;
                    if (corners[index].Y < minY) minY = corners[index].Y;
                }

                // Near shifts the rotated box so its far side (maxX or maxY) lies on the position,
                // Far puts its near side there, and any other alignment centers it. For unrotated
                // text 40 wide, Near gives shiftX -20 so the text ends at the position, and Far
                // gives +20 so it starts there.
                float shiftX = 0f;
                float shiftY = 0f;
                if (item.HorizontalAlignment == Alignment.Near)
                { shiftX = -maxX; }
                else if (item.HorizontalAlignment == Alignment.Far)
                { shiftX = -minX; }

                if (item.VerticalAlignment == Alignment.Near)
                { shiftY = -maxY; }
                else if (item.VerticalAlignment == Alignment.Far)
                { shiftY = -minY; }

                // A temporary scaled font is created when the chart scales text and is disposed
                // after drawing; the item's own font is left untouched.
                Font font = item.Font;
                if (this.m_chart.TextScaleFactor != 1f)
                { font = new Font(item.Font.FontFamily, item.Font.Size * this.m_chart.TextScaleFactor, item.Font.Style, item.Font.Unit, item.Font.GdiCharSet, item.Font.GdiVerticalFont); }

                // The text is drawn centered on (0,0) in local space. The transform rotates by the
                // negated angle first and then moves that origin to the shifted position, so the
                // rotation pivots on the text center. The previous transform is restored
                // afterwards.
                if (m_target == ExportTarget.SvgFile)
                {
                    Matrix transform = m_svg.Transform;
                    m_svg.RotateTransform((float)(-item.Angle));
                    m_svg.TranslateTransform(item.Position.X + shiftX, item.Position.Y + shiftY, MatrixOrder.Append);
                    m_svg.DrawString(item.Text, font, brush, new RectangleF(-width / 2f, -height / 2f, width, height));
                    m_svg.Transform = transform;
                }
                else
                {
                    Matrix transform = m_graphics.Transform;
                    m_graphics.RotateTransform((float)(-item.Angle));
                    m_graphics.TranslateTransform(item.Position.X + shiftX, item.Position.Y + shiftY, MatrixOrder.Append);
                    m_graphics.DrawString(item.Text, font, brush, new PointF(-width / 2f, -height / 2f));
                    m_graphics.Transform = transform;
                }

                if (this.m_chart.TextScaleFactor != 1f)
                { font.Dispose(); }
            }
        }

        /// <summary>
        /// Returns the last rectangle given to SetClipRectangle, not the live clip of the surface.
        /// </summary>
        internal RectangleF GetClipRectangle()
        {
            return m_clipRectangle;
        }

        /// <summary>
        /// Stores the rectangle and applies it to the GDI+ surface, or to the SVG builder when
        /// there is no GDI+ surface. RectangleF.Empty removes the clip instead.
        /// </summary>
        internal void SetClipRectangle(RectangleF rect)
        {
            m_clipRectangle = rect;
            if (rect == RectangleF.Empty)
            {
                if (m_graphics != null)
                {
                    m_graphics.ResetClip();
                    return;
                }

                if (m_svg != null)
                { m_svg.ResetClip(); }
            }
            else
            {
                if (m_graphics != null)
                {
                    // SetClip with a rectangle replaces the current clip, so a region set before
                    // by ApplyClipRegion or ExcludeClipRegion is dropped.
                    m_graphics.SetClip(m_clipRectangle);
                    return;
                }

                if (m_svg != null)
                { m_svg.SetClip(m_clipRectangle); }
            }
        }

        internal void FillRectangle(RectangleF rect, Color color)
        {
            // Fills an axis-aligned rectangle at once: angle 0 and one color give a Rectangles
            // primitive with a solid brush.
            Draw(this.CreateRectangle(rect, 0d, color, color, 0d));
        }

        /// <summary>Draws the inner or outer border of a rotated rectangle</summary>
        internal Rectangle DrawBorder(RectangleF rect, PointFloat origin, double angle, BorderType borderType, float borderWidth, Color color1, Color color2)
        {
            Rectangle result = Rectangle.Empty;
            // With neither a GDI+ surface nor an SVG builder there is nothing to draw on.
            if (this.m_graphics == null && this.m_svg == null) return result;

            float width = rect.Width;
            float height = rect.Height;
            // center is the rectangle's middle. The ring is built around (0,0) and moved there by
            // the transform below.
            PointF center = new PointF(rect.X + width / 2f, rect.Y + height / 2f);

            PointF[] body = new PointF[4];
            // For a non-centered origin, or an angle that is not a multiple of 90, the body
            // corners are placed relative to the origin fraction; otherwise they are centered.
            // With origin (0.5,0.5) both formulas give the same corners.
            if (origin.X != 0.5f || origin.Y != 0.5f || angle % 90d != 0d)
            {
                body[0] = new PointF(-origin.X * width, -origin.Y * height);
                body[1] = new PointF((1f - origin.X) * width, -origin.Y * height);
                body[2] = new PointF((1f - origin.X) * width, (1f - origin.Y) * height);
                body[3] = new PointF(-origin.X * width, (1f - origin.Y) * height);
            }
            else
            {
                body[0] = new PointF(-width / 2f, -height / 2f);
                body[1] = new PointF(width / 2f, -height / 2f);
                body[2] = new PointF(width / 2f, height / 2f);
                body[3] = new PointF(-width / 2f, height / 2f);
            }

            PointF[] outer = null;
            PointF[] inner = null;
            // Inner borders are inset from the body by borderWidth and outer borders outset; a
            // zero or negative width builds neither ring. For a 100 by 40 body with an inner width
            // of 2, the inner corners are (-48,-18), (48,-18), (48,18) and (-48,18).
            if (borderType == BorderType.Inner && borderWidth > 0f)
            {
                inner = new PointF[4];
                inner[0] = new PointF(body[0].X + borderWidth, body[0].Y + borderWidth);
                inner[1] = new PointF(body[1].X - borderWidth, body[1].Y + borderWidth);
                inner[2] = new PointF(body[2].X - borderWidth, body[2].Y - borderWidth);
                inner[3] = new PointF(body[3].X + borderWidth, body[3].Y - borderWidth);
            }
            else if (borderType == BorderType.Outer && borderWidth > 0f)
            {
                outer = new PointF[4];
                outer[0] = new PointF(body[0].X - borderWidth, body[0].Y - borderWidth);
                outer[1] = new PointF(body[1].X + borderWidth, body[1].Y - borderWidth);
                outer[2] = new PointF(body[2].X + borderWidth, body[2].Y + borderWidth);
                outer[3] = new PointF(body[3].X - borderWidth, body[3].Y + borderWidth);
            }

            // Eight triangles per ring: four sides of two triangles each, 24 vertices.
            int triangleCount = 0;
            if (outer != null) triangleCount += 8;
            if (inner != null) triangleCount += 8;

            PointF[] triangles = new PointF[triangleCount * 3];
            int index = 0;
            PointF[] innerEdge = null;
            PointF[] outerEdge = null;
            // The band lies between innerEdge and outerEdge: inner and body for Inner, body and
            // outer for Outer. Without an outer edge no triangles are added, and the method
            // returns below.
            if (borderType == BorderType.Inner && borderWidth > 0f)
            {
                innerEdge = inner;
                outerEdge = body;
            }
            else if (borderType == BorderType.Outer)
            {
                innerEdge = body;
                outerEdge = outer;
            }
            else
            {
                innerEdge = body;
            }

            // Each side is a quad between the outer and inner edge, split into two triangles.
            // Corners are indexed top-left, top-right, bottom-right, bottom-left.
            if (outerEdge != null)
            {
                // Top
                triangles[index++] = outerEdge[0];
                triangles[index++] = innerEdge[1];
                triangles[index++] = innerEdge[0];
                triangles[index++] = outerEdge[0];
                triangles[index++] = outerEdge[1];
                triangles[index++] = innerEdge[1];
                // Right
                triangles[index++] = innerEdge[1];
                triangles[index++] = outerEdge[1];
                triangles[index++] = innerEdge[2];
                triangles[index++] = outerEdge[1];
                triangles[index++] = outerEdge[2];
                triangles[index++] = innerEdge[2];
                // Bottom
                triangles[index++] = outerEdge[2];
                triangles[index++] = innerEdge[3];
                triangles[index++] = innerEdge[2];
                triangles[index++] = outerEdge[2];
                triangles[index++] = outerEdge[3];
                triangles[index++] = innerEdge[3];
                // Left
                triangles[index++] = outerEdge[0];
                triangles[index++] = innerEdge[0];
                triangles[index++] = outerEdge[3];
                triangles[index++] = innerEdge[0];
                triangles[index++] = innerEdge[3];
                triangles[index++] = outerEdge[3];
            }

            if (triangles.Length == 0) return result;

            // The band is rotated by the negated angle about (0,0) and then moved to center. Draw
            // does not touch the transform, so the previous one is saved and restored around the
            // call. The border is filled with color1.
            if (m_target == ExportTarget.SvgFile)
            {
                Matrix transform = this.m_svg.Transform;
                this.m_svg.RotateTransform((float)(-angle));
                this.m_svg.TranslateTransform(center.X, center.Y, MatrixOrder.Append);
                Draw(CreateTriangles(triangles, color1, true));
                this.m_svg.Transform = transform;
            }
            else
            {
                Matrix transform = this.m_graphics.Transform;
                this.m_graphics.RotateTransform((float)(-angle));
                this.m_graphics.TranslateTransform(center.X, center.Y, MatrixOrder.Append);
                Draw(CreateTriangles(triangles, color1, true));
                this.m_graphics.Transform = transform;
            }

            return result;
        }

        /// <summary>Creates point marker primitives for the shape of the style</summary>
        internal RenderPrimitive CreatePointShapes(PointFloat[] points, PointShapeStyle style)
        {
            // Starts as an ellipse primitive with a solid brush of color1. Each shape branch below
            // changes the kind as needed and adds the points.
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.Ellipses);
            primitive.Brush = new SolidBrush(style.m_color1);

            if (style.m_enumShape == Shape.Circle)
            {
                float borderWidth = style.m_fBorderWidth;
                // Without a border a circle is one ellipse per point, sized by the style's width
                // and height.
                if (borderWidth <= 0f)
                {
                    primitive.Brush = new SolidBrush(style.m_color1);
                    primitive.Width = style.m_fWidth;
                    primitive.Height = style.m_fHeight;
                    primitive.AddPoints(points);
                }
                else
                {
                    // A bordered circle is tessellated into triangles: the border ring first, then
                    // the fill. CreateCircleBorder returns the unit circle it used, and
                    // CreateCircleFill reuses it, so fill and border come from the same outline.
                    primitive.Kind = RenderPrimitive.PrimitiveKind.Triangles;
                    Color[] fillColors = new Color[] { style.m_color1, style.m_color1, style.m_color1 };
                    Color[] borderColors = new Color[] { style.m_colorBorder, style.m_colorBorder, style.m_colorBorder };

                    SharpDX.Vector2[] unitCircle;
                    ColoredVertex[] borderVertices = ShapeTessellator.CreateCircleBorder(points, style, borderWidth, out unitCircle);
                    PointFloat[] triangle = new PointFloat[3];
                    // Every vertex triple is copied as one triangle with three equal colors; Draw
                    // uses each triangle's third color.
                    for (int t = 0; t < borderVertices.Length / 3; t++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            triangle[k].X = borderVertices[t * 3 + k].X;
                            triangle[k].Y = borderVertices[t * 3 + k].Y;
                        }
                        primitive.AddPoints(triangle, borderColors);
                    }

                    ColoredVertex[] fillVertices = ShapeTessellator.CreateCircleFill(points, style, unitCircle);
                    for (int t = 0; t < fillVertices.Length / 3; t++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            triangle[k].X = fillVertices[t * 3 + k].X;
                            triangle[k].Y = fillVertices[t * 3 + k].Y;
                        }
                        primitive.AddPoints(triangle, fillColors);
                    }
                }
            }
            else if (style.m_enumShape == Shape.Rectangle)
            {
                // An unrotated rectangle uses axis-aligned Rectangles. Each point gets one fill
                // rectangle and, with a border of at least one whole pixel, four border strips.
                // Each is stored as a corner pair with two colors, so Draw indexes Colors in step
                // with the points.
                if (style.m_fAngle % 360f == 0f)
                {
                    primitive.Kind = RenderPrimitive.PrimitiveKind.Rectangles;
                    int count = points.Length;
                    float halfWidth = style.m_fWidth / 2f;
                    float halfHeight = style.m_fHeight / 2f;
                    // The border width is truncated to whole pixels, so a width of 0.8 draws no
                    // border.
                    int border = (int)style.m_fBorderWidth;

                    for (int p = 0; p < count; p++)
                    {
                        // Edges are snapped to integers around the outer box. For point
                        // (10.7,20.2), size 6 by 4 and border 1: left 6, top 17, right 14 and
                        // bottom 23, and the fill is (7,18,6,4).
                        int left = (int)(points[p].X - halfWidth - border);
                        int top = (int)(points[p].Y - halfHeight - border);
                        int right = (int)(left + halfWidth * 2f + border * 2);
                        int bottom = (int)(top + halfHeight * 2f + border * 2);
                        int outerWidth = right - left;
                        int outerHeight = bottom - top;

                        RectangleF area = new RectangleF(left + border, top + border, right - left - border * 2, bottom - top - border * 2);
                        Color[] colors = new Color[] { style.m_color1, style.m_color1 };
                        primitive.AddPoints(new PointFloat[] { new PointFloat(area.Left, area.Top), new PointFloat(area.Right, area.Bottom) }, colors);

                        if (0 < border)
                        {
                            colors[0] = style.m_colorBorder;
                            colors[1] = style.m_colorBorder;

                            // For that example the strips are top (6,17,8,1), right (13,18,1,4),
                            // bottom (6,22,8,1) and left (6,18,1,4). Top and bottom span the full
                            // outer width, and the side strips fill the gap between them.
                            area = new RectangleF(left, top, outerWidth, border);
                            primitive.AddPoints(new PointFloat[] { new PointFloat(area.Left, area.Top), new PointFloat(area.Right, area.Bottom) }, colors);

                            area = new RectangleF(right - border, top + border, border, outerHeight - border * 2);
                            primitive.AddPoints(new PointFloat[] { new PointFloat(area.Left, area.Top), new PointFloat(area.Right, area.Bottom) }, colors);

                            area = new RectangleF(left, bottom - border, outerWidth, border);
                            primitive.AddPoints(new PointFloat[] { new PointFloat(area.Left, area.Top), new PointFloat(area.Right, area.Bottom) }, colors);

                            area = new RectangleF(left, top + border, border, outerHeight - border * 2f);
                            primitive.AddPoints(new PointFloat[] { new PointFloat(area.Left, area.Top), new PointFloat(area.Right, area.Bottom) }, colors);
                        }
                    }
                }
                else
                {
                    // A rotated rectangle becomes quads of four vertices each, rotated by the
                    // negated style angle in radians.
                    primitive.Kind = RenderPrimitive.PrimitiveKind.Polygons;
                    int count = points.Length;
                    float halfWidth = style.m_fWidth / 2f;
                    float halfHeight = style.m_fHeight / 2f;
                    float borderWidth = style.m_fBorderWidth;
                    double angle = MathRoutines.DegreesAsRadians(-style.m_fAngle);

                    // Offsets around the point: 0-3 are the fill corners, 4-7 the outer border
                    // corners, and 8-11 the fill corners widened sideways by the border but kept
                    // at the fill's top and bottom.
                    PointFloat[] offsets = new PointFloat[12]
                    {
                        ChartTools.Rotate(new PointFloat(-halfWidth, -halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(halfWidth, -halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(halfWidth, halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(-halfWidth, halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(-halfWidth - borderWidth, -halfHeight - borderWidth), angle),
                        ChartTools.Rotate(new PointFloat(halfWidth + borderWidth, -halfHeight - borderWidth), angle),
                        ChartTools.Rotate(new PointFloat(halfWidth + borderWidth, halfHeight + borderWidth), angle),
                        ChartTools.Rotate(new PointFloat(-halfWidth - borderWidth, halfHeight + borderWidth), angle),
                        ChartTools.Rotate(new PointFloat(-halfWidth - borderWidth, -halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(halfWidth + borderWidth, -halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(halfWidth + borderWidth, halfHeight), angle),
                        ChartTools.Rotate(new PointFloat(-halfWidth - borderWidth, halfHeight), angle)
                    };

                    // Four border quads: top, right, bottom, left
                    int[] borderOrder = new int[] { 4, 5, 9, 8, 1, 9, 10, 2, 11, 10, 6, 7, 8, 0, 3, 11 };
                    // With those offsets, the top and bottom quads (4,5,9,8 and 11,10,6,7) span
                    // the full outer width, and the side quads (1,9,10,2 and 8,0,3,11) fill the
                    // gap between them, so the four bands meet without overlap.
                    PointFloat[] borderQuads = new PointFloat[16];
                    Color[] fillColors = new Color[] { style.m_color1, style.m_color1, style.m_color1, style.m_color1 };
                    Color[] borderColors = new Color[16];
                    for (int index = 0; index < 16; index++)
                    { borderColors[index] = style.m_colorBorder; }

                    primitive.VerticesPerPolygon = 4;
                    PointFloat[] quad = new PointFloat[4];
                    for (int p = 0; p < count; p++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            quad[k].X = points[p].X + offsets[k].X;
                            quad[k].Y = points[p].Y + offsets[k].Y;
                        }

                        // Without a border the quad is added without colors, so Draw fills it with
                        // the brush. With a border, the fill quad and its four border quads carry
                        // colors: 4 + 16 points per marker.
                        if (borderWidth <= 0f)
                        {
                            primitive.AddPoints(quad);
                        }
                        else
                        {
                            primitive.AddPoints(quad, fillColors);
                            for (int k = 0; k < 16; k++)
                            {
                                borderQuads[k].X = points[p].X + offsets[borderOrder[k]].X;
                                borderQuads[k].Y = points[p].Y + offsets[borderOrder[k]].Y;
                            }
                            primitive.AddPoints(borderQuads, borderColors);
                        }
                    }
                }
            }
            else if (style.m_enumShape == Shape.Triangle)
            {
                primitive.Kind = RenderPrimitive.PrimitiveKind.Triangles;
                int count = points.Length;

                // A plain triangle has its apex at the top center and its base corners at the
                // bottom, each rotated by the negated angle. Width 10, height 8 and angle 0 at
                // (50,50) give (45,54), (50,46) and (55,54); with screen y growing downward, the
                // apex points up.
                if (style.m_fBorderWidth <= 0f)
                {
                    float halfWidth = style.m_fWidth / 2f;
                    float halfHeight = style.m_fHeight / 2f;
                    double angle = MathRoutines.DegreesAsRadians(-style.m_fAngle);
                    PointFloat left = ChartTools.Rotate(new PointFloat(-halfWidth, halfHeight), angle);
                    PointFloat top = ChartTools.Rotate(new PointFloat(0f, -halfHeight), angle);
                    PointFloat right = ChartTools.Rotate(new PointFloat(halfWidth, halfHeight), angle);

                    for (int p = 0; p < count; p++)
                    {
                        primitive.AddPoints(new PointFloat[]
                        {
                            new PointFloat(points[p].X + left.X, points[p].Y + left.Y),
                            new PointFloat(points[p].X + top.X, points[p].Y + top.Y),
                            new PointFloat(points[p].X + right.X, points[p].Y + right.Y)
                        });
                    }
                }
                else
                {
                    // A bordered triangle uses SharpDX math. The up vector is rotated by (c + 1)
                    // times 120 degrees, giving three directions 120 degrees apart with the last
                    // one pointing up. Each direction is then scaled by the outer or inner size
                    // and rotated by the style angle.
                    int corners = 3;
                    SharpDX.Vector2 up = new SharpDX.Vector2(0f, -1f);
                    float borderWidth = style.m_fBorderWidth;
                    float scale = 0.63661975f;
                    SharpDX.Matrix outerScaling = SharpDX.Matrix.Scaling((style.m_fWidth + borderWidth * 2f) * scale, (style.m_fHeight + borderWidth * 2f) * scale, 0f);
                    SharpDX.Matrix innerScaling = SharpDX.Matrix.Scaling(style.m_fWidth * scale, style.m_fHeight * scale, 0f);
                    // The style angle is negated and converted from degrees to radians.
                    SharpDX.Matrix rotation = SharpDX.Matrix.RotationZ(-style.m_fAngle * 3.1415927f / 180f);
                    SharpDX.Vector2[] outer = new SharpDX.Vector2[corners];
                    SharpDX.Vector2[] inner = new SharpDX.Vector2[corners];

                    for (int c = 0; c < corners; c++)
                    {
                        SharpDX.Matrix cornerRotation = SharpDX.Matrix.RotationZ((c + 1) * 2f * 3.1415927f / corners);
                        outer[c] = SharpDX.Vector2.TransformCoordinate(up, cornerRotation);
                        // SharpDX multiplies row vectors, so outerScaling * rotation scales first
                        // and rotates second.
                        outer[c] = SharpDX.Vector2.TransformCoordinate(outer[c], outerScaling * rotation);
                        inner[c] = SharpDX.Vector2.TransformCoordinate(up, cornerRotation);
                        inner[c] = SharpDX.Vector2.TransformCoordinate(inner[c], innerScaling * rotation);
                    }

                    Color[] fillColors = new Color[] { style.m_color1, style.m_color1, style.m_color1 };
                    Color[] borderColors = new Color[18];
                    for (int index = 0; index < 18; index++)
                    { borderColors[index] = style.m_colorBorder; }

                    // Six triangles, 18 vertices, tile the band between the outer and inner
                    // triangles, and every vertex gets the border color.
                    SharpDX.Vector2[] borderOffsets = new SharpDX.Vector2[]
                    {
                        outer[0], inner[1], inner[0],
                        outer[0], outer[1], inner[1],
                        outer[0], inner[0], inner[2],
                        outer[0], inner[2], outer[2],
                        inner[2], inner[1], outer[1],
                        inner[2], outer[1], outer[2]
                    };

                    PointFloat[] triangle = new PointFloat[3];
                    PointFloat[] borderTriangles = new PointFloat[18];
                    // For each point the fill triangle is added first, then the border band.
                    for (int p = 0; p < count; p++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            triangle[k].X = points[p].X + inner[k].X;
                            triangle[k].Y = points[p].Y + inner[k].Y;
                        }
                        primitive.AddPoints(triangle, fillColors);

                        for (int k = 0; k < 18; k++)
                        {
                            borderTriangles[k].X = points[p].X + borderOffsets[k].X;
                            borderTriangles[k].Y = points[p].Y + borderOffsets[k].Y;
                        }
                        primitive.AddPoints(borderTriangles, borderColors);
                    }
                }
            }
            else
            {
                // Cross, cross-aim and flag shapes come from ShapeTessellator as colored
                // triangles, Bitmap draws the image, and any other shape falls back to an ellipse.
                primitive.Brush = new SolidBrush(style.m_color1);
                ColoredVertex[] vertices = null;

                if (style.m_enumShape == Shape.Cross)
                {
                    vertices = ShapeTessellator.CreateCross(points, style);
                }
                else if (style.m_enumShape == Shape.CrossAim)
                {
                    vertices = ShapeTessellator.CreateCrossAim(points, style);
                }
                else if (style.m_enumShape == Shape.Flag || style.m_enumShape == Shape.FlagLightning)
                {
                    vertices = ShapeTessellator.CreateFlag(points, style);
                }
                else if (style.m_enumShape == Shape.Bitmap)
                {
                    // The image is converted to 32-bit ARGB, and Draw centers it on each point at
                    // the style's size and angle.
                    primitive.Kind = RenderPrimitive.PrimitiveKind.Bitmaps;
                    primitive.Image = ChartTools.ConvertImageToFormat32bppArgb(style.m_bitmapImage);
                    primitive.Angle = style.m_fAngle;
                    primitive.Width = style.m_fWidth;
                    primitive.Height = style.m_fHeight;
                    primitive.AddPoints(points);
                }
                else
                {
                    // The ellipse fallback returns at once and skips the tessellation step below.
                    primitive.Kind = RenderPrimitive.PrimitiveKind.Ellipses;
                    primitive.Width = style.m_fWidth;
                    primitive.Height = style.m_fHeight;
                    primitive.AddPoints(points);
                    return primitive;
                }

                // Tessellated vertices keep their own ARGB color each, and Draw fills each
                // triangle with the color of its third vertex.
                if (vertices != null)
                {
                    primitive.Kind = RenderPrimitive.PrimitiveKind.Triangles;
                    int count = vertices.Length;
                    PointFloat[] vertexPoints = new PointFloat[count];
                    Color[] vertexColors = new Color[count];
                    for (int index = 0; index < count; index++)
                    {
                        vertexPoints[index].X = vertices[index].X;
                        vertexPoints[index].Y = vertices[index].Y;
                        vertexColors[index] = Color.FromArgb(vertices[index].Argb);
                    }
                    primitive.AddPoints(vertexPoints, vertexColors);
                }
            }

            return primitive;
        }

        internal RenderPrimitive CreateRectangles(RectangleF[] rects, Color color1, Color color2, Direction direction, float borderWidth, Color borderColor)
        {
            // Every rectangle becomes a top-left and bottom-right pair in one Rectangles
            // primitive, filled with a solid brush of color1.
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.Rectangles);
            primitive.Brush = new SolidBrush(color1);
            for (int index = 0; index < rects.Length; index++)
            {
                RectangleF rect = rects[index];
                primitive.AddPoints(new PointFloat[] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) });
            }
            return primitive;
        }

        /// <summary>Draws a rotated text at a position, aligned by the origin</summary>
        internal void DrawText(string text, PointFloat position, PointFloat origin, Font font, Color color, double angle, ref RectangleF bounds)
        {
            SizeF size = this.MeasureText(text, font);
            float x = position.X;
            float y = position.Y;
            float width = size.Width;
            float height = size.Height;
            // The origin decides which point of the text box lands on the position, as fractions
            // of its size rounded to whole pixels. Origin (0.5,1) for a 40 by 15 text gives offset
            // (-20,-15), so the text's bottom center sits on the position.
            PointF offset = new PointF(MathRoutines.RoundToInt(-origin.X * width), MathRoutines.RoundToInt(-origin.Y * height));
            Brush brush = new SolidBrush(color);

            // The size above was measured with the scale already applied. The scaled font used for
            // drawing is a separate object and is disposed at the end.
            Font scaledFont = font;
            if (this.m_chart.TextScaleFactor != 1f)
            { scaledFont = new Font(font.FontFamily, font.Size * this.m_chart.TextScaleFactor, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont); }

            // The SVG path centers the text box on the position and does not use the origin
            // offset; the GDI+ path draws at the offset. Both rotate by the negated angle about
            // the position and restore the previous transform.
            if (m_target == ExportTarget.SvgFile)
            {
                Matrix transform = this.m_svg.Transform;
                this.m_svg.RotateTransform((float)(-angle));
                this.m_svg.TranslateTransform(x, y, MatrixOrder.Append);
                this.m_svg.DrawString(text, scaledFont, brush, new RectangleF(-width / 2f, -height / 2f, width, height));
                this.m_svg.Transform = transform;
            }
            else
            {
                Matrix transform = this.m_graphics.Transform;
                this.m_graphics.RotateTransform((float)(-angle));
                this.m_graphics.TranslateTransform(x, y, MatrixOrder.Append);
                this.m_graphics.DrawString(text, scaledFont, brush, offset);
                this.m_graphics.Transform = transform;
            }

            if (this.m_chart.TextScaleFactor != 1f)
            { scaledFont.Dispose(); }
        }

        /// <summary>Creates the fill triangles between the high and low series, split by which one is above</summary>
        internal List<RenderPrimitive> CreateHighLowFill(HighLowColumn[] columns, float lowLimit, float highLimit, bool reversed, out List<RenderPrimitive> lowerTriangles)
        {
            // With no columns the method returns null and an empty lower list. A single column
            // gives two empty lists, since each fill spans a pair of neighboring columns.
            lowerTriangles = new List<RenderPrimitive>();
            if (columns.Length < 1) return null;

            // Capacity for up to two triangles per column pair.
            List<RenderPrimitive> upper = new List<RenderPrimitive>((columns.Length - 1) * 2);
            List<RenderPrimitive> lower = new List<RenderPrimitive>((columns.Length - 1) * 2);
            PointFloat[] quad = new PointFloat[6];
            PointFloat[] triangle = new PointFloat[3];

            int last = columns.Length - 1;
            // Each pass fills the span between a column and the next one.
            for (int index = 0; index < last; index++)
            {
                float lowMin = columns[index].LowMin;
                float lowMax = columns[index].LowMax;
                float highMin = columns[index].HighMin;
                float highMax = columns[index].HighMax;
                float nextLowMin = columns[index + 1].LowMin;
                float nextLowMax = columns[index + 1].LowMax;
                float nextHighMin = columns[index + 1].HighMin;
                float nextHighMax = columns[index + 1].HighMax;

                // Reversed data swaps the values of the two columns, so the span is built as if
                // read from right to left.
                if (reversed)
                {
                    float swap = lowMin;
                    lowMin = nextLowMin;
                    nextLowMin = swap;
                    swap = lowMax;
                    lowMax = nextLowMax;
                    nextLowMax = swap;
                    swap = highMin;
                    highMin = nextHighMin;
                    nextHighMin = swap;
                    swap = highMax;
                    highMax = nextHighMax;
                    nextHighMax = swap;
                }

                // Vertical extents over all four values of each column. The fill runs from the
                // lowest to the highest value on each side, whichever series those values belong
                // to.
                float minY = highMin;
                float maxY = highMax;
                float nextMinY = nextLowMin;
                float nextMaxY = nextLowMax;

                if (highMax < minY) minY = highMax;
                if (lowMin < minY) minY = lowMin;
                if (lowMax < minY) minY = lowMax;

                if (maxY < highMin) maxY = highMin;
                if (maxY < lowMin) maxY = lowMin;
                if (maxY < lowMax) maxY = lowMax;

                if (nextHighMax < nextMinY) nextMinY = nextHighMax;
                if (nextHighMin < nextMinY) nextMinY = nextHighMin;
                if (nextLowMax < nextMinY) nextMinY = nextLowMax;

                if (nextMaxY < nextHighMax) nextMaxY = nextHighMax;
                if (nextMaxY < nextHighMin) nextMaxY = nextHighMin;
                if (nextMaxY < nextLowMin) nextMaxY = nextLowMin;

                float x = columns[index].X;
                float nextX = columns[index + 1].X;
                // In reversed order the x positions swap too and each moves inward by 0.5. For
                // columns at 10 and 11, x becomes 10.5 and nextX 10.5, and the equality check
                // below widens nextX to 11.
                if (reversed)
                {
                    float swap = x;
                    x = nextX - 0.5f;
                    nextX = swap + 0.5f;
                }

                // A zero-width span is widened by half a pixel so its triangles keep an area.
                if (nextX == x)
                { nextX += 0.5f; }

                // Only the comparison values are truncated to whole pixels; the extents above were
                // taken from the unrounded values.
                lowMin = (int)lowMin;
                highMin = (int)highMin;
                nextHighMin = (int)nextHighMin;
                nextLowMin = (int)nextLowMin;

                // Corners of the span: bottom and top at each column's extents.
                PointFloat leftBottom = new PointFloat(x, minY);
                PointFloat leftTop = new PointFloat(x, maxY);
                PointFloat rightBottom = new PointFloat(nextX, nextMinY);
                PointFloat rightTop = new PointFloat(nextX, nextMaxY);
                PointFloat crossing;

                // lowMin is at most highMin on both sides, so the whole span, as two triangles,
                // goes to the returned list.
                if (lowMin <= highMin && nextLowMin <= nextHighMin)
                {
                    quad[0] = leftBottom;
                    quad[1] = leftTop;
                    quad[2] = rightTop;
                    quad[3] = leftBottom;
                    quad[4] = rightTop;
                    quad[5] = rightBottom;
                    upper.Add(CreateTriangles(quad, Color.White, false));
                }
                else if (highMin < lowMin && nextHighMin < nextLowMin)
                {
                    // highMin is below lowMin on both sides, so the whole span goes to the lower
                    // list.
                    quad[0] = leftBottom;
                    quad[1] = leftTop;
                    quad[2] = rightTop;
                    quad[3] = leftBottom;
                    quad[4] = rightTop;
                    quad[5] = rightBottom;
                    lower.Add(CreateTriangles(quad, Color.White, false));
                }
                else if (lowMin < highMin && nextHighMin < nextLowMin)
                {
                    // The order flips inside the span, so the span is split where its diagonals
                    // cross: the left triangle goes to the returned list and the right one to the
                    // lower list. Without an intersection, a point at the left x and the average
                    // of the four extents is used instead.
                    if (!ChartTools.LineIntersection(leftBottom, rightTop, leftTop, rightBottom, out crossing))
                    {
                        float averageY = (minY + maxY + nextMinY + nextMaxY) / 4f;
                        crossing = new PointFloat(x, averageY);
                    }

                    triangle[0] = leftBottom;
                    triangle[1] = leftTop;
                    triangle[2] = crossing;
                    upper.Add(CreateTriangles(triangle, Color.White, false));

                    triangle[0] = crossing;
                    triangle[1] = rightTop;
                    triangle[2] = rightBottom;
                    lower.Add(CreateTriangles(triangle, Color.White, false));
                }
                else if (lowMin == highMin)
                {
                    // Equal values at the left column: one triangle on the right side, assigned by
                    // the next column's order.
                    triangle[0] = leftBottom;
                    triangle[1] = rightTop;
                    triangle[2] = rightBottom;
                    if (nextHighMin < nextLowMin)
                    { lower.Add(CreateTriangles(triangle, Color.White, false)); }
                    else
                    { upper.Add(CreateTriangles(triangle, Color.White, false)); }
                }
                else if (nextHighMin == nextLowMin)
                {
                    // Equal values at the next column: one triangle on the left side, assigned by
                    // this column's order.
                    triangle[0] = leftBottom;
                    triangle[1] = leftTop;
                    triangle[2] = rightBottom;
                    if (lowMin < highMin)
                    { upper.Add(CreateTriangles(triangle, Color.White, false)); }
                    else
                    { lower.Add(CreateTriangles(triangle, Color.White, false)); }
                }
                else
                {
                    // Remaining case, highMin below lowMin on the left and the reverse on the
                    // right: the split gives the left part to the lower list and the right part to
                    // the returned list. Without a crossing, only a left triangle is added to the
                    // lower list.
                    if (ChartTools.LineIntersection(leftBottom, rightTop, leftTop, rightBottom, out crossing))
                    {
                        triangle[0] = leftBottom;
                        triangle[1] = leftTop;
                        triangle[2] = crossing;
                        lower.Add(CreateTriangles(triangle, Color.White, false));

                        triangle[0] = crossing;
                        triangle[1] = rightTop;
                        triangle[2] = rightBottom;
                        upper.Add(CreateTriangles(triangle, Color.White, false));
                    }
                    else
                    {
                        triangle[0] = leftBottom;
                        triangle[1] = leftTop;
                        triangle[2] = rightBottom;
                        lower.Add(CreateTriangles(triangle, Color.White, false));
                    }
                }
            }

            // The out list carries the lower triangles; the returned list holds those where lowMin
            // is at most highMin. Every triangle is built with a white brush.
            lowerTriangles = lower;
            return upper;
        }

        internal RenderPrimitive CreateTriangles(PointFloat[] points, Color color, bool antialias)
        {
            // Wraps a flat list of vertex triples in a Triangles primitive with one solid brush;
            // Draw fills every three points as a triangle.
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.Triangles);
            primitive.Brush = new SolidBrush(color);
            primitive.Pen = null;
            primitive.AddPoints(points);
            return primitive;
        }

        internal RenderPrimitive CreateTriangles(PointF[] points, Color color, bool antialias)
        {
            // Same as the PointFloat overload, for PointF vertices such as arrow heads and
            // check-box triangles.
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.Triangles);
            primitive.Brush = new SolidBrush(color);
            primitive.Pen = null;
            primitive.AddPoints(points);
            return primitive;
        }

        /// <summary>Creates the outline lines of the high and low series</summary>
        internal List<RenderPrimitive> CreateHighLowLines(HighLowColumn[] columns, bool showHigh, bool showLow, LineStyle highStyle, LineStyle lowStyle)
        {
            // Returns null when neither series is shown. A series whose style is null or has zero
            // width is skipped, and null is returned when both are skipped.
            if (!showHigh && !showLow) return null;

            int capacity = columns.Length * 2;
            List<PointFloat> highPoints = null;
            List<PointFloat> lowPoints = null;
            if (showHigh && !object.ReferenceEquals(highStyle, null) && 0f < highStyle.m_fWidth)
            { highPoints = new List<PointFloat>(capacity * 2); }

            if (showLow && !object.ReferenceEquals(lowStyle, null) && 0f < lowStyle.m_fWidth)
            { lowPoints = new List<PointFloat>(capacity * 2); }

            if (highPoints == null && lowPoints == null) return null;

            // Each column adds up to four points at its x: the first value, then min and max when
            // they are at least 2 apart, then the last value if it differs from the first.
            // HighFirst 30, HighMin 20, HighMax 45 and HighLast 25 at x 7 give (7,30), (7,20),
            // (7,45), (7,25); with min 20 and max 21 only (7,30) and (7,25).
            for (int index = 0; index < columns.Length; index++)
            {
                int x = columns[index].X;
                if (highPoints != null)
                {
                    highPoints.Add(new PointFloat(x, columns[index].HighFirst));
                    if (2f <= columns[index].HighMax - columns[index].HighMin)
                    {
                        highPoints.Add(new PointFloat(x, columns[index].HighMin));
                        highPoints.Add(new PointFloat(x, columns[index].HighMax));
                    }
                    if (columns[index].HighLast != columns[index].HighFirst)
                    { highPoints.Add(new PointFloat(x, columns[index].HighLast)); }
                }

                if (lowPoints != null)
                {
                    lowPoints.Add(new PointFloat(x, columns[index].LowFirst));
                    if (2f <= columns[index].LowMax - columns[index].LowMin)
                    {
                        lowPoints.Add(new PointFloat(x, columns[index].LowMin));
                        // The low maximum is extended by one pixel.
                        lowPoints.Add(new PointFloat(x, columns[index].LowMax + 1f));
                    }
                    if (columns[index].LowLast != columns[index].LowFirst)
                    { lowPoints.Add(new PointFloat(x, columns[index].LowLast)); }
                }
            }

            // The result has two entries in fixed order, the high line first and the low line
            // second. A skipped series, or a line CreateLine cannot build, leaves null in its
            // slot.
            List<RenderPrimitive> result = new List<RenderPrimitive>();
            if (highPoints != null)
            { result.Add(this.CreateLine(highPoints.ToArray(), false, highStyle, true)); }
            else
            { result.Add(null); }

            if (lowPoints != null)
            { result.Add(this.CreateLine(lowPoints.ToArray(), false, lowStyle, true)); }
            else
            { result.Add(null); }

            return result;
        }

        /// <summary>Draws a check box frame and, when checked, its check mark</summary>
        internal void DrawCheckBox(int x, int y, int size, int thickness, bool isChecked, Color frameColor, Color checkColor)
        {
            float left = x;
            float top = y;
            float s = size;
            float t = thickness;

            // The frame is eight triangles: full-width top and bottom bands of thickness t, with
            // left and right bands between them. With size 12 and thickness 2 at (0,0), the bands
            // cover y 0-2 and 10-12 across the width, and x 0-2 and 10-12 for y 2-10.
            PointFloat[] frame = new PointFloat[]
            {
                new PointFloat(left, top), new PointFloat(left + s, top + t), new PointFloat(left, top + t),
                new PointFloat(left + s, top), new PointFloat(left + s, top + t), new PointFloat(left, top),
                new PointFloat(left, top + s - t), new PointFloat(left + s, top + s), new PointFloat(left, top + s),
                new PointFloat(left + s, top + s - t), new PointFloat(left + s, top + s), new PointFloat(left, top + s - t),
                new PointFloat(left, top + t), new PointFloat(left + t, top + t), new PointFloat(left, top + s - t),
                new PointFloat(left + t, top + t), new PointFloat(left + t, top + s - t), new PointFloat(left, top + s - t),
                new PointFloat(left + s - t, top + t), new PointFloat(left + s, top + t), new PointFloat(left + s - t, top + s - t),
                new PointFloat(left + s, top + t), new PointFloat(left + s, top + s - t), new PointFloat(left + s - t, top + s - t)
            };
            Draw(CreateTriangles(frame, frameColor, true));

            // The check mark is four triangles at fixed fractions of the size, so it scales with
            // the box. For size 20 at (0,0) its left tip is at (3,5) and its right tip at (17,2).
            if (isChecked)
            {
                PointFloat[] mark = new PointFloat[]
                {
                    new PointFloat(left + s * 0.15f, top + s * 0.25f), new PointFloat(left + s * 0.45f, top + s * 0.55f), new PointFloat(left + s * 0.45f, top + s * 0.85f),
                    new PointFloat(left + s * 0.15f, top + s * 0.25f), new PointFloat(left + s * 0.45f, top + s * 0.85f), new PointFloat(left + s * 0.15f, top + s * 0.55f),
                    new PointFloat(left + s * 0.45f, top + s * 0.55f), new PointFloat(left + s * 0.85f, top + s * 0.1f), new PointFloat(left + s * 0.45f, top + s * 0.85f),
                    new PointFloat(left + s * 0.45f, top + s * 0.85f), new PointFloat(left + s * 0.85f, top + s * 0.1f), new PointFloat(left + s * 0.85f, top + s * 0.4f)
                };
                Draw(CreateTriangles(mark, checkColor, true));
            }
        }

        internal Rectangle MeasureTextBounds(string text, Font font)
        {
            // Truncates the measured size to whole pixels and places the rectangle at (0,0).
            SizeF size = this.MeasureText(text, font);
            return new Rectangle(new Point(0, 0), new Size((int)size.Width, (int)size.Height));
        }

        internal SizeF MeasureText(string text, Font font)
        {
            SizeF size = new SizeF(0f, 0f);
            // Null or empty text measures as zero without touching any surface.
            if (text == null || text.Length <= 0) return size;

            Font scaledFont = font;
            bool created = false;
            // Applies the chart's text scale here, so callers pass the unscaled font. The
            // temporary font is disposed on every branch, including before the exception.
            if (this.m_chart.TextScaleFactor != 1f)
            {
                scaledFont = new Font(font.FontFamily, font.Size * this.m_chart.TextScaleFactor, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                created = true;
            }

            if (this.m_graphics != null)
            {
                StringFormat format = new StringFormat();
                format.FormatFlags = StringFormatFlags.NoClip;
                size = this.m_graphics.MeasureString(text, scaledFont, new PointF(0f, 0f), format);
                if (created)
                { scaledFont.Dispose(); }
            }
            else if (m_svg != null)
            {
                size = m_svg.MeasureString(text, scaledFont);
                if (created)
                { scaledFont.Dispose(); }
            }
            else
            {
                if (created)
                { scaledFont.Dispose(); }
                // With neither surface there is nothing to measure with, so an exception with a
                // string-resource message is thrown.
                throw new Exception(StringResources.Get(14417));
            }

            return size;
        }

        internal void DrawPointShape(PointShapeStyle style, int x, int y)
        {
            // Bitmap markers are drawn at once with the image's own size and its top-left corner
            // at (x,y), rotated about that corner, and they need a GDI+ surface. Other shapes go
            // through CreatePointShapes and Draw, centered on the point.
            if (style.m_enumShape == Shape.Bitmap)
            {
                Matrix transform = this.m_graphics.Transform;
                // Only the translation of the current transform is kept, and the full transform is
                // restored after drawing.
                float offsetX = this.m_graphics.Transform.OffsetX;
                float offsetY = this.m_graphics.Transform.OffsetY;
                this.m_graphics.Transform = new Matrix();
                this.m_graphics.RotateTransform(-style.m_fAngle);
                this.m_graphics.TranslateTransform(x + offsetX, y + offsetY, MatrixOrder.Append);
                this.m_graphics.DrawImage(style.m_bitmapImage, 0, 0, style.ImageWidth, style.ImageHeight);
                this.m_graphics.Transform = transform;
                return;
            }

            RenderPrimitive primitive = CreatePointShapes(new PointFloat[] { new PointFloat(x, y) }, style);
            Draw(primitive);
        }

        /// <summary>Creates a line with arrow, caliper, circle or square ends</summary>
        internal void CreateArrowLine(PointFloat[] points, LineStyle style, ArrowStyle startArrow, ArrowStyle endArrow, out List<RenderPrimitive> line, out List<RenderPrimitive> startCap, out List<RenderPrimitive> endCap)
        {
            // All three outputs start null, and they stay null for fewer than two points or a null
            // style.
            line = null;
            startCap = null;
            endCap = null;
            if (points == null || points.Length < 2 || object.ReferenceEquals(style, null)) return;

            int count = points.Length;
            PointFloat lineStart = points[0];
            PointFloat lineEnd = points[count - 1];
            Color color = style.m_color;

            // Arrow and caliper ends draw a triangular head at the first point and pull the line
            // start back toward the second point.
            if (startArrow == ArrowStyle.Arrow || startArrow == ArrowStyle.Caliper)
            {
                // The head is an equilateral triangle three times the line width: a width of 2
                // gives a base of 6 and a length of sqrt(36 - 9), about 5.2.
                float arrowWidth = style.m_fWidth * 3f;
                float arrowLength = (float)Math.Sqrt(arrowWidth * arrowWidth - arrowWidth / 2f * arrowWidth / 2f);
                PointFloat shortened;
                // The point from SolvePointBetweenPoints becomes the line start. If it cannot be
                // found, no head is made and the line keeps its first point.
                if (ChartTools.SolvePointBetweenPoints(points[0], points[1], arrowLength, out shortened))
                {
                    lineStart = shortened;
                    float angle = ChartTools.CalcAngleOfLineVectorFloat(points[0], points[1]);
                    Matrix matrix = new Matrix();
                    // The head is built pointing along +Y with its tip at (0,0), then rotated by
                    // the segment angle less 90 degrees and moved to the first point.
                    matrix.Rotate((float)MathRoutines.RadiansAsDegrees(angle) - 90f);
                    matrix.Translate(points[0].X, points[0].Y, MatrixOrder.Append);

                    PointF[] head = new PointF[3];
                    head[0] = new PointF(0f, 0f);
                    head[1] = new PointF(arrowWidth / 2f, arrowLength);
                    head[2] = new PointF(-arrowWidth / 2f, arrowLength);
                    matrix.TransformPoints(head);

                    startCap = new List<RenderPrimitive>();
                    startCap.Add(CreateTriangles(head, color, false));

                    // A caliper adds a thin bar, width 1 and as tall as the arrow is wide, at the
                    // tip, turned by the negated segment angle.
                    if (startArrow == ArrowStyle.Caliper)
                    {
                        PointShapeStyle caliper = new PointShapeStyle((IChartNode)null, Shape.Rectangle, style.m_color, style.m_color, style.m_color, style.m_color, 1f, arrowWidth, 0f, (float)MathRoutines.RadiansAsDegrees(-angle), GradientFillPoint.Solid, Direction.None, (Image)null);
                        startCap.Add(CreatePointShapes(new PointFloat[] { points[0] }, caliper));
                    }
                }
            }
            else if (startArrow == ArrowStyle.Circle)
            {
                // A circle end is a circle marker three times the line width, centered on the
                // first point; the line is not shortened.
                PointShapeStyle circle = new PointShapeStyle((IChartNode)null);
                circle.m_color1 = style.m_color;
                circle.m_enumGradientFill = GradientFillPoint.Solid;
                circle.m_enumShape = Shape.Circle;
                circle.m_fHeight = style.m_fWidth * 3f;
                circle.m_fWidth = style.m_fWidth * 3f;
                startCap = new List<RenderPrimitive>();
                startCap.Add(CreatePointShapes(new PointFloat[] { points[0] }, circle));
            }
            else if (startArrow == ArrowStyle.Square)
            {
                // A square end is an unrotated rectangle marker of the same size.
                PointShapeStyle square = new PointShapeStyle((IChartNode)null);
                square.m_color1 = style.m_color;
                square.m_enumGradientFill = GradientFillPoint.Solid;
                square.m_enumShape = Shape.Rectangle;
                square.m_fHeight = style.m_fWidth * 3f;
                square.m_fWidth = style.m_fWidth * 3f;
                startCap = new List<RenderPrimitive>();
                startCap.Add(CreatePointShapes(new PointFloat[] { points[0] }, square));
            }

            // The end cap mirrors the start cap, measured from the last point back toward the one
            // before it.
            if (endArrow == ArrowStyle.Arrow || endArrow == ArrowStyle.Caliper)
            {
                float arrowWidth = style.m_fWidth * 3f;
                float arrowLength = (float)Math.Sqrt(arrowWidth * arrowWidth - arrowWidth / 2f * arrowWidth / 2f);
                PointFloat shortened;
                if (ChartTools.SolvePointBetweenPoints(points[count - 1], points[count - 2], arrowLength, out shortened))
                {
                    lineEnd = shortened;
                    float angle = ChartTools.CalcAngleOfLineVectorFloat(points[count - 1], points[count - 2]);
                    Matrix matrix = new Matrix();
                    matrix.Rotate((float)MathRoutines.RadiansAsDegrees(angle) - 90f);
                    matrix.Translate(points[count - 1].X, points[count - 1].Y, MatrixOrder.Append);

                    PointF[] head = new PointF[3];
                    head[0] = new PointF(0f, 0f);
                    head[1] = new PointF(arrowWidth / 2f, arrowLength);
                    head[2] = new PointF(-arrowWidth / 2f, arrowLength);
                    matrix.TransformPoints(head);

                    endCap = new List<RenderPrimitive>();
                    endCap.Add(CreateTriangles(head, color, false));

                    if (endArrow == ArrowStyle.Caliper)
                    {
                        // The end caliper is turned by a further 180 degrees.
                        PointShapeStyle caliper = new PointShapeStyle((IChartNode)null, Shape.Rectangle, ConversionRoutines.ToMediaColor(style.m_color), ConversionRoutines.ToMediaColor(style.m_color), ConversionRoutines.ToMediaColor(style.m_color), ConversionRoutines.ToMediaColor(style.m_color), 1f, arrowWidth, 0f, (float)MathRoutines.RadiansAsDegrees(-angle) + 180f, GradientFillPoint.Solid, Direction.None, (System.Windows.Media.Imaging.BitmapFrame)null);
                        endCap.Add(CreatePointShapes(new PointFloat[] { points[count - 1] }, caliper));
                    }
                }
            }
            else if (endArrow == ArrowStyle.Circle)
            {
                PointShapeStyle circle = new PointShapeStyle((IChartNode)null);
                circle.m_color1 = style.m_color;
                circle.m_enumGradientFill = GradientFillPoint.Solid;
                circle.m_enumShape = Shape.Circle;
                circle.m_fHeight = style.m_fWidth * 3f;
                circle.m_fWidth = style.m_fWidth * 3f;
                endCap = new List<RenderPrimitive>();
                endCap.Add(CreatePointShapes(new PointFloat[] { points[count - 1] }, circle));
            }
            else if (endArrow == ArrowStyle.Square)
            {
                PointShapeStyle square = new PointShapeStyle((IChartNode)null);
                square.m_color1 = style.m_color;
                square.m_enumGradientFill = GradientFillPoint.Solid;
                square.m_enumShape = Shape.Rectangle;
                square.m_fHeight = style.m_fWidth * 3f;
                square.m_fWidth = style.m_fWidth * 3f;
                endCap = new List<RenderPrimitive>();
                endCap.Add(CreatePointShapes(new PointFloat[] { points[count - 1] }, square));
            }

            // The line keeps all the points, with only its first and last replaced by the
            // shortened ends, and is built with round caps. CreateLine may return null, which then
            // sits in the list.
            PointFloat[] linePoints = new PointFloat[count];
            Array.Copy(points, 0, linePoints, 0, count);
            linePoints[0] = lineStart;
            linePoints[count - 1] = lineEnd;
            line = new List<RenderPrimitive>();
            line.Add(this.CreateLine(linePoints, false, style, true));
        }

        /// <summary>Draws a bitmap fill centered, stretched or tiled into an area</summary>
        internal void DrawBitmapFill(PointFloat origin, PointFloat position, SizeFloat size, BitmapFill fill, double angle, float margin)
        {
            // Nothing is drawn without an image or settings, or for SVG export unless the chart
            // enables bitmap fills there.
            if (fill.m_image == null || this.m_settings == null) return;
            if (this.m_settings.Target == ExportTarget.SvgFile && !this.m_chart.ExportBitmapFillsToSvg) return;

            float width = size.Width;
            float height = size.Height;
            float imageWidth = fill.m_image.Width;
            float imageHeight = fill.m_image.Height;
            int tileCount = 0;
            // Negative margins count as zero.
            if (margin < 0f)
            { margin = 0f; }

            BitmapFillLayout layout = fill.m_enumLayout;
            // Center: the image is drawn at its own size, cut down to the area where it is larger.
            // Its offset is origin times that drawn size, plus the margin.
            if (layout == BitmapFillLayout.Center)
            {
                float drawWidth = Math.Min(imageWidth, width);
                float drawHeight = Math.Min(imageHeight, height);
                float left = -origin.X * drawWidth + margin;
                float top = -origin.Y * drawHeight + margin;

                if (m_target == ExportTarget.SvgFile)
                {
                    // The saved transform is replaced by one that keeps only its translation and
                    // rotates by the negated angle about the position; the saved transform is
                    // restored afterwards. The GDI+ path below does the same.
                    Matrix svgTransform = this.m_svg.Transform;
                    float svgOffsetX = this.m_svg.Transform.OffsetX;
                    float svgOffsetY = this.m_svg.Transform.OffsetY;
                    this.m_svg.Transform = new Matrix();
                    this.m_svg.RotateTransform((float)(-angle));
                    this.m_svg.TranslateTransform(position.X + svgOffsetX, position.Y + svgOffsetY, MatrixOrder.Append);
                    this.m_svg.DrawImage(fill.m_image, left, top, drawWidth, drawHeight);
                    this.m_svg.Transform = svgTransform;
                    return;
                }

                Matrix transform = this.m_graphics.Transform;
                float offsetX = this.m_graphics.Transform.OffsetX;
                float offsetY = this.m_graphics.Transform.OffsetY;
                this.m_graphics.Transform = new Matrix();
                this.m_graphics.RotateTransform((float)(-angle));
                this.m_graphics.TranslateTransform(position.X + offsetX, position.Y + offsetY, MatrixOrder.Append);
                this.m_graphics.DrawImage(fill.m_image, left, top, drawWidth, drawHeight);
                this.m_graphics.Transform = transform;
                return;
            }

            // Stretch: an image smaller than the area in either dimension is scaled by area size
            // over image size; a larger image is simply drawn at the area size.
            if (layout == BitmapFillLayout.Stretch)
            {
                float drawWidth = Math.Min(imageWidth, width);
                float drawHeight = Math.Min(imageHeight, height);
                float left = -origin.X * drawWidth + margin;
                float top = -origin.Y * drawHeight + margin;

                if (m_target == ExportTarget.SvgFile)
                {
                    Matrix svgTransform = this.m_svg.Transform;
                    float svgOffsetX = this.m_svg.Transform.OffsetX;
                    float svgOffsetY = this.m_svg.Transform.OffsetY;
                    this.m_svg.Transform = new Matrix();
                    this.m_svg.RotateTransform((float)(-angle));
                    this.m_svg.TranslateTransform(position.X + svgOffsetX, position.Y + svgOffsetY, MatrixOrder.Append);
                    if (imageHeight < height || imageWidth < width)
                    {
                        this.m_svg.ScaleTransform(width / imageWidth, height / imageHeight);
                        this.m_svg.DrawImage(fill.m_image, left, top, imageWidth, imageHeight);
                    }
                    else
                    {
                        this.m_svg.DrawImage(fill.m_image, left, top, width, height);
                    }
                    this.m_svg.Transform = svgTransform;
                    return;
                }

                Matrix transform = this.m_graphics.Transform;
                float offsetX = this.m_graphics.Transform.OffsetX;
                float offsetY = this.m_graphics.Transform.OffsetY;
                this.m_graphics.Transform = new Matrix();
                this.m_graphics.RotateTransform((float)(-angle));
                this.m_graphics.TranslateTransform(position.X + offsetX, position.Y + offsetY, MatrixOrder.Append);
                // ScaleTransform prepends by default, so the scale also applies to left and top. A
                // 50 by 25 image in a 100 by 100 area with origin (0.5,0.5) gives drawWidth 50,
                // left -25, top -12.5 and scale (2,4), so the image covers 100 by 100 starting at
                // (-50,-50) from the position.
                if (imageHeight < height || imageWidth < width)
                {
                    this.m_graphics.ScaleTransform(width / imageWidth, height / imageHeight);
                    this.m_graphics.DrawImage(fill.m_image, left, top, imageWidth, imageHeight);
                }
                else
                {
                    this.m_graphics.DrawImage(fill.m_image, left, top, width, height);
                }
                this.m_graphics.Transform = transform;
                return;
            }

            // Tile: the area is covered by a grid of image copies starting at minus origin times
            // the area size, without the margin.
            if (layout == BitmapFillLayout.Tile)
            {
                int columns = 1;
                if (angle != 0d)
                {
                    // Overlap the tiles slightly to hide seams when rotated
                    imageWidth -= 0.5f;
                    imageHeight -= 0.5f;
                }

                // Enough columns and rows to cover the area, rounded up: a 250 by 100 area with a
                // 100 by 40 image needs 3 by 3 tiles, and the rotated step of 99.5 by 39.5 still
                // gives 3 by 3. A step that is not positive leaves a single column or row.
                if (imageWidth > 0f)
                { columns = (int)Math.Ceiling((double)width / imageWidth); }

                int rows = 1;
                if (imageHeight > 0f)
                { rows = (int)Math.Ceiling((double)height / imageHeight); }

                // tileCount only gates the drawing below; tiles is the real number of copies.
                tileCount = rows * columns * 2;
                int tiles = columns * rows;
                PointF[] tilePositions = new PointF[tiles];
                int index = 0;
                float left = -origin.X * width;
                float top = -origin.Y * height;

                if (tileCount > 0)
                {
                    // Positions are filled column by column, each row stepping down by the image
                    // height.
                    for (int column = 0; column < columns; column++)
                    {
                        for (int row = 0; row < rows; row++)
                        {
                            tilePositions[index++] = new PointF(left + imageWidth * column, top + imageHeight * row);
                        }
                    }

                    // Rotated tiles are drawn one pixel larger than the shrunk step, so each is
                    // 0.5 larger than the image and neighbors overlap.
                    if (angle != 0d)
                    {
                        imageWidth++;
                        imageHeight++;
                    }

                    if (m_target == ExportTarget.SvgFile)
                    {
                        Matrix svgTransform = this.m_svg.Transform;
                        float svgOffsetX = this.m_svg.Transform.OffsetX;
                        float svgOffsetY = this.m_svg.Transform.OffsetY;
                        this.m_svg.Transform = new Matrix();
                        this.m_svg.RotateTransform((float)(-angle));
                        this.m_svg.TranslateTransform(position.X + svgOffsetX, position.Y + svgOffsetY, MatrixOrder.Append);
                        for (int tile = 0; tile < tiles; tile++)
                        {
                            this.m_svg.DrawImage(fill.m_image, tilePositions[tile].X, tilePositions[tile].Y, imageWidth, imageHeight);
                        }
                        this.m_svg.Transform = svgTransform;
                        return;
                    }

                    // Same transform handling as the other layouts: translation kept, rotation by
                    // the negated angle about the position, previous transform restored.
                    Matrix transform = this.m_graphics.Transform;
                    float offsetX = this.m_graphics.Transform.OffsetX;
                    float offsetY = this.m_graphics.Transform.OffsetY;
                    this.m_graphics.Transform = new Matrix();
                    this.m_graphics.RotateTransform((float)(-angle));
                    this.m_graphics.TranslateTransform(position.X + offsetX, position.Y + offsetY, MatrixOrder.Append);
                    for (int tile = 0; tile < tiles; tile++)
                    {
                        this.m_graphics.DrawImage(fill.m_image, tilePositions[tile].X, tilePositions[tile].Y, imageWidth, imageHeight);
                    }
                    this.m_graphics.Transform = transform;
                }
            }
        }

        /// <summary>Creates rotated rectangles as triangles, two per point or a fan of four for gradient fills</summary>
        internal RenderPrimitive CreateRotatedRectangles(PointFloat[] points, PointShapeStyle style, int[] colors)
        {
            PointF[] vertices = null;
            int count = points.Length;
            int cornerCount = 4;
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.Triangles);

            PointFloat[] corners = new PointFloat[cornerCount];
            float halfWidth = style.m_fWidth / 2f;
            float halfHeight = style.m_fHeight / 2f;
            // Corners around (0,0), running clockwise on screen from the top right: top-right,
            // bottom-right, bottom-left, top-left.
            corners[0] = new PointFloat(halfWidth, -halfHeight);
            corners[1] = new PointFloat(halfWidth, halfHeight);
            corners[2] = new PointFloat(-halfWidth, halfHeight);
            corners[3] = new PointFloat(-halfWidth, -halfHeight);
            // This angle is converted to radians before it is passed to Rotate, like the other
            // callers in this file.
            for (int index = 0; index < cornerCount; index++)
            { corners[index] = ChartTools.Rotate(corners[index], MathRoutines.DegreesAsRadians(-style.m_fAngle)); }

            // Solid, linear or single-color fills use two triangles per point (top-left,
            // top-right, bottom-left and top-right, bottom-right, bottom-left), 6 vertices each.
            // For width 10, height 6 and angle 0 at (20,20), the first triangle is (15,17),
            // (25,17), (15,23).
            if (style.m_enumGradientFill == GradientFillPoint.Linear || style.m_enumGradientFill == GradientFillPoint.Solid || style.m_color1 == style.m_color2)
            {
                vertices = new PointF[points.Length * 2 * 3];
                int index = 0;
                for (int p = 0; p < count; p++)
                {
                    vertices[index++] = new PointF(points[p].X + corners[3].X, points[p].Y + corners[3].Y);
                    vertices[index++] = new PointF(points[p].X + corners[0].X, points[p].Y + corners[0].Y);
                    vertices[index++] = new PointF(points[p].X + corners[2].X, points[p].Y + corners[2].Y);
                    vertices[index++] = new PointF(points[p].X + corners[0].X, points[p].Y + corners[0].Y);
                    vertices[index++] = new PointF(points[p].X + corners[1].X, points[p].Y + corners[1].Y);
                    vertices[index++] = new PointF(points[p].X + corners[2].X, points[p].Y + corners[2].Y);
                }
            }
            else
            {
                // Other gradient fills use a fan of four triangles from the point to each pair of
                // neighboring corners, 12 vertices per point.
                vertices = new PointF[count * cornerCount * 3];
                int index = 0;
                for (int p = 0; p < count; p++)
                {
                    for (int corner = 0; corner < cornerCount; corner++)
                    {
                        vertices[index++] = new PointF(points[p].X, points[p].Y);
                        vertices[index++] = new PointF(points[p].X + corners[corner].X, points[p].Y + corners[corner].Y);

                        // The last corner wraps back to the first to close the fan.
                        int next = corner + 1;
                        if (corner == cornerCount - 1)
                        { next = 0; }
                        vertices[index++] = new PointF(points[p].X + corners[next].X, points[p].Y + corners[next].Y);
                    }
                }
            }

            primitive.AddPoints(vertices);
            return primitive;
        }

        internal RenderPrimitive CreateColoredEllipses(PointFloat[] points, Color[] colors)
        {
            // One ellipse center per point, with colors paired to the points by index; Draw needs
            // at least as many colors as points. Null points give a primitive without points,
            // which Draw skips.
            RenderPrimitive primitive = new RenderPrimitive(RenderPrimitive.PrimitiveKind.ColoredEllipses);
            if (points != null)
            {
                int count = points.Length;
                PointF[] ellipsePoints = new PointF[count];
                for (int index = 0; index < count; index++)
                {
                    ellipsePoints[index].X = points[index].X;
                    ellipsePoints[index].Y = points[index].Y;
                }
                primitive.AddPoints(ellipsePoints, colors);
            }
            return primitive;
        }
    }
}

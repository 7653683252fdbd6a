/*
 * Renders chart primitives either onto a GDI+ Graphics (brtwa) or onto the alternate target brtwb,
 * chosen by the output mode that qpnhd reads from the settings. qpnhd opens the target for that
 * mode: an in-memory bitmap, a metafile written to the output file or to a temporary file, the
 * brtwb target, a view's cached bitmap, or a Graphics supplied by the caller. qpnhe then finishes
 * the output by saving, closing or converting it, so drawing calls belong between those two calls.
 * Builder methods turn lines, rectangles, markers, text and area columns into fxpqn draw items,
 * and each item's type tag picks how qpnhr draws it. Clipping combines the rectangle stored by
 * qpnif with include and exclude paths that are collected from draw items and applied by qpnhm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Views;
using SZ = Arction.RenderingDefinitions.SizeFloat;
using PFL = Arction.RenderingDefinitions.PointFloat;
using RCT = Arction.RenderingDefinitions.RectangleRD;
using LNST = Arction.Wpf.Charting.LineStyle;
using TA = Arction.RenderingEngine.Tools;
using PBF = Arction.Wpf.Charting.PointFloat;
using LM = Arction.Wpf.Charting.LightningChart;
using PFD = Arction.RenderingDefinitions.PointFloatColored;
using PCT = Arction.RenderingDefinitions.PointColoringTarget;

namespace Arction.Wpf.Charting
{
    partial class fxpqq : IDisposable
    {
        #region fields
        /// <summary>
        /// Lower clamp for rectangle edges that AddDrawDataToPath adds to clip paths. An edge below
        /// -1000000 is pulled up to it, so a rectangle reaching far off screen still becomes a
        /// finite path rectangle.
        /// </summary>
        private const float triominf = -1000000;
        /// <summary>
        /// Upper clamp paired with triominf. A right or bottom edge beyond 1000000 is pulled back
        /// to it, so a clipped rectangle is never wider than 2000000 units.
        /// </summary>
        private const float triomaf = 1000000;
        /// <summary>
        /// Source of the output mode (yphqk), the output file name (yphqm) and the target
        /// description (yphql). qpnhd rereads all three on every call, and qpniu also checks yphqk.
        /// </summary>
        private fxpqm m_settings;
        /// <summary>
        /// True when brtwa was created here and must be disposed here. qpnhd sets it to false only
        /// for wayrs, where the Graphics comes from yphql.wteff and stays with its owner.
        /// </summary>
        private bool m_ownsGraphics = true;
        /// <summary>
        /// GDI+ drawing surface for every mode except wayrw, and null while no surface is open.
        /// Drawing methods check it, or m_mode, to choose between it and brtwb.
        /// </summary>
        internal Graphics brtwa;
        /// <summary>
        /// Graphics over m_bitmap whose device context is lent to the metafile in the wayrv and
        /// wayrx modes. It holds that context until ReleaseHdc is called, which must happen before
        /// it is disposed, and it must not be drawn on in between.
        /// </summary>
        private Graphics m_hdcGraphics;
        /// <summary>
        /// Metafile being recorded, straight to m_fileName in wayrv or to m_tempFileName in wayrx.
        /// Disposing it ends the recording and closes the file.
        /// </summary>
        private Metafile m_metafile;
        /// <summary>
        /// Image that wayru renders into and later saves. In the metafile modes it serves as the
        /// reference bitmap behind m_hdcGraphics.
        /// </summary>
        private Bitmap m_bitmap;
        /// <summary>
        /// Drawing target used in place of brtwa in wayrw mode. qpnhd creates it at the chart's
        /// size, and qpnhe takes its text output and then drops it.
        /// </summary>
        internal fxpny brtwb;
        /// <summary>
        /// Output path. qpnhd throws for the file-based modes when it is null.
        /// </summary>
        private string m_fileName;
        /// <summary>
        /// Rectangle last passed to qpnif. qpnho applies it again and qpnie returns it; an empty
        /// rectangle means no rectangular clip.
        /// </summary>
        [NonSerialized]
        private RectangleRD m_clipRect;
        /// <summary>
        /// Output mode copied from the settings by qpnhd. It decides which target qpnhd builds,
        /// what qpnhe does to finish, and which surface the text and bitmap methods draw on.
        /// </summary>
        private fxpkg m_mode;
        internal bool brtwj = true;
        internal bool brtwk;
        /// <summary>
        /// Owning chart. It receives warning and failure messages, gives the target size in wayrw
        /// mode, and supplies the XY view's series data and coordinate conversion.
        /// </summary>
        private LM m_chart;
        /// <summary>
        /// Path of the temporary metafile in wayrx mode. qpnhe converts it into m_fileName and then
        /// deletes it.
        /// </summary>
        private string m_tempFileName;
        internal bool brtwn;
        /// <summary>
        /// Set together with m_values by qpnjb. Both fields keep the caller's arrays as references,
        /// not copies.
        /// </summary>
        private ColorRD[] m_colors;
        private float[][] m_values;
        private bool m_reserved;

        internal bool brtwo = true;
        /// <summary>
        /// Shapes that clipping keeps: qpnhm intersects the current clip with this path. Winding
        /// fill mode makes overlapping shapes add up; under the alternate rule they would cancel
        /// each other where they overlap.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Drawing2D.GraphicsPath m_includePath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
        /// <summary>
        /// Shapes that clipping removes: qpnhm excludes this path from the current clip. qpnhl
        /// replaces both paths with new empty ones instead of clearing them.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Drawing2D.GraphicsPath m_excludePath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
        #endregion

        #region constructor
        /// <summary>
        /// Stores the settings and the chart, then opens the target for the settings' mode right
        /// away through qpnhd. A file-based mode without a file name therefore makes the
        /// constructor throw.
        /// </summary>
        public fxpqq(fxpqm settings, Arction.Wpf.Charting.LightningChart chart)
        {
            m_settings = settings;
            m_chart = chart;
            Initialize();
        }
        #endregion

        #region destructor
        /// <summary>
        /// Releases the GDI+ objects through Dispose(true) and suppresses finalization for this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Sets the brtwn flag first. GDI+ objects are disposed only when disposing is true, while
        /// the four references at the end are cleared either way. A Graphics in wayrs mode, or one
        /// that is not owned, is left for its owner to dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            brtwn = true;

            // Free other state (managed objects).
            if (disposing)
            {
                // Release any and all graphics resources
                if (brtwa != null && m_mode != fxpkg.wayrs && m_ownsGraphics)
                {
                    // In wayrs mode the graphics object is passed in externally
                    brtwa.Dispose();
                }
                // m_hdcGraphics is non-null only while its device context is held, because qpnhe
                // clears the field once it has released the context. ReleaseHdc here is therefore
                // paired with the earlier GetHdc, and it must come before Dispose.
                if (m_hdcGraphics != null)
                {
                    m_hdcGraphics.ReleaseHdc();
                    m_hdcGraphics.Dispose();
                }
                if (m_metafile != null)
                {
                    m_metafile.Dispose();
                }
                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                }
                if (m_includePath != null)
                {
                    m_includePath.Dispose();
                }
                if (m_excludePath != null)
                {
                    m_excludePath.Dispose();
                }
            }

            //Release unmanaged resources
            brtwa = null;
            m_hdcGraphics = null;
            m_metafile = null;
            m_bitmap = null;
        }

        // Set default values for class fields and properties.
        private void Initialize()
        {
            qpnhd();
        }

        /// <summary>
        /// Opens the drawing target for the current settings. It first releases an owned Graphics
        /// and any bitmap left from an earlier call, rereads the mode and file name, and then
        /// builds the surface for that mode. Each file-based mode throws when no file name is set,
        /// and wayrt always throws. Calling it again before qpnhe throws away an unsaved wayru
        /// bitmap.
        /// </summary>
        public void qpnhd()
        {
            if (brtwa != null && m_ownsGraphics)
            {
                brtwa.Dispose();
                brtwa = null;
            }
            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
                m_bitmap = null;
            }
            m_mode = m_settings.yphqk;
            m_fileName = m_settings.yphqm;
            // Saves the previous ownership flag. Every listed mode then treats brtwa as owned,
            // except wayrs, which clears the flag; the default branch puts the saved value back.
            var enabled = m_ownsGraphics;
            m_ownsGraphics = true;
            switch (m_mode)
            {
                #region wayru
                // wayru renders into an in-memory bitmap whose width and height are yphql.wtefr
                // and yphql.wtefq. qpnhe later encodes that bitmap into m_fileName.
                case fxpkg.wayru:
                    if (m_fileName != null)
                    {
                        if (m_bitmap != null)
                        {
                            m_bitmap.Dispose();
                        }
                        // Bitmap(width, height) creates a 32-bit ARGB image, so transparent areas
                        // stay transparent in formats that keep alpha.
                        m_bitmap = new Bitmap(m_settings.yphql.wtefr, m_settings.yphql.wtefq);
                        brtwa = Graphics.FromImage(m_bitmap);
                    }
                    else
                    {
                        throw new Exception(fxpqt.yfrbm(60520));
                    }
                    break;
                #endregion

                #region wayrt
                case fxpkg.wayrt:
                    // wayrt has no implementation: both qpnhd and qpnhe throw
                    // NotImplementedException for it.
                    throw new NotImplementedException(fxpqt.yfrbm(60480));
                #endregion

                #region wayrv
                // wayrv records a metafile directly into m_fileName, using a bitmap of the
                // settings' size as the reference device.
                case fxpkg.wayrv:
                    if (m_fileName != null)
                    {
                        if (m_bitmap != null)
                        {
                            m_bitmap.Dispose();
                        }
                        m_bitmap = new Bitmap(m_settings.yphql.wtefr, m_settings.yphql.wtefq);
                        // A Graphics left over from an earlier call still holds its device
                        // context, so that context is released before the Graphics is disposed and
                        // replaced.
                        if (m_hdcGraphics != null)
                        {
                            m_hdcGraphics.ReleaseHdc();
                            m_hdcGraphics.Dispose();
                        }
                        m_hdcGraphics = Graphics.FromImage(m_bitmap);
                        if (m_metafile != null)
                        {
                            m_metafile.Dispose();
                        }
                        // The bitmap's device context is the metafile's reference device, and
                        // EmfPlusDual records both GDI+ and plain GDI records. The context stays
                        // taken until qpnhe or Dispose releases it.
                        m_metafile = new Metafile(m_fileName, m_hdcGraphics.GetHdc(), EmfType.EmfPlusDual);
                        // Calls on brtwa from here on are recorded into the metafile instead of
                        // being painted into pixels.
                        brtwa = Graphics.FromImage(m_metafile);
                    }
                    else
                    {
                        throw new Exception(fxpqt.yfrbm(60662));
                    }
                    break;
                #endregion

                #region wayrx
                // wayrx uses the same setup as wayrv but records GDI-only (EmfOnly) into a new
                // temporary file. qpnhe converts that file into m_fileName with fxpql.jcnyn,
                // passing the target's window handle, and then deletes it.
                case fxpkg.wayrx:
                    if (m_fileName != null)
                    {
                        if (m_bitmap != null)
                        {
                            m_bitmap.Dispose();
                        }
                        m_bitmap = new Bitmap(m_settings.yphql.wtefr, m_settings.yphql.wtefq);
                        if (m_hdcGraphics != null)
                        {
                            m_hdcGraphics.ReleaseHdc();
                            m_hdcGraphics.Dispose();
                        }
                        m_hdcGraphics = Graphics.FromImage(m_bitmap);
                        if (m_metafile != null)
                        {
                            m_metafile.Dispose();
                        }
                        // GetTempFileName creates an empty file with a unique name and returns its
                        // path; the metafile then writes over that file.
                        m_tempFileName = System.IO.Path.GetTempFileName();
                        m_metafile = new Metafile(m_tempFileName, m_hdcGraphics.GetHdc(), EmfType.EmfOnly);
                        brtwa = Graphics.FromImage(m_metafile);
                    }
                    else
                    {
                        throw new Exception(fxpqt.yfrbm(60612));
                    }
                    break;
                #endregion

                #region wayrw
                // wayrw draws onto brtwb instead of a Graphics. The file name is only checked
                // here, and qpnhe writes the file.
                case fxpkg.wayrw:
                    if (m_fileName != null)
                    {
                        // The size comes from the chart itself (wtefr, wtefq), not from yphql.
                        // brtwa is not assigned in this mode, so the drawing methods send their
                        // output to brtwb.
                        brtwb = new fxpny(m_chart.wtefr, m_chart.wtefq);
                    }
                    else
                    {
                        throw new Exception(fxpqt.yfrbm(60626));
                    }
                    break;
                #endregion
                #region wayrr
                // wayrr draws onto a View2D's own cached bitmap when yphql.wteen is a View2D. For
                // any other view nothing is assigned here, and brtwa keeps whatever state the top
                // of the method left it in.
                case fxpkg.wayrr:
                    if (m_settings.yphql.wteen != null && m_settings.yphql.wteen is View2D)
                    {
                        View2D form2D = m_settings.yphql.wteen as View2D;
                        // The view's m_bResizing flag is read here and written back after the
                        // bitmap swap, so it leaves the call with the value it had on entry.
                        bool resizing = form2D.m_bResizing;
                        // The cached bitmap is reused across calls and is rebuilt only when it is
                        // missing or its size differs. For example, an 800 by 600 cache survives a
                        // new request for 800 by 600 but is replaced when 801 by 600 is requested.
                        if (form2D.m_bitmapForm == null || form2D.m_bitmapForm.Width != m_settings.yphql.wtefr || form2D.m_bitmapForm.Height != m_settings.yphql.wtefq)
                        {
                            if (form2D.m_bitmapForm != null)
                            {
                                form2D.m_bitmapForm.Dispose();
                                form2D.m_bitmapForm = null;
                            }
                            form2D.m_bitmapForm = new Bitmap(m_settings.yphql.wtefr, m_settings.yphql.wtefq);
                        }
                        // This Graphics counts as owned because m_ownsGraphics is true, so qpnhe
                        // disposes it, while the bitmap itself stays with the view.
                        brtwa = Graphics.FromImage(form2D.m_bitmapForm);

                        form2D.m_bResizing = resizing;
                    }
                    break;
                #endregion

                #region wayrs
                // wayrs draws on the caller's Graphics taken from yphql.wteff. The flag marks it
                // as not owned, so qpnhe, Dispose and a later qpnhd all leave it undisposed.
                case fxpkg.wayrs:
                    brtwa = m_settings.yphql.wteff;
                    m_ownsGraphics = false;
                    break;
                #endregion
                default:
                    // For a mode not listed above, no target is created and the ownership flag
                    // from before the call is restored.
                    m_ownsGraphics = enabled;
                    break;
            }
        }

        /// <summary>
        /// Finishes the output that qpnhd opened. It first disposes an owned Graphics, except in
        /// wayrs and in the enum's default mode, and then completes the mode's output: it encodes
        /// the bitmap, closes the metafile, converts the temporary metafile, or writes brtwb's
        /// text. It expects a matching qpnhd beforehand, because it uses m_bitmap, m_tempFileName
        /// or brtwb without null checks.
        /// </summary>
        public void qpnhe()
        {
            // Disposing the Graphics first ends its drawing on the bitmap or metafile, before the
            // result is saved or closed below.
            if (brtwa != null && m_mode != fxpkg.wayrs && m_mode != default(fxpkg) && m_ownsGraphics)
            {
                // In wayrs mode the graphics object is passed in externally
                brtwa.Dispose();
                brtwa = null;
            }

            switch (m_mode)
            {
                #region wayru
                case fxpkg.wayru:
                    // The image format depends on whether the path contains one of the marker
                    // strings, tested in the order shown. string.Contains is case-sensitive and
                    // matches anywhere in the path, not only at the end. A path that matches none
                    // of them is saved as PNG.
                    if (m_fileName.Contains(fxpqt.yfrbm(60246))
                        || m_fileName.Contains(fxpqt.yfrbm(60241)))
                    {
                        m_bitmap.Save(m_fileName, ImageFormat.Jpeg);
                    }
                    else if (m_fileName.Contains(fxpqt.yfrbm(60251)))
                    {
                        m_bitmap.Save(m_fileName, ImageFormat.Gif);
                    }
                    else if (m_fileName.Contains(fxpqt.yfrbm(60198)))
                    {
                        m_bitmap.Save(m_fileName, ImageFormat.Bmp);
                    }
                    else
                    {
                        m_bitmap.Save(m_fileName, ImageFormat.Png);
                    }
                    // The bitmap is freed after saving, so a second qpnhe without a new qpnhd
                    // would find m_bitmap null.
                    m_bitmap.Dispose();
                    m_bitmap = null;
                    break;
                #endregion

                #region wayrt
                case fxpkg.wayrt:
                    throw new NotImplementedException(fxpqt.yfrbm(60576));
                #endregion

                #region wayrv
                // Disposing the metafile closes the file on disk. The reference device context is
                // released and its Graphics disposed after that.
                case fxpkg.wayrv:
                    if (m_metafile != null)
                    {
                        m_metafile.Dispose();
                        m_metafile = null;
                    }
                    if (m_hdcGraphics != null)
                    {
                        m_hdcGraphics.ReleaseHdc();
                        m_hdcGraphics.Dispose();
                        m_hdcGraphics = null;
                    }
                    break;
                #endregion

                #region wayrx
                case fxpkg.wayrx:
                    // Here the device context is released and the metafile closed before the
                    // conversion, because fxpql.jcnyn reads the finished temporary file.
                    if (m_hdcGraphics != null)
                    {
                        m_hdcGraphics.ReleaseHdc();
                        m_hdcGraphics.Dispose();
                        m_hdcGraphics = null;
                    }
                    if (m_metafile != null)
                    {
                        m_metafile.Dispose();
                        m_metafile = null;
                    }
                    // The temporary file is deleted right after the conversion. If jcnyn throws,
                    // the delete does not run and the file stays behind.
                    fxpql.jcnyn(m_settings.yphql.Handle, m_tempFileName, m_fileName);
                    System.IO.File.Delete(m_tempFileName);
                    break;
                #endregion

                #region wayrw
                case fxpkg.wayrw:
                    // brtwb turns everything drawn on it into a single string, and File.CreateText
                    // writes that string as UTF-8, replacing any existing file. brtwb is then
                    // dropped, so drawing again in this mode needs a new qpnhd.
                    string strSVG = brtwb.rkdjr();
                    System.IO.StreamWriter sw = System.IO.File.CreateText(m_fileName);
                    sw.Write(strSVG);
                    sw.Close();
                    brtwb = null;
                    break;
                #endregion

                #region wayrr
                case fxpkg.wayrr:
                    break;
                #endregion

                #region wayrs
                case fxpkg.wayrs:

                    break;
                    #endregion
            }
        }


        #region clipping

        /// <summary>
        /// Draws each item in list order through qpnhr with its default disposeAfter, so every
        /// item's brush and pen are disposed once it has been drawn.
        /// </summary>
        internal void qpnhf(List<fxpqn> items)
        {
            foreach (fxpqn item in items)
            {
                qpnhr(item);
            }
        }

        /// <summary>
        /// Adds a rectangle to the include path. It only takes effect when qpnhm applies the paths.
        /// </summary>
        internal void qpnhg(RectangleRD rect)
        {
            AddRectangleToPath(m_includePath, rect);
        }

        /// <summary>
        /// Adds every item's outline to the include path. Null entries add nothing because
        /// AddDrawDataToPath ignores them.
        /// </summary>
        internal void qpnhh(List<fxpqn> items)
        {
            foreach (fxpqn item in items)
            {
                AddDrawDataToPath(m_includePath, item);
            }
        }
        /// <summary>
        /// Same effect as qpnhk: adds one item to the include path.
        /// </summary>
        internal void qpnhi(fxpqn item)
        {
            qpnhk(item);
        }
        /// <summary>
        /// Same effect as qpnhg: adds one rectangle to the include path.
        /// </summary>
        internal void qpnhj(RectangleRD rect)
        {
            qpnhg(rect);
        }

        /// <summary>
        /// Adds one item's shape to the include path. A null item adds nothing.
        /// </summary>
        internal void qpnhk(fxpqn item)
        {
            if (item == null)
                return;

            AddDrawDataToPath(m_includePath, item);
        }

        /// <summary>
        /// Drops all collected clip shapes by disposing both paths and creating new empty ones with
        /// winding fill. Call it before building a new include and exclude set, as qpnjg and qpnjh
        /// do.
        /// </summary>
        internal void qpnhl()
        {
            if (m_includePath != null)
            {
                m_includePath.Dispose();
            }
            if (m_excludePath != null)
            {
                m_excludePath.Dispose();
            }
            m_includePath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
            m_excludePath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
        }

        /// <summary>
        /// Applies the collected paths to whichever target exists, checking brtwa first. Intersect
        /// and Exclude combine with the clip that is already set, so the rectangle from qpnif
        /// should be in place first. Empty paths are skipped, which leaves the clip unchanged;
        /// intersecting with an empty path would clip everything away.
        /// </summary>
        internal void qpnhm()
        {
            if (brtwa != null)
            {
                // WinForms
                if (m_includePath != null && 0 < m_includePath.PointCount)
                {
                    brtwa.SetClip(m_includePath, System.Drawing.Drawing2D.CombineMode.Intersect);
                }
                if (m_excludePath != null && 0 < m_excludePath.PointCount)
                {
                    brtwa.SetClip(m_excludePath, System.Drawing.Drawing2D.CombineMode.Exclude);
                }
            }
            else if(brtwb != null)
            {
                // WPF                
                if (m_includePath != null && 0 < m_includePath.PointCount)
                {
                    brtwb.rscgv(m_includePath, System.Drawing.Drawing2D.CombineMode.Intersect);
                }                
                if (m_excludePath != null && 0 < m_excludePath.PointCount)
                {
                    brtwb.rscgv(m_excludePath, System.Drawing.Drawing2D.CombineMode.Exclude);
                }
            }
        }

        /// <summary>
        /// Adds one item's shape to the exclude path. A null item adds nothing.
        /// </summary>
        internal void qpnhn(fxpqn item)
        {
            if (item == null)
                return;

            AddDrawDataToPath(m_excludePath, item);
        }

        /// <summary>
        /// Applies the stored clip rectangle again; an empty rectangle also clears the paths. It
        /// then calls brtwb.rkdjq when that target exists.
        /// </summary>
        internal void qpnho()
        {
            qpnif(m_clipRect);

            if (brtwb != null)
            {
                brtwb.rkdjq();
            }
        }

        /// <summary>
        /// Coordinates are cut down to whole numbers before the rectangle is added; for example
        /// (1.7, 2.9, 10.5, 4.2) becomes (1, 2, 10, 4). An empty rectangle adds nothing.
        /// </summary>
        private static void AddRectangleToPath(System.Drawing.Drawing2D.GraphicsPath path, RectangleRD rect)
        {
            if (rect.IsEmpty)
                return;

            Rectangle clipRectNET = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            path.AddRectangle(clipRectNET);
        }

        /// <summary>
        /// Adds the outline of a draw item to a clip path according to its type: a polygon for
        /// spctt, corner-pair rectangles for spcts, or a triangle list for spctr. Items of any
        /// other type add nothing.
        /// </summary>
        private static void AddDrawDataToPath(System.Drawing.Drawing2D.GraphicsPath path, fxpqn data)
        {
            if (data == null)
                return;

            int pointCount = data.tjphs.Count;

            switch (data.tjphv)
            {
                case fxpqn.pfljl.spctt:
                    // A polygon needs at least three vertices; fewer add nothing.
                    if (3 <= pointCount)
                    {
                        PointF[] arrPointF = new PointF[data.tjphs.Count];
                        for (int t = 0; t < arrPointF.Length; t++)
                        {
                            arrPointF[t] = new System.Drawing.PointF(data.tjphs[t].X, data.tjphs[t].Y);
                        }
                        path.AddPolygon(arrPointF);
                    }
                    break;

                // Points come in pairs of opposite corners in either order, and each pair is
                // normalized and clamped. For example (10, 50) and (0, 20) give left 0, right 10,
                // top 20 and bottom 50, a 10 by 30 rectangle at (0, 20). An odd point count makes
                // the last t + 1 read past the end of the list.
                case fxpqn.pfljl.spcts:
                    for (int t = 0; t < pointCount; t += 2)
                    {
                        float width, height;
                        float left, right;
                        float bottom, top;
                        if (data.tjphs[t + 1].X < data.tjphs[t].X)
                        {
                            left = data.tjphs[t + 1].X;
                            right = data.tjphs[t].X;
                        }
                        else
                        {
                            left = data.tjphs[t].X;
                            right = data.tjphs[t + 1].X;
                        }
                        // Clamping example: a left edge at -50000000 becomes -1000000, so the
                        // rectangle starts at the lower bound.
                        if (left < triominf)
                        {
                            left = triominf;
                        }
                        if (triomaf < right)
                        {
                            right = triomaf;
                        }

                        width = right - left;

                        if (data.tjphs[t + 1].Y < data.tjphs[t].Y)
                        {
                            top = data.tjphs[t + 1].Y;
                            bottom = data.tjphs[t].Y;
                        }
                        else
                        {
                            top = data.tjphs[t].Y;
                            bottom = data.tjphs[t + 1].Y;
                        }
                        if (top < triominf)
                        {
                            top = triominf;
                        }
                        if (triomaf < bottom)
                        {
                            bottom = triomaf;
                        }
                        height = bottom - top;

                        System.Drawing.RectangleF dwinRect = new System.Drawing.RectangleF(left, top, width, height);
                        path.AddRectangle(dwinRect);
                    }
                    break;

                // Every three points form one triangle. itr advances inside each argument list,
                // and because C# evaluates arguments left to right, X is read before the increment
                // in the Y argument, so both values come from the same point. The point count must
                // be a multiple of three.
                case fxpqn.pfljl.spctr:
                    PointF[] arrPointFTriangle = new PointF[3];

                    int itr = 0;
                    while (itr < pointCount)
                    {
                        arrPointFTriangle[0] = new System.Drawing.PointF(data.tjphs[itr].X, data.tjphs[itr++].Y);
                        arrPointFTriangle[1] = new System.Drawing.PointF(data.tjphs[itr].X, data.tjphs[itr++].Y);
                        arrPointFTriangle[2] = new System.Drawing.PointF(data.tjphs[itr].X, data.tjphs[itr++].Y);

                        path.AddPolygon(arrPointFTriangle);
                    }
                    break;
            }
        }
        #endregion

        #region plotting & rendering

        /// <summary>
        /// Draws one item by its type tag, onto brtwa or, in wayrw mode, onto brtwb; an item
        /// without points draws nothing. Exceptions are caught: overflow and E_FAIL results are
        /// reported to the chart as an information message, and any other exception ends the draw
        /// silently. Unless disposeAfter is false, the item's brush and pen are disposed and
        /// cleared afterwards, so the item cannot be drawn with them again.
        /// </summary>
        internal void qpnhr(fxpqn drawData, bool disposeAfter = true)
        {
            try
            {
                if (drawData != null && 0 < drawData.tjphs.Count)
                {
                    // The mode decides as well as which target is set: a Graphics left in brtwa is
                    // ignored in wayrw mode. When both flags are false the loops still run but
                    // draw nothing.
                    var useWinForms = brtwa != null && m_mode != fxpkg.wayrw;
                    var useWPF = brtwb != null && m_mode == fxpkg.wayrw;
                    var pointCount = drawData.tjphs.Count;
                    switch (drawData.tjphv)
                    {
                        // Bitmap markers: each point gets tjphy drawn tjpia by tjpib, centred on
                        // the point and rotated by -tjphz. The current transform is replaced by a
                        // new one that keeps only its offsets, so any existing scale or rotation
                        // does not apply to the image. The old transform is restored after each
                        // point.
                        case fxpqn.pfljl.spctv:
                            for (int s = 0; s < pointCount; s++)
                            {
                                if (useWinForms) // WinForms
                                {
                                    var oldTransform = brtwa.Transform;
                                    var offsetX = oldTransform.OffsetX;
                                    var offsetY = oldTransform.OffsetY;
                                    brtwa.Transform = new System.Drawing.Drawing2D.Matrix();
                                    brtwa.RotateTransform(-drawData.tjphz); // rotate relative to current lightning chart rotation                                                                        
                                    // The rotation comes first and the translation is appended, so
                                    // the image turns about its own centre and is then moved onto
                                    // the point plus the old offset.
                                    brtwa.TranslateTransform(drawData.tjphs[s].X + offsetX, drawData.tjphs[s].Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                                    brtwa.DrawImage(drawData.tjphy, -drawData.tjpia / 2, -drawData.tjpib / 2, drawData.tjpia, drawData.tjpib);
                                    brtwa.Transform = oldTransform;
                                }
                                else if (useWPF) // WPF
                                {              
                                    // On brtwb the image is drawn at its own pixel size, with its
                                    // top-left corner moved back by half the bitmap's width and
                                    // height, instead of at tjpia by tjpib. tjphy must be a Bitmap
                                    // for these casts to work.
                                    var oldTransform = brtwb.xtadd;
                                    var offsetX = oldTransform.OffsetX;
                                    var offsetY = oldTransform.OffsetY;
                                    brtwb.xtadd = new System.Drawing.Drawing2D.Matrix();
                                    brtwb.rsccb(-drawData.tjphz); // rotate relative to current lightning chart rotation                                                                         
                                    brtwb.rscbx(drawData.tjphs[s].X + offsetX - ((Bitmap)drawData.tjphy).Width/2, drawData.tjphs[s].Y + offsetY - ((Bitmap)drawData.tjphy).Height/2, System.Drawing.Drawing2D.MatrixOrder.Append);                                    
                                    brtwb.rkdkc((Bitmap)drawData.tjphy);
                                    brtwb.xtadd = oldTransform;
                                }
                            }
                            break;
                        // Filled ellipses of tjpia by tjpib, centred on each point. When tjpht
                        // holds exactly one color per point, one reusable solid brush is
                        // recoloured for each point, and its starting red is set over before every
                        // use. Otherwise tjphx fills every point.
                        case fxpqn.pfljl.spctm:
                            {
                                bool isArray = (0 < drawData.tjpht.Count && drawData.tjpht.Count == drawData.tjphs.Count);
                                System.Drawing.Brush defaultbrush = drawData.tjphx;
                                System.Drawing.SolidBrush tempSolidBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
                                if (isArray)
                                    defaultbrush = tempSolidBrush;
                                for (int s = 0; s < pointCount; s++)
                                {
                                    if (isArray)
                                    {
                                        tempSolidBrush.Color = ExtensionsClass.ToWinFormsColor(drawData.tjpht[s]);
                                    }
                                    if (useWinForms)
                                    {
                                        brtwa.FillEllipse(defaultbrush, drawData.tjphs[s].X - drawData.tjpia / 2, drawData.tjphs[s].Y - drawData.tjpib / 2, drawData.tjpia, drawData.tjpib);
                                    }
                                    else if (useWPF)
                                    {
                                        brtwb.rscej(defaultbrush, drawData.tjphs[s].X - drawData.tjpia / 2, drawData.tjphs[s].Y - drawData.tjpib / 2, drawData.tjpia, drawData.tjpib);
                                    }
                                }
                                break;
                            }
                        // Like spctm, but the per-point colors are required. tjpht[0] is read
                        // before the loop, so an empty color list throws and the handler below
                        // catches it; tjpht also needs at least as many entries as there are
                        // points.
                        case fxpqn.pfljl.spcto:
                            {
                                System.Drawing.SolidBrush tempSolidBrush = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(drawData.tjpht[0]));
                                for (int s = 0; s < pointCount; s++)
                                {
                                    tempSolidBrush.Color = ExtensionsClass.ToWinFormsColor(drawData.tjpht[s]);
                                    if (useWinForms)
                                    {
                                        brtwa.FillEllipse(tempSolidBrush, drawData.tjphs[s].X - drawData.tjpia / 2, drawData.tjphs[s].Y - drawData.tjpib / 2, drawData.tjpia, drawData.tjpib);
                                    }
                                    else if (useWPF)
                                    {
                                        brtwb.rscej(tempSolidBrush, drawData.tjphs[s].X - drawData.tjpia / 2, drawData.tjphs[s].Y - drawData.tjpib / 2, drawData.tjpia, drawData.tjpib);
                                    }
                                }
                                break;
                            }
                        // Line segments from point pairs, colored from tjphu. modifier is the
                        // number of colors per point, and each segment takes the color at its
                        // first point times modifier. For example 4 points and 8 colors give
                        // modifier 2, so segment (0, 1) uses tjphu[0] and segment (2, 3) uses
                        // tjphu[4]. The pen tjphw is recoloured in place and ends with the last
                        // segment's color.
                        case fxpqn.pfljl.spctn:
                            {
                                int modifier = drawData.tjphu.Count / pointCount;
                                PFL[] arrPointF = drawData.tjphs.ToArray();
                                for (int s = 0; s < pointCount; s += 2)
                                {
                                    drawData.tjphw.Color = ExtensionsClass.ToWinFormsColor(drawData.tjphu[s * modifier]);
                                    if (useWinForms)
                                    {
                                        brtwa.DrawLine(drawData.tjphw, new System.Drawing.PointF(arrPointF[s].X, arrPointF[s].Y), new System.Drawing.PointF(arrPointF[s + 1].X, arrPointF[s + 1].Y));
                                    }
                                    else if(useWPF)
                                    {
                                        brtwb.rscci(drawData.tjphw, new System.Drawing.PointF(arrPointF[s].X, arrPointF[s].Y), new System.Drawing.PointF(arrPointF[s + 1].X, arrPointF[s + 1].Y));
                                    }
                                }
                                break;
                            }
                        // Line list: each pair s, s + 1 is a separate segment. When tjpht has
                        // entries, the pen takes the color at the segment's first point.
                        case fxpqn.pfljl.spctp:
                            {
                                for (int s = 0; s < pointCount; s += 2)
                                {
                                    if (0 < drawData.tjpht.Count)
                                        drawData.tjphw.Color = ExtensionsClass.ToWinFormsColor(drawData.tjpht[s]);
                                    if (useWinForms)
                                    {
                                        brtwa.DrawLine(drawData.tjphw, new System.Drawing.PointF(drawData.tjphs[s].X, drawData.tjphs[s].Y), new System.Drawing.PointF(drawData.tjphs[s + 1].X, drawData.tjphs[s + 1].Y));
                                    }
                                    else if (useWPF)
                                    {                                        
                                        brtwb.rscci(drawData.tjphw, new System.Drawing.PointF(drawData.tjphs[s].X, drawData.tjphs[s].Y), new System.Drawing.PointF(drawData.tjphs[s + 1].X, drawData.tjphs[s + 1].Y));
                                    }
                                }
                                break;
                            }
                        // Connected polyline. Above 8000 points it is drawn in chunks of up to
                        // 8000 points that start 7999 apart, so each chunk begins on the previous
                        // chunk's last point and the line stays joined. For example 20000 points
                        // give chunks 0 to 7999, 7999 to 15998 and 15998 to 19999. Fewer than two
                        // points draw nothing.
                        case fxpqn.pfljl.spctq:
                            {
                                if (pointCount > 8000)
                                {
                                    for (int s = 0; s < pointCount; s += 7999)
                                    {
                                        int length = 8000;
                                        if (drawData.tjphs.Count - s < 8000)
                                            length = drawData.tjphs.Count - s;
                                        PointF[] arrPointF = new System.Drawing.PointF[length];
                                        PFL[] arrPointFNew = drawData.tjphs.ToArray();
                                        for (int t = 0; t < length; t++)
                                        {
                                            arrPointF[t].X = arrPointFNew[t + s].X;
                                            arrPointF[t].Y = arrPointFNew[t + s].Y;
                                        }
                                        if (useWinForms)
                                        {
                                            brtwa.DrawLines(drawData.tjphw, arrPointF);
                                        }
                                        else if(useWPF)
                                        {
                                            brtwb.rscck(drawData.tjphw, arrPointF);
                                        }
                                    }
                                }
                                else if (2 <= pointCount)
                                {
                                    PointF[] arrPointF = new PointF[pointCount];
                                    for (int t = 0; t < arrPointF.Length; t++)
                                    {
                                        arrPointF[t].X = drawData.tjphs[t].X;
                                        arrPointF[t].Y = drawData.tjphs[t].Y;
                                    }
                                    if (useWinForms)
                                    {
                                        brtwa.DrawLines(drawData.tjphw, arrPointF);
                                    }
                                    else if(useWPF)
                                    {
                                        brtwb.rscck(drawData.tjphw, arrPointF);
                                    }
                                }
                                break;
                            }
                        // Axis-aligned filled rectangles from corner pairs. The first point of
                        // each pair is the top-left corner, and the sizes are absolute
                        // differences. A pair whose width or height is NaN or infinite is skipped,
                        // because !(value <= MaxValue) is true for both. A rectangle's own color
                        // is taken from tjpht at the pair's first point.
                        case fxpqn.pfljl.spcts:
                            {
                                for (int s = 0; s < pointCount; s += 2)
                                {
                                    System.Drawing.RectangleF rectangle;
                                    float width = (float)Math.Abs(drawData.tjphs[s + 1].X - drawData.tjphs[s].X);
                                    float height = (float)Math.Abs(drawData.tjphs[s + 1].Y - drawData.tjphs[s].Y);
                                    if (!(width <= float.MaxValue) || !(height <= float.MaxValue))
                                    {
                                        continue;
                                    }
                                    rectangle = new System.Drawing.RectangleF(drawData.tjphs[s].X, drawData.tjphs[s].Y, width, height);
                                    if (0 < drawData.tjpht.Count)
                                    {
                                        var tempSolidBrush = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(drawData.tjpht[s]));
                                        if (useWinForms)
                                        {
                                            brtwa.FillRectangle(tempSolidBrush, rectangle);
                                        }
                                        else if (useWPF)
                                        {
                                            brtwb.rscdz(tempSolidBrush, rectangle);
                                        }
                                    }
                                    else
                                    {
                                        if (useWinForms)
                                        {
                                            brtwa.FillRectangle(drawData.tjphx, rectangle);
                                        }
                                        else if (useWPF)
                                        {
                                            brtwb.rscdz(drawData.tjphx, rectangle);
                                        }
                                    }
                                }
                                break;
                            }
                        // Filled triangles from consecutive point triples. With per-point colors,
                        // each triangle uses the color of its third vertex (itr - 1 after the
                        // three increments); without them it uses tjphx.
                        case fxpqn.pfljl.spctr:
                            {
                                PointF[] arrPointFTriangle = new PointF[3];

                                int itr = 0;
                                while (itr < pointCount)
                                {
                                    arrPointFTriangle[0] = new System.Drawing.PointF(drawData.tjphs[itr].X, drawData.tjphs[itr++].Y);
                                    arrPointFTriangle[1] = new System.Drawing.PointF(drawData.tjphs[itr].X, drawData.tjphs[itr++].Y);
                                    arrPointFTriangle[2] = new System.Drawing.PointF(drawData.tjphs[itr].X, drawData.tjphs[itr++].Y);

                                    System.Drawing.SolidBrush solidbrush;
                                    if (0 < drawData.tjpht.Count)
                                    {
                                        solidbrush = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(drawData.tjpht[itr - 1]));
                                        if (useWinForms)
                                        {
                                            brtwa.FillPolygon(solidbrush, arrPointFTriangle);
                                        }
                                        else if (useWPF)
                                        {
                                            brtwb.rscef(solidbrush, arrPointFTriangle);
                                        }
                                    }
                                    else
                                    {
                                        if (useWinForms)
                                        {
                                            brtwa.FillPolygon(drawData.tjphx, arrPointFTriangle);
                                        }
                                        else if (useWPF)
                                        {
                                            brtwb.rscef(drawData.tjphx, arrPointFTriangle);
                                        }
                                    }
                                }

                                break;
                            }
                        // A single filled polygon through all points, filled with tjphx.
                        case fxpqn.pfljl.spctt:
                            {
                                if (useWinForms)
                                {
                                    brtwa.FillPolygon(drawData.tjphx, ExtensionsClass.qiqvy<System.Drawing.PointF>(drawData.tjphs));
                                }
                                else if(useWPF)
                                {
                                    brtwb.rscef(drawData.tjphx, ExtensionsClass.qiqvy<System.Drawing.PointF>(drawData.tjphs));
                                }
                                
                                break;
                            }
                        // Filled polygons of tjpic vertices each, taken in order from the point
                        // list; for example 12 points with tjpic 4 give 3 quads, and a leftover
                        // smaller than tjpic is not drawn. A new brush is created only when a
                        // polygon's first-vertex color differs from the previous polygon's.
                        case fxpqn.pfljl.spctu:
                            {
                                int splitCount = drawData.tjphs.Count / drawData.tjpic;
                                int actualIndex = 0;

                                var arrPointF = new PointF[drawData.tjpic];
                                var arrPointFNew = ExtensionsClass.qiqvy<System.Drawing.PointF>(drawData.tjphs);
                                System.Drawing.SolidBrush tempSolidBrush = null;
                                System.Drawing.Color tempColor = System.Drawing.Color.Black;

                                for (int t = 0; t < splitCount; t++)
                                {
                                    System.Array.Copy(arrPointFNew, actualIndex, arrPointF, 0, drawData.tjpic);
                                    if (0 < drawData.tjpht.Count)
                                    {
                                        if (tempSolidBrush == null || tempColor != ExtensionsClass.ToWinFormsColor(drawData.tjpht[actualIndex]))
                                        {
                                            tempColor = ExtensionsClass.ToWinFormsColor(drawData.tjpht[actualIndex]);
                                            tempSolidBrush = new System.Drawing.SolidBrush(tempColor);
                                        }
                                        if (useWinForms)
                                        {
                                            brtwa.FillPolygon(tempSolidBrush, arrPointF);
                                        } 
                                        else if(useWPF)
                                        {
                                            brtwb.rscef(tempSolidBrush, arrPointF);
                                        }   
                                    }
                                    else
                                    {
                                        if (useWinForms)
                                        {
                                            brtwa.FillPolygon(drawData.tjphx, arrPointF);
                                        } 
                                        else if(useWPF)
                                        {
                                            brtwb.rscef(drawData.tjphx, arrPointF);
                                        }  
                                    }
                                    actualIndex += drawData.tjpic;
                                }

                                break;
                            }
                    }
                }
            }
            catch (Exception e)
            {
                // The two HRESULT values are compared with the code the runtime maps from the
                // exception. Only those two cases are reported to the chart; every other exception
                // ends the draw without a message.
                int HRESULT_OVERFLOW = -2146233066;
                int E_FAIL = -2147467259;
                if ((Marshal.GetHRForException(e).Equals(HRESULT_OVERFLOW)
                    || Marshal.GetHRForException(e).Equals(E_FAIL)))
                {
                    m_chart.dmwob(
                        MessageSeverity.Information,
                        MessageType.DrawingOfImageFailed,
                        this,
                        fxpqt.yfrbm(60193),
                        e.StackTrace,
                        false,
                        e);
                }
            }

            // Disposal also runs after a caught exception. Setting the local drawData to null does
            // not affect the caller's reference.
            if (disposeAfter)
            {
                qpnhs(drawData);
                drawData = null;
            }
        }

        /// <summary>
        /// Disposes an item's brush and pen and sets both fields to null, leaving its points and
        /// other data in place. A null item is ignored.
        /// </summary>
        public static void qpnhs(fxpqn drawData)
        {
            if (drawData != null)
            {
                if (drawData.tjphx != null)
                {
                    drawData.tjphx.Dispose();
                    drawData.tjphx = null;
                }
                if (drawData.tjphw != null)
                {
                    drawData.tjphw.Dispose();
                    drawData.tjphw = null;
                }
            }
        }
        /// <summary>
        /// Instance form of qpnhs for callers that hold this object.
        /// </summary>
        public void qpnht(fxpqn drawData)
        {
            qpnhs(drawData);
        }

        /// <summary>
        /// Clips the segment from start to end to the rectangle 0..width by 0..height and appends
        /// the visible part to result as two points, or appends nothing. A segment fully inside is
        /// passed through, and one lying entirely beyond a single edge is rejected. Vertical and
        /// horizontal segments are clamped directly; any other segment is intersected with the four
        /// edges.
        /// </summary>
        private static void ClipLineToArea(List<PointF> result, int width, int height, PointF start, PointF end, bool keepOrder)
        {
            if (0 <= start.X && start.X <= width
                && 0 <= end.X && end.X <= width
                && 0 <= start.Y && start.Y <= height
                && 0 <= end.Y && end.Y <= height)
            {
                result.Add(start);
                result.Add(end);
                return;
            }

            // Both points outside on the same side (x axis), no lines
            if (start.X < 0
                && end.X < 0)
            {
                return;
            }
            // Both points outside on the same side (y axis), no lines
            if (start.Y < 0
                && end.Y < 0)
            {
                return;
            }

            if (width < start.X
                && width < end.X)
            {
                return;
            }
            if (height < start.Y
                && height < end.Y)
            {
                return;
            }

            PointF pointa, pointb;
            // Vertical segment: both Y ends are clamped into 0..height and keep their order. For
            // example (5, -10) to (5, 50) with height 40 gives (5, 0) and (5, 40).
            if (start.X == end.X)
            {
                if (start.Y < 0 && start.Y < end.Y)
                {
                    pointa = new PointF(start.X, 0);
                    if (height < end.Y)
                        pointb = new PointF(end.X, height);
                    else
                        pointb = new PointF(end.X, end.Y);
                }
                else if (end.Y < 0 && end.Y < start.Y)
                {
                    pointb = new PointF(end.X, 0);
                    if (height < start.Y)
                        pointa = new PointF(start.X, height);
                    else
                        pointa = new PointF(start.X, start.Y);
                }
                else if (height < start.Y && end.Y < start.Y)
                {
                    pointa = new PointF(start.X, height);
                    if (end.Y < 0)
                        pointb = new PointF(end.X, 0);
                    else
                        pointb = new PointF(end.X, end.Y);
                }
                else if (height < end.Y && start.Y < end.Y)
                {
                    pointb = new PointF(end.X, height);
                    if (start.Y < 0)
                        pointa = new PointF(start.X, 0);
                    else
                        pointa = new PointF(start.X, start.Y);
                }
                else
                {
                    pointa = new PointF(start.X, start.Y);
                    pointb = new PointF(end.X, end.Y);
                }

                result.Add(pointa);
                result.Add(pointb);
                return;
            }
            // Horizontal segment: both X ends are clamped into 0..width in the same way, keeping
            // their order.
            if (start.Y == end.Y)
            {
                if (start.X < 0 && start.X < end.X)
                {
                    pointa = new PointF(0, start.Y);
                    if (width < end.X)
                        pointb = new PointF(width, end.Y);
                    else
                        pointb = new PointF(end.X, end.Y);
                }
                else if (end.X < 0 && end.X < start.X)
                {
                    pointb = new PointF(0, end.Y);
                    if (width < start.X)
                        pointa = new PointF(width, start.Y);
                    else
                        pointa = new PointF(start.X, start.Y);
                }
                else if (width < start.X && end.X < start.X)
                {
                    pointa = new PointF(width, start.Y);
                    if (end.X < 0)
                        pointb = new PointF(0, end.Y);
                    else
                        pointb = new PointF(end.X, end.Y);
                }
                else if (width < end.X && start.X < end.X)
                {
                    pointb = new PointF(width, end.Y);
                    if (start.X < 0)
                        pointa = new PointF(0, start.Y);
                    else
                        pointa = new PointF(start.X, start.Y);
                }
                else
                {
                    pointa = new PointF(start.X, start.Y);
                    pointb = new PointF(end.X, end.Y);
                }

                result.Add(pointa);
                result.Add(pointb);
                return;
            }

            // The rectangle's four edges as a closed loop, starting with the left edge from (0, h)
            // to (0, 0) and then the top, right and bottom edges. Edge i runs from lines[i] to
            // lines[i + 1].
            PFL[] lines = new PFL[]
            {
                new PFL(0, height),
                new PFL(0, 0),
                new PFL(width, 0),
                new PFL(width, height),
                new PFL(0, height),
            };
            PFL pointStart = new PFL(start.X, start.Y);
            PFL pointEnd = new PFL(end.X, end.Y);
            PFL intersectPoint;
            List<PFL> intersectPoints = new List<PFL>(2);

            // edwjh reports whether the segment crosses edge i and where it does. A segment
            // passing through a corner can be found on two edges.
            for (int i = 0; i < 4; i++)
            {
                if (MathRoutines.edwjh(pointStart, pointEnd, lines[i], lines[i + 1], out intersectPoint))
                {
                    intersectPoints.Add(intersectPoint);
                }
            }

            double distance = MathRoutines.edwjv(pointStart, pointEnd);
            // Two crossings mean the segment passes through the rectangle. With keepOrder, the
            // crossings are added in the order found when their distance apart is within 0.1 of
            // the whole segment's length, and in reverse order otherwise.
            if (2 == intersectPoints.Count)
            {
                if (keepOrder)
                {
                    double interDistance = MathRoutines.edwjv(intersectPoints[0], intersectPoints[1]);
                    if (Math.Abs(distance - interDistance) < 0.1)
                    {
                        result.Add(new PointF(intersectPoints[0].X, intersectPoints[0].Y));
                        result.Add(new PointF(intersectPoints[1].X, intersectPoints[1].Y));
                    }
                    else
                    {
                        result.Add(new PointF(intersectPoints[1].X, intersectPoints[1].Y));
                        result.Add(new PointF(intersectPoints[0].X, intersectPoints[0].Y));
                    }
                }
                else
                {
                    result.Add(new PointF(intersectPoints[0].X, intersectPoints[0].Y));
                    result.Add(new PointF(intersectPoints[1].X, intersectPoints[1].Y));
                }
            }
            else if (1 == intersectPoints.Count)
            {
                // One crossing means one end lies inside. That end and the crossing are added, in
                // an order chosen by comparing their distance with the full length within 0.1.
                // With no crossing, nothing is added.
                PointF point = new PointF(intersectPoints[0].X, intersectPoints[0].Y);
                if (0 <= start.X && start.X <= width &&
                    0 <= start.Y && start.Y <= height)
                {
                    double distance1 = MathRoutines.edwjv(pointStart, intersectPoints[0]);
                    if (Math.Abs(distance - distance1) < 0.1)
                    {
                        result.Add(start);
                        result.Add(point);
                    }
                    else
                    {
                        result.Add(point);
                        result.Add(start);
                    }
                }
                else
                {
                    double distance1 = MathRoutines.edwjv(pointEnd, intersectPoints[0]);
                    if (Math.Abs(distance - distance1) < 0.1)
                    {
                        result.Add(end);
                        result.Add(point);
                    }
                    else
                    {
                        result.Add(point);
                        result.Add(end);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a polyline (spctq) or line-list (spctp) item whose pen comes from a LineStyle:
        /// color, width, round or flat caps, and a dash pattern. Fewer than two points return null.
        /// Dash lengths are in multiples of the pen width and scale with m_iPatternScale; for
        /// example scale 3 gives Dash {6, 6} and DashDot {6, 3, 3, 3}, while Dot uses the width
        /// itself, so width 2 with scale 3 gives {2, 6}.
        /// </summary>
        public fxpqn qpnhv(PFL[] points, bool lineList, LineStyle lineStyle, bool roundCaps)
        {
            if (points == null || points.Length < 2)
            {
                return null;
            }
            fxpqn FastLine2D = new fxpqn((lineList ? fxpqn.pfljl.spctp : fxpqn.pfljl.spctq));
            FastLine2D.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(lineStyle.cjkkl));
            FastLine2D.tjphw.Width = (float)lineStyle.m_dWidth;
            // Setting DashPattern below also switches the pen to a custom dash, and Solid sets the
            // style back to solid.
            FastLine2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            if (roundCaps)
            {
                FastLine2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                FastLine2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                // Round caps and joins with roundCaps; otherwise flat caps with MiterClipped
                // joins, which limit long miter points at sharp corners.
                FastLine2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            }
            else
            {
                FastLine2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                FastLine2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                FastLine2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
            }
            switch (lineStyle.m_enumPattern)
            {
                case LinePattern.Solid:
                    FastLine2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case LinePattern.Dash:
                    FastLine2D.tjphw.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale * 2 };
                    break;
                case LinePattern.DashDot:
                    FastLine2D.tjphw.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
                    break;
                case LinePattern.Dot:
                    FastLine2D.tjphw.DashPattern = new float[] { (float)lineStyle.m_dWidth, (float)lineStyle.m_dWidth * lineStyle.m_iPatternScale };
                    break;
                case LinePattern.SmallDot:
                    FastLine2D.tjphw.DashPattern = new float[] { lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
                    break;
            }
            if (points != null)
            {
                FastLine2D.bloof(points);
                return FastLine2D;
            }
            return null;
        }

        /// <summary>
        /// Builds the same kind of item as qpnhv, but from separate arguments: a raw ARGB color,
        /// the width, the pattern and its scale, with roundedEnds choosing round or flat caps.
        /// </summary>
        public fxpqn qpnhw(PFL[] points, bool lineList, float width, Arction.RenderingDefinitions.LinePattern pattern, int patternScale, Arction.RenderingDefinitions.LineAntialias antialias, int argb, Arction.RenderingDefinitions.LineJointMitering mitering, bool rounded, bool roundedEnds)
        {
            if (points == null || points.Length < 2)
            {
                return null;
            }
            fxpqn FastLine2D = new fxpqn((lineList ? fxpqn.pfljl.spctp : fxpqn.pfljl.spctq));
            FastLine2D.tjphw = new System.Drawing.Pen(System.Drawing.Color.FromArgb(argb));
            FastLine2D.tjphw.Width = width;
            FastLine2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            if (roundedEnds)
            {
                FastLine2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                FastLine2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                FastLine2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            }
            else
            {
                FastLine2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                FastLine2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                FastLine2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
            }
            switch (pattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid:
                    FastLine2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case Arction.RenderingDefinitions.LinePattern.Dash:
                    FastLine2D.tjphw.DashPattern = new float[] { patternScale * 2, patternScale * 2 };
                    break;
                case Arction.RenderingDefinitions.LinePattern.DashDot:
                    FastLine2D.tjphw.DashPattern = new float[] { patternScale * 2, patternScale, patternScale, patternScale };
                    break;
                case Arction.RenderingDefinitions.LinePattern.Dot:
                    FastLine2D.tjphw.DashPattern = new float[] { width, width * patternScale };
                    break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot:
                    FastLine2D.tjphw.DashPattern = new float[] { patternScale, patternScale };
                    break;
            }
            if (points != null)
            {
                FastLine2D.bloof(points);
                return FastLine2D;
            }
            return null;
        }

        /// <summary>
        /// Builds a multi-colored line into the caller's reference. The pen is set up as in qpnhw,
        /// then the type switches to spctn, every ARGB value becomes a ColorRD in tjphu, and blood
        /// receives the points together with those colors. argbColors must not be null. Fewer than
        /// two points leave line unchanged.
        /// </summary>
        internal void qpnhx(PFL[] points, bool lineList, float width, Arction.RenderingDefinitions.LinePattern pattern, int patternScale, Arction.RenderingDefinitions.LineAntialias antialias, int argb, Arction.RenderingDefinitions.LineJointMitering mitering, bool rounded, bool roundedEnds, int[] argbColors, ref fxpqn line)
        {
            if (points == null || points.Length < 2)
            {
                return;
            }
            line = new fxpqn((lineList ? fxpqn.pfljl.spctp : fxpqn.pfljl.spctq));
            line.tjphw.Width = width;
            line.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            if (rounded)
            {
                line.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                line.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                line.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            }
            else
            {
                line.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                line.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                line.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
            }
            switch (pattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid:
                    line.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case Arction.RenderingDefinitions.LinePattern.Dash:
                    line.tjphw.DashPattern = new float[] { patternScale * 2, patternScale * 2 };
                    break;
                case Arction.RenderingDefinitions.LinePattern.DashDot:
                    line.tjphw.DashPattern = new float[] { patternScale * 2, patternScale, patternScale, patternScale };
                    break;
                case Arction.RenderingDefinitions.LinePattern.Dot:
                    line.tjphw.DashPattern = new float[] { width, width * patternScale };
                    break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot:
                    line.tjphw.DashPattern = new float[] { patternScale, patternScale };
                    break;
            }

            var len = argbColors.Length;
            // The spctn tag makes qpnhr draw point pairs, taking each segment's color from tjphu.
            line.tjphv = fxpqn.pfljl.spctn;
            line.tjphu = new List<ColorRD>(len);

            for (int i = 0; i < len; i++)
            {
                var color = ColorRD.FromArgb(argbColors[i]);
                line.tjphu.Add(color);
            }
            if (points != null)
            {
                line.blood(points, line.tjphu);
                return;
            }
            return;
        }

        /// <summary>
        /// Like qpnhv, but with optional per-vertex ARGB colors. With colors the item becomes an
        /// spctn segment list; without them the pen gets the line style's color.
        /// </summary>
        internal fxpqn qpnhy(PFL[] points, bool lineList, LNST lineStyle, bool roundCaps, int[] argbColors)
        {
            if (points == null || points.Length < 2)
            {
                return null;
            }
            fxpqn FastLine2D = new fxpqn((lineList ? fxpqn.pfljl.spctp : fxpqn.pfljl.spctq));
            FastLine2D.tjphw.Width = (float)lineStyle.m_dWidth;
            FastLine2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            if (roundCaps)
            {
                FastLine2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                FastLine2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                FastLine2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            }
            else
            {
                FastLine2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                FastLine2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                FastLine2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
            }
            switch (lineStyle.m_enumPattern)
            {
                case LinePattern.Solid:
                    FastLine2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case LinePattern.Dash:
                    FastLine2D.tjphw.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale * 2 };
                    break;
                case LinePattern.DashDot:
                    FastLine2D.tjphw.DashPattern = new float[] { lineStyle.m_iPatternScale * 2, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
                    break;
                case LinePattern.Dot:
                    FastLine2D.tjphw.DashPattern = new float[] { (float)lineStyle.m_dWidth, (float)lineStyle.m_dWidth * lineStyle.m_iPatternScale };
                    break;
                case LinePattern.SmallDot:
                    FastLine2D.tjphw.DashPattern = new float[] { lineStyle.m_iPatternScale, lineStyle.m_iPatternScale };
                    break;
            }

            if (argbColors != null && argbColors.Length != 0)
            {
                var len = argbColors.Length;
                FastLine2D.tjphv = fxpqn.pfljl.spctn;
                FastLine2D.tjphu = new List<ColorRD>(len);
                for (int i = 0; i < len; i++)
                {
                    var color = ColorRD.FromArgb(argbColors[i]);
                    FastLine2D.tjphu.Add(color);
                }                
            }
            else
            {
                FastLine2D.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(lineStyle.cjkkl));
            }

            // The item is returned only when tjphu is not null; the branch without colors above
            // does not set tjphu.
            if (points != null && FastLine2D.tjphu != null)
            {
                FastLine2D.blood(points, FastLine2D.tjphu);
                return FastLine2D;
            }
            return null;
        }

        /// <summary>
        /// Fills every open target with one ARGB color.
        /// </summary>
        internal void qpnhz(int argb)
        {
            if (brtwa != null)
            {
                brtwa.Clear(System.Drawing.Color.FromArgb(argb));
            }
            if (brtwb != null)
            {
                brtwb.rscdv(System.Drawing.Color.FromArgb(argb));
            }
        }

        /// <summary>
        /// Builds a rectangle through qpnib with gradient angle 0 and stores it in data.
        /// </summary>
        internal void qpnia(RCT rect, double angle, ColorRD color1, ColorRD color2, ref DrawData data)
        {
            data = qpnib(rect, angle, color1, color2, 0);
        }

        /// <summary>
        /// Builds a filled rectangle item; zero or negative width or height returns null. When the
        /// angle is a multiple of 360, it is stored as one corner pair (spcts); otherwise its four
        /// corners are rotated about the centre and stored as a polygon (spctt). Two different
        /// colors give a two-stop linear gradient brush, and equal colors a solid brush. For
        /// example rect (10, 20, 40, 30) at angle 0 gives the corners (10, 20) and (50, 50).
        /// </summary>
        internal fxpqn qpnib(RCT rect, double angle, ColorRD color1, ColorRD color2, double gradientAngle)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return null;
            }

            fxpqn FastLine2D = new fxpqn(fxpqn.pfljl.spctt);
            FastLine2D.tjphw = null;
            // C#'s % keeps the sign of the left side, so -450 becomes -90 and 720 becomes 0.
            angle = angle % 360;

            PBF[] arrPointF;
            if (angle % 360 == 0)
            {
                arrPointF = new PBF[2];
                FastLine2D.tjphv = fxpqn.pfljl.spcts;
                arrPointF[0] = new PBF(rect.X, rect.Y);
                arrPointF[1] = new PBF(rect.Right, rect.Bottom);
                if (color1 != color2)
                {
                    // In the unrotated case the gradient crosses rect at -gradientAngle degrees.
                    // The explicit ColorBlend pins color1 to position 0 and color2 to position 1.
                    FastLine2D.tjphx = new System.Drawing.Drawing2D.LinearGradientBrush(
                        rect.qiqsa(),
                        ExtensionsClass.ToWinFormsColor(color1),
                        ExtensionsClass.ToWinFormsColor(color2),
                        -(float)gradientAngle);
                    System.Drawing.Drawing2D.ColorBlend ColorBlends = new System.Drawing.Drawing2D.ColorBlend(2);
                    ColorBlends.Colors = new System.Drawing.Color[] { ExtensionsClass.ToWinFormsColor(color1), ExtensionsClass.ToWinFormsColor(color2) };
                    ColorBlends.Positions = new float[] { 0.0f, 1.0f };
                    ((System.Drawing.Drawing2D.LinearGradientBrush)FastLine2D.tjphx).InterpolationColors = ColorBlends;
                }
                else
                {
                    FastLine2D.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(color1));
                }
            }
            else
            {
                arrPointF = new PBF[4];
                // The corners are built around the origin, for example ±20 by ±15 for a 40 by 30
                // rect. They are rotated by the negated angle in radians and then moved to the
                // rect's centre, for example (30, 35) for that rect placed at (10, 20).
                float left = -rect.Width / 2.0f;
                float top = -rect.Height / 2.0f;
                float right = rect.Width / 2.0f;
                float bottom = rect.Height / 2.0f;
                
                angle = -MathRoutines.DegreesAsRadians(angle);                
               
                arrPointF[0] = MathRoutines.Rotate(new PBF(left, top), angle);
                arrPointF[1] = MathRoutines.Rotate(new PBF(right, top), angle);
                arrPointF[2] = MathRoutines.Rotate(new PBF(right, bottom), angle);
                arrPointF[3] = MathRoutines.Rotate(new PBF(left, bottom), angle);

                float x = (float)(rect.Left + rect.Width / 2.0f);
                float y = (float)(rect.Top + rect.Height / 2.0f);
                arrPointF[0].X += x;
                arrPointF[0].Y += y;

                arrPointF[1].X += x;
                arrPointF[1].Y += y;

                arrPointF[2].X += x;
                arrPointF[2].Y += y;

                arrPointF[3].X += x;
                arrPointF[3].Y += y;

                if (color1 != color2)
                {
                    // The gradient spans the rotated shape's bounding box, and its angle is the
                    // rotation converted back to degrees, so the blend turns with the rectangle.
                    var minLeftX = Math.Min(arrPointF[0].X, arrPointF[1].X);
                    minLeftX = Math.Min(minLeftX, arrPointF[2].X);
                    minLeftX = Math.Min(minLeftX, arrPointF[3].X);

                    var maxRightX = Math.Max(Math.Max(Math.Max(arrPointF[0].X, arrPointF[1].X), arrPointF[2].X), arrPointF[3].X);

                    var width = maxRightX - minLeftX;

                    var minTopY = Math.Min(arrPointF[0].Y, arrPointF[1].Y);
                    minTopY = Math.Min(minTopY, arrPointF[2].Y);
                    minTopY = Math.Min(minTopY, arrPointF[3].Y);

                    var maxBottomY = Math.Max(Math.Max(Math.Max(arrPointF[0].Y, arrPointF[1].Y), arrPointF[2].Y), arrPointF[3].Y);

                    var height = maxBottomY - minTopY;

                    var gradientRect = new System.Drawing.RectangleF(minLeftX, minTopY, width, height);
                    var degrees = (float)MathRoutines.RadiansAsDegrees(angle);

                    System.Drawing.Drawing2D.LinearGradientBrush LinearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                        gradientRect, ExtensionsClass.ToWinFormsColor(color1), ExtensionsClass.ToWinFormsColor(color2), degrees);
                    System.Drawing.Drawing2D.ColorBlend ColorBlends = new System.Drawing.Drawing2D.ColorBlend(2);
                    ColorBlends.Colors = new System.Drawing.Color[] { ExtensionsClass.ToWinFormsColor(color1), ExtensionsClass.ToWinFormsColor(color2) };
                    ColorBlends.Positions = new float[] { 0.0f, 1.0f };
                    LinearGradientBrush.InterpolationColors = ColorBlends;
                    FastLine2D.tjphx = LinearGradientBrush;
                }
                else
                {
                    FastLine2D.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(color1));
                }
            }

            FastLine2D.blooe(arrPointF);
            return FastLine2D;
        }

        /// <summary>
        /// Places a width by height rectangle at location according to anchor, and passes the same
        /// angle as both the rotation and the gradient angle. The X anchor moves the rectangle left
        /// and the Y anchor works the other way round: anchor (0, 0) gives left = location.X and
        /// top = location.Y - height, anchor (0, 1) puts the top at location.Y, and (0.5, 0.5)
        /// centres the rectangle on location.
        /// </summary>
        internal fxpqn qpnic(PFL anchor, PFL location, float width, float height, float angle, ColorRD color1, ColorRD color2)
        {
            float originLeft = (0.5f - anchor.X) * width;
            float originTop = (anchor.Y - 0.5f) * height;
            float left = -width / 2 + originLeft;
            float top = -height / 2 + originTop;
            return qpnib(new RCT(left + location.X, top + location.Y, width, height), angle, color1, color2, angle);
        }

        /// <summary>
        /// Draws a batch of text items. Each item is measured with qpnir, rotated by -m_dAngle, and
        /// moved to m_pnLocation plus an alignment shift; a null batch does nothing. Each item gets
        /// a new solid brush in its own color.
        /// </summary>
        internal void qpnid(IEnumerable<BatchTextDrawItem> items)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                System.Drawing.Brush brush = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(item.m_color));
                RCT rect = qpnir(item.m_strText, item.m_font);
                float width = rect.Width;
                float height = rect.Height;
                double theta = MathRoutines.DegreesAsRadians(item.m_dAngle);
                // The measured box's corners, centred on the origin and rotated by the item's
                // angle converted to radians.
                PBF[] arrPoints = new PBF[]
                {
                    MathRoutines.Rotate(new PBF(-width / 2, -height / 2), theta),
                    MathRoutines.Rotate(new PBF(width / 2, -height / 2), theta),
                    MathRoutines.Rotate(new PBF(width / 2, height / 2), theta),
                    MathRoutines.Rotate(new PBF(-width / 2, height / 2), theta),
                };
                // After the loop, left and top hold the largest X and Y of the rotated corners,
                // and right and bottom the smallest, because each starts at the opposite end of
                // its comparison.
                float left = float.MinValue;
                float right = float.MaxValue;
                float top = float.MinValue;
                float bottom = float.MaxValue;
                for (int i = 0, length = arrPoints.Length; i < length; i++)
                {
                    if (arrPoints[i].X > left)
                    {
                        left = arrPoints[i].X;
                    }
                    if (arrPoints[i].X < right)
                    {
                        right = arrPoints[i].X;
                    }
                    if (arrPoints[i].Y > top)
                    {
                        top = arrPoints[i].Y;
                    }
                    if (arrPoints[i].Y < bottom)
                    {
                        bottom = arrPoints[i].Y;
                    }
                }

                // Near alignment adds no shift. Center shifts by the negated left or top value
                // computed above, and Far by the negated right or bottom value.
                float x = 0;
                float y = 0;
                if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    x = -left;
                }
                else if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    x = -right;
                }
                if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
                {
                    y = -top;
                }
                else if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
                {
                    y = -bottom;
                }

                var tempStyle = item.m_font;
                // wayrw path: the target's matrix is saved, reset with rscbt, rotated and
                // translated, and restored after the text is drawn.
                if (m_mode == fxpkg.wayrw)
                {
                    var oldMatrix = brtwb.xtadd;
                    brtwb.rscbt();
                    brtwb.rsccb((float)(-item.m_dAngle)); // rotate relative to current lightning chart rotation 
                    brtwb.rscbx(item.m_pnLocation.X + x, item.m_pnLocation.Y + y, System.Drawing.Drawing2D.MatrixOrder.Append);

                    var tempFont = tempStyle;
                    // When the DPI factor in DpiHelper.iupxd.Y is not 1, a font scaled by that
                    // factor is used for drawing on brtwb.
                    if (DpiHelper.iupxd.Y != 1f)
                    {
                        tempFont = new SharedFont(tempStyle, tempStyle.Size * DpiHelper.iupxd.Y);
                    }

                    var winFormsFont = tempFont.qiqwy();
                    // winFormsDrawStart is the font's cell ascent divided by its line spacing,
                    // times the line height at iupxg.Y, divided by the DPI factor. The text on
                    // brtwb is drawn that much lower than on the GDI+ path.
                    var winFormsDrawStart = winFormsFont.FontFamily.GetCellAscent(winFormsFont.Style) * winFormsFont.GetHeight(DpiHelper.iupxg.Y) / winFormsFont.FontFamily.GetLineSpacing(winFormsFont.Style) / DpiHelper.iupxd.Y;
                    System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
                    format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
                    brtwb.rscfa(item.m_strText, winFormsFont, brush, new System.Drawing.PointF(-width / 2, -height / 2 + winFormsDrawStart), format);

                    brtwb.xtadd = oldMatrix;
                    winFormsFont.Dispose();
                }
                else
                {
                    // On the GDI+ path, RotateTransform multiplies onto the existing transform and
                    // the translation is appended, so the text keeps any transform that was
                    // already set.
                    var oldMatrix = brtwa.Transform;
                    brtwa.RotateTransform((float)(-item.m_dAngle)); // rotate relative to current lightning chart rotation 
                    brtwa.TranslateTransform(item.m_pnLocation.X + x, item.m_pnLocation.Y + y, System.Drawing.Drawing2D.MatrixOrder.Append);

                    System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
                    format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;

                    brtwa.DrawString(item.m_strText, tempStyle.qiqwy(), brush, new System.Drawing.PointF(-width / 2, -height / 2), format);
                    brtwa.Transform = oldMatrix;
                }
            }
        }

        /// <summary>
        /// Returns the clip rectangle last stored by qpnif.
        /// </summary>
        internal RCT qpnie()
        {
            return m_clipRect;
        }

        /// <summary>
        /// Stores clipRect and applies it. An empty rectangle clears the path clips (qpnhl, then
        /// qpnhm, which does nothing with empty paths) and removes all clipping. A non-empty
        /// rectangle becomes the clip; on brtwa, SetClip with a rectangle replaces the whole clip
        /// region, so any path clip applied earlier is gone and must be applied again with qpnhm
        /// afterwards.
        /// </summary>
        internal void qpnif(RCT clipRect)
        {
            m_clipRect = clipRect;
            if (brtwa != null)
            {
                if (m_clipRect.IsEmpty)
                {
                    qpnhl();
                    qpnhm();
                    brtwa.ResetClip();
                }
                else
                {
                    brtwa.SetClip(new System.Drawing.RectangleF(m_clipRect.X, m_clipRect.Y, m_clipRect.Width, m_clipRect.Height));
                }
            }
            else if (brtwb != null)
            {
                if (m_clipRect.IsEmpty)
                {
                    qpnhl();
                    qpnhm();
                    brtwb.rschb();
                }
                else
                {
                    brtwb.rscgv(new System.Drawing.RectangleF(m_clipRect.X, m_clipRect.Y, m_clipRect.Width, m_clipRect.Height));
                }
            }
        }

        /// <summary>
        /// Fills an axis-aligned rectangle in one color by building it with qpnib, then drawing and
        /// disposing it at once. A zero or negative size gives null, which qpnhr skips.
        /// </summary>
        internal void qpnig(RCT rect, ColorRD color)
        {
            qpnhr(qpnib(rect, 0, color, color, 0));
        }

        /// <summary>
        /// Draws a rectangular border as a ring of triangles around rect's centre, rotated by
        /// -angle. The corners are placed relative to the centre, or relative to the anchor when
        /// the anchor is not (0.5, 0.5) or the angle is not a multiple of 90. An Inner border
        /// insets a second ring by borderWidth and an Outer border grows one. With no border or a
        /// zero width nothing is drawn, and the frame uses color.
        /// </summary>
        internal RCT qpnih(RCT rect, PFL anchor, double angle, BorderType borderType, float borderWidth, ColorRD color, ColorRD borderColor)
        {
            RCT result = RCT.Empty;
            if (brtwa == null && brtwb == null)
            {
                return result;
            }
            float width = rect.Width;
            float height = rect.Height;
            PointF centerAbsolute = new PointF(rect.X + width / 2, rect.Y + height / 2);
            PointF center = new PointF(centerAbsolute.X, centerAbsolute.Y);
            int vertices = 4;
            System.Drawing.PointF[] points = new System.Drawing.PointF[vertices];
            // Anchor corners: anchor (0, 0) with a 20 by 10 box gives (0, 0), (20, 0), (20, 10)
            // and (0, 10), so the box hangs from the pivot point. The centred branch gives (-10,
            // -5) to (10, 5).
            if (anchor.X != 0.5f || anchor.Y != 0.5f || angle % 90 != 0)
            {
                points[0].X = -anchor.X * width;
                points[0].Y = -anchor.Y * height;

                points[1].X = (1 - anchor.X) * width;
                points[1].Y = -anchor.Y * height;

                points[2].X = (1 - anchor.X) * width;
                points[2].Y = (1 - anchor.Y) * height;

                points[3].X = -anchor.X * width;
                points[3].Y = (1 - anchor.Y) * height;
            }
            else
            {
                points[0].X = -width / 2;
                points[0].Y = -height / 2;

                points[1].X = width / 2;
                points[1].Y = -height / 2;

                points[2].X = width / 2;
                points[2].Y = height / 2;

                points[3].X = -width / 2;
                points[3].Y = height / 2;
            }

            PointF[] outer = null;
            PointF[] inner = null;
            if (borderType == BorderType.Inner && borderWidth > 0)
            {
                inner = new PointF[vertices];
                inner[0].X = points[0].X + borderWidth;
                inner[0].Y = points[0].Y + borderWidth;
                inner[1].X = points[1].X - borderWidth;
                inner[1].Y = points[1].Y + borderWidth;
                inner[2].X = points[2].X - borderWidth;
                inner[2].Y = points[2].Y - borderWidth;
                inner[3].X = points[3].X + borderWidth;
                inner[3].Y = points[3].Y - borderWidth;
            }
            else if (borderType == BorderType.Outer && borderWidth > 0)
            {
                outer = new PointF[vertices];
                outer[0].X = points[0].X - borderWidth;
                outer[0].Y = points[0].Y - borderWidth;
                outer[1].X = points[1].X + borderWidth;
                outer[1].Y = points[1].Y - borderWidth;
                outer[2].X = points[2].X + borderWidth;
                outer[2].Y = points[2].Y + borderWidth;
                outer[3].X = points[3].X - borderWidth;
                outer[3].Y = points[3].Y + borderWidth;
            }

            // One ring pair yields 8 triangles, that is 24 vertices, for the band between the
            // inner and outer rings.
            int verticesTotal = 0;
            if (outer != null)
            {
                verticesTotal += 8;
            }
            if (inner != null)
            {
                verticesTotal += 8;
            }
            PFL[] lines = new PFL[verticesTotal * 3];
            int count = 0;

            PointF[] innerPoints = null;
            PointF[] outerPoints = null;
            if (borderType == BorderType.Inner && borderWidth > 0)
            {
                innerPoints = inner;
                outerPoints = points;
            }
            else if (borderType == BorderType.Outer)
            {
                innerPoints = points;
                outerPoints = outer;
            }
            else
            {
                innerPoints = points;
            }

            // Four sides, each made of two triangles joining outer and inner corners. The top side
            // uses (outer0, inner1, inner0) and (outer0, outer1, inner1); the right, bottom and
            // left sides follow the same pattern around the box.
            if (outerPoints != null)
            {
                lines[count].X = outerPoints[0].X;
                lines[count++].Y = outerPoints[0].Y;

                lines[count].X = innerPoints[1].X;
                lines[count++].Y = innerPoints[1].Y;

                lines[count].X = innerPoints[0].X;
                lines[count++].Y = innerPoints[0].Y;

                lines[count].X = outerPoints[0].X;
                lines[count++].Y = outerPoints[0].Y;

                lines[count].X = outerPoints[1].X;
                lines[count++].Y = outerPoints[1].Y;

                lines[count].X = innerPoints[1].X;
                lines[count++].Y = innerPoints[1].Y;

                lines[count].X = innerPoints[1].X;
                lines[count++].Y = innerPoints[1].Y;

                lines[count].X = outerPoints[1].X;
                lines[count++].Y = outerPoints[1].Y;

                lines[count].X = innerPoints[2].X;
                lines[count++].Y = innerPoints[2].Y;

                lines[count].X = outerPoints[1].X;
                lines[count++].Y = outerPoints[1].Y;

                lines[count].X = outerPoints[2].X;
                lines[count++].Y = outerPoints[2].Y;

                lines[count].X = innerPoints[2].X;
                lines[count++].Y = innerPoints[2].Y;

                lines[count].X = outerPoints[2].X;
                lines[count++].Y = outerPoints[2].Y;

                lines[count].X = innerPoints[3].X;
                lines[count++].Y = innerPoints[3].Y;

                lines[count].X = innerPoints[2].X;
                lines[count++].Y = innerPoints[2].Y;

                lines[count].X = outerPoints[2].X;
                lines[count++].Y = outerPoints[2].Y;

                lines[count].X = outerPoints[3].X;
                lines[count++].Y = outerPoints[3].Y;

                lines[count].X = innerPoints[3].X;
                lines[count++].Y = innerPoints[3].Y;

                lines[count].X = outerPoints[0].X;
                lines[count++].Y = outerPoints[0].Y;

                lines[count].X = innerPoints[0].X;
                lines[count++].Y = innerPoints[0].Y;

                lines[count].X = outerPoints[3].X;
                lines[count++].Y = outerPoints[3].Y;

                lines[count].X = innerPoints[0].X;
                lines[count++].Y = innerPoints[0].Y;

                lines[count].X = innerPoints[3].X;
                lines[count++].Y = innerPoints[3].Y;

                lines[count].X = outerPoints[3].X;
                lines[count++].Y = outerPoints[3].Y;
            }

            // With no border the array is empty, so nothing is drawn.
            if (lines.Length == 0)
            {
                return result;
            }

            // The frame is drawn with the target's transform rotated by -angle and moved to the
            // centre, and the transform is restored afterwards. qpnhr disposes the frame item
            // after drawing it.
            if (m_mode == fxpkg.wayrw)
            {
                var oldMatrix = brtwb.xtadd;
                brtwb.rsccb((float)(-angle)); // rotate relative to current lightning chart rotation 
                brtwb.rscbx(center.X, center.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                qpnhr(qpnio(lines, color, true));
                brtwb.xtadd = oldMatrix;
            }
            else
            {
                var oldMatrix = brtwa.Transform;
                brtwa.RotateTransform((float)(-angle)); // rotate relative to current lightning chart rotation 
                brtwa.TranslateTransform(center.X, center.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                qpnhr(qpnio(lines, color, true));
                brtwa.Transform = oldMatrix;
            }
            return result;
        }

        /// <summary>
        /// Builds the draw item for point markers at positions in one of many shapes from style:
        /// size sgenr by sgens, rotation sgenz, stroke width sgeoc, fill color sgent and line color
        /// sgeod. When target names a color slot and argbColors is not empty, those colors replace
        /// that slot point by point. The type tag is set per shape, and most shapes give triangle
        /// or quad vertex lists with one color per vertex.
        /// </summary>
        internal fxpqn qpnii(PFL[] positions, fxpma style, PCT target = PCT.None, int[] argbColors = null)
        {
            int[] colors = argbColors;
            fxpqn PrimPointQuad = new fxpqn(fxpqn.pfljl.spctm);
            PrimPointQuad.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            // These converters hold either a single color or a list. They are indexed per point
            // below, and their IsArray property tells the two cases apart.
            SingleItemArrayConverter<ColorRD> colorFillPoint = (SingleItemArrayConverter<ColorRD>)style.sgent;
            SingleItemArrayConverter<ColorRD> colorLineLeft = (SingleItemArrayConverter<ColorRD>)style.sgeod;

            bool isHollow = false;
            // Per-point colors apply only with a target other than None and at least one color.
            bool updateColors = target != PCT.None && colors != null && colors.Length != 0;
            if (updateColors)
            {
                var colorsLength = colors.Length;
                var clrPrim = new ColorRD[colorsLength];
                // The ARGB ints are converted in parallel. Each index writes only its own slot, so
                // the writes do not conflict.
                System.Threading.Tasks.Parallel.For(0, colorsLength, fxpmj.akidr, i =>
                {
                    clrPrim[i] = ColorRD.FromArgb(colors[i]);
                });

                // Only Fill and LineLeft are mapped here; the other targets are handled for the
                // general shapes further down.
                switch (target)
                {
                    case PCT.Fill:
                        colorFillPoint = (SingleItemArrayConverter<ColorRD>)clrPrim;
                        break;
                    case PCT.LineLeft:
                        colorLineLeft = (SingleItemArrayConverter<ColorRD>)clrPrim;
                        break;
                }
            }

            if (style.sgeof == Shape.Circle)
            {
                var stroke = (float)style.sgeoc;
                // No stroke: plain ellipses (spctm) of sgenr by sgens, drawn in the fill colors.
                if (stroke <= 0f)
                {
                    PrimPointQuad.tjpia = (float)style.sgenr;
                    PrimPointQuad.tjpib = (float)style.sgens;
                    PrimPointQuad.bloog(positions, (ColorRD[])colorFillPoint);
                }
                else
                {
                    // With a stroke the circle is triangulated. First come the triangles from
                    // TriangulateSector, colored with the line colors, then those from
                    // TriangulateCircleList, colored with the fill colors; the second call reuses
                    // the unitCircle that the first returns.
                    PrimPointQuad.tjphv = fxpqn.pfljl.spctr;

                    var n = positions.Length;
                    var points = new PFL[n];
                    for (int i = 0; i < n; i++)
                    {
                        points[i].X = positions[i].X;
                        points[i].Y = positions[i].Y;
                    }
                    var shadowStyle = TA.TriangulateSector(points, (float)style.sgenr, (float)style.sgens, (float)style.sgenz, colorFillPoint[0].ToArgb(), stroke, out SharpDX.Vector2[] unitCircle);

                    var count = shadowStyle.Length;
                    var arrPointF = new PFL[3];
                    // Each marker owns segmentCount consecutive triangles, so triangle i belongs
                    // to point i / segmentCount. For example 2 points and 48 vertices give 16
                    // triangles, 8 per point, and triangles 0 to 7 take point 0's color.
                    var segmentCount = count / n / 3;
                    var clrColors = new ColorRD[3];
                    for (int i = 0; i < count / 3; i++)
                    {
                        // The three vertex colors are set only when a new point's block of
                        // triangles starts, and are reused for the rest of that block.
                        if (i % segmentCount == 0)
                        {
                            var color = colorLineLeft[i / segmentCount];
                            clrColors[2] = clrColors[1] = clrColors[0] = color;
                        }

                        arrPointF[0].X = shadowStyle[i * 3].X;
                        arrPointF[0].Y = shadowStyle[i * 3].Y;

                        arrPointF[1].X = shadowStyle[i * 3 + 1].X;
                        arrPointF[1].Y = shadowStyle[i * 3 + 1].Y;

                        arrPointF[2].X = shadowStyle[i * 3 + 2].X;
                        arrPointF[2].Y = shadowStyle[i * 3 + 2].Y;

                        PrimPointQuad.bloog(arrPointF, clrColors);
                    }

                    var lines = TA.TriangulateCircleList(points, (float)style.sgenr, (float)style.sgens,
                        (float)style.sgenz, style.sgent.ToArgb(), style.sgenu.ToArgb(), stroke, style.sgeob, unitCircle);

                    count = lines.Length;
                    segmentCount = count / n / 3;
                    for (int i = 0; i < count / 3; i++)
                    {
                        if (i % segmentCount == 0)
                        {
                            var color = colorFillPoint[i / segmentCount];
                            clrColors[2] = clrColors[1] = clrColors[0] = color;
                        }

                        arrPointF[0].X = lines[i * 3].X;
                        arrPointF[0].Y = lines[i * 3].Y;

                        arrPointF[1].X = lines[i * 3 + 1].X;
                        arrPointF[1].Y = lines[i * 3 + 1].Y;

                        arrPointF[2].X = lines[i * 3 + 2].X;
                        arrPointF[2].Y = lines[i * 3 + 2].Y;

                        PrimPointQuad.bloog(arrPointF, clrColors);
                    }
                }
            }
            else if (style.sgeof == Shape.Rectangle)
            {
                var angle = style.sgenz;
                // Unrotated rectangles become corner pairs snapped to whole numbers (spcts): one
                // for the fill and, with a stroke, four more for the border strips.
                if (angle % 360 == 0)
                {
                    PrimPointQuad.tjphv = fxpqn.pfljl.spcts;
                    var n = positions.Length;
                    var w = (float)(style.sgenr / 2);
                    var h = (float)(style.sgens / 2);
                    var stroke = (int)style.sgeoc;
                    for (int i = 0; i < n; i++)
                    {
                        // Worked example: position (50, 40), size 10 by 6 and stroke 2 give an
                        // outer box with left 43, top 35, right 57 and bottom 45. The fill is (45,
                        // 37, 10, 6), and the strips are top (43, 35, 14, 2), right (55, 37, 2,
                        // 6), bottom (43, 43, 14, 2) and left (43, 37, 2, 6).
                        var left = (int)(positions[i].X - w - stroke);
                        var top = (int)(positions[i].Y - h - stroke);
                        var right = (int)(left + w * 2 + stroke * 2);
                        var bottom = (int)(top + h * 2 + stroke * 2);
                        var width = right - left;
                        var height = bottom - top;
                        RCT rect = new RCT(
                            (left + stroke),
                            (top + stroke),
                            (right - left - stroke * 2),
                            (bottom - top - stroke * 2));

                        var arrPointF = new PFL[] { new PFL(rect.Left, rect.Top), new PFL(rect.Right, rect.Bottom) };

                        var arrColorsFillPoint = new ColorRD[] { colorFillPoint[i], colorFillPoint[i] };
                        PrimPointQuad.bloog(arrPointF, arrColorsFillPoint);
                        if (stroke > 0)
                        {
                            var arrColors = new ColorRD[] { colorLineLeft[i], colorLineLeft[i] };

                            rect.X = left;
                            rect.Y = top;
                            rect.Width = width;
                            rect.Height = stroke;
                            arrPointF = new PFL[] { new PFL(rect.Left, rect.Top), new PFL(rect.Right, rect.Bottom) };
                            PrimPointQuad.bloog(arrPointF, arrColors);

                            rect.X = right - stroke;
                            rect.Y = top + stroke;
                            rect.Width = stroke;
                            rect.Height = height - stroke * 2;
                            arrPointF = new PFL[] { new PFL(rect.Left, rect.Top), new PFL(rect.Right, rect.Bottom) };
                            PrimPointQuad.bloog(arrPointF, arrColors);

                            rect.X = left;
                            rect.Y = bottom - stroke;
                            rect.Width = width;
                            rect.Height = stroke;
                            arrPointF = new PFL[] { new PFL(rect.Left, rect.Top), new PFL(rect.Right, rect.Bottom) };
                            PrimPointQuad.bloog(arrPointF, arrColors);

                            rect.X = left;
                            rect.Y = top + stroke;
                            rect.Width = stroke;
                            rect.Height = height - stroke * 2;
                            arrPointF = new PFL[] { new PFL(rect.Left, rect.Top), new PFL(rect.Right, rect.Bottom) };
                            PrimPointQuad.bloog(arrPointF, arrColors);
                        }
                    }
                }
                else
                {
                    // Rotated rectangles become 4-vertex polygons (spctu with tjpic 4): one fill
                    // quad and, with a stroke, four border quads.
                    PrimPointQuad.tjphv = fxpqn.pfljl.spctu;

                    var n = positions.Length;
                    var w = (float)(style.sgenr / 2);
                    var h = (float)(style.sgens / 2);
                    var strokeMid = (float)(style.sgeoc);
                    var t = MathRoutines.DegreesAsRadians(-style.sgenz);

                    // Corner offsets are rotated once and reused for all points. Indices 0 to 3
                    // are the fill corners, 4 to 7 the corners grown by the stroke in both
                    // directions, and 8 to 11 the corners grown only in X; the border quads are
                    // built from these.
                    var polygon = new PBF[]
                    {
                        MathRoutines.Rotate(new PBF(-w, -h), t),
                        MathRoutines.Rotate(new PBF( w, -h), t),
                        MathRoutines.Rotate(new PBF( w,  h), t),
                        MathRoutines.Rotate(new PBF(-w,  h), t),

                        MathRoutines.Rotate(new PBF(-w - strokeMid, -h - strokeMid), t),
                        MathRoutines.Rotate(new PBF( w + strokeMid, -h - strokeMid), t),
                        MathRoutines.Rotate(new PBF( w + strokeMid,  h + strokeMid), t),
                        MathRoutines.Rotate(new PBF(-w - strokeMid,  h + strokeMid), t),

                        MathRoutines.Rotate(new PBF(-w - strokeMid, -h), t),
                        MathRoutines.Rotate(new PBF( w + strokeMid, -h), t),
                        MathRoutines.Rotate(new PBF( w + strokeMid,  h), t),
                        MathRoutines.Rotate(new PBF(-w - strokeMid,  h), t),
                    };

                    var lines = new PFL[16];
                    var colorsUse = new ColorRD[16];
                    var colorFor = new ColorRD[4];

                    PrimPointQuad.tjpic = 4;
                    var tempPA4 = new PFL[4];

                    int c0 = 0;
                    int c1 = 1;
                    int c2 = 2;
                    int c3 = 3;
                    int c4 = 4;
                    int c5 = 5;
                    int c6 = 6;
                    int c7 = 7;
                    int c8 = 8;
                    int c9 = 9;
                    int c10 = 10;
                    int c11 = 11;

                    for (int i = 0; i < n; i++)
                    {
                        // With per-point colors the colors are rebuilt for every point; otherwise
                        // the first point's colors are kept for all of them.
                        if (updateColors || i == 0)
                        {
                            colorFor = new ColorRD[] { colorFillPoint[i], colorFillPoint[i], colorFillPoint[i], colorFillPoint[i] };
                            for (int j = 0; j < lines.Length; j++)
                            {
                                colorsUse[j] = colorLineLeft[i];
                            }
                        }

                        for (int j = 0; j < 4; j++)
                        {
                            tempPA4[j].X = positions[i].X + polygon[j].X;
                            tempPA4[j].Y = positions[i].Y + polygon[j].Y;
                        }
                        // A zero or negative stroke adds the fill quad without colors, so qpnhr
                        // fills it with the item's solid brush.
                        if (strokeMid <= 0)
                        {
                            PrimPointQuad.bloof(tempPA4);
                        }
                        else
                        {
                            PrimPointQuad.bloog(tempPA4, colorFor);

                            // Top edge.
                            lines[0].X = positions[i].X + polygon[c4].X;
                            lines[0].Y = positions[i].Y + polygon[c4].Y;
                            lines[1].X = positions[i].X + polygon[c5].X;
                            lines[1].Y = positions[i].Y + polygon[c5].Y;
                            lines[2].X = positions[i].X + polygon[c9].X;
                            lines[2].Y = positions[i].Y + polygon[c9].Y;
                            lines[3].X = positions[i].X + polygon[c8].X;
                            lines[3].Y = positions[i].Y + polygon[c8].Y;

                            // Right edge.
                            lines[4].X = positions[i].X + polygon[c1].X;
                            lines[4].Y = positions[i].Y + polygon[c1].Y;
                            lines[5].X = positions[i].X + polygon[c9].X;
                            lines[5].Y = positions[i].Y + polygon[c9].Y;
                            lines[6].X = positions[i].X + polygon[c10].X;
                            lines[6].Y = positions[i].Y + polygon[c10].Y;
                            lines[7].X = positions[i].X + polygon[c2].X;
                            lines[7].Y = positions[i].Y + polygon[c2].Y;

                            // Bottom edge.
                            lines[8].X = positions[i].X + polygon[c11].X;
                            lines[8].Y = positions[i].Y + polygon[c11].Y;
                            lines[9].X = positions[i].X + polygon[c10].X;
                            lines[9].Y = positions[i].Y + polygon[c10].Y;
                            lines[10].X = positions[i].X + polygon[c6].X;
                            lines[10].Y = positions[i].Y + polygon[c6].Y;
                            lines[11].X = positions[i].X + polygon[c7].X;
                            lines[11].Y = positions[i].Y + polygon[c7].Y;

                            // Left edge.
                            lines[12].X = positions[i].X + polygon[c8].X;
                            lines[12].Y = positions[i].Y + polygon[c8].Y;
                            lines[13].X = positions[i].X + polygon[c0].X;
                            lines[13].Y = positions[i].Y + polygon[c0].Y;
                            lines[14].X = positions[i].X + polygon[c3].X;
                            lines[14].Y = positions[i].Y + polygon[c3].Y;
                            lines[15].X = positions[i].X + polygon[c11].X;
                            lines[15].Y = positions[i].Y + polygon[c11].Y;

                            PrimPointQuad.bloog(lines, colorsUse);
                        }
                    }
                }
            }
            else if (style.sgeof == Shape.Triangle)
            {
                // Triangles are stored as a triangle list with one color per vertex.
                PrimPointQuad.tjphv = fxpqn.pfljl.spctr;
                var n = positions.Length;
                var stroke = (float)style.sgeoc;
                // No stroke: one triangle per point with apex (0, -h) and base corners (-w, h) and
                // (w, h), rotated by the negated angle and moved onto the point.
                if (stroke <= 0)
                {
                    var w = (float)(style.sgenr / 2);
                    var h = (float)(style.sgens / 2);
                    double t = MathRoutines.DegreesAsRadians(-style.sgenz);
                    var p1 = MathRoutines.Rotate(new PBF(-w, h), t);
                    var p2 = MathRoutines.Rotate(new PBF(0, -h), t);
                    var p3 = MathRoutines.Rotate(new PBF(w, h), t);

                    for (int i = 0; i < n; i++)
                    {
                        var arrPointF = new PFL[] {
                            new PFL((positions[i].X + p1.X), (positions[i].Y +  p1.Y)),
                            new PFL((positions[i].X + p2.X), (positions[i].Y +  p2.Y)),
                            new PFL((positions[i].X + p3.X), (positions[i].Y +  p3.Y))
                        };
                        var arrColors = new ColorRD[] { colorFillPoint[i], colorFillPoint[i], colorFillPoint[i] };
                        PrimPointQuad.bloog(arrPointF, arrColors);
                    }
                }
                else
                {
                    // With a stroke, two triangles are built from the unit vector (0, -1) turned
                    // by 120, 240 and 360 degrees. p1 is scaled by the marker size, p0 by the size
                    // plus twice the stroke, both by the same factor x, and both are then rotated
                    // by -sgenz. The 360-degree corner is the apex.
                    const int m = 3;
                    var inner = new SharpDX.Vector2(0, -1);
                    var strokeMid = (float)style.sgeoc;
                    var x = 0.63661975f;
                    var scaleMatrix0 = SharpDX.Matrix.Scaling((((float)style.sgenr + (strokeMid) * 2f)) * x, (((float)style.sgens + (strokeMid) * 2f)) * x, 0f);
                    var scaleMatrix1 = SharpDX.Matrix.Scaling((float)(style.sgenr) * x, (float)(style.sgens) * x, 0f);
                    var rotMatrix = SharpDX.Matrix.RotationZ((float)(-style.sgenz * Math.PI / 180.0));
                    var p0 = new SharpDX.Vector2[m];
                    var p1 = new SharpDX.Vector2[m];
                    for (int j = 0; j < m; j++)
                    {
                        var rot = SharpDX.Matrix.RotationZ((float)((j + 1) * (2 * Math.PI) / m));
                        p0[j] = SharpDX.Vector2.TransformCoordinate(inner, rot);
                        p0[j] = SharpDX.Vector2.TransformCoordinate(p0[j], scaleMatrix0 * rotMatrix);
                        p1[j] = SharpDX.Vector2.TransformCoordinate(inner, rot);
                        p1[j] = SharpDX.Vector2.TransformCoordinate(p1[j], scaleMatrix1 * rotMatrix);
                    }

                    var colorsUse = new ColorRD[] { colorFillPoint[0], colorFillPoint[0], colorFillPoint[0] };
                    var colorsUse2 = new ColorRD[18];

                    var lines = new PFL[3];
                    var lines2 = new PFL[18];
                    for (int i = 0; i < n; i++)
                    {
                        if (updateColors || i == 0)
                        {
                            colorsUse = new ColorRD[] { colorFillPoint[i], colorFillPoint[i], colorFillPoint[i] };

                            for (int j = 0; j < 18; j++)
                            {
                                colorsUse2[j] = colorLineLeft[i];
                            }
                        }

                        for (int j = 0; j < m; j++)
                        {
                            lines[j].X = positions[i].X + p1[j].X;
                            lines[j].Y = positions[i].Y + p1[j].Y;
                        }

                        if (strokeMid <= 0)
                        {
                            PrimPointQuad.bloof(lines);
                        }
                        else
                        {
                            // The inner triangle is the fill. The 18 vertices below form six
                            // triangles that fill the band between the outer corners p0 and the
                            // inner corners p1.
                            PrimPointQuad.bloog(lines, colorsUse);
                            lines2[0].X = positions[i].X + p0[0].X;
                            lines2[0].Y = positions[i].Y + p0[0].Y;
                            lines2[1].X = positions[i].X + p1[1].X;
                            lines2[1].Y = positions[i].Y + p1[1].Y;
                            lines2[2].X = positions[i].X + p1[0].X;
                            lines2[2].Y = positions[i].Y + p1[0].Y;

                            lines2[3].X = positions[i].X + p0[0].X;
                            lines2[3].Y = positions[i].Y + p0[0].Y;
                            lines2[4].X = positions[i].X + p0[1].X;
                            lines2[4].Y = positions[i].Y + p0[1].Y;
                            lines2[5].X = positions[i].X + p1[1].X;
                            lines2[5].Y = positions[i].Y + p1[1].Y;

                            lines2[6].X = positions[i].X + p0[0].X;
                            lines2[6].Y = positions[i].Y + p0[0].Y;
                            lines2[7].X = positions[i].X + p1[0].X;
                            lines2[7].Y = positions[i].Y + p1[0].Y;
                            lines2[8].X = positions[i].X + p1[2].X;
                            lines2[8].Y = positions[i].Y + p1[2].Y;

                            lines2[9].X = positions[i].X + p0[0].X;
                            lines2[9].Y = positions[i].Y + p0[0].Y;
                            lines2[10].X = positions[i].X + p1[2].X;
                            lines2[10].Y = positions[i].Y + p1[2].Y;
                            lines2[11].X = positions[i].X + p0[2].X;
                            lines2[11].Y = positions[i].Y + p0[2].Y;

                            lines2[12].X = positions[i].X + p1[2].X;
                            lines2[12].Y = positions[i].Y + p1[2].Y;
                            lines2[13].X = positions[i].X + p1[1].X;
                            lines2[13].Y = positions[i].Y + p1[1].Y;
                            lines2[14].X = positions[i].X + p0[1].X;
                            lines2[14].Y = positions[i].Y + p0[1].Y;

                            lines2[15].X = positions[i].X + p1[2].X;
                            lines2[15].Y = positions[i].Y + p1[2].Y;
                            lines2[16].X = positions[i].X + p0[1].X;
                            lines2[16].Y = positions[i].Y + p0[1].Y;
                            lines2[17].X = positions[i].X + p0[2].X;
                            lines2[17].Y = positions[i].Y + p0[2].Y;

                            PrimPointQuad.bloog(lines2, colorsUse2);
                        }
                    }
                }
            }
            else
            {
                // For the remaining shapes, a single fill color replaces the default brush.
                if (!colorFillPoint.IsArray)
                    PrimPointQuad.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor((ColorRD)colorFillPoint));

                PFD[] oldArray = null;
                var n = positions.Length;
                var points = new PFL[n];
                for (int i = 0; i < n; i++)
                {
                    points[i].X = positions[i].X;
                    points[i].Y = positions[i].Y;
                }

                // Colors passed to the triangulation helpers. With per-point colors the matching
                // slot is replaced: LineBottom goes into the variable named tempShadowLineLeft,
                // and LineLeft into the one named tempShadowLineRight.
                var tempShadowFillPoint = (ArgbColorArray)style.sgent.ToArgb();
                var tempShadowLineTop = (ArgbColorArray)style.sgenu.ToArgb();
                var tempShadowLineLeft = (ArgbColorArray)style.sgenv.ToArgb();
                var tempShadowLineRight = (ArgbColorArray)style.sgeod.ToArgb();

                if (updateColors)
                {
                    switch (target)
                    {
                        case PCT.Fill:
                            tempShadowFillPoint = (ArgbColorArray)colors;
                            break;
                        case PCT.LineTop:
                            tempShadowLineTop = (ArgbColorArray)colors;
                            break;
                        case PCT.LineBottom:
                            tempShadowLineLeft = (ArgbColorArray)colors;
                            break;
                        case PCT.LineLeft:
                            tempShadowLineRight = (ArgbColorArray)colors;
                            break;
                    }
                }

                // Cross, cross-aim and flag shapes come back as colored triangle vertices in
                // oldArray, which are converted at the end. The cursor shapes fill the item
                // directly as line lists and set isHollow.
                if (style.sgeof == Shape.Cross)
                {
                    oldArray = TA.TriangulateCrossList(points, (float)style.sgenr, (float)style.sgens, (float)style.sgenz,
                        tempShadowFillPoint, tempShadowLineTop, tempShadowLineRight, (float)style.sgeoc, style.sgeob);
                }

                else if (style.sgeof == Shape.CrossAim)
                {
                    oldArray = TA.TriangulateCrossAimList(points, (float)style.sgenr, (float)style.sgens, (float)style.sgenz,
                        tempShadowFillPoint, tempShadowLineTop, tempShadowLineRight, (float)style.sgeoc, style.sgeob);
                }
                else if (style.sgeof == Shape.Flag || style.sgeof == Shape.FlagLightning)
                {
                    oldArray = TA.TriangulateFlagList(points, (float)style.sgenr, (float)style.sgens, (float)style.sgenz,
                        tempShadowFillPoint, tempShadowLineTop, tempShadowLineLeft, tempShadowLineRight, (float)style.sgeoc,
                        (float)style.sgeom, style.sgeof, style.sgeob);
                }
                else if (style.sgeof == default(Shape))
                {
                    // The enum's default value is drawn as the basic active cursor.
                    CreateBasicActiveCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.HollowBasic)
                {
                    CreateBasicCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.HollowHarmonic)
                {
                    CreateHarmonicCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.HollowActiveSideband)
                {
                    CreateActiveSidebandCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.HollowSideband)
                {
                    CreateSidebandCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.HollowTailedActive)
                {
                    CreateTailedActiveCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.HollowTailed)
                {
                    CreateTailedCursor(positions, style, PrimPointQuad);
                    isHollow = true;
                }
                else if (style.sgeof == Shape.Bitmap)
                {
                    // A bitmap marker without an image reports a warning to the chart and returns
                    // the item with no points.
                    if (style.sgeog == null)
                    {
                        if (m_chart != null)
                        {
                            m_chart.dmwob(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, fxpqt.yfrbm(60189), new System.Diagnostics.StackTrace().ToString(), false, null);
                        }
                        return PrimPointQuad;
                    }
                    // Bitmap markers use qpnhr's spctv path. The image is converted to 32bpp ARGB
                    // and drawn sgenr by sgens, rotated by sgenz.
                    PrimPointQuad.tjphv = fxpqn.pfljl.spctv;
                    PrimPointQuad.tjphy = ChartTools.ConvertImageToFormat32bppArgb(ExtensionsClass.qiqwu(style.sgeog));
                    PrimPointQuad.tjphz = (float)style.sgenz;
                    PrimPointQuad.tjpia = (float)style.sgenr;
                    PrimPointQuad.tjpib = (float)style.sgens;
                    PrimPointQuad.bloof(positions);
                }
                else
                {
                    // Any other shape falls back to ellipses and returns here, skipping the color
                    // and triangle steps below.
                    PrimPointQuad.tjphv = fxpqn.pfljl.spctm;
                    PrimPointQuad.tjpia = (float)style.sgenr;
                    PrimPointQuad.tjpib = (float)style.sgens;

                    if (colorFillPoint.IsArray)
                    {
                        PrimPointQuad.bloog(positions, (ColorRD[])colorFillPoint);
                    }
                    else
                    {
                        PrimPointQuad.bloof(positions);
                    }
                    return PrimPointQuad;
                }

                // Cursor line lists get per-vertex fill colors only when the Fill target was given
                // together with colors.
                if (PrimPointQuad != null && isHollow && target == PCT.Fill && colors != null && colors.Length != 0)
                {
                    UpdateColors(ref PrimPointQuad, n, tempShadowFillPoint);
                }

                // Triangulated shapes are stored as a triangle list, with one color per vertex
                // taken from the helper's output.
                if (oldArray != null)
                {
                    PrimPointQuad.tjphv = fxpqn.pfljl.spctr;                    
                    var count = oldArray.Length;
                    var arrPointFNew = new PFL[count];
                    var colorsNew = new ColorRD[count];
                    for (int i = 0; i < count; i++)
                    {
                        arrPointFNew[i].X = oldArray[i].X;
                        arrPointFNew[i].Y = oldArray[i].Y;
                        colorsNew[i] = ColorRD.FromArgb(oldArray[i].Color);
                    }
                    PrimPointQuad.bloog(arrPointFNew, colorsNew);
                }

            }
            return PrimPointQuad;
        }

        /// <summary>
        /// Spreads one color per marker over its vertices. divider is the number of vertices per
        /// marker, and vertex i takes colors[i / divider]; for example 3 markers with 24 vertices
        /// give divider 8, so vertices 8 to 15 use colors[1]. Fewer vertices than markers make
        /// divider zero.
        /// </summary>
        private void UpdateColors(ref fxpqn item, int pointCount, ArgbColorArray colors)
        {
            var vertices = item.tjphs.Count;
            var count = pointCount;
            var divider = vertices / count;
            List<ColorRD> listColors = new List<ColorRD>(vertices);
            for (int i = 0; i < vertices; i++)
            {
                listColors.Add(ColorRD.FromArgb(colors[i / divider]));
            }
            item.tjpht = listColors;
        }

        /// <summary>
        /// Builds a single corner-pair rectangle item (spcts) covering all rects, filled with a
        /// solid brush of color.
        /// </summary>
        internal fxpqn qpnik(RCT[] rects, ColorRD color, ColorRD color2, Arction.RenderingDefinitions.Direction direction, float width, ColorRD borderColor)
        {
            fxpqn BatchLine2D = new fxpqn(fxpqn.pfljl.spcts);
            BatchLine2D.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(color));

            var count = rects.Length;
            for (int i = 0; i < count; i++)
            {
                var rect = rects[i];
                PBF[] lines = new PBF[]
                {
                    new PBF(rect.Left, rect.Top),
                    new PBF(rect.Right, rect.Bottom)
                };
                BatchLine2D.blooe(lines);
            }
            return BatchLine2D;
        }

        /// <summary>
        /// Draws one text string at location, rotated by -angle and shifted by the alignment
        /// fractions of its measured size, rounded to whole units. For example alignment (0.5, 1)
        /// on a 40 by 12 box gives the offset (-20, -12), which puts the text's bottom centre on
        /// location.
        /// </summary>
        internal void qpnil(string text, PFL location, PFL alignment, SharedFont font, ColorRD color, double angle, ref RCT bounds)
        {
            RCT rect = qpnir(text, font);

            float x = location.X;
            float y = location.Y;
            float width = rect.Width;
            float height = rect.Height;
            PointF pointF = new PointF(
                MathRoutines.RoundToInt(-alignment.X * width),
                MathRoutines.RoundToInt(-alignment.Y * height));

            System.Drawing.Brush brush = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(color));

            var tempStyle = font;
            // wayrw path: the DPI-scaled font and the lowered start point are used as in qpnid,
            // and the target's matrix is restored afterwards.
            if (m_mode == fxpkg.wayrw)
            {
                var oldMatrix = brtwb.xtadd;
                brtwb.rsccb((float)(-angle)); // rotate relative to current lightning chart rotation                         
                brtwb.rscbx(x, y, System.Drawing.Drawing2D.MatrixOrder.Append);

                var tempFont = tempStyle;
                if (DpiHelper.iupxd.Y != 1f)
                {
                    tempFont = new SharedFont(tempStyle, tempStyle.Size * DpiHelper.iupxd.Y);
                }

                var winFormsFont = tempFont.qiqwy();
                var winFormsDrawStart = winFormsFont.FontFamily.GetCellAscent(winFormsFont.Style) * winFormsFont.GetHeight(DpiHelper.iupxg.Y) / winFormsFont.FontFamily.GetLineSpacing(winFormsFont.Style) / DpiHelper.iupxd.Y;

                pointF.Y += winFormsDrawStart;
                System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
                format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
                brtwb.rscfa(text, winFormsFont, brush, pointF, format);
                brtwb.xtadd = oldMatrix;
                winFormsFont.Dispose();
            }
            else
            {                
                // GDI+ path: the rotation and translation combine with the current transform,
                // which is restored after drawing.
                var oldMatrix = brtwa.Transform;
                brtwa.RotateTransform((float)(-angle)); // rotate relative to current lightning chart rotation 
                brtwa.TranslateTransform(x, y, System.Drawing.Drawing2D.MatrixOrder.Append);
                
                System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
                format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;            

                brtwa.DrawString(text, tempStyle.qiqwy(), brush, pointF, format);
                brtwa.Transform = oldMatrix;
            }
        }

        /// <summary>
        /// Builds filled areas between neighbouring columns and sorts them into two groups: A,
        /// which is returned, and B, returned through listB; each area is a triangle item in its
        /// group's color. Each column's high minimum (fHighMinY) is compared with its low minimum
        /// (fLowMinY). Where both columns agree, the whole quad goes to one group; where they
        /// differ, the quad is split at the point where its diagonals cross. No columns returns
        /// null, and one column returns an empty A.
        /// </summary>
        internal List<fxpqn> qpnim(DrawColumnForArea[] columns, float top, float bottom, bool reversed, bool monochrome, ColorRD colorA, ColorRD colorB, out List<fxpqn> listB)
        {
            listB = new List<fxpqn>();
            if (columns.Length < 1)
            {
                return null;
            }
            List<fxpqn> A = new List<fxpqn>((columns.Length - 1) * 2);
            List<fxpqn> B = new List<fxpqn>((columns.Length - 1) * 2);

            PFL[] points = new PFL[6];
            PFL[] apoints = new PFL[3];

            var p1 = new PFL();
            var p2 = new PFL();
            var p3 = new PFL();
            var p4 = new PFL();
            var intersect = new PFL();

            float aCStart;
            float aCEnd;
            float aVStart;
            float aVEnd;
            float bCStart;
            float bCEnd;
            float bVStart;
            float bVEnd;

            var size = columns.Length - 1;
            // Monochrome draws both groups white.
            if (monochrome) colorA = colorB = ColorRD.White;

            for (int i = 0; i < size; i++)
            {
                aCStart = columns[i].fHighMinY;
                aCEnd = columns[i].fHighMaxY;
                aVStart = columns[i].fLowMinY;
                aVEnd = columns[i].fLowMaxY;
                bCStart = columns[i + 1].fHighMinY;
                bCEnd = columns[i + 1].fHighMaxY;
                bVStart = columns[i + 1].fLowMinY;
                bVEnd = columns[i + 1].fLowMaxY;

                // reversed swaps the two columns' values, and further down it moves x and x2 half
                // a unit apart.
                if (reversed)
                {
                    var aCS = aCStart;
                    aCStart = bCStart;
                    bCStart = aCS;

                    var aCE = aCEnd;
                    aCEnd = bCEnd;
                    bCEnd = aCE;

                    var aVS = aVStart;
                    aVStart = bVStart;
                    bVStart = aVS;

                    var aVE = aVEnd;
                    aVEnd = bVEnd;
                    bVEnd = aVE;
                }

                // min and max span the first column's four values, and min2 and max2 the second
                // column's, so the quad runs from (x, min..max) to (x2, min2..max2).
                var min = aVStart;
                var max = aVEnd;
                if (aVEnd < min)
                    min = aVEnd;
                if (aCStart < min)
                    min = aCStart;
                if (aCEnd < min)
                    min = aCEnd;

                if (max < aVStart)
                    max = aVStart;
                if (max < aCStart)
                    max = aCStart;
                if (max < aCEnd)
                    max = aCEnd;

                var min2 = bCStart;
                var max2 = bCEnd;
                if (bVEnd < min2)
                    min2 = bVEnd;
                if (bVStart < min2)
                    min2 = bVStart;
                if (bCEnd < min2)
                    min2 = bCEnd;

                if (max2 < bVEnd)
                    max2 = bVEnd;
                if (max2 < bVStart)
                    max2 = bVStart;
                if (max2 < bCStart)
                    max2 = bCStart;

                float x = columns[i].iX;
                float x2 = columns[i + 1].iX;
                if (reversed)
                {
                    var x1 = x;
                    // For example x 10 and x2 11 with reversed set become x 10.5 and x2 10.5,
                    // which the next check widens to 11.
                    x = x2 - 0.5f;
                    x2 = x1 + 0.5f;
                }

                // Equal X values would give an area of zero width, so half a unit is added to x2.
                if (x2 == x)
                {
                    x2 = x + 0.5f;
                }

                // Only the four start values are cut to whole numbers, and only for the
                // comparisons below. min and max were taken earlier, so the drawn shape uses the
                // values before truncation.
                aCStart = (int)aCStart;
                aVStart = (int)aVStart;
                bVStart = (int)bVStart;
                bCStart = (int)bCStart;

                // Both columns have their high minimum at or below their low minimum: the two
                // triangles (x, min), (x, max), (x2, max2) and (x, min), (x2, max2), (x2, min2) go
                // to A.
                if (aCStart <= aVStart && bCStart <= bVStart)
                {
                    points[0] = new PFL(x, min);
                    points[1] = new PFL(x, max);
                    points[2] = new PFL(x2, max2);
                    points[3] = new PFL(x, min);
                    points[4] = new PFL(x2, max2);
                    points[5] = new PFL(x2, min2);

                    A.Add(this.qpnio(points, colorA, false));
                }
                else if (aVStart < aCStart && bVStart < bCStart)
                {
                    // Both columns the other way round: the same quad goes to B.
                    points[0] = new PFL(x, min);
                    points[1] = new PFL(x, max);
                    points[2] = new PFL(x2, max2);
                    points[3] = new PFL(x, min);
                    points[4] = new PFL(x2, max2);
                    points[5] = new PFL(x2, min2);

                    B.Add(this.qpnio(points, colorB, false));
                }
                else if (aCStart < aVStart && bVStart < bCStart)
                {
                    // The columns differ, with the first column on A's side. The quad is split
                    // where the diagonals p1-p4 and p2-p3 meet: the left triangle goes to A and
                    // the right one to B. If edwjh finds no crossing, the point at x and the mean
                    // of the four ends is used instead.
                    p1 = new PFL(x, min);
                    p2 = new PFL(x, max);
                    p3 = new PFL(x2, min2);
                    p4 = new PFL(x2, max2);
                    if (!MathRoutines.edwjh(p1, p4, p2, p3, out intersect))
                    {
                        float center = (min + max + min2 + max2) / 4f;
                        intersect = new PFL(x, center);
                    }

                    apoints[0] = p1;
                    apoints[1] = p2;
                    apoints[2] = intersect;
                    A.Add(this.qpnio(apoints, colorA, false));

                    apoints[0] = intersect;
                    apoints[1] = p4;
                    apoints[2] = p3;
                    B.Add(this.qpnio(apoints, colorB, false));
                }
                else if (aCStart == aVStart)
                {
                    // The first column's starts are equal, so only the triangle toward the second
                    // column is made, and it is grouped by the second column's order.
                    p1.X = x;
                    p1.Y = min;
                    p3.X = x2;
                    p3.Y = min2;
                    p4.X = x2;
                    p4.Y = max2;
                    apoints[0] = p1;
                    apoints[1] = p4;
                    apoints[2] = p3;
                    if (bVStart < bCStart)
                    {
                        B.Add(this.qpnio(apoints, colorB, false));
                    }
                    else
                    {
                        A.Add(this.qpnio(apoints, colorA, false));
                    }
                }
                else if (bVStart == bCStart)
                {
                    // The second column's starts are equal, so only the triangle at the first
                    // column is made, and it is grouped by the first column's order.
                    p1.X = x;
                    p1.Y = min;
                    p2.X = x;
                    p2.Y = max;
                    p3.X = x2;
                    p3.Y = min2;
                    apoints[0] = p1;
                    apoints[1] = p2;
                    apoints[2] = p3;
                    if (aCStart < aVStart)
                    {
                        A.Add(this.qpnio(apoints, colorA, false));
                    }
                    else
                    {
                        B.Add(this.qpnio(apoints, colorB, false));
                    }
                }
                else
                {
                    // Remaining mixed case: the quad is split at the diagonal crossing, with the
                    // left triangle going to B and the right one to A. Without a crossing, only
                    // the left triangle (p1, p2, p3) is added, to B.
                    p1 = new PFL(x, min);
                    p2 = new PFL(x, max);
                    p3 = new PFL(x2, min2);
                    p4 = new PFL(x2, max2);
                    if (MathRoutines.edwjh(p1, p4, p2, p3, out intersect))
                    {
                        apoints[0] = p1;
                        apoints[1] = p2;
                        apoints[2] = intersect;
                        B.Add(this.qpnio(apoints, colorB, false));

                        apoints[0] = intersect;
                        apoints[1] = p4;
                        apoints[2] = p3;
                        A.Add(this.qpnio(apoints, colorA, false));
                    }
                    else
                    {
                        apoints[0] = p1;
                        apoints[1] = p2;
                        apoints[2] = p3;
                        B.Add(this.qpnio(apoints, colorB, false));
                    }
                }
            }

            // listB is B when B has items; otherwise it is the empty list created at the top.
            if (0 < B.Count)
            {
                listB = B;
            }
            else
            {
                listB.Clear();
            }
            return A;

        }

        /// <summary>
        /// Wraps the points as a triangle list (spctr, three points per triangle) filled with a
        /// solid brush of color and without a pen.
        /// </summary>
        internal void qpnin(ref DrawData data, PFL[] points, ColorRD color, bool flag)
        {
            fxpqn Quad2D = new fxpqn(fxpqn.pfljl.spctr);
            Quad2D.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(color));
            Quad2D.tjphw = null;
            Quad2D.bloof(points);
            data = Quad2D;
        }

        /// <summary>
        /// Returns the item that qpnin builds, as an fxpqn.
        /// </summary>
        internal fxpqn qpnio(PFL[] points, ColorRD color, bool flag)
        {
            DrawData BatchQuad2D = null;
            qpnin(ref BatchQuad2D, points, color, flag);
            return BatchQuad2D as fxpqn;
        }

        /// <summary>
        /// Builds outline polylines along the low and high sides of area columns and returns [low,
        /// high], with null for a side that is switched off, has no style or has zero width; when
        /// both are off it returns null. For each column the line visits the first value, then min
        /// and max when they are at least 2 apart, then the last value if it differs from the
        /// first. For example x 5 with first 10, min 8, max 14 and last 12 adds (5, 10), (5, 8),
        /// (5, 14) and (5, 12).
        /// </summary>
        internal List<fxpqn> qpnip(DrawColumnForArea[] columns, bool drawLow, bool drawHigh, LineStyle lowStyle, LineStyle highStyle)
        {
            if (!drawLow && !drawHigh)
            {
                return null;
            }
            var pointsPerArea = columns.Length * 2;

            List<PFL> lowPoints = null;
            List<PFL> highPoints = null;
            if (drawLow && lowStyle != null && 0 < lowStyle.m_dWidth)
            {
                lowPoints = new List<PFL>(pointsPerArea * 2);
            }
            if (drawHigh && highStyle != null && 0 < highStyle.m_dWidth)
            {
                highPoints = new List<PFL>(pointsPerArea * 2);
            }
            if (lowPoints == null && highPoints == null)
            {
                return null;
            }

            for (int i = 0; i < columns.Length; i++)
            {
                var x = columns[i].iX;

                if (lowPoints != null)
                {
                    lowPoints.Add(new PFL(x, columns[i].fFirstLowY));

                    if ((columns[i].fLowMaxY - columns[i].fLowMinY) >= 2.0f)
                    {
                        lowPoints.Add(new PFL(x, columns[i].fLowMinY));
                        lowPoints.Add(new PFL(x, columns[i].fLowMaxY));
                    }

                    if (columns[i].fLastLowY != columns[i].fFirstLowY)
                    {
                        lowPoints.Add(new PFL(x, columns[i].fLastLowY));
                    }
                }

                if (highPoints != null)
                {
                    highPoints.Add(new PFL(x, columns[i].fFirstHighY));

                    if ((columns[i].fHighMaxY - columns[i].fHighMinY) >= 2.0f)
                    {
                        highPoints.Add(new PFL(x, columns[i].fHighMinY));
                        // The high side's maximum is placed one unit further along Y than the
                        // stored value.
                        highPoints.Add(new PFL(x, (columns[i].fHighMaxY + 1.0f)));
                    }
                
                    if (columns[i].fLastHighY != columns[i].fFirstHighY)
                    {
                        highPoints.Add(new PFL(x, columns[i].fLastHighY));
                    }
                }
            }

            List<fxpqn> result = new List<fxpqn>();
            if (lowPoints != null)
            {
                result.Add(qpnhv(lowPoints.ToArray(), false, lowStyle, true));
            }
            else
            {
                result.Add(null);
            }
            if (highPoints != null)
            {
                result.Add(qpnhv(highPoints.ToArray(), false, highStyle, true));
            }
            else
            {
                result.Add(null);
            }
            return result;
        }

        /// <summary>
        /// Draws a square box outline with side size at (x, y) and bars thickness wide, as eight
        /// triangles making the top, bottom, left and right bars. For example size 10 and thickness
        /// 2 give bars at Y 0..2 and 8..10 across the full width, and at X 0..2 and 8..10 for Y
        /// 2..8. Both the box and the check mark are drawn and disposed right away.
        /// </summary>
        internal void qpniq(int x, int y, int size, int thickness, bool drawCheck, ColorRD color, ColorRD checkColor)
        {
            int numPoints = 24;
            int numPointsTri = 12;
            float left = x;
            float top = y;
            float width = size;
            float height = thickness;
            PFL[] arrPointF0 = new PFL[numPoints];
            int count = 0;

            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top;
            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + height;

            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top;
            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top;

            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + width - height;
            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + width;
            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + width;

            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + width - height;
            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + width;
            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + width - height;

            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left + height;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + width - height;

            arrPointF0[count].X = left + height;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left + height;
            arrPointF0[count++].Y = top + width - height;
            arrPointF0[count].X = left;
            arrPointF0[count++].Y = top + width - height;

            arrPointF0[count].X = left + width - height;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left + width - height;
            arrPointF0[count++].Y = top + width - height;

            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + height;
            arrPointF0[count].X = left + width;
            arrPointF0[count++].Y = top + width - height;
            arrPointF0[count].X = left + width - height;
            arrPointF0[count++].Y = top + width - height;

            qpnhr(qpnio(arrPointF0, color, true));

            if (drawCheck)
            {
                arrPointF0 = new PFL[numPointsTri];
                count = 0;

                // The check mark is four triangles placed at fixed fractions of size; for example
                // size 20 puts the first vertex at (3, 5) from the box corner.
                arrPointF0[count].X = left + width * 0.15f;
                arrPointF0[count++].Y = top + width * 0.25f;
                arrPointF0[count].X = left + width * 0.45f;
                arrPointF0[count++].Y = top + width * 0.55f;
                arrPointF0[count].X = left + width * 0.45f;
                arrPointF0[count++].Y = top + width * 0.85f;

                arrPointF0[count].X = left + width * 0.15f;
                arrPointF0[count++].Y = top + width * 0.25f;
                arrPointF0[count].X = left + width * 0.45f;
                arrPointF0[count++].Y = top + width * 0.85f;
                arrPointF0[count].X = left + width * 0.15f;
                arrPointF0[count++].Y = top + width * 0.55f;

                arrPointF0[count].X = left + width * 0.45f;
                arrPointF0[count++].Y = top + width * 0.55f;
                arrPointF0[count].X = left + width * 0.85f;
                arrPointF0[count++].Y = top + width * 0.1f;
                arrPointF0[count].X = left + width * 0.45f;
                arrPointF0[count++].Y = top + width * 0.85f;

                arrPointF0[count].X = left + width * 0.45f;
                arrPointF0[count++].Y = top + width * 0.85f;
                arrPointF0[count].X = left + width * 0.85f;
                arrPointF0[count++].Y = top + width * 0.1f;
                arrPointF0[count].X = left + width * 0.85f;
                arrPointF0[count++].Y = top + width * 0.4f;

                qpnhr(qpnio(arrPointF0, checkColor, true));
            }
        }

        /// <summary>
        /// Measures text with a typographic format that counts trailing spaces, using brtwa when it
        /// is open and brtwb otherwise; the result's origin is (0, 0). Null or empty text gives an
        /// empty rectangle, and with neither target open it throws.
        /// </summary>
        internal RCT qpnir(string text, SharedFont font)
        {
            RCT result = default(RCT);
            if (text == null || text.Length <= 0)
            {
                return result;
            }
            var tempFont = font.qiqwy();
            System.Drawing.StringFormat format = System.Drawing.StringFormat.GenericTypographic;
            format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
            if (brtwa != null)
            {
                System.Drawing.SizeF size = brtwa.MeasureString(text, tempFont, new System.Drawing.PointF(0f, 0f), format);
                result = new RCT(0, 0, size.Width, size.Height);
            }
            else if (brtwb != null)
            {
                System.Drawing.SizeF size = brtwb.rscfh(text, tempFont, new System.Drawing.PointF(0f, 0f), format);
                result = new RCT(0, 0, size.Width, size.Height);
            }
            else
            {
                throw new Exception(fxpqt.yfrbm(60360));
            }

            return result;
        }

        /// <summary>
        /// Draws one marker at (x, y). Bitmap shapes go straight to brtwa at sgeon by sgeoo, with
        /// the image's top-left corner on the point and a rotation of -sgenz; this path needs
        /// brtwa, so it does not serve wayrw. Other shapes are built by qpnii for a single position
        /// and drawn by qpnhr.
        /// </summary>
        internal void qpnis(fxpma style, int x, int y)
        {
            var shape = style.sgeof;
            if (shape == Shape.Bitmap)
            {
                // Bitmap matrix
                var oldTransform = brtwa.Transform;
                var offsetX = brtwa.Transform.OffsetX;
                var offsetY = brtwa.Transform.OffsetY;
                brtwa.Transform = new System.Drawing.Drawing2D.Matrix();
                brtwa.RotateTransform((float)(-style.sgenz));                 
                brtwa.TranslateTransform(x + offsetX, y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                brtwa.DrawImage(BitmapDataWinForms.GetImage(style.sgeog), 0, 0, style.sgeon, style.sgeoo); 
                brtwa.Transform = oldTransform;
            }
            else
            {
                //Other Matrix, Center-point based, rotation and stretch is handled by method.                
                fxpqn PrimPointQuad = qpnii(new [] { new PFL(x, y) }, style);
                qpnhr(PrimPointQuad);
            }            
        }

        /// <summary>
        /// Builds a line with optional decorations at each end: arrow heads, caliper bars, circles
        /// or squares. An arrow or caliper end pulls the line's first or last point back to the
        /// point that ChartTools.jjqgv reports, so the line stops at the arrow's base. These new
        /// end points are written into the caller's points array. Fewer than two points or no line
        /// style leave all three outputs null.
        /// </summary>
        internal void qpnit(PFL[] points, LineStyle lineStyle, ArrowStyle startArrow, ArrowStyle endArrow, out List<fxpqn> lineItems, out List<fxpqn> startItems, out List<fxpqn> endItems)
        {
            lineItems = null;
            startItems = null;
            endItems = null;
            if (points == null || points.Length < 2 || lineStyle == null)
            {
                return;
            }
            var count = points.Length;
            PFL oldStart = new PFL(points[0].X, points[0].Y);
            PFL oldEnd = new PFL(points[count - 1].X, points[count - 1].Y);
            var color = lineStyle.cjkkl;

            if (startArrow == ArrowStyle.Arrow || startArrow == ArrowStyle.Caliper)
            {
                // Arrow head size: the base is 3 times the line width and the height is that of an
                // equilateral triangle with that side; for example width 2 gives base 6 and height
                // sqrt(36 - 9), about 5.2.
                float width = (float)(lineStyle.m_dWidth * 3.0);
                float height = (float)Math.Sqrt((width * width) - (width / 2.0f) * (width / 2.0f));
                PFL intersectPoint;
                PFL p0 = new PFL(points[0].X, points[0].Y);
                PFL p1 = new PFL(points[1].X, points[1].Y);

                if (ChartTools.jjqgv(p0, p1, height, out intersectPoint))
                {
                    oldStart = intersectPoint;
                    PBF[] polygon = new PBF[3];
                    polygon[0].X = 0;
                    polygon[0].Y = 0;

                    float dist = MathRoutines.edwjv(p0, p1);
                    var angle = MathRoutines.RadiansAsDegrees(dist) - 90;
                    var matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Rotate((float)angle);
                    // The triangle (0, 0), (w/2, h), (-w/2, h) is rotated and then moved so that
                    // its apex lands on the line's end point.
                    matrix.Translate(points[0].X, points[0].Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                    polygon[1].X = width / 2;
                    polygon[1].Y = height;
                    polygon[2].X = -width / 2;
                    polygon[2].Y = height;
                    PointF[] arrPointF = new PointF[3];
                    arrPointF[0].X = polygon[0].X;
                    arrPointF[0].Y = polygon[0].X;
                    arrPointF[1].X = (polygon[1].X);
                    arrPointF[1].Y = (polygon[1].Y);
                    arrPointF[2].X = (polygon[2].X);
                    arrPointF[2].Y = (polygon[2].Y);
                    matrix.TransformPoints(arrPointF);
                    PFL[] arrowPoints = new PFL[] {
                             new PFL((arrPointF[0].X), (arrPointF[0].Y)),
                            new PFL((arrPointF[1].X), (arrPointF[1].Y)),
                            new PFL((arrPointF[2].X), (arrPointF[2].Y))
                        };

                    startItems = new List<fxpqn>();
                    startItems.Add(this.qpnio(arrowPoints, color, false));

                    // A caliper adds a rectangle marker 1 wide and w tall at the end point, on top
                    // of the arrow head.
                    if (startArrow == ArrowStyle.Caliper)
                    {
                        // Caliper shape
                        fxpma MarkerStyleClass = new fxpma();
                        MarkerStyleClass.sgeol = false;
                        MarkerStyleClass.sgeog = null;
                        MarkerStyleClass.sgeoh = 255;
                        MarkerStyleClass.sgeok = false;
                        MarkerStyleClass.sgent = lineStyle.cjkkl;
                        MarkerStyleClass.sgenu = lineStyle.cjkkl;
                        MarkerStyleClass.sgenv = lineStyle.cjkkl;
                        MarkerStyleClass.sgeod = lineStyle.cjkkl;
                        MarkerStyleClass.sgeob = GradientFillPoint.Solid;
                        MarkerStyleClass.sgeoa = Direction.None;
                        MarkerStyleClass.sgeof = Shape.Rectangle;
                        MarkerStyleClass.sgenz = (float)MathRoutines.RadiansAsDegrees(-dist);
                        MarkerStyleClass.sgeom = 1.0f;
                        MarkerStyleClass.sgeoc = 0.0f;
                        MarkerStyleClass.sgens = width;
                        MarkerStyleClass.sgenr = 1.0f;
                        startItems.Add(this.qpnii(new PFL[] { points[0] }, MarkerStyleClass));
                    }
                }
            }
            else if (startArrow == ArrowStyle.Circle)
            {
                // Circle color against point.
                fxpma MarkerStyleClass = new fxpma();
                // Circle end: a solid circle marker 3 times the line width across, centred on the
                // end point; the line keeps its full length.
                MarkerStyleClass.sgeol = false;
                MarkerStyleClass.sgeog = null;
                MarkerStyleClass.sgeoh = 255;
                MarkerStyleClass.sgeok = false;
                MarkerStyleClass.sgent = lineStyle.cjkkl;
                MarkerStyleClass.sgenu = lineStyle.cjkkl;
                MarkerStyleClass.sgenv = lineStyle.cjkkl;
                MarkerStyleClass.sgeod = lineStyle.cjkkl;
                MarkerStyleClass.sgeob = GradientFillPoint.Solid;
                MarkerStyleClass.sgeoa = Direction.None;
                MarkerStyleClass.sgeof = Shape.Circle;
                MarkerStyleClass.sgenz = 0;
                MarkerStyleClass.sgeom = 1.0f;
                MarkerStyleClass.sgeoc = 0.0f;
                MarkerStyleClass.sgens = lineStyle.m_dWidth * 3d;
                MarkerStyleClass.sgenr = lineStyle.m_dWidth * 3d;
                startItems = new List<fxpqn>();
                startItems.Add(this.qpnii(new PFL[] { points[0] }, MarkerStyleClass));
            }
            else if (startArrow == ArrowStyle.Square)
            {
                // Square color against point.
                fxpma MarkerStyleClass = new fxpma();
                MarkerStyleClass.sgeol = false;
                MarkerStyleClass.sgeog = null;
                MarkerStyleClass.sgeoh = 255;
                MarkerStyleClass.sgeok = false;
                MarkerStyleClass.sgent = lineStyle.cjkkl;
                MarkerStyleClass.sgenu = lineStyle.cjkkl;
                MarkerStyleClass.sgenv = lineStyle.cjkkl;
                MarkerStyleClass.sgeod = lineStyle.cjkkl;
                MarkerStyleClass.sgeob = GradientFillPoint.Solid;
                MarkerStyleClass.sgeoa = Direction.None;
                MarkerStyleClass.sgeof = Shape.Rectangle;
                MarkerStyleClass.sgenz = 0;
                MarkerStyleClass.sgeom = 1.0f;
                MarkerStyleClass.sgeoc = 0.0f;
                MarkerStyleClass.sgens = lineStyle.m_dWidth * 3d;
                MarkerStyleClass.sgenr = lineStyle.m_dWidth * 3d;
                startItems = new List<fxpqn>();
                startItems.Add(this.qpnii(new PFL[] { points[0] }, MarkerStyleClass));
            }

            // The end arrow is built the same way from the last two points.
            if (endArrow == ArrowStyle.Arrow || endArrow == ArrowStyle.Caliper)
            {
                float width = (float)(lineStyle.m_dWidth * 3.0);
                float height = (float)Math.Sqrt((width * width) - (width / 2.0f) * (width / 2.0f));
                PFL intersectPoint;
                PFL p0 = new PFL(points[(count - 1)].X, points[(count - 1)].Y);
                PFL p1 = new PFL(points[(count - 2)].X, points[(count - 2)].Y);

                bool test = ChartTools.jjqgv(p0, p1, height, out intersectPoint);
                if (test)
                {
                    oldEnd = new PFL(intersectPoint.X, intersectPoint.Y);
                    PBF[] polygon = new PBF[3];
                    polygon[0].X = 0;
                    polygon[0].Y = 0;

                    float dist = MathRoutines.edwjv(p0, p1);
                    var angle = MathRoutines.RadiansAsDegrees(dist) - 90;
                    var matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Rotate((float)angle);
                    matrix.Translate(points[count - 1].X, points[count - 1].Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                    polygon[1].X = width / 2;
                    polygon[1].Y = height;
                    polygon[2].X = -width / 2;
                    polygon[2].Y = height;
                    PointF[] arrPointF = new PointF[3];
                    arrPointF[0].X = polygon[0].X;
                    arrPointF[0].Y = polygon[0].X;
                    arrPointF[1].X = (polygon[1].X);
                    arrPointF[1].Y = (polygon[1].Y);
                    arrPointF[2].X = (polygon[2].X);
                    arrPointF[2].Y = (polygon[2].Y);
                    matrix.TransformPoints(arrPointF);
                    var arrowPoints = new PFL[] {
                             new PFL((arrPointF[0].X), (arrPointF[0].Y)),
                            new PFL((arrPointF[1].X), (arrPointF[1].Y)),
                            new PFL((arrPointF[2].X), (arrPointF[2].Y))
                        };

                    endItems = new List<fxpqn>();
                    endItems.Add(this.qpnio(arrowPoints, color, false));

                    if (endArrow == ArrowStyle.Caliper)
                    {
                        // Caliper shape
                        fxpma MarkerStyleClass = new fxpma();
                        MarkerStyleClass.sgeol = false;
                        MarkerStyleClass.sgeog = null;
                        MarkerStyleClass.sgeoh = 255;
                        MarkerStyleClass.sgeok = false;
                        MarkerStyleClass.sgent = lineStyle.cjkkl;
                        MarkerStyleClass.sgenu = lineStyle.cjkkl;
                        MarkerStyleClass.sgenv = lineStyle.cjkkl;
                        MarkerStyleClass.sgeod = lineStyle.cjkkl;
                        MarkerStyleClass.sgeob = GradientFillPoint.Solid;
                        MarkerStyleClass.sgeoa = Direction.None;
                        MarkerStyleClass.sgeof = Shape.Rectangle;
                        // The end caliper is turned 180 degrees further than the start caliper.
                        MarkerStyleClass.sgenz = MathRoutines.RadiansAsDegrees(-dist) + 180;
                        MarkerStyleClass.sgeom = 1.0f;
                        MarkerStyleClass.sgeoc = 0.0f;
                        MarkerStyleClass.sgens = width;
                        MarkerStyleClass.sgenr = 1.0f;
                        endItems.Add(this.qpnii(new PFL[] { points[count - 1] }, MarkerStyleClass));
                    }
                }
            }
            else if (endArrow == ArrowStyle.Circle)
            {
                // The end circle and square are set up with the fxpma constructor instead of the
                // field list used for the start end.
                fxpma MarkerStyleClass = new fxpma(lineStyle.cjkkl, GradientFillPoint.Solid,
                Shape.Circle, (lineStyle.m_dWidth * 3.0), (lineStyle.m_dWidth * 3.0));
                endItems = new List<fxpqn>();
                endItems.Add(this.qpnii(new PFL[] { points[(count - 1)] }, MarkerStyleClass));
            }
            else if (endArrow == ArrowStyle.Square)
            {

                fxpma MarkerStyleClass = new fxpma(lineStyle.cjkkl, GradientFillPoint.Solid,
                               Shape.Rectangle, (lineStyle.m_dWidth * 3.0), (lineStyle.m_dWidth * 3.0));
                endItems = new List<fxpqn>();
                endItems.Add(this.qpnii(new PFL[] { points[(count - 1)] }, MarkerStyleClass));
            }

            // oldStart and oldEnd are the original ends unless an arrow moved them. The line is
            // then built as a polyline with round caps.
            points[0].X = oldStart.X;
            points[0].Y = oldStart.Y;
            points[count - 1].X = oldEnd.X;
            points[count - 1].Y = oldEnd.Y;
            lineItems = new List<fxpqn>();
            lineItems.Add(this.qpnhv(points, false, lineStyle, true));
        }

        /// <summary>
        /// Draws a BitmapFill image inside a box of the given size placed at location and rotated
        /// by -angle, according to its layout: Center, Stretch, Tile or Fit, while None draws
        /// nothing. It returns early when there is no image, settings or chart, and in wayrw mode
        /// when the chart's wtehv is false. Each draw swaps in a transform that keeps only the old
        /// offsets and restores the old transform afterwards.
        /// </summary>
        internal void qpniu(PFL anchor, PFL location, SZ size, BitmapFill fill, double angle, float edgeOffset)
        {
            if (fill.m_image == null || m_settings == null || m_chart == null)
            {
                return;
            }
            if (m_settings.yphqk == fxpkg.wayrw && !m_chart.wtehv)
            {
                return;
            }
            // Draw the Bitmap with a "source rectangle" not just scaling, not effective if the actual image is too big.

            var renderW = size.Width;
            var renderH = size.Height;
            float imageWidth = fill.m_image.Width;
            float imageHeight = fill.m_image.Height;

            // A negative edge offset is treated as zero.
            var bmpEdgeOffset = edgeOffset;
            if (bmpEdgeOffset < 0)
            {
                bmpEdgeOffset = 0;
            }

            switch (fill.m_enumLayout)
            {
                case BitmapFillLayout.None:
                    return;
                case BitmapFillLayout.Center:
                    {
                        // Center: the image is drawn into a box no larger than the render size on
                        // each side, placed at minus the anchor fraction of that box plus the edge
                        // offset. For example a 100 by 80 image in a 60 by 60 box with anchor
                        // (0.5, 0.5) and offset 0 is drawn at (-30, -30), 60 by 60.
                        var sourceRectWidth = Math.Min(imageWidth, renderW);
                        var sourceRectHeight = Math.Min(imageHeight, renderH);

                        // X-axis.
                        float xSource = -anchor.X * sourceRectWidth + bmpEdgeOffset;
                        // Y-axis.
                        float ySource = -anchor.Y * sourceRectHeight + bmpEdgeOffset;

                        if (m_mode == fxpkg.wayrw)
                        {
                            var oldMatrix = brtwb.xtadd;
                            var offsetX = brtwb.xtadd.OffsetX;
                            var offsetY = brtwb.xtadd.OffsetY;
                            brtwb.xtadd = new System.Drawing.Drawing2D.Matrix();
                            brtwb.rsccb((float)(-angle)); // Rotate relative to current lightning chart rotation 
                            brtwb.rscbx(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            brtwb.rscgi(ConversionRoutines.tmatd(fill.m_image),
                                xSource, ySource,
                                sourceRectWidth, sourceRectHeight);
                            brtwb.xtadd = oldMatrix;
                        }
                        else
                        {
                            var tempMatrix = brtwa.Transform;
                            var offsetX = brtwa.Transform.OffsetX;
                            var offsetY = brtwa.Transform.OffsetY;
                            brtwa.Transform = new System.Drawing.Drawing2D.Matrix();
                            brtwa.RotateTransform((float)(-angle)); // Rotate relative to current lightning chart rotation 
                            brtwa.TranslateTransform(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            brtwa.DrawImage(ConversionRoutines.tmatd(fill.m_image),
                                xSource, ySource,
                                sourceRectWidth, sourceRectHeight);
                            brtwa.Transform = tempMatrix;       
                        }
                        break;
                    }
                case BitmapFillLayout.Stretch:
                    {
                        var sourceRectWidth = Math.Min(imageWidth, renderW);
                        var sourceRectHeight = Math.Min(imageHeight, renderH);

                        // X-axis.
                        float xSource = -anchor.X * sourceRectWidth + bmpEdgeOffset;
                        // Y-axis.
                        float ySource = -anchor.Y * sourceRectHeight + bmpEdgeOffset;

                        // Draw the image relative to lightning chart's rotation
                        if (m_mode == fxpkg.wayrw)
                        {
                            var oldMatrix = brtwb.xtadd;
                            var offsetX = brtwb.xtadd.OffsetX;
                            var offsetY = brtwb.xtadd.OffsetY;
                            brtwb.xtadd = new System.Drawing.Drawing2D.Matrix();
                            brtwb.rsccb((float)(-angle)); // Rotate relative to current lightning chart rotation 
                            brtwb.rscbx(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            // Stretch: if the image is smaller than the box in either direction,
                            // the transform is scaled by box size over image size and the image is
                            // drawn at its own size; for example a 50 by 50 image in a 100 by 200
                            // box is scaled by 2 and 4. Otherwise it is drawn straight into the
                            // box size.
                            if (imageHeight < renderH
                                || imageWidth < renderW)
                            {
                                brtwb.rscbz(renderW / imageWidth, renderH / imageHeight);
                                brtwb.rscgi(ConversionRoutines.tmatd(fill.m_image),
                                    xSource, ySource,
                                    imageWidth, imageHeight);

                            }
                            else
                            {
                                brtwb.rscgi(ConversionRoutines.tmatd(fill.m_image),
                                    xSource, ySource,
                                    renderW, renderH);
                            }
                            brtwb.xtadd = oldMatrix;
                        }
                        else
                        {
                            var tempMatrix = brtwa.Transform;
                            var offsetX = brtwa.Transform.OffsetX;
                            var offsetY = brtwa.Transform.OffsetY;
                            brtwa.Transform = new System.Drawing.Drawing2D.Matrix();
                            brtwa.RotateTransform((float)(-angle)); // Rotate relative to current lightning chart rotation 
                            brtwa.TranslateTransform(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            if (imageHeight < renderH
                            || imageWidth < renderW)
                            {
                                brtwa.ScaleTransform(renderW / imageWidth, renderH / imageHeight);
                                brtwa.DrawImage(ConversionRoutines.tmatd(fill.m_image),
                                    xSource, ySource,
                                    imageWidth, imageHeight);

                            }
                            else
                            {
                                brtwa.DrawImage(ConversionRoutines.tmatd(fill.m_image),
                                    xSource, ySource,
                                    renderW, renderH);
                            }
                            brtwa.Transform = tempMatrix;
                        }

                        break;
                    }
                case BitmapFillLayout.Tile:
                    {
                        // Tile: the tile counts across and down are rounded up so the tiles cover
                        // the box; for example a 100 by 50 image in a 250 by 100 box needs 3 by 2,
                        // six tiles. When the box is rotated, the step between tiles shrinks by
                        // 0.5 and each drawn tile grows to 0.5 over the original size, so
                        // neighbouring tiles overlap by one unit.
                        var timesX = 1;
                        if (angle != 0)
                        {
                            imageWidth -= 0.5f;
                            imageHeight -= 0.5f;
                        }
                        if (imageWidth > 0)
                        {
                            timesX = (int)Math.Ceiling(renderW / (double)imageWidth);
                        }
                        var timesY = 1;
                        if (imageHeight > 0)
                        {
                            timesY = (int)Math.Ceiling(renderH / (double)imageHeight);
                        }
                        // index is only tested for being positive. The tiles start at minus the
                        // anchor times the box size and are stored column by column.
                        var index = timesY * timesX * 2;
                        var tileCount = timesX * timesY;

                        var arrPointFList = new PFL[tileCount];
                        int ti = 0;
                        var startWidth = -anchor.X * renderW;
                        var startHeight = -anchor.Y * renderH;
                        if (index > 0)
                        {
                            float x, y;
                            int i, j;
                            for (i = 0; i < timesX; i++)
                            {
                                for (j = 0; j < timesY; j++)
                                {
                                    x = startWidth + imageWidth * i;
                                    y = startHeight + imageHeight * j;
                                    arrPointFList[ti].X = x;
                                    arrPointFList[ti++].Y = y;
                                }
                            }

                            // Adds the 0.5 taken off above plus the 0.5 of growth to each tile's
                            // drawn size.
                            if (angle != 0)
                            {
                                imageWidth += 1.0f;
                                imageHeight += 1.0f;
                            }

                            if (m_mode == fxpkg.wayrw)
                            {
                                var oldMatrix = brtwb.xtadd;
                                var offsetX = brtwb.xtadd.OffsetX;
                                var offsetY = brtwb.xtadd.OffsetY;
                                brtwb.xtadd = new System.Drawing.Drawing2D.Matrix();
                                brtwb.rsccb((float)(-angle)); // Rotate relative to current lightning chart rotation 
                                brtwb.rscbx(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);

                                for (int e = 0; e < tileCount; e++)
                                {
                                    var x1 = arrPointFList[e].X;
                                    var y1 = arrPointFList[e].Y;
                                    brtwb.rscgi(ConversionRoutines.tmatd(fill.m_image), x1, y1,
                                        imageWidth, imageHeight);
                                }

                                brtwb.xtadd = oldMatrix;
                            }
                            else
                            {
                                var tempMatrix = brtwa.Transform;
                                var offsetX = brtwa.Transform.OffsetX;
                                var offsetY = brtwa.Transform.OffsetY;
                                brtwa.Transform = new System.Drawing.Drawing2D.Matrix();
                                brtwa.RotateTransform((float)(-angle)); // Rotate relative to current lightning chart rotation 
                                brtwa.TranslateTransform(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                                for (int e = 0; e < tileCount; e++)
                                {
                                    var x1 = arrPointFList[e].X;
                                    var y1 = arrPointFList[e].Y;
                                    brtwa.DrawImage(ConversionRoutines.tmatd(fill.m_image), x1, y1,
                                        imageWidth, imageHeight);
                                }

                                brtwa.Transform = tempMatrix;
                            }
                            break;
                        }
                        break;
                    }
                case BitmapFillLayout.Fit:
                    {
                        // Fit: qpniv turns the aspect-ratio mismatch into a centred crop expressed
                        // as fractions from 0 to 1, and srcRect is that crop in pixels, drawn into
                        // the full box. When the image is smaller than the box on an axis, the
                        // transform is scaled up on that axis and srcRect grows by the same ratio.
                        var sourceRectWidth = Math.Min(imageWidth, renderW);
                        var sourceRectHeight = Math.Min(imageHeight, renderH);

                        // X-axis.
                        float xSource = -anchor.X * sourceRectWidth + bmpEdgeOffset;
                        // Y-axis.
                        float ySource = -anchor.Y * sourceRectHeight + bmpEdgeOffset;

                        var startX = 0.0f;
                        var startY = 0.0f;
                        var endX = 1.0f;
                        var endY = 1.0f;

                        qpniv(renderW, renderH, ref startX, ref startY, ref endX, ref endY, imageWidth, imageHeight);
                        var srcRect = new System.Drawing.RectangleF(startX * imageWidth, startY * imageHeight, (endX - startX) * imageWidth, (endY - startY) * imageHeight);
                        var source = ConversionRoutines.tmatd(fill.m_image);

                        if (m_mode == fxpkg.wayrw)
                        {
                            var oldMatrix = brtwb.xtadd;
                            var offsetX = brtwb.xtadd.OffsetX;
                            var offsetY = brtwb.xtadd.OffsetY;
                            brtwb.xtadd = new System.Drawing.Drawing2D.Matrix();
                            brtwb.rsccb((float)(-angle)); // rotate relative to current lightning chart rotation 
                            brtwb.rscbx(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            if (imageHeight < renderH
                            && imageWidth < renderW
                            )
                            {
                                brtwb.rscbz(renderW / imageWidth, renderH / imageHeight);
                                srcRect.Width *= renderW / imageWidth;
                                srcRect.Height *= renderH / imageHeight;
                                brtwb.rscgi(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            else if (imageHeight < renderH)
                            {
                                brtwb.rscbz(1f, renderH / imageHeight);
                                srcRect.Height *= renderH / imageHeight;
                                brtwb.rscgi(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            else if (imageWidth < renderW)
                            {
                                brtwb.rscbz(renderW / imageWidth, 1f);
                                srcRect.Width *= renderW / imageWidth;
                                brtwb.rscgi(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            else
                            {
                                brtwb.rscgi(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            brtwb.xtadd = oldMatrix;
                        }
                        else
                        {
                            var tempMatrix = brtwa.Transform;
                            var offsetX = brtwa.Transform.OffsetX;
                            var offsetY = brtwa.Transform.OffsetY;
                            brtwa.Transform = new System.Drawing.Drawing2D.Matrix();
                            brtwa.RotateTransform((float)(-angle)); // rotate relative to current lightning chart rotation 
                            brtwa.TranslateTransform(location.X + offsetX, location.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            if (imageHeight < renderH
                            && imageWidth < renderW
                            )
                            {
                                brtwa.ScaleTransform(renderW / imageWidth, renderH / imageHeight);
                                srcRect.Width *= renderW / imageWidth;
                                srcRect.Height *= renderH / imageHeight;
                                brtwa.DrawImage(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            else if (imageHeight < renderH)
                            {
                                brtwa.ScaleTransform(1f, renderH / imageHeight);
                                srcRect.Height *= renderH / imageHeight;
                                brtwa.DrawImage(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            else if (imageWidth < renderW)
                            {
                                brtwa.ScaleTransform(renderW / imageWidth, 1f);
                                srcRect.Width *= renderW / imageWidth;
                                brtwa.DrawImage(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            else
                            {
                                brtwa.DrawImage(source, new System.Drawing.RectangleF(xSource, ySource, renderW, renderH), srcRect, System.Drawing.GraphicsUnit.Pixel);
                            }
                            brtwa.Transform = tempMatrix;
                        }
                        // Only the Fit branch disposes the converted image it created.
                        source.Dispose();
                        break;
                    }
            }
            return;
        }

        /// <summary>
        /// Computes the centred crop fractions for Fit: X is trimmed when the image is relatively
        /// wider than the box, Y otherwise. For example a 200 by 100 image in a 100 by 100 box
        /// gives height = 100 × 2 = 200 and a trim of (200 - 100) / 200 / 2 = 0.25, so startX is
        /// 0.25 and endX 0.75; a 100 by 200 image gives startY 0.25 and endY 0.75 instead.
        /// Fractions on the other axis keep the caller's values.
        /// </summary>
        protected static void qpniv(float renderWidth, float renderHeight, ref float startX, ref float startY, ref float endX, ref float endY, float imageWidth, float imageHeight)
        {
            if ((imageWidth / imageHeight) < (renderWidth / renderHeight))
            {
                // Image is taller than screenaspect
                var width = renderWidth / (imageWidth / imageHeight);

                var tempLeftX = (width - renderHeight) / width / 2;
                startY = tempLeftX;
                endY = 1f - tempLeftX;

            }
            else
            {
                // Image is fatter than screenaspect
                var height = renderHeight * (imageWidth / imageHeight);

                var tempLeftX = (height - renderWidth) / height / 2;
                startX = tempLeftX;
                endX = 1f - tempLeftX;
            }
        }

        /// <summary>
        /// Builds triangle-list quads (spctr) for point shapes of m_dWidth by m_dHeight. The four
        /// corner offsets are rotated by -m_dAngle with edwke and placed on each point. Linear or
        /// no gradient, or equal colors cjkkf and cjkkg, use two triangles per point (corners 3, 0,
        /// 2 and 0, 1, 2); other gradients use a fan of four triangles from the centre, 12 vertices
        /// per point.
        /// </summary>
        internal fxpqn qpniw(PFL[] points, PointShapeStyle style, int[] argbColors)
        {
            PFL[] arrPointF0 = null;
            var arrPointFSize = points.Length;

            const int numPoints = 4;
            fxpqn PrimPointQuad = new fxpqn(fxpqn.pfljl.spctr);
            PFL[] arrPointF = new PFL[numPoints];

            var half_w = (float)(style.m_dWidth / 2d);
            var half_h = (float)(style.m_dHeight / 2d);
            arrPointF[0].X = half_w;
            arrPointF[0].Y = -half_h;
            arrPointF[1].X = half_w;
            arrPointF[1].Y = half_h;
            arrPointF[2].X = -half_w;
            arrPointF[2].Y = half_h;
            arrPointF[3].X = -half_w;
            arrPointF[3].Y = -half_h;

            for (int i = 0; i < numPoints; i++)
            {
                arrPointF[i] = MathRoutines.edwke(arrPointF[i], -style.m_dAngle);
            } // end for (all points)

            if (style.m_enumGradientFill == GradientFillPoint.Linear || style.m_enumGradientFill == GradientFillPoint.None || style.cjkkf == style.cjkkg)
            {
                var p0x = arrPointF[3].X;
                var p1x = arrPointF[0].X;
                var p2x = arrPointF[2].X;
                var p0y = arrPointF[3].Y;
                var p1y = arrPointF[0].Y;
                var p2y = arrPointF[2].Y;

                var p3x = arrPointF[0].X;
                var p4x = arrPointF[1].X;
                var p5x = arrPointF[2].X;
                var p3y = arrPointF[0].Y;
                var p4y = arrPointF[1].Y;
                var p5y = arrPointF[2].Y;

                
                int segments = 2;
                int arrayDivider = 3;

                arrPointF0 = new PFL[points.Length * segments * arrayDivider];

                var tnewArrayArray = 0;
                for (int i = 0; i < arrPointFSize; i++)
                {
                        arrPointF0[tnewArrayArray].X = points[i].X + p0x;
                        arrPointF0[tnewArrayArray].Y = points[i].Y + p0y;
                        tnewArrayArray++;
                        arrPointF0[tnewArrayArray].X = points[i].X + p1x;
                        arrPointF0[tnewArrayArray].Y = points[i].Y + p1y;
                        tnewArrayArray++;
                        arrPointF0[tnewArrayArray].X = points[i].X + p2x;
                        arrPointF0[tnewArrayArray].Y = points[i].Y + p2y;
                        tnewArrayArray++;

                        arrPointF0[tnewArrayArray].X = points[i].X + p3x;
                        arrPointF0[tnewArrayArray].Y = points[i].Y + p3y;
                        tnewArrayArray++;
                        arrPointF0[tnewArrayArray].X = points[i].X + p4x;
                        arrPointF0[tnewArrayArray].Y = points[i].Y + p4y;
                        tnewArrayArray++;
                        arrPointF0[tnewArrayArray].X = points[i].X + p5x;
                        arrPointF0[tnewArrayArray].Y = points[i].Y + p5y;
                        tnewArrayArray++;
                }
            }
            else
            {
                arrPointF0 = new PFL[arrPointFSize * numPoints * 3];

                var tnewArrayArray = 0;
                for (int j = 0; j < arrPointFSize; j++)
                {
                    for (int q = 0; q < numPoints; q++)
                    {
                            // center point.
                            arrPointF0[tnewArrayArray].X = points[j].X;
                            arrPointF0[tnewArrayArray].Y = points[j].Y;
                            tnewArrayArray++;

                            // outer point 1.
                            arrPointF0[tnewArrayArray].X = points[j].X + arrPointF[q].X;
                            arrPointF0[tnewArrayArray].Y = points[j].Y + arrPointF[q].Y;
                            tnewArrayArray++;

                            // outer point 2.
                            var winnernum = q + 1;
                            // The last edge wraps around to corner 0, closing the fan.
                            if (q == numPoints - 1)
                            {
                                winnernum = 0;
                            }
                            arrPointF0[tnewArrayArray].X = points[j].X + arrPointF[winnernum].X;
                            arrPointF0[tnewArrayArray].Y = points[j].Y + arrPointF[winnernum].Y;
                            tnewArrayArray++;
                    }
                }
            }
            PrimPointQuad.bloof(arrPointF0);
            return PrimPointQuad;
        }

        /// <summary>
        /// Per-point colored ellipses (spcto) with one color per point; tjpia and tjpib are not set
        /// here. Null points give an item with no points.
        /// </summary>
        internal fxpqn qpnix(PFL[] points, ColorRD[] colors)
        {
            // Prepare data.
            fxpqn PrimPointQuad = new fxpqn(fxpqn.pfljl.spcto);
            if (points != null)
            {
                PrimPointQuad.bloog(points, colors);
            }
            return PrimPointQuad;
        }

        /// <summary>
        /// Builds a polyline with a pen 2 wide and flat caps, whose dash pattern scales with
        /// length. For example length 60 gives Dash {10, 10}, DashDot {12, 12, 1, 12}
        /// (Math.Round(12.5) rounds to the even 12), Dot {6, 6} and SmallDot {4, 4}. Fewer than two
        /// points return null.
        /// </summary>
        internal fxpqn qpniy(int length, PFL[] points, LineStyle lineStyle)
        {
            if (points == null || points.Length < 2)
            {
                return null;
            }
            fxpqn FastLineSegment2D = new fxpqn(fxpqn.pfljl.spctq);
            FastLineSegment2D.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(lineStyle.cjkkl));
            FastLineSegment2D.tjphw.Width = 2;
            FastLineSegment2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            FastLineSegment2D.tjphw.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
            FastLineSegment2D.tjphw.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
            FastLineSegment2D.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
            int multiplier = 0;
            switch (lineStyle.m_enumPattern)
            {
                case LinePattern.Solid:
                    FastLineSegment2D.tjphw.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case LinePattern.Dash:
                    multiplier = (int)Math.Round((length / 3d / FastLineSegment2D.tjphw.Width));
                    FastLineSegment2D.tjphw.DashPattern = new float[] { multiplier, multiplier };
                    break;
                case LinePattern.DashDot:
                    multiplier = (int)Math.Round((length / 2.4 / FastLineSegment2D.tjphw.Width));
                    FastLineSegment2D.tjphw.DashPattern = new float[] { multiplier, multiplier, 2.0f / FastLineSegment2D.tjphw.Width, multiplier };
                    break;
                case LinePattern.Dot:
                    multiplier = (int)Math.Round((length / 5d / FastLineSegment2D.tjphw.Width));
                    FastLineSegment2D.tjphw.DashPattern = new float[] { multiplier, multiplier };
                    break;
                case LinePattern.SmallDot:
                    multiplier = (int)Math.Round((length / 7d / FastLineSegment2D.tjphw.Width));
                    FastLineSegment2D.tjphw.DashPattern = new float[] { multiplier, multiplier };
                    break;
            }
            if (points != null)
            {
                FastLineSegment2D.bloof(points);
                return FastLineSegment2D;
            }
            return null;
        }

        internal bool qpniz()
        {
            return false;
        }

        internal void qpnja(bool enabled)
        {
        }

        /// <summary>
        /// Stores the arrays as references in m_colors and m_values.
        /// </summary>
        internal void qpnjb(Arction.RenderingDefinitions.ColorRD[] colors, float[][] values)
        {
            m_colors = colors;
            m_values = values;
        }

        internal void qpnjc()
        {
        }

        internal void qpnjd(Arction.RenderingDefinitions.ColorRD clearColor)
        {
        }

        /// <summary>
        /// Adds an item's shape to the exclude path. Data that is not an fxpqn adds nothing,
        /// because the cast gives null.
        /// </summary>
        internal void qpnje(DrawData data)
        {
            if (data == null)
                return;

            AddDrawDataToPath(m_excludePath, data as fxpqn);
        }

        internal void qpnjf(RenderState state, Cull cull)
        {
        }

        /// <summary>
        /// Draws the lines of a multi-series item, one per series, each under its own clip
        /// rectangle and, when the series has a clip area, under the include path from props.Fill
        /// minus that area. A non-negative seriesIndex draws only that series. clipFirst decides
        /// whether the rectangle is set before or after the paths.
        /// </summary>
        internal void qpnjg(DrawData data, MultiSeriesCommonProperties props, bool clipFirst, int seriesIndex)
        {
            fxpqo MultiSeriesDrawItem2D = data as fxpqo;
            if (MultiSeriesDrawItem2D == null)
            {
                return;
            }

            RCT[] arrays = props.ClipRects;
            int count = props.Color.Length;
            int i = 0;
            int lastIndex = count - 1;
            // Draw part of Multiseries?
            if (0 <= seriesIndex)
            {
                i = seriesIndex;
                lastIndex = i;
            }
            for (; i <= lastIndex; i++)
            {
                RCT clipRect = arrays[i];
                // With clipFirst the rectangle is set first and the paths then narrow it.
                // Otherwise qpnif runs last, and on brtwa its rectangle replaces the path clip.
                if (clipFirst)
                {
                    qpnif(clipRect);
                }
                // As in qpnjh, the clip paths are cleared first; qpnjd does nothing here.
                if (props.ClipAreas != null && props.ClipAreas[i] != null)
                {
                    qpnjd(props.StencilClearColor);
                    qpnhl();
                    qpnhi(props.Fill as fxpqn);
                    qpnhn(props.ClipAreas[i] as fxpqn);
                    qpnhm();
                }
                if (!clipFirst)
                {
                    qpnif(clipRect);
                }
                // qpnhr runs with disposeAfter true, so each series line loses its pen and brush
                // after this draw.
                qpnhr(MultiSeriesDrawItem2D.tjpih[i]);
            }
        }

        /// <summary>
        /// Fills rectangles for several series from raw data. Each row of rectData[k] holds the
        /// left, top, right and bottom values, and transforms[k] holds s, t, u (the X mapping), v,
        /// w, x (the Y mapping), then the item start, the item count and the bar width. Screen X is
        /// (value - s) × t + u and screen Y is x + (value - v) × w. A non-negative seriesIndex
        /// limits drawing to that series.
        /// </summary>
        internal void qpnjh(List<double[,]> rectData, List<ColorRD> colors, List<double[]> transforms, List<Arction.RenderingDefinitions.RectType[]> rectTypes, List<RCT> clipRects, List<DrawData> clipAreas, ColorRD clearColor, DrawData fill, ref DrawData result, bool clipFirst, int seriesIndex)
        {
            if (rectData == null || rectData.Count < 1)
            {
                return;
            }
            int bufferAddress = 0;
            int bufferSize = rectData.Count - 1;
            // Draw part of Multiseries?
            if (0 <= seriesIndex)
            {
                bufferAddress = seriesIndex;
                bufferSize = bufferAddress;
            }
            for (int k = bufferAddress; k <= bufferSize; k++)
            {
                RCT clipRect = clipRects[k];
                double[,] data = rectData[k];
                int dataLength = data.GetLength(0);

                ColorRD color = colors[k];
                double s = transforms[k][0];
                double t = transforms[k][1];
                double u = transforms[k][2];
                double v = transforms[k][3];
                double w = transforms[k][4];
                double x = transforms[k][5];
                float rectWidth = (float)transforms[k][8];
                int itemStart = (int)transforms[k][6];
                int itemCount = (int)transforms[k][7];
                RCT rect = new RCT();
                for (int i = 0; i < itemCount; i++)
                {
                    // The rows form a ring buffer: with dataLength 100, itemStart 95 and itemCount
                    // 10, the rows read are 95 to 99 and then 0 to 4.
                    var n = i + itemStart;
                    if (dataLength <= n)
                    {
                        n -= dataLength;
                    }
                    var left = data[n, 0];
                    var top = data[n, 1];
                    var right = data[n, 2];
                    var bottom = data[n, 3];
                    var rectType = rectTypes[k][n];

                    float x1, x2, y1, y2;
                    // PointY gives a bar of fixed height rectWidth, hanging from the top value
                    // when w is positive and ending at the bottom value otherwise; MinY does the
                    // opposite. RectYX, and any other type, spans top to bottom, and when left
                    // equals right the bar is centred on left with width rectWidth.
                    switch (rectType)
                    {
                        case Arction.RenderingDefinitions.RectType.PointY:
                            x1 = (float)((left - s) * t + u);
                            x2 = (float)((right - s) * t + u);
                            if (0 < w)
                            {
                                y1 = (float)(x + ((top - v) * w));
                                y2 = (float)(y1 + rectWidth);
                            }
                            else
                            {
                                y2 = (float)(x + ((bottom - v) * w));
                                y1 = (float)(y2 - rectWidth);
                            }
                            break;
                        case Arction.RenderingDefinitions.RectType.MinY:
                            x1 = (float)((left - s) * t + u);
                            x2 = (float)((right - s) * t + u);
                            if (0 < w)
                            {
                                y2 = (float)(x + ((bottom - v) * w));
                                y1 = (float)(y2 - rectWidth);
                            }
                            else
                            {
                                y1 = (float)(x + ((top - v) * w));
                                y2 = (float)(y1 + rectWidth);
                            }
                            break;
                        case Arction.RenderingDefinitions.RectType.RectYX:
                        default:
                            y1 = (float)(x + ((top - v) * w));
                            y2 = (float)(x + ((bottom - v) * w));

                            x1 = (float)((left - s) * t + u);
                            if (left == right)
                            {
                                x1 -= rectWidth / 2;
                                x2 = x1 + rectWidth;
                            }
                            else
                            {
                                x1 = (float)((left - s) * t + u);
                                x2 = (float)((right - s) * t + u);
                            }
                            break;
                    }
                    rect.X = x1;
                    rect.Y = y1;
                    rect.Width = x2 - x1;
                    rect.Height = y2 - y1;

                    // A negative width is flipped: x1 30 and x2 20 give X 20 and width 10. Equal
                    // ends get width 1, so the rectangle still shows. Heights are handled the same
                    // way below.
                    if (rect.Width <= 0)
                    {
                        rect.X = rect.Right;
                        if (x1 == x2)
                        {
                            rect.Width = 1;
                        }
                        else
                        {
                            rect.Width = x1 - x2;
                        }
                    }
                    if (rect.Height <= 0)
                    {
                        rect.Y = rect.Bottom;
                        if (y1 == y2)
                        {
                            rect.Height = 1;
                        }
                        else
                        {
                            rect.Height = y1 - y2;
                        }
                    }
                    // Same clip order as in qpnjg, but applied again for every rectangle.
                    if (clipFirst)
                    {
                        qpnif(clipRect);
                    }
                    if (clipAreas[k] != null)
                    {
                        qpnhl();
                        qpnhi(fill as fxpqn);
                        qpnhn(clipAreas[k] as fxpqn);
                        qpnhm();
                    }
                    if (!clipFirst)
                    {
                        qpnif(clipRect);
                    }
                    // Each rectangle is built and drawn right away as a solid fill.
                    qpnig(rect, color);
                }
            }
        }

        /// <summary>
        /// Creates or refreshes the multi-series item in data, disposing and replacing any other
        /// kind of DrawData found there. When props.RequireRefresh is set, it rebuilds one polyline
        /// per series from the first source present: sample blocks, then a point array, then point
        /// blocks.
        /// </summary>
        internal void qpnji(ref DrawData data, double[][,] points, float[][][] samples, double[][][,] pointBlocks, MultiSeriesCommonProperties props, fxpmc segments)
        {
            fxpqo MultiSeriesDrawItem2D = data as fxpqo;
            if (MultiSeriesDrawItem2D == null)
            {
                if (data != null)
                {
                    data.Dispose();
                }
                MultiSeriesDrawItem2D = new fxpqo(points, samples, pointBlocks, props);
                data = MultiSeriesDrawItem2D;
            }
            else
            {
                MultiSeriesDrawItem2D.lloxx(points, samples, pointBlocks, props);
            }
            int count = props.Color.Length;
            if (props.RequireRefresh)
            {
                for (int i = 0; i < count; i++)
                {
                    fxpqn PrimPointQuad = new fxpqn(fxpqn.pfljl.spctq);
                    if (samples[i] != null)
                    {
                        // Sample blocks are read as a ring starting at AllStartIndex and wrapping
                        // to block 0 at the end; reading stops when samples[i][k] is null. X is
                        // the first timestamp plus the point number divided by the sampling
                        // frequency; for example first timestamp 10 and frequency 1000 put point
                        // 250 at 10.25.
                        PBF[] arrPointF = new PBF[props.PointCount[i]];
                        int j = 0;

                        int start = props.AllStartIndex[i];
                        int endIndex = samples[i].GetLength(0);
                        int values = TA.CalculateCountBetweenIndexes(start, props.NewEndIndex[i], endIndex);
                        double startTimestamp = m_chart.m_viewXY.m_listSampleDataBlockSeries[i].m_dFirstSampleTimeStamp;
                        double frequency = m_chart.m_viewXY.m_listSampleDataBlockSeries[i].m_dSamplingFrequency;
                        for (int k = 0; k < values; k++)
                        {
                            if (samples[i][k] == null)
                            {
                                break;
                            }
                            for (int h = 0; h < samples[i][start].Length; h++)
                            {
                                arrPointF[j].X = (float)(startTimestamp + (j / frequency));
                                arrPointF[j].Y = samples[i][start][h];
                                j++;
                            }
                            start++;
                            if (endIndex <= start)
                            {
                                start = 0;
                            }
                        }
                        SetMultiSeriesLineFromSamples(props, segments, MultiSeriesDrawItem2D, count, i, PrimPointQuad, arrPointF);
                    }
                    else if (points[i] != null)
                    {
                        // The first half of RenderCount is used as the number of X, Y rows.
                        int pointCount = props.RenderCount[i] / 2;
                        PointDouble2D[] arrPointF = new PointDouble2D[pointCount];
                        for (int j = 0; j < pointCount; j++)
                        {
                            arrPointF[j].X = points[i][j, 0];
                            arrPointF[j].Y = points[i][j, 1];
                        }
                        SetMultiSeriesLineFromPoints(props, segments, MultiSeriesDrawItem2D, count, i, PrimPointQuad, arrPointF);
                    }
                    else if (pointBlocks[i] != null)
                    {
                        PointDouble2D[] arrPointF = new PointDouble2D[props.PointCount[i]];

                        int j = 0;
                        int start = props.AllStartIndex[i];
                        int endIndex = pointBlocks[i].GetLength(0);
                        int values = TA.CalculateCountBetweenIndexes(start, props.NewEndIndex[i], endIndex);
                        for (int k = 0; k < values; k++)
                        {
                            if (pointBlocks[i][k] == null)
                            {
                                break;
                            }
                            for (int h = 0; h < pointBlocks[i][start].GetLength(0); h++)
                            {
                                arrPointF[j].X = pointBlocks[i][start][h, 0];
                                arrPointF[j].Y = pointBlocks[i][start][h, 1];
                                j++;
                            }
                            start++;
                            if (endIndex <= start)
                            {
                                start = 0;
                            }
                        }
                        // The array is trimmed to the number of points actually filled.
                        System.Array.Resize(ref arrPointF, j);
                        SetMultiSeriesLineFromPoints(props, segments, MultiSeriesDrawItem2D, count, i, PrimPointQuad, arrPointF);
                    }
                }
            }
        }

        /// <summary>
        /// Converts sample points to screen coordinates for the series' segment with the XY view's
        /// tfadj, clamps Y into the segment when ClampToSegment is set, and stores the result as
        /// line index. The line gets a pen in the series' color and width with round joins.
        /// </summary>
        private void SetMultiSeriesLineFromSamples(MultiSeriesCommonProperties props, fxpmc segments, fxpqo item, int count, int index, fxpqn line, PBF[] points)
        {
            var segmentStart = segments.fbtio[index];
            var segmentWidth = segments.fbtip[index];
            PFL[] arrPointFNew = m_chart.m_viewXY.tfadj(points.ToRenderingEng(), segmentStart, segmentWidth,
                segments.fbtiq[index],
                segments.fbtir[index],
                segments.fbtis[index],
                segments.fbtit[index]);

            // Check if data should be limited to segment's area 
            if (segments.fbtiu[index] == LimitYToSegment.ClampToSegment)
            {
                // For example segment start 100 and width 50 turn a Y of 160 into 150 and a Y of
                // 90 into 100.
                var segmentEnd = segmentStart + segmentWidth;
                for (int h = 0; h < arrPointFNew.Length; h++)
                {
                    if (arrPointFNew[h].Y < segmentStart)
                    {
                        arrPointFNew[h].Y = segmentStart;
                    }
                    else if (segmentEnd < arrPointFNew[h].Y)
                    {
                        arrPointFNew[h].Y = segmentEnd;
                    }
                }
            }

            // Plot data.
            line.bloof(arrPointFNew);
            line.tjphw = new System.Drawing.Pen(System.Drawing.Color.FromArgb(props.Color[index].Color), props.LineWidth[index]);
            line.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            item.tjpih[index] = line;
        }

        /// <summary>
        /// Same as SetMultiSeriesLineFromSamples, but converts double-precision points with the XY
        /// view's tfadl into an array of matching length.
        /// </summary>
        private void SetMultiSeriesLineFromPoints(MultiSeriesCommonProperties props, fxpmc segments, fxpqo item, int count, int index, fxpqn line, PointDouble2D[] points)
        {
            var segmentStart = segments.fbtio[index];
            var segmentWidth = segments.fbtip[index];

            PFL[] arrPointFNew = new PFL[points.Length];
            m_chart.m_viewXY.tfadl(0, points, segmentStart, segmentWidth,
                segments.fbtiq[index],
                segments.fbtir[index],
                segments.fbtis[index],
                segments.fbtit[index],
                ref arrPointFNew);

            // Check if data should be limited to segment's area 
            if (segments.fbtiu[index] == LimitYToSegment.ClampToSegment)
            {
                var segmentEnd = segmentStart + segmentWidth;
                for (int h = 0; h < arrPointFNew.Length; h++)
                {
                    if (arrPointFNew[h].Y < segmentStart)
                    {
                        arrPointFNew[h].Y = segmentStart;
                    }
                    else if (segmentEnd < arrPointFNew[h].Y)
                    {
                        arrPointFNew[h].Y = segmentEnd;
                    }
                }
            }

            // Plot.
            line.bloof(arrPointFNew);
            line.tjphw = new System.Drawing.Pen(System.Drawing.Color.FromArgb(props.Color[index].Color), props.LineWidth[index]);
            line.tjphw.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            item.tjpih[index] = line;
        }

        /// <summary>
        /// Fills item as a line list (spctp) in the fill color. RenderingEngineBase produces the
        /// cursor outline for the marker's size and angle, and OffsetCursorShape copies its flagged
        /// vertices onto each point.
        /// </summary>
        private static void CreateSidebandCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateSidebandCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow);
        }
        /// <summary>
        /// Same as CreateSidebandCursor, using the active sideband outline.
        /// </summary>
        private static void CreateActiveSidebandCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateActiveSidebandCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow);
        }
        /// <summary>
        /// Same as CreateSidebandCursor, using the harmonic outline.
        /// </summary>
        private void CreateHarmonicCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateHarmonicCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow.ToArray());
        }
        /// <summary>
        /// Same as CreateSidebandCursor, using the basic outline.
        /// </summary>
        private static void CreateBasicCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateBasicCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow);
        }

        /// <summary>
        /// Same as CreateSidebandCursor, using the tailed outline.
        /// </summary>
        private static void CreateTailedCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateTailedCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow);
        }
        /// <summary>
        /// Same as CreateSidebandCursor, using the active tailed outline.
        /// </summary>
        private static void CreateTailedActiveCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateTailedActiveCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow);
        }

        /// <summary>
        /// Same as CreateSidebandCursor, using the basic active outline; qpnii uses it for the
        /// Shape enum's default value.
        /// </summary>
        private static void CreateBasicActiveCursor(PFL[] points, fxpma style, fxpqn item)
        {
            item.tjphx = new System.Drawing.SolidBrush(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphw = new System.Drawing.Pen(ExtensionsClass.ToWinFormsColor(style.sgent));
            item.tjphv = fxpqn.pfljl.spctp;

            RenderingEngineBase.CreateBasicActiveCursorCommon((float)style.sgenr, (float)style.sgens, (float)style.sgenz, out SharpDX.Vector2[] arrVector2, out bool[] arrBool);

            var shrunkShadow = OffsetCursorShape(points, arrVector2, arrBool);
            item.blooe(shrunkShadow);
        }

        /// <summary>
        /// Places a copy of the vertices in shape that are flagged in used at every point, in point
        /// order, and trims the array to the vertices written. For example 2 points and 4 vertices
        /// flagged true, false, true, true give 6 points: vertices 0, 2 and 3 around the first
        /// point, then around the second. used must be at least as long as shape.
        /// </summary>
        private static PBF[] OffsetCursorShape(PFL[] points, SharpDX.Vector2[] shape, bool[] used)
        {
            var originalLength = points.Length;
            var vectorLength = shape.Length;
            var returnVal = new PBF[originalLength * vectorLength];
            var j = 0;
            for (int i = 0; i < originalLength; i++)
            {
                for (int k = 0; k < vectorLength; k++)
                {
                    if (used[k])
                    {
                        var x = points[i].X + shape[k].X;
                        var y = points[i].Y + shape[k].Y;
                        returnVal[j].X = x;
                        returnVal[j].Y = y;
                        j++;
                    }
                }
            }
            System.Array.Resize(ref returnVal, j);
            return returnVal;
        }
        #endregion
    }
}

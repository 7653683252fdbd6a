/*
 * Renders chart drawing primitives with System.Drawing, either onto a GDI+ Graphics held in
 * m_objectGraphics or, in the J output mode, through the RJ object in m_xldpGraphics. FB must run
 * before a drawing pass: it reads the output mode, file name and size from the SC wrapper and
 * builds the target, which is a bitmap, a metafile recorded against a scratch bitmap's device
 * context, a View2D's bitmap, a Graphics taken from the wrapper, or an RJ. GB runs after the pass
 * and finishes the output by saving or converting files and releasing what FB created. In between,
 * the Create* methods turn chart geometry into UC objects, and DrawPrimitive switches on each UC's
 * H value to choose a fill or stroke call on whichever target exists, then disposes the UC's pen
 * and brush. Clipping combines two winding-mode paths, an include path that SetClipping intersects
 * and an exclude path it cuts away, with a plain rectangle kept by SetClippingRegion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Linq;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using Arction.Wpf.SemibindableCharting;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Views;
using PointFloat = Arction.RenderingDefinitions.PointFloat;
using ChartPointFloat = Arction.Wpf.SemibindableCharting.PointFloat;
using PointColoringTarget = Arction.RenderingDefinitions.PointColoringTarget;
using Alignment = Arction.RenderingDefinitions.Alignment;
using DrawColumnForArea = Arction.RenderingDefinitions.DrawColumnForArea;

namespace A
{
  internal class XC : IDisposable
  {
    /// <summary>
    /// Source of everything FB and GB read about the pass: the output mode A, the output file name
    /// F, and the C object whose KS, JS, NR, CS and Handle size the targets, supply a view or
    /// borrowed Graphics, and are handed to QC.PB.
    /// </summary>
    private SC m_xlcWrapper;
    // Stuff needed for drawing LightningChart functions

    internal Graphics m_objectGraphics;
    /// <summary>
    /// Created only by FB in the J case and set to null by GB after its text is written. When the
    /// mode is J and this is non-null, DrawPrimitive, the text methods and DrawBitmapFill send
    /// their output here instead of to m_objectGraphics.
    /// </summary>
    internal RJ m_xldpGraphics;
    private Graphics objGFX;
    private Metafile mfhHandle;
    private Bitmap m_bitmap;

    private string m_strOutputFileName;
    /// <summary>
    /// Last rectangle given to SetClippingRegion. RestoreClippingEnvironment reapplies it after
    /// SetClipping has replaced the clip with the paths, and an empty value means no clip at all.
    /// </summary>
    private RectangleF m_clippingRect = RectangleF.Empty;
    /// <summary>
    /// Copied from m_xlcWrapper.A by FB and set nowhere else. GB, DrawPrimitive, the text methods
    /// and DrawBitmapFill all branch on it, so GB finishes the pass that the most recent FB
    /// started.
    /// </summary>
    private RC m_chartOutputMode;
    /// <summary>
    /// True while this object created m_objectGraphics and therefore has to dispose it. It is false
    /// after the C case, where the Graphics comes from m_xlcWrapper.C.CS and is only borrowed.
    /// </summary>
    private bool m_isCustomGraphic = true;
    internal bool lbLogSWATdone = false;

    private LightningChartUltimate m_objParent;
    /// <summary>
    /// Temporary file that the K case records its metafile into. GB passes it together with the
    /// output name to QC.PB and then deletes it.
    /// </summary>
    private string m_strMetaFilename;
    internal bool disposed = false;

    internal bool doClipping = true;
    internal bool cleanUpAfterDrawing = true;
    /// <summary>
    /// Both clip paths use winding fill mode, so rectangles and polygons added over each other join
    /// into one area instead of cancelling where they overlap, as they would under alternate fill.
    /// SetClipping intersects the include path with the clip and removes the exclude path from it.
    /// </summary>
    [NonSerialized]
    private System.Drawing.Drawing2D.GraphicsPath m_objIncludeGraphicsPath =
      new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
    [NonSerialized]
    private System.Drawing.Drawing2D.GraphicsPath m_objExcludeGraphicsPath =
      new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);

    /// <summary>
    /// Stores the wrapper and the parent, then calls FB at once through InitDrawingObjects. The
    /// wrapper's mode, file name and size must therefore be set before an XC is built. An H, I, K
    /// or J mode with a null file name makes construction throw, and the F mode throws
    /// NotImplementedException.
    /// </summary>
    public XC(SC xlcWrapper, LightningChartUltimate parent)
    {
      m_xlcWrapper = xlcWrapper;
      m_objParent = parent;

      InitDrawingObjects();
    } // subr

    /// <summary>
    /// Standard dispose pattern: releases the managed GDI+ objects, then suppresses finalization
    /// because the class declares no finalizer work of its own.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
    } // fun

    /// <summary>
    /// Releases the GDI+ objects this instance owns. A Graphics taken from m_xlcWrapper.C.CS is
    /// skipped, both by the mode test and by m_isCustomGraphic. objGFX gets ReleaseHdc before
    /// Dispose because its device context may still be held by a metafile. disposed is set first,
    /// and the four target fields are nulled whether or not disposing is true.
    /// </summary>
    private void Dispose(Boolean disposing)
    {
      disposed = true;

      if (disposing)
      {
        if (m_objectGraphics != null && m_chartOutputMode != RC.C && m_isCustomGraphic)
        {
          m_objectGraphics.Dispose();
        } // fi

        if (objGFX != null)
        {
          objGFX.ReleaseHdc();
          objGFX.Dispose();
        } // fi

        if (mfhHandle != null)
        {
          mfhHandle.Dispose();
        } // fi

        if (m_bitmap != null)
        {
          m_bitmap.Dispose();
        } // fi

        if (m_objIncludeGraphicsPath != null)
        {
          m_objIncludeGraphicsPath.Dispose();
        } // fi

        if (m_objExcludeGraphicsPath != null)
        {
          m_objExcludeGraphicsPath.Dispose();
        } // fi

      } // fi

      m_objectGraphics = null;
      objGFX = null;
      mfhHandle = null;
      m_bitmap = null;
    } // subr

    private void InitDrawingObjects()
    {
      FB();
    } // subr

    /// <summary>
    /// Builds the drawing target for the current output mode. It drops any Graphics and bitmap it
    /// owns from an earlier call, rereads the mode and file name from the wrapper, and assumes
    /// ownership until a case says otherwise. Call it before each drawing pass and GB after. Modes
    /// not named in the switch build nothing and keep the ownership flag they had before.
    /// </summary>
    public void FB()
    {
      // Only a Graphics this object created is disposed. A borrowed one from the C case is
      // overwritten below without being disposed.
      if (m_objectGraphics != null && m_isCustomGraphic)
      {
        m_objectGraphics.Dispose(); m_objectGraphics = null;
      } // fi

      if (m_bitmap != null)
      {
        m_bitmap.Dispose(); m_bitmap = null;
      } // fi

      m_chartOutputMode = m_xlcWrapper.A;
      m_strOutputFileName = m_xlcWrapper.F;

      // Saved so the default branch can restore it. The C case clears the flag, and every other
      // listed case leaves it true.
      Boolean lastFlag = m_isCustomGraphic;
      m_isCustomGraphic = true;

      switch (m_chartOutputMode)
      {
        // A bitmap of C.KS by C.JS becomes the target, with a Graphics on it. The file name is
        // only tested for null here; GB chooses the image format from it when saving.
        case RC.H:
          {
            if (m_strOutputFileName != null)
            {
              if (m_bitmap != null)
              {
                m_bitmap.Dispose();
              } // fi

              m_bitmap = new Bitmap(m_xlcWrapper.C.KS, m_xlcWrapper.C.JS);
              m_objectGraphics = Graphics.FromImage(m_bitmap as Image);
            }
            else
            {
              throw new Exception("1MHWLDI: No valid DrawingImage name given by PrimitiveDrawIn.");
            } // fi
          }
          break;
        case RC.F:
          {
            throw new NotImplementedException("LightningChart functions: .LDLOG not supported.");
          }
        // Records straight into the output file as an EmfPlusDual metafile, which holds both GDI+
        // and plain EMF records. The metafile needs a reference device context, so a Graphics is
        // made on a KS by JS scratch bitmap and its HDC is checked out. Drawing then goes to a
        // Graphics created on the metafile.
        case RC.I:
          {
            if (m_strOutputFileName != null)
            {
              if (m_bitmap != null)
              {
                m_bitmap.Dispose();
              } // fi

              m_bitmap = new Bitmap(m_xlcWrapper.C.KS, m_xlcWrapper.C.JS);
              if (objGFX != null)
              {
                objGFX.ReleaseHdc();
                objGFX.Dispose();
              } // fi
              objGFX = Graphics.FromImage(m_bitmap);
              if (mfhHandle != null)
              {
                mfhHandle.Dispose();
              } // fi
              mfhHandle = new Metafile(m_strOutputFileName, objGFX.GetHdc(), EmfType.EmfPlusDual);
              m_objectGraphics = Graphics.FromImage(mfhHandle as Image);
            }
            else
            {
              throw new Exception("3MHWLDI: No valid metafilename given for output.");
            } // fi
          }
          break;
        case RC.K:
          {
            if (m_strOutputFileName != null)
            {
              if (m_bitmap != null)
              {
                m_bitmap.Dispose();
              } // fi

              m_bitmap = new Bitmap(m_xlcWrapper.C.KS, m_xlcWrapper.C.JS);
              if (objGFX != null)
              {
                objGFX.ReleaseHdc();
                objGFX.Dispose();
              } // fi
              objGFX = Graphics.FromImage(m_bitmap);
              if (mfhHandle != null)
              {
                mfhHandle.Dispose();
              } // fi
              m_strMetaFilename = Path.GetTempFileName();
              mfhHandle = new Metafile(m_strMetaFilename, objGFX.GetHdc(), EmfType.EmfOnly);
              m_objectGraphics = Graphics.FromImage(mfhHandle as Image);
            }
            else
            {
              throw new Exception("3aMHWLDI: No valid metafilename given for output.");
            } // fi
          }
          break;
        // No Graphics is made in this case. An RJ sized from the parent's KS and JS becomes the
        // target. Because the mode is J, DrawPrimitive and the text and fill methods route their
        // calls to it, and GB writes its text to the checked file name.
        case RC.J:
          {
            if (m_strOutputFileName != null)
            {
              m_xldpGraphics = new RJ(m_objParent.KS, m_objParent.JS);
            }
            else
            {
              throw new Exception("6MHWLDI: No valid filename given for output.");
            } // fi
          }
          break;
        // Draws into the View2D's own bitmap when C.NR is a View2D. The bitmap is kept while its
        // size still matches KS by JS and is replaced otherwise, so repeated passes at one size
        // reuse a single bitmap. When NR is not a View2D, no Graphics is created here.
        case RC.A:
          {
            if (m_xlcWrapper.C.NR is View2D)
            {
              View2D view = m_xlcWrapper.C.NR as View2D;
              // m_bResizing is read before the bitmap work and written back after it, so the
              // view's flag leaves this block with the value it had on entry.
              Boolean lb_ResizingTemp = view.m_bResizing;
              if (view.m_bitmapForm == null || view.m_bitmapForm.Width != m_xlcWrapper.C.KS || view.m_bitmapForm.Height != m_xlcWrapper.C.JS)
              {
                if (view.m_bitmapForm != null)
                {
                  view.m_bitmapForm.Dispose();
                  view.m_bitmapForm = null;
                } // fi
                view.m_bitmapForm = new Bitmap(m_xlcWrapper.C.KS, m_xlcWrapper.C.JS);
              } // fi
              m_objectGraphics = Graphics.FromImage(view.m_bitmapForm as Image);
              view.m_bResizing = lb_ResizingTemp;
            } // fi
          } break;
        // Draws directly on the Graphics exposed by m_xlcWrapper.C.CS. That object belongs to the
        // wrapper, so m_isCustomGraphic is cleared and neither FB, GB nor Dispose disposes it.
        case RC.C:
          {
            m_objectGraphics = m_xlcWrapper.C.CS;
            m_isCustomGraphic = false;
          }
          break;
        // Any other mode builds no target and puts back the ownership flag saved before the
        // switch.
        default:
          m_isCustomGraphic = lastFlag;
          break;
      } // end switch
    } // subr

    /// <summary>
    /// Finishes the pass that FB started. An owned Graphics is disposed first, which completes
    /// recording into a metafile before the metafile itself is disposed, and then each mode
    /// completes its output. The borrowed Graphics of the C mode, and any Graphics when the mode
    /// has the enum's zero value, are left undisposed.
    /// </summary>
    public void GB()
    {
      if (m_objectGraphics != null && m_chartOutputMode != RC.C && m_chartOutputMode != 0 && m_isCustomGraphic)
      {
        m_objectGraphics.Dispose(); m_objectGraphics = null;
      } // fi

      switch (m_chartOutputMode)
      {
        case RC.F:
          {
            throw new NotImplementedException("LightningChart functions: .LDLOG not supported.");
          }
        // Writes the string returned by m_xldpGraphics.HD() to the output file. File.CreateText
        // replaces any existing file with that name. The RJ is then dropped, so the next FB has to
        // create a new one.
        case RC.J:
          string data = m_xldpGraphics.HD();
          StreamWriter sw = File.CreateText(m_strOutputFileName);
          sw.Write(data);
          sw.Close();
          m_xldpGraphics = null;
          break;
        // The metafile was recorded directly into the output file, so finishing only means closing
        // it and releasing the scratch bitmap's device context.
        case RC.I:
          {
            if (mfhHandle != null)
            {
              mfhHandle.Dispose(); mfhHandle = null;
            } // fi
            if (objGFX != null)
            {
              objGFX.ReleaseHdc(); objGFX.Dispose(); objGFX = null;
            } // fi
            break;
          }
        // The scratch HDC and the metafile are both released before QC.PB is given the temporary
        // metafile. The temporary file is deleted after that call returns.
        case RC.K:
          {
            if (objGFX != null)
            {
              objGFX.ReleaseHdc(); objGFX.Dispose(); objGFX = null;
            } // fi
            if (mfhHandle != null)
            {
              mfhHandle.Dispose(); mfhHandle = null;
            } // fi

            QC.PB(m_xlcWrapper.C.Handle, m_strMetaFilename, m_strOutputFileName);

            File.Delete(m_strMetaFilename);
            break;
          }
        // The format comes from substrings anywhere in the file name, tested in order: "jpg" or
        // "jpeg" gives JPEG, then "gif", then "bmp", and anything else PNG. For example, out.bmp
        // is saved as BMP and out.tiff as PNG. The bitmap is disposed after saving, so each pass
        // needs a new FB.
        case RC.H:
          if (m_strOutputFileName.Contains("jpg") || m_strOutputFileName.Contains("jpeg"))
          {
            m_bitmap.Save(m_strOutputFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
          }
          else if (m_strOutputFileName.Contains("gif"))
          {
            m_bitmap.Save(m_strOutputFileName, System.Drawing.Imaging.ImageFormat.Gif);
          }
          else if (m_strOutputFileName.Contains("bmp"))
          {
            m_bitmap.Save(m_strOutputFileName, System.Drawing.Imaging.ImageFormat.Bmp);
          }
          else
          {
            m_bitmap.Save(m_strOutputFileName, System.Drawing.Imaging.ImageFormat.Png);
          }
          m_bitmap.Dispose(); m_bitmap = null;
          break;
        case RC.C:
          break;
      } // end switch
    } // subr

    /// <summary>
    /// Draws the UCs in list order, so later items paint over earlier ones. Each UC's pen and brush
    /// are disposed right after it is drawn, which means the list cannot be drawn a second time
    /// with the same brushes.
    /// </summary>
    internal void DrawPrimitives(List<UC> drawings)
    {
      foreach (UC drawing in drawings)
      {
        DrawPrimitive(drawing, true);
      } // rof
    } // subr

    /// <summary>
    /// Adds an integer rectangle to the include path. AddRectangleToPath skips a rectangle whose
    /// members are all zero.
    /// </summary>
    internal void AddRectanglesToIncludePath(Rectangle clippingRectangle)
    {
      AddRectangleToPath(m_objIncludeGraphicsPath, clippingRectangle);
    } // subr

    /// <summary>
    /// Adds each UC of the list to the include path by its H tag; AddRectangleToPath skips null
    /// entries.
    /// </summary>
    internal void AddRectanglesToIncludePath(List<UC> includedRects)
    {
      foreach (UC drawing in includedRects)
      {
        AddRectangleToPath(m_objIncludeGraphicsPath, drawing);
      } // rof
    } // subr

    /// <summary>
    /// Forwards to the UC overload, which returns early on null.
    /// </summary>
    internal void AddRectangleToIncludePath(UC clippingRectangle)
    {
      AddRectanglesToIncludePath(clippingRectangle);
    } // subr

    // Note! Rectangle limits are doubles, but required ones are floats!
    internal void AddRectangleToIncludePath(RectangleF clippingRectangle)
    {
      // Each float is truncated toward zero by the int casts, so (10.7, 5.2, 20.9, 3.99) becomes
      // (10, 5, 20, 3). A sub-pixel width or height can therefore shrink by almost a whole unit.
      Rectangle rect = new Rectangle(
        (int)clippingRectangle.X,
        (int)clippingRectangle.Y,
        (int)(clippingRectangle.Width),
        (int)(clippingRectangle.Height)
        );
      AddRectanglesToIncludePath(rect);
    } // subr

    internal void AddRectanglesToIncludePath(UC drawing)
    {
      if (drawing == null)
      {
        return;
      } // fi
      AddRectangleToPath(m_objIncludeGraphicsPath, drawing);
    } // subr

    /// <summary>
    /// Disposes both clip paths and replaces them with new, empty winding paths, so the next
    /// SetClipping applies nothing until shapes are added again. The clip already set on the
    /// Graphics is not changed.
    /// </summary>
    internal void ResetClippingRectangles()
    {
      if (m_objIncludeGraphicsPath != null)
      {
        m_objIncludeGraphicsPath.Dispose();
      } // fi

      if (m_objExcludeGraphicsPath != null)
      {
        m_objExcludeGraphicsPath.Dispose();
      } // fi

      m_objIncludeGraphicsPath = new GraphicsPath(FillMode.Winding);
      m_objExcludeGraphicsPath = new GraphicsPath(FillMode.Winding);
    }  // subr

    /// <summary>
    /// Applies the paths to whichever target exists. The include path is intersected with the
    /// current clip and the exclude path is then removed from it, so the result also depends on any
    /// clip set before. An empty path is skipped, because intersecting with an empty region would
    /// hide everything. The RJ target receives only the include path.
    /// </summary>
    internal void SetClipping()
    {
      if (m_objectGraphics != null)
      {
        if (m_objIncludeGraphicsPath != null && 0 != m_objIncludeGraphicsPath.PointCount)
        {
          m_objectGraphics.SetClip(m_objIncludeGraphicsPath, CombineMode.Intersect);
        } // fi

        if (m_objExcludeGraphicsPath != null && 0 != m_objExcludeGraphicsPath.PointCount)
        {
          m_objectGraphics.SetClip(m_objExcludeGraphicsPath, CombineMode.Exclude);
        } // fi
      }
      else
      {
        if (m_xldpGraphics != null && m_objIncludeGraphicsPath != null && 0 != m_objIncludeGraphicsPath.PointCount)
        {
          m_xldpGraphics.EC(m_objIncludeGraphicsPath, CombineMode.Intersect);
        } // fi
      } // fi
    } // subr

    internal void AddRectanglesToExcludePath(UC clippingRectangle)
    {
      if (clippingRectangle == null)
      {
        return;
      } // fi

      AddRectangleToPath(m_objExcludeGraphicsPath, clippingRectangle);
    } // subr

    /// <summary>
    /// Reapplies the stored m_clippingRect and replaces any path clip set since; an empty stored
    /// rectangle resets the clip.
    /// </summary>
    internal void RestoreClippingEnvironment()
    {
      SetClippingRegion(m_clippingRect);
    } // subr

    /// <summary>
    /// Rectangle.IsEmpty is true only when X, Y, Width and Height are all zero. A zero-width
    /// rectangle at a non-zero position is therefore still added.
    /// </summary>
    private static void AddRectangleToPath(System.Drawing.Drawing2D.GraphicsPath gp, System.Drawing.Rectangle rect)
    {
      if (rect.IsEmpty)
      {
        return;
      } // fi

      gp.AddRectangle(rect);
    } // subr

    /// <summary>
    /// Adds a UC's points A to the path according to its H tag. L becomes one polygon when it has
    /// at least three points, K becomes a rectangle from each consecutive pair of corners, and J
    /// becomes one triangle for every three points. Other tags add nothing.
    /// </summary>
    private static void AddRectangleToPath(System.Drawing.Drawing2D.GraphicsPath gp, UC clippingRectangle)
    {
      if (clippingRectangle == null)
      {
        return;
      } // fi

      int pointCount = clippingRectangle.A.Count;

      switch (clippingRectangle.H)
      {
        case UC.TC.L:
          {
            if (pointCount >= 3)
            {
              gp.AddPolygon(clippingRectangle.A.ToArray());
            }
            break;
          }

        case UC.TC.K:
          // The first point of each pair is the top-left corner, and the absolute differences give
          // the size. For example, (10,20) and (40,60) add a 30 by 40 rectangle at (10,20). The
          // Create methods in this class write the top-left corner first, which this depends on.
          for (int n = 0; n < pointCount; n += 2)
          {
            float w = (float)(Math.Abs(clippingRectangle.A[n + 1].X - clippingRectangle.A[n].X));
            float h = (float)(Math.Abs(clippingRectangle.A[n + 1].Y - clippingRectangle.A[n].Y));
            RectangleF rectRect = new RectangleF(
              (float)(clippingRectangle.A[n].X),
              (float)(clippingRectangle.A[n].Y),
              (float)(w),
              (float)(h)
              );
            gp.AddRectangle(rectRect);
          } // rof
          break;
        // Points are read three at a time, so the point count must be a multiple of three.
        case UC.TC.J:
          PointF[] arrTriangle = new PointF[3];
          int x = 0;
          while (x < pointCount)
          {
            arrTriangle[0] = clippingRectangle.A[x++];
            arrTriangle[1] = clippingRectangle.A[x++];
            arrTriangle[2] = clippingRectangle.A[x++];
            gp.AddPolygon(arrTriangle);
          } // rof
          break;
      } // end switch
    } // subr

    internal void DrawPrimitive(UC drawing, Boolean disposeAfterDrawing = true)
    {

      try
      {
        if (drawing != null && drawing.A.Count > 0)
        {
          Boolean lb_DrawWithGDIPlus = (m_objectGraphics != null && m_chartOutputMode != RC.J);
          Boolean lb_DrawWithPS = (m_xldpGraphics != null && m_chartOutputMode == RC.J);

          int pointCount = drawing.A.Count;

          switch (drawing.H)
          {
            // Draws the bitmap K once per point, centred on the point at size M by O and rotated
            // by -L degrees. The transform is replaced by the rotation followed by a translation
            // to the point plus the old transform's offset. Any scale or rotation in the old
            // transform is therefore dropped, and it is restored after each point.
            case UC.TC.O:
              for (int i = 0; i < pointCount; i++)
              {
                if (lb_DrawWithGDIPlus)
                {
                  System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
                  float mxOffX = gfxmx.OffsetX;
                  float mxOffY = gfxmx.OffsetY;
                  m_objectGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
                  m_objectGraphics.RotateTransform((float)(-drawing.L));
                  m_objectGraphics.TranslateTransform(
                    (float)(drawing.A[i].X + mxOffX),
                    (float)(drawing.A[i].Y + mxOffY),
                    System.Drawing.Drawing2D.MatrixOrder.Append
                    );
                  m_objectGraphics.DrawImage(
                    drawing.K,
                    -drawing.M / 2f, -drawing.O / 2f,
                    drawing.M, drawing.O
                    );
                  m_objectGraphics.Transform = gfxmx;
                } // fi
                else if (lb_DrawWithPS)
                {
                  // The RJ path centres the image with the bitmap's own pixel size instead of M by
                  // O, by pulling the translation up and left by half the bitmap's width and
                  // height. K has to be a Bitmap here for the casts to work.
                  System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
                  float mxOffX = gfxmx.OffsetX;
                  float mxOffY = gfxmx.OffsetY;
                  m_xldpGraphics.XC = new System.Drawing.Drawing2D.Matrix();
                  m_xldpGraphics.U((float)(-drawing.L));
                  m_xldpGraphics.Q(
                    (float)(drawing.A[i].X + mxOffX - (((Bitmap)drawing.K).Width / 2)),
                    (float)(drawing.A[i].Y + mxOffY - (((Bitmap)drawing.K).Height / 2)),
                    System.Drawing.Drawing2D.MatrixOrder.Append
                    );
                  m_xldpGraphics.RD(((Bitmap)drawing.K));
                  m_xldpGraphics.XC = gfxmx;
                } // fi
              } // rof
              break;
            // Fills ellipses of size M by O centred on each point. When C holds exactly one colour
            // per point, a single SolidBrush is recoloured for each point rather than a new brush
            // being made per point. Otherwise every point uses brush J.
            case UC.TC.A:
              {
                Boolean useArray = drawing.C.Count == drawing.A.Count;

                Brush br = drawing.J;
                SolidBrush sobr = new SolidBrush(Color.Red);
                if (useArray)
                {
                  br = sobr;
                }

                for (int i = 0; i < pointCount; i++)
                {
                  if (useArray)
                  {
                    sobr.Color = drawing.C[i];
                  }

                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillEllipse(
                      br,
                      (float)(drawing.A[i].X - (drawing.M / 2f)),
                      (float)(drawing.A[i].Y - (drawing.O / 2f)),
                      drawing.M,
                      drawing.O
                      );
                  }
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.SB(
                      br,
                      (float)(drawing.A[i].X - (drawing.M / 2f)),
                      (float)(drawing.A[i].Y - (drawing.O / 2f)),
                      drawing.M,
                      drawing.O
                      );
                  }
                } // rof
              }
              break;
            // Works like the per-point branch of the A case but without a fallback. C must be
            // non-empty for the brush to be built, and it must hold at least as many colours as
            // there are points.
            case UC.TC.F:
              {
                SolidBrush br = new SolidBrush(drawing.C[0]);
                for (int i = 0; i < pointCount; i++)
                {
                  br.Color = drawing.C[i];

                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillEllipse(
                      br,
                      (float)(drawing.A[i].X - (drawing.M / 2f)),
                      (float)(drawing.A[i].Y - (drawing.O / 2f)),
                      drawing.M,
                      drawing.O
                      );
                  }
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.SB(
                      br,
                      (float)(drawing.A[i].X - (drawing.M / 2f)),
                      (float)(drawing.A[i].Y - (drawing.O / 2f)),
                      drawing.M,
                      drawing.O
                      );
                  }
                } // rof
              }
              break;
            case UC.TC.C:
              {
                int noOfColorsPerpoint = drawing.F.Count / pointCount;

                PointF[] newPointsColored = drawing.A.ToArray();
                pointCount = newPointsColored.Length;

                for (int i = 0; i < pointCount; i += 2)
                {
                  drawing.I.Color = drawing.F[i * noOfColorsPerpoint];

                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.DrawLine(
                      drawing.I,
                      newPointsColored[i + 0],
                      newPointsColored[i + 1]
                      );
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.BB(
                      drawing.I,
                      newPointsColored[i],
                      newPointsColored[i + 1]
                      );
                  } // fi
                } // rof
              }
              break;
            // Draws separate segments from the pairs (0,1), (2,3) and so on. When C has colours,
            // the segment starting at point i takes C[i], so C needs an entry for each point.
            // Without colours the pen keeps its own colour.
            case UC.TC.H:
              {
                PointF[] newPointsColored = drawing.A.ToArray();
                pointCount = newPointsColored.Length;

                Boolean lb_DrawRGBLines = drawing.C.Count > 0;

                for (int i = 0; i < pointCount; i += 2)
                {
                  if (lb_DrawRGBLines)
                  {
                    drawing.I.Color = drawing.C[i];
                  } // fi

                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.DrawLine(
                      drawing.I,
                      newPointsColored[i + 0],
                      newPointsColored[i + 1]
                      );
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.BB(
                      drawing.I,
                      drawing.A[i + 0],
                      drawing.A[i + 1]
                      );
                  } // fi
                } // rof
              }
              break;
            // Draws a connected polyline. Above 8000 points it goes out in chunks of up to 8000
            // whose start advances by 7999, so each chunk begins on the previous chunk's last
            // point and the line stays joined. For 20000 points the chunks start at 0, 7999 and
            // 15998, with lengths 8000, 8000 and 4002. At 8000 points or fewer, under two points
            // draws nothing.
            case UC.TC.I:
              if (8000 < pointCount)
              {
                int pointI = 0;
                PointF[] pt = drawing.A.ToArray();
                pointCount = pt.Length;
                PointF[] tempPointArray;
                for (; pointI < pointCount; pointI += ((8000) - 1))
                {
                  Int32 lengthToCopy = 8000;
                  if (drawing.A.Count - pointI < 8000)
                  {
                    lengthToCopy = drawing.A.Count - pointI;
                  } // fi
                  tempPointArray = new PointF[lengthToCopy];
                  Array.Copy(pt, pointI, tempPointArray, 0, lengthToCopy);
                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.DrawLines(drawing.I, tempPointArray);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.CB(drawing.I, tempPointArray);
                  } // fi
                } // rof
              }
              else
              {
                if (pointCount < 2)
                {
                  break;
                } // fi
                if (lb_DrawWithGDIPlus)
                {
                  m_objectGraphics.DrawLines(drawing.I, drawing.A.ToArray());
                } // fi
                else if (lb_DrawWithPS)
                {
                  m_xldpGraphics.CB(drawing.I, drawing.A.ToArray());
                } // fi
              } // fi
              break;
            // Fills axis-aligned rectangles from corner pairs, read the same way as in
            // AddRectangleToPath. A pair with an infinite or NaN width or height is skipped. The
            // test is written as !(w <= MaxValue) because every comparison with NaN is false. With
            // colours in C, the pair starting at point i gets a new brush of C[i]; otherwise brush
            // J is used.
            case UC.TC.K:
              for (int i = 0; i < pointCount; i += 2)
              {
                float w = (float)(Math.Abs(drawing.A[i + 1].X - drawing.A[i].X));
                float h = (float)(Math.Abs(drawing.A[i + 1].Y - drawing.A[i].Y));
                if (!(w <= float.MaxValue && h <= float.MaxValue))
                {
                  continue; // GIVES AN OVERFLOW
                } // fi

                RectangleF rectRect = new RectangleF(
                  (float)(drawing.A[i].X),
                  (float)(drawing.A[i].Y),
                  (float)(w),
                  (float)(h)
                  );

                if (0 < drawing.C.Count)
                {
                  SolidBrush subr = new SolidBrush(drawing.C[i]);
                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillRectangle(subr, rectRect);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.PB(subr, rectRect);
                  } // fi
                }
                else
                {
                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillRectangle(drawing.J, rectRect);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.PB(drawing.J, rectRect);
                  } // fi
                } // fi
              }
              break;
            // Fills one triangle for each three points. With colours, a triangle takes the colour
            // of its third vertex, because i2 has already moved past that vertex when C[i2 - 1] is
            // read. For example, points 0, 1 and 2 use C[2].
            case UC.TC.J:
              PointF[] arrTriangle = new PointF[3];
              int i2 = 0;
              SolidBrush subrColor = null;
              while (i2 < pointCount)
              {
                arrTriangle[0] = drawing.A[i2++];
                arrTriangle[1] = drawing.A[i2++];
                arrTriangle[2] = drawing.A[i2++];
                if (0 < drawing.C.Count)
                {
                  subrColor = new SolidBrush(drawing.C[i2 - 1]);
                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillPolygon(subrColor, arrTriangle);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.RB(subrColor, arrTriangle);
                  } // fi
                }
                else
                {
                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillPolygon(drawing.J, arrTriangle);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.RB(drawing.J, arrTriangle);
                  } // fi
                } // fi
              } // rof
              break;
            // Fills one polygon over all points with brush J; the GDI+ FillPolygon call needs at
            // least three points to draw an area.
            case UC.TC.L:
              if (lb_DrawWithGDIPlus)
              {
                m_objectGraphics.FillPolygon(drawing.J, drawing.A.ToArray());
              } // fi
              else if (lb_DrawWithPS)
              {
                m_xldpGraphics.RB(drawing.J, drawing.A.ToArray());
              } // fi
              break;
            // Each run of P consecutive points forms one filled polygon, and points left over
            // after the last whole group are ignored. A polygon takes the colour of its first
            // point. A new brush is made only when that colour differs from the previous
            // polygon's, so runs of equal colour share one brush. For 16 points with P = 4,
            // polygons start at points 0, 4, 8 and 12.
            case UC.TC.M:

              Int32 polygonsCnt = drawing.A.Count / drawing.P;
              Int32 ctrlPointCounter = 0;
              PointF[] arrPolygon = new PointF[drawing.P];
              PointF[] pointsPolygon = drawing.A.ToArray();
              SolidBrush subrBackground = null;
              Color bakcgroundColor = Color.Black;
              for (Int32 polId = 0; polId < polygonsCnt; polId++)
              {
                Array.Copy(pointsPolygon, ctrlPointCounter, arrPolygon, 0, drawing.P);
                if (0 < drawing.C.Count)
                {

                  if (subrBackground == null || bakcgroundColor != drawing.C[ctrlPointCounter])
                  {
                    bakcgroundColor = drawing.C[ctrlPointCounter];
                    subrBackground = new SolidBrush(bakcgroundColor);
                  } // fi

                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillPolygon(subrBackground, arrPolygon);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.RB(subrBackground, arrPolygon);
                  } // fi
                }
                else
                {
                  if (lb_DrawWithGDIPlus)
                  {
                    m_objectGraphics.FillPolygon(drawing.J, arrPolygon);
                  } // fi
                  else if (lb_DrawWithPS)
                  {
                    m_xldpGraphics.RB(drawing.J, arrPolygon);
                  } // fi
                } // fi
                ctrlPointCounter += drawing.P;
              }
              break;
          } // end switch
        } // fi
      }
      catch (Exception escp)
      {
        // Only exceptions whose HRESULT equals one of these two values are reported to the parent
        // as an information message. Any other exception is caught and dropped. Either way the
        // method goes on to the disposal step below.
        Int32 _L_E_ACCESS_DENIED_HRESULT = -2146233066;
        Int32 _E_FAIL_HRESULT = -2147467259;
        if (Marshal.GetHRForException(escp).Equals(_L_E_ACCESS_DENIED_HRESULT) || Marshal.GetHRForException(escp).Equals(_E_FAIL_HRESULT))
        {
          m_objParent.IIC(MessageSeverity.Information, MessageType.DrawingOfImageFailed, this, "E_ACCESSDENIED: Failed to draw image on a chart: there is no access to draw the image. Check whether figure is specified for the screen size of chart.", escp.StackTrace, false, escp);
        }
      } // yrt exception

      // Runs after the try/catch, so the UC's pen and brush are released whether or not drawing
      // succeeded. Callers that want to draw the same UC again must pass false.
      if (disposeAfterDrawing)
      {
        PB(drawing);
        drawing = null;
      } // fi
    } // subr

    public static void PB(UC uc)
    {
      if (uc != null)
      {
        if (uc.J != null)
        {
          uc.J.Dispose();
          uc.J = null;
        } // fi

        if (uc.I != null)
        {
          uc.I.Dispose();
          uc.I = null;
        } // fi
      } // fi
    } // subr

    /// <summary>
    /// Instance form of PB for callers that hold an XC.
    /// </summary>
    public void QB(UC uc)
    {
      PB(uc);
    } // subr

    /// <summary>
    /// Copies RenderingDefinitions points into chart points and forwards to the next overload. A
    /// null array gives null, and the overload returns null for fewer than two points.
    /// </summary>
    internal UC CreatePolyline(PointFloat[] p, bool closed, LineStyle ls, bool rounded)
    {
      if (p == null)
      {
        return null;
      } // fi

      int l = p.Length;
      ChartPointFloat[] n = new ChartPointFloat[l];
      for (int i = 0; i < l; i++)
      {
        n[i].X = p[i].X;
        n[i].Y = p[i].Y;
      } //rof
      return CreatePolyline(n, closed, ls, rounded);
    } // subr

    internal UC CreatePolyline(ChartPointFloat[] p, bool closed, LineStyle ls, bool rounded)
    {
      UC uc = null;

      if (p == null || 2 > p.Length)
      {
        return uc;
      } // fi

      uc = new UC((closed == true) ? UC.TC.H : UC.TC.I);
      uc.I = new Pen(ls.m_color);
      uc.I.Width = ls.m_fWidth;
      // The dash style is set to Custom first, so each pattern case below only has to assign a
      // DashPattern. The Solid case switches the style to Solid.
      uc.I.DashStyle = DashStyle.Custom;
      if (rounded)
      {
        uc.I.EndCap = LineCap.Round;
        uc.I.StartCap = LineCap.Round;
        uc.I.LineJoin = LineJoin.Round;
      }
      else
      {
        uc.I.EndCap = LineCap.Flat;
        uc.I.StartCap = LineCap.Flat;
        uc.I.LineJoin = LineJoin.MiterClipped;
      }
      // GDI+ multiplies dash pattern entries by the pen width. With m_iPatternScale 3, Dash gives
      // {6,6}, DashDot {6,3,3,3} and SmallDot {3,3}. Dot gives {width, width times 3}, so a 2-wide
      // line gets {2,6}, which means 4-unit dots separated by 12-unit gaps.
      switch (ls.m_enumPattern)
      {
        case Arction.Wpf.SemibindableCharting.LinePattern.Solid:
          uc.I.DashStyle = DashStyle.Solid;
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.Dash:
          uc.I.DashPattern = new float[] { (int)(ls.m_iPatternScale * 2), (int)(ls.m_iPatternScale * 2) };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.Dot:
          uc.I.DashPattern = new float[] { ls.m_fWidth, ls.m_fWidth * ls.m_iPatternScale };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.DashDot:
          uc.I.DashPattern = new float[] { (int)(ls.m_iPatternScale * 2), (int)(ls.m_iPatternScale), (int)(ls.m_iPatternScale), (int)(ls.m_iPatternScale) };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.SmallDot:
          uc.I.DashPattern = new float[] { (int)(ls.m_iPatternScale), (int)(ls.m_iPatternScale) };
          break;
      }

      int pl = p.Length;

      List<PointF> pl2 = new List<PointF>(pl);

      for (int i = 0; i < pl; i++)
      {
        pl2.Add(new PointF(p[i].X, p[i].Y));
      } //rof
      if (pl2 != null)
      {
        uc.Q(pl2);
        return uc;
      }
      return null;
    } // subr

    /// <summary>
    /// Builds the same polyline UC as the LineStyle overload, but from separate parameters. The
    /// colour comes from colorARGB, and usePathItr selects round rather than flat caps and joins.
    /// The dash patterns follow the same formulas, with patScale in place of m_iPatternScale.
    /// </summary>
    internal UC CreatePolyline(PointFloat[] p, bool closed, float width, Arction.RenderingDefinitions.LinePattern pattern, Int32 patScale, Arction.RenderingDefinitions.LineAntialias antiAliasedLine, Int32 colorARGB, Arction.RenderingDefinitions.LineJointMitering mitering, bool roundedEndPoints, bool usePathItr)
    {
      UC uc = null;

      if (p == null || 2 > p.Length)
      {
        return uc;
      } // fi

      uc = new UC((closed == true) ? UC.TC.H : UC.TC.I);
      uc.I = new Pen(Color.FromArgb(colorARGB));
      uc.I.Width = width;
      uc.I.DashStyle = DashStyle.Custom;
      if (usePathItr)
      {
        uc.I.EndCap = LineCap.Round;
        uc.I.StartCap = LineCap.Round;
        uc.I.LineJoin = LineJoin.Round;
      }
      else
      {
        uc.I.EndCap = LineCap.Flat;
        uc.I.StartCap = LineCap.Flat;
        uc.I.LineJoin = LineJoin.MiterClipped;
      }
      switch (pattern)
      {
        case Arction.RenderingDefinitions.LinePattern.SolidLine:
          uc.I.DashStyle = DashStyle.Solid;
          break;
        case Arction.RenderingDefinitions.LinePattern.DashLine:
          uc.I.DashPattern = new float[] { (int)(patScale * 2), (int)(patScale * 2) };
          break;
        case Arction.RenderingDefinitions.LinePattern.DotLine:
          uc.I.DashPattern = new float[] { width, width * patScale };
          break;
        case Arction.RenderingDefinitions.LinePattern.DashDotLine:
          uc.I.DashPattern = new float[] { (int)(patScale * 2), (int)(patScale), (int)(patScale), (int)(patScale) };
          break;
        case Arction.RenderingDefinitions.LinePattern.SmallDotLine:
          uc.I.DashPattern = new float[] { (int)(patScale), (int)(patScale) };
          break;
      }
      int pl = p.Length;

      List<PointF> pl2 = new List<PointF>(pl);

      for (int i = 0; i < pl; i++)
      {
        pl2.Add(new PointF(p[i].X, p[i].Y));
      } //rof
      if (pl2 != null)
      {
        uc.Q(pl2);
        return uc;
      }
      return null;
    } // subr

    /// <summary>
    /// Fills drawingUC with a per-segment coloured line whose F colours come from perPointColors as
    /// ARGB integers. perPointColors must not be null. With fewer than two points, drawingUC is
    /// left as it was passed in.
    /// </summary>
    internal void CreateColoredPolyline(PointFloat[] p, bool closed, float width, Arction.RenderingDefinitions.LinePattern pattern, Int32 patScale, Arction.RenderingDefinitions.LineAntialias antiAliasedLine, Int32 colorARGB, Arction.RenderingDefinitions.LineJointMitering mitering, bool roundedEndPoints, bool usePathItr, int[] perPointColors, ref UC drawingUC)
    {
      if (p == null || 2 > p.Length)
      {
        return;
      } // fi

      drawingUC = new UC((closed == true) ? UC.TC.H : UC.TC.I);
      drawingUC.I.Width = width;
      drawingUC.I.DashStyle = DashStyle.Custom;
      if (roundedEndPoints)
      {
        drawingUC.I.EndCap = LineCap.Round;
        drawingUC.I.StartCap = LineCap.Round;
        drawingUC.I.LineJoin = LineJoin.Round;
      }
      else
      {
        drawingUC.I.EndCap = LineCap.Flat;
        drawingUC.I.StartCap = LineCap.Flat;
        drawingUC.I.LineJoin = LineJoin.MiterClipped;
      }
      switch (pattern)
      {
        case Arction.RenderingDefinitions.LinePattern.SolidLine:
          drawingUC.I.DashStyle = DashStyle.Solid;
          break;
        case Arction.RenderingDefinitions.LinePattern.DashLine:
          drawingUC.I.DashPattern = new float[] { (int)(patScale * 2), (int)(patScale * 2) };
          break;
        case Arction.RenderingDefinitions.LinePattern.DotLine:
          drawingUC.I.DashPattern = new float[] { width, width * patScale };
          break;
        case Arction.RenderingDefinitions.LinePattern.DashDotLine:
          drawingUC.I.DashPattern = new float[] { (int)(patScale * 2), (int)(patScale), (int)(patScale), (int)(patScale) };
          break;
        case Arction.RenderingDefinitions.LinePattern.SmallDotLine:
          drawingUC.I.DashPattern = new float[] { (int)(patScale), (int)(patScale) };
          break;
      }

      int pl = p.Length;
      int noOfColors = perPointColors.Length;

      drawingUC.H = UC.TC.C;
      drawingUC.F = new List<Color>(noOfColors);
      for (int n = 0; n < noOfColors; n++)
      {
        Color c = Color.FromArgb(perPointColors[n]);
        drawingUC.F.Add(c);
      } //rof

      List<PointF> pl2 = new List<PointF>(pl);

      for (int n = 0; n < pl; n++)
      {
        pl2.Add(new PointF(p[n].X, p[n].Y));
      } //rof
      if (pl2 != null)
      {
        drawingUC.Q(pl2, drawingUC.F);
      }
    } // subr

    /// <summary>
    /// Converts RenderingDefinitions points to chart points and forwards. A null array or one with
    /// fewer than two points gives null.
    /// </summary>
    internal UC CreateColoredPolyline(PointFloat[] p, bool closed, LineStyle ls, bool rounded, int[] perPointColors)
    {
      if (p == null || 2 > p.Length)
      {
        return null;
      } // fi

      int l = p.Length;
      ChartPointFloat[] n = new ChartPointFloat[l];
      for (int i = 0; i < l; i++)
      {
        n[i].X = p[i].X;
        n[i].Y = p[i].Y;
      } //rof
      return CreateColoredPolyline(n, closed, ls, rounded, perPointColors);
    } // subr

    /// <summary>
    /// Builds a line UC from the LineStyle. When perPointColors has entries, the UC is tagged C and
    /// carries those colours in F, converted from ARGB. The method returns a UC only when F has
    /// been set, which happens only when perPointColors has entries.
    /// </summary>
    internal UC CreateColoredPolyline(ChartPointFloat[] p, bool closed, LineStyle ls, bool rounded, int[] perPointColors)
    {
      UC uc = null;

      if (p == null || 2 > p.Length)
      {
        return uc;
      } // fi

      uc = new UC((closed == true) ? UC.TC.H : UC.TC.I);
      uc.I.Width = ls.m_fWidth;
      uc.I.DashStyle = DashStyle.Custom;
      if (rounded)
      {
        uc.I.EndCap = LineCap.Round;
        uc.I.StartCap = LineCap.Round;
        uc.I.LineJoin = LineJoin.Round;
      }
      else
      {
        uc.I.EndCap = LineCap.Flat;
        uc.I.StartCap = LineCap.Flat;
        uc.I.LineJoin = LineJoin.MiterClipped;
      }
      switch (ls.m_enumPattern)
      {
        case Arction.Wpf.SemibindableCharting.LinePattern.Solid:
          uc.I.DashStyle = DashStyle.Solid;
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.Dash:
          uc.I.DashPattern = new float[] { (int)(ls.m_iPatternScale * 2), (int)(ls.m_iPatternScale * 2) };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.Dot:
          uc.I.DashPattern = new float[] { ls.m_fWidth, ls.m_fWidth * ls.m_iPatternScale };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.DashDot:
          uc.I.DashPattern = new float[] { (int)(ls.m_iPatternScale * 2), (int)(ls.m_iPatternScale), (int)(ls.m_iPatternScale), (int)(ls.m_iPatternScale) };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.SmallDot:
          uc.I.DashPattern = new float[] { (int)(ls.m_iPatternScale), (int)(ls.m_iPatternScale) };
          break;
      }

      int pl = p.Length;

      if (perPointColors != null && 0 < perPointColors.Length)
      {
        int noOfColors = perPointColors.Length;
        uc.H = UC.TC.C;
        uc.F = new List<Color>(noOfColors);
        for (int i = 0; i < noOfColors; i++)
        {
          Color c = Color.FromArgb(perPointColors[i]);
          uc.F.Add(c);
        } //rof
      }
      else
      {
        uc.I = new Pen(ls.m_color);
      } // fi

      List<PointF> pl2 = new List<PointF>(pl);

      for (int i = 0; i < pl; i++)
      {
        pl2.Add(new PointF(p[i].X, p[i].Y));
      } //rof
      if (pl2 != null && uc.F != null)
      {
        uc.Q(pl2, uc.F);
        return uc;
      }
      return null;
    } // subr

    /// <summary>
    /// Clears each target that exists to the given ARGB colour. The previous contents of the whole
    /// drawing surface are replaced, regardless of any clip.
    /// </summary>
    internal void ClearBackground(int colorARGB)
    {
      if (m_objectGraphics != null)
      {
        m_objectGraphics.Clear(Color.FromArgb(colorARGB));
      } // fi
      if (m_xldpGraphics != null)
      {
        m_xldpGraphics.OB(Color.FromArgb(colorARGB));
      } // fi
    } // subr

    /// <summary>
    /// Returns null for a width or height of zero or less. An angle that is a multiple of 360 gives
    /// a K UC with two corners. Any other angle gives an L polygon of four rotated corners. Equal
    /// colours give a SolidBrush, and different colours give a two-stop LinearGradientBrush.
    /// </summary>
    internal UC CreateRectanglePrimitive(RectangleF rect, double angle, Color colFrom, Color colTo, double colAngle)
    {
      if (rect.Width <= 0 || rect.Height <= 0)
      {
        return null;
      }

      UC ret = new UC(UC.TC.L);
      ret.I = null;

      // The C# % operator keeps the sign, so 720 becomes 0 but -450 becomes -90 and takes the
      // rotated branch.
      angle = angle % 360;

      if (angle % 360 == 0)
      {

        ChartPointFloat[] pl = new ChartPointFloat[2];
        ret.H = UC.TC.K;
        pl[0] = new ChartPointFloat(rect.Location.X, rect.Location.Y);
        pl[1] = new ChartPointFloat(rect.Right, rect.Bottom);

        if (colFrom != colTo)
        {
          // The gradient spans the rectangle at -colAngle degrees. The ColorBlend pins colFrom at
          // position 0 and colTo at position 1, which gives a plain two-colour ramp.
          LinearGradientBrush linGrBrush = new LinearGradientBrush(rect, colFrom, colTo, (float)-colAngle);
          ColorBlend cb = new ColorBlend(2);
          cb.Colors = new Color[2] { colFrom, colTo };
          cb.Positions = new Single[2] { 0f, 1f };
          linGrBrush.InterpolationColors = cb;
          ret.J = linGrBrush;
        }
        else
        {
          ret.J = new SolidBrush(colFrom);
        } // fi

        ret.Q(pl);

      }
      else
      {
        // Corners are taken around the centre at plus or minus w/2 and h/2, rotated by the negated
        // angle in radians, and then moved to the rectangle's centre, so the rectangle turns about
        // its middle. For rect (0,0,20,10) the centre is (10,5), and the unrotated relative
        // corners run from (-10,-5) to (10,5).
        ChartPointFloat[] pl = new ChartPointFloat[4];
        float w2 = -rect.Width / 2;
        float h2 = -rect.Height / 2;
        float wp2 = rect.Width / 2;
        float hp2 = rect.Height / 2;
        // y values are negated cos of rotation angles

        angle = -Arction.Wpf.SemibindableCharting.MathRoutines.DegreesAsRadians(angle);
        pl[0] = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(w2, h2), angle);
        pl[1] = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(wp2, h2), angle);
        pl[2] = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(wp2, hp2), angle);
        pl[3] = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(w2, hp2), angle);

        // makes points to absolute location
        float locX = (rect.Left + (rect.Width / 2));
        float locY = (rect.Top + (rect.Height / 2));
        pl[0].X += locX;
        pl[0].Y += locY;
        pl[1].X += locX;
        pl[1].Y += locY;
        pl[2].X += locX;
        pl[2].Y += locY;
        pl[3].X += locX;
        pl[3].Y += locY;

        if (colFrom != colTo)
        {

          // The gradient is laid over the axis-aligned bounding box of the four rotated corners.
          // Its angle is the rotation angle converted back to degrees, and colAngle is not used on
          // this branch.
          float minX = Math.Min(pl[0].X, pl[1].X);
          minX = Math.Min(minX, pl[2].X);
          minX = Math.Min(minX, pl[3].X);
          float maxX = Math.Max(pl[0].X, pl[1].X);
          maxX = Math.Max(maxX, pl[2].X);
          maxX = Math.Max(maxX, pl[3].X);
          float hW = maxX - minX;
          float minY = Math.Min(pl[0].Y, pl[1].Y);
          minY = Math.Min(minY, pl[2].Y);
          minY = Math.Min(minY, pl[3].Y);
          float maxY = Math.Max(pl[0].Y, pl[1].Y);
          maxY = Math.Max(maxY, pl[2].Y);
          maxY = Math.Max(maxY, pl[3].Y);
          float hH = maxY - minY;

          RectangleF clippingRect = new RectangleF(minX, minY, hW, hH);

          float colAngleFloat = (float)Arction.Wpf.SemibindableCharting.MathRoutines.RadiansAsDegrees(angle);
          LinearGradientBrush linGrBrush = new LinearGradientBrush(clippingRect, colFrom, colTo, colAngleFloat);
          ColorBlend cb = new ColorBlend(2);
          cb.Colors = new Color[2] { colFrom, colTo };
          cb.Positions = new Single[2] { 0f, 1f };
          linGrBrush.InterpolationColors = cb;
          ret.J = linGrBrush;
        }
        else
        {
          ret.J = new SolidBrush(colFrom);
        } // fi

        ret.Q(pl);

      }

      return ret;
    } // subr

    /// <summary>
    /// center is a relative pivot and offset is the absolute position; the result goes to the
    /// RectangleF overload with rotation as both the turn and the gradient angle. For width 20 and
    /// height 10, center (0.5,0.5) puts the top-left at (-10,-5) plus offset. With center (0,0) the
    /// fix is (10,-5), so the top-left becomes (0,-10) plus offset.
    /// </summary>
    internal UC CreateRectanglePrimitive(ChartPointFloat center, ChartPointFloat offset, float width, float height, float rotation, Color colFrom, Color colTo)
    {
      ChartPointFloat centerOffsetFix = new ChartPointFloat((0.5f - center.X) * width, (center.Y - 0.5f) * height);

      float tx = (0 - width / 2) + centerOffsetFix.X;
      float ty = (0 - height / 2) + centerOffsetFix.Y;

      RectangleF rect = new RectangleF(tx + offset.X, ty + offset.Y, width, height);

      return CreateRectanglePrimitive(rect, rotation, colFrom, colTo, rotation);
    }

    /// <summary>
    /// For each item, measures the text on the current target and finds the bounding box of its
    /// rectangle rotated by the item's angle. It derives an alignment shift from that box, then
    /// draws with the transform rotated by -angle and moved to the location plus the shift,
    /// restoring the transform afterwards. Null input does nothing, and MeasureText throws when no
    /// target exists.
    /// </summary>
    internal void DrawBatchTexts(IEnumerable<BatchTextDrawItem> objBatchTexts)
    {
      if (objBatchTexts == null)
      {
        return;
      } // fi

      foreach (BatchTextDrawItem objBatchText in objBatchTexts)
      {
        Brush m_textBrush = new SolidBrush(objBatchText.m_color);

        SizeF size = MeasureText(objBatchText.m_strText, objBatchText.m_font);
        float w = size.Width;
        float h = size.Height;
        double a = Arction.Wpf.SemibindableCharting.MathRoutines.DegreesAsRadians(objBatchText.m_dAngle);
        ChartPointFloat[] rotRect = new ChartPointFloat[]{
          Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w/2, -h/2), a),
          Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(w/2, -h/2), a),
          Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(w/2, h/2), a),
          Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w/2, h/2), a)
        };

        // Finds the largest and smallest X and Y over the four rotated corners. For an unrotated
        // 40 by 10 text these are lX 20, sX -20, lY 5 and sY -5.
        float lX = float.MinValue;
        float sX = float.MaxValue;
        float lY = float.MinValue;
        float sY = float.MaxValue;

        for (int i = 0, l = rotRect.Length; i < l; i++)
        {
          if (rotRect[i].X > lX)
          {
            lX = rotRect[i].X;
          } // fi
          if (rotRect[i].X < sX)
          {
            sX = rotRect[i].X;
          } // fi
          if (rotRect[i].Y > lY)
          {
            lY = rotRect[i].Y;
          } // fi
          if (rotRect[i].Y < sY)
          {
            sY = rotRect[i].Y;
          } // fi
        } // rof

        // aligning
        float alX = 0;
        float alY = 0;
        // Center shifts by minus the largest coordinate, and Far shifts by minus the smallest; any
        // other alignment adds nothing. In the 40 by 10 example, Center gives alX -20 and Far
        // gives +20, applied to text that starts at -w/2 in the rotated frame.
        if (objBatchText.m_enumHorizontalAlign == Alignment.Center)
        {
          alX = -lX;
        }
        else if (objBatchText.m_enumHorizontalAlign == Alignment.Far)
        {
          alX = -sX;
        } // fi

        if (objBatchText.m_enumVerticalAlign == Alignment.Center)
        {
          alY = -lY;
        }
        else if (objBatchText.m_enumVerticalAlign == Alignment.Far)
        {
          alY = -sY;
        } // fi

        Font m_font = objBatchText.m_font;

        // The RJ branch differs from the GDI+ one in three ways. The RJ's O is called before
        // rotating, the font size is multiplied by DpiHelper.K.Y when that value is not 1, and the
        // drawing point moves down by offsetY. A font created for that scaling is disposed at the
        // end.
        if (m_chartOutputMode == RC.J)
        {

          System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
          m_xldpGraphics.O();
          m_xldpGraphics.U((float)(-objBatchText.m_dAngle));
          m_xldpGraphics.Q((float)objBatchText.m_pnLocation.X + alX, (float)objBatchText.m_pnLocation.Y + alY, System.Drawing.Drawing2D.MatrixOrder.Append);

          FontStyle fs = m_font.Style;
          FontFamily ff = m_font.FontFamily;

          Font fntNew = m_font;

          bool customFont = false;
          if (DpiHelper.K.Y != 1.0f)
          {
            fntNew = new Font(m_font.FontFamily, m_font.Size * DpiHelper.K.Y, fs);
            customFont = true;
          } // fi

          // Cell ascent times the font height at DpiHelper.O.Y, divided by the line spacing, gives
          // the ascent in drawing units, because the height is the line spacing scaled to those
          // units. The result is then divided by DpiHelper.K.Y.
          float offsetY = fntNew.FontFamily.GetCellAscent(fs) * fntNew.GetHeight(DpiHelper.O.Y) / ff.GetLineSpacing(fs) / DpiHelper.K.Y;

          // Uses the same typographic format and trailing-space flag as MeasureText, so the drawn
          // text matches the measured size, trailing blanks included.
          StringFormat sf = StringFormat.GenericTypographic;
          sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

          m_xldpGraphics.XB(
            objBatchText.m_strText,
            fntNew,
            m_textBrush,
            new PointF(-w / 2, -h / 2 + offsetY),
            sf
            );
          m_xldpGraphics.XC = gfxmx;
          if (customFont)
          {
            fntNew.Dispose();
          } // fi
        }
        else
        {
          // The rotation is prepended and the translation appended to the existing transform. The
          // text therefore turns about its own anchor and then moves to the location plus the
          // alignment shift, inside whatever transform the target already had.
          System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
          m_objectGraphics.RotateTransform((float)(-objBatchText.m_dAngle));
          m_objectGraphics.TranslateTransform((float)objBatchText.m_pnLocation.X + alX, (float)objBatchText.m_pnLocation.Y + alY, System.Drawing.Drawing2D.MatrixOrder.Append);

          StringFormat sf = StringFormat.GenericTypographic;
          sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

          m_objectGraphics.DrawString(
            objBatchText.m_strText,
            m_font,
            m_textBrush,
            new PointF(-w / 2, -h / 2),
            sf
            );
          m_objectGraphics.Transform = gfxmx;
        } // fi
      } // rof
    } // subr

    internal RectangleF GetClippingRegion()
    {
      return m_clippingRect;
    } // subr

    /// <summary>
    /// Stores the rectangle and makes it the whole clip, which replaces any path clip. An empty
    /// rectangle resets the clip instead, because setting an empty rectangle as the clip would hide
    /// everything.
    /// </summary>
    internal void SetClippingRegion(RectangleF rect)
    {
      m_clippingRect = rect;
      if (m_objectGraphics != null)
      {
        if (m_clippingRect.IsEmpty == true)
        {
          m_objectGraphics.ResetClip();
        }
        else
        {
          m_objectGraphics.SetClip(m_clippingRect);
        } // fi
      }
      else if (m_xldpGraphics != null)
      {
        if (m_clippingRect.IsEmpty == true)
        {
          m_xldpGraphics.HC();
        }
        else
        {
          m_xldpGraphics.EC(m_clippingRect);
        } // fi
      } // fi
    } // subr

    /// <summary>
    /// The function draws a non rotated background filled with a single color.
    /// </summary>
    /// <param name="rect">
    /// The rectangle defines dimenssions of the non rotated background.
    /// </param>
    /// <param name="col">
    /// The color of the background.
    /// </param>
    internal void DrawBackground(RectangleF rect, Color col)
    {
      // An invalid size makes CreateRectanglePrimitive return null, which DrawPrimitive and PB
      // both pass over without drawing.
      DrawPrimitive(CreateRectanglePrimitive(rect, 0, col, col, 0), true);
    } // subr

    /// <summary>
    /// Draws a border band around a rectangle that may be rotated. Corner points are built relative
    /// to a pivot, the band is made of triangles between an inner and an outer set of corners, and
    /// the transform is rotated by -rotation and moved to the rectangle's centre while the
    /// triangles are drawn. The method returns early when no target exists or no band is built.
    /// </summary>
    internal Rectangle DrawFrame(RectangleF rect, ChartPointFloat center, double rotation, Arction.Wpf.SemibindableCharting.BorderType borderType, float borderThickness, Color borderColorRGB, Color backgroundColorRGB)
    {

      Rectangle retClippingRectangle = Rectangle.Empty;

      if (m_objectGraphics == null && m_xldpGraphics == null)
      {
        return retClippingRectangle;
      } // fi

      float w = rect.Width;
      float h = rect.Height;

      PointF rectOrigo = new PointF(rect.X + w / 2.0f, rect.Y + h / 2.0f);

      PointF rectRotationOrigo = new PointF(rectOrigo.X, rectOrigo.Y);

      const int _cornerPointsCount = 4;

      PointF[] cp = new PointF[_cornerPointsCount];

      // The pivot form is used whenever center is not (0.5, 0.5) or the rotation is not a multiple
      // of 90; at the default pivot both forms give the same corners. For w 100, h 50 and center
      // (0,0) the corners run from (0,0) to (100,50). With center (0.5,0.5) they run from
      // (-50,-25) to (50,25).
      if (center.X != 0.5 || center.Y != 0.5 || rotation % 90 != 0)
      {
        cp[0].X = -center.X * w;
        cp[0].Y = -center.Y * h;
        cp[1].X = (1 - center.X) * w;
        cp[1].Y = -center.Y * h;
        cp[2].X = (1 - center.X) * w;
        cp[2].Y = (1 - center.Y) * h;
        cp[3].X = -center.X * w;
        cp[3].Y = (1 - center.Y) * h;
      }
      else
      {
        cp[0].X = -w / 2.0f;
        cp[0].Y = -h / 2.0f;
        cp[1].X = w / 2.0f;
        cp[1].Y = -h / 2.0f;
        cp[2].X = w / 2.0f;
        cp[2].Y = h / 2.0f;
        cp[3].X = -w / 2.0f;
        cp[3].Y = h / 2.0f;
      } // fi

      PointF[] outerBorderCornerPoint = null;
      PointF[] innerBorderCornerPoint = null;

      // An inner border moves the corners inward by the thickness, and an outer border moves them
      // outward. With thickness 2, the top-left corner (-50,-25) becomes (-48,-23) for an inner
      // border and (-52,-27) for an outer one. A thickness of zero or less builds neither set.
      if (borderType == Arction.Wpf.SemibindableCharting.BorderType.Inner && borderThickness > 0)
      {
        innerBorderCornerPoint = new PointF[_cornerPointsCount];
        innerBorderCornerPoint[0].X = cp[0].X + borderThickness;
        innerBorderCornerPoint[0].Y = cp[0].Y + borderThickness;
        innerBorderCornerPoint[1].X = cp[1].X - borderThickness;
        innerBorderCornerPoint[1].Y = cp[1].Y + borderThickness;
        innerBorderCornerPoint[2].X = cp[2].X - borderThickness;
        innerBorderCornerPoint[2].Y = cp[2].Y - borderThickness;
        innerBorderCornerPoint[3].X = cp[3].X + borderThickness;
        innerBorderCornerPoint[3].Y = cp[3].Y - borderThickness;
      }
      else if (borderType == Arction.Wpf.SemibindableCharting.BorderType.Outer && borderThickness > 0)
      {
        outerBorderCornerPoint = new PointF[_cornerPointsCount];
        outerBorderCornerPoint[0].X = cp[0].X - borderThickness;
        outerBorderCornerPoint[0].Y = cp[0].Y - borderThickness;
        outerBorderCornerPoint[1].X = cp[1].X + borderThickness;
        outerBorderCornerPoint[1].Y = cp[1].Y - borderThickness;
        outerBorderCornerPoint[2].X = cp[2].X + borderThickness;
        outerBorderCornerPoint[2].Y = cp[2].Y + borderThickness;
        outerBorderCornerPoint[3].X = cp[3].X - borderThickness;
        outerBorderCornerPoint[3].Y = cp[3].Y + borderThickness;
      } // fi

      // Room for eight triangles of three points each, 24 points in all, is reserved when one
      // corner set exists. With no set the array is empty, and the method returns below.
      int triangleFansCnt = 0;
      if (outerBorderCornerPoint != null)
      {
        triangleFansCnt += _cornerPointsCount * 2;
      } // fi
      if (innerBorderCornerPoint != null)
      {
        triangleFansCnt += _cornerPointsCount * 2;
      } // fi

      Int32 _fansPointsLength = triangleFansCnt * 3;
      PointF[] triangleFans = new PointF[_fansPointsLength];
      int n = 0;
      PointF[] trianglerFansIn = null;
      PointF[] trianglerFansOut = null;
      // For an inner border the band lies between the shrunken corners and the rectangle. For an
      // outer border it lies between the rectangle and the grown corners. trianglerFansOut stays
      // null in the last branch, and also for an outer border of zero or less thickness, so no
      // triangles are written.
      if (borderType == Arction.Wpf.SemibindableCharting.BorderType.Inner && borderThickness > 0)
      {
        trianglerFansIn = innerBorderCornerPoint;
        trianglerFansOut = cp;
      }
      else if (borderType == Arction.Wpf.SemibindableCharting.BorderType.Outer)
      {
        trianglerFansIn = cp;
        trianglerFansOut = outerBorderCornerPoint;
      }
      else
      {
        trianglerFansIn = cp;
      } // fi

      // The 24 points form two triangles for each side in turn, joining the outer and inner
      // corners at indices 0-1, 1-2, 2-3 and 3-0.
      if (trianglerFansOut != null)
      {
        {
          triangleFans[n].X = trianglerFansOut[0].X;
          triangleFans[n].Y = trianglerFansOut[0].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[1].X;
          triangleFans[n].Y = trianglerFansIn[1].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[0].X;
          triangleFans[n].Y = trianglerFansIn[0].Y;
          n++;

          triangleFans[n].X = trianglerFansOut[0].X;
          triangleFans[n].Y = trianglerFansOut[0].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[1].X;
          triangleFans[n].Y = trianglerFansOut[1].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[1].X;
          triangleFans[n].Y = trianglerFansIn[1].Y;
          n++;

          triangleFans[n].X = trianglerFansIn[1].X;
          triangleFans[n].Y = trianglerFansIn[1].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[1].X;
          triangleFans[n].Y = trianglerFansOut[1].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[2].X;
          triangleFans[n].Y = trianglerFansIn[2].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[1].X;
          triangleFans[n].Y = trianglerFansOut[1].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[2].X;
          triangleFans[n].Y = trianglerFansOut[2].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[2].X;
          triangleFans[n].Y = trianglerFansIn[2].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[2].X;
          triangleFans[n].Y = trianglerFansOut[2].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[3].X;
          triangleFans[n].Y = trianglerFansIn[3].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[2].X;
          triangleFans[n].Y = trianglerFansIn[2].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[2].X;
          triangleFans[n].Y = trianglerFansOut[2].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[3].X;
          triangleFans[n].Y = trianglerFansOut[3].Y;
          n++;

          triangleFans[n].X = trianglerFansIn[3].X;
          triangleFans[n].Y = trianglerFansIn[3].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[0].X;
          triangleFans[n].Y = trianglerFansOut[0].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[0].X;
          triangleFans[n].Y = trianglerFansIn[0].Y;
          n++;

          triangleFans[n].X = trianglerFansOut[3].X;
          triangleFans[n].Y = trianglerFansOut[3].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[0].X;
          triangleFans[n].Y = trianglerFansIn[0].Y;
          n++;
          triangleFans[n].X = trianglerFansIn[3].X;
          triangleFans[n].Y = trianglerFansIn[3].Y;
          n++;
          triangleFans[n].X = trianglerFansOut[3].X;
          triangleFans[n].Y = trianglerFansOut[3].Y;
          n++;
        }
      } // fi
      if (triangleFans.Length == 0)
      {
        return retClippingRectangle;
      } // fi

      // The triangles are in rectangle-local coordinates, so the transform is first rotated by
      // -rotation and then moved to the rectangle's centre. DrawPrimitive disposes the triangle
      // UC, and the saved transform is put back afterwards.
      if (m_chartOutputMode == RC.J)
      {
        System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
        m_xldpGraphics.U((float)(-rotation));
        m_xldpGraphics.Q(rectRotationOrigo.X, rectRotationOrigo.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        DrawPrimitive((CreateTrianglesPrimitive(triangleFans, borderColorRGB, true)), true);
        m_xldpGraphics.XC = gfxmx;
      }
      else
      {
        System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
        m_objectGraphics.RotateTransform((float)(-rotation));
        m_objectGraphics.TranslateTransform(rectRotationOrigo.X, rectRotationOrigo.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        DrawPrimitive((CreateTrianglesPrimitive(triangleFans, borderColorRGB, true)), true);
        m_objectGraphics.Transform = gfxmx;
      } // fi

      return retClippingRectangle;

    } // subr

    /// <summary>
    /// Turns one II shape description and a list of positions into a single UC that holds every
    /// instance, choosing its tag and geometry by shape.P. When pColoring names a target and
    /// arColors has entries, those ARGB values replace the shape's fill, border, inner border or
    /// shadow colours, one per position. Otherwise the shape's own colour sets are indexed by
    /// position. Brush J is preset from shape.F for tags drawn with one brush.
    /// </summary>
    internal UC CreateShapePrimitive(PointFloat[] shapePoints, II shape, PointColoringTarget pColoring = PointColoringTarget.NoColoring, Int32[] arColors = null)
    {
      UC uc = new UC(UC.TC.A);
      uc.J = new SolidBrush(shape.F);
      SingleItemArrayConverter<Color> fillColors = shape.F;
      SingleItemArrayConverter<Color> borderColors = shape.H;
      SingleItemArrayConverter<Color> innerBorderColors = shape.I;
      SingleItemArrayConverter<Color> shadowColors = shape.O;

      Boolean dashLineGotDone = false;
      Boolean perPointColoring = pColoring != PointColoringTarget.NoColoring && arColors != null && arColors.Length > 0;

      if (perPointColoring)
      {
        var colors = new Color[arColors.Length];
        // Each iteration writes only its own index of colors, so the conversion can run in
        // parallel without locking.
        System.Threading.Tasks.Parallel.For(0, arColors.Length, TM.I, (n) =>
        {
          colors[n] = Color.FromArgb(arColors[n]);
        });

        switch (pColoring)
        {
          case PointColoringTarget.Fill: fillColors = colors; break;
          case PointColoringTarget.Border: borderColors = colors; break;
          case PointColoringTarget.BorderInner: innerBorderColors = colors; break;
          case PointColoringTarget.Shadow: shadowColors = colors; break;
        } // end switch
      } // fi

      // Colors (SingleItemArrayConverter) from object are used to color the shapes (fillColors, borderColors, innerBorderColors, shadowColors)

      if (shape.P == Shape.Circle)
      {
        // Without a border, circles become ellipses (tag A) of shape.A by shape.C at each
        // position, coloured from fillColors.
        if (shape.M <= 0)
        {
          uc.M = shape.A;
          uc.O = shape.C;
          uc.Q(shapePoints, (Color[])fillColors); // Draw base shapes as ellipses
        }
        else
        {
          // With a border, the UC becomes triangles (tag J). The border triangles from
          // TriangulateSector come first, then the fill triangles from TriangulateCircleList,
          // which is given the sector vectors from the first call. Each position is assumed to own
          // an equal share of triangles, so itrPerPoint = triangles / positions and triangle i
          // takes position i / itrPerPoint's colour. For example, with 2 positions and 48
          // triangles, triangles 24 to 47 use position 1.
          uc.H = UC.TC.J;

          Int32 pCnt = shapePoints.Length;
          PointFloat[] sp = new PointFloat[pCnt];
          for (Int32 i = 0; i < pCnt; i++)
          {
            sp[i].X = shapePoints[i].X;
            sp[i].Y = shapePoints[i].Y;
          } // rof
          SharpDX.Mathematics.Vector2[] sectorVectors;
          var triangleControlPoints = Arction.RenderingEngine.Tools.TriangulateSector(sp, shape.A, shape.C, shape.J, fillColors[0].ToArgb(), shape.M, out sectorVectors);

          var noofAllPoints = triangleControlPoints.Length;
          ChartPointFloat[] triangle = new ChartPointFloat[3];
          Int32 itrPerPoint = noofAllPoints / pCnt / 3;

          Color[] colors = new Color[3];

          for (Int32 i = 0; i < noofAllPoints / 3; i++)
          {
            if (i % itrPerPoint == 0)
            {
              colors[0] = colors[1] = colors[2] = borderColors[i / itrPerPoint];
            }

            triangle[0].X = triangleControlPoints[i * 3 + 0].X;
            triangle[0].Y = triangleControlPoints[i * 3 + 0].Y;
            triangle[1].X = triangleControlPoints[i * 3 + 1].X;
            triangle[1].Y = triangleControlPoints[i * 3 + 1].Y;
            triangle[2].X = triangleControlPoints[i * 3 + 2].X;
            triangle[2].Y = triangleControlPoints[i * 3 + 2].Y;
            uc.Q(triangle, colors);
          } // rof

          var tCPTemp = Arction.RenderingEngine.Tools.TriangulateCircleList(sp, shape.A, shape.C, shape.J, shape.F.ToArgb(), shape.H.ToArgb(), shape.M, shape.L, sectorVectors);

          noofAllPoints = tCPTemp.Length;
          itrPerPoint = noofAllPoints / pCnt / 3;

          for (Int32 i = 0; i < noofAllPoints / 3; i++)
          {
            if (i % itrPerPoint == 0)
            {
              colors[0] = colors[1] = colors[2] = fillColors[i / itrPerPoint];
            }

            triangle[0].X = tCPTemp[i * 3 + 0].X;
            triangle[0].Y = tCPTemp[i * 3 + 0].Y;
            triangle[1].X = tCPTemp[i * 3 + 1].X;
            triangle[1].Y = tCPTemp[i * 3 + 1].Y;
            triangle[2].X = tCPTemp[i * 3 + 2].X;
            triangle[2].Y = tCPTemp[i * 3 + 2].Y;
            uc.Q(triangle, colors);
          } // rof

        }
      }
      else if (shape.P == Shape.Rectangle)
      {
        // Unrotated rectangles use K corner pairs: a fill rectangle for each position and, with a
        // border, four strips around it. For position (100,50) with shape.A 20, shape.C 10 and
        // shape.M 2, the outer box spans 88..112 by 43..57 and the fill is (90,45,20,10). The
        // strips are (88,43,24,2), (110,45,2,10), (88,55,24,2) and (88,45,2,10). Coordinates and
        // the border width are truncated to integers.
        if (shape.J % 360 == 0)
        {
          uc.H = UC.TC.K;

          Int32 shapePointsLen = shapePoints.Length;
          Single hw = shape.A / 2;
          Single hh = shape.C / 2;

          Int32 iBorderWidth = (Int32)(shape.M);

          for (Int32 pl = 0; pl < shapePointsLen; pl++)
          {

            Int32 left = (Int32)(shapePoints[pl].X - hw - iBorderWidth);
            Int32 top = (Int32)(shapePoints[pl].Y - hh - iBorderWidth);
            Int32 right = (Int32)(left + hw * 2 + iBorderWidth * 2);
            Int32 bottom = (Int32)(top + hh * 2 + iBorderWidth * 2);

            Int32 width = right - left;
            Int32 height = bottom - top;

            RectangleF rect = new RectangleF(
              (float)(left + iBorderWidth),
              (float)(top + iBorderWidth),
              (float)(right - left - iBorderWidth * 2),
              (float)(bottom - top - iBorderWidth * 2)
              );

            {
              var clPoints1 = new ChartPointFloat[]
              {
                new ChartPointFloat(rect.Left, rect.Top),
                new ChartPointFloat(rect.Right, rect.Bottom)
              };

              var colors = new Color[]
              {
                fillColors[pl],
                fillColors[pl]
              };
              uc.Q(clPoints1, colors);

              if (iBorderWidth > 0)
              {
                colors[0] = borderColors[pl];
                colors[1] = borderColors[pl];

                rect.X = left;
                rect.Y = top;
                rect.Width = width;
                rect.Height = iBorderWidth;
                clPoints1 = new ChartPointFloat[]
                {
                  new ChartPointFloat(rect.Left, rect.Top),
                  new ChartPointFloat(rect.Right, rect.Bottom)
                };
                uc.Q(clPoints1, colors); // Top

                rect.X = right - iBorderWidth;
                rect.Y = top + iBorderWidth;
                rect.Width = iBorderWidth;
                rect.Height = height - iBorderWidth * 2;
                clPoints1 = new ChartPointFloat[]
                {
                  new ChartPointFloat(rect.Left, rect.Top),
                  new ChartPointFloat(rect.Right, rect.Bottom)
                };
                uc.Q(clPoints1, colors); // Right

                rect.X = left;
                rect.Y = bottom - iBorderWidth;
                rect.Width = width;
                rect.Height = iBorderWidth;
                clPoints1 = new ChartPointFloat[]
                {
                  new ChartPointFloat(rect.Left, rect.Top),
                  new ChartPointFloat(rect.Right, rect.Bottom)
                };
                uc.Q(clPoints1, colors); // Bottom

                rect.X = left;
                rect.Y = top + iBorderWidth;
                rect.Width = iBorderWidth;
                rect.Height = (float)(height - iBorderWidth * 2);
                clPoints1 = new ChartPointFloat[]
                {
                  new ChartPointFloat(rect.Left, rect.Top),
                  new ChartPointFloat(rect.Right, rect.Bottom)
                };
                uc.Q(clPoints1, colors); // Left
              } // fi
            }

          }
        }
        else
        {
          // Rotated rectangles use tag M with four points per polygon, as uc.P tells
          // DrawPrimitive. vertexArray holds the inner corners at indices 0-3, the corners grown
          // by the border on both axes at 4-7, and the corners grown only along X at 8-11, all
          // rotated by -shape.J. Each position adds its four fill corners and, with a border,
          // sixteen more points that DrawPrimitive reads as four border quads.
          uc.H = UC.TC.M;

          Int32 pointsCnt = shapePoints.Length;
          Single w2 = shape.A / 2;
          Single h2 = shape.C / 2;
          Single bW = shape.M;
          Double angleRads = Arction.Wpf.SemibindableCharting.MathRoutines.DegreesAsRadians(-shape.J);

          ChartPointFloat[] vertexArray = new ChartPointFloat[12] {

            // inner corners
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w2, -h2), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(+w2, -h2), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(+w2, +h2), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w2, +h2), angleRads),

            // outer corners including the border
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w2 - bW, -h2 - bW), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(+w2 + bW, -h2 - bW), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(+w2 + bW, +h2 + bW), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w2 - bW, +h2 + bW), angleRads),

            // horizontally widened corners
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w2 - bW, -h2), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(+w2 + bW, -h2), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(+w2 + bW, +h2), angleRads),
            Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-w2 - bW, +h2), angleRads)

          };

          // index of vertex points
          const Int32 flL = 0;
          const Int32 ftL = 1;
          const Int32 frL = 2;
          const Int32 fbL = 3;

          const Int32 flH = 4;
          const Int32 ftH = 5;
          const Int32 frH = 6;
          const Int32 fbH = 7;

          const Int32 olL = 8;
          const Int32 otL = 9;
          const Int32 orL = 10;
          const Int32 obL = 11;

          // Four border quads: top, right, bottom and left
          const Int32 _noOfVertices = 16;
          // Each row of four indices is one border quad. DrawPrimitive colours an M polygon by its
          // first point's colour, and every entry of perQBorderColors holds the same border
          // colour, so all four quads get it.
          Int32[] borderVertexIndices = new Int32[_noOfVertices]
          {
            flH, ftH, otL, olL,
            ftL, otL, orL, frL,
            obL, orL, frH, fbH,
            olL, flL, fbL, obL
          };

          const Int32 _noOfSidesInaShape = 4;

          ChartPointFloat[] borderControlPoints = new ChartPointFloat[_noOfVertices];
          Color[] perQBorderColors = new Color[_noOfVertices];
          Color[] perQColors = new Color[_noOfSidesInaShape];
          uc.P = _noOfSidesInaShape;
          ChartPointFloat[] pointControlPoints = new ChartPointFloat[_noOfSidesInaShape];

          for (Int32 i = 0; i < pointsCnt; i++)
          {
            // The colour arrays are rebuilt for each position only when per-point colouring is on.
            // Otherwise every position reuses the colours built for position 0.
            if (perPointColoring || i == 0)
            {
              perQColors = new Color[_noOfSidesInaShape] { fillColors[i], fillColors[i], fillColors[i], fillColors[i] };
              for (Int32 j = 0; j < _noOfVertices; j++)
              {
                perQBorderColors[j] = borderColors[i];
              } // rof
            } // fi

            for (Int32 j = 0; j < _noOfSidesInaShape; j++)
            {
              pointControlPoints[j].X = shapePoints[i].X + vertexArray[j].X;
              pointControlPoints[j].Y = shapePoints[i].Y + vertexArray[j].Y;
            } // rof

            if (bW <= 0)
            {
              uc.Q(pointControlPoints);
            }
            else
            {
              uc.Q(pointControlPoints, perQColors);

              for (Int32 j = 0; j < _noOfVertices; j++)
              {
                borderControlPoints[j].X = shapePoints[i].X + vertexArray[borderVertexIndices[j]].X;
                borderControlPoints[j].Y = shapePoints[i].Y + vertexArray[borderVertexIndices[j]].Y;
              } // rof

              uc.Q(borderControlPoints, perQBorderColors);
            } // fi
          } // rof
        } // fi
      }
      else if (shape.P == Shape.Triangle)
      {
        // Triangles use tag J. Without a border, the vertices are (-hw, hh), (0, -hh) and (hw,
        // hh), rotated by -shape.J and added to each position. With shape.A 20 and shape.C 10,
        // these are (-10,5), (0,-5) and (10,5) before rotation, each filled with the position's
        // fill colour.
        uc.H = UC.TC.J;
        Int32 pointsCnt = shapePoints.Length;
        if (shape.M <= 0)
        {
          float hw = shape.A / 2;
          float hh = shape.C / 2;
          double a = Arction.Wpf.SemibindableCharting.MathRoutines.DegreesAsRadians(-shape.J);
          ChartPointFloat vt = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(-hw, hh), a);
          ChartPointFloat vb = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(0, -hh), a);
          ChartPointFloat vtop = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(new ChartPointFloat(hw, hh), a);
          for (Int32 i = 0; i < pointsCnt; i++)
          {
            var cp = new ChartPointFloat[]
            {
              new ChartPointFloat(shapePoints[i].X + vt.X, shapePoints[i].Y + vt.Y),
              new ChartPointFloat(shapePoints[i].X + vb.X, shapePoints[i].Y + vb.Y),
              new ChartPointFloat(shapePoints[i].X + vtop.X, shapePoints[i].Y + vtop.Y),
            };
            var colors = new Color[]
            {
              fillColors[i],
              fillColors[i],
              fillColors[i]
            };
            uc.Q(cp, colors); // Draw base shapes as triangles
          }
        }
        else
        {
          // With a border, a triangle outline is built by rotating (0,-1) by 120, 240 and 360
          // degrees. It is then scaled by size times 2/π and rotated by -shape.J: v includes the
          // border on each side, and v1 does not. Each position adds the v1 triangle as its fill,
          // plus 18 points (six triangles) joining v and v1 as the border.
          Int32 c = 3;
          SharpDX.Mathematics.Vector2 v0 = new SharpDX.Mathematics.Vector2(0, -1);
          float bW = shape.M;
          // 2/π is about 0.637, so a shape.A of 20 scales the unit vertices to about 12.7 units
          // across X.
          float ccSize = 2 / (float)Math.PI;
          SharpDX.Mathematics.Matrix m = SharpDX.Mathematics.Matrix.Scaling(
            (shape.A + bW * 2) * ccSize,
            (shape.C + bW * 2) * ccSize,
            0
            );
          SharpDX.Mathematics.Matrix m1 = SharpDX.Mathematics.Matrix.Scaling(shape.A * ccSize, shape.C * ccSize, 0);
          SharpDX.Mathematics.Matrix mr = SharpDX.Mathematics.Matrix.RotationZ(-shape.J * (float)Math.PI / 180);
          SharpDX.Mathematics.Vector2[] v = new SharpDX.Mathematics.Vector2[c];
          SharpDX.Mathematics.Vector2[] v1 = new SharpDX.Mathematics.Vector2[c];
          for (Int32 i = 0; i < c; i++)
          {
            SharpDX.Mathematics.Matrix r = SharpDX.Mathematics.Matrix.RotationZ((float)(i + 1) * 2 * (float)Math.PI / c);

            v[i] = SharpDX.Mathematics.Vector2.TransformCoordinate(v0, r);
            v[i] = SharpDX.Mathematics.Vector2.TransformCoordinate(v[i], m * mr);

            v1[i] = SharpDX.Mathematics.Vector2.TransformCoordinate(v0, r);
            v1[i] = SharpDX.Mathematics.Vector2.TransformCoordinate(v1[i], m1 * mr);
          }

          Color[] clrArr = new Color[c];
          Color[] clrArr1 = new Color[18];
          ChartPointFloat[] vt = new ChartPointFloat[3];
          ChartPointFloat[] vt11 = new ChartPointFloat[18];

          for (int _n = 0; _n < pointsCnt; _n++)
          {
            if (perPointColoring || _n == 0)
            {
              clrArr[0] = clrArr[1] = clrArr[2] = fillColors[_n];
              for (int n = 0; n < 18; n++)
              {
                clrArr1[n] = borderColors[_n];
              } // fi
            } // fi

            for (int i = 0; i < c; i++)
            {
              vt[i].X = shapePoints[_n].X + v1[i].X;
              vt[i].Y = shapePoints[_n].Y + v1[i].Y;
            } // rof

            if (bW <= 0)
            {
              uc.Q(vt);
            }
            else
            {
              uc.Q(vt, clrArr);

              vt11[0].X = shapePoints[_n].X + v[0].X;
              vt11[0].Y = shapePoints[_n].Y + v[0].Y;
              vt11[1].X = shapePoints[_n].X + v1[1].X;
              vt11[1].Y = shapePoints[_n].Y + v1[1].Y;
              vt11[2].X = shapePoints[_n].X + v1[0].X;
              vt11[2].Y = shapePoints[_n].Y + v1[0].Y;
              vt11[3].X = shapePoints[_n].X + v[0].X;
              vt11[3].Y = shapePoints[_n].Y + v[0].Y;
              vt11[4].X = shapePoints[_n].X + v[1].X;
              vt11[4].Y = shapePoints[_n].Y + v[1].Y;
              vt11[5].X = shapePoints[_n].X + v1[1].X;
              vt11[5].Y = shapePoints[_n].Y + v1[1].Y;
              vt11[6].X = shapePoints[_n].X + v[0].X;
              vt11[6].Y = shapePoints[_n].Y + v[0].Y;
              vt11[7].X = shapePoints[_n].X + v1[0].X;
              vt11[7].Y = shapePoints[_n].Y + v1[0].Y;
              vt11[8].X = shapePoints[_n].X + v1[2].X;
              vt11[8].Y = shapePoints[_n].Y + v1[2].Y;
              vt11[9].X = shapePoints[_n].X + v[0].X;
              vt11[9].Y = shapePoints[_n].Y + v[0].Y;
              vt11[10].X = shapePoints[_n].X + v1[2].X;
              vt11[10].Y = shapePoints[_n].Y + v1[2].Y;
              vt11[11].X = shapePoints[_n].X + v[2].X;
              vt11[11].Y = shapePoints[_n].Y + v[2].Y;
              vt11[12].X = shapePoints[_n].X + v1[2].X;
              vt11[12].Y = shapePoints[_n].Y + v1[2].Y;
              vt11[13].X = shapePoints[_n].X + v1[1].X;
              vt11[13].Y = shapePoints[_n].Y + v1[1].Y;
              vt11[14].X = shapePoints[_n].X + v[1].X;
              vt11[14].Y = shapePoints[_n].Y + v[1].Y;
              vt11[15].X = shapePoints[_n].X + v1[2].X;
              vt11[15].Y = shapePoints[_n].Y + v1[2].Y;
              vt11[16].X = shapePoints[_n].X + v[1].X;
              vt11[16].Y = shapePoints[_n].Y + v[1].Y;
              vt11[17].X = shapePoints[_n].X + v[2].X;
              vt11[17].Y = shapePoints[_n].Y + v[2].Y;

              uc.Q(vt11, clrArr1);
            } // /fi
          } // rof
        }
      }
      else // internally calculated points
      {
        // The remaining shapes fall into four groups. Cross, CrossAim and the flag shapes are
        // triangulated by RenderingEngine.Tools into coloured points. The enum's default value and
        // the hollow cursor shapes build outlines through the Add*Cursor helpers. Bitmap sets up
        // tag O. Anything else falls back to ellipses and returns straight away.
        if (!fillColors.IsArray)
        {
          uc.J = new SolidBrush((Color)fillColors); // New for old GDI Draw methods
        } // fi

        PointFloatColored[] triangleControlPoints = null;
        Int32 n = 0;
        Int32 shapePointsLen = shapePoints.Length;
        PointFloat[] shapePoints2 = new PointFloat[shapePointsLen];
        for (n = 0; n < shapePointsLen; n++)
        {
          shapePoints2[n].X = shapePoints[n].X;
          shapePoints2[n].Y = shapePoints[n].Y;
        } // rof

        // The triangulation helpers take ARGB arrays, so the shape's colours are converted first.
        // The array chosen by pColoring is then replaced with arColors.
        ArgbColorArray clr = shape.F.ToArgb();
        ArgbColorArray clrH = shape.H.ToArgb();
        ArgbColorArray clrI = shape.I.ToArgb();
        ArgbColorArray clrS = shape.O.ToArgb();

        // Internal drawing code uses Int32[] argb colors

        if (perPointColoring)
        {
          switch (pColoring)
          {
            case PointColoringTarget.Fill: clr = arColors; break;
            case PointColoringTarget.Border: clrH = arColors; break;
            case PointColoringTarget.BorderInner: clrI = arColors; break;
            case PointColoringTarget.Shadow: clrS = arColors; break;
          } // end switch
        } // fi

        if (shape.P == Shape.Cross)
        {
          triangleControlPoints = Arction.RenderingEngine.Tools.TriangulateCrossList(shapePoints2, shape.A, shape.C, shape.J, clr, clrH, clrS, shape.M, shape.L);
        }
        else if (shape.P == Shape.CrossAim)
        {
          triangleControlPoints = Arction.RenderingEngine.Tools.TriangulateCrossAimList(shapePoints2, shape.A, shape.C, shape.J, clr, clrH, clrS, shape.M, shape.L);
        }
        else if (shape.P == Shape.Flag || shape.P == Shape.FlagLightning)
        {
          triangleControlPoints = Arction.RenderingEngine.Tools.TriangulateFlagList(shapePoints2, shape.A, shape.C, shape.J, clr, clrH, clrI, clrS, shape.M, shape.BB, shape.P, shape.L);
        }
        else if (shape.P == default(Shape))
        {
          // The enum's zero value draws as the basic active cursor. dashLineGotDone records that a
          // cursor helper built the geometry, which enables the per-point fill colours further
          // down.
          AddBasicActiveCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.HollowBasic)
        {
          AddBasicCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.HollowHarmonic)
        {
          AddHarmonicCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.HollowActiveSideband)
        {
          AddActiveSidebandCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.HollowSideband)
        {
          AddSidebandCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.HollowTailedActive)
        {
          AddTailedActiveCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.HollowTailed)
        {
          AddTailedCursor(shapePoints, shape, uc);
          dashLineGotDone = true;
        }
        else if (shape.P == Shape.Bitmap)
        {
          // Without an image, a warning goes to the parent and the UC is returned without points,
          // so DrawPrimitive skips it. Otherwise the image passes through
          // ChartTools.ConvertImageToFormat32bppArgb, and the positions become the centres that
          // DrawPrimitive draws it around.
          if (shape.Q == null)
          {
            if (m_objParent != null)
            {
              m_objParent.IIC(MessageSeverity.Warning, MessageType.InvalidPropertySetting, this, "Failed to draw image on a chart: image is not defined, check your code.", new StackTrace().ToString(), false, null);
            } // fi
            return uc;
          } // fi
          uc.H = UC.TC.O;
          uc.K = ChartTools.ConvertImageToFormat32bppArgb(shape.Q);

          uc.L = shape.J; // angle
          uc.M = shape.A; // width
          uc.O = shape.C; // height

          uc.Q(shapePoints); // a location of the bitmap image to be drawn
        }
        else
        {
          // Any other shape is drawn as ellipses (tag A). Returning here skips the per-point fill
          // and triangle steps below.
          uc.H = UC.TC.A;

          uc.M = shape.A;
          uc.O = shape.C;

          if (fillColors.IsArray)
          {
            uc.Q(shapePoints, (Color[])fillColors);
          }
          else
          {
            uc.Q(shapePoints);
          }

          return uc;
        } // Draw other shapes by the custom method

        if (uc != null)
        {
          // Cursor outlines get one fill colour per control point through ColorFillsOfAllPOints,
          // spreading each position's colour over that position's points. This happens only when
          // the per-point target is the fill and arColors has entries.
          if (dashLineGotDone && pColoring == PointColoringTarget.Fill && arColors != null && arColors.Length > 0)
          {
            ColorFillsOfAllPOints(ref uc, shapePointsLen, clr);
          } // fi
        } // fi

        // Triangulated shapes come back as points that carry ARGB colours. They are split into
        // chart points and Color values and added as tag J triangles.
        if (triangleControlPoints != null)
        {
          uc.H = UC.TC.J;
          var noOfAddedPoints = triangleControlPoints.Length;

          ChartPointFloat[] triangleControlFloatPoints = new ChartPointFloat[noOfAddedPoints];
          Color[] triangleControlColors = new Color[noOfAddedPoints];

          for (n = 0; n < noOfAddedPoints; n++)
          {
            triangleControlFloatPoints[n].X = triangleControlPoints[n].X;
            triangleControlFloatPoints[n].Y = triangleControlPoints[n].Y;
            triangleControlColors[n] = Color.FromArgb(triangleControlPoints[n].Color);
          } // rof
          uc.Q(triangleControlFloatPoints, triangleControlColors);
        } // fi
      }
      return uc;
    } // function

    /// <summary>
    /// Replaces the UC's colours with one colour for each control point. With itrPerPoint = points
    /// / positions, point n takes clr[n / itrPerPoint]. For 3 positions and 36 points, itrPerPoint
    /// is 12, so point 25 uses clr[2].
    /// </summary>
    private void ColorFillsOfAllPOints(ref UC uc, Int32 noOfDrawColumns, ArgbColorArray clr)
    {
      Int32 pointsPerDrawColumn = uc.A.Count;
      Int32 noofAllPoints = noOfDrawColumns;
      var itrPerPoint = pointsPerDrawColumn / noofAllPoints;

      // Color of a single point is repeated for all control points of its shape

      List<Color> col = new List<Color>(pointsPerDrawColumn);
      for (var n = 0; n < pointsPerDrawColumn; n++)
      {
        var colorARGB = clr[n / itrPerPoint];
        col.Add(Color.FromArgb(colorARGB));
      } // rof
      uc.C = col;
    } // fi

    /// <summary>
    /// Builds one K UC with a corner pair for each rectangle, all filled by a single SolidBrush of
    /// fillColorRGB.
    /// </summary>
    internal UC CreateRectanglesPrimitive(RectangleF[] rects, Color fillColorRGB, Color borderColorRGB, Direction direction, float borderThickness, Color backgroundShadowColorRGB)
    {
      UC uc = new UC(UC.TC.K);
      uc.J = new SolidBrush(fillColorRGB);

      for (int i = rects.Length, rI = 0; rI < i; rI++)
      {
        RectangleF rect = rects[rI];

        ChartPointFloat[] clPoints = {
          new ChartPointFloat(rect.Left, rect.Top),
          new ChartPointFloat(rect.Right, rect.Bottom)
        };
        uc.Q(clPoints);
      } // rof
      return uc;
    } // subr

    /// <summary>
    /// Draws text anchored at placePoint. placeAlignment is the fraction of the measured size to
    /// shift back, rounded to whole units. For a 40 by 10 text, (0.5, 1) moves the start to (-20,
    /// -10) relative to the anchor. The target is rotated by -angle about the anchor and restored
    /// afterwards.
    /// </summary>
    internal void DrawText(string strText, PointFloat placePoint, PointFloat placeAlignment, Font font, Color fclr, double angle, ref RectangleF rectKill)
    {
      SizeF size = MeasureText(strText, font);
      float rotationOriginX = placePoint.X;
      float rotationOriginY = placePoint.Y;
      float w = size.Width;
      float h = size.Height;

      // aligning
      PointF kilpo = new PointF(
        MathRoutines.RoundToInt(-placeAlignment.X * (float)w),
        MathRoutines.RoundToInt(-placeAlignment.Y * (float)h)
        );

      Brush m_textBrush = new SolidBrush(fclr);
      Font m_font = font;

      // This branch changes the RJ transform directly rather than resetting it first. The ascent
      // offset, computed as in DrawBatchTexts, is added to the vertical shift.
      if (m_chartOutputMode == RC.J)
      {

        System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
        m_xldpGraphics.U((float)(-angle));
        m_xldpGraphics.Q(rotationOriginX, rotationOriginY, System.Drawing.Drawing2D.MatrixOrder.Append);

        FontStyle fs = m_font.Style;
        FontFamily ff = m_font.FontFamily;

        Font fntNew = m_font;

        bool customFont = false;
        if (DpiHelper.K.Y != 1.0f)
        {
          fntNew = new Font(m_font.FontFamily, m_font.Size * DpiHelper.K.Y, fs);
          customFont = true;
        } // fi

        float offsetY = fntNew.FontFamily.GetCellAscent(fs) * fntNew.GetHeight(DpiHelper.O.Y) / ff.GetLineSpacing(fs) / DpiHelper.K.Y;
        kilpo.Y += offsetY;
        StringFormat sf = StringFormat.GenericTypographic;
        sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        m_xldpGraphics.XB(strText, fntNew, m_textBrush, kilpo, sf);
        m_xldpGraphics.XC = gfxmx;
        if (customFont)
        {
          fntNew.Dispose();
        } // fi
      }
      else
      {
        System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
        m_objectGraphics.RotateTransform((float)(-angle));
        m_objectGraphics.TranslateTransform(rotationOriginX, rotationOriginY, System.Drawing.Drawing2D.MatrixOrder.Append);
        StringFormat sf = StringFormat.GenericTypographic;
        sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        m_objectGraphics.DrawString(strText, m_font, m_textBrush, kilpo, sf);
        m_objectGraphics.Transform = gfxmx;
      } // fi
    } // subr

    /// <summary>
    /// Builds filled triangles between each pair of neighbouring draw columns, so n columns give
    /// n-1 pairs. The shape for a pair depends on how the fHigh* and fLow* values of the two
    /// columns compare. Triangles go either to the returned list, coloured clr, or to
    /// drawingsBelow, coloured clrBelowZ. An empty array returns null along with an empty
    /// drawingsBelow.
    /// </summary>
    internal List<UC> CreateAreaTriangles(DrawColumnForArea[] points, float areaMinY, float areaMaxY, Boolean bInverted, Boolean logoScaling, Color clr, Color clrBelowZ, out List<UC> drawingsBelow)
    {

      drawingsBelow = new List<UC>();
      if (points.Length < 1)
      {
        return null;
      } // fi
      List<UC> drawings = new List<UC>((points.Length - 1) * 2);
      List<UC> drawingsUnder = new List<UC>((points.Length - 1) * 2);

      PointFloat[] triangleCorners = new PointFloat[6];
      PointFloat[] triangleCorner2 = new PointFloat[3];
      PointFloat newCorner1, newCorner2, newCorner3, newCorner4, point;

      {
        Int32 noOfPoints = points.Length - 1;
        // Logo scaling paints both lists in white.
        if (logoScaling)
        {
          clr = clrBelowZ = Color.White;
        } // fi
        for (Int32 n = 0; n < noOfPoints; n++)
        {
          float c1 = points[n].fHighMinY;
          float c2 = points[n].fHighMaxY;
          float c3 = points[n].fLowMinY;
          float c4 = points[n].fLowMaxY;

          float n1 = points[n + 1].fHighMinY;
          float n2 = points[n + 1].fHighMaxY;
          float n3 = points[n + 1].fLowMinY;
          float n4 = points[n + 1].fLowMaxY;

          // Make sorted polygonar, so the chart is left-right
          if (bInverted)
          {
            float temp;

            temp = c1; c1 = n1; n1 = temp;
            temp = c2; c2 = n2; n2 = temp;

            temp = c3; c3 = n3; n3 = temp;
            temp = c4; c4 = n4; n4 = temp;
          } // fi

          // pYmin and pYmax are the smallest and largest of the current column's four values, and
          // cYmin and cYmax are the same for the next column. They become the vertical extents at
          // the two x positions.
          float pYmin = c3;
          float pYmax = c4;
          float cYmin = n1;
          float cYmax = n2;

          if (c4 < pYmin) { pYmin = c4; }
          if (c1 < pYmin) { pYmin = c1; }
          if (c2 < pYmin) { pYmin = c2; }

          if (pYmax < c3) { pYmax = c3; }
          if (pYmax < c1) { pYmax = c1; }
          if (pYmax < c2) { pYmax = c2; }

          if (n4 < cYmin) { cYmin = n4; }
          if (n3 < cYmin) { cYmin = n3; }
          if (n2 < cYmin) { cYmin = n2; }

          if (cYmax < n4) { cYmax = n4; }
          if (cYmax < n3) { cYmax = n3; }
          if (cYmax < n1) { cYmax = n1; }

          float xpStart = points[n].iX;
          float xcStart = points[n + 1].iX;

          // Make sure we don't accidentally over-expand the drawings to left or right direction, so feet never dangle betwen two columns
          // This requires special case handling
          if (bInverted)
          {
            // Inverted pairs swap the x positions and push each one half a unit outward, so
            // columns at 10 and 9 give xpStart 8.5 and xcStart 10.5. Equal x values, for example
            // both 10, widen to 10 and 10.5, so no pair ends up with zero width.
            float xcTemp = xpStart;
            xpStart = xcStart - 0.5f;
            xcStart = xcTemp + 0.5f;
          } // fi

          if (xcStart == xpStart)
          {
            xcStart += 0.5f;
          } // fi

          // Remove decimals to avoid rounding problems
          c1 = (Int32)c1;
          // Only c1, c3, n1 and n3 are truncated. They decide which case applies below, while the
          // extents computed above keep their fractions.
          c3 = (Int32)c3;
          n3 = (Int32)n3;
          n1 = (Int32)n1;

          // When c1 <= c3 in both columns, a quad of two triangles over the full extents goes to
          // drawings. The next branch sends the same quad to drawingsUnder when c3 < c1 in both
          // columns.
          if (c1 <= c3 && n1 <= n3)
          {
            triangleCorners[0] = new PointFloat(xpStart, pYmin);
            triangleCorners[1] = new PointFloat(xpStart, pYmax);
            triangleCorners[2] = new PointFloat(xcStart, cYmax);
            triangleCorners[3] = new PointFloat(xpStart, pYmin);
            triangleCorners[4] = new PointFloat(xcStart, cYmax);
            triangleCorners[5] = new PointFloat(xcStart, cYmin);
            drawings.Add(CreateTrianglesPrimitive(triangleCorners, clr, false));
          }
          else if (c3 < c1 && n3 < n1)
          {
            triangleCorners[0] = new PointFloat(xpStart, pYmin);
            triangleCorners[1] = new PointFloat(xpStart, pYmax);
            triangleCorners[2] = new PointFloat(xcStart, cYmax);
            triangleCorners[3] = new PointFloat(xpStart, pYmin);
            triangleCorners[4] = new PointFloat(xcStart, cYmax);
            triangleCorners[5] = new PointFloat(xcStart, cYmin);
            drawingsUnder.Add(CreateTrianglesPrimitive(triangleCorners, clrBelowZ, false));
          }
          else if (c1 < c3 && n3 < n1)
          {
            // The relation flips between the columns (c1 < c3, then n3 < n1). The span is
            // therefore cut at the point returned by MathRoutines.BB: the left triangle goes to
            // drawings and the right one to drawingsUnder.
            newCorner1 = new PointFloat(xpStart, pYmin);
            newCorner2 = new PointFloat(xpStart, pYmax);
            newCorner3 = new PointFloat(xcStart, cYmin);
            newCorner4 = new PointFloat(xcStart, cYmax);
            Boolean newPointWasCalculated = MathRoutines.BB(newCorner1, newCorner4, newCorner2, newCorner3, out point);

            if (!newPointWasCalculated)
            {
              // It is possible that lines are parallel, so newly found point should be
              // average of current points... Or even better: just a temp guess, as
              // this is rejected later... (previously was a division by zero)
              float tempFoundY = (pYmin + pYmax + cYmin + cYmax) / 4;
              point = new PointFloat(xpStart, tempFoundY);
            } // fi

            triangleCorner2[0] = newCorner1;
            triangleCorner2[1] = newCorner2;
            triangleCorner2[2] = point;
            drawings.Add(CreateTrianglesPrimitive(triangleCorner2, clr, false));

            triangleCorner2[0] = point;
            triangleCorner2[1] = newCorner4;
            triangleCorner2[2] = newCorner3;
            drawingsUnder.Add(CreateTrianglesPrimitive(triangleCorner2, clrBelowZ, false));
          }
          else if (c1 == c3) // Both point from current column are in the same position
          {
            // The current column's high and low values meet. A single triangle from that column's
            // minimum to the next column's extent is used, and the next column's relation decides
            // its list.
            newCorner1 = new PointFloat(xpStart, pYmin);
            newCorner3 = new PointFloat(xcStart, cYmin);
            newCorner4 = new PointFloat(xcStart, cYmax);

            triangleCorner2[0] = newCorner1;
            triangleCorner2[1] = newCorner4;
            triangleCorner2[2] = newCorner3;

            if (n3 < n1)
            {
              drawingsUnder.Add(CreateTrianglesPrimitive(triangleCorner2, clrBelowZ, false));
            }
            else
            {
              drawings.Add(CreateTrianglesPrimitive(triangleCorner2, clr, false));
            } // fi
          }
          else if (n3 == n1)
          {
            // The next column's values meet, which mirrors the previous case. One triangle spans
            // the current column's extent to the next column's minimum, and the current column's
            // relation decides its list.
            newCorner1 = new PointFloat(xpStart, pYmin);
            newCorner2 = new PointFloat(xpStart, pYmax);
            newCorner3 = new PointFloat(xcStart, cYmin);

            triangleCorner2[0] = newCorner1;
            triangleCorner2[1] = newCorner2;
            triangleCorner2[2] = newCorner3;

            if (c1 < c3)
            {
              drawings.Add(CreateTrianglesPrimitive(triangleCorner2, clr, false));
            }
            else
            {
              drawingsUnder.Add(CreateTrianglesPrimitive(triangleCorner2, clrBelowZ, false));
            } // fi
          }
          else
          {
            // The only case left is c3 < c1 with n1 < n3. The span is cut at the MathRoutines.BB
            // point, with the left part going to drawingsUnder and the right part to drawings.
            // When no point comes back, one triangle goes to drawingsUnder.
            newCorner1 = new PointFloat(xpStart, pYmin);
            newCorner2 = new PointFloat(xpStart, pYmax);
            newCorner3 = new PointFloat(xcStart, cYmin);
            newCorner4 = new PointFloat(xcStart, cYmax);

            Boolean newPointWasCalculated = MathRoutines.BB(newCorner1, newCorner4, newCorner2, newCorner3, out point);

            if (newPointWasCalculated)
            {
              triangleCorner2[0] = newCorner1;
              triangleCorner2[1] = newCorner2;
              triangleCorner2[2] = point;
              drawingsUnder.Add(CreateTrianglesPrimitive(triangleCorner2, clrBelowZ, false));

              triangleCorner2[0] = point;
              triangleCorner2[1] = newCorner4;
              triangleCorner2[2] = newCorner3;
              drawings.Add(CreateTrianglesPrimitive(triangleCorner2, clr, false));
            }
            else
            {
              triangleCorner2[0] = newCorner1;
              triangleCorner2[1] = newCorner2;
              triangleCorner2[2] = newCorner3;
              drawingsUnder.Add(CreateTrianglesPrimitive(triangleCorner2, clrBelowZ, false));
            } // fi
          } // fi
        } // rof
      } // fi

      // drawingsBelow is handed the second list only when that list has entries. Otherwise it
      // stays the empty list created at entry.
      if (0 < drawingsUnder.Count)
      {
        drawingsBelow = drawingsUnder;
      }
      else
      {
        drawingsBelow.Clear();
      } // fi
      return drawings;
    } // function

    /// <summary>
    /// Wraps the points as tag J triangles filled with one SolidBrush and without a pen. The point
    /// count should be a multiple of three.
    /// </summary>
    internal UC CreateTrianglesPrimitive(PointF[] points, Color color, Boolean disposeAfterDrawing)
    {
      UC uc = new UC(UC.TC.J);
      uc.J = new SolidBrush(color);
      uc.I = null;
      uc.Q(points);
      return uc;
    } // subr

    internal UC CreateTrianglesPrimitive(PointFloat[] points, Color color, Boolean disposeAfterDrawing)
    {
      UC uc = new UC(UC.TC.J);
      uc.J = new SolidBrush(color);
      uc.I = null;
      uc.Q(points);
      return uc;
    } // subr

    /// <summary>
    /// Builds up to two polylines along the columns. One runs through the low values when
    /// closeFirstToZero is set and above has a positive width. The other runs through the high
    /// values when closeLastToZero is set and below does. The list has index 0 for the low line and
    /// index 1 for the high line, with null in place of a line not built. If neither line is built,
    /// the method returns null.
    /// </summary>
    internal List<UC> CreateClosingLines(DrawColumnForArea[] drawCols, bool closeFirstToZero, bool closeLastToZero, LineStyle above, LineStyle below)
    {
      if (!closeFirstToZero && !closeLastToZero)
      {
        return null;
      } // fi

      Int32 arLen = drawCols.Length * 2;
      List<ChartPointFloat> alAbove = null;
      List<ChartPointFloat> alBelow = null;

      if (closeFirstToZero && ((above != null) && (0 < above.m_fWidth)))
      {
        alAbove = new List<ChartPointFloat>(arLen * 2);
      } // fi
      if (closeLastToZero && ((below != null) && (0 < below.m_fWidth)))
      {
        alBelow = new List<ChartPointFloat>(arLen * 2);
      } // fi
      if (alAbove == null && alBelow == null)
      {
        return null;
      } // fi
      // For each column, the low line visits the first value, then the min and max when they are
      // at least 2 apart, then the last value if it differs from the first. So fFirstLowY 5,
      // fLowMinY 3, fLowMaxY 8 and fLastLowY 6 give (x,5), (x,3), (x,8), (x,6). The high line
      // follows the same steps but adds 1 to its max.
      for (Int32 n = 0; n < drawCols.Length; n++)
      {
        Int32 x = drawCols[n].iX;
        if (alAbove != null)
        {
          alAbove.Add(new ChartPointFloat(x, drawCols[n].fFirstLowY));
          if (2 <= drawCols[n].fLowMaxY - drawCols[n].fLowMinY)
          {
            alAbove.Add(new ChartPointFloat(x, drawCols[n].fLowMinY));
            alAbove.Add(new ChartPointFloat(x, drawCols[n].fLowMaxY));
          } // fi
          if (drawCols[n].fLastLowY != drawCols[n].fFirstLowY)
          {
            alAbove.Add(new ChartPointFloat(x, drawCols[n].fLastLowY));
          } // fi
        } // fi
        if (alBelow != null)
        {
          alBelow.Add(new ChartPointFloat(x, drawCols[n].fFirstHighY));
          if (2 <= drawCols[n].fHighMaxY - drawCols[n].fHighMinY)
          {
            alBelow.Add(new ChartPointFloat(x, drawCols[n].fHighMinY));
            alBelow.Add(new ChartPointFloat(x, drawCols[n].fHighMaxY + 1));
          } // fi
          if (drawCols[n].fLastHighY != drawCols[n].fFirstHighY)
          {
            alBelow.Add(new ChartPointFloat(x, drawCols[n].fLastHighY));
          } // fi
        } // fi
      }
      List<UC> l = new List<UC>();
      if (alAbove != null)
      {
        l.Add(CreatePolyline(alAbove.ToArray(), false, above, true));
      }
      else
      {
        l.Add(null);
      } // fi
      if (alBelow != null)
      {
        l.Add(CreatePolyline(alBelow.ToArray(), false, below, true));
      }
      else
      {
        l.Add(null);
      } // fi
      return l;
    } // function

    /// <summary>
    /// Draws a square frame w by w at (x1,y1) in alpha, made of eight triangles (24 points). The
    /// top and bottom bands are h high, the bottom one starting at y1 + w - h, and the left and
    /// right bands are h wide. When drawLogo is set, four shade triangles (12 points), placed by
    /// fractions of w, are drawn over it.
    /// </summary>
    internal void DrawLogo(Int32 x1, Int32 y1, Int32 w, Int32 h, Boolean drawLogo, Color alpha, Color shade)
    {
      const Int32 _logoPointsCount = 24;

      const Int32 _logoBaseFigureRectCount = 12;

      Single x1f = x1;
      Single y1f = y1;
      Single wf = w;
      Single hf = h;

      PointFloat[] clPoints = new PointFloat[_logoPointsCount];
      Int32 clPointIndex = 0;

      {
        // Left body part
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + hf;

        // Right body part
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f;

        // Down body part
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + wf - hf;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + wf;
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + wf;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + wf - hf;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + wf;
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + wf - hf;

        // Left triangle
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f + hf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + wf - hf;
        clPoints[clPointIndex].X = x1f + hf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f + hf;
        clPoints[clPointIndex++].Y = y1f + wf - hf;
        clPoints[clPointIndex].X = x1f;
        clPoints[clPointIndex++].Y = y1f + wf - hf;

        // Right triangle
        clPoints[clPointIndex].X = x1f + wf - hf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f + wf - hf;
        clPoints[clPointIndex++].Y = y1f + wf - hf;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + hf;
        clPoints[clPointIndex].X = x1f + wf;
        clPoints[clPointIndex++].Y = y1f + wf - hf;
        clPoints[clPointIndex].X = x1f + wf - hf;
        clPoints[clPointIndex++].Y = y1f + wf - hf;

        UC objDrawFilledPoints = CreateTrianglesPrimitive(clPoints, alpha, true);
        DrawPrimitive(objDrawFilledPoints, true);

        if (drawLogo)
        {
          clPoints = new PointFloat[_logoBaseFigureRectCount];
          clPointIndex = 0;

          clPoints[clPointIndex].X = x1f + (wf * 0.15f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.25f);
          clPoints[clPointIndex].X = x1f + (wf * 0.45f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.55f);
          clPoints[clPointIndex].X = x1f + (wf * 0.45f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.85f);

          clPoints[clPointIndex].X = x1f + (wf * 0.15f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.25f);
          clPoints[clPointIndex].X = x1f + (wf * 0.45f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.85f);
          clPoints[clPointIndex].X = x1f + (wf * 0.15f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.55f);

          clPoints[clPointIndex].X = x1f + (wf * 0.45f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.55f);
          clPoints[clPointIndex].X = x1f + (wf * 0.85f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.1f);
          clPoints[clPointIndex].X = x1f + (wf * 0.45f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.85f);

          clPoints[clPointIndex].X = x1f + (wf * 0.45f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.85f);
          clPoints[clPointIndex].X = x1f + (wf * 0.85f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.1f);
          clPoints[clPointIndex].X = x1f + (wf * 0.85f);
          clPoints[clPointIndex++].Y = y1f + (wf * 0.4f);

          DrawPrimitive(CreateTrianglesPrimitive(clPoints, shade, true), true);
        } // fi
      }
    } // subr

    /// <summary>
    /// Truncates the measured size, so 40.8 by 12.3 becomes a 40 by 12 rectangle at the origin.
    /// </summary>
    internal Rectangle MeasureTextRectangle(string strText, Font font)
    {
      SizeF szf = MeasureText(strText, font);
      return new Rectangle(new Point(0, 0), new Size((Int32)szf.Width, (Int32)szf.Height));
    } // function

    /// <summary>
    /// Null or empty text measures as zero and needs no target. Other text is measured on
    /// m_objectGraphics, or else on the RJ, and the method throws when neither exists.
    /// GenericTypographic leaves out GDI+'s default padding, and MeasureTrailingSpaces counts
    /// trailing blanks, matching how the draw methods format their text.
    /// </summary>
    internal SizeF MeasureText(string strText, Font font)
    {
      SizeF msz = new SizeF(0, 0);
      if (strText == null || strText.Length <= 0)
      {
        return msz;
      } // fi
      Font taFont = font;
      // Calculate text alignment rectangle
      StringFormat strFrm = StringFormat.GenericTypographic;
      strFrm.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
      if (m_objectGraphics != null)
      {
        msz = m_objectGraphics.MeasureString(strText, taFont, PointF.Empty, strFrm);
      }
      else if (m_xldpGraphics != null)
      {
        msz = m_xldpGraphics.YB(strText, taFont, PointF.Empty, strFrm);
      }
      else
      {
        throw new Exception("89132131: No valid Graphic object");
      } // fi
      return msz;
    } // function

    /// <summary>
    /// Bitmap shapes are drawn directly on the GDI+ target at shape.CB by shape.DB, with the
    /// image's top-left at (orgX, orgY), rotated by -shape.J about that corner. Only the offset of
    /// the existing transform is kept, and this branch needs m_objectGraphics. Other shapes go
    /// through CreateShapePrimitive for that one position and are drawn and disposed.
    /// </summary>
    internal void DrawShape(II shape, Int32 orgX, Int32 orgY)
    {
      if (shape.P == Shape.Bitmap)
      {
        System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
        float mxOffX = m_objectGraphics.Transform.OffsetX;
        float mxOffY = m_objectGraphics.Transform.OffsetY;
        m_objectGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
        m_objectGraphics.RotateTransform((float)(-shape.J));
        m_objectGraphics.TranslateTransform(
          (orgX + mxOffX),
          (orgY + mxOffY),
          System.Drawing.Drawing2D.MatrixOrder.Append
          );
        m_objectGraphics.DrawImage(
          shape.Q,
          0, 0,
          shape.CB, shape.DB
          );
        m_objectGraphics.Transform = gfxmx;
      }
      else
      {
        UC p;
        p = CreateShapePrimitive(new PointFloat[] { new PointFloat(orgX, orgY) }, shape);
        DrawPrimitive(p, true);
      } // fi
    } // subr

    /// <summary>
    /// Builds the line and its optional end decorations as separate UC lists. Arrow and Caliper
    /// heads are triangles with a base of three line widths. When ChartTools.O returns true, the
    /// line end is replaced by its out point. The caller's points array is changed: its first and
    /// last points are overwritten before the polyline is built. Fewer than two points or a null
    /// style leaves all three lists null.
    /// </summary>
    internal void CreateLineWithArrows(
      PointFloat[] points,
        LineStyle lineStyle,
        ArrowStyle startArrow,
        ArrowStyle endArrow,
        out List<UC> lineDrawings,
        out List<UC> startArrowDrawings,
        out List<UC> EndArrowDrawings
        )
    {
      lineDrawings = null;
      startArrowDrawings = null;
      EndArrowDrawings = null;

      if (points == null || points.Length < 2 || lineStyle == null)
      {
        return;
      } // fi

      Int32 noofPoints = points.Length;
      PointFloat startPoint = new PointFloat(points[0].X, points[0].Y);
      PointFloat endPoint = new PointFloat(points[noofPoints - 1].X, points[noofPoints - 1].Y);
      Color color = lineStyle.m_color;

      if (startArrow == ArrowStyle.Arrow || startArrow == ArrowStyle.Caliper)
      {

        float startArrowWidth2 = lineStyle.m_fWidth * 3;
        float startArrowHeight = (float)Math.Sqrt((startArrowWidth2 * startArrowWidth2) - (startArrowWidth2 / 2 * startArrowWidth2 / 2));
        PointFloat lineStart = new PointFloat(points[0].X, points[0].Y);
        PointFloat lineEnd = new PointFloat(points[1].X, points[1].Y);

        {
          // First Arrow
          PointFloat optimizedSLS;
          if (Arction.Wpf.SemibindableCharting.ChartTools.O(lineStart, lineEnd, startArrowHeight, out optimizedSLS))
          {
            startPoint = optimizedSLS;

            // The head is built with its tip at the origin and its base at +height. It is rotated
            // by the angle from MathRoutines.EB minus 90 degrees and moved to the first point.
            PointFloat[] triangleForm = new PointFloat[3];
            triangleForm[0].X = 0;
            triangleForm[0].Y = 0;

            double angleRadians = MathRoutines.EB(lineStart, lineEnd);

            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Rotate((float)MathRoutines.RadiansAsDegrees(angleRadians) - 90);
            matrix.Translate(points[0].X, points[0].Y, System.Drawing.Drawing2D.MatrixOrder.Append);

            triangleForm[1].X = startArrowWidth2 / 2f;
            triangleForm[1].Y = startArrowHeight;
            triangleForm[2].X = -startArrowWidth2 / 2f;
            triangleForm[2].Y = startArrowHeight;

            PointF[] traingleDraw = new PointF[3];
            traingleDraw[0].X = (float)(triangleForm[0].X);
            traingleDraw[0].Y = (float)(triangleForm[0].X);

            traingleDraw[1].X = (float)(triangleForm[1].X);
            traingleDraw[1].Y = (float)(triangleForm[1].Y);

            traingleDraw[2].X = (float)(triangleForm[2].X);
            traingleDraw[2].Y = (float)(triangleForm[2].Y);
            matrix.TransformPoints(traingleDraw);

            startArrowDrawings = new List<UC>();
            startArrowDrawings.Add(CreateTrianglesPrimitive(traingleDraw, color, false));

            // A caliper adds a rectangle shape on top of the triangle at the end point. It has
            // shape.A 1 and shape.C equal to the arrow width, and is turned by the line angle.
            if (startArrow == ArrowStyle.Caliper)
            {
              {
                II shapeParam = new II();
                shapeParam.AB = false;
                shapeParam.Q = null;
                shapeParam.T = 255;
                shapeParam.V = false;

                shapeParam.F = lineStyle.m_color;
                shapeParam.H = lineStyle.m_color;
                shapeParam.I = lineStyle.m_color;
                shapeParam.O = lineStyle.m_color;

                shapeParam.L = GradientFillPoint.Solid;
                shapeParam.K = Direction.None;
                shapeParam.P = Shape.Rectangle;

                shapeParam.J = (float)(MathRoutines.RadiansAsDegrees(-angleRadians));
                shapeParam.BB = 1f;
                shapeParam.M = 0;
                shapeParam.C = startArrowWidth2;
                shapeParam.A = 1f;

                startArrowDrawings.Add(
                  this.CreateShapePrimitive(new PointFloat[] { points[0] }, shapeParam)
                );
              }
            } // fi - Caliper
          } // fi
        }
      }
      else if (startArrow == ArrowStyle.Circle)
      {
        // A circle or square end is a borderless shape three line widths across at the first
        // point. The line's end point is not moved for it.
        II shape = new II();
        shape.AB = false;
        shape.Q = null;
        shape.T = 255;
        shape.V = false;

        shape.F = lineStyle.m_color;
        shape.H = lineStyle.m_color;
        shape.I = lineStyle.m_color;
        shape.O = lineStyle.m_color;

        shape.L = GradientFillPoint.Solid;
        shape.K = Direction.None;
        shape.P = Shape.Circle;

        shape.J = 0;
        shape.BB = 1f;
        shape.M = 0;
        shape.C = lineStyle.m_fWidth * 3;
        shape.A = lineStyle.m_fWidth * 3;

        startArrowDrawings = new List<UC>();

        startArrowDrawings.Add(
          this.CreateShapePrimitive(new PointFloat[] { points[0] }, shape)
        );
      }
      else if (startArrow == ArrowStyle.Square)
      {
        II shape = new II();
        shape.AB = false;
        shape.Q = null;
        shape.T = 255;
        shape.V = false;

        shape.F = lineStyle.m_color;
        shape.H = lineStyle.m_color;
        shape.I = lineStyle.m_color;
        shape.O = lineStyle.m_color;

        shape.L = GradientFillPoint.Solid;
        shape.K = Direction.None;
        shape.P = Shape.Rectangle;

        shape.J = 0;
        shape.BB = 1f;
        shape.M = 0;
        shape.C = lineStyle.m_fWidth * 3;
        shape.A = lineStyle.m_fWidth * 3;

        startArrowDrawings = new List<UC>();

        startArrowDrawings.Add(
          this.CreateShapePrimitive(new PointFloat[] { points[0] }, shape)
        );
      } // fi

      // The end head mirrors the start. Its segment runs from the last point back to the one
      // before it, and a caliper is turned a further 180 degrees.
      if (endArrow == ArrowStyle.Arrow || endArrow == ArrowStyle.Caliper)
      {

        float EndArrowWidth2 = lineStyle.m_fWidth * 3;
        float EndArrowHeight = (float)Math.Sqrt((EndArrowWidth2 * EndArrowWidth2) - (EndArrowWidth2 / 2 * EndArrowWidth2 / 2));
        PointFloat lineStart = new PointFloat(points[noofPoints - 1].X, points[noofPoints - 1].Y);
        PointFloat lineEnd = new PointFloat(points[noofPoints - 2].X, points[noofPoints - 2].Y);
        {
          PointFloat optimizedSLS;

          // Second Arrow
          if (Arction.Wpf.SemibindableCharting.ChartTools.O(lineStart, lineEnd, EndArrowHeight, out optimizedSLS))
          {
            endPoint = new PointFloat(optimizedSLS.X, optimizedSLS.Y);

            PointFloat[] triangleForm = new PointFloat[3];
            triangleForm[0].X = 0;
            triangleForm[0].Y = 0;

            double angleRadians = MathRoutines.EB(lineStart, lineEnd);

            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Rotate((float)(MathRoutines.RadiansAsDegrees(angleRadians)) - 90);
            matrix.Translate(points[noofPoints - 1].X, points[noofPoints - 1].Y, System.Drawing.Drawing2D.MatrixOrder.Append);

            triangleForm[1].X = EndArrowWidth2 / 2f;
            triangleForm[1].Y = EndArrowHeight;
            triangleForm[2].X = -EndArrowWidth2 / 2f;
            triangleForm[2].Y = EndArrowHeight;

            PointF[] traingleDraw = new PointF[3];
            traingleDraw[0].X = (float)(triangleForm[0].X);
            traingleDraw[0].Y = (float)(triangleForm[0].X);

            traingleDraw[1].X = (float)(triangleForm[1].X);
            traingleDraw[1].Y = (float)(triangleForm[1].Y);

            traingleDraw[2].X = (float)(triangleForm[2].X);
            traingleDraw[2].Y = (float)(triangleForm[2].Y);
            matrix.TransformPoints(traingleDraw);

            EndArrowDrawings = new List<UC>();
            EndArrowDrawings.Add(CreateTrianglesPrimitive(traingleDraw, color, false));

            if (endArrow == ArrowStyle.Caliper)
            {
              II shapeParam = new II();
              shapeParam.AB = false;
              shapeParam.Q = null;
              shapeParam.T = 255;
              shapeParam.V = false;

              shapeParam.F = lineStyle.m_color;
              shapeParam.H = lineStyle.m_color;
              shapeParam.I = lineStyle.m_color;
              shapeParam.O = lineStyle.m_color;

              shapeParam.L = GradientFillPoint.Solid;
              shapeParam.K = Direction.None;
              shapeParam.P = Shape.Rectangle;

              shapeParam.J = (float)(MathRoutines.RadiansAsDegrees(-angleRadians)) + 180;
              shapeParam.BB = 1f;
              shapeParam.M = 0;

              shapeParam.C = EndArrowWidth2;
              shapeParam.A = 1f;

              EndArrowDrawings.Add(
                this.CreateShapePrimitive(new PointFloat[] { points[noofPoints - 1] }, shapeParam)
              );
            } // fi - Caliper
          } // fi
        }
      }
      else if (endArrow == ArrowStyle.Circle)
      {
        II shape = new II(
          lineStyle.m_color,
          GradientFillPoint.Solid,
          Shape.Circle,
          lineStyle.m_fWidth * 3,
          lineStyle.m_fWidth * 3
          );
        EndArrowDrawings = new List<UC>();
        EndArrowDrawings.Add(
          this.CreateShapePrimitive(new PointFloat[] { points[noofPoints - 1] }, shape)
        );
      }
      else if (endArrow == ArrowStyle.Square)
      {
        II shape = new II(
          lineStyle.m_color,
          GradientFillPoint.Solid,
          Shape.Rectangle,
          lineStyle.m_fWidth * 3,
          lineStyle.m_fWidth * 3
          );
        EndArrowDrawings = new List<UC>();
        EndArrowDrawings.Add(
          this.CreateShapePrimitive(new PointFloat[] { points[noofPoints - 1] }, shape)
        );
      }

      // The ends are written back only now, after both heads have used the original points for
      // their angles and positions.
      points[0].X = startPoint.X;
      points[0].Y = startPoint.Y;

      points[noofPoints - 1].X = endPoint.X;
      points[noofPoints - 1].Y = endPoint.Y;

      // rounded is passed as true, so the line gets round caps and joins.
      lineDrawings = new List<UC>();
      lineDrawings.Add(CreatePolyline(points, false, lineStyle, true));
    } // subr

    /// <summary>
    /// Draws bmpFill's image over an area of drawnArea size, with chartDrawingOffset as the origin,
    /// rotated by -angle, according to the layout mode. In the J mode nothing is drawn unless the
    /// parent's KU is set. Each branch replaces the transform with the rotation and translation,
    /// keeping only the old offset, and restores it afterwards. A negative borderSize counts as
    /// zero.
    /// </summary>
    internal void DrawBitmapFill(ChartPointFloat fillPatternPos, ChartPointFloat chartDrawingOffset, SizeFloat drawnArea, BitmapFill bmpFill, double angle, Single borderSize)
    {
      if (bmpFill.m_image == null || m_xlcWrapper == null)
      {
        return;
      } // fi

      if (m_xlcWrapper.A == RC.J && !m_objParent.KU)
      {
        return;
      } // fi

      float drawAreaWidth = drawnArea.Width;
      float drawAreaHeight = drawnArea.Height;
      float imageWidth = bmpFill.m_image.Width;
      float imageHeight = bmpFill.m_image.Height;
      int n = 0;

      if (borderSize < 0)
      {
        borderSize = 0;
      } // fi

      Arction.Wpf.SemibindableCharting.BitmapFillLayout plMode = bmpFill.m_enumLayout;

      // The default layout draws the image once, at the smaller of image and area size on each
      // axis. It is shifted back by fillPatternPos times that size and inward by borderSize. For
      // example, a 200 by 100 image in a 150 by 150 area with fillPatternPos (0.5,0.5) and border
      // 2 is drawn 150 by 100 at (-73,-48).
      if (plMode == default(Arction.Wpf.SemibindableCharting.BitmapFillLayout))
      {
        float w = Math.Min(imageWidth, drawAreaWidth);
        float h = Math.Min(imageHeight, drawAreaHeight);

        float tempX = -fillPatternPos.X * w + borderSize;
        float tempY = -fillPatternPos.Y * h + borderSize;

        if (m_chartOutputMode == RC.J)
        {

          System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
          float mxOffX = m_xldpGraphics.XC.OffsetX;
          float mxOffY = m_xldpGraphics.XC.OffsetY;
          m_xldpGraphics.XC = new System.Drawing.Drawing2D.Matrix();
          m_xldpGraphics.U((float)(-angle));
          m_xldpGraphics.Q(chartDrawingOffset.X + mxOffX, chartDrawingOffset.Y + mxOffY, System.Drawing.Drawing2D.MatrixOrder.Append);
          m_xldpGraphics.CC(bmpFill.m_image, (float)(tempX), (float)(tempY), (float)(w), (float)(h));
          m_xldpGraphics.XC = gfxmx;
        }
        else
        {
          System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
          float mxOffX = m_objectGraphics.Transform.OffsetX;
          float mxOffY = m_objectGraphics.Transform.OffsetY;
          m_objectGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
          m_objectGraphics.RotateTransform((float)(-angle));
          m_objectGraphics.TranslateTransform(chartDrawingOffset.X + mxOffX, chartDrawingOffset.Y + mxOffY, System.Drawing.Drawing2D.MatrixOrder.Append);
          m_objectGraphics.DrawImage(bmpFill.m_image, (float)(tempX), (float)(tempY), (float)(w), (float)(h));
          m_objectGraphics.Transform = gfxmx;
        } // fi
      }
      else if (plMode == Arction.Wpf.SemibindableCharting.BitmapFillLayout.Stretch)
      {
        // When the image is smaller than the area on either axis, the transform is scaled by
        // area/image and the image drawn at its own size, so the scaled result covers the area.
        // Otherwise the image is drawn directly at the area size. A 50 by 40 image in a 200 by 100
        // area scales by (4, 2.5).
        float w = Math.Min(imageWidth, drawAreaWidth);
        float h = Math.Min(imageHeight, drawAreaHeight);

        float tempX = -fillPatternPos.X * w + borderSize;
        float tempY = -fillPatternPos.Y * h + borderSize;

        if (m_chartOutputMode == RC.J)
        {
          System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
          float mxOffX = m_xldpGraphics.XC.OffsetX;
          float mxOffY = m_xldpGraphics.XC.OffsetY;
          m_xldpGraphics.XC = new System.Drawing.Drawing2D.Matrix();
          m_xldpGraphics.U((float)(-angle));
          m_xldpGraphics.Q(chartDrawingOffset.X + mxOffX, chartDrawingOffset.Y + mxOffY, System.Drawing.Drawing2D.MatrixOrder.Append);
          if (imageHeight < drawAreaHeight || imageWidth < drawAreaWidth)
          {
            m_xldpGraphics.T(drawAreaWidth / imageWidth, drawAreaHeight / imageHeight);
            m_xldpGraphics.CC(bmpFill.m_image, (float)(tempX), (float)(tempY), (float)(imageWidth), (float)(imageHeight));
          }
          else
          {
            m_xldpGraphics.CC(bmpFill.m_image, (float)(tempX), (float)(tempY), (float)(drawAreaWidth), (float)(drawAreaHeight));
          } // fi
          m_xldpGraphics.XC = gfxmx;
        }
        else
        {
          System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
          float mxOffX = m_objectGraphics.Transform.OffsetX;
          float mxOffY = m_objectGraphics.Transform.OffsetY;
          m_objectGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
          m_objectGraphics.RotateTransform((float)(-angle));
          m_objectGraphics.TranslateTransform(chartDrawingOffset.X + mxOffX, chartDrawingOffset.Y + mxOffY, System.Drawing.Drawing2D.MatrixOrder.Append);
          if (imageHeight < drawAreaHeight || imageWidth < drawAreaWidth)
          {
            m_objectGraphics.ScaleTransform(drawAreaWidth / imageWidth, drawAreaHeight / imageHeight);
            m_objectGraphics.DrawImage(bmpFill.m_image, (float)(tempX), (float)(tempY), (float)(imageWidth), (float)(imageHeight));
          }
          else
          {
            m_objectGraphics.DrawImage(bmpFill.m_image, (float)(tempX), (float)(tempY), (float)(drawAreaWidth), (float)(drawAreaHeight));
          } // fi
          m_objectGraphics.Transform = gfxmx;
        } // fi
      }
      else if (plMode == Arction.Wpf.SemibindableCharting.BitmapFillLayout.Tile)
      {

        // Tile counts are the ceiling of area over image size on each axis: a 100 by 50 area with
        // 30 by 20 tiles needs 4 by 3, so 12 tiles, laid out column by column from -fillPatternPos
        // times the area. When rotated, the step shrinks by 0.5 and the drawn size then grows by
        // 1. A 30-wide tile then steps 29.5 and draws 30.5, reaching one unit into its neighbour.
        int bitmapWidthInt = 1;
        if (angle != 0)
        {
          imageWidth -= 0.5f;
          imageHeight -= 0.5f;
        }
        if (0 < imageWidth)
        {
          bitmapWidthInt = (int)Math.Ceiling((double)drawAreaWidth / imageWidth);
        } // fi
        int bitmapHeightInt = 1;
        if (0 < imageHeight)
        {
          bitmapHeightInt = (int)Math.Ceiling((double)drawAreaHeight / imageHeight);
        } // fi

        n = bitmapHeightInt * bitmapWidthInt * 2;
        int avarageBitmapInCanvas = bitmapWidthInt * bitmapHeightInt;
        PointF[] drawingPointArray = new PointF[avarageBitmapInCanvas];


        int drawingPointCounter = 0;
        float tempX = -fillPatternPos.X * drawAreaWidth;
        float tempY = -fillPatternPos.Y * drawAreaHeight;

        if (n > 0)
        {
          {
            for (Int32 bitI = 0; bitI < bitmapWidthInt; bitI++)
            {
              for (Int32 bitJ = 0; bitJ < bitmapHeightInt; bitJ++)
              {
                float x = tempX + (imageWidth * bitI);
                float y = tempY + (imageHeight * bitJ);
                drawingPointArray[drawingPointCounter].X = x;
                drawingPointArray[drawingPointCounter++].Y = y;
              } // rof
            } // rof

            if (angle != 0)
            {
              imageWidth += 1;
              imageHeight += 1;
            } // fi

            if (m_chartOutputMode == RC.J)
            {

              System.Drawing.Drawing2D.Matrix gfxmx = m_xldpGraphics.XC;
              float mxOffX = m_xldpGraphics.XC.OffsetX;
              float mxOffY = m_xldpGraphics.XC.OffsetY;
              m_xldpGraphics.XC = new System.Drawing.Drawing2D.Matrix();
              m_xldpGraphics.U((float)(-angle));
              m_xldpGraphics.Q(chartDrawingOffset.X + mxOffX, chartDrawingOffset.Y + mxOffY, System.Drawing.Drawing2D.MatrixOrder.Append);
              for (Int32 tile = 0; tile < avarageBitmapInCanvas; tile++)
              {
                float drawXPos = drawingPointArray[tile].X;
                float drawYPos = drawingPointArray[tile].Y;
                m_xldpGraphics.CC(bmpFill.m_image,
                  (float)(drawXPos),
                  (float)(drawYPos),
                  (float)(imageWidth), (float)(imageHeight));
              } // rof
              m_xldpGraphics.XC = gfxmx;
            }
            else
            {
              System.Drawing.Drawing2D.Matrix gfxmx = m_objectGraphics.Transform;
              float mxOffX = m_objectGraphics.Transform.OffsetX;
              float mxOffY = m_objectGraphics.Transform.OffsetY;
              m_objectGraphics.Transform = new System.Drawing.Drawing2D.Matrix();
              m_objectGraphics.RotateTransform((float)(-angle));
              m_objectGraphics.TranslateTransform(chartDrawingOffset.X + mxOffX, chartDrawingOffset.Y + mxOffY, System.Drawing.Drawing2D.MatrixOrder.Append);
              for (Int32 tile = 0; tile < avarageBitmapInCanvas; tile++)
              {
                float drawXPos = drawingPointArray[tile].X;
                float drawYPos = drawingPointArray[tile].Y;
                // drawXPos, drawYPos are the top-left corners of a tile -- fillPatternPos is where origin is
                m_objectGraphics.DrawImage(bmpFill.m_image,
                                            drawXPos,
                                            drawYPos,
                                            imageWidth, imageHeight);
              } // rof
              m_objectGraphics.Transform = gfxmx;
            } // fi
          }
        } // fi
      } // fi
    } // subr

    /// <summary>
    /// Builds an m_fWidth by m_fHeight rectangle around each point as tag J triangles. Its corners
    /// are turned by MathRoutines.Rotate with -m_fAngle. With width 10 and height 6, the unrotated
    /// corners are (5,-3), (5,3), (-5,3) and (-5,-3).
    /// </summary>
    internal UC CreatePointShapes(
      ChartPointFloat[] points,
      PointShapeStyle p, Int32[] colors)
    {
      PointF[] triangleControlPoints = null;
      Int32 polygonsCnt = points.Length;
      Int32 edges = 4;
      UC uc = new UC(UC.TC.J);
      ChartPointFloat[] triangleCorners = new ChartPointFloat[edges];
      Single hw = p.m_fWidth / 2;
      Single hh = p.m_fHeight / 2;
      triangleCorners[0].X = hw;
      triangleCorners[0].Y = -hh;
      triangleCorners[1].X = hw;
      triangleCorners[1].Y = hh;
      triangleCorners[2].X = -hw;
      triangleCorners[2].Y = hh;
      triangleCorners[3].X = -hw;
      triangleCorners[3].Y = -hh;
      for (Int32 i = 0; i < edges; i++)
      {
        triangleCorners[i] = Arction.Wpf.SemibindableCharting.MathRoutines.Rotate(triangleCorners[i], (float)-p.m_fAngle);
      } // rof

      // A linear or default gradient, or two equal colours, uses two triangles per rectangle:
      // corners (3,0,2) and (0,1,2), six points in all.
      if (p.m_enumGradientFill == GradientFillPoint.Linear || p.m_enumGradientFill == default(GradientFillPoint) || p.m_color1 == p.m_color2)  // two triangles
      {

        Single p0x = triangleCorners[3].X;
        Single pax = triangleCorners[0].X;
        Single p2x = triangleCorners[2].X;
        Single p0y = triangleCorners[3].Y;
        Single pay = triangleCorners[0].Y;
        Single p2y = triangleCorners[2].Y;
        Single rbx = triangleCorners[0].X;
        Single rbpx = triangleCorners[1].X;
        Single r2x = triangleCorners[2].X;
        Single rby = triangleCorners[0].Y;
        Single rbpy = triangleCorners[1].Y;
        Single r2y = triangleCorners[2].Y;
        Int32 vertexPerStrip = 2;
        Int32 pointsPerVertex = 3;
        triangleControlPoints = new PointF[points.Length * vertexPerStrip * pointsPerVertex];
        Int32 controlPointIndex = 0;

        for (int i = 0; i < polygonsCnt; i++)
        {
          triangleControlPoints[controlPointIndex].X = points[i].X + p0x;
          triangleControlPoints[controlPointIndex].Y = points[i].Y + p0y;
          controlPointIndex++;
          triangleControlPoints[controlPointIndex].X = points[i].X + pax;
          triangleControlPoints[controlPointIndex].Y = points[i].Y + pay;
          controlPointIndex++;
          triangleControlPoints[controlPointIndex].X = points[i].X + p2x;
          triangleControlPoints[controlPointIndex].Y = points[i].Y + p2y;
          controlPointIndex++;
          triangleControlPoints[controlPointIndex].X = points[i].X + rbx;
          triangleControlPoints[controlPointIndex].Y = points[i].Y + rby;
          controlPointIndex++;
          triangleControlPoints[controlPointIndex].X = points[i].X + rbpx;
          triangleControlPoints[controlPointIndex].Y = points[i].Y + rbpy;
          controlPointIndex++;
          triangleControlPoints[controlPointIndex].X = points[i].X + r2x;
          triangleControlPoints[controlPointIndex].Y = points[i].Y + r2y;
          controlPointIndex++;
        } // rof
      }
      else
      {
        // Otherwise four triangles fan from the centre to each edge, wrapping from corner 3 back
        // to corner 0, which gives 12 points per rectangle.
        triangleControlPoints = new PointF[polygonsCnt * edges * 3];
        Int32 step = 0;
        for (Int32 i = 0; i < polygonsCnt; i++)
        {
          for (Int32 j = 0; j < edges; j++)
          {
            triangleControlPoints[step].X = points[i].X;
            triangleControlPoints[step].Y = points[i].Y;
            step++;
            triangleControlPoints[step].X = points[i].X + triangleCorners[j].X;
            triangleControlPoints[step].Y = points[i].Y + triangleCorners[j].Y;
            step++;
            Int32 nextEdge = j + 1;
            if (j == edges - 1)
            {
              nextEdge = 0;
            } // fi
            triangleControlPoints[step].X = points[i].X + triangleCorners[nextEdge].X;
            triangleControlPoints[step].Y = points[i].Y + triangleCorners[nextEdge].Y;
            step++;
          } // rof
        } // rof
      } // fi
      uc.Q(triangleControlPoints);
      return uc;
    } // function

    /// <summary>
    /// Copies the points into PointF and pairs them with the colours as tag F, which DrawPrimitive
    /// fills by recolouring one brush per point. With null points the UC has no points and is
    /// skipped when drawn.
    /// </summary>
    internal UC CreateColoredEllipses(ChartPointFloat[] pnts, Color[] clrs)
    {
      UC pr = new UC(UC.TC.F);
      if (pnts != null)
      {
        Int32 pl = pnts.Length;
        PointF[] pntsN = new PointF[pl];
        for (Int32 n = 0; n < pl; n++)
        {
          pntsN[n].X = pnts[n].X;
          pntsN[n].Y = pnts[n].Y;
        } // rof
        pr.Q(pntsN, clrs);
      } // fi
      return pr;
    } // function

    /// <summary>
    /// Builds a polyline (tag I) with a fixed pen width of 2, whose dash lengths are fitted to
    /// markerThickness. GDI+ multiplies pattern entries by the pen width, so markerThickness 30
    /// gives Dash {5,5} (10 units each), DashDot {6,6,1,6}, Dot {3,3} and SmallDot {2,2}. Fewer
    /// than two points returns null.
    /// </summary>
    internal UC CreateMarkerLine(Int32 markerThickness, ChartPointFloat[] mCtr, LineStyle mLs)
    {
      const Int32 _mntNoOfControlPointsInADashGroup = 2;

      if (mCtr == null || mCtr.Length < 2)
      {
        return null;
      } // fi

      UC ucHIss = new UC(UC.TC.I);
      ucHIss.I = new Pen(mLs.m_color);
      // The pen width comes from the constant, not from mLs, so every marker line is 2 wide
      // whatever its style says.
      ucHIss.I.Width = _mntNoOfControlPointsInADashGroup;
      ucHIss.I.DashStyle = DashStyle.Custom;
      ucHIss.I.EndCap = LineCap.Flat;
      ucHIss.I.StartCap = LineCap.Flat;
      ucHIss.I.LineJoin = LineJoin.MiterClipped;

      Int32 lineLength = 0;
      switch (mLs.m_enumPattern)
      {
        case Arction.Wpf.SemibindableCharting.LinePattern.Solid:
          ucHIss.I.DashStyle = DashStyle.Solid;
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.Dash:
          lineLength = (Int32)(Math.Round((double)markerThickness / 3d / ucHIss.I.Width));
          ucHIss.I.DashPattern = new float[] { lineLength, lineLength };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.DashDot:
          lineLength = (Int32)(Math.Round((double)markerThickness / 2.4d / ucHIss.I.Width));
          ucHIss.I.DashPattern = new float[] { lineLength, lineLength, 2f / ucHIss.I.Width, lineLength };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.Dot:
          lineLength = (Int32)(Math.Round((double)markerThickness / 5d / ucHIss.I.Width));
          ucHIss.I.DashPattern = new float[] { lineLength, lineLength };
          break;

        case Arction.Wpf.SemibindableCharting.LinePattern.SmallDot:
          lineLength = (Int32)(Math.Round((double)markerThickness / 7 / ucHIss.I.Width));
          ucHIss.I.DashPattern = new float[] { lineLength, lineLength };
          break;
      } // end switch


      Int32 pl = mCtr.Length;

      List<PointF> pl2 = new List<PointF>(pl);

      for (int i = 0; i < pl; i++)
      {
        pl2.Add(new PointF(mCtr[i].X, mCtr[i].Y));
      } //rof
      if (pl2 != null)
      {
        ucHIss.Q(pl2);
        return ucHIss;
      }
      return null;
    } // subr

    /// <summary>
    /// Each cursor helper gives the UC tag H and a pen and brush from shape.F. It gets cursor
    /// vectors and visibility flags from the matching RenderingEngineBase method, using shape.A,
    /// shape.C and shape.J. It then adds the visible vectors at every position. H draws consecutive
    /// point pairs as segments, so the visible vectors must come in pairs.
    /// </summary>
    private static void AddSidebandCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateSidebandCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp);
    } // function

    private static void AddActiveSidebandCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateActiveSidebandCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp);
    } // function

    /// <summary>
    /// Same as the other cursor helpers, except that it is an instance method and passes a copy of
    /// the points made with ToArray.
    /// </summary>
    private void AddHarmonicCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateHarmonicCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp.ToArray());
    } // function

    private static void AddBasicCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateBasicCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp);
    } // function

    private static void AddTailedCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateTailedCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp);
    } // function

    private static void AddTailedActiveCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateTailedActiveCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp);
    } // function

    private static void AddBasicActiveCursor(PointFloat[] _randomPointArray, II _shape, UC _drawingUC)
    {
      _drawingUC.J = new SolidBrush(_shape.F);
      _drawingUC.I = new Pen(_shape.F);
      _drawingUC.H = UC.TC.H;
      SharpDX.Mathematics.Vector2[] cVec;
      Boolean[] cVis;
      Arction.RenderingEngine.RenderingEngineBase.CreateBasicActiveCursorCommon(_shape.A, _shape.C, _shape.J, out cVec, out cVis);
      ChartPointFloat[] pp = CreateCursorPoints(_randomPointArray, cVec, cVis);
      _drawingUC.Q(pp);
    } // function

    /// <summary>
    /// Adds every visible cursor vector to every position, one position at a time, and trims the
    /// array to the points actually written. For example, 2 positions and 5 vectors with 3 visible
    /// give 6 points. cursorVisibility must be at least as long as cursorVectors.
    /// </summary>
    private static ChartPointFloat[] CreateCursorPoints(PointFloat[] _randomPointArray, SharpDX.Mathematics.Vector2[] cursorVectors, bool[] cursorVisibility)
    {
      Int32 pointsLen = _randomPointArray.Length;
      Int32 cvLen = cursorVectors.Length;
      ChartPointFloat[] newPts = new ChartPointFloat[pointsLen * cvLen];
      Int32 newPtCnt = 0;
      for (Int32 i = 0; i < pointsLen; i++)
      {
        for (Int32 j = 0; j < cvLen; j++)
        {
          if (cursorVisibility[j])
          {
            float x = _randomPointArray[i].X + cursorVectors[j].X;
            float y = _randomPointArray[i].Y + cursorVectors[j].Y;
            newPts[newPtCnt].X = x;
            newPts[newPtCnt].Y = y;
            newPtCnt++;
          } // fi
        } // rof
      } // rof
      Array.Resize(ref newPts, newPtCnt);
      return newPts;
    } // function
  } // class
} // namespace

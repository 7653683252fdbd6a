/*
 * Turns chart drawing requests into GDI+ output on a target chosen by the mode in A.A: a bitmap
 * saved as an image file, a recorded metafile, text written from an FH helper, an off-screen
 * bitmap later copied to the control, or a Graphics supplied by the chart. FB prepares the target
 * and must run before any drawing, and GB finishes it. Between the two, factory methods build CL
 * objects from points, styles and colors, and HB draws a CL on the Graphics C or the helper F,
 * then by default disposes its brush and pen. Clipping is shared state: a rectangle kept in M,
 * plus include and exclude paths that are collected first and applied together.
 */
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Maps;

namespace A
{
    /// <summary>
    /// Owns the surfaces it creates and releases them in Dispose. The field L records whether C
    /// belongs to this object, so a Graphics handed in by the chart in the ZK.C mode is left for
    /// its owner to dispose.
    /// </summary>
    internal class FL : IDisposable
    {
        /// <summary>
        /// Source of the output mode (A.A), the file path (A.F), the size of new bitmaps (A.C.au by
        /// A.C.at) and the control whose Graphics, window handle and view are used.
        /// </summary>
        private AL A;
        /// <summary>
        /// Current GDI+ surface. HB and the text and image methods draw here whenever it is set and
        /// the mode is not ZK.J.
        /// </summary>
        internal Graphics C = null;
        /// <summary>
        /// Helper used instead of C in the ZK.J mode; GB writes its text result to K and then drops
        /// it.
        /// </summary>
        internal FH F = null;
        /// <summary>
        /// Graphics on the bitmap J whose device context is the reference HDC of the metafile being
        /// recorded; that HDC stays taken until GB or DB releases it.
        /// </summary>
        private Graphics H = null;
        /// <summary>
        /// Metafile recorded in the ZK.I and ZK.K modes; C draws into it, and disposing it in GB
        /// completes the recording.
        /// </summary>
        private Metafile I = null;
        /// <summary>
        /// Bitmap that receives the drawing in the ZK.H mode and that backs the reference HDC in
        /// both metafile modes.
        /// </summary>
        private Bitmap J = null;
        /// <summary>
        /// Read from A.F in FB; when it is null, every mode that produces a file throws there.
        /// </summary>
        private String K = null; // path of file being created by us OR a File to open
        /// <summary>
        /// Rectangle clip last set through YB; an empty rectangle means no rectangle clip, and NB
        /// reapplies it after the surface's clip has been changed.
        /// </summary>
        private RectangleF M = new RectangleF();
        /// <summary>
        /// Mode captured from A.A in FB. GB branches on this stored value, so a change to A.A
        /// between FB and GB does not change how the pass is finished.
        /// </summary>
        private ZK O;
        internal bool Q;
        /// <summary>
        /// Chart that gives the helper its size, receives messages through GJC, and gates bitmap
        /// fills in the ZK.J mode through QE.
        /// </summary>
        private LightningChartUltimate T;
        /// <summary>
        /// Temporary file the ZK.K mode records into; GB hands it with K to YK.PB and then deletes
        /// it.
        /// </summary>
        private String U;
        /// <summary>
        /// Set once disposal has run.
        /// </summary>
        internal bool V;

        // tells if the graphics object was created by this class and must be disposed by it
        private bool L = true;
        internal bool P = true;
        internal bool AB = true;

        // clip region, used instead of the GDI+ clip region
        [NonSerialized]
        private System.Drawing.Drawing2D.GraphicsPath BB = new GraphicsPath(FillMode.Winding);
        // exclude clipping region
        [NonSerialized]
        private GraphicsPath CB = new GraphicsPath(FillMode.Winding);

        /// <summary>
        /// Stores the mode source and the chart and prepares the output surface at once, so
        /// construction throws for a file mode that has no file name.
        /// </summary>
        public FL(AL A, LightningChartUltimate C)
        {
            this.A = A;
            this.T = C;
            this.EB();
        }

        public void Dispose()
        {
            this.DB(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shared release path. With A true, the owned Graphics, the recording helper and its HDC,
        /// the metafile, the bitmap and both clip paths are disposed; with A false only the
        /// references are cleared.
        /// </summary>
        private void DB(bool A)
        {
            this.V = true;
            if (A)
            {
                // A Graphics borrowed from the chart in the ZK.C mode, or one marked as not owned
                // by L, stays alive for its owner.
                if (this.C != null && this.O != ZK.C && L)
                    this.C.Dispose();
                if (H != null)
                {
                    // The HDC taken in FB has to be handed back before its Graphics is disposed.
                    H.ReleaseHdc();
                    H.Dispose();
                }

                if (I != null)
                    I.Dispose();
                if (J != null)
                    J.Dispose();
                if (BB != null)
                    BB.Dispose();

                if (CB != null)
                    CB.Dispose();
            }

            this.C = null;
            H = null;
            I = null;
            J = null;
        }

        /// <summary>
        /// Initial preparation run from the constructor.
        /// </summary>
        private void EB()
        {
            this.FB();
        }

        /// <summary>
        /// Prepares C, or F, for a new drawing pass from A.A and A.F. The previous owned Graphics
        /// and bitmap are released first, so FB can run again before each pass. File modes throw
        /// when no file name is set.
        /// </summary>
        public void FB()
        {
            // Only a Graphics created here is disposed; one borrowed from the chart is kept.
            if (this.C != null && L)
            {
                this.C.Dispose();
                this.C = null;
            }

            if (J != null)
            {
                J.Dispose();
                J = null;
            }

            O = A.A;
            K = A.F;
            // The new surface is assumed owned; only the ZK.C branch clears the flag, and the
            // default branch puts back the earlier value.
            bool PREV = L;
            L = true;

            switch (O)
            {
                // Draws straight into a new bitmap of the chart's size, which GB saves to K.
                case ZK.H:
                    if (K != null)
                    {
                        if (J != null)
                            J.Dispose();
                        J = new Bitmap(A.C.au, A.C.at);
                        C = Graphics.FromImage(J);
                    }
                    else
                        throw new Exception("Bitmap file name not specified.");

                    break;
                // This mode is rejected both here and in GB.
                case ZK.F:
                    throw new NotImplementedException("Format not supported");
                // Records an EMF+ dual metafile directly into K. The metafile needs a reference
                // device context, taken from a Graphics on a scratch bitmap of the chart's size; C
                // then draws into the metafile, not into that bitmap.
                case ZK.I:
                    if (K != null)
                    {
                        if (J != null)
                            J.Dispose();
                        J = new Bitmap(A.C.au, A.C.at);

                        // A helper left from an earlier pass still holds its HDC, which must be
                        // released before the helper is disposed.
                        if (H != null)
                        {
                            H.ReleaseHdc();
                            H.Dispose();
                        }

                        H = Graphics.FromImage(J);

                        if (I != null)
                            I.Dispose();

                        // GetHdc keeps H's device context taken until ReleaseHdc, and GDI+ refuses
                        // drawing calls on H in that time, so H serves only as the reference while
                        // the metafile records.
                        I = new Metafile(K, H.GetHdc(), EmfType.EmfPlusDual);

                        C = Graphics.FromImage(I);
                    }
                    else
                        throw new Exception("EMF file name not specified.");

                    break;
                // Same setup as ZK.I, but a plain EMF is recorded into a new temporary file U; GB
                // later passes U and K to YK.PB.
                case ZK.K:
                    if (K != null)
                    {
                        if (J != null)
                            J.Dispose();
                        J = new Bitmap(A.C.au, A.C.at);

                        if (H != null)
                        {
                            H.ReleaseHdc();
                            H.Dispose();
                        }

                        H = Graphics.FromImage(J);

                        if (I != null)
                            I.Dispose();

                        // Path.GetTempFileName creates an empty file with a unique name, which the
                        // Metafile constructor then writes into.
                        U = Path.GetTempFileName();
                        // the metafile is recorded into a temporary file
                        I = new Metafile(U, H.GetHdc(), EmfType.EmfOnly);

                        C = Graphics.FromImage(I);
                    }
                    else
                        throw new Exception("EMF file name not specified.");

                    break;
                // No Graphics is made for this mode: drawing goes to a new FH sized from the
                // chart, and GB writes its text to K.
                case ZK.J:
                    if (K != null)
                    {
                        F = new FH(T.au, T.at);
                    }
                    else
                        throw new Exception("SVG file name not specified.");
                    break;
                // Draws off screen into the 2D view's reusable bitmap, which is recreated only
                // when it is missing or differs from au by at; GB copies it to the control. For a
                // view that is not a View2D this branch assigns nothing.
                case ZK.A:
                    if (A.C.SB != null && A.C.SB is View2D)
                    {
                        View2D view = A.C.SB as View2D;
                        // m_bResizing is read before the bitmap may be replaced and written back
                        // afterwards, so it keeps its earlier value across the replacement.
                        bool Resizing = view.m_bResizing;

                        if (view.m_bitmapForm == null || view.m_bitmapForm.Width != A.C.au || view.m_bitmapForm.Height != A.C.at)
                        {
                            if (view.m_bitmapForm != null)
                            {
                                view.m_bitmapForm.Dispose();
                                view.m_bitmapForm = null;
                            }

                            view.m_bitmapForm = new Bitmap(A.C.au, A.C.at);
                        }
                        C = Graphics.FromImage(view.m_bitmapForm);
                        view.m_bResizing = Resizing;
                    }
                    break;
                // Draws directly on the Graphics the chart provides; L is cleared so FB, GB and DB
                // leave it undisposed.
                case ZK.C:
                    C = A.C.al;
                    L = false;
                    break;
                default:
                    L = PREV;
                    break;
            }
        }

        // fires at the end of a SAVE operation. 
        public void GB()
        {
            // Finishes the pass that FB began, by the stored mode O: completes or writes the file,
            // or copies the off-screen bitmap to the control. The owned Graphics is disposed
            // first, since a GDI+ metafile is only complete once the Graphics recording into it
            // has been released.
            if (this.C != null && this.O != ZK.C && this.O != default(ZK) && this.L)
            {
                this.C.Dispose();
                this.C = null;
            }

            switch (O)
            {
                case ZK.F:
                    throw new NotImplementedException("Format not supported");
                case ZK.J:
                    // set the SVG source code, free the helper
                    String Data = F.HD();
                    // write to file
                    StreamWriter Svgfile = File.CreateText(this.K);
                    // File.CreateText has created K, or truncated it if it existed, for UTF-8 text
                    // before this write.
                    Svgfile.Write(Data);
                    // close explicitly so the file lock is released
                    Svgfile.Close();
                    // The helper is dropped so the next FB starts a new one.
                    F = null;
                    break;
                // Disposing the metafile ends the recording into K; the scratch bitmap's HDC is
                // then released and its Graphics disposed. The bitmap J itself stays until the
                // next FB or Dispose.
                case ZK.I:
                    if (I != null)
                    {
                        I.Dispose();
                        I = null;
                    }
                    if (H != null)
                    {
                        H.ReleaseHdc();
                        H.Dispose();
                        H = null;
                    }
                    break;

                // The reference HDC is released before the metafile is disposed. If YK.PB throws,
                // the delete after it is skipped and the temporary file stays on disk.
                case ZK.K:
                    if (H != null)
                    {
                        // first release the bitmap context
                        H.ReleaseHdc();
                        H.Dispose();
                        H = null;
                    }
                    if (I != null)
                    {
                        I.Dispose();
                        I = null;
                    }

                    YK.PB(A.C.Handle, U, K);
                    File.Delete(U);

                    break;

                // The format follows the first matching test: .jpg or .jpeg gives JPEG, then .gif,
                // then .bmp, and any other path, including one with no extension, is saved as PNG.
                // Contains compares ordinally, so the tests are case-sensitive.
                case ZK.H:
                    // Save Bitmap
                    if ((K.Contains(".jpg")) || (K.Contains(".jpeg")))
                        J.Save(K, ImageFormat.Jpeg);
                    else if ((K.Contains(".gif")))
                        J.Save(K, ImageFormat.Gif);
                    else if ((K.Contains(".bmp")))
                        J.Save(K, ImageFormat.Bmp);
                    else
                        J.Save(K, ImageFormat.Png);

                    // destroy it to prevent lock
                    J.Dispose();
                    J = null;
                    break;

                // Copies the finished off-screen bitmap to the control's client area at its
                // origin, through a Graphics created just for this copy and disposed right after
                // it.
                case ZK.A:
                    // create a graphics object for the form
                    Graphics gtFormsGraphics = A.C.CreateGraphics();

                    // ExtensionsClass.SB decides whether the copy is made; when it returns false
                    // the bitmap stays in the view and the control is not painted here.
                    if (gtFormsGraphics != null && A != null && ExtensionsClass.SB(A.C, false))
                    {
                        View2D view = A.C.SB as View2D;
                        Bitmap xbmp = null;

                        if (view != null)
                            xbmp = view.m_bitmapForm;

                        if (xbmp != null)
                            gtFormsGraphics.DrawImage(xbmp, new Point(0, 0));
                    }
                    if (gtFormsGraphics != null)
                        gtFormsGraphics.Dispose();
                    break;
                // Nothing to finish: drawing went straight to the chart's own Graphics.
                case ZK.C:
                    break;
            }
        }

        /// <summary>
        /// Draws each CL in list order through HB with its default, so every brush and pen in the
        /// list is disposed after its own drawing.
        /// </summary>
        internal void HB(List<CL> A)
        {
            foreach (CL cl in A)
                this.HB(cl);
        }

        /// <summary>
        /// Adds a rectangle to the include path BB; nothing reaches the surface until LB.
        /// </summary>
        internal void IB(Rectangle A)
        {
            OB(BB, A);
        }

        /// <summary>
        /// Adds the shape of each CL to the include path; null entries add nothing.
        /// </summary>
        internal void IB(List<CL> A)
        {
            foreach (CL cl in A)
                OB(BB, cl);
        }

        /// <summary>
        /// Forwards to IB(CL), which ignores null.
        /// </summary>
        internal void JB(CL A)
        {
            this.IB(A);
        }

        /// <summary>
        /// Converts by truncation, so (1.7, 2.9, 10.5, 4.99) becomes (1, 2, 10, 4) and the clip can
        /// come out up to one unit smaller than the float rectangle.
        /// </summary>
        internal void JB(RectangleF A)
        {
            Rectangle Rectangle = new Rectangle((int)A.X, (int)A.Y, (int)A.Width, (int)A.Height);
            this.IB(Rectangle);
        }

        internal void IB(CL A)
        {
            if (A == null)
                return;
            OB(BB, A);
        }

        /// <summary>
        /// Starts a new clip collection. Both paths are replaced with empty ones in Winding mode,
        /// so rectangles of the same orientation added later combine as a union instead of
        /// cancelling where they overlap.
        /// </summary>
        internal void KB()
        {
            // dispose any old internal GDI resource
            if (BB != null)
                BB.Dispose();
            if (CB != null)
                CB.Dispose();
            // create new ones
            BB = new GraphicsPath(FillMode.Winding);
            CB = new GraphicsPath(FillMode.Winding);
        }

        /// <summary>
        /// Applies the collected paths: BB is intersected with the surface's existing clip and CB
        /// is then cut out of the result. An empty path is skipped, so with nothing collected the
        /// clip stays as it was.
        /// </summary>
        internal void LB()
        {
            if (this.C != null)
            {
                if (BB != null && 0 < BB.PointCount)
                    this.C.SetClip(BB, CombineMode.Intersect);

                // supplementary EXCLUDE clipping region
                if (CB != null && 0 < CB.PointCount)
                    this.C.SetClip(CB, CombineMode.Exclude);
            }
            // SVG path
            else if (F != null)
            {
                if (BB != null && 0 < BB.PointCount)
                    F.EC(BB, CombineMode.Intersect);
                // exclude is currently ignored
            }
        }

        // Exclude clipping rectangle
        internal void MB(CL A)
        {
            // Adds the CL's shape to the exclude path CB, which LB applies after the include path.
            if (A == null)
                return;
            OB(CB, A);
        }

        /// <summary>
        /// Reapplies the stored rectangle clip M to the current surface.
        /// </summary>
        internal void NB()
        {
            YB(M);
        }

        /// <summary>
        /// Rectangle.IsEmpty holds only when all four values are zero, so only Rectangle.Empty is
        /// skipped; a zero-size rectangle placed elsewhere is still added.
        /// </summary>
        private static void OB(GraphicsPath A, Rectangle C)
        {
            // this is for clip rectangles
            if (C.IsEmpty)
                return;

            A.AddRectangle(C);
        }

        /// <summary>
        /// Adds a CL's outline to a clip path by its type: BL.K pairs of points each give a
        /// rectangle, BL.L gives one polygon when it has at least three points, and BL.J gives one
        /// triangle per three points. Other types and a null CL add nothing.
        /// </summary>
        private static void OB(GraphicsPath A, CL C)
        {
            if (C == null)
                return;

            int num = C.A.Count;
            switch (C.H)
            {
                case CL.BL.K:
                    // Each pair gives a rectangle at its first point sized by the absolute
                    // differences; (10,20) and (16,30) give the rectangle at (10,20) sized 6 by
                    // 10.
                    for (int index = 0; index < num; index += 2)
                    {
                        float width = (float)Math.Abs(C.A[index + 1].X - C.A[index].X);
                        float height = (float)Math.Abs(C.A[index + 1].Y - C.A[index].Y);
                        RectangleF rectangle = new RectangleF(C.A[index].X, C.A[index].Y, width, height);
                        A.AddRectangle(rectangle);
                    }
                    break;
                case CL.BL.L:
                    if (3 <= num)
                    {
                        A.AddPolygon(C.A.ToArray());
                    }
                    break;
                // Three consecutive points per triangle, taken in list order.
                case CL.BL.J:
                    PointF[] pointFArray = new PointF[3];
                    int index1 = 0;
                    while (index1 < num)
                    {
                        pointFArray[0] = C.A[index1++];
                        pointFArray[1] = C.A[index1++];
                        pointFArray[2] = C.A[index1++];
                        A.AddPolygon(pointFArray);
                    }
                    break;
            }
        }

        internal void HB(CL A, bool C = true)
        {
            try
            {
                if (A != null && 0 < A.A.Count)
                {
                    // Render is true when a Graphics exists and the mode is not ZK.J; Tablet is
                    // true when an FH exists and the mode is ZK.J. When neither holds, every
                    // branch below draws nothing.
                    bool Render = this.C == null ? false : !(O == ZK.J);
                    bool Tablet = F == null ? false : !(O != ZK.J);

                    int Npo = A.A.Count;

                    switch (A.H)
                    {
                        // BL.O draws the bitmap A.K centered on each point and rotated by -A.L
                        // degrees.
                        case CL.BL.O:
                            {
                                for (int i = 0; i < Npo; i++)
                                {
                                    if (Render)
                                    {
                                        // Only the translation of the current transform is carried
                                        // into the new one, so any rotation or scaling already in
                                        // C's transform does not reach the image. The full
                                        // transform is restored after each image.
                                        System.Drawing.Drawing2D.Matrix Transform = this.C.Transform;
                                        float xPrev = Transform.OffsetX; // store current translation, so you may translate preserving offset
                                        float yPrev = Transform.OffsetY;

                                        this.C.Transform = new System.Drawing.Drawing2D.Matrix();
                                        this.C.RotateTransform(-A.L);
                                        // With an offset of (100,50), point (20,30) and A.L = 45,
                                        // the image drawn at (-M/2, -O/2) is turned by -45 degrees
                                        // about the origin and then moved so its center lands at
                                        // (120,80).
                                        this.C.TranslateTransform(A.A[i].X + xPrev, A.A[i].Y + yPrev, MatrixOrder.Append);

                                        this.C.DrawImage(A.K, -A.M / 2, -A.O / 2, A.M, A.O);

                                        this.C.Transform = Transform;
                                    }
                                    else if (Tablet)
                                    {
                                        System.Drawing.Drawing2D.Matrix Transform = F.XC;
                                        float xPrev = Transform.OffsetX; // store current translation, so you may translate preserving offset
                                        float yPrev = Transform.OffsetY;

                                        F.XC = new System.Drawing.Drawing2D.Matrix(); // this resets transformation
                                        F.U(-A.L);
                                        // In this branch the half-size offset comes from the
                                        // bitmap's pixel size instead of A.M and A.O and is folded
                                        // into the translation; integer division gives 7 for a
                                        // width of 15.
                                        F.Q(A.A[i].X + xPrev - ((System.Drawing.Bitmap)A.K).Width / 2, A.A[i].Y + yPrev - ((System.Drawing.Bitmap)A.K).Height / 2, MatrixOrder.Append);

                                        F.RD((System.Drawing.Bitmap)A.K);

                                        F.XC = Transform;
                                    }
                                }
                            }
                            break;
                        // BL.A fills an ellipse of A.M by A.O centered on each point. Per-point
                        // colors from A.C are used only when there is exactly one per point;
                        // otherwise every point uses the brush A.J.
                        case CL.BL.A:
                            {
                                bool ColorArrayGiven = A.C.Count == A.A.Count;
                                Brush tb = A.J; // the default color
                                // One brush is recolored for each point instead of creating a
                                // brush per point.
                                SolidBrush b = new SolidBrush(Color.Red); // only for color array
                                if (ColorArrayGiven)
                                    tb = b;

                                for (int i = 0; i < Npo; i++)
                                {
                                    if (ColorArrayGiven)
                                        b.Color = A.C[i];

                                    if (Render)
                                        this.C.FillEllipse(tb, A.A[i].X - A.M / 2, A.A[i].Y - A.O / 2, A.M, A.O);
                                    else if (Tablet)
                                        F.SB(tb, A.A[i].X - A.M / 2, A.A[i].Y - A.O / 2, A.M, A.O);
                                }
                            }
                            break;
                        // BL.F needs one color in A.C per point and paints each ellipse in its
                        // point's color; with an empty A.C, the first index throws and the catch
                        // below ends the drawing.
                        case CL.BL.F:
                            {
                                // color interpolation of data bullets
                                SolidBrush p = new SolidBrush(A.C[0]);

                                for (int i = 0; i < Npo; i++)
                                {
                                    p.Color = A.C[i];
                                    if (Render)
                                        this.C.FillEllipse(p, A.A[i].X - A.M / 2, A.A[i].Y - A.O / 2, A.M, A.O);
                                    else if (Tablet)
                                        F.SB(p, A.A[i].X - A.M / 2, A.A[i].Y - A.O / 2, A.M, A.O);
                                }
                            }
                            break;
                        // BL.C draws each pair of points as its own segment with the pen recolored
                        // from A.F. q is how many A.F colors fall to each point, and the pair
                        // starting at point i takes color i*q: for 10 points and 20 colors q = 2,
                        // so the pairs at 0, 2, 4, 6 and 8 take colors 0, 4, 8, 12 and 16.
                        case CL.BL.C:
                            {
                                // integer division: how many segments of each color
                                int q = A.F.Count / Npo;

                                PointF[] temp = A.A.ToArray();
                                // painting 2 by 2

                                for (int i = 0; i < Npo; i += 2)
                                {
                                    A.I.Color = A.F[i * q];
                                    if (Render)
                                        this.C.DrawLine(A.I, temp[i], temp[i + 1]);
                                    else if (Tablet)
                                        F.BB(A.I, temp[i], temp[i + 1]);
                                }
                            }
                            break;
                        // BL.H draws separate segments from points 0-1, 2-3 and so on. When
                        // per-point colors exist the pen takes the color of the first point of
                        // each pair, and that last color stays on the CL's pen afterwards.
                        case CL.BL.H:
                            {
                                PointF[] temp1 = A.A.ToArray();
                                bool colorsGiven = A.C.Count > 0;
                                // painting 2 by 2
                                for (int i = 0; i < Npo; i += 2)
                                {
                                    if (colorsGiven) A.I.Color = A.C[i];
                                    if (Render)
                                        this.C.DrawLine(A.I, temp1[i], temp1[i + 1]);
                                    else if (Tablet)
                                        F.BB(A.I, A.A[i], A.A[i + 1]);
                                }
                            }
                            break;
                        // BL.I draws one connected polyline. Above 8000 points it is drawn in
                        // chunks of at most 8000 points that start 7999 apart, so each chunk
                        // repeats the last point of the previous one and the line stays joined:
                        // for 16000 points the chunks cover 0-7999, 7999-15998 and 15998-15999. A
                        // single point draws nothing.
                        case CL.BL.I:
                            {
                                // long point arrays are drawn in chunks
                                if (8000 < Npo)
                                {
                                    PointF[] temp = A.A.ToArray();
                                    for (int start = 0; start < Npo; start += 7999)
                                    {
                                        int len = 8000;
                                        if (A.A.Count - start < 8000)
                                            len = A.A.Count - start;

                                        PointF[] shortArray = new PointF[len];
                                        Array.Copy(temp, start, shortArray, 0, len);

                                        if (Render)
                                            this.C.DrawLines(A.I, shortArray);
                                        else if (Tablet)
                                            F.CB(A.I, shortArray);
                                    }
                                }
                                else if (2 <= Npo)
                                {
                                    if (Render)
                                        this.C.DrawLines(A.I, A.A.ToArray());
                                    else if (Tablet)
                                        F.CB(A.I, A.A.ToArray());
                                }
                            }
                            break;
                        // BL.K fills one rectangle per pair of points, placed at the first point
                        // and sized by the absolute differences. With per-point colors, each
                        // rectangle gets a new brush in the color of its first point; otherwise
                        // all use A.J.
                        case CL.BL.K:
                            {
                                for (int i = 0; i < Npo; i += 2)
                                {
                                    float width = (float)Math.Abs(A.A[i + 1].X - A.A[i].X);
                                    float height = (float)Math.Abs(A.A[i + 1].Y - A.A[i].Y);
                                    // Comparisons with NaN are false and infinity exceeds
                                    // MaxValue, so a pair whose size is NaN or infinite is
                                    // skipped.
                                    if (!(width <= float.MaxValue && height <= float.MaxValue))
                                        continue;

                                    RectangleF rect = new RectangleF(A.A[i].X, A.A[i].Y, width, height);

                                    if (0 < A.C.Count)
                                    {
                                        SolidBrush tbrush = new SolidBrush(A.C[i]);

                                        if (Render)
                                            this.C.FillRectangle(tbrush, rect);
                                        else if (Tablet)
                                            F.PB(tbrush, rect);
                                    }
                                    else
                                    {
                                        if (Render)
                                            this.C.FillRectangle(A.J, rect);
                                        else if (Tablet)
                                            F.PB(A.J, rect);
                                    }
                                }
                            }
                            break;
                        // BL.L fills all points as one polygon with the brush A.J.
                        case CL.BL.L:
                            {
                                if (Render)
                                    this.C.FillPolygon(A.J, A.A.ToArray());
                                else if (Tablet)
                                    F.RB(A.J, A.A.ToArray());
                            }
                            break;
                        // BL.J fills consecutive triples as triangles. With per-point colors each
                        // triangle takes the color of its third vertex, because index5 has already
                        // moved past it: vertices 3, 4 and 5 use color 5.
                        case CL.BL.J:
                            {
                                // triangle fill
                                PointF[] pointFArray = new PointF[3];
                                int index5 = 0;
                                SolidBrush b = null;
                                while (index5 < Npo)
                                {
                                    pointFArray[0] = A.A[index5++];
                                    pointFArray[1] = A.A[index5++];
                                    pointFArray[2] = A.A[index5++];

                                    if (0 < A.C.Count)
                                    {
                                        b = new SolidBrush(A.C[index5 - 1]);
                                        if (Render)
                                            this.C.FillPolygon(b, pointFArray);
                                        else if (Tablet)
                                            F.RB(b, pointFArray);
                                    }
                                    else
                                    {
                                        if (Render)
                                            this.C.FillPolygon(A.J, pointFArray);
                                        else if (Tablet)
                                            F.RB(A.J, pointFArray);
                                    }
                                }
                            }
                            break;
                        // BL.M splits the points into polygons of A.P points; points left after
                        // the last full polygon are not drawn, so 14 points with A.P = 4 give
                        // three polygons starting at 0, 4 and 8. With colors, each polygon takes
                        // the color of its first point, and a brush is built only when that color
                        // differs from the previous polygon's.
                        case CL.BL.M:
                            {
                                // SMALL POLYGONS
                                int num2 = A.A.Count / A.P;
                                int index6 = 0;
                                PointF[] p = new PointF[A.P];
                                PointF[] temp = A.A.ToArray();
                                SolidBrush pp = null;
                                Color CPrev = Color.Black;
                                for (int i = 0; i < num2; i++)
                                {
                                    Array.Copy(temp, index6, p, 0, A.P);
                                    if (0 < A.C.Count)
                                    {
                                        // avoid object construction
                                        if (pp == null || CPrev != A.C[index6])
                                        {
                                            CPrev = A.C[index6];
                                            pp = new SolidBrush(CPrev);
                                        }
                                        if (Render)
                                            this.C.FillPolygon(pp, p);
                                        else if (Tablet)
                                            F.RB(pp, p);
                                    }
                                    else
                                    {
                                        if (Render)
                                            this.C.FillPolygon(A.J, p);
                                        else if (Tablet)
                                            F.RB(A.J, p);
                                    }
                                    index6 += A.P;
                                }
                            }
                            break;
                    } // switch
                } // !null
            }
            catch (Exception ex)
            {
                // Only exceptions whose HRESULT equals one of these two values are reported to the
                // chart as an information message; any other exception is dropped without a
                // report.
                int overflowResult = -2146233066;
                int failResult = -2147467259;
                if (System.Runtime.InteropServices.Marshal.GetHRForException(ex).Equals(overflowResult) || System.Runtime.InteropServices.Marshal.GetHRForException(ex).Equals(failResult))
                    this.T.GJC(MessageSeverity.Information, MessageType.DrawingOfImageFailed, this, HM.C(69284), ex.StackTrace, false, ex);
            }
            // Disposal runs even after a caught failure; setting the parameter to null does not
            // affect the caller's reference.
            if (C)
            {
                PB(A);
                A = null;
            }
        }

        /// <summary>
        /// Disposes and clears a CL's brush J and pen I; null references are skipped, so a second
        /// call does nothing.
        /// </summary>
        public static void PB(CL A)
        {
            // release internal resources of drawing object
            if (A != null)
            {
                if (A.J != null)
                {
                    A.J.Dispose();
                    A.J = null;
                }
                if (A.I != null)
                {
                    A.I.Dispose();
                    A.I = null;
                }
            }
        }

        /// <summary>
        /// Releases a CL's brush and pen without drawing it, for CLs drawn with disposal turned
        /// off.
        /// </summary>
        public void QB(CL A)
        {
            PB(A);
        }

        private static void RB(List<PointF> A, int C, int F, PointF H, PointF I, bool J)
        {
            // one or zero inserts into the list, effectively shortening the line

            if (0 <= H.X && H.X <= C && 0 <= I.X && I.X <= C && 0 <= H.Y && H.Y <= F && 0 <= I.Y && I.Y <= F)
            {
                A.Add(H); A.Add(I);
                return;
            }
            // skip obvious cases; WLOG width and height are nonegative
            if (H.X < 0 && I.X < 0) return;
            // With the x test above, these reject a segment beyond one side, e.g. (-5,10) to
            // (-1,40) lies left of x = 0 and is dropped.
            if (H.Y < 0 && I.Y < 0) return;
            if (C < H.X && C < I.X) return;
            if (F < H.Y && F < I.Y) return;

            // skip special cases
            if (H.X == I.X)
            {
                // correct vertical only
                PointF h, i;
                // Vertical segment: the end below 0 is raised to 0 and the end above F lowered to
                // F, keeping the endpoint order. With F = 100, (30,-20) to (30,150) becomes (30,0)
                // to (30,100).
                if (H.Y < 0 && H.Y < I.Y)
                {
                    h = new PointF(H.X, 0);
                    if (F < I.Y)
                        i = new PointF(I.X, F);
                    else
                        i = new PointF(I.X, I.Y);
                }
                else if (I.Y < 0 && I.Y < H.Y)
                {
                    i = new PointF(I.X, 0);
                    if (F < H.Y)
                        h = new PointF(H.X, F);
                    else
                        h = new PointF(H.X, H.Y);
                }
                else if (F < H.Y && I.Y < H.Y)
                {
                    h = new PointF(H.X, F);

                    if (I.Y < 0)
                        i = new PointF(I.X, 0);
                    else
                        i = new PointF(I.X, I.Y);
                }
                else if (F < I.Y && H.Y < I.Y)
                {
                    i = new PointF(I.X, F);

                    if (H.Y < 0)
                        h = new PointF(H.X, 0);
                    else
                        h = new PointF(H.X, H.Y);
                }
                else // no correction is needed
                {
                    h = new PointF(H.X, H.Y);
                    i = new PointF(I.X, I.Y);
                }
                A.Add(h); A.Add(i);
                return;
            }
            // Horizontal segment: the same clamping on x against 0 and C; with C = 200, (-10,50)
            // to (80,50) becomes (0,50) to (80,50).
            if (H.Y == I.Y)
            {
                // correct horizontal only
                PointF a, b;
                if (H.X < 0 && H.X < I.X)
                {
                    a = new PointF(0, H.Y);
                    if (C < I.X)
                        b = new PointF(C, I.Y);
                    else
                        b = new PointF(I.X, I.Y);
                }
                else if (I.X < 0 && I.X < H.X)
                {
                    b = new PointF(0, I.Y);
                    if (C < H.X)
                        a = new PointF(C, H.Y);
                    else
                        a = new PointF(H.X, H.Y);
                }
                else if (C < H.X && I.X < H.X)
                {
                    a = new PointF(C, H.Y);
                    if (I.X < 0)
                        b = new PointF(0, I.Y);
                    else
                        b = new PointF(I.X, I.Y);
                }
                else if (C < I.X && H.X < I.X)
                {
                    b = new PointF(C, I.Y);

                    if (H.X < 0)
                        a = new PointF(0, H.Y);
                    else
                        a = new PointF(H.X, H.Y);
                }
                else // no correction is needed
                {
                    a = new PointF(H.X, H.Y);
                    b = new PointF(I.X, I.Y);
                }
                A.Add(a); A.Add(b);
                return;
            }

            // The window as a closed loop of five corners, the last repeating the first, so edge i
            // runs from window[i] to window[i+1] for i from 0 to 3.
            Arction.RenderingDefinitions.PointFloat[] window = new Arction.RenderingDefinitions.PointFloat[5];

            window[0] = new Arction.RenderingDefinitions.PointFloat(0, F);
            window[1] = new Arction.RenderingDefinitions.PointFloat(0, 0);
            window[2] = new Arction.RenderingDefinitions.PointFloat(C, 0);
            window[3] = new Arction.RenderingDefinitions.PointFloat(C, F);
            window[4] = new Arction.RenderingDefinitions.PointFloat(0, F);

            Arction.RenderingDefinitions.PointFloat h0 = new Arction.RenderingDefinitions.PointFloat(H.X, H.Y);
            Arction.RenderingDefinitions.PointFloat h1 = new Arction.RenderingDefinitions.PointFloat(I.X, I.Y);

            Arction.RenderingDefinitions.PointFloat Out;
            // find all
            List<Arction.RenderingDefinitions.PointFloat> OutList = new List<Arction.RenderingDefinitions.PointFloat>(2);

            // check intersection with all 4 edges, [i] and [i+1]; the last included [4] and [0]
            for (int i = 0; i < 4; i++)
            {
                if (Arction.WinForms.Charting.MathRoutines.BB(h0, h1, window[i], window[i + 1], out Out))
                    OutList.Add(Out);
            }

            // check expected angle
            double angle = Arction.WinForms.Charting.MathRoutines.EB(h0, h1);

            // fix the two points if needed
            if (2 == OutList.Count)
            {
                // With two reported points and J true, their order is matched to the value
                // MathRoutines.EB gives for the whole segment: they are swapped when the two
                // values differ by 0.1 or more. With J false the order in which the edges were
                // tested is kept.
                if (J) // X-axis, the first one has relevance
                {
                    double tangle = Arction.WinForms.Charting.MathRoutines.EB(OutList[0], OutList[1]);

                    // same angle or reverse
                    if (Math.Abs(angle - tangle) < 0.1)
                    {
                        A.Add(new PointF(OutList[0].X, OutList[0].Y));
                        A.Add(new PointF(OutList[1].X, OutList[1].Y));
                    }
                    else
                    {
                        A.Add(new PointF(OutList[1].X, OutList[1].Y));
                        A.Add(new PointF(OutList[0].X, OutList[0].Y));
                    }
                }
                else // Y-axis, the first again has relevance
                {
                    A.Add(new PointF(OutList[0].X, OutList[0].Y));
                    A.Add(new PointF(OutList[1].X, OutList[1].Y));
                }
            }
            else if (1 == OutList.Count) // only one point found, possibly being one of either endpoints.
            {
                PointF pf = new PointF(OutList[0].X, OutList[0].Y);

                // one valid and one fixed
                if (0 <= H.X && H.X <= C && 0 <= H.Y && H.Y <= F)
                {
                    // check similarity of angles, switch endpoints accordingly
                    double dAngle = Arction.WinForms.Charting.MathRoutines.EB(h0, OutList[0]);
                    if (Math.Abs(angle - dAngle) < 0.1)
                    {
                        A.Add(H);
                        A.Add(pf);
                    }
                    else
                    {
                        A.Add(pf);
                        A.Add(H);
                    }
                }
                else
                {
                    double dAngle = Arction.WinForms.Charting.MathRoutines.EB(h1, OutList[0]);
                    if (Math.Abs(angle - dAngle) < 0.1)
                    {
                        A.Add(I);
                        A.Add(pf);
                    }
                    else
                    {
                        A.Add(pf);
                        A.Add(I);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a line CL from at least two points: BL.H, separate segments from point pairs,
        /// when C is true, and BL.I, one polyline, otherwise. The pen takes color and width from
        /// the style, round or flat caps and joins from H, and dash lengths from the pattern. A
        /// null array or fewer than two points give null.
        /// </summary>
        internal CL SB(Arction.RenderingDefinitions.PointFloat[] A, bool C, Arction.WinForms.Charting.LineStyle F, bool H)
        {
            if (A == null || A.Length < 2)
                return null;

            CL cl = new CL(C ? CL.BL.H : CL.BL.I);

            cl.I = new Pen(F.m_color);
            
            cl.I.Width = F.m_fWidth;
            cl.I.DashStyle = DashStyle.Custom;

            if (H == true)
            {
                //round
                cl.I.EndCap = LineCap.Round;
                cl.I.StartCap = LineCap.Round;
                cl.I.LineJoin = LineJoin.Round;
            }
            else
            {
                //sharp
                cl.I.EndCap = LineCap.Flat;
                cl.I.StartCap = LineCap.Flat;
                cl.I.LineJoin = LineJoin.MiterClipped;
            }
            

            switch (F.m_enumPattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid: cl.I.DashStyle = DashStyle.Solid; break;
                // GDI+ multiplies dash pattern entries by the pen width, so for width 2 and
                // pattern scale 3 the Dot entries {2, 6} give a 4-unit dash and a 12-unit gap.
                case Arction.RenderingDefinitions.LinePattern.Dot: cl.I.DashPattern = new float[2] { F.m_fWidth, F.m_fWidth * F.m_iPatternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.Dash: cl.I.DashPattern = new float[2] { F.m_iPatternScale * 2, F.m_iPatternScale * 2 }; break;
                case Arction.RenderingDefinitions.LinePattern.DashDot: cl.I.DashPattern = new float[4] { F.m_iPatternScale * 2, F.m_iPatternScale, F.m_iPatternScale,F.m_iPatternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot: cl.I.DashPattern = new float[2] { F.m_iPatternScale, F.m_iPatternScale }; break;
            }

            int num = A.Length;
            List<PointF> temp = new List<PointF>(num);
            
            for (int i = 0; i < num; i++)
                temp.Add(new PointF(A[i].X, A[i].Y));

            if (temp != null)
            {
                cl.Q(temp);
                return cl;
            }
            return null;
        }

        /// <summary>
        /// Same construction as the LineStyle overload, with the color as a packed ARGB integer,
        /// the width in F and the caps chosen by round.
        /// </summary>
        internal CL SB(Arction.RenderingDefinitions.PointFloat[] A, bool C, float F, Arction.RenderingDefinitions.LinePattern pattern, int patternScale, Arction.RenderingDefinitions.LineAntialias antialias, int color, Arction.RenderingDefinitions.LineJointMitering joins, bool prevent, bool round)
        {
            if (A == null || A.Length < 2)
                return null;

            CL cl = new CL(C ? CL.BL.H : CL.BL.I);
            // Color.FromArgb(int) reads alpha from the top byte, then red, green and blue.
            cl.I = new Pen(Color.FromArgb(color));
            cl.I.Width = F;
            cl.I.DashStyle = DashStyle.Custom;
            if (round == true)
            {
                //round
                cl.I.EndCap = LineCap.Round;
                cl.I.StartCap = LineCap.Round;
                cl.I.LineJoin = LineJoin.Round;
            }
            else
            {
                //sharp
                cl.I.EndCap = LineCap.Flat;
                cl.I.StartCap = LineCap.Flat;
                cl.I.LineJoin = LineJoin.MiterClipped;
            }
            switch (pattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid: cl.I.DashStyle = DashStyle.Solid; break;
                case Arction.RenderingDefinitions.LinePattern.Dot: cl.I.DashPattern = new float[2] { F, F * patternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.Dash: cl.I.DashPattern = new float[2] { patternScale * 2, patternScale * 2 }; break;
                case Arction.RenderingDefinitions.LinePattern.DashDot: cl.I.DashPattern = new float[4] { patternScale * 2, patternScale, patternScale, patternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot: cl.I.DashPattern = new float[2] { patternScale, patternScale }; break;
            }

            int num = A.Length;
            List<PointF> temp = new List<PointF>(num);
            for (int i = 0; i < num; i += 1)
                temp.Add(new PointF(A[i].X, A[i].Y));

            if (temp != null)
            {
                cl.Q(temp);
                return cl;
            }
            return null;
        }

        /// <summary>
        /// Builds a BL.C segment CL into cl with one Color per entry of interpolationColors, from
        /// which HB picks the color of each point pair. Here prevent, not round, chooses round caps
        /// and joins. With a null array or fewer than two points, cl is left as it was.
        /// </summary>
        internal void SB(Arction.RenderingDefinitions.PointFloat[] A, bool C, float F, Arction.RenderingDefinitions.LinePattern pattern, int patternScale, Arction.RenderingDefinitions.LineAntialias antialias, int color, Arction.RenderingDefinitions.LineJointMitering joins, bool prevent, bool round, int[] interpolationColors, ref CL cl)
        {
            if (A == null || A.Length < 2)
                return;

            int colLength = interpolationColors.Length;

            cl = new CL((C == true) ? CL.BL.H : CL.BL.I);
            cl.I.Width = F;
            cl.I.DashStyle = DashStyle.Custom;

            if (prevent == true)
            {
                // round endcap and cornerings
                cl.I.EndCap = LineCap.Round;
                cl.I.StartCap = LineCap.Round;
                cl.I.LineJoin = LineJoin.Round;
            }
            else
            {
                cl.I.EndCap = LineCap.Flat;
                cl.I.StartCap = LineCap.Flat;
                cl.I.LineJoin = LineJoin.MiterClipped;
            }

            switch (pattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid: cl.I.DashStyle = DashStyle.Solid; break;
                case Arction.RenderingDefinitions.LinePattern.Dot: cl.I.DashPattern = new float[2] { F, F * patternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.Dash: cl.I.DashPattern = new float[2] { patternScale * 2, patternScale * 2 }; break;
                case Arction.RenderingDefinitions.LinePattern.DashDot: cl.I.DashPattern = new float[4] { patternScale * 2, patternScale, patternScale, patternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot: cl.I.DashPattern = new float[2] { patternScale, patternScale }; break;
            }

            // interpolated color per each point; this draws many separate segments of line
            cl.H = CL.BL.C;

            // The type was set to BL.C just before this, overriding the choice made from C in the
            // constructor call, so this CL is drawn as separate colored segments.
            cl.F = new List<Color>(colLength);

            // set up an interpolated color array. Use it when rendering lines. 
            for (int i = 0; i < colLength; i ++)
            {
                // color comp
                Color c = Color.FromArgb(interpolationColors[i]);
                cl.F.Add(c);
            }

            // the points
            int num = A.Length;
            List<PointF> temp = new List<PointF>(num);
            for (int i = 0; i < num; i += 1)
                temp.Add(new PointF(A[i].X, A[i].Y));

            if (temp != null)
            {
                // one list for points and one for colors
                cl.Q(temp, cl.F);
            }
        }

        /// <summary>
        /// Like SB with a LineStyle, except for colors: when pcIms holds entries, the CL becomes
        /// BL.C with one Color per entry; otherwise it gets a new pen in the style's color.
        /// </summary>
        internal CL TB(Arction.RenderingDefinitions.PointFloat[] A, bool C, Arction.WinForms.Charting.LineStyle F, bool H, int[] pcIms)
        {
            if (A == null || A.Length < 2)
                return null;

            CL cl = new CL(C ? CL.BL.H : CL.BL.I);

            cl.I.Width = F.m_fWidth;
            cl.I.DashStyle = DashStyle.Custom;
            
            if (H == true)
            {
                //round
                cl.I.EndCap = LineCap.Round;
                cl.I.StartCap = LineCap.Round;
                cl.I.LineJoin = LineJoin.Round;
            }
            else
            {
                //sharp
                cl.I.EndCap = LineCap.Flat;
                cl.I.StartCap = LineCap.Flat;
                cl.I.LineJoin = LineJoin.MiterClipped;
            }
            
            switch (F.m_enumPattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid: cl.I.DashStyle = DashStyle.Solid; break;
                case Arction.RenderingDefinitions.LinePattern.Dot: cl.I.DashPattern = new float[2] { F.m_fWidth, F.m_fWidth * F.m_iPatternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.Dash: cl.I.DashPattern = new float[2] { F.m_iPatternScale * 2, F.m_iPatternScale * 2 }; break;
                case Arction.RenderingDefinitions.LinePattern.DashDot: cl.I.DashPattern = new float[4] { F.m_iPatternScale * 2, F.m_iPatternScale, F.m_iPatternScale, F.m_iPatternScale }; break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot: cl.I.DashPattern = new float[2] { F.m_iPatternScale, F.m_iPatternScale }; break;
            }

            int num = A.Length;

            if (pcIms != null && pcIms.Length != 0)
            {
                int colLength = pcIms.Length;

                // interpolated color per each point; this draws many separate segments of line
                cl.H = CL.BL.C;

                cl.F = new List<Color>(colLength);

                // set up an interpolated color array. Use it when rendering lines. 
                for (int i = 0; i < colLength; i++)
                {
                    // color comp
                    Color c = Color.FromArgb(pcIms[i]);
                    cl.F.Add(c);
                }
            }
            else // the usual case
                cl.I = new Pen(F.m_color);

            // the points
            List<PointF> temp = new List<PointF>(num);
            for (int i = 0; i < num; i += 1)
                temp.Add(new PointF(A[i].X, A[i].Y));

            if (null != temp && null != cl.F)
            {
                // one list for points and one for colors
                cl.Q(temp, cl.F);
                return cl;
            }
            return null;
        }

        /// <summary>
        /// Fills the surface with one packed ARGB color, on the Graphics and on the helper if
        /// either exists.
        /// </summary>
        internal void UB(int A)
        {
            // just call clear, if using control data surface
            if (null != this.C)
                this.C.Clear(Color.FromArgb(A));
            if (null != F)
                F.OB(Color.FromArgb(A));
        }

        /// <summary>
        /// Builds a filled rectangle CL rotated by C degrees about its own center, with a solid
        /// brush when both colors match and a two-color linear gradient otherwise. A rectangle
        /// without positive width and height gives null. An angle that is a multiple of 360 keeps
        /// it axis-aligned as a BL.K pair of corners; any other angle gives a BL.L polygon of four
        /// rotated corners.
        /// </summary>
        internal CL VB(RectangleF A, double C, System.Drawing.Color F, System.Drawing.Color H, double I)
        {
            if ((double)A.Width<=0 || (double)A.Height<=0) return null;
            CL cl = new CL(CL.BL.L);
            cl.I = null;

            // The remainder keeps the sign, so -30 stays -30 and 390 becomes 30; -360 becomes -0,
            // which equals 0 and takes the axis-aligned branch.
            C = C % 360;

            PointFloat[] b;
            if (C % 360.0 == 0.0)
            {
                b = new PointFloat[2];
                cl.H = CL.BL.K;
                b[0] = new PointFloat(A.Location.X, A.Location.Y); // P
                b[1] = new PointFloat(A.Right, A.Bottom); // PP
                if (F != H)
                {
                    // The gradient spans the rectangle itself at an angle of -I degrees, with the
                    // ColorBlend pinning the two colors to its two ends.
                    LinearGradientBrush a = new LinearGradientBrush(A, F, H, -(float)I);
                    a.InterpolationColors = new ColorBlend(2) { Colors = new Color[2] { F, H }, Positions = new float[2] { 0.0f, 1f } };
                    cl.J = a;
                }
                else
                {
                    cl.J = new SolidBrush(F);
                }
            }
            else
            {
                b = new PointFloat[4];

                // Corners are built around the origin so the rotation turns the rectangle about
                // its own center, then shifted by the center (x1, y1). For a 100 by 50 rectangle
                // at (10,20), the unrotated corners run from (-50,-25) to (50,25) and the center
                // is (60,45).
                float p = -A.Width / 2;
                float pp = -A.Height / 2;
                float pw = A.Width / 2;
                float ph = A.Height / 2;
                C = -MathRoutines.DegreesAsRadians(C);
                
                b[0] = MathRoutines.Rotate(new PointFloat(p, pp), C);
                b[1] = MathRoutines.Rotate(new PointFloat(pw, pp), C);
                b[2] = MathRoutines.Rotate(new PointFloat(pw, ph), C);
                b[3] = MathRoutines.Rotate(new PointFloat(p, ph), C);

                // recalculate coordinates to correct place
                float x1 = A.Left + (A.Width / 2);
                float y1 = A.Top + (A.Height / 2);

                b[0].X = b[0].X + x1;
                b[0].Y = b[0].Y + y1;
                b[1].X = b[1].X + x1;
                b[1].Y = b[1].Y + y1;
                b[2].X = b[2].X + x1;
                b[2].Y = b[2].Y + y1;
                b[3].X = b[3].X + x1;
                b[3].Y = b[3].Y + y1;

                // The gradient is laid over the axis-aligned bounds of the rotated corners, where
                // xMax and yMax become the width and height of those bounds. This branch takes the
                // gradient angle from the rotation converted back to degrees rather than from I,
                // so the gradient turns with the rectangle.
                if (F != H)
                {
                    // calculate gradient area rectangle bounds
                    float xMin = Math.Min(b[0].X, b[1].X);
                    xMin = Math.Min(xMin, b[2].X);
                    xMin = Math.Min(xMin, b[3].X);
                    float xMax = Math.Max(Math.Max(Math.Max(b[0].X, b[1].X), b[2].X), b[3].X);
                    xMax = xMax - xMin;

                    float yMin = Math.Min(b[0].Y, b[1].Y);
                    yMin = Math.Min(yMin, b[2].Y);
                    yMin = Math.Min(yMin, b[3].Y);
                    float yMax = Math.Max(Math.Max(Math.Max(b[0].Y, b[1].Y), b[2].Y), b[3].Y);
                    yMax = yMax - yMin;

                    RectangleF rectangle = new RectangleF(xMin, yMin, xMax, yMax);
                    float Angle = (float)MathRoutines.RadiansAsDegrees(C);

                    LinearGradientBrush a = new LinearGradientBrush(rectangle, F, H, Angle);
                    a.InterpolationColors = new ColorBlend(2) { Colors = new Color[2] { F, H }, Positions = new float[2] { 0.0f, 1f } };
                    cl.J = a;
                }
                else
                {
                    cl.J = new SolidBrush(F);
                }
            }
            cl.Q(b);
            return cl;
        }

        internal CL VB(PointFloat A, PointFloat C, float F, float H, float I, Color J, Color K)
        {
            float x1 = (0.5f - A.X) * (float)F;
            float y1 = (A.Y - 0.5f) * (float)H;

            float xOrigin = (-F / 2.0f) + x1;
            float yOrigin = (-H / 2.0f) + y1;

            return VB(new RectangleF(xOrigin + C.X, yOrigin + C.Y, F, H), I, J, K, I);
        }

        /// <summary>
        /// Draws each text item rotated by its angle about its location: the text is placed
        /// centered on the origin, shifted by an alignment offset from the bounding box of the
        /// rotated text rectangle, and moved to the location. In the ZK.J mode it goes through F,
        /// otherwise through C. A null list draws nothing, and JC throws when neither surface
        /// exists.
        /// </summary>
        internal void WB(IEnumerable<Arction.RenderingDefinitions.BatchTextDrawItem> A)
        {
            if (A == null)
                return;

            foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in A)
            {
                // brush for string rendering
                Brush px = new SolidBrush(item.m_color);
                // need to calculate string dimensions to find out its midpoint
                SizeF textDimensions = JC(item.m_strText, Arction.RenderingEngineGDI.Core.GdiDevice.FontOf(item.m_font));
                float strSizeX = textDimensions.Width;
                float strSizeY = textDimensions.Height;
                double angle = MathRoutines.DegreesAsRadians(item.m_dAngle);
                // calculate the four corners of text rectangle
                PointFloat[] transRect = new PointFloat[4]
                {
          MathRoutines.Rotate(new PointFloat(-strSizeX / 2, -strSizeY / 2), angle),
          MathRoutines.Rotate(new PointFloat(strSizeX / 2, -strSizeY / 2), angle),
          MathRoutines.Rotate(new PointFloat(strSizeX / 2, strSizeY / 2), angle),
          MathRoutines.Rotate(new PointFloat(-strSizeX / 2, strSizeY / 2), angle)
                };

                // find max/min of these 4 coordinates
                float xMax = float.MinValue;
                float xMin = float.MaxValue;
                float yMax = float.MinValue;
                float yMin = float.MaxValue;
                int len = transRect.Length;
                for (int i = 0; i < len; i++)
                {
                    if (transRect[i].X > xMax) xMax = transRect[i].X;
                    if (transRect[i].X < xMin) xMin = transRect[i].X;
                    if (transRect[i].Y > yMax) yMax = transRect[i].Y;
                    if (transRect[i].Y < yMin) yMin = transRect[i].Y;
                }

                // decide correction/offset
                float xC = 0;
                // Near keeps an offset of 0, Center shifts by minus the box's largest coordinate
                // and Far by minus its smallest. For an unrotated text 40 wide, xMax = 20 and xMin
                // = -20, so Center moves it 20 to the left and Far 20 to the right of the Near
                // position.
                float yC = 0;

                // correct horizontally
                if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Center)
                    xC = -xMax;
                else if (item.m_enumHorizontalAlign == Arction.RenderingDefinitions.Alignment.Far)
                    xC = -xMin;

                // correct vertically
                if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Center)
                    yC = -yMax;
                else if (item.m_enumVerticalAlign == Arction.RenderingDefinitions.Alignment.Far)
                    yC = -yMin;

                // The same font is looked up again for drawing that was used for measuring above.
                Font f = Arction.RenderingEngineGDI.Core.GdiDevice.FontOf(item.m_font);

                if (O == ZK.J)
                {
                    // The helper's transform is saved before F.O, F.U and F.Q set up this item's
                    // placement, and restored after the text, so every item starts from the same
                    // base.
                    System.Drawing.Drawing2D.Matrix transform = F.XC;
                    F.O();
                    F.U((float)-item.m_dAngle);
                    F.Q(item.m_pnLocation.X + xC, item.m_pnLocation.Y + yC, MatrixOrder.Append);

                    FontStyle style = f.Style;
                    FontFamily fff = f.FontFamily;
                    Font fScaled = f;
                    bool DisposeIt = false;
                    // A scaled font is created only when DpiHelper.K.Y differs from 1 and is
                    // disposed after use; otherwise the item's own font is passed.
                    if (1.0f != DpiHelper.K.Y)
                    {
                        fScaled = new Font(f.FontFamily, f.Size * DpiHelper.K.Y, style);
                        DisposeIt = true;
                    }

                    // The family's cell ascent over its line spacing, times the font's line height
                    // at DpiHelper.O.Y, gives the ascent in drawing units, which is then divided
                    // by DpiHelper.K.Y; on this path it lowers the text's y position by that
                    // amount.
                    float height = fScaled.FontFamily.GetCellAscent(style) * fScaled.GetHeight(DpiHelper.O.Y) / fff.GetLineSpacing(style) / DpiHelper.K.Y;

                    StringFormat format = StringFormat.GenericTypographic;
                    format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    
                    F.XB(item.m_strText, fScaled, px, new PointF(-strSizeX / 2, -strSizeY / 2 + height), format);
                    
                    F.XC = transform;

                    if (DisposeIt)
                        fScaled.Dispose();
                }
                else
                {
                    // The current transform stays in effect: the rotation is prepended and the
                    // translation appended, so an existing scale or rotation applies between the
                    // item's rotation and its move to the location.
                    System.Drawing.Drawing2D.Matrix transform = C.Transform;
                    C.RotateTransform((float)-item.m_dAngle);
                    C.TranslateTransform(item.m_pnLocation.X + xC, item.m_pnLocation.Y + yC, MatrixOrder.Append);

                    PointF p = new PointF(-strSizeX / 2, -strSizeY / 2);
                    StringFormat format = StringFormat.GenericTypographic;
                    format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    // draw it in non-rotated manner, but right location
                    C.DrawString(item.m_strText, f, px, p, format);
                    C.Transform = transform;
                }
            }
        }

        /// <summary>
        /// Returns the rectangle clip last stored by YB.
        /// </summary>
        internal RectangleF XB()
        {
            return M;
        }

        /// <summary>
        /// Stores A as M and applies it. RectangleF.IsEmpty is true when the width or height is not
        /// positive, which clears the clip; any other rectangle replaces the whole clip, discarding
        /// paths that LB applied before.
        /// </summary>
        internal void YB(RectangleF A)
        {
            M = A;
            if (this.C != null)
            {
                if (M.IsEmpty)
                    this.C.ResetClip();
                else
                    this.C.SetClip(M);
            }
            else if (F != null) // SVG path
            {
                if (M.IsEmpty)
                    F.HC();
                else
                    F.EC(M);
            }
        }

        /// <summary>
        /// Fills a rectangle with one solid color through VB at angle 0 and draws it at once,
        /// disposing its brush; a rectangle without positive size yields null from VB, which HB
        /// skips.
        /// </summary>
        internal void ZB(RectangleF A, System.Drawing.Color C)
        {
            HB(VB(A, 0.0, C, C, 0.0),true);
        }

        internal Rectangle AC(RectangleF A, PointFloat C, double F, Arction.WinForms.Charting.BorderType H, float I, System.Drawing.Color J, System.Drawing.Color K)
        {
            Rectangle CBox = Rectangle.Empty;
            if (this.C == null && this.F == null) return CBox;
            
            float W = A.Width;
            float D = A.Height;

            PointF origin = new PointF(A.X + W / 2, A.Y + D / 2);

            PointF pos = new PointF(origin.X, origin.Y);
            int num = 4;
            PointF[] temp = new PointF[num];

            // anchor
            if (C.X != 0.5 || C.Y != 0.5 || (F % 90) != 0)
            {
                // Corners relative to the rotation point: with W = 100 and C.X = 0.25 the box
                // spans x from -25 to 75; with the anchor at 0.5 both branches give -50 to 50.
                temp[0].X = -C.X * W;
                temp[0].Y = -C.Y * D;

                temp[1].X = (1 - C.X) * W;
                temp[1].Y = -C.Y * D;

                temp[2].X = (1 - C.X) * W;
                temp[2].Y = (1 - C.Y) * D;

                temp[3].X = -C.X * W;
                temp[3].Y = (1 - C.Y) * D;
            }
            else
            {
                temp[0].X = -W / 2;
                temp[0].Y = -D / 2;

                temp[1].X = W / 2;
                temp[1].Y = -D / 2;

                temp[2].X = W / 2;
                temp[2].Y = D / 2;

                temp[3].X = -W / 2;
                temp[3].Y = D / 2;
            }

            PointF[] INT = null, OUT = null;

            // border 
            if (H == Arction.WinForms.Charting.BorderType.Inner && I > 0)
            {
                INT = new PointF[num];
                INT[0].X = temp[0].X + I;
                INT[0].Y = temp[0].Y + I;

                INT[1].X = temp[1].X - I;
                INT[1].Y = temp[1].Y + I;

                INT[2].X = temp[2].X - I;
                INT[2].Y = temp[2].Y - I;

                INT[3].X = temp[3].X + I;
                INT[3].Y = temp[3].Y - I;
            }
            else if (H == Arction.WinForms.Charting.BorderType.Outer && I > 0)
            {
                OUT = new PointF[num];
                OUT[0].X = temp[0].X - I;
                OUT[0].Y = temp[0].Y - I;

                OUT[1].X = temp[1].X + I;
                OUT[1].Y = temp[1].Y - I;

                OUT[2].X = temp[2].X + I;
                OUT[2].Y = temp[2].Y + I;

                OUT[3].X = temp[3].X - I;
                OUT[3].Y = temp[3].Y + I;
            }

            // Eight triangles of three vertices are needed when one band exists; without a band
            // the array is empty and the method returns before drawing.
            int BV = 0;
            if (OUT != null)
                BV += 8;
            if (INT != null)
                BV += 8;

            PointF[] tempVd = new PointF[BV * 3];

            int index = 0;

            PointF[] tempINT = null;
            PointF[] tempOUT = null;
            if (H == Arction.WinForms.Charting.BorderType.Inner && I > 0) 
            {
                tempINT = INT;
                tempOUT = temp;
            }
            else if (H == Arction.WinForms.Charting.BorderType.Outer)
            {
                tempINT = temp;
                tempOUT = OUT;
            }
            else tempINT = temp;    // when bordering is neither

            // Each side of the box adds two triangles joining two outer and two inner corners,
            // going round the sides 0-1, 1-2, 2-3 and 3-0.
            if (null != tempOUT) // inner or outer
            {
                // triangle vertices
                tempVd[index].X = tempOUT[0].X;
                tempVd[index++].Y = tempOUT[0].Y;
                tempVd[index].X = tempINT[1].X;
                tempVd[index++].Y = tempINT[1].Y;
                tempVd[index].X = tempINT[0].X;
                tempVd[index++].Y = tempINT[0].Y;

                tempVd[index].X = tempOUT[0].X;
                tempVd[index++].Y = tempOUT[0].Y;
                tempVd[index].X = tempOUT[1].X;
                tempVd[index++].Y = tempOUT[1].Y;
                tempVd[index].X = tempINT[1].X;
                tempVd[index++].Y = tempINT[1].Y;

                tempVd[index].X = tempINT[1].X;
                tempVd[index++].Y = tempINT[1].Y;
                tempVd[index].X = tempOUT[1].X;
                tempVd[index++].Y = tempOUT[1].Y;
                tempVd[index].X = tempINT[2].X;
                tempVd[index++].Y = tempINT[2].Y;

                tempVd[index].X = tempOUT[1].X;
                tempVd[index++].Y = tempOUT[1].Y;
                tempVd[index].X = tempOUT[2].X;
                tempVd[index++].Y = tempOUT[2].Y;
                tempVd[index].X = tempINT[2].X;
                tempVd[index++].Y = tempINT[2].Y;

                tempVd[index].X = tempOUT[2].X;
                tempVd[index++].Y = tempOUT[2].Y;
                tempVd[index].X = tempINT[3].X;
                tempVd[index++].Y = tempINT[3].Y;
                tempVd[index].X = tempINT[2].X;
                tempVd[index++].Y = tempINT[2].Y;

                tempVd[index].X = tempOUT[2].X;
                tempVd[index++].Y = tempOUT[2].Y;
                tempVd[index].X = tempOUT[3].X;
                tempVd[index++].Y = tempOUT[3].Y;
                tempVd[index].X = tempINT[3].X;
                tempVd[index++].Y = tempINT[3].Y;

                tempVd[index].X = tempOUT[3].X;
                tempVd[index++].Y = tempOUT[3].Y;
                tempVd[index].X = tempINT[0].X;
                tempVd[index++].Y = tempINT[0].Y;
                tempVd[index].X = tempINT[3].X;
                tempVd[index++].Y = tempINT[3].Y;

                tempVd[index].X = tempOUT[3].X;
                tempVd[index++].Y = tempOUT[3].Y;
                tempVd[index].X = tempOUT[0].X;
                tempVd[index++].Y = tempOUT[0].Y;
                tempVd[index].X = tempINT[0].X;
                tempVd[index++].Y = tempINT[0].Y;
            }

            if (0 == tempVd.Length)
                return CBox;

            // The triangles are drawn under a rotation by -F and a move to the box center, added
            // to the current transform, which is restored afterwards.
            if (O == ZK.J)
            {
                System.Drawing.Drawing2D.Matrix transform = this.F.XC;
                this.F.U((float)-F);
                this.F.Q(pos.X, pos.Y, MatrixOrder.Append);

                this.HB(GC(tempVd, J, true),true);

                this.F.XC = transform;
            }
            else
            {
                System.Drawing.Drawing2D.Matrix transform = this.C.Transform;
                this.C.RotateTransform((float)-F);
                this.C.TranslateTransform(pos.X, pos.Y, MatrixOrder.Append);

                this.HB(GC(tempVd, J, true),true);

                this.C.Transform = transform;
            }
            return CBox;
        }

        /// <summary>
        /// Builds a CL that draws markers of shape C.P at every point of A, with the style's colors
        /// unless withColor and a non-empty colors array select per-point colors for one target.
        /// Circles, rectangles and triangles are built from geometry, with a ring of border
        /// triangles when C.M is positive; hollow and default shapes come from the engine's cursor
        /// outlines; crosses and flags from its triangulation; bitmaps keep their image for HB; any
        /// other shape becomes a plain ellipse.
        /// </summary>
        internal CL BC(Arction.RenderingDefinitions.PointFloat[] A, IE C, Arction.RenderingDefinitions.PointColoringTarget withColor = Arction.RenderingDefinitions.PointColoringTarget.Nothing, int[] colors = null)
        {
            CL cl = new CL(CL.BL.A);
            cl.J = new SolidBrush(C.F);
            Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color> fillColors = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)C.F;
            Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color> borderColors = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)C.O;
            
            bool boolIsOutlineColors = false;
            
            // Per-point colors apply only when a target is chosen and the array has entries; the
            // ints are converted in parallel, each task writing its own index.
            bool boolColorByColorarray = withColor != Arction.RenderingDefinitions.PointColoringTarget.Nothing && colors != null && colors.Length != 0;
            
            if (boolColorByColorarray)
            {
                Color[] convertedColors = new Color[colors.Length];
                Parallel.For(0, colors.Length, NE.I, i => { convertedColors[i] = Color.FromArgb(colors[i]); });
                
                // In the circle, rectangle and triangle branches, Fill replaces the fill colors
                // and Everything the border colors; other targets leave both as they were.
                switch (withColor)
                {
                    case Arction.RenderingDefinitions.PointColoringTarget.Fill:
                        fillColors = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)convertedColors;
                        break;
                    case Arction.RenderingDefinitions.PointColoringTarget.Everything:
                        borderColors = (Arction.RenderingDefinitions.SingleItemArrayConverter<System.Drawing.Color>)convertedColors;
                        break;
                }
            }
            
            if (C.P == Arction.RenderingDefinitions.Shape.Circle)
            {
                float outerRadius = C.M;
                
                // Without a border the circle is left to HB's ellipse drawing: the CL keeps its
                // BL.A type, with the style's A and C as the ellipse size.
                if (outerRadius <= 0.0f)
                {
                    // simple circle, no border
                    cl.M = C.A;
                    cl.O = C.C;
                    cl.Q(A, (Color[])fillColors);
                }
                else
                {
                    // circle with border: create the triangles forming a ring and the inner circle
                    cl.H = CL.BL.J;
                    // With a border, the engine triangulates a ring for every point and then the
                    // inner disc; both are added as triangles with a color on each vertex.
                    int num = A.Length;
                    Arction.RenderingDefinitions.PointFloat[] center = new Arction.RenderingDefinitions.PointFloat[num];
                    
                    for (int i = 0; i < num; i++)
                    {
                        center[i].X = A[i].X;
                        center[i].Y = A[i].Y;
                    }
                    
                    SharpDX.Vector2[] sectorVectors;
                    Arction.RenderingDefinitions.PointFloat[] array = Arction.RenderingEngine.Tools.TriangulateSector(center, C.A, C.C, C.J, fillColors[0].ToArgb(), outerRadius, out sectorVectors);

                    int totalVertices = array.Length;

                    Arction.RenderingDefinitions.PointFloat[] vertex = new Arction.RenderingDefinitions.PointFloat[3];
                    // COLOR_SIZE is the number of triangles per point, so the color changes at
                    // each point's first triangle. With 2 points and 72 vertices it is 12:
                    // triangles 0-11 take borderColors[0] and 12-23 borderColors[1].
                    int COLOR_SIZE = totalVertices / num / 3;

                    Color[] CVssq = new Color[3];
                    for (int i = 0; i < totalVertices / 3; i++)
                    {
                        if (0 == i % COLOR_SIZE)
                            CVssq[0] = CVssq[1] = CVssq[2] = borderColors[i / COLOR_SIZE];

                        vertex[0].X = array[i * 3].X;
                        vertex[0].Y = array[i * 3].Y;
                        vertex[1].X = array[i * 3 + 1].X;
                        vertex[1].Y = array[i * 3 + 1].Y;
                        vertex[2].X = array[i * 3 + 2].X;
                        vertex[2].Y = array[i * 3 + 2].Y;
                        cl.Q(vertex, CVssq);
                    }

                    // inner circle
                    Arction.RenderingDefinitions.PointFloatColored[] verticesj = Arction.RenderingEngine.Tools.TriangulateCircleList(center, C.A, C.C, C.J, C.F.ToArgb(), C.H.ToArgb(), outerRadius, C.L, sectorVectors);

                    totalVertices = verticesj.Length;
                    COLOR_SIZE = totalVertices / num / 3;
                    for (int i = 0; i < totalVertices / 3; i++)
                    {
                        if (0 == i % COLOR_SIZE)
                            CVssq[0] = CVssq[1] = CVssq[2] = fillColors[i / COLOR_SIZE];

                        vertex[0].X = verticesj[i * 3].X;
                        vertex[0].Y = verticesj[i * 3].Y;
                        vertex[1].X = verticesj[i * 3 + 1].X;
                        vertex[1].Y = verticesj[i * 3 + 1].Y;
                        vertex[2].X = verticesj[i * 3 + 2].X;
                        vertex[2].Y = verticesj[i * 3 + 2].Y;

                        cl.Q(vertex, CVssq);
                    }
                }
            }
            else if (C.P == Arction.RenderingDefinitions.Shape.Rectangle)
            {
                // An angle that is a multiple of 360 uses axis-aligned BL.K rectangles in integer
                // coordinates: one fill rectangle, plus four border strips when the border is
                // positive.
                if (C.J % 360 == 0)
                {
                    cl.H = CL.BL.K;
                    int num = A.Length;
                    float width = C.A / 2;
                    float height = C.C / 2;
                    int border = (int)C.M;
                    for (int i = 0; i < num; i++)
                    {
                        // For a 10 by 6 marker at (50,50) with border 2: x = 43, y = 45, w = 57
                        // and h = 55, which are the right and bottom edges, so ww = 14 and hh =
                        // 10. The fill is at (45,47) sized 10 by 6, the top strip at (43,45) 14 by
                        // 2, the right at (55,47) 2 by 6, the bottom at (43,53) 14 by 2 and the
                        // left at (43,47) 2 by 6.
                        int x = (int)(A[i].X - width - border);
                        int y = (int)(A[i].Y - height - border);
                        int w = (int)(x + width * 2 + border * 2);
                        int h = (int)(y + height * 2 + border * 2);

                        int ww = w - x;
                        int hh = h - y;

                        // fill rect
                        RectangleF rect = new RectangleF(x + border, y + border, w - x - border * 2, h - y - border * 2);
                        PointFloat[] temp = new PointFloat[2] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) };
                        Color[] inside = new Color[2] { fillColors[i], fillColors[i] };
                        cl.Q(temp, inside);

                        // four rectangles for border
                        if (0 < border)
                        {
                            inside[0] = borderColors[i];
                            inside[1] = borderColors[i];

                            rect.X = x;
                            rect.Y = y;
                            rect.Width = ww;
                            rect.Height = border;
                            temp = new PointFloat[2] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) };
                            cl.Q(temp, inside);

                            rect.X = w - border;
                            rect.Y = y + border;
                            rect.Width = border;
                            rect.Height = hh - border * 2;
                            temp = new PointFloat[2] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) };
                            cl.Q(temp, inside);

                            rect.X = x;
                            rect.Y = h - border;
                            rect.Width = ww;
                            rect.Height = border;
                            temp = new PointFloat[2] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) };
                            cl.Q(temp, inside);

                            rect.X = x;
                            rect.Y = y + border;
                            rect.Width = border;
                            rect.Height = hh - border * 2;
                            temp = new PointFloat[2] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) };
                            cl.Q(temp, inside);
                        }
                    }
                }
                else 
                {
                    // Rotated rectangles become BL.M polygons of four points each (P = 4), the
                    // border as four further quads per point.
                    cl.H = CL.BL.M;
                    int num = A.Length;
                    float width = C.A / 2;
                    float height = C.C / 2;
                    float border = C.M;

                    double fVd = MathRoutines.DegreesAsRadians(-(C.J));
                    // inner corners, outer corners and side points of the border
                    PointFloat[] tempss = new PointFloat[]
                    {
                MathRoutines.Rotate(new PointFloat(-width, -height), fVd),
                MathRoutines.Rotate(new PointFloat(width, -height), fVd),
                MathRoutines.Rotate(new PointFloat(width, height), fVd),
                MathRoutines.Rotate(new PointFloat(-width, height), fVd),

                MathRoutines.Rotate(new PointFloat(-width-border, -height-border), fVd),
                MathRoutines.Rotate(new PointFloat(width+border, -height-border), fVd),
                MathRoutines.Rotate(new PointFloat(width+border, height+border), fVd),
                MathRoutines.Rotate(new PointFloat(-width-border, height+border), fVd),

                MathRoutines.Rotate(new PointFloat(-width-border, -height), fVd),
                MathRoutines.Rotate(new PointFloat(width+border, -height), fVd),
                MathRoutines.Rotate(new PointFloat(width+border, height), fVd),
                MathRoutines.Rotate(new PointFloat(-width-border, height), fVd)
                    };

                    // four border quads: top, right, bottom, left
                    int[] borderIndices = new int[16] { 4, 5, 9, 8, 1, 9, 10, 2, 11, 10, 6, 7, 8, 0, 3, 11 };

                    // In tempss, 0-3 are the inner corners, 4-7 the outer corners and 8-11 points
                    // on the outer sides level with the inner top and bottom. The index list gives
                    // quads 4-5-9-8, 1-9-10-2, 11-10-6-7 and 8-0-3-11, so the top and bottom quads
                    // span the full outer width and the side quads fill between them.
                    PointFloat[] vertext = new PointFloat[16];
                    Color[] CVssq = new Color[16];
                    Color[] inside = new Color[4];
                    cl.P = 4;
                    PointFloat[] rect = new PointFloat[4];

                    for (int i = 0; i < num; i++)
                    {
                        // Colors are refreshed per point only with per-point colors; otherwise the
                        // first point's colors are reused for every point.
                        if (boolColorByColorarray || 0 == i)
                        {
                            inside = new Color[4] { fillColors[i], fillColors[i], fillColors[i], fillColors[i] };

                            for (int j = 0; j < 16; j++)
                                CVssq[j] = borderColors[i];
                        }

                        // take inner quad
                        for (int j = 0; j < 4; j++)
                        {
                            rect[j].X = A[i].X + tempss[j].X;
                            rect[j].Y = A[i].Y + tempss[j].Y;
                        }

                        // fill the interior region
                        if (border <= 0)
                        {
                            cl.Q(rect);
                        }
                        else
                        {
                            cl.Q(rect, inside);

                            for (int j = 0; j < 16; j++)
                            {
                                vertext[j].X = A[i].X + tempss[borderIndices[j]].X;
                                vertext[j].Y = A[i].Y + tempss[borderIndices[j]].Y;
                            }

                            cl.Q(vertext, CVssq);
                        }
                    }
                }
            }
            else if (C.P == Arction.RenderingDefinitions.Shape.Triangle)
            {
                // Triangles become a BL.J triangle list with a color on each vertex.
                cl.H = CL.BL.J;
                int num = A.Length;

                // Without a border, an isosceles triangle with base C.A and height C.C is rotated
                // by -C.J degrees: before rotation its apex is at (0, -C.C/2) and its base corners
                // at (±C.A/2, C.C/2).
                if (C.M <= 0)
                {
                    // rotating isosceles triangle
                    float width = C.A / 2;
                    float azimuth = C.C / 2;
                    double fVd = MathRoutines.DegreesAsRadians(-(C.J));
                    PointFloat left = MathRoutines.Rotate(new PointFloat(-width, azimuth), fVd);
                    PointFloat mid = MathRoutines.Rotate(new PointFloat(0, -azimuth), fVd);
                    PointFloat right = MathRoutines.Rotate(new PointFloat(width, azimuth), fVd);

                    for (int i = 0; i < num; i++)
                    {
                        PointFloat[] temp = new PointFloat[3] { new PointFloat(A[i].X + left.X, A[i].Y + left.Y), new PointFloat(A[i].X + mid.X, A[i].Y + mid.Y), new PointFloat(A[i].X + right.X, A[i].Y + right.Y) };
                        Color[] CVssq = new Color[3] { fillColors[i], fillColors[i], fillColors[i] };
                        cl.Q(temp, CVssq);
                    }
                }
                else
                {
                    // With a border, the corners start from (0,-1), are turned in steps of 120
                    // degrees, scaled by the marker size times f for the inner triangle and by the
                    // size plus twice the border times f for the outer one, and then rotated by
                    // -C.J degrees.
                    int cornerCount = 3;

                    SharpDX.Vector2 p = new SharpDX.Vector2(0f, -1);
                    float border = C.M;

                    float f = 0.63661975f;

                    SharpDX.Matrix mouter = SharpDX.Matrix.Scaling((C.A + border * 2) * f, (C.C + border * 2) * f, 0f);
                    SharpDX.Matrix minner = SharpDX.Matrix.Scaling((C.A) * f, (C.C) * f, 0f);
                    SharpDX.Matrix mcentric = SharpDX.Matrix.RotationZ(-C.J * (float)Math.PI / 180f);
                    
                    // outer and inner corners around the center
                    SharpDX.Vector2[] windowO = new SharpDX.Vector2[cornerCount];
                    SharpDX.Vector2[] windowI = new SharpDX.Vector2[cornerCount];
                    
                    for (int i = 0; i < cornerCount; i++)
                    {
                        // Corner i is the start point turned by (i + 1) times 120 degrees, so the
                        // three corners lie at 120, 240 and 360 degrees from it.
                        SharpDX.Matrix m = SharpDX.Matrix.RotationZ((i + 1) * 2f * (float)Math.PI / cornerCount);

                        windowO[i] = SharpDX.Vector2.TransformCoordinate(p, m);
                        windowO[i] = SharpDX.Vector2.TransformCoordinate(windowO[i], mouter * mcentric);

                        windowI[i] = SharpDX.Vector2.TransformCoordinate(p, m);
                        windowI[i] = SharpDX.Vector2.TransformCoordinate(windowI[i], minner * mcentric);
                    }

                    // border triangles; 0..2 are outer corners, 3..5 inner corners
                    int[] ringIndices = new int[18] { 0, 4, 3, 0, 1, 4, 0, 3, 5, 0, 5, 2, 5, 4, 1, 5, 1, 2 };

                    // In the ring index list 0-2 stand for outer corners and 3-5 for inner ones;
                    // its six triangles cover the band between the two triangles.
                    Color[] inside = new Color[3];
                    Color[] vertext = new Color[18];
                    PointFloat[] temp = new PointFloat[3];
                    PointFloat[] tempINT = new PointFloat[18];

                    for (int i = 0; i < num; i++)
                    {
                        // color selection
                        if (boolColorByColorarray || 0 == i)
                        {
                            inside[0] = inside[1] = inside[2] = fillColors[i];
                            for (int j = 0; j < 18; j++)
                                vertext[j] = borderColors[i];
                        }

                        // inner tri
                        for (int j = 0; j < 3; j++)
                        {
                            temp[j].X = A[i].X + windowI[j].X;
                            temp[j].Y = A[i].Y + windowI[j].Y;
                        }
                        if (border <= 0)
                        {
                            cl.Q(temp);
                        }
                        else
                        {
                            cl.Q(temp, inside);

                            // six outer triangles
                            for (int j = 0; j < 18; j++)
                            {
                                int corner = ringIndices[j];
                                SharpDX.Vector2 v = corner < 3 ? windowO[corner] : windowI[corner - 3];
                                tempINT[j].X = A[i].X + v.X;
                                tempINT[j].Y = A[i].Y + v.Y;
                            }

                            cl.Q(tempINT, vertext);
                        }
                    }
                }
            }
            else /* other point shapes */
            {
                // A single fill color also becomes the brush for HB's ellipse path.
                if (!fillColors.IsArray)
                    cl.J = new SolidBrush((Color)fillColors);

                Arction.RenderingDefinitions.PointFloatColored[] verticesj = null;

                int num = A.Length;
                Arction.RenderingDefinitions.PointFloat[] center = new Arction.RenderingDefinitions.PointFloat[num];

                for (int i = 0; i < num; i++)
                {
                    center[i].X = A[i].X;
                    center[i].Y = A[i].Y;
                }

                // The four color sets are packed as ARGB arrays; per-point colors, when given,
                // replace the one chosen by the target.
                Arction.RenderingDefinitions.ArgbColorArray fillArr = (Arction.RenderingDefinitions.ArgbColorArray)C.F.ToArgb();
                Arction.RenderingDefinitions.ArgbColorArray strokeArr = (Arction.RenderingDefinitions.ArgbColorArray)C.H.ToArgb();
                Arction.RenderingDefinitions.ArgbColorArray haloArr = (Arction.RenderingDefinitions.ArgbColorArray)C.I.ToArgb();
                Arction.RenderingDefinitions.ArgbColorArray shadowArr = (Arction.RenderingDefinitions.ArgbColorArray)C.O.ToArgb();

                if (boolColorByColorarray)
                {
                    switch (withColor)
                    {
                        case Arction.RenderingDefinitions.PointColoringTarget.Fill:
                            fillArr = (Arction.RenderingDefinitions.ArgbColorArray)colors;
                            break;
                        case Arction.RenderingDefinitions.PointColoringTarget.Outline:
                            strokeArr = (Arction.RenderingDefinitions.ArgbColorArray)colors;
                            break;
                        case Arction.RenderingDefinitions.PointColoringTarget.Halo:
                            haloArr = (Arction.RenderingDefinitions.ArgbColorArray)colors;
                            break;
                        case Arction.RenderingDefinitions.PointColoringTarget.Everything:
                            shadowArr = (Arction.RenderingDefinitions.ArgbColorArray)colors;
                            break;
                    }
                }
                
                if (C.P == Arction.RenderingDefinitions.Shape.Cross)
                {
                    verticesj = Arction.RenderingEngine.Tools.TriangulateCrossList(center, C.A, C.C, C.J, fillArr, strokeArr, shadowArr, C.M, C.L);
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.CrossAim)
                {
                    verticesj = Arction.RenderingEngine.Tools.TriangulateCrossAimList(center, C.A, C.C, C.J, fillArr, strokeArr, shadowArr, C.M, C.L);
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.Flag || C.P == Arction.RenderingDefinitions.Shape.FlagLightning)
                {
                    verticesj = Arction.RenderingEngine.Tools.TriangulateFlagList(center, C.A, C.C, C.J, fillArr, strokeArr, haloArr, shadowArr, C.M, C.BB, C.P, C.L);
                }
                else if (C.P == default(Arction.RenderingDefinitions.Shape))
                {
                    // The default shape and the hollow shapes are built as segment lists from the
                    // engine's cursor outlines; only these may be recolored per vertex by CC
                    // below.
                    WC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.HollowBasic)
                {
                    TC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.HollowHarmonic)
                {
                    SC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.HollowActiveSideband)
                {
                    RC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.HollowSideband)
                {
                    QC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.HollowTailedActive)
                {
                    VC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.HollowTailed)
                {
                    UC(A, C, cl);
                    boolIsOutlineColors = true;
                }
                else if (C.P == Arction.RenderingDefinitions.Shape.Bitmap)
                {
                    // Without an image a warning goes to the chart, when there is one, and the CL
                    // comes back with no points, which HB skips.
                    if (null == C.Q)
                    {
                        if (null != T) // for image data preview
                            T.GJC(
Arction.RenderingDefinitions.MessageSeverity.Warning
                                , Arction.WinForms.Charting.MessageType.InvalidPropertySetting
                                , this
                                , "Bitmap image has not been defined."
                                , new System.Diagnostics.StackTrace().ToString()
                                , false
                                , null
                            );
                        
                        return cl; // no shape
                    }

                    cl.H = CL.BL.O;
                    // The image is converted to 32-bit ARGB once here; HB then draws it at every
                    // point with size C.A by C.C and rotation -C.J.
                    cl.K = ChartTools.ConvertImageToFormat32bppArgb(C.Q);
                    cl.L = C.J;
                    cl.M = C.A;
                    cl.O = C.C;
                    cl.Q(A);
                }
                else
                {
                    // The remaining shapes return at once as plain BL.A ellipses, skipping the
                    // recoloring and triangle steps below.
                    cl.H = CL.BL.A;
                    cl.M = C.A;
                    cl.O = C.C;
                    if (fillColors.IsArray)
                        cl.Q(A, (Color[])fillColors);
                    else
                        cl.Q(A);

                    return cl;
                }

                // Only the outline shapes, and only with per-point fill colors, get one color per
                // vertex through CC.
                if (null != cl & boolIsOutlineColors && withColor == Arction.RenderingDefinitions.PointColoringTarget.Fill && colors != null && colors.Length != 0)
                {
                    // vertices are differently colored
                    CC(ref cl, num, fillArr);
                }

                // Cross, cross-aim and flag shapes carry a color in each vertex and are added as
                // one triangle list.
                if (null != verticesj)
                {
                    cl.H = CL.BL.J;
                    int totalVertices = verticesj.Length;

                    Arction.RenderingDefinitions.PointFloat[] tempss = new Arction.RenderingDefinitions.PointFloat[totalVertices];
                    Color[] vertexColors = new Color[totalVertices];
                    for (int j = 0; j < totalVertices; j++)
                    {
                        tempss[j].X = verticesj[j].X;
                        tempss[j].Y = verticesj[j].Y;
                        vertexColors[j] = Color.FromArgb(verticesj[j].Color);
                    }

                    cl.Q(tempss, vertexColors);
                }
            }

            return cl;
        }

        /// <summary>
        /// Gives each vertex the color of the point it belongs to, splitting the vertices evenly
        /// over the C points: with 12 vertices and 3 points, vertices 0-3 take F[0], 4-7 F[1] and
        /// 8-11 F[2].
        /// </summary>
        private void CC (ref CL A, int C, Arction.RenderingDefinitions.ArgbColorArray F)
        {
            int count = A.A.Count;
            int num = C;
            int verticesPerPoint = count / num;
            List<Color> temp = new List<Color>(count);

            for (int i = 0; i < count; i++)
                temp.Add(Color.FromArgb(F[i / verticesPerPoint]));
            A.C = temp;
        }

        /// <summary>
        /// Builds one BL.K CL with a rectangle for each entry of A, all filled with color C.
        /// </summary>
        internal CL DC(RectangleF[] A, System.Drawing.Color C, System.Drawing.Color F, Arction.WinForms.Charting.Direction H, float I, System.Drawing.Color J)
        {
            CL cl = new CL(CL.BL.K);
            cl.J = new SolidBrush(C);
            int length = A.Length;
            for (int i = 0; i < length; i++)
            {
                RectangleF rect = A[i];

                PointFloat[] temp = new PointFloat[2] { new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Bottom) };
                cl.Q(temp);
            }
            return cl;
        }

        /// <summary>
        /// Draws one string rotated by -J degrees about point C, with F as its anchor in fractions
        /// of the measured size. For a 40 by 10 text, F = (0.5,0.5) gives P1 = (-20,-5), centering
        /// it on C, and F = (1,0) gives (-40,0), putting C at its top right corner.
        /// </summary>
        internal void EC(string A, Arction.RenderingDefinitions.PointFloat C, Arction.RenderingDefinitions.PointFloat F, System.Drawing.Font H, System.Drawing.Color I, double J, ref System.Drawing.RectangleF K)
        {
            SizeF size = JC(A, H);
            float x2 = C.X;
            float y2 = C.Y;
            float w1 = size.Width;
            float h1 = size.Height;
            PointF P1 = new PointF(MathRoutines.RoundToInt(-F.X * w1), MathRoutines.RoundToInt(-F.Y * h1));
            Brush k = new SolidBrush(I);
            Font FontRef = H;

            if (O == ZK.J)
            {
                System.Drawing.Drawing2D.Matrix transform = this.F.XC;
                this.F.U((float)-J);
                this.F.Q(x2, y2, MatrixOrder.Append);

                FontStyle style = FontRef.Style;
                FontFamily fff = FontRef.FontFamily;
                Font fScaled = FontRef;
                bool DisposeIt = false;
                if (1.0f != DpiHelper.K.Y)
                {
                    fScaled = new Font(FontRef.FontFamily, FontRef.Size * DpiHelper.K.Y, style);
                    DisposeIt = true;
                }

                // On this path the text is lowered by the font's ascent, computed as in WB.
                float height = fScaled.FontFamily.GetCellAscent(style) * fScaled.GetHeight(DpiHelper.O.Y) / fff.GetLineSpacing(style) / DpiHelper.K.Y;
                P1.Y += height;

                StringFormat format = StringFormat.GenericTypographic;
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

                this.F.XB(A, fScaled, k, P1, format);

                this.F.XC = transform;

                if (DisposeIt)
                    fScaled.Dispose();
            }
            else
            {
                System.Drawing.Drawing2D.Matrix transform = this.C.Transform;
                this.C.RotateTransform((float)-J);
                this.C.TranslateTransform(x2, y2, MatrixOrder.Append);

                StringFormat format = StringFormat.GenericTypographic;
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                this.C.DrawString(A, FontRef, k, P1, format);
                this.C.Transform = transform;
            }
        }

        internal List<CL> FC(Arction.RenderingDefinitions.DrawColumnForArea[] A, float C, float F, bool H, bool I, System.Drawing.Color J, System.Drawing.Color K, out List<CL> L)
        {
            L = new List<CL>();
            if (A.Length < 1)
            {
                return null;
            }
            List<CL> firstList = new List<CL>((A.Length - 1) * 2);
            List<CL> secondList = new List<CL>((A.Length - 1) * 2);
            Arction.RenderingDefinitions.PointFloat[] quad = new Arction.RenderingDefinitions.PointFloat[6];
            Arction.RenderingDefinitions.PointFloat[] triangle = new Arction.RenderingDefinitions.PointFloat[3];
            int length = A.Length - 1;
            if (I)
                K = J = System.Drawing.Color.White;
            for (int i = 0; i < length; i++)
            {
                float highMin0 = A[i].fHighMinY;
                float highMax0 = A[i].fHighMaxY;
                float lowMin0 = A[i].fLowMinY;
                float lowMax0 = A[i].fLowMaxY;
                float highMin1 = A[i + 1].fHighMinY;
                float highMax1 = A[i + 1].fHighMaxY;
                float lowMin1 = A[i + 1].fLowMinY;
                float lowMax1 = A[i + 1].fLowMaxY;
                // H reverses the pair: the values of the two columns are swapped, and the x
                // positions below are swapped with a half-unit shift.
                if (H)
                {
                    float swap = highMin0;
                    highMin0 = highMin1;
                    highMin1 = swap;
                    swap = highMax0;
                    highMax0 = highMax1;
                    highMax1 = swap;
                    swap = lowMin0;
                    lowMin0 = lowMin1;
                    lowMin1 = swap;
                    swap = lowMax0;
                    lowMax0 = lowMax1;
                    lowMax1 = swap;
                }
                // min0 and max0 become the extremes of column i's four values and min1 and max1
                // those of column i+1, so every shape covers the full vertical span at both ends.
                float min0 = lowMin0;
                float max0 = lowMax0;
                float min1 = highMin1;
                float max1 = highMax1;
                if (lowMax0 < min0)
                    min0 = lowMax0;
                if (highMin0 < min0)
                    min0 = highMin0;
                if (highMax0 < min0)
                    min0 = highMax0;
                if (max0 < lowMin0)
                    max0 = lowMin0;
                if (max0 < highMin0)
                    max0 = highMin0;
                if (max0 < highMax0)
                    max0 = highMax0;
                if (lowMax1 < min1)
                    min1 = lowMax1;
                if (lowMin1 < min1)
                    min1 = lowMin1;
                if (highMax1 < min1)
                    min1 = highMax1;
                if (max1 < lowMax1)
                    max1 = lowMax1;
                if (max1 < lowMin1)
                    max1 = lowMin1;
                if (max1 < highMin1)
                    max1 = highMin1;
                float x0 = A[i].iX;
                float x1 = A[i + 1].iX;
                // With iX values 10 and 11 and H set, x0 and x1 both become 10.5, so the equality
                // check below widens x1 to 11.
                if (H)
                {
                    float swap = x0;
                    x0 = x1 - 0.5f;
                    x1 = swap + 0.5f;
                }
                if (x1 == x0)
                    x1 += 0.5f;
                // Truncation affects only the comparisons that follow; the corners use the min and
                // max values found before it.
                highMin0 = (int)highMin0;
                lowMin0 = (int)lowMin0;
                lowMin1 = (int)lowMin1;
                highMin1 = (int)highMin1;
                // When highMin is at most lowMin at both columns the whole quad goes to the J
                // list; when lowMin is less than highMin at both, it goes to the K list.
                if (highMin0 <= lowMin0 && highMin1 <= lowMin1)
                {
                    quad[0] = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    quad[1] = new Arction.RenderingDefinitions.PointFloat(x0, max0);
                    quad[2] = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    quad[3] = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    quad[4] = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    quad[5] = new Arction.RenderingDefinitions.PointFloat(x1, min1);
                    firstList.Add(this.GC(quad, J, false));
                }
                else if (lowMin0 < highMin0 && lowMin1 < highMin1)
                {
                    quad[0] = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    quad[1] = new Arction.RenderingDefinitions.PointFloat(x0, max0);
                    quad[2] = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    quad[3] = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    quad[4] = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    quad[5] = new Arction.RenderingDefinitions.PointFloat(x1, min1);
                    secondList.Add(this.GC(quad, K, false));
                }
                else if (highMin0 < lowMin0 && lowMin1 < highMin1)
                {
                    // The order flips between the columns: the split point is the Out that
                    // MathRoutines.BB gives for the diagonals bottom0-top1 and top0-bottom1, or,
                    // when it returns false, x0 at the average of the four extremes. The left
                    // triangle goes to J and the right one to K.
                    Arction.RenderingDefinitions.PointFloat bottom0 = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    Arction.RenderingDefinitions.PointFloat top0 = new Arction.RenderingDefinitions.PointFloat(x0, max0);
                    Arction.RenderingDefinitions.PointFloat bottom1 = new Arction.RenderingDefinitions.PointFloat(x1, min1);
                    Arction.RenderingDefinitions.PointFloat top1 = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    Arction.RenderingDefinitions.PointFloat Out;
                    if (!MathRoutines.BB(bottom0, top1, top0, bottom1, out Out))
                    {
                        float average = (min0 + max0 + min1 + max1) / 4f;
                        Out = new Arction.RenderingDefinitions.PointFloat(x0, average);
                    }
                    triangle[0] = bottom0;
                    triangle[1] = top0;
                    triangle[2] = Out;
                    firstList.Add(this.GC(triangle, J, false));
                    triangle[0] = Out;
                    triangle[1] = top1;
                    triangle[2] = bottom1;
                    secondList.Add(this.GC(triangle, K, false));
                }
                else if (highMin0 == lowMin0)
                {
                    // Equal at column i: one triangle from (x0, min0) to column i+1, colored by
                    // the order at column i+1.
                    triangle[0] = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    triangle[1] = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    triangle[2] = new Arction.RenderingDefinitions.PointFloat(x1, min1);
                    if (lowMin1 < highMin1)
                        secondList.Add(this.GC(triangle, K, false));
                    else
                        firstList.Add(this.GC(triangle, J, false));
                }
                else if (lowMin1 == highMin1)
                {
                    // Equal at column i+1: one triangle from column i's span to (x1, min1),
                    // colored by the order at column i.
                    triangle[0] = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    triangle[1] = new Arction.RenderingDefinitions.PointFloat(x0, max0);
                    triangle[2] = new Arction.RenderingDefinitions.PointFloat(x1, min1);
                    if (highMin0 < lowMin0)
                        firstList.Add(this.GC(triangle, J, false));
                    else
                        secondList.Add(this.GC(triangle, K, false));
                }
                else
                {
                    // The order flips the other way: the left triangle goes to K and the right to
                    // J; when MathRoutines.BB returns false, only one triangle from column i's
                    // span to bottom1 is added, in K.
                    Arction.RenderingDefinitions.PointFloat bottom0 = new Arction.RenderingDefinitions.PointFloat(x0, min0);
                    Arction.RenderingDefinitions.PointFloat top0 = new Arction.RenderingDefinitions.PointFloat(x0, max0);
                    Arction.RenderingDefinitions.PointFloat bottom1 = new Arction.RenderingDefinitions.PointFloat(x1, min1);
                    Arction.RenderingDefinitions.PointFloat top1 = new Arction.RenderingDefinitions.PointFloat(x1, max1);
                    Arction.RenderingDefinitions.PointFloat Out;
                    if (MathRoutines.BB(bottom0, top1, top0, bottom1, out Out))
                    {
                        triangle[0] = bottom0;
                        triangle[1] = top0;
                        triangle[2] = Out;
                        secondList.Add(this.GC(triangle, K, false));
                        triangle[0] = Out;
                        triangle[1] = top1;
                        triangle[2] = bottom1;
                        firstList.Add(this.GC(triangle, J, false));
                    }
                    else
                    {
                        triangle[0] = bottom0;
                        triangle[1] = top0;
                        triangle[2] = bottom1;
                        secondList.Add(this.GC(triangle, K, false));
                    }
                }
            }
            // L receives the K list only when it has entries; otherwise it stays empty.
            if (0 < secondList.Count)
                L = secondList;
            else
                L.Clear();
            return firstList;
        }

        /// <summary>
        /// Wraps points in a BL.J triangle list with one solid brush and no pen; HB fills each
        /// three points as one triangle.
        /// </summary>
        internal CL GC(System.Drawing.PointF[] A, System.Drawing.Color C, bool F)
        {
            CL cl = new CL(CL.BL.J);
            cl.J = new SolidBrush(C);
            cl.I = null;
            cl.Q(A);

            return cl;
        }

        internal CL GC(Arction.RenderingDefinitions.PointFloat[] A, System.Drawing.Color C, bool F)
        {
            CL cl = new CL(CL.BL.J);
            cl.J = new SolidBrush(C);
            cl.I = null;
            cl.Q(A);

            return cl;
        }

        internal List<CL> SB(Arction.RenderingDefinitions.DrawColumnForArea[] A, bool C, bool F, Arction.WinForms.Charting.LineStyle H, Arction.WinForms.Charting.LineStyle I)
        {
            if (!C && !F)
                return null;

            int count = A.Length * 2;
            List<Arction.RenderingDefinitions.PointFloat> First = null;
            List<Arction.RenderingDefinitions.PointFloat> Second = null;

            if (C && H != null && 0.0f < H.m_fWidth)
                First = new List<Arction.RenderingDefinitions.PointFloat>(count * 2);

            if (F && I != null && 0.0f < I.m_fWidth)
                Second = new List<Arction.RenderingDefinitions.PointFloat>(count * 2);

            if (First == null && Second == null)
                return null;

            for (int index = 0; index < A.Length; index++)
            {
                int x = A[index].iX;
                
                if (First != null)
                {
                    First.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fFirstLowY));

                    // For first 12, min 10, max 15 and last 14 the column adds 12, 10, 15 and 14
                    // in that order.
                    if (2f <= A[index].fLowMaxY - A[index].fLowMinY)
                    {
                        First.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fLowMinY));
                        First.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fLowMaxY));
                    }

                    if (A[index].fLastLowY != A[index].fFirstLowY)
                    {
                        First.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fLastLowY));
                    }
                }
                
                if (Second != null)
                {
                    Second.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fFirstHighY));
                    
                    if (2f <= A[index].fHighMaxY - A[index].fHighMinY)
                    {
                        Second.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fHighMinY));
                        // The high line's maximum is extended by one unit, which the low line does
                        // not do.
                        Second.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fHighMaxY + 1f));
                    }
                    
                    if (A[index].fLastHighY != A[index].fFirstHighY)
                    {
                        Second.Add(new Arction.RenderingDefinitions.PointFloat(x, A[index].fLastHighY));
                    }
                }
            }

            List<CL> cls = new List<CL>();
            if (First != null)
                cls.Add(SB(First.ToArray(), false, H, true));
            else
                cls.Add(null);

            if (Second != null)
                cls.Add(SB(Second.ToArray(), false, I, true));
            else
                cls.Add(null);

            return cls;
        }

        internal void HC(int A, int C, int F, int H, bool I, System.Drawing.Color J, System.Drawing.Color K)
        {
            int total_fill = 8 * 3;       // 8 triangles forming the marker
            int total_negative = 4 * 3;

            float x = A;
            float y = C;
            float w = F;
            float h = H;

            Arction.RenderingDefinitions.PointFloat[] fillPoints = new Arction.RenderingDefinitions.PointFloat[total_fill];
            int index = 0;

            fillPoints[index].X = x;
            fillPoints[index++].Y = y;
            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + h;

            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y;
            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x;
            fillPoints[index++].Y = y;

            // other 
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + w - h;
            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + w;
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + w;

            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + w - h;
            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + w;
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + w - h;

            // left part
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x + h;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + w - h;

            fillPoints[index].X = x + h;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x + h;
            fillPoints[index++].Y = y + w - h;
            fillPoints[index].X = x;
            fillPoints[index++].Y = y + w - h;

            // right part
            fillPoints[index].X = x + w - h;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x + w - h;
            fillPoints[index++].Y = y + w - h;

            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + h;
            fillPoints[index].X = x + w;
            fillPoints[index++].Y = y + w - h;
            fillPoints[index].X = x + w - h;
            fillPoints[index++].Y = y + w - h;

            this.HB(GC(fillPoints, J, true),true);

            if (I)
            {
                fillPoints = new Arction.RenderingDefinitions.PointFloat[total_negative];
                // The check mark's points sit at fractions of the side: for w = 20 they fall at
                // x+3, x+9 and x+17, from y+2 to y+17.
                index = 0;
                // check mark
                fillPoints[index].X = x + w * 0.15f;
                fillPoints[index++].Y = y + w * 0.25f;
                fillPoints[index].X = x + w * 0.45f;
                fillPoints[index++].Y = y + w * 0.55f;
                fillPoints[index].X = x + w * 0.45f;
                fillPoints[index++].Y = y + w * 0.85f;

                fillPoints[index].X = x + w * 0.15f;
                fillPoints[index++].Y = y + w * 0.25f;
                fillPoints[index].X = x + w * 0.45f;
                fillPoints[index++].Y = y + w * 0.85f;
                fillPoints[index].X = x + w * 0.15f;
                fillPoints[index++].Y = y + w * 0.55f;

                fillPoints[index].X = x + w * 0.45f;
                fillPoints[index++].Y = y + w * 0.55f;
                fillPoints[index].X = x + w * 0.85f;
                fillPoints[index++].Y = y + w * 0.1f;
                fillPoints[index].X = x + w * 0.45f;
                fillPoints[index++].Y = y + w * 0.85f;

                fillPoints[index].X = x + w * 0.45f;
                fillPoints[index++].Y = y + w * 0.85f;
                fillPoints[index].X = x + w * 0.85f;
                fillPoints[index++].Y = y + w * 0.1f;
                fillPoints[index].X = x + w * 0.85f;
                fillPoints[index++].Y = y + w * 0.4f;

                this.HB(GC(fillPoints, K, true),true);
            }
        }

        /// <summary>
        /// The measured size truncated to whole units at the origin: 40.8 by 12.3 gives a 40 by 12
        /// rectangle.
        /// </summary>
        internal System.Drawing.Rectangle IC(string A, System.Drawing.Font C)
        {
            SizeF size = JC(A, C);
            
            return new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size((int)size.Width, (int)size.Height));
        }

        /// <summary>
        /// Measures text with a typographic format that counts trailing spaces, on C when it exists
        /// and otherwise on F. Null or empty text gives 0 by 0, and a missing surface throws.
        /// </summary>
        internal System.Drawing.SizeF JC(string A, System.Drawing.Font C)
        {
            System.Drawing.SizeF result = new System.Drawing.SizeF(0, 0);
            if (A == null || A.Length <= 0)
                return result;

            System.Drawing.Font font = C;

            StringFormat format = StringFormat.GenericTypographic;
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            
            if (this.C != null)
                result = this.C.MeasureString(A, font, new PointF(0, 0), format);
            else if (F != null)
                result = F.YB(A, font, new PointF(0, 0), format);
            else 
                throw new Exception("Invalid Graphics object to measure text size.");

            return result;
        }

        /// <summary>
        /// Draws one marker at (C, F). A bitmap shape draws its image with its top-left corner at
        /// the point, sized CB by DB and rotated by -A.J, keeping only the transform's translation;
        /// any other shape goes through BC and HB like a chart point, disposing its resources.
        /// </summary>
        internal void KC(IE A, int C, int F)
        {
            if (A.P == Arction.RenderingDefinitions.Shape.Bitmap)
            {
                System.Drawing.Drawing2D.Matrix m = this.C.Transform;
                float transX = this.C.Transform.OffsetX;
                float transY = this.C.Transform.OffsetY;
                this.C.Transform = new System.Drawing.Drawing2D.Matrix();
                this.C.RotateTransform(-A.J);
                this.C.TranslateTransform(C + transX, F + transY, System.Drawing.Drawing2D.MatrixOrder.Append);

                this.C.DrawImage(A.Q, 0, 0, A.CB, A.DB);
                this.C.Transform = m;
            }
            else
            {
                // preview markers use the same drawing rules as the engine
                CL cl = BC(new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(C, F), }, A);
                this.HB(cl,true);
            }
        }


        internal void LC(Arction.RenderingDefinitions.PointFloat[] A, Arction.WinForms.Charting.LineStyle C, Arction.WinForms.Charting.ArrowStyle F, Arction.WinForms.Charting.ArrowStyle H, out List<CL> I, out List<CL> J, out List<CL> K)
        {
            I = null;
            J = null;
            K = null;
            if (A == null || A.Length < 2 || C == null)
                return;
            int length = A.Length;
            Arction.RenderingDefinitions.PointFloat startPoint = new Arction.RenderingDefinitions.PointFloat(A[0].X, A[0].Y);
            Arction.RenderingDefinitions.PointFloat endPoint = new Arction.RenderingDefinitions.PointFloat(A[length - 1].X, A[length - 1].Y);
            Color color = C.m_color;

            if (F == Arction.WinForms.Charting.ArrowStyle.Arrow || F == Arction.WinForms.Charting.ArrowStyle.Caliper)
            {
                // The tip's base is three line widths and its length is the height of an
                // equilateral triangle on that base: line width 2 gives a base of 6 and a length
                // of √27, about 5.2.
                float arrowWidth = C.m_fWidth * 3f;
                float arrowLength = (float)Math.Sqrt((double)(arrowWidth * arrowWidth - arrowWidth / 2f * arrowWidth / 2f));
                Arction.RenderingDefinitions.PointFloat Out;
                Arction.RenderingDefinitions.PointFloat first = new Arction.RenderingDefinitions.PointFloat(A[0].X, A[0].Y);
                Arction.RenderingDefinitions.PointFloat second = new Arction.RenderingDefinitions.PointFloat(A[1].X, A[1].Y);
                if (ChartTools.M(first, second, arrowLength, out Out))
                {
                    startPoint = Out;

                    Arction.RenderingDefinitions.PointFloat[] arrowPoints = new Arction.RenderingDefinitions.PointFloat[3];
                    arrowPoints[0].X = 0.0f;
                    arrowPoints[0].Y = 0.0f;
                    float angle = MathRoutines.EB(first, second);
                    // The tip is built pointing along +y from the origin, rotated by the EB angle
                    // in degrees minus 90, and moved to the first point.
                    System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Rotate((float)MathRoutines.RadiansAsDegrees(angle) - 90f, System.Drawing.Drawing2D.MatrixOrder.Prepend);
                    matrix.Translate(A[0].X, A[0].Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                    arrowPoints[1].X = arrowWidth / 2f;
                    arrowPoints[1].Y = arrowLength;
                    arrowPoints[2].X = -arrowWidth / 2f;
                    arrowPoints[2].Y = arrowLength;
                    System.Drawing.PointF[] pointFArray = new System.Drawing.PointF[3];
                    pointFArray[0].X = arrowPoints[0].X;
                    pointFArray[0].Y = arrowPoints[0].X;
                    pointFArray[1].X = arrowPoints[1].X;
                    pointFArray[1].Y = arrowPoints[1].Y;
                    pointFArray[2].X = arrowPoints[2].X;
                    pointFArray[2].Y = arrowPoints[2].Y;
                    matrix.TransformPoints(pointFArray);
                    J = new List<CL>();
                    J.Add(this.GC(pointFArray, color, false));
                    if (F == Arction.WinForms.Charting.ArrowStyle.Caliper)
                    {
                        // The caliper adds a rectangle marker one unit wide and three line widths
                        // long at the start point, turned to the line's angle, built through BC.
                        IE o1s = new IE();
                        
                        o1s.AB = false;
                        o1s.Q = null;
                        o1s.T = 255;
                        o1s.V = false;
                        o1s.F = C.m_color;
                        o1s.H = C.m_color;
                        o1s.I = C.m_color;
                        o1s.O = C.m_color;
                        o1s.L = Arction.RenderingDefinitions.GradientFillPoint.Solid;
                        o1s.K = Arction.WinForms.Charting.Direction.None;
                        o1s.P = Arction.RenderingDefinitions.Shape.Rectangle;
                        o1s.J = (float)MathRoutines.RadiansAsDegrees(-angle);
                        o1s.BB = 1.0f;
                        o1s.M = 0.0f;
                        o1s.C = arrowWidth;
                        o1s.A = 1f;
                        
                        J.Add(this.BC(new Arction.RenderingDefinitions.PointFloat[1]
              {
                A[0]
              }
                        , o1s));
                    }
                }
            }
            else if (F == Arction.WinForms.Charting.ArrowStyle.Circle)
            {
                IE o2s = new IE();
                
                o2s.AB = false;
                o2s.Q = null;
                o2s.T = 255;
                o2s.V = false;
                o2s.F = C.m_color;
                o2s.H = C.m_color;
                o2s.I = C.m_color;
                o2s.O = C.m_color;
                o2s.L = Arction.RenderingDefinitions.GradientFillPoint.Solid;
                o2s.K = Arction.WinForms.Charting.Direction.None;
                o2s.P = Arction.RenderingDefinitions.Shape.Circle;
                o2s.J = 0.0f;
                o2s.BB = 1.0f;
                o2s.M = 0.0f;
                o2s.C = C.m_fWidth * 3f;
                o2s.A = C.m_fWidth * 3f;
                
                J = new List<CL>();
                J.Add(this.BC(new Arction.RenderingDefinitions.PointFloat[1]
          {
            A[0]
          }, o2s));
            }
            else if (F == Arction.WinForms.Charting.ArrowStyle.Square)
            {
                IE o3s = new IE();
                
                o3s.AB = false;
                o3s.Q = null;
                o3s.T = 255;
                o3s.V = false;
                o3s.F = C.m_color;
                o3s.H = C.m_color;
                o3s.I = C.m_color;
                o3s.O = C.m_color;
                o3s.L = Arction.RenderingDefinitions.GradientFillPoint.Solid;
                o3s.K = Arction.WinForms.Charting.Direction.None;
                o3s.P = Arction.RenderingDefinitions.Shape.Rectangle;
                o3s.J = 0.0f;
                o3s.BB = 1.0f;
                o3s.M = 0.0f;
                o3s.C = C.m_fWidth * 3f;
                o3s.A = C.m_fWidth * 3f;
                
                J = new List<CL>();
                J.Add(this.BC(new Arction.RenderingDefinitions.PointFloat[1]
          {
            A[0]
          }, o3s));
            }
            if (H == Arction.WinForms.Charting.ArrowStyle.Arrow || H == Arction.WinForms.Charting.ArrowStyle.Caliper)
            {
                float arrowWidth = C.m_fWidth * 3f;
                float arrowLength = (float)Math.Sqrt((double)(arrowWidth * arrowWidth - arrowWidth / 2f * arrowWidth / 2f));
                Arction.RenderingDefinitions.PointFloat Out;
                Arction.RenderingDefinitions.PointFloat last = new Arction.RenderingDefinitions.PointFloat(A[length - 1].X, A[length - 1].Y);
                Arction.RenderingDefinitions.PointFloat beforeLast = new Arction.RenderingDefinitions.PointFloat(A[length - 2].X, A[length - 2].Y);
                if (ChartTools.M(last, beforeLast, arrowLength, out Out))
                {
                    endPoint = new Arction.RenderingDefinitions.PointFloat(Out.X, Out.Y);
                    Arction.RenderingDefinitions.PointFloat[] pointFloatArray = new Arction.RenderingDefinitions.PointFloat[3];
                    pointFloatArray[0].X = 0.0f;
                    pointFloatArray[0].Y = 0.0f;
                    float angle = MathRoutines.EB(last, beforeLast);
                    System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Rotate((float)MathRoutines.RadiansAsDegrees(angle) - 90f, System.Drawing.Drawing2D.MatrixOrder.Prepend);
                    matrix.Translate(A[length - 1].X, A[length - 1].Y, System.Drawing.Drawing2D.MatrixOrder.Append);
                    pointFloatArray[1].X = arrowWidth / 2f;
                    pointFloatArray[1].Y = arrowLength;
                    pointFloatArray[2].X = -arrowWidth / 2f;
                    pointFloatArray[2].Y = arrowLength;
                    System.Drawing.PointF[] pointFArray = new System.Drawing.PointF[3];
                    pointFArray[0].X = pointFloatArray[0].X;
                    pointFArray[0].Y = pointFloatArray[0].X;
                    pointFArray[1].X = pointFloatArray[1].X;
                    pointFArray[1].Y = pointFloatArray[1].Y;
                    pointFArray[2].X = pointFloatArray[2].X;
                    pointFArray[2].Y = pointFloatArray[2].Y;
                    matrix.TransformPoints(pointFArray);
                    K = new List<CL>();
                    K.Add(this.GC(pointFArray, color, false));
                    if (H == Arction.WinForms.Charting.ArrowStyle.Caliper)
                    {
                        IE o1s = new IE();
                        
                        o1s.AB = false;
                        o1s.Q = null;
                        o1s.T = 255;
                        o1s.V = false;
                        o1s.F = C.m_color;
                        o1s.H = C.m_color;
                        o1s.I = C.m_color;
                        o1s.O = C.m_color;
                        o1s.L = Arction.RenderingDefinitions.GradientFillPoint.Solid;
                        o1s.K = Arction.WinForms.Charting.Direction.None;
                        o1s.P = Arction.RenderingDefinitions.Shape.Rectangle;
                        o1s.J = (float)MathRoutines.RadiansAsDegrees(-angle) + 180f;
                        o1s.BB = 1.0f;
                        o1s.M = 0.0f;
                        o1s.C = arrowWidth;
                        o1s.A = 1f;
                        
                        K.Add(this.BC(new Arction.RenderingDefinitions.PointFloat[1]
            {
              A[1]
            }, o1s));
                    }
                }
            }
            else if (H == Arction.WinForms.Charting.ArrowStyle.Circle)
            {
                IE o2s = new IE(C.m_color, Arction.RenderingDefinitions.GradientFillPoint.Solid, Arction.RenderingDefinitions.Shape.Circle, C.m_fWidth * 3f, C.m_fWidth * 3f);
                
                K = new List<CL>();
                K.Add(this.BC(new Arction.RenderingDefinitions.PointFloat[1]
          {
            A[length - 1]
          }, o2s));
            }
            else if (H == Arction.WinForms.Charting.ArrowStyle.Square)
            {
                IE o3s = new IE(C.m_color, Arction.RenderingDefinitions.GradientFillPoint.Solid, Arction.RenderingDefinitions.Shape.Rectangle, C.m_fWidth * 3f, C.m_fWidth * 3f);
                
                K = new List<CL>();
                K.Add(this.BC(new Arction.RenderingDefinitions.PointFloat[1]
          {
            A[length - 1]
          }, o3s));
            }
            // The possibly moved ends are stored back before the line CL is built from A with
            // round caps.
            A[0].X = startPoint.X;
            A[0].Y = startPoint.Y;
            A[length - 1].X = endPoint.X;
            A[length - 1].Y = endPoint.Y;
            I = new List<CL>();
            I.Add(this.SB(A, false, C, true));
        }

        /// <summary>
        /// Draws a bitmap fill over a w by h area at C, rotated by -I degrees with only the current
        /// translation kept, using A as anchor fraction and J as inset. Nothing is drawn without an
        /// image or mode source, nor in the ZK.J mode unless the chart's QE is set. The default
        /// layout draws the image once, Stretch scales it to the area, and Tile repeats it.
        /// </summary>
        internal void MC(Arction.RenderingDefinitions.PointFloat A, Arction.RenderingDefinitions.PointFloat C, Arction.RenderingDefinitions.SizeFloat F, Arction.WinForms.Charting.BitmapFill H, double I, float J)
        {
            if (H.m_image == null || this.A == null)
                return;
            if (this.A.A == ZK.J && !this.T.QE)
                return;
            float w = F.Width;
            float h = F.Height;
            float imageWidth = H.m_image.Width;
            float imageHeight = H.m_image.Height;
            int triangleCount = 0;
            // Negative insets count as 0.
            if ((double)J < 0.0)
                J = 0.0f;
            switch (H.m_enumLayout)
            {
                case default(Arction.WinForms.Charting.BitmapFillLayout):
                    {
                        // The image is drawn no larger than the area: a 300 by 200 image in a 100
                        // by 100 area is drawn 100 by 100, a 50 by 40 image at 50 by 40.
                        float drawWidth = Math.Min(imageWidth, w);
                        float drawHeight = Math.Min(imageHeight, h);
                        float x1 = -A.X * drawWidth + J;
                        float y1 = -A.Y * drawHeight + J;
                        if (O == ZK.J)
                        {
                            System.Drawing.Drawing2D.Matrix xc = this.F.XC;
                            float fTx = this.F.XC.OffsetX;
                            float fTx1 = this.F.XC.OffsetY;
                            this.F.XC = new System.Drawing.Drawing2D.Matrix();
                            this.F.U((float)-I);
                            this.F.Q(C.X + fTx, C.Y + fTx1, System.Drawing.Drawing2D.MatrixOrder.Append);
                            this.F.CC(H.m_image, x1, y1, drawWidth, drawHeight);
                            this.F.XC = xc;
                            return;
                        }
                        System.Drawing.Drawing2D.Matrix transform = this.C.Transform;
                        float x2 = this.C.Transform.OffsetX;
                        float y2 = this.C.Transform.OffsetY;
                        this.C.Transform = new System.Drawing.Drawing2D.Matrix();
                        this.C.RotateTransform((float)-I);
                        this.C.TranslateTransform(C.X + x2, C.Y + y2, System.Drawing.Drawing2D.MatrixOrder.Append);
                        this.C.DrawImage(H.m_image, x1, y1, drawWidth, drawHeight);
                        this.C.Transform = transform;
                        return;
                    }
                // stretched over the shape
                case Arction.WinForms.Charting.BitmapFillLayout.Stretch:
                    {
                        float drawWidth = Math.Min(imageWidth, w);
                        float drawHeight = Math.Min(imageHeight, h);
                        float a1 = -A.X * drawWidth + J;
                        float a2 = -A.Y * drawHeight + J;
                        if (O == ZK.J)
                        {
                            System.Drawing.Drawing2D.Matrix xc = this.F.XC;
                            float offsetX = this.F.XC.OffsetX;
                            float offsetY = this.F.XC.OffsetY;
                            this.F.XC = new System.Drawing.Drawing2D.Matrix();
                            this.F.U((float)-I);
                            this.F.Q(C.X + offsetX, C.Y + offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
                            if (imageHeight < h || imageWidth < w)
                            {
                                this.F.T(w / imageWidth, h / imageHeight);
                                this.F.CC(H.m_image, a1, a2, imageWidth, imageHeight);
                            }
                            else
                                this.F.CC(H.m_image, a1, a2, w, h);
                            this.F.XC = xc;
                            return;
                        }
                        System.Drawing.Drawing2D.Matrix transform1 = this.C.Transform;
                        float x3 = this.C.Transform.OffsetX;
                        float y3 = this.C.Transform.OffsetY;
                        this.C.Transform = new System.Drawing.Drawing2D.Matrix();
                        this.C.RotateTransform((float)-I);
                        this.C.TranslateTransform(C.X + x3, C.Y + y3, System.Drawing.Drawing2D.MatrixOrder.Append);
                        // A smaller image is drawn at its own size under a scale of w/imageWidth
                        // by h/imageHeight, which also scales a1 and a2; a larger one is drawn
                        // straight into w by h.
                        if (imageHeight < h || imageWidth < w)
                        {
                            this.C.ScaleTransform(w / imageWidth, h / imageHeight);
                            this.C.DrawImage(H.m_image, a1, a2, imageWidth, imageHeight);
                        }
                        else
                            this.C.DrawImage(H.m_image, a1, a2, w, h);
                        this.C.Transform = transform1;
                        return;
                    }
                // copy over directly
                case Arction.WinForms.Charting.BitmapFillLayout.Tile:
                    {
                        // Columns and rows are the tile counts that cover the area: w = 100 over a
                        // 30-wide image needs 4 columns, and h = 50 over a 20-high image 3 rows,
                        // 12 tiles in all.
                        int columns = 1;
                        if (I != 0.0)
                        {
                            // When rotated, tiles are stepped half a unit closer and later drawn
                            // one unit larger than that step, so neighbors overlap by one unit: a
                            // 30-wide image steps by 29.5 and is drawn 30.5 wide.
                            imageWidth -= 0.5f;
                            imageHeight -= 0.5f;
                        }
                        if (imageWidth > 0.0f)
                            columns = (int)Math.Ceiling((double)w / (double)imageWidth);
                        int rows = 1;
                        if (imageHeight > 0.0f)
                            rows = (int)Math.Ceiling((double)h / (double)imageHeight);
                        triangleCount = rows * columns * 2;
                        int length = columns * rows;
                        PointF[] pointFArray = new PointF[length];
                        int index1 = 0;
                        float fX1 = -A.X * (float)w;
                        float fY1 = -A.Y * (float)h;
                        if (triangleCount > 0)
                        {
                            for (int column = 0; column < columns; ++column)
                            {
                                for (int row = 0; row < rows; ++row)
                                {
                                    // Tiles start at the anchor offset (-A.X × w, -A.Y × h) and
                                    // are listed column by column.
                                    pointFArray[index1].X = fX1 + imageWidth * column;
                                    pointFArray[index1++].Y = fY1 + imageHeight * row;
                                }
                            }
                            if (I != 0.0)
                            {
                                ++imageWidth;
                                ++imageHeight;
                            }
                            if (O == ZK.J)
                            {
                                System.Drawing.Drawing2D.Matrix xc = this.F.XC;
                                float fTx = this.F.XC.OffsetX;
                                float fTx1 = this.F.XC.OffsetY;
                                this.F.XC = new System.Drawing.Drawing2D.Matrix();
                                this.F.U((float)-I);
                                this.F.Q(C.X + fTx, C.Y + fTx1, System.Drawing.Drawing2D.MatrixOrder.Append);
                                for (int index2 = 0; index2 < length; ++index2)
                                {
                                    float fX2 = pointFArray[index2].X;
                                    float fY2 = pointFArray[index2].Y;
                                    this.F.CC(H.m_image, fX2, fY2, imageWidth, imageHeight);
                                }
                                this.F.XC = xc;
                                return;
                            }
                            System.Drawing.Drawing2D.Matrix transform2 = this.C.Transform;
                            float x4 = this.C.Transform.OffsetX;
                            float y4 = this.C.Transform.OffsetY;
                            this.C.Transform = new System.Drawing.Drawing2D.Matrix();
                            this.C.RotateTransform((float)-I);
                            this.C.TranslateTransform(C.X + x4, C.Y + y4, System.Drawing.Drawing2D.MatrixOrder.Append);
                            for (int index2 = 0; index2 < length; ++index2)
                            {
                                float x5 = pointFArray[index2].X;
                                float y5 = pointFArray[index2].Y;
                                this.C.DrawImage(H.m_image, x5, y5, imageWidth, imageHeight);
                            }
                            this.C.Transform = transform2;
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds triangles for rectangular markers of m_fWidth by m_fHeight centered on each point
        /// and rotated by -m_fAngle. Linear, default or single-color gradients get two triangles
        /// per point; other gradients get four triangles fanned from the point to each side.
        /// </summary>
        internal CL NC(Arction.RenderingDefinitions.PointFloat[] A, Arction.WinForms.Charting.PointShapeStyle C, int[] F)
        {
            PointF[] temp = null;
            int num = A.Length;
            int k = 4;
            CL cl = new CL(CL.BL.J);
            Arction.RenderingDefinitions.PointFloat[] Size = new Arction.RenderingDefinitions.PointFloat[k];
            float x1 = C.m_fWidth / 2;
            float y1 = C.m_fHeight / 2;
            Size[0].X = x1;
            Size[0].Y = -y1;
            Size[1].X = x1;
            Size[1].Y = y1;
            Size[2].X = -x1;
            Size[2].Y = y1;
            Size[3].X = -x1;
            Size[3].Y = -y1;
            for (int i = 0; i < k; i++)
                Size[i] = MathRoutines.Rotate(Size[i], -C.m_fAngle);

            if (C.m_enumGradientFill == Arction.RenderingDefinitions.GradientFillPoint.Linear || C.m_enumGradientFill == default(Arction.RenderingDefinitions.GradientFillPoint) || C.m_color1 == C.m_color2)
            {
                // two triangles per point
                int res = 2;
                int wnum = 3;
                temp = new PointF[A.Length * res * wnum];
                int index = 0;
                for (int j = 0; j < num; j++)
                {
                    temp[index].X = A[j].X + Size[3].X;
                    temp[index].Y = A[j].Y + Size[3].Y;
                    index++;
                    temp[index].X = A[j].X + Size[0].X;
                    temp[index].Y = A[j].Y + Size[0].Y;
                    index++;
                    temp[index].X = A[j].X + Size[2].X;
                    temp[index].Y = A[j].Y + Size[2].Y;
                    index++;
                    temp[index].X = A[j].X + Size[0].X;
                    temp[index].Y = A[j].Y + Size[0].Y;
                    index++;
                    temp[index].X = A[j].X + Size[1].X;
                    temp[index].Y = A[j].Y + Size[1].Y;
                    index++;
                    temp[index].X = A[j].X + Size[2].X;
                    temp[index].Y = A[j].Y + Size[2].Y;
                    index++;
                }
            }
            else // four triangles around the center per point
            {
                // For each side q the triangle is the point, corner q and the next corner,
                // wrapping from corner 3 back to 0.
                temp = new PointF[num * k * 3];
                int index = 0;
                for (int j = 0; j < num; j++)
                {
                    for (int q = 0; q < k; q++)
                    {
                        temp[index].X = A[j].X;
                        temp[index].Y = A[j].Y;
                        index++;
                        temp[index].X = A[j].X + Size[q].X;
                        temp[index].Y = A[j].Y + Size[q].Y;
                        index++;
                        int index2 = q + 1;
                        if (q == k - 1)
                            index2 = 0;

                        temp[index].X = A[j].X + Size[index2].X;
                        temp[index].Y = A[j].Y + Size[index2].Y;
                        index++;
                    }
                }
            }
            cl.Q(temp);
            return cl;
        }

        /// <summary>
        /// Copies the points with their colors into a BL.F CL, which HB draws as ellipses each in
        /// its own color; a null array gives a CL without points.
        /// </summary>
        internal CL OC(Arction.RenderingDefinitions.PointFloat[] A, System.Drawing.Color[] C)
        {
            // set up data structure for rendering
            CL cl = new CL(CL.BL.F);

            if (A != null)
            {
                int length = A.Length;
                PointF[] Dest = new PointF[length];

                for (int i = 0; i < length; ++i)
                {
                    Dest[i].X = A[i].X;
                    Dest[i].Y = A[i].Y;
                }

                cl.Q(Dest, C);
            }
            return cl;
        }

        // connected line series
        internal CL PC(int A, Arction.RenderingDefinitions.PointFloat[] C, Arction.WinForms.Charting.LineStyle F)
        {
            // Builds a 2-unit-wide polyline whose dash lengths follow A: A is divided by a
            // per-pattern factor and by the pen width and rounded, and GDI+ multiplies the entries
            // by the width again. For A = 60 and Dash, A becomes 10, so dashes and gaps are 20
            // units. A null array or fewer than two points give null.
            if (C == null || C.Length < 2)
                return null;

            CL cl = new CL(CL.BL.I);
            cl.I = new Pen(F.m_color);
            cl.I.Width = 2;
            cl.I.DashStyle = DashStyle.Custom;
            cl.I.EndCap = LineCap.Flat;
            cl.I.StartCap = LineCap.Flat;
            cl.I.LineJoin = LineJoin.MiterClipped;

            switch (F.m_enumPattern)
            {
                case Arction.RenderingDefinitions.LinePattern.Solid:
                    cl.I.DashStyle = DashStyle.Solid; break;
                case Arction.RenderingDefinitions.LinePattern.Dash:
                    A = (int)Math.Round(A / 3.0 / (double)cl.I.Width);
                    cl.I.DashPattern = new float[2]
                    {
                      A,
                      A
                    }; 
                    break;
                case Arction.RenderingDefinitions.LinePattern.DashDot:
                    // For A = 60, 60 / 2.4 / 2 = 12.5, which Math.Round takes to the even 12, so
                    // the entries 12, 12, 1, 12 give 24, 24, 2 and 24 units.
                    A = (int)Math.Round(A / 2.4 / (double)cl.I.Width);
                    cl.I.DashPattern = new float[4]
                    {
                      A,
                      A,
                     2f/cl.I.Width,
                      A
                    };
                    break;
                case Arction.RenderingDefinitions.LinePattern.Dot:
                    A = (int)Math.Round(A / 5.0 / (double)cl.I.Width);
                    cl.I.DashPattern = new float[2]
                    {
                      A,
                      A
                    }; 
                    break;
                case Arction.RenderingDefinitions.LinePattern.SmallDot:
                    A = (int)Math.Round(A / 7.0 / (double)cl.I.Width);
                    cl.I.DashPattern = new float[2]
                    {
                      A,
                      A
                    }; 
                    break;
            }

            int num = C.Length;
            PointF[] temp = new PointF[num];
            for (int j = 0; j < num; ++j)
                temp[j] = new PointF(C[j].X, C[j].Y);

            if (null != temp)
            {
                cl.Q(new List<PointF>(temp));
                return cl;
            }
            return null;
        }

        /// <summary>
        /// The hollow cursor builders differ only in the engine call that produces the outline:
        /// each gives the CL a brush and a pen in the fill color, makes it a BL.H segment list, and
        /// places the outline's enabled vectors at every point through XC.
        /// </summary>
        private static void QC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateSidebandCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(points);
        }

        /// <summary>
        /// Active sideband outline, built the same way as QC.
        /// </summary>
        private static void RC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateActiveSidebandCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(points);
        }

        /// <summary>
        /// Harmonic outline, built the same way, with the points copied once more before being
        /// stored.
        /// </summary>
        private void SC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateHarmonicCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(System.Linq.Enumerable.ToArray<Arction.RenderingDefinitions.PointFloat>(points));
        }

        /// <summary>
        /// Basic outline, built the same way as QC.
        /// </summary>
        private static void TC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateBasicCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(points);
        }

        /// <summary>
        /// Tailed outline, built the same way as QC.
        /// </summary>
        private static void UC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateTailedCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(points);
        }

        /// <summary>
        /// Active tailed outline, built the same way as QC.
        /// </summary>
        private static void VC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateTailedActiveCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(points);
        }

        /// <summary>
        /// Active basic outline, used for the shape enum's default value.
        /// </summary>
        private static void WC(Arction.RenderingDefinitions.PointFloat[] A, IE C, CL F)
        {
            F.J = new SolidBrush(C.F);
            F.I = new Pen(C.F);
            F.H = CL.BL.H;
            SharpDX.Vector2[] vector2Array;
            bool[] flagArray;
            Arction.RenderingEngine.RenderingEngineBase.CreateBasicActiveCursorCommon(C.A, C.C, C.J, out vector2Array, out flagArray);
            Arction.RenderingDefinitions.PointFloat[] points = XC(A, vector2Array, flagArray);
            F.Q(points);
        }

        /// <summary>
        /// Adds each enabled vector of C to each point of A, point by point, then trims the array
        /// to the count written. With 2 points and vectors flagged true, false, true, the result
        /// has 4 entries: vectors 0 and 2 at the first point, then at the second.
        /// </summary>
        private static Arction.RenderingDefinitions.PointFloat[] XC(Arction.RenderingDefinitions.PointFloat[] A, SharpDX.Vector2[] C, bool[] F)
        {
            int pointCount = A.Length;
            int vectorCount = C.Length;
            Arction.RenderingDefinitions.PointFloat[] array = new Arction.RenderingDefinitions.PointFloat[pointCount * vectorCount];
            int index = 0;
            for (int i = 0; i < pointCount; ++i)
            {
                for (int j = 0; j < vectorCount; ++j)
                {
                    if (F[j])
                    {
                        array[index].X = A[i].X + C[j].X;
                        array[index].Y = A[i].Y + C[j].Y;
                        ++index;
                    }
                }
            }
            Array.Resize<Arction.RenderingDefinitions.PointFloat>(ref array, index);
            return array;
        }

        // The names the chart's map, legend and export drawing call these methods by (another build's names),
        // written from those calls as forwarders.

        internal Graphics GDIGraphics { get { return C; } }
        /// <summary>
        /// Both names give the same Graphics as C.
        /// </summary>
        internal Graphics m_renderingEngine { get { return C; } }

        /// <summary>
        /// Each getter reads M through XB and each setter stores and applies it through YB.
        /// </summary>
        internal RectangleF GetValidRegion() { return XB(); }
        internal void SetValidRegion(RectangleF A) { YB(A); }
        internal RectangleF GetGraphSegmentRectangleClip() { return XB(); }
        internal void SetGraphSegmentRectangleClip(RectangleF A) { YB(A); }
        internal RectangleF GetChipRect() { return XB(); }
        internal void CalculateBoundingBoxes(RectangleF A) { YB(A); }
        /// <summary>
        /// ResetClipRect starts a new path collection, SetClipRect applies it, and ResetClipping
        /// adds a CL to the exclude path.
        /// </summary>
        internal void ResetClipRect() { KB(); }
        internal void SetClipRect() { LB(); }
        internal void ResetClipping(CL A) { MB(A); }

        /// <summary>
        /// Three names for the same batch text drawing.
        /// </summary>
        internal void BatchProcessMultipleTextItems(IEnumerable<Arction.RenderingDefinitions.BatchTextDrawItem> A) { WB(A); }
        internal void BatchDrawText(IEnumerable<Arction.RenderingDefinitions.BatchTextDrawItem> A) { WB(A); }
        internal void RenderTextBatch(IEnumerable<Arction.RenderingDefinitions.BatchTextDrawItem> A) { WB(A); }

        /// <summary>
        /// CreatePolylineHandleFixedColor, CreateLinePolygon and CreateLine all build the same CL
        /// through SB.
        /// </summary>
        internal CL CreatePolylineHandleFixedColor(Arction.RenderingDefinitions.PointFloat[] A, bool C, Arction.WinForms.Charting.LineStyle F, bool H) { return SB(A, C, F, H); }
        internal CL CreateLinePolygon(Arction.RenderingDefinitions.PointFloat[] A, bool C, Arction.WinForms.Charting.LineStyle F, bool H) { return SB(A, C, F, H); }
        internal CL CreatePolygonHandle(RectangleF A, double C, System.Drawing.Color F, System.Drawing.Color H, double I) { return VB(A, C, F, H, I); }
        internal CL CreatePolygon(Arction.RenderingDefinitions.PointFloat[] A, System.Drawing.Color C, bool F) { return GC(A, C, F); }
        internal CL CreateLine(Arction.RenderingDefinitions.PointFloat[] A, bool C, Arction.WinForms.Charting.LineStyle F, bool H) { return SB(A, C, F, H); }
        internal void CreateLineWithArrowTips(Arction.RenderingDefinitions.PointFloat[] A, Arction.WinForms.Charting.LineStyle C, Arction.WinForms.Charting.ArrowStyle F, Arction.WinForms.Charting.ArrowStyle H, out List<CL> I, out List<CL> J, out List<CL> K) { LC(A, C, F, H, out I, out J, out K); }
        internal CL CreatePointsListHandle(Arction.RenderingDefinitions.PointFloat[] A, IE C, Arction.RenderingDefinitions.PointColoringTarget withColor = Arction.RenderingDefinitions.PointColoringTarget.Nothing, int[] colors = null) { return BC(A, C, withColor, colors); }
        /// <summary>
        /// DrawPolyline and this RenderPolygon let the caller keep the CL's brush and pen by
        /// passing false; FillPolygon always disposes them.
        /// </summary>
        internal void DrawPolyline(CL A, bool C) { HB(A, C); }
        internal void RenderPolygon(CL A, bool C) { HB(A, C); }
        internal void FillPolygon(CL A) { HB(A); }

        /// <summary>A palette grid line: its points joined in black.</summary>
        internal void RenderPolygon(Arction.WinForms.Charting.TwoPointIntegerArray A, bool C)
        {
            // Fewer than two points draw nothing. Through GC the points become a BL.J list that HB
            // fills three points at a time as triangles, and C decides whether the brush is
            // disposed afterwards.
            if (A == null || A.Points == null || A.Points.Length < 2)
                return;
            Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[A.Points.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = new Arction.RenderingDefinitions.PointFloat(A.Points[i].X, A.Points[i].Y);
            HB(GC(points, System.Drawing.Color.Black, false), C);
        }

        /// <summary>
        /// Forwards to MC, the bitmap fill.
        /// </summary>
        internal void DrawRectangle(Arction.RenderingDefinitions.PointFloat A, Arction.RenderingDefinitions.PointFloat C, Arction.RenderingDefinitions.SizeFloat F, Arction.WinForms.Charting.BitmapFill H, double I, float J) { MC(A, C, F, H, I, J); }

        internal void DrawText(string A, Arction.RenderingDefinitions.PointFloat C, Arction.RenderingDefinitions.PointFloat F, Arction.RenderingDefinitions.SharedFont H, Arction.RenderingDefinitions.ColorRD I, double J, ref Arction.RenderingDefinitions.RectangleRD K)
        {
            // The text is wrapped in one batch item with Near alignment on both axes and drawn
            // through WB.
            WB(new[] { new Arction.RenderingDefinitions.BatchTextDrawItem(null, null, A, C, H, I, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, J, ref K) });
        }
    }
}

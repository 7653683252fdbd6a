// Written from its callers (fxpqq and the chart's GDI paint path): 011's vector recorder, 025's HJ under the names 011
// calls it by.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Arction.Wpf.Charting
{
    internal class fxpny : A.HJ
    {
        internal fxpny(int width, int height)
            : base(width, height)
        {
        }

        internal Matrix xtadd
        {
            get { return myTransformation; }
            set { myTransformation = value; }
        }

        internal void rscbt() { PushMatrix(); }
        internal void rscbx(float dx, float dy, MatrixOrder order) { TranslateTransform(dx, dy, order); }
        internal void rscbx(float dx, float dy) { TranslateTransform(dx, dy, MatrixOrder.Prepend); }
        internal void rscbz(float sx, float sy) { ScaleTransform(sx, sy); }
        internal void rsccb(float angle) { RotateTransform(angle); }
        internal void rscgv(RectangleF rect) { SetClip(rect); }
        internal void rscgv(GraphicsPath path, CombineMode mode) { SetClip(path, mode); }
        internal void rschb() { ResetClip(); }
        internal void rkdjq() { EndPathClip(); }
        internal void rscci(Pen pen, PointF p1, PointF p2) { DrawLine(pen, p1, p2); }
        internal void rscck(Pen pen, PointF[] points) { DrawLines(pen, points); }
        internal void rscdv(Color color) { FillWhole(color); }
        internal void rscdz(Brush brush, RectangleF rect) { FillRectangle(brush, rect); }
        internal void rscef(Brush brush, PointF[] points) { FillPolygon(brush, points); }
        internal void rscej(Brush brush, float x, float y, float width, float height) { FillEllipse(brush, x, y, width, height); }
        internal void rscfa(string text, Font font, Brush brush, PointF location, StringFormat format) { DrawString(text, font, brush, location, format); }
        internal SizeF rscfh(string text, Font font, PointF location, StringFormat format) { return MeasureString(text, font, location, format); }
        internal void rkdkc(Bitmap bitmap) { DrawImage(bitmap); }
        internal void rscgi(Image image, float x, float y, float width, float height) { DrawImage(image, x, y, width, height); }
        internal void rscgi(Image image, RectangleF destination, RectangleF source, GraphicsUnit unit) { DrawImage(image, destination, source, unit); }
        internal string rkdjr() { return ToSvgString(); }
    }
}

// Written for this build from its caller: a translation of the GDI transformation prepended, as
// System.Drawing's Matrix.Translate does by default (the main control's GDI frame, LightningChartUltimate.ExportPass.cs).
using System.Drawing.Drawing2D;

namespace A
{
    internal partial class FH
    {
        internal void Q(float dx, float dy)
        {
            Q(dx, dy, MatrixOrder.Prepend);
        }
    }
}

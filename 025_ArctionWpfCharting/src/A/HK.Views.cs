// Written from its caller (025's GDI frame, which names the chart's legend box layouter m_marginLayout): the margins
// and legend boxes laid out for the render size, with texts measured by the frame's GDI+ graphics.
namespace A
{
    internal partial class HK
    {
        internal void Calculate(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, System.Drawing.Graphics graphics, double sizeX, double sizeY,
            int minTextLinePadding, object options)
        {
            Arction.Wpf.Charting.LightningChart.BD measure = null;
            if (graphics != null)
            {
                measure = (text, font) =>
                {
                    System.Drawing.SizeF size = graphics.MeasureString(text ?? "", font);
                    return new System.Drawing.Rectangle(0, 0, (int)System.Math.Ceiling(size.Width), (int)System.Math.Ceiling(size.Height));
                };
            }
            MB(view, measure, sizeX, sizeY, minTextLinePadding, 1f);
        }
    }
}

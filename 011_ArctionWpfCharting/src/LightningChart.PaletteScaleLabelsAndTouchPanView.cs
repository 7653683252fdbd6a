// Written from its callers (025's palette legend, LightningChartUltimate.PaletteScaleEntry): the scale label step with 025's lists,
// labels as A.ZG and separator rectangles as System.Drawing rectangles; it runs 011's step (dmxcx) on 011's twins of
// those lists and hands the labels and separators it adds back in 025's types. And (025's touch pan, LightningChartUltimate.WpfImageAndTouch) the view
// the emulated 3D mouse goes to: the 3D view (012's twin pans its 3D view there).
using System.Collections.Generic;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
        internal Views.View3D.View3D m_MouseActions
        {
            get { return m_view3D; }
        }

        internal void NLD(int x, int y, int labelOffset, object series, Views.LegendBoxBase legendBox, double contourLineWidth, string format, RectangleRD scaleRect, ValueRangePalette palette, List<PaletteStep> steps, PointInt offset, List<global::A.ZG> labels, List<BatchTextDrawItem> textItems, List<System.Drawing.RectangleF> separatorRects, List<Fill> separatorFills)
        {
            List<fxplb> placed = labels.ConvertAll(label => new fxplb(label.A, label.C, label.F));
            List<RectangleRD> separators = new List<RectangleRD>();
            dmxcx(x, y, labelOffset, series, legendBox, contourLineWidth, format, scaleRect, palette, steps, offset, placed, textItems, separators, separatorFills);
            for (int i = labels.Count; i < placed.Count; i++)
                labels.Add(new global::A.ZG(placed[i].pfvfz, placed[i].pfvga, placed[i].pfvgb));
            separatorRects.AddRange(separators.ConvertAll(rect => (System.Drawing.RectangleF)rect));
        }
    }
}

// Written from its callers (011's XY frame, which names the chart's LX wteku): the legend box layouter's steps under
// 011's names. 011 measures with its mvkdn delegate (SharedFont, RectangleRD), handed on as 025's BD.
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;

namespace A
{
    internal partial class HK
    {
        static LightningChart.BD Measure(LightningChart.mvkdn measure)
        {
            if (measure == null)
            {
                return null;
            }
            return (text, font) =>
            {
                RectangleRD rect = measure(text, font == null ? null : new SharedFont(font.FontFamily.Name, font.Size, font.Bold, font.Italic));
                return new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)System.Math.Ceiling(rect.Width), (int)System.Math.Ceiling(rect.Height));
            };
        }

        internal void PrepareTitleOffsetFactors(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, LightningChart.mvkdn measure, double sizeX, double sizeY, int minTextLinePadding, float dpiScaling)
        {
            MB(view, Measure(measure), sizeX, sizeY, minTextLinePadding, dpiScaling);
        }

        internal void tltgl(Arction.Wpf.Charting.Views.ViewXY.ViewXY view, LightningChart.mvkdn measure, double sizeX, double sizeY, int minTextLinePadding, float dpiScaling)
        {
            MB(view, Measure(measure), sizeX, sizeY, minTextLinePadding, dpiScaling);
        }

        internal void CreateAndOrderedApplyLegendBoxLayoutMargins()
        {
            OB();
        }
    }
}

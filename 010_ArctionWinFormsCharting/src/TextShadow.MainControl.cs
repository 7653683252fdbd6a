// Written for this build from its callers: the shadow's text items under the names the main control's title, axis
// and map label drawing (LightningChartUltimate.Axis3DDrawData.cs, .AxisTitlesAndScaleBreaks.cs, .ExportMapsTitleAndIntensity.cs, .ExportSeriesTitles.cs) asks for them by.
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public partial class TextShadow
    {
        internal BatchTextDrawItem[] CreateShadowItems(BatchTextDrawItem source) { return HFD(source); }
        internal BatchTextDrawItem[] GenerateDropShadowBatchItems(BatchTextDrawItem source) { return HFD(source); }
        internal BatchTextDrawItem[] GetTextShadows(BatchTextDrawItem source) { return HFD(source); }
        internal BatchTextDrawItem[] Initialize(BatchTextDrawItem source) { return HFD(source); }
    }
}

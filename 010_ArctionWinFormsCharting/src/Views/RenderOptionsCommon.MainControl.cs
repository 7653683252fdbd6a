// Written for this build from its callers: the chart attaches its render options (LightningChartUltimate.cs) and,
// after an engine started, takes over the anti-aliasing level the engine runs at (LightningChartUltimate.ScrollBarsMessagesAndDevice.cs).
namespace Arction.WinForms.Charting.Views
{
    public partial class RenderOptionsCommon
    {
        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        internal void LGD(uint antiAliasFactor)
        {
            m_uiAntiAliasLevel = antiAliasFactor;
        }
    }
}

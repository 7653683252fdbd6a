// Written from its callers (the chart's error bar drawing, LightningChart.VectorLineAndBlockSeries.cs, and its theme colouring,
// LightningChart.DynamicThemeApplying.cs): the bar colours under 011's names and their theme (WPF) colours.
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.ViewXY
{
    public partial class ErrorBarSettings
    {
        /// <summary>The X and Y bar colours as the engine takes them.</summary>
        internal ColorRD cjkpl
        {
            get { return m_colorXRD; }
        }

        internal ColorRD cjkpm
        {
            get { return m_colorYRD; }
        }

        /// <summary>Theme colours (WPF) of the X and Y bars.</summary>
        internal System.Windows.Media.Color m_colorXUI;
        internal System.Windows.Media.Color m_colorYUI;
    }
}

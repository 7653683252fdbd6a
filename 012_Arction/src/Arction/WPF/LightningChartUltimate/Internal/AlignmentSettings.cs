/*
 * Holds a horizontal alignment, a vertical alignment and a float point offset as plain fields,
 * with no logic.
 */
using Arction.WPF.LightningChartUltimate;

namespace Arction.WPF.LightningChartUltimate.Internal
{
    internal class AlignmentSettings
    {
        internal Alignment HorizontalAlignment;

        internal Alignment VerticalAlignment;

        internal Arction.WPF.LightningChartUltimate.PointFloat Offset;

        public AlignmentSettings()
        {
        }
    }
}

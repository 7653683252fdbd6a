// Written from its callers (the chart's colour themes): the steps of a theme's value range palette, copied into the
// series' palettes when the theme is applied.
using System.Collections.Generic;
using Color = System.Windows.Media.Color;

namespace Arction.Wpf.Charting
{
    internal class PaletteColorSteps
    {
        internal PaletteColorSteps(PaletteStep[] steps)
        {
            m_listSteps = new List<PaletteStep>(steps ?? new PaletteStep[0]);
        }

        internal List<PaletteStep> m_listSteps;
        internal double m_dMinValue;
        internal ColorStepIntensityMode m_colorStepIntensityMode;
        internal bool m_bUseClipping;
        internal Color m_colorMidPointColor;
        internal int m_stepIntensityGradualPercentage;

        internal double MinValue
        {
            get { return m_dMinValue; }
            set { m_dMinValue = value; }
        }

        internal List<PaletteStep> Steps
        {
            get { return m_listSteps; }
        }
    }
}

using System.Globalization;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// The label of a palette step in a legend box's value scale, written for this build from its callers: index
    /// -1 is the palette's minimum, another index that step's maximum value. The palette's FormatStepValueText
    /// handler gives the text when there is one, else the value in the current culture.
    /// </summary>
    internal static class PaletteValueFormatter
    {
        internal static string FormatStepValue(object series, ValueRangePalette palette, int stepIndex)
        {
            if (palette == null)
                return string.Empty;
            double value;
            if (stepIndex < 0 || palette.m_listSteps == null || palette.m_listSteps.Count == 0)
                value = palette.m_dMinValue;
            else
                value = palette.m_listSteps[System.Math.Min(stepIndex, palette.m_listSteps.Count - 1)].m_dMaxValue;
            string text = palette.InvokeFormatStepValueText(value);
            return text ?? value.ToString(CultureInfo.CurrentCulture);
        }
    }
}

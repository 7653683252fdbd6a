// Written from its callers (the main control's X axis tick drawing): the label formats of a tick level (number and
// time format) and the pixels per value unit the ticks are placed with.
namespace Arction.Wpf.Charting
{
    internal class TickLabelFormat
    {
        internal string m_strFormat;
        internal string m_formatType;
        internal double m_positionScale;

        internal TickLabelFormat(string numberFormat, string timeFormat, double positionScale)
        {
            m_strFormat = numberFormat;
            m_formatType = timeFormat;
            m_positionScale = positionScale;
        }
    }
}
